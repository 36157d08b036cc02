/*
 * Builds a LogEventRequest preset to one eventKey with a BATTLE_ID string attribute, and types the
 * reply as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_CLIENT_DONE_WITH_BATTLE : GSTypedRequest<LogEventRequest_CLIENT_DONE_WITH_BATTLE, LogEventResponse>{
		
		public LogEventRequest_CLIENT_DONE_WITH_BATTLE() : base("LogEventRequest"){
			request.AddString("eventKey", "CLIENT_DONE_WITH_BATTLE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Adds the value as a string under BATTLE_ID and returns this.
		/// </summary>
		public LogEventRequest_CLIENT_DONE_WITH_BATTLE Set_BATTLE_ID( string value )
		{
			request.AddString("BATTLE_ID", value);
			return this;
		}	
	}
}
