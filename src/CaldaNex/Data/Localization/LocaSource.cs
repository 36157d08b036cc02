/*
 * Asset that stores the name of one localization sheet.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace CaldaNex.Data.Localization {
    public class LocaSource : ScriptableObject {
        public string sheet;
    }
}
