/*
 * Builds a LogChallengeEventRequest whose eventKey is fixed to one value; fluent setters add
 * challenge and attribute fields, and BuildResponse wraps the server reply as
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_ACCEPT_CHALLENGE : GSTypedRequest<LogChallengeEventRequest_ACCEPT_CHALLENGE, LogChallengeEventResponse>{
		/// <summary>
		/// The base receives the request type name; the event key is added right after.
		/// </summary>
		public LogChallengeEventRequest_ACCEPT_CHALLENGE() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "ACCEPT_CHALLENGE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		/// <summary>
		/// Each setter returns this so calls can be chained.
		/// </summary>
		public LogChallengeEventRequest_ACCEPT_CHALLENGE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_ACCEPT_CHALLENGE Set_challengeID( long value )
		{
			request.AddNumber("challengeID", value);
			return this;
		}	
		public LogChallengeEventRequest_ACCEPT_CHALLENGE Set_questDetails( GSData value )
		{
			request.AddObject("questDetails", value);
			return this;
		}	
	}
}
