/*
 * Builds a LogEventRequest preset to one eventKey with an lbShortCode string attribute, wrapping
 * replies as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_CLAIM_SALARY : GSTypedRequest<LogEventRequest_CLAIM_SALARY, LogEventResponse>{
		
		public LogEventRequest_CLAIM_SALARY() : base("LogEventRequest"){
			request.AddString("eventKey", "CLAIM_SALARY");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Returns this so it can be chained.
		/// </summary>
		public LogEventRequest_CLAIM_SALARY Set_lbShortCode( string value )
		{
			request.AddString("lbShortCode", value);
			return this;
		}	
	}
}
