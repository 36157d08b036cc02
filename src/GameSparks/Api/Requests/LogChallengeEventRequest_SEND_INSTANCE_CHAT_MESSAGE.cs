/*
 * Builds a challenge event request with eventKey SEND_INSTANCE_CHAT_MESSAGE that carries a message
 * string and the challenge instance id. Setters add to the inherited payload and return this, and
 * the reply is read as a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_SEND_INSTANCE_CHAT_MESSAGE : GSTypedRequest<LogChallengeEventRequest_SEND_INSTANCE_CHAT_MESSAGE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SEND_INSTANCE_CHAT_MESSAGE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SEND_INSTANCE_CHAT_MESSAGE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_SEND_INSTANCE_CHAT_MESSAGE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SEND_INSTANCE_CHAT_MESSAGE Set_message(string value)
		{
			// The message text is added without trimming or length checks.
			request.AddString("message", value);
			return this;
		}
	}
}
