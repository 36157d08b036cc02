/*
 * Assembles a challenge event request keyed INITIATE_PURCHASE that carries a product id and a
 * platform, both as strings, along with the challenge instance id. Setters change the shared
 * payload and return this; each writes a different key, so they can be chained in any order.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_INITIATE_PURCHASE : GSTypedRequest<LogChallengeEventRequest_INITIATE_PURCHASE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_INITIATE_PURCHASE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "INITIATE_PURCHASE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_INITIATE_PURCHASE SetChallengeInstanceId(string challengeInstanceId)
		{
			// This class adds challengeInstanceId only here, so the key is absent unless this
			// setter is called.
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_INITIATE_PURCHASE Set_productId(string value)
		{
			request.AddString("productId", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_INITIATE_PURCHASE Set_platform(string value)
		{
			request.AddString("platform", value);
			return this;
		}
	}
}
