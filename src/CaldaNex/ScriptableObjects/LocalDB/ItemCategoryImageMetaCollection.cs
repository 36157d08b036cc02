/*
 * Non-generic DataCollection of ItemCategoryImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class ItemCategoryImageMetaCollection : DataCollection<ItemCategoryImageMeta>
    {
    }
}
