/*
 * Pools particle objects with Zenject, placing each at the given position and rotation when
 * spawned and handing it back later. The pool writes itself into each item's parentPool and
 * toggles its Spawned flag. Repool waits the given seconds, then despawns through that same pool.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.TimelinePlayer
{
    /// <summary>
    /// A pooled particle effect (muzzle flash, impact) spawned at a pose; Repool hands it back to
    /// its pool after a delay.
    /// </summary>
    public class Timeline_Particle : MonoBehaviour
    {
        public Pool parentPool;
        /// <summary>
        /// Set by the pool on spawn and cleared on despawn. DespawnInSeconds checks it so that an
        /// already despawned object is not despawned again.
        /// </summary>
        protected bool Spawned;

        public class Pool : MonoMemoryPool<Vector3, Quaternion, Timeline_Particle>
        {
            protected override void OnCreated(Timeline_Particle item)
            {
                item.parentPool = this;
                base.OnCreated(item);
            }

            protected override void Reinitialize(Vector3 position, Quaternion rotation, Timeline_Particle item)
            {
                item.parentPool = this;
                item.transform.position = position;
                item.transform.rotation = rotation;
            }

            protected override void OnSpawned(Timeline_Particle item)
            {
                item.Spawned = true;
                base.OnSpawned(item);
            }

            protected override void OnDespawned(Timeline_Particle item)
            {
                item.Spawned = false;
                base.OnDespawned(item);
            }
        }

        public void Repool(float rePoolAfter)
        {
            // StartCoroutine needs an active object, so this is called while the particle is
            // spawned.
            StartCoroutine(DespawnInSeconds(rePoolAfter));
        }

        private IEnumerator DespawnInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            if (Spawned)
            {
                parentPool.Despawn(this);
            }
        }
    }
}
