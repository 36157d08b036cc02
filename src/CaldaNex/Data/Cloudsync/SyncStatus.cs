/*
 * Server sync status documents, with one subclass per collection. The JsonSubtypes converter reads
 * the metaCollection value and picks the subclass registered for it, so each document deserializes
 * with a typed docs list that SyncCollection can apply. The base type carries the collection name,
 * its version, a force-sync flag and any error codes.
 */
using CaldaNex.Data.Equipment;
using static CaldaNex.Data.Equipment.GSItem;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Salary;
using CaldaNex.Data.Source;
using CaldaNex.Data.Shop;
using Newtonsoft.Json;
using UnityEngine;
using JsonSubTypes;
using CaldaNex.Data.Events;

namespace CaldaNex.Data.Cloudsync {
	/// <summary>
	/// Each key here should equal the name of the cache collection that receives it, since
	/// CollectionService routes documents by comparing metaCollection to that name.
	/// </summary>
	[JsonConverter(typeof(JsonSubtypes), "metaCollection")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusLootTables), "LootTables")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusQuests), "Quests")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusSourceDetails), "SourceDetails")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusTask), "Tasks")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusUpgradeDetails), "UpgradeDetails")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusBaseStats), "BaseStatsStructures")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusCraftingDetails), "CraftingDetails")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusDailyChallenges), "Challenges")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusEventsCalender), "EventsCalender")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusStatsModifiers), "StatsModifiers")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusSalary), "Salaries")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusGridInfo), "Grids")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusProduct), "Products")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusPackages), "Packages")]
	[JsonSubtypes.KnownSubType(typeof(SyncStatusGameItems), "GameItems")]
	public class SyncStatus : ISyncDocument {
		/// <summary>
		/// Used twice: the converter picks the subclass from it, and CollectionService matches it
		/// to the collection with this name.
		/// </summary>
		public string metaCollection { get; set; }

		/// <summary>
		/// Server version, stored as the collection's currentVersion once the document is applied.
		/// </summary>
		public long? currentVersion { get; set; }

		public bool forceSync { get; set; }

		[JsonProperty("errorLogs")]
		public Errors ErrorLogs { get; set; }
		private bool ShouldSerializeErrorLogs() { return false; }

		/// <summary>
		/// Wraps the error codes found under errorLogs.errors in the JSON.
		/// </summary>
		public class Errors {
			[JsonProperty("errors")]
			public string[] Codes { get; set; }
		}
	}

	public class SyncStatusProduct : SyncStatus, ISyncDocument<ProductSynced> {
		public SyncDocs<ProductSynced> docs { get; set; }
	}

	public class SyncStatusPackages : SyncStatus, ISyncDocument<Content> {
		public SyncDocs<Content> docs { get; set; }
	}

	public class SyncStatusGameItems : SyncStatus, ISyncDocument<SyncedGSItem> {
		public SyncDocs<SyncedGSItem> docs { get; set; }
	}

	public class SyncStatusQuests : SyncStatus, ISyncDocument<QuestDataSynced> {
		public SyncDocs<QuestDataSynced> docs { get; set; }
	}

	public class SyncStatusSalary : SyncStatus, ISyncDocument<SalaryDetails> {
		public SyncDocs<SalaryDetails> docs { get; set; }
	}

	public class SyncStatusSourceDetails : SyncStatus, ISyncDocument<SourceDetails> {
		public SyncDocs<SourceDetails> docs { get; set; }
	}
	
	public class SyncStatusStatsModifiers : SyncStatus, ISyncDocument<Stats> {
		public SyncDocs<Stats> docs { get; set; }
	}

	public class SyncStatusTask : SyncStatus, ISyncDocument<Task> {
		public SyncDocs<Task> docs { get; set; }
	}

	public class SyncStatusUpgradeDetails : SyncStatus, ISyncDocument<UpgradeDetails> {
		public SyncDocs<UpgradeDetails> docs { get; set; }
	}

	/// <summary>
	/// Carries the same Stats item type as SyncStatusStatsModifiers; only the metaCollection key
	/// tells the two apart.
	/// </summary>
	public class SyncStatusBaseStats : SyncStatus, ISyncDocument<Stats> {
		public SyncDocs<Stats> docs { get; set; }
	}
}
