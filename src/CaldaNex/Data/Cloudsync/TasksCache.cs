/*
 * Cache of mission tasks under the collection name Tasks.
 */
using CaldaNex.Data.Missions;

namespace CaldaNex.Data.Cloudsync {
	public class TasksCache : SyncCollection<Task> {
		public override string name => "Tasks";
	}
}
