/*
 * Reports, from JSON, an item's id, level, whether it is new, and its counts before, after and
 * consumed, each bound to a camel-case key.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    [JsonObject]
    public class LevelItemReport
    {
        [JsonProperty("isNew")]
        public bool IsNew { get; set; }

        [JsonProperty("itemCount")]
        public int ItemCount { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        [JsonProperty("itemID")]
        public int ItemId { get; set; }

        [JsonProperty("itemCountBefore")]
        public int ItemCountBefore { get; set; }

        [JsonProperty("itemCountConsumed")]
        public int ItemCountConsumed { get; set; }
    }
}
