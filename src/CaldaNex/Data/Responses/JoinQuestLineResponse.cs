/*
 * Quest-line join response holding a joined flag from questLineJoined and the added quest line
 * from questLineAdded.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class JoinQuestLineResponse : GSResponse
    {
        [JsonProperty("questLineJoined")]
        public bool IsJoined { get; set; }
        
        [JsonProperty("questLineAdded")]
        public QuestLineData QuestLineAdded { get; set; }
    }
}
