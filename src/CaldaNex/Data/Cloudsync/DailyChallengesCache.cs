/*
 * Cache for daily challenges under the name Challenges, the same key SyncStatus uses, plus its
 * sync status type.
 */
using CaldaNex.Data.Missions;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class DailyChallengesCache : SyncCollection<DailyChallenges> {
		public override string name => "Challenges";
	}

	public class SyncStatusDailyChallenges : SyncStatus, ISyncDocument<DailyChallenges> {
		public SyncDocs<DailyChallenges> docs { get; set; }
	}
}
