/*
 * Builds a "LogChallengeEventRequest" with eventKey GET_TASKS. Chained setters add a challenge
 * instance id and two optional string filters, autoRenew and type, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogChallengeEventRequest_GET_TASKS : GSTypedRequest<LogChallengeEventRequest_GET_TASKS, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_TASKS() : base("LogChallengeEventRequest")
		{
			// The eventKey is written before any filter, so a request with no filters set still
			// names GET_TASKS.
			request.AddString("eventKey", "GET_TASKS");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_GET_TASKS SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;	
		}
		
		/// <summary>
		/// Filter to only return tasks that auto-renew tasks. Optional filter
		/// </summary>
		public LogChallengeEventRequest_GET_TASKS Set_autoRenew( string value )
		{
			// autoRenew is sent as a string, not a boolean, so callers pass text such as "true".
			request.AddString("autoRenew", value);
			return this;
		}
		
		/// <summary>
		/// Filter to a task type. Optional filter
		/// </summary>
		public LogChallengeEventRequest_GET_TASKS Set_type( string value )
		{
			// The type filter is passed through as a string, with no check in this class.
			request.AddString("type", value);
			return this;
		}
	}
}
