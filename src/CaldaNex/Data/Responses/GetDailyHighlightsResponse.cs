/*
 * Response holding the daily highlights as a Highlight array.
 */
using CaldaNex.Data.News;

namespace CaldaNex.Data.Responses
{
    public class GetDailyHighlightsResponse : GSResponse
    {
        public Highlight[] dailyHighlights { get; set; }
    }
}
