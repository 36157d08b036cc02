/*
 * Cache of synced quest data under the collection name Quests.
 */
using CaldaNex.Data.Missions;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class QuestsCache : SyncCollection<QuestDataSynced> {
		public override string name => "Quests";
	}
}
