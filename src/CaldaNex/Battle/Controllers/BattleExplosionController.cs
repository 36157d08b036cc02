/*
 * Shows pooled explosion effects at destroyed guards, drawing instances from a Zenject memory pool
 * and placing them under _container. _isUsingSequenceEvents chooses the trigger: battle action
 * events with a destroyed id, mapped to a guard through IBattleResourceHandler, or
 * GuardDestroyedSignal, which carries the guard itself. Initialize prewarms the pool and
 * subscribes; Dispose returns tracked explosions, destroys every inactive pooled object, clears
 * the pool and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Data;
using CaldaNex.Data.Battle;
using CaldaNex.Battle.Events;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Interfaces;
using Sirenix.OdinInspector;
using Sirenix.Utilities;


namespace CaldaNex.Battle.Controllers {
    public class BattleExplosionController : MonoBehaviour, IInitializable, System.IDisposable {
        [TabGroup("Parameters")]
        [SerializeField] private bool _isUsingSequenceEvents;
        [TabGroup("Parameters")]
        [SerializeField] private int _initialPoolSize = 5;

        [TabGroup("References")]
        [SerializeField] private Transform _container;

        private SignalBus _signalBus;
        private IBattleResourceHandler _battleResourceHandler;
        private BattleExplosion.Pool _battleExplosionPool;
        /// <summary>
        /// Every explosion spawned for a guard, each kept once so Dispose can return it to the
        /// pool; the prewarm instances are not added.
        /// </summary>
        private List<BattleExplosion> _battleExplosions;

        [Inject]
        public void Construct(SignalBus signalBus, IBattleResourceHandler battleResourceHandler, BattleExplosion.Pool battleExplosionPool) {
            _signalBus = signalBus;
            _battleResourceHandler = battleResourceHandler;
            _battleExplosionPool = battleExplosionPool;
        }
        
        public void Initialize() {
            _battleExplosions = new List<BattleExplosion>();
            
            _signalBus.Subscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);
            BattleEventHub.OnBattleActionEventReceived += OnBattleActionEventReceived;
            PreparePool();
        }
        
        public void Dispose() {
            foreach (var explosion in _battleExplosions) {
                _battleExplosionPool.Despawn(explosion);
            }
            // Runs after the despawn loop so the explosions just returned are inactive too and get
            // destroyed with the rest.
            _battleExplosionPool.InactiveItems.ForEach(x => {
                Destroy(x.gameObject);
            });
            _battleExplosionPool.Clear();
            
            _signalBus.Unsubscribe<GuardDestroyedSignal>(OnGuardDestroyedSignalReceived);
            BattleEventHub.OnBattleActionEventReceived -= OnBattleActionEventReceived;
        }
        
        private void OnBattleActionEventReceived(BattleActionEventData data) {
            if (!_isUsingSequenceEvents) {
                return;
            }
            
            if (ActionIdHelper.IsDestroyed(data.Id)) {
                GuardObject target = _battleResourceHandler.GetGuardObject(data.SourceEntity.TeamIndex, data.SourceEntity.UnitIndex);
                var explosion = _battleExplosionPool.Spawn(_container, target.transform.position);
                _battleExplosions.AddIfNotContained(explosion);
            }
        }
        
        private void OnGuardDestroyedSignalReceived(GuardDestroyedSignal signal) {
            if (_isUsingSequenceEvents) {
                return;
            }

            var explosion = _battleExplosionPool.Spawn(_container, signal.GuardObject.transform.position);
            _battleExplosions.AddIfNotContained(explosion);
        }
        
        private void PreparePool() {
            var tempExplosions = new List<BattleExplosion>();
            
            // All instances are spawned before any is despawned; despawning inside this loop would
            // let each Spawn reuse the one just returned, so only one object would be created.
            // With the default size 5, five explosions are made at the origin and then all five
            // sit inactive in the pool.
            for (int i = 0; i < _initialPoolSize; i++) {
                var explosion = _battleExplosionPool.Spawn(_container, Vector3.zero);
                tempExplosions.Add(explosion);
            }

            foreach (var explosion in tempExplosions) {
                _battleExplosionPool.Despawn(explosion);
            }
        }
    }
}
