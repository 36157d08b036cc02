namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	/// <summary>
	/// Same cost lookup as the plain event, but logged inside a challenge and answered with a
	/// LogChallengeEventResponse.
	/// </summary>
	public class LogChallengeEventRequest_GET_ITEM_LEVEL_COST : GSTypedRequest<LogChallengeEventRequest_GET_ITEM_LEVEL_COST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_ITEM_LEVEL_COST() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_ITEM_LEVEL_COST");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The cast assumes the incoming object is GSData; the response wrapper reads its
			// fields from it.
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_ITEM_LEVEL_COST SetChallengeInstanceId(string challengeInstanceId)
		{
			// Identifies the challenge the event is logged against; set it before sending.
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		/// <summary>
		/// Id of the item we want to know it's new level cost
		/// </summary>
		public LogChallengeEventRequest_GET_ITEM_LEVEL_COST Set_itemID( long value )
		{
			request.AddNumber("itemID", value);
			return this;
		}
		
		/// <summary>
		/// The current level of the item
		/// </summary>
		public LogChallengeEventRequest_GET_ITEM_LEVEL_COST Set_currentLevel( long value )
		{
			// The current level and new level go as separate numbers so the backend can price the
			// step between them.
			request.AddNumber("currentLevel", value);
			return this;
		}
		
		/// <summary>
		/// the new level of the item
		/// </summary>
		public LogChallengeEventRequest_GET_ITEM_LEVEL_COST Set_newLevel( long value )
		{
			request.AddNumber("newLevel", value);
			return this;
		}
	}
}
