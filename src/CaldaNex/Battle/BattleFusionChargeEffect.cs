/*
 * Pooled fusion charge effect holding three prepared child objects, one per charge level. Each
 * spawn passes a container, a world position and a level. Initialize shows only the matching child
 * at that position and moves the effect under the container, and despawning hides all three
 * children.
 */
using System;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle
{
    public class BattleFusionChargeEffect : MonoBehaviour
    {
        public enum Type
        {
            Level1,
            Level2,
            Level3
        }

        [SerializeField] private GameObject _level1GameObject;
        [SerializeField] private GameObject _level2GameObject;
        [SerializeField] private GameObject _level3GameObject;

        public void Initialize(Transform container, Vector3 worldPosition, Type type)
        {
            GameObject go = null;
            // The level is resolved first, so an undefined enum value throws before any child is
            // hidden or the effect is reparented.
            switch (type)
            {
                case Type.Level1:
                    go = _level1GameObject;
                    break;
                case Type.Level2:
                    go = _level2GameObject;
                    break;
                case Type.Level3:
                    go = _level3GameObject;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // All three are hidden before the chosen one is shown, so an instance reused at a
            // different level ends with exactly one child active.
            _level1GameObject.SetActive(false);
            _level2GameObject.SetActive(false);
            _level3GameObject.SetActive(false);

            go.transform.position = worldPosition;
            go.SetActive(true);
            // worldPositionStays is true, so the shown child keeps the world position just set.
            transform.SetParent(container, true);
        }

        private void HandleDespawned()
        {
            _level1GameObject.SetActive(false);
            _level2GameObject.SetActive(false);
            _level3GameObject.SetActive(false);
        }

        #region Pool

        public class Pool : MonoMemoryPool<Transform, Vector3, Type, BattleFusionChargeEffect>
        {
            protected override void Reinitialize(Transform container, Vector3 worldPosition, Type type,
                BattleFusionChargeEffect battleFusionChargeEffect)
            {
                battleFusionChargeEffect.Initialize(container, worldPosition, type);
            }

            protected override void OnDespawned(BattleFusionChargeEffect battleFusionChargeEffect)
            {
                battleFusionChargeEffect.HandleDespawned();
            }
        }

        #endregion
    }
}
