/*
 * Signal carrying a request name and its duration in milliseconds for analytics timing reports,
 * both fixed at construction.
 */
namespace CaldaNex.Data.Signals
{
    public class ReportAnalyticsGSTimingSignal
    {
        public string RequestName { get; }
        public double DurationMilliseconds { get; }

        public ReportAnalyticsGSTimingSignal(string requestName, double durationMilliseconds)
        {
            RequestName = requestName;
            DurationMilliseconds = durationMilliseconds;
        }
    }
}
