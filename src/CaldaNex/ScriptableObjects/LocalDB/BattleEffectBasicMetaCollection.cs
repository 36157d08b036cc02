/*
 * Non-generic DataCollection of BattleEffectBasicMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class BattleEffectBasicMetaCollection : DataCollection<BattleEffectBasicMeta>
    {
    }
}
