/*
 * Builds a challenge event request with eventKey REGISTER_PLAYER carrying newPassword, email and
 * sendRegEmail as strings for a given challenge instance. Each setter adds one key to the
 * inherited request and returns this, and the reply comes back as a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_REGISTER_PLAYER : GSTypedRequest<LogChallengeEventRequest_REGISTER_PLAYER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_REGISTER_PLAYER() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "REGISTER_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_REGISTER_PLAYER SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REGISTER_PLAYER Set_newPassword(string value)
		{
			// The value is added to the payload as given; this method applies no check or
			// transformation to it.
			request.AddString("newPassword", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REGISTER_PLAYER Set_email(string value)
		{
			request.AddString("email", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_REGISTER_PLAYER Set_sendRegEmail(string value)
		{
			// sendRegEmail takes a string, not a bool.
			request.AddString("sendRegEmail", value);
			return this;
		}
	}
}
