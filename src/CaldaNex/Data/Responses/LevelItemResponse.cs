/*
 * Item level response holding the level details read from upgradeDetails.
 */
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    [JsonObject]
    public class LevelItemResponse : GSResponse
    {
        [JsonProperty("upgradeDetails")]
        public LevelItemDetails UpgradeDetails { get; set; }
    }
}
