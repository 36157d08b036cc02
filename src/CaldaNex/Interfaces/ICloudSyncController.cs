/*
 * Contract for syncing collections and querying a local cache of them. Sync takes one collection
 * name or a list of versioned collections, and SyncLogList takes names mapped to longs. Queries
 * and watchers are keyed by collection type T holding ISyncType items Y.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Responses;

namespace CaldaNex.Interfaces
{
  public interface ICloudSyncController : IGSInitialize
  {
    void GetSyncList();

    void Sync(string metaCollection);

    void Sync(List<MetaCollectionVersion> metaCollections);

    void SyncLogList(Dictionary<string, long> metaList);

    /// <summary>
    /// QueryCache returns one Y, while QueryCacheWhere returns every match as an IList.
    /// </summary>
    Y QueryCache<T, Y>(Func<Y, bool> predicate)
      where T : ISyncedCollection<Y>
      where Y : ISyncType;

    IList<Y> QueryCacheWhere<T, Y>(Func<Y, bool> predicate)
      where T : ISyncedCollection<Y>
      where Y : ISyncType;

    void AddWatcher<T, TY>(Action onChange)
      where T : ISyncedCollection<TY>
      where TY : ISyncType;

    void RemoveWatcher<T, TY>(Action onChange)
      where T : ISyncedCollection<TY>
      where TY : ISyncType;
  }
}
