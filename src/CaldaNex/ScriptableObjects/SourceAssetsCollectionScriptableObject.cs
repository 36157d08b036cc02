/*
 * Asset mapping integer ids to a card prefab path and a UI top panel material. For ids with no
 * entry, DefaultEntry supplies the values, and both lookups scan AssetEntries the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.ScriptableObjects
{
    public class SourceAssetsCollectionScriptableObject : ScriptableObject
    {
        [Serializable]
        public class AssetEntry
        {
            public int Id;
            public string CardPrefabPath;
            public Material UITopPanelMaterial;
        }

        public List<AssetEntry> AssetEntries;

        public AssetEntry DefaultEntry;

        /// <summary>
        /// Linear scan that takes the first entry whose Id matches, so with duplicate ids the
        /// earlier entry wins. With entries 3 and 5, id 5 returns that entry's path and id 9
        /// returns DefaultEntry's. A matching entry with a null path returns null.
        /// </summary>
        public string GetCardPrefabPath(int id)
        {
            string cardPrefabPath = DefaultEntry.CardPrefabPath;
            foreach (var entry in AssetEntries)
            {
                if (entry.Id != id)
                {
                    continue;
                }

                cardPrefabPath = entry.CardPrefabPath;
                break;
            }

            return cardPrefabPath;
        }
        
        /// <summary>
        /// Same first-match rule and DefaultEntry fallback as GetCardPrefabPath.
        /// </summary>
        public Material GetUITopPanelMaterial(int id)
        {
            Material uiTopPanelMaterial = DefaultEntry.UITopPanelMaterial;
            foreach (var entry in AssetEntries)
            {
                if (entry.Id != id)
                {
                    continue;
                }

                uiTopPanelMaterial = entry.UITopPanelMaterial;
                break;
            }

            return uiTopPanelMaterial;
        }
    }
}
