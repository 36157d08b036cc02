/*
 * Asset holding one runtime key string, assigned per asset in the inspector.
 */
using UnityEngine;

namespace CaldaNex.ScriptableObjects
{
    public class RuntimeKeysCollectionScriptableObject : ScriptableObject
    {
        public string AppsflyerKey = "";
    }
}
