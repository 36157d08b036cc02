/*
 * Tasks response with task details from taskDetails and general tasks from generalTasks, both as
 * public fields.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetTasksResponse : GSResponse
    {
        [JsonProperty("taskDetails")]
        public TasksDetails TaskDetails;
        [JsonProperty("generalTasks")]
        public TaskCollection GeneralTasks;
    }
}
