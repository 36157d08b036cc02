/*
 * Challenge event request with a preset eventKey and an lbShortCode string attribute; the reply is
 * wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_CLAIM_SALARY : GSTypedRequest<LogChallengeEventRequest_CLAIM_SALARY, LogChallengeEventResponse>{
		public LogChallengeEventRequest_CLAIM_SALARY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "CLAIM_SALARY");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Adds challengeInstanceId as a string and returns this, so setters can be chained in any
		/// order.
		/// </summary>
		public LogChallengeEventRequest_CLAIM_SALARY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_CLAIM_SALARY Set_lbShortCode( string value )
		{
			request.AddString("lbShortCode", value);
			return this;
		}	
	}
}
