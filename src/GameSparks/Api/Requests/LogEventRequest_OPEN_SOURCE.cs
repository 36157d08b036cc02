/*
 * Builds a LogEventRequest with eventKey OPEN_SOURCE, a numeric sourceID and the strings
 * currencyType and includeDebug, and reads the reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_OPEN_SOURCE : GSTypedRequest<LogEventRequest_OPEN_SOURCE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_OPEN_SOURCE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "OPEN_SOURCE");
		}
		public LogEventRequest_OPEN_SOURCE Set_sourceID(long value)
		{
			request.AddNumber("sourceID", value);
			return this;
		}
		public LogEventRequest_OPEN_SOURCE Set_currencyType(string value)
		{
			request.AddString("currencyType", value);
			return this;
		}
		public LogEventRequest_OPEN_SOURCE Set_includeDebug(string value)
		{
			// includeDebug is kept as text; this class does not parse it.
			request.AddString("includeDebug", value);
			return this;
		}
	}
}
