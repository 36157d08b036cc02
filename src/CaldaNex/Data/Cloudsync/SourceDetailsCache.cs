/*
 * Cache of source details under the collection name SourceDetails.
 */
using CaldaNex.Data.Source;
using Newtonsoft.Json;
using UnityEngine;

namespace CaldaNex.Data.Cloudsync {
	public class SourceDetailsCache : SyncCollection<SourceDetails> {
		public override string name => "SourceDetails";
	}
}
