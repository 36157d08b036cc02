/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_SALARY_REWARD_TABLE. Chained setters add a
 * challenge instance id and a leaderboard short code, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_SALARY_REWARD_TABLE : GSTypedRequest<LogChallengeEventRequest_GET_SALARY_REWARD_TABLE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SALARY_REWARD_TABLE() : base("LogChallengeEventRequest")
		{
			// The eventKey is written here, so only the challenge id and the leaderboard code vary
			// per call.
			request.AddString("eventKey", "GET_SALARY_REWARD_TABLE");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SALARY_REWARD_TABLE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		/// <summary>
		/// The specific leaderboard we want to get the reward table for
		/// </summary>
		public LogChallengeEventRequest_GET_SALARY_REWARD_TABLE Set_leaderboardShortCode( string value )
		{
			// This sends the field name leaderboardShortCode, not the lbShortCode used by
			// GET_SALARY_DETAILS, and the value goes out as a string.
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
