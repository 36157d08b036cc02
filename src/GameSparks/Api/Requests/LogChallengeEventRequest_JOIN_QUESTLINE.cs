/*
 * Builds a challenge event request with eventKey JOIN_QUESTLINE, a challenge instance id and a
 * numeric questLineID, and turns the reply into a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_JOIN_QUESTLINE : GSTypedRequest<LogChallengeEventRequest_JOIN_QUESTLINE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_JOIN_QUESTLINE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "JOIN_QUESTLINE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_JOIN_QUESTLINE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_JOIN_QUESTLINE Set_questLineID(long value)
		{
			// questLineID is a long passed to AddNumber, so callers supply a number rather than
			// text.
			request.AddNumber("questLineID", value);
			return this;
		}
	}
}
