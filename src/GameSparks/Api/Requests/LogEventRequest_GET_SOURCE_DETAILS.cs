/*
 * Builds a "LogEventRequest" with eventKey GET_SOURCE_DETAILS. Its one chained setter adds a
 * numeric source id, and the reply is wrapped as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_SOURCE_DETAILS : GSTypedRequest<LogEventRequest_GET_SOURCE_DETAILS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_SOURCE_DETAILS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_SOURCE_DETAILS");
		}
		
		public LogEventRequest_GET_SOURCE_DETAILS Set_sourceID( long value )
		{
			// sourceID is sent as a long, so callers pass a number rather than text.
			request.AddNumber("sourceID", value);
			return this;
		}
	}
}
