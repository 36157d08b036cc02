/*
 * Builds a LogEventRequest with eventKey RESET_PASSWORD and an email string, and wraps the reply
 * as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_RESET_PASSWORD : GSTypedRequest<LogEventRequest_RESET_PASSWORD, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_RESET_PASSWORD() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "RESET_PASSWORD");
		}
		public LogEventRequest_RESET_PASSWORD Set_email(string value)
		{
			// The email is added as given, with no format check.
			request.AddString("email", value);
			return this;
		}
	}
}
