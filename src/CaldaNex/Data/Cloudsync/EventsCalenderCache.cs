/*
 * Cache for the events calendar under the name EventsCalender, plus the sync status type carrying
 * its document changes.
 */
using CaldaNex.Data.Events;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class EventsCalenderCache : SyncCollection<EventsCalender> {
		public override string name => "EventsCalender";
	}

	public class SyncStatusEventsCalender : SyncStatus, ISyncDocument<EventsCalender> {
		public SyncDocs<EventsCalender> docs { get; set; }
	}
}
