/*
 * Generic in-memory store for one synced collection, holding items keyed by id.oid together with
 * the server version. Update applies a sync document's added, updated and deleted lists in that
 * order and reports whether anything changed. The JsonProperty members let CollectionService
 * serialize the whole instance to its cache file and restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CaldaNex.Data.Cloudsync {
	public class SyncCollection<T> : ISyncedCollection<T> where T : ISyncType {
		[JsonProperty]
		public long? currentVersion { get; protected set; }

		[JsonProperty]
		public virtual string name { get; protected set; }

		[JsonProperty]
		protected List<T> _data = new List<T>();

		private void Add(IList<T> added) {
			Update(added);
		}

		private void Update(IList<T> updated) {
			foreach (var item in updated) {
				// Added and updated items share this upsert: an item whose oid matches an existing
				// entry replaces it, and otherwise it is appended. Existing entries with a null
				// _id never match.
				var index = _data.FindIndex(x => (x._id != null && x._id.oid == item._id.oid));
				if (index < 0) {
					_data.Add(item);
				} else {
					_data[index] = item;
				}
			}
		}

		private void Remove(IList<string> removed) {
			// Removes every entry whose oid equals any id in the deleted list.
			_data.RemoveAll(x => removed.Any(y => y.Equals(x._id.oid)));
		}

		public bool Update(ISyncDocument<T> collection) {
			if (collection == null) {
				return false;
			}

			Add(collection.docs.docsAdded);
			Update(collection.docs.docsUpdated);
			Remove(collection.docs.docsDeleted);
			// A version change alone counts as a change; for example, going from 5 to 6 with empty
			// lists still returns true.
			var versionChanged = currentVersion != collection.currentVersion;
			currentVersion = collection.currentVersion;
			return collection.docs.docsAdded.Count > 0 || collection.docs.docsDeleted.Count > 0 || collection.docs.docsUpdated.Count > 0 || versionChanged;
		}

		public bool Update(ISyncDocument collection) {
			// A typed document for another collection name returns false; anything that is not an
			// ISyncDocument<T> is passed on as null and also returns false.
			if (collection is ISyncDocument<T> && !collection.metaCollection.Equals(name)) {
				return false;
			}

			return Update(collection as ISyncDocument<T>);
		}

		public IList<T> GetData() {
			// Read-only wrapper over the live list, so later updates show through it.
			return _data.AsReadOnly();
		}

		public IList<T> QueryWhere(Func<T, bool> predicate) {
			return _data.Where(predicate).ToList();
		}

		public T QueryFirst(Func<T, bool> predicate) {
			return _data.FirstOrDefault(predicate);
		}
	}

	public class SyncedCollectionQueryError {
		public readonly string Collection;

		public SyncedCollectionQueryError(string collection) {
			Collection = collection;
		}
	}
}
