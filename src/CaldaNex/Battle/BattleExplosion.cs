/*
 * Pooled battle explosion: each spawn passes a parent and a world position, and the first
 * Initialize on a pooled instance creates a child from a randomly picked prefab. Later spawns only
 * move and reshow that child. Despawning hides the child but keeps it, so a pooled instance always
 * shows the same prefab variant.
 */
using System;
using CaldaNex.ScriptableObjects;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace CaldaNex.Battle
{
    public class BattleExplosion : MonoBehaviour
    {
        private BattlePrefabsCollectionScriptableObject _battlePrefabsCollection;

        private GameObject _explosionGameObject;

        [Inject]
        public void Construct(BattlePrefabsCollectionScriptableObject battlePrefabsCollection)
        {
            _battlePrefabsCollection = battlePrefabsCollection;
        }

        public void Initialize(Transform parent, Vector3 worldPosition)
        {
            if (_explosionGameObject == null)
            {
                // Random.Range with ints excludes the upper bound, so with three prefabs the index
                // is 0, 1 or 2. The collection must hold at least one prefab, because an empty
                // list gives index 0 and the lookup throws.
                var prefab = _battlePrefabsCollection.BattleExplosionPrefabs[
                    Random.Range(0, _battlePrefabsCollection.BattleExplosionPrefabs.Count)];
                _explosionGameObject = (GameObject)Instantiate(prefab, worldPosition, Quaternion.identity, transform);
            }
            else
            {
                _explosionGameObject.transform.position = worldPosition;
                _explosionGameObject.SetActive(true);
            }

            // Passing true keeps the current world position instead of shifting the effect by the
            // new parent's transform.
            gameObject.transform.SetParent(parent, true);
        }

        private void HandleDespawned()
        {
            _explosionGameObject.SetActive(false);
        }

        #region Pool

        public class Pool : MonoMemoryPool<Transform, Vector3, BattleExplosion>
        {
            protected override void Reinitialize(Transform parent, Vector3 worldPosition, BattleExplosion battleExplosion)
            {
                battleExplosion.Initialize(parent, worldPosition);
            }

            protected override void OnDespawned(BattleExplosion battleExplosion)
            {
                battleExplosion.HandleDespawned();
            }
        }

        #endregion
    }
}
