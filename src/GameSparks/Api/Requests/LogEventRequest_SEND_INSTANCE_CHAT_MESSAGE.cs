/*
 * Builds a LogEventRequest with eventKey SEND_INSTANCE_CHAT_MESSAGE and a message string,
 * returning the reply as a LogEventResponse; this class sets no challenge instance id.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE : GSTypedRequest<LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "SEND_INSTANCE_CHAT_MESSAGE");
		}
		public LogEventRequest_SEND_INSTANCE_CHAT_MESSAGE Set_message(string value)
		{
			request.AddString("message", value);
			return this;
		}
	}
}
