/*
 * Pairs the old and new ItemData of an item with the new item's UpgradeStats, bound to camel-case
 * JSON keys.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    [JsonObject]
    public class LevelItemDetails
    {
        [JsonProperty("newItemData")]
        public ItemData NewItemData { get; set; }
        
        [JsonProperty("oldItemData")]
        public ItemData OldItemData { get; set; }
        
        [JsonProperty("newItemStats")]
        public UpgradeStats NewItemStats { get; set; }
    }
}
