/*
 * Serializable record with public fields for one collection's local version and force-sync flag.
 */
using System;

namespace CaldaNex.Data.Responses
{
    [Serializable]
    public class MetaCollectionVersion
    {
        public string collectionName;
        public long localVersion;
        public bool forceSync;
    }
}
