/*
 * Looks up LookupResult subtypes by int or string id; T needs a parameterless constructor.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.Interfaces {
  public interface IDatabaseController {
    T Lookup<T>(int id) where T : LookupResult, new() ;

    T Lookup<T>(string id) where T : LookupResult, new();
  }
}
