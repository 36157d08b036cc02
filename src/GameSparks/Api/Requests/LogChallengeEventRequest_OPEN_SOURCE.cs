/*
 * Builds a challenge event request with eventKey OPEN_SOURCE for one challenge instance, adding a
 * numeric sourceID and two string fields, currencyType and includeDebug. Setters write into the
 * inherited payload and hand back the same request, and BuildResponse wraps the reply.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_OPEN_SOURCE : GSTypedRequest<LogChallengeEventRequest_OPEN_SOURCE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_OPEN_SOURCE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "OPEN_SOURCE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_OPEN_SOURCE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_OPEN_SOURCE Set_sourceID(long value)
		{
			// sourceID is written with AddNumber from a long, unlike the other two fields, which
			// are strings.
			request.AddNumber("sourceID", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_OPEN_SOURCE Set_currencyType(string value)
		{
			request.AddString("currencyType", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_OPEN_SOURCE Set_includeDebug(string value)
		{
			// includeDebug is stored as text; nothing here parses it.
			request.AddString("includeDebug", value);
			return this;
		}
	}
}
