/*
 * Builds a "LogEventRequest" with eventKey GET_TEMPLATE_SQUADS. Chained setters add a numeric
 * squad index and three string options, and the reply is wrapped as LogEventResponse, with no
 * challenge instance id as in the challenge variant.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_TEMPLATE_SQUADS : GSTypedRequest<LogEventRequest_GET_TEMPLATE_SQUADS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_TEMPLATE_SQUADS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_TEMPLATE_SQUADS");
		}
		
		/// <summary>
		/// SQUAD_INDEX is the one numeric field and is sent as a long, e.g. Set_SQUAD_INDEX(2).
		/// </summary>
		public LogEventRequest_GET_TEMPLATE_SQUADS Set_SQUAD_INDEX( long value )
		{
			request.AddNumber("SQUAD_INDEX", value);
			return this;
		}
		
		/// <summary>
		/// This and the next two options go out as strings, so flags such as INCLUDE_LOCATION take
		/// text like "true", not a boolean.
		/// </summary>
		public LogEventRequest_GET_TEMPLATE_SQUADS Set_INCLUDE_LOCATION( string value )
		{
			request.AddString("INCLUDE_LOCATION", value);
			return this;
		}
		
		public LogEventRequest_GET_TEMPLATE_SQUADS Set_INCLUDE_ITEM_DETAILS( string value )
		{
			request.AddString("INCLUDE_ITEM_DETAILS", value);
			return this;
		}
		
		public LogEventRequest_GET_TEMPLATE_SQUADS Set_BATTLE_SQUAD_FORMAT( string value )
		{
			request.AddString("BATTLE_SQUAD_FORMAT", value);
			return this;
		}
	}
}
