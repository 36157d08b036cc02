/*
 * Quest-close response carrying the delivered rewards, the active quest ID and the current index.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class CloseQuestResponse : GSResponse
    {
        [JsonProperty ("rewardsDelivered")]
        public Reward[] Rewards { get; set; }

        /// <summary>
        /// Nullable, so an absent key reads as null rather than 0; the same holds for CurrentIndex.
        /// </summary>
        [JsonProperty("activeQuestId")]
        public int? ActiveQuestId { get; set; }
        
        [JsonProperty("currentIndex")]
        public int? CurrentIndex { get; set; }
       
    }
}
