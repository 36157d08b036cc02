/*
 * Builds a challenge event request keyed SET_OPPONENT_ARENA_POS that carries a numeric playerRank
 * and a string opponentID for one challenge instance, and wraps the reply as a
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_SET_OPPONENT_ARENA_POS : GSTypedRequest<LogChallengeEventRequest_SET_OPPONENT_ARENA_POS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SET_OPPONENT_ARENA_POS() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SET_OPPONENT_ARENA_POS");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		/// <summary>
		/// Like the other setters, this returns the same instance, so it can start or sit anywhere
		/// in a chain.
		/// </summary>
		public LogChallengeEventRequest_SET_OPPONENT_ARENA_POS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SET_OPPONENT_ARENA_POS Set_playerRank(long value)
		{
			// playerRank is a long written with AddNumber; opponentID below is text.
			request.AddNumber("playerRank", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_SET_OPPONENT_ARENA_POS Set_opponentID(string value)
		{
			request.AddString("opponentID", value);
			return this;
		}
	}
}
