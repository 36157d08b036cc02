/*
 * Builds a LogEventRequest with eventKey SAVE_BATTLE_SQUAD and up to six fields: four strings, a
 * GSData object under UNITS_JSON and a numeric SIGNATURE_UNIT_INDEX. Each setter writes only its
 * own key and returns this.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SAVE_BATTLE_SQUAD : GSTypedRequest<LogEventRequest_SAVE_BATTLE_SQUAD, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_SAVE_BATTLE_SQUAD() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "SAVE_BATTLE_SQUAD");
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_BATTLE_KEY(string value)
		{
			request.AddString("BATTLE_KEY", value);
			return this;
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_BATTLE_SHORTCODE(string value)
		{
			request.AddString("BATTLE_SHORTCODE", value);
			return this;
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_SQUAD_TYPE(string value)
		{
			request.AddString("SQUAD_TYPE", value);
			return this;
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_UNITS(string value)
		{
			request.AddString("UNITS", value);
			return this;
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_UNITS_JSON(GSData value)
		{
			// UNITS_JSON is separate from the UNITS string, so both can end up in the payload at
			// once.
			request.AddObject("UNITS_JSON", value);
			return this;
		}
		public LogEventRequest_SAVE_BATTLE_SQUAD Set_SIGNATURE_UNIT_INDEX(long value)
		{
			// The index is taken as a long with no range check here.
			request.AddNumber("SIGNATURE_UNIT_INDEX", value);
			return this;
		}
	}
}
