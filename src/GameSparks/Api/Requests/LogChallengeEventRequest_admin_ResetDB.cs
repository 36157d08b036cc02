/*
 * Builds a challenge event request preset to one eventKey with two string attributes,
 * includeTemplatePlayers and includeTestPlayers, and types the reply as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_admin_ResetDB : GSTypedRequest<LogChallengeEventRequest_admin_ResetDB, LogChallengeEventResponse>{
		public LogChallengeEventRequest_admin_ResetDB() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "admin_ResetDB");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}
		
		public LogChallengeEventRequest_admin_ResetDB SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Both flags are passed as strings, not booleans, so callers supply the text form
		/// themselves.
		/// </summary>
		public LogChallengeEventRequest_admin_ResetDB Set_includeTemplatePlayers( string value )
		{
			request.AddString("includeTemplatePlayers", value);
			return this;
		}	
		/// <summary>
		/// Chains like the other setters.
		/// </summary>
		public LogChallengeEventRequest_admin_ResetDB Set_includeTestPlayers( string value )
		{
			request.AddString("includeTestPlayers", value);
			return this;
		}	
	}
}
