/*
 * Builds a LogEventRequest with eventKey JOIN_QUESTLINE and a numeric questLineID, and wraps the
 * reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_JOIN_QUESTLINE : GSTypedRequest<LogEventRequest_JOIN_QUESTLINE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_JOIN_QUESTLINE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "JOIN_QUESTLINE");
		}
		public LogEventRequest_JOIN_QUESTLINE Set_questLineID(long value)
		{
			// questLineID is added with AddNumber from a long.
			request.AddNumber("questLineID", value);
			return this;
		}
	}
}
