/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_QUESTLINES. Chained setters add a
 * challenge instance id and a string filter, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_QUESTLINES : GSTypedRequest<LogChallengeEventRequest_GET_QUESTLINES, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_QUESTLINES() : base("LogChallengeEventRequest")
		{
			// The eventKey is fixed at construction, and the filter is left for the caller to add.
			request.AddString("eventKey", "GET_QUESTLINES");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_QUESTLINES SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		/// <summary>
		/// blank (active),completed,all
		/// </summary>
		public LogChallengeEventRequest_GET_QUESTLINES Set_filter( string value )
		{
			// The filter text is passed through as given, and this class does not check it against
			// the listed choices.
			request.AddString("filter", value);
			return this;
		}
	}
}
