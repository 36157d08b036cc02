/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_OPPONENT_BATTLE_SQUAD. Its setters add a
 * challenge instance id and a battle reservation id, and they return this so calls chain, and the
 * reply is typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_OPPONENT_BATTLE_SQUAD : GSTypedRequest<LogChallengeEventRequest_GET_OPPONENT_BATTLE_SQUAD, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_OPPONENT_BATTLE_SQUAD() : base("LogChallengeEventRequest")
		{
			// Because the eventKey is fixed at construction, only the setters below vary between
			// calls.
			request.AddString("eventKey", "GET_OPPONENT_BATTLE_SQUAD");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_OPPONENT_BATTLE_SQUAD SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_OPPONENT_BATTLE_SQUAD Set_BATTLE_RESERVATION_ID( string value )
		{
			// The field name is the upper-case BATTLE_RESERVATION_ID, and the value is sent as a
			// string.
			request.AddString("BATTLE_RESERVATION_ID", value);
			return this;
		}
	}
}
