/*
 * JSON shape for an inventory with two ItemData lists; the "unique_items" key is bound to the
 * UpgradedItems property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CaldaNex.Data.Equipment
{
    [System.Serializable]
    [JsonObject]
    public class InventoryData
    {
        [JsonProperty("basic_items")]
        public List<ItemData> BasicItems { get; set; }

        [JsonProperty("unique_items")]
        public List<ItemData> UpgradedItems { get; set; }
    }
}
