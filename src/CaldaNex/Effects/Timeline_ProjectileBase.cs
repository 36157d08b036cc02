/*
 * Base for pooled projectiles: each spawn takes a Data bundle, places the projectile and calls
 * FireProjectile, which subclasses override to fly it and report hits through OnImpact. When the
 * pool creates an instance it configures the instance's child audio sources, and on each spawn it
 * plays their clips through the audio controller. While enabled, an instance listens for
 * ParticleDespawnSignal and returns itself to its pool, and Spawned tells whether it is currently
 * out of the pool.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Interfaces;
using CaldaNex.Signals;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Effects
{
    public class Timeline_ProjectileBase : MonoBehaviour
    {
        [Inject]
        SignalBus Despawner
        {
            set => _signalBus = value;
        }

        private SignalBus _signalBus;

        #region Constructor

        /// <summary>
        /// Bundles the pool's single spawn parameter; shot data and the impact callback are
        /// optional and default to null.
        /// </summary>
        public class Data
        {
            public readonly Vector3 Position;
            public readonly Quaternion Rotation;
            public readonly GuardObject GuardObject;
            public readonly ShotData ShotData;
            public readonly OnImpact OnImpact;

            public Data(Vector3 position, Quaternion rotation, GuardObject guardObject, ShotData shotData = null, OnImpact onImpact = null)
            {
                Position = position;
                Rotation = rotation;
                GuardObject = guardObject;
                ShotData = shotData;
                OnImpact = onImpact;
            }
        }

        public delegate void OnImpact(GuardObject hitGuard, ShotData shotData, Transform hitPoint, bool isLastHit);

        public Pool parentPool;
        public bool isLastHit;
        protected bool Spawned;

        public class Pool : MonoMemoryPool<Data, Timeline_ProjectileBase>
        {
            [Inject] private IAudioController _audioController;

            protected override void OnCreated(Timeline_ProjectileBase item)
            {
                item.parentPool = this;
                base.OnCreated(item);
                // Sources are disabled with playOnAwake off, so sound comes only from the
                // PlayEffect calls on spawn, at the controller's effect volume.
                item.GetComponentsInChildren<AudioSource>(true).ForEach(p =>
                {
                    p.enabled = false;
                    p.volume = _audioController.EffectVolume;
                    p.playOnAwake = false;
                });
            }

            protected override void Reinitialize(Data data, Timeline_ProjectileBase item)
            {
                item.parentPool = this;
                item.transform.position = data.Position;
                item.transform.rotation = data.Rotation;
                item.FireProjectile(data.GuardObject, data.ShotData, data.OnImpact);
            }

            protected override void OnSpawned(Timeline_ProjectileBase item)
            {
                item.Spawned = true;
                base.OnSpawned(item);
                item.GetComponentsInChildren<AudioSource>(true).ForEach(p => _audioController.PlayEffect(p.clip, false));
            }

            protected override void OnDespawned(Timeline_ProjectileBase item)
            {
                item.Spawned = false;
                base.OnDespawned(item);
            }
        }

        #endregion

        public virtual void FireProjectile(GuardObject targetGuard, ShotData shotData,
            OnImpact impactCallback = null)
        {
        }

        #region Despawn

        void OnDisable()
        {
            _signalBus?.TryUnsubscribe<ParticleDespawnSignal>(Despawn);
        }

        void OnEnable()
        {
            _signalBus?.Subscribe<ParticleDespawnSignal>(Despawn);
        }

        void Despawn(ParticleDespawnSignal obj)
        {
            transform.SetParent(obj.Parent);
            // Reparenting happens even when the item is not spawned. Only an item currently out of
            // the pool is stopped and despawned, so an idle pooled item is not handed back twice.
            if (Spawned)
            {
                StopAllCoroutines();
                parentPool?.Despawn(this);
            }
        }

        #endregion
    }
}
