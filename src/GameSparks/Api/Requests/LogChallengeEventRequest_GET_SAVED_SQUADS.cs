namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	/// <summary>
	/// Challenge form of the saved squad lookup, taking the same key and short code.
	/// </summary>
	public class LogChallengeEventRequest_GET_SAVED_SQUADS : GSTypedRequest<LogChallengeEventRequest_GET_SAVED_SQUADS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SAVED_SQUADS() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_SAVED_SQUADS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SAVED_SQUADS SetChallengeInstanceId(string challengeInstanceId)
		{
			// The id of the challenge this event is logged against.
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		/// <summary>
		/// This is the Battle's secret key. All players must specify this when saving a squad for them to see each other's squads.
		/// </summary>
		public LogChallengeEventRequest_GET_SAVED_SQUADS Set_BATTLE_KEY( string value )
		{
			request.AddString("BATTLE_KEY", value);
			return this;
		}
		
		/// <summary>
		/// Filter to a leaderboard short code, leave empty to get all.
		/// </summary>
		public LogChallengeEventRequest_GET_SAVED_SQUADS Set_BATTLE_SHORTCODE( string value )
		{
			// An empty short code asks for squads from all leaderboards.
			request.AddString("BATTLE_SHORTCODE", value);
			return this;
		}
	}
}
