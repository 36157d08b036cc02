/*
 * Builds a "LogEventRequest" with eventKey GET_TOPX. Chained setters add an entry count and a
 * leaderboard short code, and the reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_TOPX : GSTypedRequest<LogEventRequest_GET_TOPX, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_TOPX() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_TOPX");
		}
		
		public LogEventRequest_GET_TOPX Set_entryCount( long value )
		{
			// entryCount is sent as a number, e.g. Set_entryCount(10), and returns this for
			// chaining.
			request.AddNumber("entryCount", value);
			return this;
		}
		
		public LogEventRequest_GET_TOPX Set_leaderboardShortCode( string value )
		{
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
