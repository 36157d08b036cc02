/*
 * Response listing battle summaries as an array mapped from the battleSummaryList key.
 */
using CaldaNex.Data.Battle;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetBattleSummaryListResponse : GSResponse
    {    
        [JsonProperty("battleSummaryList")]
        public BattleSummary[] BattleSummaryList { get; set; }
    }
}
