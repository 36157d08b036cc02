/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_OPPONENTS. Chained setters add a challenge
 * instance id, a numeric entry count and a leaderboard short code, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_OPPONENTS : GSTypedRequest<LogChallengeEventRequest_GET_OPPONENTS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_OPPONENTS() : base("LogChallengeEventRequest")
		{
			// The eventKey is written once here, and each setter below only adds its own field
			// beside it.
			request.AddString("eventKey", "GET_OPPONENTS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_OPPONENTS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_OPPONENTS Set_entryCount( long value )
		{
			// entryCount is sent as a number, e.g. Set_entryCount(10).
			request.AddNumber("entryCount", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_OPPONENTS Set_leaderboardShortCode( string value )
		{
			// The short code is passed through unchanged as a string, with no check in this class.
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
