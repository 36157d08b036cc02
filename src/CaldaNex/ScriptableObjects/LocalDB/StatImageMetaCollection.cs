/*
 * Non-generic DataCollection of StatImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class StatImageMetaCollection : DataCollection<StatImageMeta>
    {
    }
}
