/*
 * Builds a LogEventRequest preset to one eventKey with a numeric taskID attribute; the reply
 * becomes a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_AUTOCOMPLETE_DAILY_TASK : GSTypedRequest<LogEventRequest_AUTOCOMPLETE_DAILY_TASK, LogEventResponse>{
		
		public LogEventRequest_AUTOCOMPLETE_DAILY_TASK() : base("LogEventRequest"){
			request.AddString("eventKey", "AUTOCOMPLETE_DAILY_TASK");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Stores the long under taskID and returns this.
		/// </summary>
		public LogEventRequest_AUTOCOMPLETE_DAILY_TASK Set_taskID( long value )
		{
			request.AddNumber("taskID", value);
			return this;
		}	
	}
}
