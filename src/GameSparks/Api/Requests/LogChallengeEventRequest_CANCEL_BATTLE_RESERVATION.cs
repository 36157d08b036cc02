/*
 * Builds a challenge event request fixed to one eventKey that carries a reservation id string, and
 * wraps the reply as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_CANCEL_BATTLE_RESERVATION : GSTypedRequest<LogChallengeEventRequest_CANCEL_BATTLE_RESERVATION, LogChallengeEventResponse>{
		/// <summary>
		/// Constructing it already sets eventKey; the setters only add further fields.
		/// </summary>
		public LogChallengeEventRequest_CANCEL_BATTLE_RESERVATION() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CANCEL_BATTLE_RESERVATION");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_CANCEL_BATTLE_RESERVATION SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Adds the id as a string under the upper-case attribute name.
		/// </summary>
		public LogChallengeEventRequest_CANCEL_BATTLE_RESERVATION Set_BATTLE_RESERVATION_ID( string value )
		{
			request.AddString("BATTLE_RESERVATION_ID", value);
			return this;
		}	
	}
}
