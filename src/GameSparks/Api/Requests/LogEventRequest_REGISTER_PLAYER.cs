/*
 * Builds a LogEventRequest with eventKey REGISTER_PLAYER carrying newPassword, email and
 * sendRegEmail as strings, and wraps the reply in a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_REGISTER_PLAYER : GSTypedRequest<LogEventRequest_REGISTER_PLAYER, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_REGISTER_PLAYER() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "REGISTER_PLAYER");
		}
		public LogEventRequest_REGISTER_PLAYER Set_newPassword(string value)
		{
			// The password string is added unchanged; this class does no checking or
			// transformation of it.
			request.AddString("newPassword", value);
			return this;
		}
		public LogEventRequest_REGISTER_PLAYER Set_email(string value)
		{
			request.AddString("email", value);
			return this;
		}
		public LogEventRequest_REGISTER_PLAYER Set_sendRegEmail(string value)
		{
			request.AddString("sendRegEmail", value);
			return this;
		}
	}
}
