namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	/// <summary>
	/// Fetches the squads saved for a battle; the battle key decides which squads can be seen.
	/// </summary>
	public class LogEventRequest_GET_SAVED_SQUADS : GSTypedRequest<LogEventRequest_GET_SAVED_SQUADS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_SAVED_SQUADS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_SAVED_SQUADS");
		}
		
		/// <summary>
		/// This is the Battle's secret key. All players must specify this when saving a squad for them to see each other's squads.
		/// </summary>
		public LogEventRequest_GET_SAVED_SQUADS Set_BATTLE_KEY( string value )
		{
			// Players see each other's squads only when they all use the same battle key.
			request.AddString("BATTLE_KEY", value);
			return this;
		}
		
		/// <summary>
		/// Filter to a leaderboard short code, leave empty to get all.
		/// </summary>
		public LogEventRequest_GET_SAVED_SQUADS Set_BATTLE_SHORTCODE( string value )
		{
			// Sending an empty short code returns squads from every leaderboard.
			request.AddString("BATTLE_SHORTCODE", value);
			return this;
		}
	}
}
