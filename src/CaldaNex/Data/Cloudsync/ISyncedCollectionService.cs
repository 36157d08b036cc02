using System;
using System.Collections.Generic;

namespace CaldaNex.Data.Cloudsync
{
    /// <summary>
    /// Keeps the synced collections and their local caches.
    /// </summary>
    public interface ISyncedCollectionService
    {
        IReadOnlyList<string> CachedCollections { get; }

        /// <summary>
        /// Raised with the collection's type when a sync log changed it.
        /// </summary>
        event EventHandler<Type> OnCollectionChanged;

        void ResetCache();
        void Delete(string collection);
        void Update(ISyncDocument sync);
        T GetCollection<T>() where T : ISyncedCollection;
        ISyncedCollection GetCollection(string metaCollection);
    }
}
