/*
 * Builds a LogEventRequest with eventKey LEVEL_ITEM that can carry a nested itemData object, a
 * string equipmentID and a numeric newLevel; each setter returns this for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_LEVEL_ITEM : GSTypedRequest<LogEventRequest_LEVEL_ITEM, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_LEVEL_ITEM() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "LEVEL_ITEM");
		}
		public LogEventRequest_LEVEL_ITEM Set_itemData(GSData value)
		{
			// itemData is nested as one object via AddObject.
			request.AddObject("itemData", value);
			return this;
		}
		public LogEventRequest_LEVEL_ITEM Set_equipmentID(string value)
		{
			request.AddString("equipmentID", value);
			return this;
		}
		public LogEventRequest_LEVEL_ITEM Set_newLevel(long value)
		{
			request.AddNumber("newLevel", value);
			return this;
		}
	}
}
