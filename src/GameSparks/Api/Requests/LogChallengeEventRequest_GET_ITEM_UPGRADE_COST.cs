/*
 * Builds a "LogChallengeEventRequest" with eventKey set to GET_ITEM_UPGRADE_COST. Callers add a
 * challenge instance id and a string item id through chained setters, and the reply comes back as
 * a LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_ITEM_UPGRADE_COST : GSTypedRequest<LogChallengeEventRequest_GET_ITEM_UPGRADE_COST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_ITEM_UPGRADE_COST() : base("LogChallengeEventRequest")
		{
			// Every instance starts with this eventKey, so only the optional fields are left for
			// the caller.
			request.AddString("eventKey", "GET_ITEM_UPGRADE_COST");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_ITEM_UPGRADE_COST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_ITEM_UPGRADE_COST Set_itemID( string value )
		{
			// itemID goes in as a string here, unlike GET_ITEM, which sends a long, so callers
			// must pass text such as "42".
			request.AddString("itemID", value);
			return this;
		}
	}
}
