/*
 * Cache of upgrade details under the collection name UpgradeDetails.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Cloudsync {
	public class UpgradeDetailsCache : SyncCollection<UpgradeDetails> {
		public override string name => "UpgradeDetails";
	}
}
