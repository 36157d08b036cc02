/*
 * JSON shapes for an item upgrade: the resulting item with an optional consumed item, and a cost
 * preview holding the new item, its new stats and a cost made of GSBalance currencies plus one
 * ItemData.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    [JsonObject]
    public class UpgradingItemDetails
    {
        [JsonProperty("newItem")]
        public ItemData NewItem { get; set; }

        /// <summary>
        /// Nullable ItemData, so a missing "itemsConsumed" key stays null.
        /// </summary>
        [JsonProperty("itemsConsumed")]
        public ItemData? ItemsData { get; set; }
    }

    [JsonObject]
    public class UpgradingItemCostDetails
    {
        [JsonProperty("newItem")]
        public ItemData NewItem { get; set; }

        [JsonProperty("newStats")]
        public UpgradeStats NewStats { get; set; }
        
        [JsonProperty("cost")]
        public UpgradeCost Cost { get; set; }

        [JsonObject]
        public class UpgradeCost
        {
            /// <summary>
            /// As a GSBalance, the "balances" object is read as a string-to-long dictionary whose
            /// currency getters accept lower- or upper-case keys.
            /// </summary>
            [JsonProperty("balances")]
            public GSBalance Balance { get; set; }

            [JsonProperty("item")]
            public ItemData ItemsData { get; set; }
        }
    }
}
