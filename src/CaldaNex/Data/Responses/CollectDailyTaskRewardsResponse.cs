/*
 * Daily task reward response holding the task ID and the delivered rewards; it converts from
 * CollectDailyRewardsResponse by explicit cast.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class CollectDailyTaskRewardsResponse : GSResponse
    {
        [JsonProperty("taskID")]
        public int TaskId { get; set; }
        
        [JsonProperty("rewardsDelivered")]
        public Reward[] Rewards { get; set; }

        /// <summary>
        /// Copies RewardIndex into TaskId and shares the same Rewards array; inherited GSResponse
        /// fields stay at defaults, and a null argument throws NullReferenceException.
        /// </summary>
        public static explicit operator CollectDailyTaskRewardsResponse(CollectDailyRewardsResponse collection)
        {
            return new CollectDailyTaskRewardsResponse
            {
                TaskId = collection.RewardIndex,
                Rewards = collection.Rewards
            };
        }
    }
}
