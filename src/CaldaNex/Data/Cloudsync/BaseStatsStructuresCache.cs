/*
 * Cache of Stats entries kept under the collection name BaseStatsStructures.
 */
using static CaldaNex.Data.Equipment.GSItem;

namespace CaldaNex.Data.Cloudsync {
	public class BaseStatsStructuresCache : SyncCollection<Stats> {
		public override string name => "BaseStatsStructures";
	}
}
