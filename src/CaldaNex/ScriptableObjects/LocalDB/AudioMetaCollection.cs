/*
 * Non-generic DataCollection of AudioMeta entries, held by LocalDBScriptableObject.
 */
using CaldaNex.Data.DataBase;

namespace CaldaNex.ScriptableObjects.LocalDB
{
    public class AudioMetaCollection : DataCollection<AudioMeta>
    {
    }
}
