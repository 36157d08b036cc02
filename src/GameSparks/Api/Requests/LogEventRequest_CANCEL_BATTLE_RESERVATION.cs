/*
 * Builds a LogEventRequest preset to one eventKey with a BATTLE_RESERVATION_ID string, and wraps
 * the reply as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_CANCEL_BATTLE_RESERVATION : GSTypedRequest<LogEventRequest_CANCEL_BATTLE_RESERVATION, LogEventResponse>{
		
		/// <summary>
		/// The eventKey is set here, so every instance targets the same event.
		/// </summary>
		public LogEventRequest_CANCEL_BATTLE_RESERVATION() : base("LogEventRequest"){
			request.AddString("eventKey", "CANCEL_BATTLE_RESERVATION");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_CANCEL_BATTLE_RESERVATION Set_BATTLE_RESERVATION_ID( string value )
		{
			request.AddString("BATTLE_RESERVATION_ID", value);
			return this;
		}	
	}
}
