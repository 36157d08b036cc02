/*
 * Cache for loot tables under the name LootTables, plus the sync status type carrying their
 * document changes.
 */
using CaldaNex.Data.Source;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class LootTablesCache : SyncCollection<LootTables> {
		public override string name => "LootTables";
	}

	public class SyncStatusLootTables : SyncStatus, ISyncDocument<LootTables> {
		public SyncDocs<LootTables> docs { get; set; }
	}
}
