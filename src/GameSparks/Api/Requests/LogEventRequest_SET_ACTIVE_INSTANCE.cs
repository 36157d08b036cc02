/*
 * Builds a LogEventRequest with eventKey SET_ACTIVE_INSTANCE that carries an instanceID string,
 * and wraps the reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SET_ACTIVE_INSTANCE : GSTypedRequest<LogEventRequest_SET_ACTIVE_INSTANCE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_SET_ACTIVE_INSTANCE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "SET_ACTIVE_INSTANCE");
		}
		public LogEventRequest_SET_ACTIVE_INSTANCE Set_instanceID(string value)
		{
			// instanceID is a plain string field of the event, separate from any
			// challengeInstanceId key.
			request.AddString("instanceID", value);
			return this;
		}
	}
}
