/*
 * Builds a challenge event request whose eventKey is fixed to GET_TOPX. Callers chain setters, and
 * each setter adds one key to the inherited request payload and returns this. The reply is wrapped
 * as a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_TOPX : GSTypedRequest<LogChallengeEventRequest_GET_TOPX, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_TOPX() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_TOPX");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_GET_TOPX SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_GET_TOPX Set_entryCount(long value)
		{
			// The count is written with AddNumber from a long, while the leaderboard short code
			// below goes in through AddString.
			request.AddNumber("entryCount", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_GET_TOPX Set_leaderboardShortCode(string value)
		{
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
