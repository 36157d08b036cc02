/*
 * Prepares a challenge event request with its eventKey preset and a numeric task attribute,
 * returning the reply typed as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_AUTOCOMPLETE_DAILY_TASK : GSTypedRequest<LogChallengeEventRequest_AUTOCOMPLETE_DAILY_TASK, LogChallengeEventResponse>{
		public LogChallengeEventRequest_AUTOCOMPLETE_DAILY_TASK() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "AUTOCOMPLETE_DAILY_TASK");
		}
		
		/// <summary>
		/// Casts the raw reply to GSData before wrapping it.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_AUTOCOMPLETE_DAILY_TASK SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Adds the value as a number under taskID and returns this for chaining.
		/// </summary>
		public LogChallengeEventRequest_AUTOCOMPLETE_DAILY_TASK Set_taskID( long value )
		{
			request.AddNumber("taskID", value);
			return this;
		}	
	}
}
