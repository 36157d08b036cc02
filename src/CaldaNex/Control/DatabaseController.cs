/*
 * Looks up entries in the local database ScriptableObject by id, with one overload for integer ids
 * and one for string ids.
 */
using System.Linq;
using CaldaNex.Data.DataBase;
using CaldaNex.Interfaces;
using CaldaNex.ScriptableObjects.LocalDB;
using Zenject;

namespace CaldaNex.Control
{
    public class DatabaseController : IDatabaseController
    {
        private readonly LocalDBScriptableObject _localDB;

        [Inject]
        public DatabaseController(LocalDBScriptableObject localDB)
        {
            _localDB = localDB;
        }

        /// <summary>
        /// Scans the collection for type T from the start and returns the first entry whose id
        /// matches, or default(T) when none does.
        /// </summary>
        public T Lookup<T>(int id)
            where T : LookupResult, new()
            {
                return _localDB.GetCollection<T>().Collection.FirstOrDefault(x => (int)x.Id == id);
            }

        public T Lookup<T>(string id)
            where T : LookupResult, new()
            {
                return _localDB.GetCollection<T>().Collection.FirstOrDefault(x => (string)x.Id == id);
            }
    }
}
