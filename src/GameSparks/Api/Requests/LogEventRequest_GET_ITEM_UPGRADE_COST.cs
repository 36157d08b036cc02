/*
 * Builds a request of type "LogEventRequest" with eventKey GET_ITEM_UPGRADE_COST. Unlike the
 * challenge variant, it has no challenge instance id setter, and its reply is wrapped as
 * LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_ITEM_UPGRADE_COST : GSTypedRequest<LogEventRequest_GET_ITEM_UPGRADE_COST, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_ITEM_UPGRADE_COST() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_ITEM_UPGRADE_COST");
		}
		
		public LogEventRequest_GET_ITEM_UPGRADE_COST Set_itemID( string value )
		{
			// itemID is sent as a string, e.g. Set_itemID("42"), and the setter returns this for
			// chaining.
			request.AddString("itemID", value);
			return this;
		}
	}
}
