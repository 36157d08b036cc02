/*
 * Response whose rewards array is read from the key lootDropList, not from rewardsDelivered.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class OpenSourceResponse : GSResponse
    {
        [JsonProperty("lootDropList")]
        public Reward[] Rewards { get; set; }
    }
}
