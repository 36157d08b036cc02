/*
 * Base for lookup entries, each with a Name that ToString returns and an abstract, untyped Id.
 */
using System;

namespace CaldaNex.Data.DataBase
{
    [Serializable]
    public abstract class LookupResult
    {
        public string Name;
        public abstract object Id { get; }

        public override string ToString() => Name;
    }
}
