/*
 * Cache of shop Content items under the collection name Packages.
 */
using CaldaNex.Data.Shop;

namespace CaldaNex.Data.Cloudsync {
	public class PackagesCache : SyncCollection<Content> {
		public override string name => "Packages";
	}
}
