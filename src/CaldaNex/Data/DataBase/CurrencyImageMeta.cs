/*
 * Serializable lookup entry keyed by a string id, holding a bundle, an identifier and a sheet
 * name.
 */
using System;

namespace CaldaNex.Data.DataBase
{
    [Serializable]
    public class CurrencyImageMeta : LookupResult
    {
        public string _id;
        public string Bundle;
        public string Identifier;
        public string SheetName;
        
        public override object Id => _id;
    }
}
