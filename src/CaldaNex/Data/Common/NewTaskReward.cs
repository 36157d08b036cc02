/*
 * Reward variant of type "newTask", carrying the task id read from the JSON key taskID.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Common {
	public class NewTaskReward : Reward {
		public override string Type { get { return "newTask"; } }
		[JsonProperty("taskID")]
		public string TaskId { get; set; }
	}
}
