/*
 * Builds a "LogEventRequest" with eventKey GET_QUESTLINES. Its one chained setter adds a string
 * filter, and the reply is wrapped as LogEventResponse.
 */
namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	public class LogEventRequest_GET_QUESTLINES : GSTypedRequest<LogEventRequest_GET_QUESTLINES, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_QUESTLINES() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_QUESTLINES");
		}
		
		/// <summary>
		/// blank (active),completed,all
		/// </summary>
		public LogEventRequest_GET_QUESTLINES Set_filter( string value )
		{
			// The filter text is sent as given, and this class does not validate it.
			request.AddString("filter", value);
			return this;
		}
	}
}
