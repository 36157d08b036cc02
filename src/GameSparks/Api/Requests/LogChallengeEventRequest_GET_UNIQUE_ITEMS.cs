/*
 * Builds a challenge event request with eventKey fixed to GET_UNIQUE_ITEMS, carrying a challenge
 * instance id plus type and includeLocked fields. Each setter adds one entry to the inherited
 * payload and returns the same instance for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_UNIQUE_ITEMS : GSTypedRequest<LogChallengeEventRequest_GET_UNIQUE_ITEMS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_UNIQUE_ITEMS() : 
				base("LogChallengeEventRequest")
		{
			// The constructor writes eventKey first, so it is in the payload before any setter
			// runs.
			request.AddString("eventKey", "GET_UNIQUE_ITEMS");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_GET_UNIQUE_ITEMS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_GET_UNIQUE_ITEMS Set_type(string value)
		{
			request.AddString("type", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_GET_UNIQUE_ITEMS Set_includeLocked(string value)
		{
			// includeLocked is taken and stored as a string, not a bool; no check or conversion
			// happens here.
			request.AddString("includeLocked", value);
			return this;
		}
	}
}
