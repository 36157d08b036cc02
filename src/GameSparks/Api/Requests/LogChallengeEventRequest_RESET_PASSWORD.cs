/*
 * Builds a challenge event request with eventKey RESET_PASSWORD, carrying an email string and the
 * challenge instance id, and wraps the reply as a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_RESET_PASSWORD : GSTypedRequest<LogChallengeEventRequest_RESET_PASSWORD, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_RESET_PASSWORD() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "RESET_PASSWORD");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_RESET_PASSWORD SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_RESET_PASSWORD Set_email(string value)
		{
			// The email string is added unchanged; no format check happens in this class.
			request.AddString("email", value);
			return this;
		}
	}
}
