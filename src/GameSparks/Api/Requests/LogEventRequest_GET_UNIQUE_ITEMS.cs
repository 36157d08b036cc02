/*
 * Builds a plain LogEventRequest with eventKey GET_UNIQUE_ITEMS, with no challenge instance id,
 * adding type and includeLocked strings and wrapping the reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GET_UNIQUE_ITEMS : GSTypedRequest<LogEventRequest_GET_UNIQUE_ITEMS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_GET_UNIQUE_ITEMS() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_UNIQUE_ITEMS");
		}
		public LogEventRequest_GET_UNIQUE_ITEMS Set_type(string value)
		{
			request.AddString("type", value);
			return this;
		}
		public LogEventRequest_GET_UNIQUE_ITEMS Set_includeLocked(string value)
		{
			// includeLocked is stored as a string, not a bool.
			request.AddString("includeLocked", value);
			return this;
		}
	}
}
