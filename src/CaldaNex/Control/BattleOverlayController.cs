/*
 * Shows floating combat text over guards during battle playback, spawning pooled FloatingText
 * instances under ContainerTransform in response to signal bus events and direct calls. An
 * attack-start signal creates one running-total ("collector") text plus one text for each later
 * shot in the burst, and a coroutine raises the total as shots land; ShowShot drives the same
 * total from outside. Miss and dodge signals spawn single texts. A particle-despawn signal
 * reparents the tracked texts, returns unfinished ones to the pool and resets the collector state.
 * Construct must run before Initialize, which uses the injected bus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.Signals;
using CaldaNex.View.Battle;
using GameSparks.Api.Requests;
using I2.Loc;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class BattleOverlayController : MonoBehaviour, IInitializable, IDisposable, IBattleOverlayController
    {
        
        // CONSTRUCT ------------
        private FloatingText.Pool _floatingTextPool;
        /// <summary>
        /// Holds the texts spawned by the Show methods and the burst callbacks so OnDespawnSignal
        /// can reach them; the collector text is not added here.
        /// </summary>
        private List<FloatingText> _floatingTexts;
        private FloatingTextVariables _variables;
        private ICoroutineController _coroutineController;
        private SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus, FloatingText.Pool floatingTextPool, FloatingTextVariables variables, ICoroutineController coroutineController)
        {
            _coroutineController = coroutineController;
            _floatingTexts = new List<FloatingText>();
            _floatingTextPool = floatingTextPool;
            _variables = variables;
            _signalBus = signalBus;
        }

        public void Initialize()
        {        
            _signalBus.Subscribe<ParticleDespawnSignal>(OnDespawnSignal);
            _signalBus.Subscribe<GuardMissedSignal>(OnGuardMissedSignalReceived);
            _signalBus.Subscribe<GuardDodgedSignal>(OnGuardDodgedSignalReceived);
            _signalBus.Subscribe<GuardAttackStartedSignal>(OnGuardAttackStartedSignalReceived);
        }

        public void Dispose()
        {
            // Removes the same four handlers Initialize adds; the two lists must stay paired, or a
            // handler keeps firing after disposal.
            _signalBus.Unsubscribe<ParticleDespawnSignal>(OnDespawnSignal);
            _signalBus.Unsubscribe<GuardMissedSignal>(OnGuardMissedSignalReceived);
            _signalBus.Unsubscribe<GuardDodgedSignal>(OnGuardDodgedSignalReceived);
            _signalBus.Unsubscribe<GuardAttackStartedSignal>(OnGuardAttackStartedSignalReceived);
        }

        // ----------------------
        public Transform ContainerTransform;
        /// <summary>
        /// Counts ShowShot calls since the collector was last reset and serves as the multiplier
        /// for the running total.
        /// </summary>
        private int _burstIndex;
        private Transform _targetTransform;
        /// <summary>
        /// Running-total text created at attack start; null after a despawn until the next attack,
        /// which turns the total updates into no-ops.
        /// </summary>
        private FloatingText _collectorFloatingText;

        /// <summary>
        /// Splits the damage evenly over the burst and spaces shots 60 / RateOfFire seconds apart.
        /// Example: DamageValue -300, BurstSize 3, RateOfFire 120 give 100 per shot and 0.5 s
        /// spacing; the collector shows 100 at once, hit texts appear at 0.5 s and 1.0 s, and the
        /// collector rises to 200 at 1.0 s and 300 at 1.5 s.
        /// </summary>
        private void OnGuardAttackStartedSignalReceived(GuardAttackStartedSignal signal)
        {
            ShotData shotData = signal.Shot;
            // Abs keeps the shown amount positive whatever the sign, and the cast truncates, so
            // 100 damage over 3 shots shows 33 each.
            var eachDamage = (int) (Mathf.Abs((float) signal.DamageValue) / shotData.BurstSize);
            var rateOfFire = 60f / shotData.RateOfFire;

            _collectorFloatingText = _floatingTextPool.Spawn(
                ContainerTransform, 
                _variables.GetCollector(), 
                signal.TargetGuardObjects[0].transform,
                eachDamage.ToString()
            );
            _coroutineController.RunCoroutine(DelayedCollectorLoop(rateOfFire, shotData.BurstSize, eachDamage));
            
            for (int i = 0; i < shotData.BurstSize; i++)
            {
                // The collector already shows the first shot's damage, so only shots 1 to
                // BurstSize-1 get their own text.
                if (i == 0)
                {
                    continue;
                }
            
                // The text is placed on TargetGuardObjects[0] when the callback fires, so every
                // shot's text goes to the first target.
                LeanTween.delayedCall(i * rateOfFire, () =>
                {       
                    var text = ScriptLocalization.Battle_Damage.standardHit;
                    var floatingText = _floatingTextPool.Spawn(
                        ContainerTransform, 
                        _variables.GetFloatingTextType(signal.Shot),
                        signal.TargetGuardObjects[0].transform,
                        text.BindLocalizedValues("AMOUNT", eachDamage.ToString())
                    );
                    
                    _floatingTexts.AddIfNotContained(floatingText);
                });
            }
        }

        /// <summary>
        /// Waits before each step, so step i runs at (i+1) * delay; step 0 changes nothing and
        /// later steps set (i+1) * eachDamage. The null check covers a despawn clearing the
        /// collector mid-burst.
        /// </summary>
        private IEnumerator DelayedCollectorLoop(float delay, int burstSize, int eachDamage)
        {
            for (int i = 0; i < burstSize; i++)
            {
                yield return new WaitForSeconds(delay);

                if (i > 0 && _collectorFloatingText != null)
                {
                    _collectorFloatingText.SetNewTextValue((i + 1) * eachDamage, _variables.GetCollectorCollectAnimation());
                }
            }
        }

        /// <summary>
        /// Shows one shot's share, number / BurstSize truncated, and counts the call in
        /// _burstIndex. From the second call on, after the shot animation's length, the collector
        /// is set to _burstIndex * number / BurstSize, reading _burstIndex when the callback runs.
        /// Example: number 300, BurstSize 3, two calls give texts of 100 and a total of 200.
        /// </summary>
        public void ShowShot(Transform target, double number, ShotData shotData)
        {
            var tagOne = _variables.GetFloatingTextType(shotData);
            var text = ScriptLocalization.Battle_Damage.standardHit;
            var floatingText = _floatingTextPool.Spawn(
                ContainerTransform, 
                tagOne,
                target,
                text.BindLocalizedValues("AMOUNT", ((int) ((float) number/shotData.BurstSize)).ToString())
            );
            
            _floatingTexts.AddIfNotContained(floatingText);
            _burstIndex++;

            if (_burstIndex <= 1)
            {
                return;
            }

            LeanTween.delayedCall(tagOne.AnimationClip.length, () =>
            {
                if (_collectorFloatingText != null)
                {
                    _collectorFloatingText.SetNewTextValue((int) ((float) (_burstIndex * number) / shotData.BurstSize), _variables.GetCollectorCollectAnimation());
                }
            });
        }
        
        public void ShowMiss(Transform target)
        {
            var tagOne = _variables.GetMiss();
            var text = ScriptLocalization.Battle_Damage.miss;
            var floatingText = _floatingTextPool.Spawn(
                ContainerTransform, 
                tagOne,
                target,
                text
            );
            
            _floatingTexts.AddIfNotContained(floatingText);
        }

        public void ShowDodge(Transform target)
        {
            var tagOne = _variables.GetDodge();
            var text = ScriptLocalization.Battle_Damage.dodge;
            var floatingText = _floatingTextPool.Spawn(
                ContainerTransform, 
                tagOne,
                target,
                text
            );
            
            _floatingTexts.AddIfNotContained(floatingText);
        }

        /// <summary>
        /// Every tracked text is moved under the signal's parent; only those not yet finished are
        /// returned to the pool. The collector state is then reset.
        /// </summary>
        private void OnDespawnSignal(ParticleDespawnSignal signal)
        {
            foreach (var floatingText in _floatingTexts)
            {
                floatingText.transform.SetParent(signal.Parent);
                if (floatingText.IsFinished == false)
                {
                    _floatingTextPool.Despawn(floatingText); 
                }
            }
            
            DisposeCollectorFloatingText();
        }

        private void OnGuardDodgedSignalReceived(GuardDodgedSignal signal)
        {
            ShowDodge(signal.GuardObject.transform);
        }

        private void OnGuardMissedSignalReceived(GuardMissedSignal signal)
        {
            ShowMiss(signal.GuardObject.transform);
        }

        /// <summary>
        /// Resets burst counting only when a collector exists, so _burstIndex keeps counting across
        /// despawns that happen without one.
        /// </summary>
        private void DisposeCollectorFloatingText()
        {
            if (_collectorFloatingText == null)
            {
                return;
            }
            
            _burstIndex = 0;
            _targetTransform = null;
            _collectorFloatingText = null;
        }
    }
}
