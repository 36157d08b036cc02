/*
 * Builds a "LogEventRequest" whose eventKey is fixed to GET_LAST_LOGFILE. It has no setters, so a
 * bare new instance is the whole request, and the reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_LAST_LOGFILE : GSTypedRequest<LogEventRequest_GET_LAST_LOGFILE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_LAST_LOGFILE() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_LAST_LOGFILE");
		}
	}
}
