/*
 * Builds a request of type "LogChallengeEventRequest" whose eventKey is fixed to GET_ITEM. Callers
 * chain the setters to add a challenge instance id and a numeric item id, and the reply is wrapped
 * as a LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_ITEM : GSTypedRequest<LogChallengeEventRequest_GET_ITEM, LogChallengeEventResponse>
	{
		/// <summary>
		/// The base receives the request type name first, and then eventKey is written, so every
		/// instance carries GET_ITEM before any setter runs.
		/// </summary>
		public LogChallengeEventRequest_GET_ITEM() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GET_ITEM");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_ITEM SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			// Returning this lets calls chain, e.g. new
			// LogChallengeEventRequest_GET_ITEM().SetChallengeInstanceId(id).Set_itemID(5).
			return this;	
		}
		
		/// <summary>
		/// Unique ID of the item being fetched
		/// </summary>
		public LogChallengeEventRequest_GET_ITEM Set_itemID( long value )
		{
			// itemID is sent as a number here, while the GET_ITEM_UPGRADE_COST requests send the
			// same key as a string.
			request.AddNumber("itemID", value);
			return this;
		}
	}
}
