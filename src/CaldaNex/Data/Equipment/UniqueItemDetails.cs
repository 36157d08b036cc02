/*
 * JSON shape for a unique item's count, unlock state and progress, with an optional unlock cost
 * and an upgrade cost description. UniqueItemCraftingDetails has no JsonProperty attributes, so
 * its lower-camel property names serve as its keys; its nested Cost combines a GSBalance of
 * currencies with one ItemData.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    [JsonObject]
    public class UniqueItemDetails
    {
        [JsonProperty("itemID")]
        public int ItemId { get; set; }

        [JsonProperty("itemCount")]
        public int Count { get; set; }

        [JsonProperty("unlocked")]
        public bool Unlocked { get; set; }

        [JsonProperty("progress")]
        public int Progress { get; set; }

        /// <summary>
        /// ItemData is a struct, so the ? makes this a Nullable that stays null when "unlockCost"
        /// is absent or null.
        /// </summary>
        [JsonProperty("unlockCost")]
        public ItemData? Cost { get; set; }
        
        [JsonProperty("upgradeCost")]
        public UniqueItemCraftingDetails UpgradeCost { get; set; }
    }

    public class UniqueItemCraftingDetails
    {
        public int itemID { get; set; }
        public int nextStarRatingID { get; set; }
        public bool isHighestStarRating { get; set; }
        public Cost cost { get; set; }

        public class Cost
        {
            public GSBalance balances { get; set; }
            public ItemData item { get; set; }
        }
    }
}
