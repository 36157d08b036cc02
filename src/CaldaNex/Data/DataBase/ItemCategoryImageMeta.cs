/*
 * Serializable lookup entry keyed by a string id, holding a bundle, an identifier, a sheet name
 * and separate Small, Medium and Large strings.
 */
using System;

namespace CaldaNex.Data.DataBase
{
    [Serializable]
    public class ItemCategoryImageMeta : LookupResult
    {
        public string _id;
        public string Bundle;
        public string Identifier;
        public string SheetName;
        public string Small;
        public string Medium;
        public string Large;
        public override object Id => _id;
    }
}
