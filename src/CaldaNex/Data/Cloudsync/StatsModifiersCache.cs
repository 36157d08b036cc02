/*
 * Cache of Stats under the name StatsModifiers; BaseStatsStructuresCache holds the same item type
 * under another name.
 */
using CaldaNex.Data.Equipment;
using static CaldaNex.Data.Equipment.GSItem;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class StatsModifiersCache : SyncCollection<Stats> {
		public override string name => "StatsModifiers";
	}
}
