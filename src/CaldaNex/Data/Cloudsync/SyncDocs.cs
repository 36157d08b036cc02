/*
 * Lists of added and updated documents and the ids of deleted ones, applied in that order by
 * SyncCollection.Update.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Cloudsync {
	public class SyncDocs<T>{
		public List<T> docsUpdated { get; set; }
		public List<T> docsAdded { get; set; }
		public List<string> docsDeleted { get; set; }
	}
}
