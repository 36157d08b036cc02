/*
 * Non-generic DataCollection of BattleEffectOtherMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class BattleEffectOtherMetaCollection : DataCollection<BattleEffectOtherMeta>
    {
    }
}
