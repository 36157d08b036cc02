/*
 * Mutable signal holding arrays of daily task, general task and quest objective updates.
 */
using CaldaNex.Data.Missions;

namespace CaldaNex.Data.Signals
{
	public class MissionProgressChangedSignal
	{
        public TaskModifiedPayload[] dailyTaskUpdated { get; set; }
		public TaskModifiedPayload[] generalTaskUpdated { get; set; }
		public QuestModifiedPayload[] QuestObjectiveUpdated { get; set; }
    }
}
