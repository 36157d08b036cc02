/*
 * Maps the daily tasks payload: a reset timer, a dictionary of tasks keyed by string, and the
 * daily reward progression.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CaldaNex.Data.Missions
{
    public class TasksDetails
    {
        [JsonProperty("timeToReset")]
        public float TimeTillReset { get; set; }

        [JsonProperty("dailyTasks")]
        public TaskCollection DailyTasks { get; set; }

        [JsonProperty("dailyRewards")]
        public DailyProgressionTask DailyRewards { get; set; }
    }

    public class TaskCollection : Dictionary<string, Task>
    {
    }
}
