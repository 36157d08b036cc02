/*
 * JSON shape of a character summary that Character.Update(CharacterOverview) copies field by field
 * into a Character. The JsonProperty keys are the contract, so they must stay unchanged when
 * properties are renamed.
 */
using CaldaNex.Data.Common;
using CaldaNex.Data.Servers;
using Newtonsoft.Json;

namespace CaldaNex.Data.Characters
{
    public class CharacterOverview
    {
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("playerRank")]
        public int Rank { get; set; }
        [JsonProperty("avgStarRating")]
        public float AvgStarRating { get; set; }
        [JsonProperty("pilotID")]
        public int PilotId { get; set; }
        [JsonProperty("guardID")]
        public int GuardId { get; set; }
        /// <summary>
        /// The key is teams, but it binds to a single Team object.
        /// </summary>
        [JsonProperty("teams")]
        public Team Team { get; set; }
        [JsonProperty("playerLevel")]
        public long PlayerLevel { get; set; }
        [JsonProperty("maxLevel")] 
        public int MaxLevel { get; set; }
        [JsonProperty("nextLevelRequiredXP")]
        public long NextLevelRequiredXp { get; set; }
        [JsonProperty("balances")]
        public GSBalance Balances { get; set; }
        [JsonProperty("instanceInfo")]
        public ServerInfo InstanceInfo { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of the JSON. Reading it throws NullReferenceException when
        /// InstanceInfo is null.
        /// </summary>
        [JsonIgnore]
        public string Instance => InstanceInfo.InstanceId;
    }
}
