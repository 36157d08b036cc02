/*
 * Base type for every response class here except CustomAuthenticationResponse. It holds fields
 * that any server reply may carry: level data, task and quest updates, balance snapshots,
 * inventory changes, delivered rewards and drop-table details. Subclasses add their own keys, and
 * a key the reply lacks leaves its property null or false.
 */
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    /// <summary>
    /// GameSparks API Result
    /// </summary>
    public class GSResponse
    {
        [JsonProperty ("levelData")]
        public CharacterLevelingMessagePayload LevelData { get; set; }

        [JsonProperty ("dailyTaskUpdated")]
        public TaskModifiedPayload[] DailyTaskUpdated { get; set; }

        [JsonProperty ("generalTaskUpdated")]
        public TaskModifiedPayload[] GeneralTaskUpdated { get; set; }

        [JsonProperty("questObjectiveUpdated")]
        public QuestModifiedPayload[] QuestObjectiveUpdated { get; set; }

        /// <summary>
        /// A plain bool, so an absent key and an explicit false both read as false.
        /// </summary>
        [JsonProperty("questLineUpdated")] 
        public bool QuestLineUpdated { get; set; }

        /// <summary>
        /// Balance before the transaction was made
        /// </summary>
        [JsonProperty("balanceBefore")]
        public GSBalance BalanceBefore { get; set; }

        /// <summary>
        /// Resulting balance after the transaction
        /// </summary>
        [JsonProperty("balanceAfter")]
        public GSBalance BalanceAfter { get; set; }

        /// <summary>
        /// Difference of the balance before and after the transaction
        /// </summary>
        [JsonProperty("dBalance")]
        public GSBalance DeltaBalance { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null is skipped rather than assigned, and a null
        /// property is left out when serializing; the same holds for RewardsDelivered and
        /// DropTableDetails below.
        /// </summary>
        [JsonProperty("invUpdate", NullValueHandling = NullValueHandling.Ignore)]
        public ItemTransactionData[] ItemTransactions { get; set; }

        [JsonProperty("rewardsDelivered", NullValueHandling = NullValueHandling.Ignore)]
        public Reward[] RewardsDelivered { get; set; }
        
        [JsonProperty("dropTableDetails", NullValueHandling = NullValueHandling.Ignore)]
        public DropTableDetails DropTableDetails { get; set; }
    }
}
