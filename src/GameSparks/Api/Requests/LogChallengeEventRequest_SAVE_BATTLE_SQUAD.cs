/*
 * Builds a challenge event request keyed SAVE_BATTLE_SQUAD with six extra fields: BATTLE_KEY,
 * BATTLE_SHORTCODE, SQUAD_TYPE and UNITS as strings, UNITS_JSON as a GSData object and
 * SIGNATURE_UNIT_INDEX as a number. Setters may be called in any combination; each writes only its
 * own key and returns this for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_SAVE_BATTLE_SQUAD : GSTypedRequest<LogChallengeEventRequest_SAVE_BATTLE_SQUAD, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SAVE_BATTLE_SQUAD");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_BATTLE_KEY(string value)
		{
			request.AddString("BATTLE_KEY", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_BATTLE_SHORTCODE(string value)
		{
			request.AddString("BATTLE_SHORTCODE", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_SQUAD_TYPE(string value)
		{
			request.AddString("SQUAD_TYPE", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_UNITS(string value)
		{
			// UNITS and UNITS_JSON are separate keys, so setting both puts both in the payload;
			// this class does not keep them in step.
			request.AddString("UNITS", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_UNITS_JSON(GSData value)
		{
			request.AddObject("UNITS_JSON", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SAVE_BATTLE_SQUAD Set_SIGNATURE_UNIT_INDEX(long value)
		{
			// SIGNATURE_UNIT_INDEX is taken as a long; no range check against the units is made
			// here.
			request.AddNumber("SIGNATURE_UNIT_INDEX", value);
			return this;
		}
	}
}
