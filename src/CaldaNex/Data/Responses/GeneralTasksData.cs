/*
 * Maps the general tasks block, which holds the owning player and instance ids plus tasks keyed by
 * string.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GeneralTasksData
    {
        [JsonProperty("playerID")]
        public string PlayerId { get; set; }

        [JsonProperty("instanceID")]
        public string InstanceId { get; set; }

        /// <summary>
        /// General Tasks
        /// </summary>
        [JsonProperty("generalTasks")]
        public TaskCollection GeneralTasks { get; set; }
    }
}
