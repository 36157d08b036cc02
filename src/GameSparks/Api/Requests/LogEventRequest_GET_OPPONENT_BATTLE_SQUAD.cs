/*
 * Builds a "LogEventRequest" with eventKey GET_OPPONENT_BATTLE_SQUAD. Its one setter adds a battle
 * reservation id, and the reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_OPPONENT_BATTLE_SQUAD : GSTypedRequest<LogEventRequest_GET_OPPONENT_BATTLE_SQUAD, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_OPPONENT_BATTLE_SQUAD() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_OPPONENT_BATTLE_SQUAD");
		}
		
		public LogEventRequest_GET_OPPONENT_BATTLE_SQUAD Set_BATTLE_RESERVATION_ID( string value )
		{
			// The upper-case field name is kept exactly, and the value goes out as a string.
			request.AddString("BATTLE_RESERVATION_ID", value);
			return this;
		}
	}
}
