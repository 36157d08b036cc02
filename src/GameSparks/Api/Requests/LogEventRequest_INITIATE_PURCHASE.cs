/*
 * Builds a LogEventRequest with eventKey INITIATE_PURCHASE, adding productId and platform as
 * strings through chained setters, and turns the reply into a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_INITIATE_PURCHASE : GSTypedRequest<LogEventRequest_INITIATE_PURCHASE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_INITIATE_PURCHASE() : 
				base("LogEventRequest")
		{
			// The event key is written in the constructor, before either setter can add its field.
			request.AddString("eventKey", "INITIATE_PURCHASE");
		}
		public LogEventRequest_INITIATE_PURCHASE Set_productId(string value)
		{
			request.AddString("productId", value);
			return this;
		}
		public LogEventRequest_INITIATE_PURCHASE Set_platform(string value)
		{
			request.AddString("platform", value);
			return this;
		}
	}
}
