/*
 * Challenge event request preset to one eventKey, carrying a challenge instance id and a nested
 * NewRankChanges object, with replies typed as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_AUTOTEST_SALARY : GSTypedRequest<LogChallengeEventRequest_AUTOTEST_SALARY, LogChallengeEventResponse>{
		public LogChallengeEventRequest_AUTOTEST_SALARY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "AUTOTEST_SALARY");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Same chaining pattern as the other setters.
		/// </summary>
		public LogChallengeEventRequest_AUTOTEST_SALARY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Stores the whole GSData object under NewRankChanges rather than a flat value.
		/// </summary>
		public LogChallengeEventRequest_AUTOTEST_SALARY Set_NewRankChanges( GSData value )
		{
			request.AddObject("NewRankChanges", value);
			return this;
		}	
	}
}
