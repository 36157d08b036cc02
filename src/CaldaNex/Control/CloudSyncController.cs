/*
 * Keeps locally cached synced collections in step with the server's versions and returns read-only
 * copies of their entries. Initialization asks the server for its sync log, a map of collection
 * name to version, and SyncLogList compares it against the cache. Collections the server no longer
 * lists are deleted, and stale or absent ones are requested through SyncMetas. OnSyncReceived
 * writes the returned logs into the collection service and asks again, with a forced sync, for any
 * log that came back with errors. A cache query that finds nothing also triggers a sync, and
 * changes reported by the collection service are passed to watchers registered per collection
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using Newtonsoft.Json;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class CloudSyncController : ICloudSyncController
    {
        private readonly SignalBus _signalBus;
        private readonly ISyncedCollectionService _collectionService;
        private readonly GamesparksController _gamesparksController;

        /// <summary>
        /// Callbacks keyed by the collection type T given to AddWatcher. OnChange looks them up
        /// with the Type the collection service reports, so both must be the same concrete type.
        /// </summary>
        private readonly Dictionary<Type, List<Action>> _collectionWatchers = new Dictionary<Type, List<Action>>();

        [Inject]
        public CloudSyncController(SignalBus signalBus, GamesparksController gamesparksController,
            ISyncedCollectionService collectionService)
        {
            _signalBus = signalBus;
            _collectionService = collectionService;
            _gamesparksController = gamesparksController;
            // Sends every collection change the service raises to the watchers registered for that
            // type.
            _collectionService.OnCollectionChanged += OnCollectionChanged;
        }

        public int Priority => int.MinValue;
        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => true;

        private void OnCollectionChanged(object sender, Type e)
        {
            OnChange(e);
        }

        /// <summary>
        /// On failure the error is shown as a toast and both flags are cleared, so a later
        /// Initialize call gets past its guard and retries. On success SyncLogListReceived runs.
        /// </summary>
        public void GetSyncList()
        {
            _gamesparksController.GetSynclogList(SyncLogListReceived, error =>
            {
                _signalBus.Fire(new Toaster.Signal(error));
                IsInitializing = false;
                IsInitialized = false;
            });
        }

        public void Sync(string metaCollection)
        {
            // Blank names, and names the service returns no collection for, are ignored, so this
            // only refreshes a collection that is already cached.
            if (string.IsNullOrWhiteSpace(metaCollection))
            {
                return;
            }

            var collection = _collectionService.GetCollection(metaCollection);
            if (collection == null)
            {
                return;
            }

            // The collection is non-null here. -1 marks a collection with no version yet, the same
            // value SyncLogList uses.
            var localVersion = collection?.currentVersion ?? -1;
            var data = new List<MetaCollectionVersion>(1)
            {
                new MetaCollectionVersion()
                {
                    collectionName = collection.name,
                    forceSync = false,
                    localVersion = localVersion
                }
            };
            _gamesparksController.SyncMetas(OnSyncReceived, data, OnSyncError);
        }

        /// <summary>
        /// An empty list makes no server call. A non-empty list is passed on as it is, without
        /// checking versions.
        /// </summary>
        public void Sync(List<MetaCollectionVersion> metaCollections)
        {
            if (metaCollections.Count > 0)
            {
                _gamesparksController.SyncMetas(OnSyncReceived, metaCollections, OnSyncError);
            }
        }

        private void OnSyncError(GSError obj)
        {
        }

        /// <summary>
        /// Returns default when the collection is missing or has never received a version. A miss
        /// logs a message and requests a sync of that collection, but this call still returns a
        /// null result, so the caller has to query again after the sync lands.
        /// </summary>
        public Y QueryCache<T, Y>(Func<Y, bool> predicate)
            where T : ISyncedCollection<Y>
            where Y : ISyncType
        {
            T collection = _collectionService.GetCollection<T>();
            if (!collection?.currentVersion.HasValue ?? true)
            {
                return default;
            }

            var result = collection.QueryFirst(predicate);

            if (result == null)
            {
                Debug.Log("Couldn't find" + collection.name);
                Sync(collection.name);
            }

            // The round trip through JSON hands back a separate object, so changes the caller
            // makes don't reach the cached entry.
            return JsonConvert.DeserializeObject<Y>(JsonConvert.SerializeObject(result));
        }

        /// <summary>
        /// Works like QueryCache but returns every match. It returns an empty list when the
        /// collection is missing or has no version, and an empty match also requests a sync of the
        /// collection.
        /// </summary>
        public IList<Y> QueryCacheWhere<T, Y>(Func<Y, bool> predicate)
            where T : ISyncedCollection<Y>
            where Y : ISyncType
        {
            T collection = _collectionService.GetCollection<T>();
            if (!collection?.currentVersion.HasValue ?? true)
            {
                return new List<Y>();
            }

            var result = collection.QueryWhere(predicate);

            if (result == null || !result.Any())
            {
                Debug.Log("Couldn't find" + collection.name);
                Sync(collection.name);
            }

            return JsonConvert.DeserializeObject<IList<Y>>(JsonConvert.SerializeObject(result));
        }

        /// <summary>
        /// Example: the server lists {A:5, B:3} and the cache holds A at version 5, B at 2, and C.
        /// C is deleted, A is skipped, and B is requested with localVersion 2 and forceSync false.
        /// A collection with no local version would go out with -1 and forceSync true. The
        /// controller is marked initialized as soon as the requests are sent, before any response
        /// arrives.
        /// </summary>
        public void SyncLogList(Dictionary<string, long> metaList)
        {
            var forceUpdate = new List<MetaCollectionVersion>();
            var missing = _collectionService.CachedCollections.Where(x => !metaList.ContainsKey(x)).ToList();

            missing?.ForEach(x => _collectionService.Delete(x));

            foreach (var meta in metaList)
            {
                var equip = _collectionService.GetCollection(meta.Key);
                if (equip != null && meta.Value == equip.currentVersion)
                {
                    continue;
                }

                forceUpdate.Add(new MetaCollectionVersion()
                {
                    collectionName = meta.Key,
                    forceSync = equip?.currentVersion == null,
                    localVersion = equip?.currentVersion ?? -1,
                });
            }

            Sync(forceUpdate);
            IsInitialized = true;
        }

        /// <summary>
        /// Adding the same delegate twice for a type keeps only one entry; delegate equality
        /// decides what counts as the same.
        /// </summary>
        public void AddWatcher<T, TY>(Action onChange) where T : ISyncedCollection<TY> where TY : ISyncType
        {
            if (_collectionWatchers.ContainsKey(typeof(T)))
            {
                if (!_collectionWatchers[typeof(T)].Contains(onChange))
                {
                    _collectionWatchers[typeof(T)].Add(onChange);
                }
            }
            else
            {
                _collectionWatchers.Add(typeof(T), new List<Action>() {onChange});
            }
        }

        /// <summary>
        /// Unknown types or delegates are ignored, and a list that becomes empty stays in the
        /// dictionary.
        /// </summary>
        public void RemoveWatcher<T, TY>(Action onChange) where T : ISyncedCollection<TY> where TY : ISyncType
        {
            if (_collectionWatchers.ContainsKey(typeof(T)))
            {
                _collectionWatchers[typeof(T)].Remove(onChange);
            }
        }

        private void OnChange(Type type)
        {
            if (_collectionWatchers.ContainsKey(type))
            {
                // Null entries are skipped. Watchers run one after another in the order they were
                // registered, on the thread that raised the change.
                _collectionWatchers[type].ForEach(x => { x?.Invoke(); });
            }
        }

        private void SyncLogListReceived(GetSynclogListResponse response)
        {
            SyncLogList(response.metaList);
            IsInitialized = true;
        }

        /// <summary>
        /// A log with no error codes is applied to the cache. Every log that carries codes is
        /// requested again from scratch (version -1, forced), and all of them go out in one
        /// combined SyncMetas call.
        /// </summary>
        public void OnSyncReceived(SyncMetasResponse response)
        {
            List<MetaCollectionVersion> forceSync = new List<MetaCollectionVersion>();
            foreach (var log in response.syncLogs)
            {
                if (log.Value.ErrorLogs?.Codes == null || log.Value.ErrorLogs.Codes.Length <= 0)
                {
                    _collectionService.Update(log.Value);
                }
                else
                {
                    forceSync.Add(new MetaCollectionVersion()
                    {
                        collectionName = log.Key,
                        localVersion = -1,
                        forceSync = true
                    });
                }
            }

            if (forceSync.Count > 0)
            {
                Sync(forceSync);
            }
            
            IsInitialized = true;
        }

        /// <summary>
        /// Does nothing while a fetch is under way or after a success. Only the error path of
        /// GetSyncList clears IsInitializing.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized || IsInitializing)
            {
                return;
            }

            IsInitializing = true;
            GetSyncList();
        }

        /// <summary>
        /// With force set to true the guard is skipped, and the sync list is fetched again even
        /// when the controller is already initialized.
        /// </summary>
        public void Initialize(bool force)
        {
            if (!force)
            {
                if (IsInitialized || IsInitializing)
                {
                    return;
                }
            }

            IsInitializing = true;
            GetSyncList();
        }
    }
}
