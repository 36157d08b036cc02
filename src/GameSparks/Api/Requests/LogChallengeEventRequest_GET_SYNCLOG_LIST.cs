/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_SYNCLOG_LIST. Its only optional field is
 * the challenge instance id, and replies are typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_SYNCLOG_LIST : GSTypedRequest<LogChallengeEventRequest_GET_SYNCLOG_LIST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SYNCLOG_LIST() : base("LogChallengeEventRequest")
		{
			// Every instance carries this eventKey from construction onward.
			request.AddString("eventKey", "GET_SYNCLOG_LIST");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SYNCLOG_LIST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
	}
}
