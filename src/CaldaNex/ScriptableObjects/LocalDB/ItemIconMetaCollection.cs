/*
 * Non-generic DataCollection of ItemIconMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class ItemIconMetaCollection : DataCollection<ItemIconMeta>
    {
    }
}
