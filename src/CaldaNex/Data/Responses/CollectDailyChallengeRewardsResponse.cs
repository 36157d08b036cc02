/*
 * Response pairing the challenge ID from key challengeID with the reward array read from key
 * rewards.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class CollectDailyChallengeRewardsResponse : GSResponse
    {
        [JsonProperty("challengeID")]
        public int ChallengeID { get; set; }
        
        [JsonProperty("rewards")]
        public Reward[] Rewards { get; set; }
    }
}
