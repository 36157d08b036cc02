/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_SETTINGS. Its only optional field is the
 * challenge instance id, and the reply is typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_SETTINGS : GSTypedRequest<LogChallengeEventRequest_GET_SETTINGS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SETTINGS() : base("LogChallengeEventRequest")
		{
			// The eventKey is set at construction, so a new instance needs no further setup beyond
			// the optional id.
			request.AddString("eventKey", "GET_SETTINGS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SETTINGS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
	}
}
