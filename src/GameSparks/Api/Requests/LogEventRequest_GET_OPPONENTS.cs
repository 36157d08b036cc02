/*
 * Builds a "LogEventRequest" with eventKey GET_OPPONENTS. Chained setters add an entry count and a
 * leaderboard short code, and the reply is wrapped as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_OPPONENTS : GSTypedRequest<LogEventRequest_GET_OPPONENTS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_OPPONENTS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_OPPONENTS");
		}
		
		public LogEventRequest_GET_OPPONENTS Set_entryCount( long value )
		{
			// entryCount is sent as a number, and the leaderboard code is sent as a string.
			request.AddNumber("entryCount", value);
			return this;
		}
		
		public LogEventRequest_GET_OPPONENTS Set_leaderboardShortCode( string value )
		{
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
