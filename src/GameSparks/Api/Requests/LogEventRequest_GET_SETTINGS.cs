/*
 * Builds a "LogEventRequest" whose eventKey is fixed to GET_SETTINGS. It has no setters, and the
 * reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_SETTINGS : GSTypedRequest<LogEventRequest_GET_SETTINGS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_SETTINGS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_SETTINGS");
		}
	}
}
