/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_LAST_LOGFILE. Beyond that key, its only
 * field is an optional challenge instance id, and the reply is typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_LAST_LOGFILE : GSTypedRequest<LogChallengeEventRequest_GET_LAST_LOGFILE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_LAST_LOGFILE() : base("LogChallengeEventRequest")
		{
			// The key is set in the constructor, so even an unconfigured instance names its event.
			request.AddString("eventKey", "GET_LAST_LOGFILE");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_LAST_LOGFILE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
	}
}
