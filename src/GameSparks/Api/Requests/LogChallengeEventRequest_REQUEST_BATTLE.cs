/*
 * Builds a challenge event request whose eventKey is REQUEST_BATTLE, carrying a leaderboard short
 * code, an opponent's player id and rank, a GSData block of supplemental data and a reservation
 * type, alongside the challenge instance id. Each setter adds one key to the inherited payload and
 * returns the same object, so the fields can be set in one chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_REQUEST_BATTLE : GSTypedRequest<LogChallengeEventRequest_REQUEST_BATTLE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_REQUEST_BATTLE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "REQUEST_BATTLE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_REQUEST_BATTLE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REQUEST_BATTLE Set_LB_SHORT_CODE(string value)
		{
			request.AddString("LB_SHORT_CODE", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REQUEST_BATTLE Set_OPP_PLAYER_ID(string value)
		{
			request.AddString("OPP_PLAYER_ID", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REQUEST_BATTLE Set_OPP_PLAYER_RANK(long value)
		{
			// OPP_PLAYER_RANK is the one numeric field, added with AddNumber from a long.
			request.AddNumber("OPP_PLAYER_RANK", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REQUEST_BATTLE Set_SUPPLEMENTAL_DATA(GSData value)
		{
			// SUPPLEMENTAL_DATA is nested as a whole object via AddObject.
			request.AddObject("SUPPLEMENTAL_DATA", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REQUEST_BATTLE Set_RESERVATION_TYPE(string value)
		{
			// RESERVATION_TYPE is free text; no set of allowed values is enforced here.
			request.AddString("RESERVATION_TYPE", value);
			return this;
		}
	}
}
