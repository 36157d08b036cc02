/*
 * Shakes the camera through EZCameraShake when guards are hit, destroyed or defend against a
 * special attack, using one of three inspector-tuned presets of magnitude, roughness, fade-in and
 * fade-out time. _isUsingSequenceEvents picks the source: when set, shakes follow battle action
 * events from the static BattleEventHub and the SignalBus handlers return at once; when clear,
 * only GuardHitSignal and GuardDestroyedSignal cause shakes. Zenject calls Construct before
 * Initialize, which subscribes to both sources, and Dispose removes both subscriptions.
 */
using System;
using EZCameraShake;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Effects;
using Sirenix.OdinInspector;
using Zenject;
using UnityEngine;
using CaldaNex.Battle.Events;

namespace CaldaNex.Battle.Controllers {
    public class BattleCameraController : MonoBehaviour, IInitializable, IDisposable {
        [TabGroup("Parameters")]
        [SerializeField] private bool _isUsingSequenceEvents;
        
        [TabGroup("GuardHit")]
        public float MagnitudeGuardHit = 1;

        [TabGroup("GuardHit")]
        public float RoughnessGuardHit = 2;

        [TabGroup("GuardHit")]
        public float FadeInTimeGuardHit = 0.5f;

        [TabGroup("GuardHit")]
        public float FadeOutTimeGuardHit = 0.5f;

        [TabGroup("GuardDestroyed")]
        public float MagnitudeGuardDestroyed = 5;

        [TabGroup("GuardDestroyed")]
        public float RoughnessGuardDestroyed = 5;

        [TabGroup("GuardDestroyed")]
        public float FadeInTimeGuardDestroyed = 1;

        [TabGroup("GuardDestroyed")]
        public float FadeOutTimeGuardDestroyed = 1;

        /// <summary>
        /// Only the sequence-event path uses this preset; neither signal handler reaches it.
        /// </summary>
        [TabGroup("GuardSpecialAttack")]
        public float MagnitudeGuardSpecialAttack = 3;

        [TabGroup("GuardSpecialAttack")]
        public float RoughnessGuardSpecialAttack = 5;

        [TabGroup("GuardSpecialAttack")]
        public float FadeInTimeGuardSpecialAttack = 1;

        [TabGroup("GuardSpecialAttack")]
        public float FadeOutTimeGuardSpecialAttack = 1;
        
        private SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus) {
            _signalBus = signalBus;
        }

        public void Initialize() {
            // The hub's delegate is static, so this handler has to be removed in Dispose or it
            // keeps being called after this object is gone.
            BattleEventHub.OnBattleActionEventReceived += OnBattleActionEventReceived;
            _signalBus.Subscribe<GuardHitSignal>(OnGuardHitSignalReceived);
            _signalBus.Subscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);
        }
        public void Dispose() {
            BattleEventHub.OnBattleActionEventReceived -= OnBattleActionEventReceived;
            _signalBus.Unsubscribe<GuardHitSignal>(OnGuardHitSignalReceived);
            _signalBus.Unsubscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);
        }

        private void OnBattleActionEventReceived(BattleActionEventData data) {
            if (!_isUsingSequenceEvents) {
                return;
            }
            
            // Checks run from most to least severe and each match returns, so one event gives at
            // most one shake; an id matching several checks gets the earliest preset.
            if (ActionIdHelper.IsDestroyed(data.Id)) {
                CameraShaker.Instance.ShakeOnce(
                    MagnitudeGuardDestroyed,
                    RoughnessGuardDestroyed,
                    FadeInTimeGuardDestroyed,
                    FadeOutTimeGuardDestroyed
                );
                return;
            }
            
            if (ActionIdHelper.IsDefendAgainstSpecialAttack(data.Id)) {
                CameraShaker.Instance.ShakeOnce(
                    MagnitudeGuardSpecialAttack,
                    RoughnessGuardSpecialAttack,
                    FadeInTimeGuardSpecialAttack,
                    FadeOutTimeGuardSpecialAttack
                );
                return;
            }
            
            // Evade is left out even when IsDefend accepts it, so an evaded shot gives no shake.
            if (ActionIdHelper.IsDefend(data.Id) && data.Id != ActionId.Evade) {
                CameraShaker.Instance.ShakeOnce(
                    MagnitudeGuardHit,
                    RoughnessGuardHit,
                    FadeInTimeGuardHit,
                    FadeOutTimeGuardHit
                );
            }
        }
        
        private void OnGuardDestroyedSignalReceived(GuardDestroyedSignal obj)
        {
            if (_isUsingSequenceEvents)
            {
                return;
            }
            
            CameraShaker.Instance.ShakeOnce(
                MagnitudeGuardDestroyed,
                RoughnessGuardDestroyed,
                FadeInTimeGuardDestroyed,
                FadeOutTimeGuardDestroyed
            );
        }

        /// <summary>
        /// Uses the same preset as a defend action on the sequence path.
        /// </summary>
        private void OnGuardHitSignalReceived(GuardHitSignal obj)
        {
            if (_isUsingSequenceEvents)
            {
                return;
            }
            
            CameraShaker.Instance.ShakeOnce
            (
                MagnitudeGuardHit,
                RoughnessGuardHit,
                FadeInTimeGuardHit,
                FadeOutTimeGuardHit
            );
        }
    }
}
