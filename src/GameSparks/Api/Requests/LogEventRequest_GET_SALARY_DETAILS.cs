/*
 * Builds a "LogEventRequest" with eventKey GET_SALARY_DETAILS. Its one chained setter adds a
 * leaderboard code, and the reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_SALARY_DETAILS : GSTypedRequest<LogEventRequest_GET_SALARY_DETAILS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_SALARY_DETAILS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_SALARY_DETAILS");
		}
		
		public LogEventRequest_GET_SALARY_DETAILS Set_lbShortCode( string value )
		{
			// The field name is lbShortCode, not the leaderboardShortCode used by the reward table
			// request.
			request.AddString("lbShortCode", value);
			return this;
		}
	}
}
