/*
 * JSON payload for a level change. Character.Update reads only NewLevel and NextLevelRequiredXP,
 * and Newtonsoft ignores a null rewards value when reading or writing.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Characters
{
    [JsonObject]
    [System.Serializable]
    public class CharacterLevelingMessagePayload
    {
        [JsonProperty("newLevel")]
        public int NewLevel { get; set; }

        [JsonProperty("nextLevelRequiredXP")]
        public long NextLevelRequiredXP { get; set; }

        [JsonProperty("rewards", NullValueHandling = NullValueHandling.Ignore)]
        public GSBalance Rewards { get; set; }
    }
}
