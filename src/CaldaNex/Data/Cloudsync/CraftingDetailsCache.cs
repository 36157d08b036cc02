/*
 * Cache for crafting details under the name CraftingDetails, plus the sync status type carrying
 * their document changes.
 */
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class CraftingDetailsCache : SyncCollection<CraftingDetails> {
		public override string name => "CraftingDetails";
	}

	public class SyncStatusCraftingDetails : SyncStatus, ISyncDocument<CraftingDetails> {
		public SyncDocs<CraftingDetails> docs { get; set; }
	}
}
