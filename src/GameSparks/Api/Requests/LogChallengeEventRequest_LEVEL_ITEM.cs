/*
 * Builds a challenge event request keyed LEVEL_ITEM that carries three kinds of value, along with
 * the challenge instance id: a nested GSData object for itemData, a string equipmentID and a
 * numeric newLevel. Every setter returns this for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_LEVEL_ITEM : GSTypedRequest<LogChallengeEventRequest_LEVEL_ITEM, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_LEVEL_ITEM() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "LEVEL_ITEM");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_LEVEL_ITEM SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_LEVEL_ITEM Set_itemData(GSData value)
		{
			// itemData is added as a nested object through AddObject rather than flattened into
			// separate keys.
			request.AddObject("itemData", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_LEVEL_ITEM Set_equipmentID(string value)
		{
			request.AddString("equipmentID", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_LEVEL_ITEM Set_newLevel(long value)
		{
			// newLevel goes in as a number from a long.
			request.AddNumber("newLevel", value);
			return this;
		}
	}
}
