/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_TEMPLATE_SQUADS. Chained setters add a
 * challenge instance id, a numeric squad index and three string options (location, item details
 * and squad format), and the reply is typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_TEMPLATE_SQUADS : GSTypedRequest<LogChallengeEventRequest_GET_TEMPLATE_SQUADS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_TEMPLATE_SQUADS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS Set_SQUAD_INDEX( long value )
		{
			// SQUAD_INDEX is the only numeric field here and is sent as a long, e.g.
			// Set_SQUAD_INDEX(0).
			request.AddNumber("SQUAD_INDEX", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS Set_INCLUDE_LOCATION( string value )
		{
			// INCLUDE_LOCATION is sent as a string, not a boolean, so callers pass text such as
			// "true".
			request.AddString("INCLUDE_LOCATION", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS Set_INCLUDE_ITEM_DETAILS( string value )
		{
			// INCLUDE_ITEM_DETAILS is likewise sent as a string.
			request.AddString("INCLUDE_ITEM_DETAILS", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_TEMPLATE_SQUADS Set_BATTLE_SQUAD_FORMAT( string value )
		{
			// The format value is passed through unchanged as a string.
			request.AddString("BATTLE_SQUAD_FORMAT", value);
			return this;
		}
	}
}
