/*
 * Builds a LogEventRequest preset to one eventKey with two string attributes,
 * includeTemplatePlayers and includeTestPlayers, wrapping replies as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_admin_ResetDB : GSTypedRequest<LogEventRequest_admin_ResetDB, LogEventResponse>{
		
		public LogEventRequest_admin_ResetDB() : base("LogEventRequest"){
			request.AddString("eventKey", "admin_ResetDB");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Each flag is sent as a string; both setters return this and can be chained.
		/// </summary>
		public LogEventRequest_admin_ResetDB Set_includeTemplatePlayers( string value )
		{
			request.AddString("includeTemplatePlayers", value);
			return this;
		}	
		public LogEventRequest_admin_ResetDB Set_includeTestPlayers( string value )
		{
			request.AddString("includeTestPlayers", value);
			return this;
		}	
	}
}
