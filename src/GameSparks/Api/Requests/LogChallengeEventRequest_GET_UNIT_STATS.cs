/*
 * Sends a LogChallengeEventRequest with eventKey set to GET_UNIT_STATS for one challenge instance,
 * carrying a UNITS value as a single string; the response is built as a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_UNIT_STATS : GSTypedRequest<LogChallengeEventRequest_GET_UNIT_STATS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_UNIT_STATS() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_UNIT_STATS");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The incoming GSObject is cast to GSData before being handed to the response
			// constructor.
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_GET_UNIT_STATS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_GET_UNIT_STATS Set_UNITS(string value)
		{
			request.AddString("UNITS", value);
			return this;
		}
	}
}
