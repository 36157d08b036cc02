/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_SALARY_DETAILS. Chained setters add a
 * challenge instance id and a leaderboard code, and the reply is typed as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_SALARY_DETAILS : GSTypedRequest<LogChallengeEventRequest_GET_SALARY_DETAILS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SALARY_DETAILS() : base("LogChallengeEventRequest")
		{
			// Every instance carries this eventKey from construction onward.
			request.AddString("eventKey", "GET_SALARY_DETAILS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SALARY_DETAILS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_SALARY_DETAILS Set_lbShortCode( string value )
		{
			// The key here is lbShortCode, while GET_SALARY_REWARD_TABLE sends
			// leaderboardShortCode, so the two are not interchangeable.
			request.AddString("lbShortCode", value);
			return this;
		}
	}
}
