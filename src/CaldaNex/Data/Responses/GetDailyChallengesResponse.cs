/*
 * Response holding the daily challenges array under key dailyChallenges.
 */
using CaldaNex.Data.Missions;

namespace CaldaNex.Data.Responses
{
    public class GetDailyChallengesResponse : GSResponse
    {
        public DailyChallenges[] dailyChallenges { get; set; }
    }
}
