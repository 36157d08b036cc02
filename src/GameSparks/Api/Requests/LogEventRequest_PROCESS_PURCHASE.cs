/*
 * Builds a LogEventRequest with eventKey PROCESS_PURCHASE that can carry a receipt as a string
 * under receiptData, as a GSData object under receiptData_JSON, or both.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_PROCESS_PURCHASE : GSTypedRequest<LogEventRequest_PROCESS_PURCHASE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_PROCESS_PURCHASE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "PROCESS_PURCHASE");
		}
		public LogEventRequest_PROCESS_PURCHASE Set_receiptData(string value)
		{
			request.AddString("receiptData", value);
			return this;
		}
		public LogEventRequest_PROCESS_PURCHASE Set_receiptData_JSON(GSData value)
		{
			// This key is independent of receiptData; neither setter clears the other.
			request.AddObject("receiptData_JSON", value);
			return this;
		}
	}
}
