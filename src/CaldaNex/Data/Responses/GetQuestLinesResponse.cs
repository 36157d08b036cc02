/*
 * Response holding the quest lines collection read from the questLines key.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetQuestLinesResponse : GSResponse
    {
        [JsonProperty("questLines")]
        public QuestLinesCollection QuestLines { get; set; }
        
    }
}
