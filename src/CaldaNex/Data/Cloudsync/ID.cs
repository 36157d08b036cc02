/*
 * Wraps a document id read from the JSON key "$oid"; SyncCollection matches documents by oid.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Cloudsync {
	public class ID {
		[JsonProperty("$oid")]
		public string oid { get; set; }
	}
}
