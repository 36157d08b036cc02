/*
 * Asset with prefab references for battle effects: explosion container, explosion variant list,
 * and fusion charge effect container.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex.ScriptableObjects
{
    public class BattlePrefabsCollectionScriptableObject : ScriptableObject
    {
        public Object BattleExplosionContainerPrefab;
        public List<Object> BattleExplosionPrefabs;
        public Object BattleFusionChargeEffectContainerPrefab;
    }
}
