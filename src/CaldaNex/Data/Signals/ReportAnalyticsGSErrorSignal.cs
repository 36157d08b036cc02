/*
 * Signal carrying an error code and message for analytics reporting, both read-only.
 */
namespace CaldaNex.Data.Signals
{
    public class ReportAnalyticsGSErrorSignal
    {
        public string Code { get; }
        public string Message { get; }

        public ReportAnalyticsGSErrorSignal(string code, string message)
        {
            Code = code;
            Message = message;
        }
    }
}
