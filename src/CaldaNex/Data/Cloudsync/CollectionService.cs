/*
 * Keeps the in-memory set of synced collections and mirrors each one to an encrypted file named
 * cache_<name>.dat in persistent storage. A separate encrypted file, cache_collections.dat, lists
 * the names that have been saved or loaded, and the constructor reads it once. Incoming sync
 * documents go through Update, which creates the collection from its type name if needed, applies
 * the changes, raises OnCollectionChanged and saves. GetCollection by name falls back from memory
 * to the file on disk to a new empty instance, and GetVersions uses that lookup to report local
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Equipment;
using static CaldaNex.Data.Equipment.GSItem;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Salary;
using CaldaNex.Data.Source;
using CaldaNex.Data.Events;
using CaldaNex.Extensions;
using I2.Loc;
using Newtonsoft.Json;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;
using CaldaNex.Data.Battle;

namespace CaldaNex.Data.Cloudsync {
	public class CollectionService : ISyncedCollectionService {
		/// <summary>
		/// Format pattern for cache file names; the name list uses the same pattern with
		/// "collections", giving cache_collections.dat.
		/// </summary>
		private const string filename = "cache_{0}.dat";
		private const string collections = "collections";

		/// <summary>
		/// Names recorded in the name-list file; not readonly because loading replaces the whole
		/// list.
		/// </summary>
		private List<string> _savedCollectionsNames;
		/// <summary>
		/// Live collection instances, looked up by their name property or by type.
		/// </summary>
		private readonly List<ISyncedCollection> _collections;

		public IReadOnlyList<string> CachedCollections { get { return _savedCollectionsNames.AsReadOnly(); } }

		public event EventHandler<Type> OnCollectionChanged;

		/// <summary>
		/// TypeNameHandling.All writes .NET type names into the JSON, which lets Load deserialize
		/// to the ISyncedCollection interface and get back the concrete cache class.
		/// </summary>
		private JsonSerializerSettings _settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All, CheckAdditionalContent = true, NullValueHandling = NullValueHandling.Ignore };

		[Inject]
		public CollectionService() {
			_collections = new List<ISyncedCollection>();
			_savedCollectionsNames = new List<string>();
			LoadSavedCollectionsNames();
		}
		public void ResetCache() {
			// ToArray copies the names first, because Delete removes entries from the list being
			// read.
			CachedCollections.ToArray().ForEach(Delete);
		}

		private void LoadSavedCollectionsNames() {
			var file = string.Format(filename, collections);
			// With no name file, the empty list created in the constructor stays in place.
			if (!PersistentStorage.HasFile(PersistentStorage.eFileType.Persistent, file, true)) {
				return;
			}

			try {
				var data       = Encryptor.DecryptString(PersistentStorage.LoadFile(PersistentStorage.eFileType.Persistent, file, true));
				// A failed decrypt or parse is swallowed, leaving the empty list.
				_savedCollectionsNames = JsonConvert.DeserializeObject<List<string>>(data, _settings);
			} catch (Exception) {
			}
		}

		private void SaveSavedCollectionsNames() {
			var file = string.Format(filename, collections);
			try {
				var data = Encryptor.EncryptString(JsonConvert.SerializeObject(_savedCollectionsNames, _settings));
				PersistentStorage.SaveFile(PersistentStorage.eFileType.Persistent, file, data, true);
			} catch (Exception) {
			}
		}

		public void Save(string collection) {
			// Only collections already in memory can be saved; an unknown name does nothing, and
			// the name is not recorded either.
			var syncCollection = _collections.FirstOrDefault(x => x.name.Equals(collection));
			if (syncCollection == null) {
				return;
			}

			_savedCollectionsNames.AddIfNotContained(collection);
			SaveSavedCollectionsNames();
			try {
				var data = Encryptor.EncryptString(JsonConvert.SerializeObject(syncCollection, _settings));

				PersistentStorage.SaveFile(PersistentStorage.eFileType.Persistent, String.Format(filename, collection), data, true);
			} catch (Exception e) {
				UnityEngine.Debug.LogError(e.Message);
			}
		}

		public void Delete(string collection) {
			// Removes the collection from memory, then from the name list (the name file is
			// rewritten only if the name was listed), then deletes its cache file if one exists.
			var syncCollection = _collections.FirstOrDefault(x => x.name.Equals(collection));
			if (syncCollection != null) {
				_collections.Remove(syncCollection);
			}
			if (_savedCollectionsNames.Remove(collection)) { SaveSavedCollectionsNames(); }
			if (!PersistentStorage.HasFile(PersistentStorage.eFileType.Persistent, String.Format(filename, collection), true)) {
				return;
			}

			PersistentStorage.DeleteFile(PersistentStorage.eFileType.Persistent, String.Format(filename, collection), true);
		}

		public void Load(string collection) {
			var file = String.Format(filename, collection);
			if (!PersistentStorage.HasFile(PersistentStorage.eFileType.Persistent, file, true)) {
				return;
			}

			_savedCollectionsNames.AddIfNotContained(collection);
			SaveSavedCollectionsNames();
			try {
				// The existing instance is removed before the file is read, so if reading fails
				// the name has no instance in memory and its file is deleted.
				var index = _collections.FindIndex(x => x.name.Equals(collection));
				if (index >= 0) {
					_collections.RemoveAt(index);
				}

				var data = Encryptor.DecryptString(PersistentStorage.LoadFile(PersistentStorage.eFileType.Persistent, file, true));
				_collections.Add(JsonConvert.DeserializeObject<ISyncedCollection>(data, _settings));
			} catch (Exception e) {
				UnityEngine.Debug.LogError(e.Message);
				PersistentStorage.DeleteFile(PersistentStorage.eFileType.Persistent, file, true);
			}
		}

		public T GetCollection<T>() where T : ISyncedCollection {
			// Matches by type rather than name, so the first instance of T wins; when none exists,
			// a new empty T is returned but not added, so later calls create another.
			T collection = (T) _collections.FirstOrDefault(x => x is T);
			if (collection == null) {
				UnityEngine.Debug.LogWarning($"{typeof(T)} missing collection.");
				collection = (T) Activator.CreateInstance(typeof(T));
			}

			return collection;
		}

		public void AddCollection<T>(ISyncedCollection<T> collection) where T : ISyncType {
			// Skips the add when a collection with the same non-blank name exists; collections
			// with blank names are never treated as duplicates.
			if (_collections.Any(x => !string.IsNullOrWhiteSpace(x.name) && x.name.Equals(collection.name))) {
				return;
			}

			_collections.Add(collection);
		}

		public void Update(ISyncDocument sync) {
			if (sync == null) {
				return;
			}

			// Unknown names are created from their type name first; if Create finds no class, the
			// loop matches nothing and nothing is saved.
			if (!_collections.Any(x => x.name.Equals(sync.metaCollection))) { Create(sync.metaCollection); }

			var changed = false;
			foreach (var collection in _collections) {
				if (!collection.name.Equals(sync.metaCollection)) {
					continue;
				}
				// changed is OR-ed across the loop, so once one match changes, the event fires for
				// that match and every later one.
				changed |= collection.Update(sync);
				if (changed) {
					OnCollectionChanged?.Invoke(this, collection.GetType());
				}
			}
			// The collection and its name are written to disk only when something changed.
			if (changed) { Save(sync.metaCollection); }
		}

		/// <summary>
		/// Looks in memory first, then in the encrypted file via Load, then makes a new empty
		/// instance via Create; returns null if the name maps to no Cache class.
		/// </summary>
		public ISyncedCollection GetCollection(string metaCollection) {
			var col = _collections.FirstOrDefault(x => x.name.Equals(metaCollection));
			if (col != null) {
				return col;
			}

			Load(metaCollection);
			col = _collections.FirstOrDefault(x => x.name.Equals(metaCollection));
			if (col != null) {
				return col;
			}

			Create(metaCollection);
			col = _collections.FirstOrDefault(x => x.name.Equals(metaCollection));
			return col;
		}

		public MetaCollectionVersion[] GetVersions(List<string> collections = null) {
			// Without a list, reports every name recorded in the name file.
			if (collections == null) {
				collections = CachedCollections.ToList();
			}

			List<MetaCollectionVersion> versions = new List<MetaCollectionVersion>();
			foreach (var name in collections) {
				var collection = GetCollection(name);
				// A collection with no version reports -1; forceSync is always sent as false.
				versions.Add(new MetaCollectionVersion { collectionName = collection.name, forceSync = false, localVersion = collection.currentVersion.GetValueOrDefault(-1) });
			}
			return versions.ToArray();
		}

		private void Create(string name) {
			if (_collections.Any(x => x.name.Equals(name))) {
				return;
			}

			// The class is found by reflection: the name "Grids" resolves to
			// CaldaNex.Data.Cloudsync.GridsCache, searched in the calling assembly and the core
			// library.
			Type collection = Type.GetType("CaldaNex.Data.Cloudsync." + name + "Cache");
			if (collection == null) {
				UnityEngine.Debug.LogWarning("Collection: " + name + " isn't defined.");
				return;
			}

			_collections.Add(Activator.CreateInstance(collection) as ISyncedCollection);
		}
	}
}
