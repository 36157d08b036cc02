/*
 * Builds a "LogEventRequest" with eventKey GET_SALARY_REWARD_TABLE. Its one chained setter adds a
 * leaderboard short code, and the reply is wrapped as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_SALARY_REWARD_TABLE : GSTypedRequest<LogEventRequest_GET_SALARY_REWARD_TABLE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_SALARY_REWARD_TABLE() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_SALARY_REWARD_TABLE");
		}
		
		/// <summary>
		/// The specific leaderboard we want to get the reward table for
		/// </summary>
		public LogEventRequest_GET_SALARY_REWARD_TABLE Set_leaderboardShortCode( string value )
		{
			// This sends leaderboardShortCode, unlike GET_SALARY_DETAILS, which uses lbShortCode.
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
