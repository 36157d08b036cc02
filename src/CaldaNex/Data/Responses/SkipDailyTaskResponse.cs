/*
 * Skip response giving the skipped task's ID and the replacement Task read from newTask.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class SkipDailyTaskResponse : GSResponse
    {
        [JsonProperty("skippedTaskID")]
        public int SkippedTaskId { get; set; }
        
        [JsonProperty("newTask")]
        public Task NewTask { get; set; }
    }
}
