/*
 * Builds a LogEventRequest with eventKey REQUEST_BATTLE carrying a leaderboard short code, an
 * opponent's id and rank, a GSData block of supplemental data and a reservation type. Unlike the
 * challenge version of this request, it has no challenge instance id.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_REQUEST_BATTLE : GSTypedRequest<LogEventRequest_REQUEST_BATTLE, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_REQUEST_BATTLE() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "REQUEST_BATTLE");
		}
		public LogEventRequest_REQUEST_BATTLE Set_LB_SHORT_CODE(string value)
		{
			request.AddString("LB_SHORT_CODE", value);
			return this;
		}
		public LogEventRequest_REQUEST_BATTLE Set_OPP_PLAYER_ID(string value)
		{
			request.AddString("OPP_PLAYER_ID", value);
			return this;
		}
		public LogEventRequest_REQUEST_BATTLE Set_OPP_PLAYER_RANK(long value)
		{
			// OPP_PLAYER_RANK is the only numeric field here, written from a long.
			request.AddNumber("OPP_PLAYER_RANK", value);
			return this;
		}
		public LogEventRequest_REQUEST_BATTLE Set_SUPPLEMENTAL_DATA(GSData value)
		{
			request.AddObject("SUPPLEMENTAL_DATA", value);
			return this;
		}
		public LogEventRequest_REQUEST_BATTLE Set_RESERVATION_TYPE(string value)
		{
			request.AddString("RESERVATION_TYPE", value);
			return this;
		}
	}
}
