/*
 * Holds GameObject prefab references assigned in the Unity inspector, one field for each kind of
 * card, popup, reward entry, floating text and other view element. The class has no logic, and a
 * field stays null until it is set on the asset.
 */
using UnityEngine;

namespace CaldaNex.ScriptableObjects
{
    public class PrefabsCollectionScriptableObject : ScriptableObject
    {
        public GameObject FloatingTextPrefab;
        public GameObject ItemCardPrefab;
        public GameObject SalaryRewardPrefab;
        public GameObject RewardSlotPrefab;
        public GameObject EventCardPrefab;
        public GameObject FloatingXPPrefab;
        public GameObject NewsArticleCardPrefab;
        public GameObject RegisterPopupPrefab;
        public GameObject ArenaCardPrefab;
        public GameObject CardStatPrefab;
        public GameObject PilotVisualPrefab;
        public GameObject HangarCellPrefab;
        public GameObject ServerCardPrefab;
        public GameObject CharacterCardPrefab;
        public GameObject BattleSummaryEntryPrefab;
        public GameObject LoadingBlockerPrefab;
        public GameObject RewardEntryPrefab;
    }
}
