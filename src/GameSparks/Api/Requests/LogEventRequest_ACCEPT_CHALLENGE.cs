/*
 * Builds a LogEventRequest preset to one eventKey, with a numeric challengeID and a nested
 * questDetails object, and wraps replies as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_ACCEPT_CHALLENGE : GSTypedRequest<LogEventRequest_ACCEPT_CHALLENGE, LogEventResponse>{
		
		public LogEventRequest_ACCEPT_CHALLENGE() : base("LogEventRequest"){
			request.AddString("eventKey", "ACCEPT_CHALLENGE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_ACCEPT_CHALLENGE Set_challengeID( long value )
		{
			request.AddNumber("challengeID", value);
			return this;
		}	
		/// <summary>
		/// Adds the GSData object under questDetails and returns this for chaining.
		/// </summary>
		public LogEventRequest_ACCEPT_CHALLENGE Set_questDetails( GSData value )
		{
			request.AddObject("questDetails", value);
			return this;
		}	
	}
}
