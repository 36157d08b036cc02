/*
 * Response reporting the task ID from JSON key taskID, plus the shared GSResponse fields.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class AutocompleteDailyTaskResponse : GSResponse
    {
        [JsonProperty("taskID")]
        public int TaskId { get; set; }
    }
}
