/*
 * Inventory response split into two lists: basic_items maps to BasicItems, and unique_items maps
 * to UpgradedItems.
 */
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetInventoryResponse : GSResponse
    {
        [JsonProperty("basic_items")]
        public List<ItemData> BasicItems { get; set; }
        [JsonProperty("unique_items")]
        public List<ItemData> UpgradedItems { get; set; }
    }
}
