/*
 * Describes one item change by type, item id, level, delta and resulting count, read from JSON,
 * and converts explicitly to ItemData.
 */
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Common
{
    public class ItemTransactionData
    {

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("itemID")]
        public int ItemId { get; set; }
        
        [JsonProperty("level")]
        public int Level { get; set; }
        
        [JsonProperty("delta")]
        public int Delta { get; set; }
        
        [JsonProperty("newCount")]
        public int NewCount { get; set; }

        /// <summary>
        /// Keeps only the id, the level and Delta as Count, so the resulting ItemData holds the
        /// change amount rather than NewCount; Type is dropped.
        /// </summary>
        public static explicit operator ItemData(ItemTransactionData itemTransactionData) =>
            new ItemData
            {
                Id = itemTransactionData.ItemId,
                Count = itemTransactionData.Delta,
                Level = itemTransactionData.Level
            };
    }
}
