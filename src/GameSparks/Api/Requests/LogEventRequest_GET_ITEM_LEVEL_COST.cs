namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	/// <summary>
	/// Asks the backend what it costs to move an item from one level to another.
	/// </summary>
	public class LogEventRequest_GET_ITEM_LEVEL_COST : GSTypedRequest<LogEventRequest_GET_ITEM_LEVEL_COST, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_ITEM_LEVEL_COST() : base("LogEventRequest")
		{
			// The eventKey is what picks the server script, so it must match the event's short
			// code exactly.
			request.AddString("eventKey", "GET_ITEM_LEVEL_COST");
		}
		
		/// <summary>
		/// Id of the item we want to know it's new level cost
		/// </summary>
		public LogEventRequest_GET_ITEM_LEVEL_COST Set_itemID( long value )
		{
			request.AddNumber("itemID", value);
			return this;
		}
		
		/// <summary>
		/// The current level of the item
		/// </summary>
		public LogEventRequest_GET_ITEM_LEVEL_COST Set_currentLevel( long value )
		{
			// Both levels are sent as they stand; the client does no check that the new level is
			// above the current one.
			request.AddNumber("currentLevel", value);
			return this;
		}
		
		/// <summary>
		/// the new level of the item
		/// </summary>
		public LogEventRequest_GET_ITEM_LEVEL_COST Set_newLevel( long value )
		{
			request.AddNumber("newLevel", value);
			return this;
		}
	}
}
