/*
 * Builds a challenge event request keyed PROCESS_PURCHASE that can carry the receipt in two forms,
 * as a string under receiptData and as a GSData object under receiptData_JSON, plus the challenge
 * instance id.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_PROCESS_PURCHASE : GSTypedRequest<LogChallengeEventRequest_PROCESS_PURCHASE, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_PROCESS_PURCHASE() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "PROCESS_PURCHASE");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}



		public LogChallengeEventRequest_PROCESS_PURCHASE SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_PROCESS_PURCHASE Set_receiptData(string value)
		{
			request.AddString("receiptData", value);
			return this;
		}
		
		/// <summary>
		/// CLOUD_CODE_PARAMETER
		/// </summary>
		public LogChallengeEventRequest_PROCESS_PURCHASE Set_receiptData_JSON(GSData value)
		{
			// This writes a separate key from Set_receiptData, so calling both puts both forms in
			// the payload; nothing here makes them exclusive.
			request.AddObject("receiptData_JSON", value);
			return this;
		}
	}
}
