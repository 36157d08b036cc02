/*
 * Cache of grid info under the name Grids, plus the sync status type carrying grid document
 * changes.
 */
using CaldaNex.Data.Battle;
using Newtonsoft.Json;

namespace CaldaNex.Data.Cloudsync {
	public class GridsCache : SyncCollection<GridInfo> {
		public override string name => "Grids";
	}

	public class SyncStatusGridInfo : SyncStatus, ISyncDocument<GridInfo> {
		public SyncDocs<GridInfo> docs { get; set; }
	}
}
