/*
 * Base asset type holding a serialized list of entries of one LookupResult-derived type T.
 */
using System.Collections.Generic;
using CaldaNex.Data.DataBase;
using UnityEngine;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public abstract class DataCollection<T> : ScriptableObject where T : LookupResult
    {
        public List<T> Collection;
    }
}
