/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_SOURCE_DETAILS. Chained setters add a
 * challenge instance id and a numeric source id, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_SOURCE_DETAILS : GSTypedRequest<LogChallengeEventRequest_GET_SOURCE_DETAILS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_SOURCE_DETAILS() : base("LogChallengeEventRequest")
		{
			// The eventKey is fixed in the constructor, before any setter can add fields.
			request.AddString("eventKey", "GET_SOURCE_DETAILS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_SOURCE_DETAILS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		public LogChallengeEventRequest_GET_SOURCE_DETAILS Set_sourceID( long value )
		{
			// sourceID is sent as a number, so callers pass a long such as 7 and not a string.
			request.AddNumber("sourceID", value);
			return this;
		}
	}
}
