/*
 * Builds a LogEventRequest preset to one eventKey that carries a nested NewRankChanges object,
 * with replies wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_AUTOTEST_SALARY : GSTypedRequest<LogEventRequest_AUTOTEST_SALARY, LogEventResponse>{
		
		public LogEventRequest_AUTOTEST_SALARY() : base("LogEventRequest"){
			request.AddString("eventKey", "AUTOTEST_SALARY");
		}
		
		/// <summary>
		/// Casts the raw reply to GSData before wrapping it.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}
		
		public LogEventRequest_AUTOTEST_SALARY Set_NewRankChanges( GSData value )
		{
			request.AddObject("NewRankChanges", value);
			return this;
		}	
	}
}
