/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_PLAYER_INSTANCES. Its only optional field
 * is the challenge instance id, and replies are wrapped as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_PLAYER_INSTANCES : GSTypedRequest<LogChallengeEventRequest_GET_PLAYER_INSTANCES, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_PLAYER_INSTANCES() : base("LogChallengeEventRequest")
		{
			// The eventKey is written in the constructor, so a bare new instance is already a
			// complete GET_PLAYER_INSTANCES request apart from the optional id.
			request.AddString("eventKey", "GET_PLAYER_INSTANCES");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_PLAYER_INSTANCES SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
	}
}
