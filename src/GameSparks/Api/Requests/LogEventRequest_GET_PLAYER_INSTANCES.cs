/*
 * Builds a "LogEventRequest" with eventKey GET_PLAYER_INSTANCES. It has no setters, so the
 * constructor alone completes the request, and the reply is wrapped as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_PLAYER_INSTANCES : GSTypedRequest<LogEventRequest_GET_PLAYER_INSTANCES, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_PLAYER_INSTANCES() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_PLAYER_INSTANCES");
		}
	}
}
