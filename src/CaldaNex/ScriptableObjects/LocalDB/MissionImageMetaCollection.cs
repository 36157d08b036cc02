/*
 * Non-generic DataCollection of MissionImageMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class MissionImageMetaCollection : DataCollection<MissionImageMeta>
    {
    }
}
