/*
 * Non-generic DataCollection of ShopProductImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class ShopProductImageMetaCollection : DataCollection<ShopProductImageMeta>
    {
    }
}
