using System;
using System.Collections.Generic;

namespace CaldaNex.Data.Cloudsync
{
    /// <summary>
    /// A locally cached collection, named as the server names it, with the version it holds.
    /// </summary>
    public interface ISyncedCollection
    {
        string name { get; }
        long? currentVersion { get; }

        /// <summary>
        /// Applies a sync log meant for this collection; returns whether anything changed.
        /// </summary>
        bool Update(ISyncDocument collection);
    }

    public interface ISyncedCollection<T> : ISyncedCollection where T : ISyncType
    {
        IList<T> QueryWhere(Func<T, bool> predicate);
        T QueryFirst(Func<T, bool> predicate);
    }
}
