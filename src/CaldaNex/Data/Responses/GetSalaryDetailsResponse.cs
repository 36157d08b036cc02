/*
 * Salary response holding the player's salary details, read from rewards, and the current rank as
 * an int from currentRank.
 */
using CaldaNex.Data.Salary;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    [JsonObject]
    public class GetSalaryDetailsResponse : GSResponse
    {
        [JsonProperty("rewards")]
        public PlayerSalaryDetails Rewards { get; set; }
        
        [JsonProperty("currentRank")]
        public int CurrentRank { get; set; }
    }
}
