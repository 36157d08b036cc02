/*
 * Serializable lookup entry with an integer id, a bundle, an identifier and a sheet name; Id
 * returns the id boxed.
 */
using System;

namespace CaldaNex.Data.DataBase
{
    [Serializable]
    public class ItemIconMeta : LookupResult
    {
        public int _id;
        public string Bundle;
        public string Identifier;
        public string SheetName;

        public override object Id => _id;
    }
}
