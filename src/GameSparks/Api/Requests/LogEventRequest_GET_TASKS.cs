namespace GameSparks.Api.Requests
{
	
	using GameSparks.Core;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	
	/// <summary>
	/// Fetches tasks, with two optional filters that narrow the result.
	/// </summary>
	public class LogEventRequest_GET_TASKS : GSTypedRequest<LogEventRequest_GET_TASKS, LogEventResponse>
	{
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_TASKS() : base("LogEventRequest")
		{
			request.AddString("eventKey", "GET_TASKS");
		}
		
		/// <summary>
		/// Filter to only return tasks that auto-renew tasks. Optional filter
		/// </summary>
		public LogEventRequest_GET_TASKS Set_autoRenew( string value )
		{
			// autoRenew goes as a string, not a boolean, so the backend decides how it reads the
			// value.
			request.AddString("autoRenew", value);
			return this;
		}
		
		/// <summary>
		/// Filter to a task type. Optional filter
		/// </summary>
		public LogEventRequest_GET_TASKS Set_type( string value )
		{
			// Leaving this unset means no type filter is sent.
			request.AddString("type", value);
			return this;
		}
	}
}
