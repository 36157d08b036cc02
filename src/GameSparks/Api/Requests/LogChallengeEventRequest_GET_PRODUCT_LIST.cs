/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_PRODUCT_LIST. Its only optional field is
 * the challenge instance id, and the reply is typed as LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_PRODUCT_LIST : GSTypedRequest<LogChallengeEventRequest_GET_PRODUCT_LIST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_PRODUCT_LIST() : base("LogChallengeEventRequest")
		{
			// The eventKey is set here, before any setter can run, so every instance names this
			// event.
			request.AddString("eventKey", "GET_PRODUCT_LIST");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_PRODUCT_LIST SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
	}
}
