/*
 * Non-generic DataCollection of ItemModelMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class ItemModelMetaCollection : DataCollection<ItemModelMeta>
    {
    }
}
