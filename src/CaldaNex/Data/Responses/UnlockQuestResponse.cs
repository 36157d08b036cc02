/*
 * Maps an unlock reply that carries the newly unlocked quest's data.
 */
using Newtonsoft.Json;
using CaldaNex.Data.Missions;

namespace CaldaNex.Data.Responses
{
    public class UnlockQuestResponse : GSResponse
    {
        [JsonProperty("newQuestDetails")]
        public QuestData NewQuestDetails { get; set; }
    }
}
