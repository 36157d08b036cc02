/*
 * Cache of synced game items, registered under the collection name GameItems.
 */
using CaldaNex.Data.Equipment;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class GameItemsCache : SyncCollection<SyncedGSItem> {
		public override string name => "GameItems";
	}
}
