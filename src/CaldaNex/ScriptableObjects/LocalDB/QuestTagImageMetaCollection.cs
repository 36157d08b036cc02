/*
 * Non-generic DataCollection of QuestTagImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class QuestTagImageMetaCollection : DataCollection<QuestTagImageMeta>
    {
    }
}
