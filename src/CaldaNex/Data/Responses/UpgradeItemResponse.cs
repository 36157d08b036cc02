/*
 * Maps an upgrade reply that carries the item's crafting details under the key "craftingDetails".
 */
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    [JsonObject]
    public class UpgradeItemResponse : GSResponse
    {
        [JsonProperty("craftingDetails")]
        public UpgradingItemDetails CraftingDetails { get; set; }
    }
}
