/*
 * Daily reward response holding the reward index and the delivered rewards; it converts from
 * CollectDailyTaskRewardsResponse by explicit cast.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class CollectDailyRewardsResponse : GSResponse
    {
        [JsonProperty("rewardIndex")]
        public int RewardIndex { get; set; }
        
        [JsonProperty("rewardsDelivered")]
        public Reward[] Rewards { get; set; }

        /// <summary>
        /// Copies TaskId into RewardIndex and shares the same Rewards array; inherited GSResponse
        /// fields stay at defaults, and a null argument throws NullReferenceException.
        /// </summary>
        public static explicit operator CollectDailyRewardsResponse(CollectDailyTaskRewardsResponse collection)
        {
            return new CollectDailyRewardsResponse
            {
                RewardIndex = collection.TaskId,
                Rewards = collection.Rewards
            };
        }
    }
}
