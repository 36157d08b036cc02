/*
 * Response holding the SalaryDetails reward table, read from the rewards key.
 */
using CaldaNex.Data.Salary;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetSalaryRewardTableResponse : GSResponse
    {
        [JsonProperty("rewards")]
        public SalaryDetails Rewards { get; set; }
    }
}
