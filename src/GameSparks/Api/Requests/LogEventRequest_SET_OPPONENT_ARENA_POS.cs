/*
 * Builds a LogEventRequest with eventKey SET_OPPONENT_ARENA_POS carrying a numeric playerRank and
 * a string opponentID, and reads the reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SET_OPPONENT_ARENA_POS : GSTypedRequest<LogEventRequest_SET_OPPONENT_ARENA_POS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_SET_OPPONENT_ARENA_POS() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "SET_OPPONENT_ARENA_POS");
		}
		public LogEventRequest_SET_OPPONENT_ARENA_POS Set_playerRank(long value)
		{
			// playerRank goes in through AddNumber from a long.
			request.AddNumber("playerRank", value);
			return this;
		}
		public LogEventRequest_SET_OPPONENT_ARENA_POS Set_opponentID(string value)
		{
			request.AddString("opponentID", value);
			return this;
		}
	}
}
