/*
 * Builds a LogEventRequest with eventKey GET_UNIT_STATS and a single UNITS string, and wraps the
 * reply in a LogEventResponse; no challenge instance id is added.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GET_UNIT_STATS : GSTypedRequest<LogEventRequest_GET_UNIT_STATS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_UNIT_STATS() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_UNIT_STATS");
		}
		public LogEventRequest_GET_UNIT_STATS Set_UNITS(string value)
		{
			request.AddString("UNITS", value);
			return this;
		}
	}
}
