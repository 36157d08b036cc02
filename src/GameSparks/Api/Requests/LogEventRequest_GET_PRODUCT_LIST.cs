/*
 * Builds a "LogEventRequest" whose eventKey is fixed to GET_PRODUCT_LIST. It has no extra fields,
 * and the reply is typed as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_PRODUCT_LIST : GSTypedRequest<LogEventRequest_GET_PRODUCT_LIST, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_PRODUCT_LIST() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_PRODUCT_LIST");
		}
	}
}
