/*
 * Salary data types read from JSON. Clip is one logged clip with fill progress and freeze details,
 * and FreezeDetails is that freeze state. Clipsegment and Dailysegment are segment rows with from,
 * to, sparks, credits and items. PlayerSalaryDetails is the player's combined view, returned by
 * GetSalaryDetailsResponse.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Salary
{
    public class Clip
    {
        /// <summary>
        /// Nested pair whose balances and items keys map to Balances and ItemsData;
        /// PlayerSalaryDetails uses it for TotalRewards.
        /// </summary>
        public class Reward
        {
            [JsonProperty("balances")]
            public Common.GSBalance Balances { get; set; }
            [JsonProperty("items")]
            public CaldaNex.Data.Equipment.ItemData[] ItemsData { get; set; }
        }
        
        public int rank { get; set; }
        public bool isOwned { get; set; }
        public float timeToFill { get; set; }
        public float percentFilled { get; set; }
        /// <summary>
        /// The dates stay raw strings, and nothing here parses them.
        /// </summary>
        public string dateLogged { get; set; }
        public string dateFilled { get; set; }
        public string type { get; set; }
        public Salary.FreezeDetails freezeDetails { get; set; }
    }

    public class FreezeDetails
    {       
        public bool isFrozen { get; set; }
        public int freezeRank { get; set; }
        public int loggedRank { get; set; }
        public string type { get; set; }
        /// <summary>
        /// A string here, whereas PlayerSalaryDetails.ClipsFrozen is an int.
        /// </summary>
        public string clipsFrozen { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }

    public class Clipsegment
    {
        public int index { get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public int sparks { get; set; }
        public int credits { get; set; }
        /// <summary>
        /// Only clip segments carry freezeCost; otherwise Dailysegment has the same fields.
        /// </summary>
        public int freezeCost { get; set; }
        /// <summary>
        /// Has no JsonProperty, so the key is matched by property name, unlike Clip.Reward, which
        /// maps items to ItemsData.
        /// </summary>
        public CaldaNex.Data.Equipment.ItemData[] ItemsData { get; set; }
    }

    public class Dailysegment
    {
        public int index { get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public int sparks { get; set; }
        public int credits { get; set; }
        public CaldaNex.Data.Equipment.ItemData[] ItemsData { get; set; }
    }

    [JsonObject]
    public class PlayerSalaryDetails
    {
        [JsonProperty("clips")]
        public Clip[] Clips { get; set; }
        [JsonProperty("totalRewards")]
        public Clip.Reward TotalRewards { get; set; }
        [JsonProperty("clipsUnlockedByPlayer")]
        public int ClipsUnlockedByPlayer { get; set; }
        [JsonProperty("isFrozen")]
        public bool IsFrozen { get; set; }
        /// <summary>
        /// Nullable, so a missing remainingFreezeTime stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("remainingFreezeTime")]
        public double? RemainingFreezeTime { get; set; }
        /// <summary>
        /// IgnoreAndPopulate with no DefaultValue attribute leaves 0 when the key is absent and
        /// omits 0 when serializing; ClipsFrozen below works the same way.
        /// </summary>
        [JsonProperty("freezeRank", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int FreezeRank { get; set; }
        [JsonProperty("clipsFrozen", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int ClipsFrozen { get; set; }
    }
}
