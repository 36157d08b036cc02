/*
 * Non-generic DataCollection of CurrencyImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class CurrencyImageMetaCollection : DataCollection<CurrencyImageMeta>
    {
        
    }
}
