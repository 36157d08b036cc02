/*
 * Serializable lookup entry with an integer id, a bundle and an identifier, returning the id boxed
 * through Id.
 */
using System;

namespace CaldaNex.Data.DataBase
{
    [Serializable]
    public class BattleEffectBasicMeta : LookupResult
    {
        public int _id;
        public string Bundle;
        public string Identifier;
        
        public override object Id => _id;
    }
}
