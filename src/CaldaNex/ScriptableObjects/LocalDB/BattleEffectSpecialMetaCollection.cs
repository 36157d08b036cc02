/*
 * Non-generic DataCollection of BattleEffectSpecialMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class BattleEffectSpecialMetaCollection : DataCollection<BattleEffectSpecialMeta>
    {
    }
}
