/*
 * Shows a pooled charge effect over each guard whose fusion charge reaches 100, in three levels by
 * charge band (100–199, 200–299, 300 and up). Guard charge and destruction signals drive it: a
 * guard's first signal may spawn an effect, and a later signal whose charge lands in a different
 * band despawns the old effect and spawns one of the new level. Each guard's current effect and
 * last charge sit in a dictionary, and every spawned effect is also tracked in a list so Dispose
 * can return them all to the pool. Initialize must run before any signal, since it creates both
 * collections and subscribes.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Battle.Controllers
{
    public class BattleFusionChargeEffectController : MonoBehaviour, IInitializable, IDisposable
    {
        /// <summary>
        /// Number of effects created up front by PreparePool.
        /// </summary>
        [SerializeField] private int _initialPoolSize = 20;

        private SignalBus _signalBus;
        private IBattleEntitiesController _battleEntitiesController;
        private BattleFusionChargeEffect.Pool _battleFusionChargeEffectPool;

        private Dictionary<GuardObject, FusionChargeData> _guardEffectDictionary;
        private List<BattleFusionChargeEffect> _battleFusionChargeEffects;

        [Inject]
        public void Construct(SignalBus signalBus, IBattleEntitiesController battleEntitiesController,
            BattleFusionChargeEffect.Pool battleFusionChargeEffectPool)
        {
            _signalBus = signalBus;
            _battleEntitiesController = battleEntitiesController;
            _battleFusionChargeEffectPool = battleFusionChargeEffectPool;
        }

        public void Initialize()
        {
            _guardEffectDictionary = new Dictionary<GuardObject, FusionChargeData>();
            _battleFusionChargeEffects = new List<BattleFusionChargeEffect>();

            _signalBus.Subscribe<GuardFusionChangedSignal>(OnGuardFusionChargeChangedSignalReceived);
            _signalBus.Subscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);

            PreparePool();
        }

        public void Dispose()
        {
            _guardEffectDictionary = new Dictionary<GuardObject, FusionChargeData>();

            foreach (var fusionEffect in _battleFusionChargeEffects)
            {
                _battleFusionChargeEffectPool.Despawn(fusionEffect);
            }

            _battleFusionChargeEffectPool.InactiveItems.ForEach(x => { Destroy(x.gameObject); });
            _battleFusionChargeEffectPool.Clear();

            _signalBus.Unsubscribe<GuardFusionChangedSignal>(OnGuardFusionChargeChangedSignalReceived);
            _signalBus.Unsubscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);
        }

        private void OnGuardFusionChargeChangedSignalReceived(GuardFusionChangedSignal signal)
        {
            // A guard seen for the first time gets an entry only if its charge is already 100 or
            // more; below that nothing is stored.
            if (!_guardEffectDictionary.ContainsKey(signal.GuardObject))
            {
                TryInstantiateFusionChargeEffect(signal.GuardObject, signal.FusionChargeValue);
            }

            // Replaces the effect when the stored and new charges are not in the same band, e.g.
            // stored 150 and new 220 swaps Level1 for Level2, while 150 to 180 changes nothing.
            // Right after the first-time branch the stored and new values are equal, so a fresh
            // entry is not replaced at once.
            if (_guardEffectDictionary.ContainsKey(signal.GuardObject) &&
                _guardEffectDictionary[signal.GuardObject] != null &&
                !CompareFusionChargeInterval(_guardEffectDictionary[signal.GuardObject].FusionChargeValue,
                    signal.FusionChargeValue))
            {
                DisposeFusionChargeEffect(signal.GuardObject, signal.FusionChargeValue);
                TryInstantiateFusionChargeEffect(signal.GuardObject, signal.FusionChargeValue);
            }
        }

        private void OnGuardDestroyedSignalReceived(GuardDestroyedSignal signal)
        {
            // The entry is kept with a charge of 0 rather than removed.
            DisposeFusionChargeEffect(signal.GuardObject, 0);
        }

        private void TryInstantiateFusionChargeEffect(GuardObject guardObject, float fusionChargeValue)
        {
            // Below 100 no effect is shown and the dictionary is left as it is.
            if (fusionChargeValue < 100)
            {
                return;
            }

            var fusionEffectType = BattleFusionChargeEffect.Type.Level1;

            // Example: a charge of 250 falls in the second band and gets Level2.
            if (fusionChargeValue >= 100 && fusionChargeValue < 200)
            {
                fusionEffectType = BattleFusionChargeEffect.Type.Level1;
            }
            else if (fusionChargeValue >= 200 && fusionChargeValue < 300)
            {
                fusionEffectType = BattleFusionChargeEffect.Type.Level2;
            }
            else if (fusionChargeValue >= 300)
            {
                fusionEffectType = BattleFusionChargeEffect.Type.Level3;
            }

            var battleFusionChargeEffect =
                _battleFusionChargeEffectPool.Spawn(transform, guardObject.transform.position, fusionEffectType);

            CollectionHelper.AddIfNotContained(_battleFusionChargeEffects, battleFusionChargeEffect);
            // Overwrites any earlier entry for this guard, including one left with a null effect
            // by DisposeFusionChargeEffect.
            _guardEffectDictionary[guardObject] = new FusionChargeData(battleFusionChargeEffect, fusionChargeValue);
        }

        private void DisposeFusionChargeEffect(GuardObject guardObject, float fusionChargeValue)
        {
            // Despawns the guard's effect but keeps its entry, clearing the effect and recording
            // the given charge so the next signal compares against it.
            if (guardObject != null && _guardEffectDictionary.ContainsKey(guardObject) &&
                _guardEffectDictionary[guardObject].FusionChargeEffect != null)
            {
                _battleFusionChargeEffectPool.Despawn(_guardEffectDictionary[guardObject].FusionChargeEffect);
                _battleFusionChargeEffects.Remove(_guardEffectDictionary[guardObject].FusionChargeEffect);
                _guardEffectDictionary[guardObject].FusionChargeEffect = null;
                _guardEffectDictionary[guardObject].FusionChargeValue = fusionChargeValue;
            }
        }

        private void PreparePool()
        {
            // All items are spawned before any is despawned, so each Spawn creates a new instance
            // instead of reusing one just returned; the pool ends with _initialPoolSize inactive
            // effects.
            var tmpList = new List<BattleFusionChargeEffect>();

            for (var i = 0; i < _initialPoolSize; i++)
            {
                var battleEffect =
                    _battleFusionChargeEffectPool.Spawn(transform, Vector3.zero,
                        BattleFusionChargeEffect.Type.Level1);
                tmpList.Add(battleEffect);
            }

            foreach (var battleEffect in tmpList)
            {
                _battleFusionChargeEffectPool.Despawn(battleEffect);
            }
        }

        /// <summary>
        /// True only when both values fall in the same band; any value below 100 is in no band, so
        /// 50 against 60 returns false.
        /// </summary>
        private static bool CompareFusionChargeInterval(float fusionChargeValueLeft, float fusionChargeValueRight)
        {
            // first interval
            if (fusionChargeValueLeft >= 100 && fusionChargeValueLeft < 200 &&
                fusionChargeValueRight >= 100 && fusionChargeValueRight < 200)
            {
                return true;
            }

            // second interval
            if (fusionChargeValueLeft >= 200 && fusionChargeValueLeft < 300 &&
                fusionChargeValueRight >= 200 && fusionChargeValueRight < 300)
            {
                return true;
            }

            // third interval
            return fusionChargeValueLeft >= 300 && fusionChargeValueRight >= 300;
        }

        /// <summary>
        /// A mutable class, so DisposeFusionChargeEffect can change an entry in place through the
        /// dictionary lookup.
        /// </summary>
        private class FusionChargeData
        {
            public BattleFusionChargeEffect FusionChargeEffect;
            public float FusionChargeValue;

            public FusionChargeData(BattleFusionChargeEffect fusionChargeEffect, float fusionChargeValue)
            {
                FusionChargeEffect = fusionChargeEffect;
                FusionChargeValue = fusionChargeValue;
            }
        }
    }
}
