/*
 * Loads a battle by opening a logic scene and a randomly picked battleground scene, then spawns
 * guard objects for the attacking and defending squads into field slots and builds one pooled
 * effect timeline per distinct shot ID. LoadBattle starts both scene loads at once. When the logic
 * scene finishes, the main camera is switched off and LoadAllResources replaces the old guards, so
 * BattleField must be set before that callback runs. Spawned guards are tracked in a private list
 * that the disposal methods return to the guard pool, and effect pools live in child DI containers
 * that DisposeAllEffects unbinds. UnloadBattle undoes the loading and releases unused assets once
 * the battleground scene is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Data.AssetBundles;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using static CaldaNex.Data.Battle.Character.GuardObject;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.DataBase;
using CaldaNex.Effects;
using CaldaNex.Interfaces;
using CaldaNex.Signals;
using MovementEffects;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace CaldaNex.Battle {
    /// <summary>
    /// Built by Zenject constructor injection and implements IBattleResourceHandler.
    /// </summary>
    public class BattleResourceHandler : IBattleResourceHandler {
        /// <summary>
        /// Holds every guard spawned through GetGuardObject, for both teams, so that each one can
        /// be handed back to the guard pool later.
        /// </summary>
        private List<GuardObject> _availableGuardObjects { get; set; }
        /// <summary>
        /// Filled by AssignGuardsToSlots in spawn order. Units without a guard ID are skipped, so a
        /// position in this list can differ from the unit's position in the squad data.
        /// </summary>
        public List<GuardObject> FriendlySquad { get; private set; }
        public List<GuardObject> EnemySquad { get; private set; }
        public BattleField BattleField { get => _battleField;
            set => _battleField = value; }
        /// <summary>
        /// Set by LoadBattle and cleared at the end of LoadAllResources. While it is set, further
        /// LoadBattle calls return at once.
        /// </summary>
        public bool IsLoading { get; private set; }
        
        private readonly DiContainer _container;
        private readonly MultiGuardPrefabPool _guardFactory;
        private readonly IAssetController _assetController;
        private readonly ICoroutineController _coroutineHelper;
        private readonly IDatabaseController _databaseController;
        private readonly ICloudSyncController _cloudSyncController;
        private readonly SignalBus _signalBus;
        /// <summary>
        /// Keyed by shot ID plus effect type. Each pool is resolved from its own sub-container in
        /// LoadGuardAttacks.
        /// </summary>
        private readonly Dictionary<EffectData, MonoMemoryPool<Battle.TimelinePlayer.TimelineController,TimelinePlayer.Timeline_PlayableEvent>> _pools;
        /// <summary>
        /// One child container per pool, kept so DisposeAllEffects can destroy pooled objects and
        /// unbind them.
        /// </summary>
        private readonly List<DiContainer> SubContainers;
        private readonly Transform _inactiveObjectHolder;
        
        private BattleField _battleField;
        private BattleData _battleData;
        
        private Scene _currentBattleLogicScene;
        private Scene _currentBattlegroundScene;
        private bool shouldTerminate;

        private Camera _mainCamera;
        
        /// <summary>
        /// Stops a second battleground load from starting before the first one's completion
        /// callback has run.
        /// </summary>
        private bool _battlegroundSceneLoading;
        private bool _battleLogicSceneLoading;

        /// <summary>
        /// Camera.main is read only here, so the enable and disable helpers act on whichever camera
        /// was main at construction time.
        /// </summary>
        [Inject]
        public BattleResourceHandler(
            MultiGuardPrefabPool guardFactory, 
            IGameItemController gameItemController,
            IAssetController assetController,
            ICoroutineController coroutineHelper,
            Transform inactiveObjectHolder, 
            IDatabaseController databaseController, 
            ICloudSyncController cloudSyncController,
            DiContainer container, 
            SignalBus signalBus) {
            
            _availableGuardObjects = new List<GuardObject>();
            SubContainers = new List<DiContainer>();
            _signalBus = signalBus;
            _container = container;
            _pools = new Dictionary<EffectData, MonoMemoryPool<TimelinePlayer.TimelineController, TimelinePlayer.Timeline_PlayableEvent>>();
            _databaseController = databaseController;
            _coroutineHelper = coroutineHelper;
            _inactiveObjectHolder = inactiveObjectHolder;
            _assetController = assetController;
            _cloudSyncController = cloudSyncController;
            FriendlySquad = new List<GuardObject>();
            EnemySquad = new List<GuardObject>();

            _guardFactory = guardFactory;
            _mainCamera = Camera.main;
        }
        
        public void LoadBattle(BattleData data) {
            if (IsLoading) return;
            IsLoading = true;
            _battleData = data;
            // Guard and effect loading waits for the logic scene, because it runs inside this
            // completion callback.
            LoadBattleLogicScene(() => {
                DisableMainCamera();
                LoadAllResources();
            });
            // Random.Range with int arguments excludes the maximum, so the map ID is 1 or 2 and
            // the scene loaded is "Battle1" or "Battle2". This load runs alongside the logic scene
            // load, with no ordering between them.
            _coroutineHelper.RunCoroutine(LoadBattleGround(Random.Range(001, 003)));
        }

        public List<Round> GetRounds() => _battleData.Rounds;
        
        /// <summary>
        /// MEC coroutine that waits one frame and then starts the async load. The flag is cleared
        /// only when the load completes.
        /// </summary>
        public IEnumerator<float> LoadBattleGround(int mapID) {
            if (_battlegroundSceneLoading) yield break;
            _battlegroundSceneLoading = true;
            
            yield return Timing.WaitForOneFrame;
          
            // The scene is looked up by name after it loads, so UnloadBattle can later unload it.
            _assetController.LoadLevelAsync($"Battle{mapID}",true, true, (operation) => {
                _battlegroundSceneLoading = false;
                _currentBattlegroundScene = SceneManager.GetSceneByName($"Battle{mapID}");
            });
            
            yield return Timing.WaitForOneFrame;

        }
        
        public void LoadBattleLogicScene(System.Action callback = null) {
            _assetController.LoadSceneAsync(UnityConstants.Scenes.BattleLogic, true, true, () => {
                // The handle is stored so UnloadBattle can check isLoaded and unload it.
                _currentBattleLogicScene = SceneManager.GetSceneByBuildIndex(UnityConstants.Scenes.BattleLogic);
                callback?.Invoke();
            });
        }
        
        /// <summary>
        /// The null checks guard the Clear calls inside DisposeAllGuards.
        /// </summary>
        private void LoadAllResources() {
            if (FriendlySquad == null)
                FriendlySquad = new List<GuardObject>();
            if (EnemySquad == null)
                EnemySquad = new List<GuardObject>();
            
            // Guards left from an earlier battle go back to the pool before new ones are spawned.
            DisposeAllGuards();
            AssignGuardsToSlots();
            // This is cleared right after the spawn calls, while each guard's reparenting
            // coroutine is still running over the next two frames.
            IsLoading = false;
        }

        public void AssignGuardsToSlots() {
            // The grid row counts feed the slot-index formula in LoadGuards.
            var attackerGrid = _cloudSyncController.QueryCache<GridsCache, GridInfo>(x => x.gridID == _battleData.AttackerGrid);
            var defenderGrid = _cloudSyncController.QueryCache<GridsCache, GridInfo>(x => x.gridID == _battleData.DefenderGrid);
            // Attackers always fill the friendly slots as the Player team, and defenders fill the
            // enemy slots.
            FriendlySquad = LoadGuards(_battleData.AttackingSquad.Units, _battleField.friendlySlots, TakingTeam.Player, attackerGrid.rowCount);
            EnemySquad = LoadGuards(_battleData.DefendingSquad.Units, _battleField.enemySlots, TakingTeam.Enemy, defenderGrid.rowCount);
        }

        public void UnloadBattle() {
            if (_battleField != null)
                _battleField.CameraContainer.SetActive(false);
            
            _battleField = null;
            DisposeAllGuards();
            DisposeAllEffects();

            _availableGuardObjects.ForEach(g => _guardFactory.DeSpawn(g.GuardId, g));
            _availableGuardObjects.Clear();
            
            // The handler subscribes before unloading starts so it catches the battleground
            // unload. The handler then removes itself.
            SceneManager.sceneUnloaded += SceneManager_sceneUnloaded;
            EnableMainCamera();
            // A Scene field that was never assigned reports isLoaded as false, so a battle that
            // never finished loading skips these unloads.
            if (_currentBattleLogicScene.isLoaded)
                SceneManager.UnloadSceneAsync(_currentBattleLogicScene);
            if (_currentBattlegroundScene.isLoaded)
                SceneManager.UnloadSceneAsync(_currentBattlegroundScene);
        }

        private void SceneManager_sceneUnloaded(Scene scene) {
            // Other unload events, including the logic scene's, are ignored, and the subscription
            // stays until the battleground scene unloads.
            if (scene != _currentBattlegroundScene) return;
            SceneManager.sceneUnloaded -= SceneManager_sceneUnloaded;
            Resources.UnloadUnusedAssets();
        }
        
        /// <summary>
        /// Fires the despawn signal first, then destroys the inactive instances of every pool,
        /// unbinds each sub-container and empties both collections. After this, GetEffect finds no
        /// pools until LoadGuardAttacks runs again.
        /// </summary>
        public void DisposeAllEffects() {
            DespawnEffects();
            
            foreach (var container in SubContainers) {
                foreach (var pool in container.ResolveAll<TimelinePlayer.Timeline_PlayableEvent.Pool>()) {
                    // The null filter skips pooled objects that Unity has already destroyed, since
                    // destroyed objects compare equal to null.
                    pool.InactiveItems
                        .Where(p => p != null)
                        .ForEach(p => Object.Destroy(p.gameObject));
                }
                container.UnbindAll();
            }

            _pools.Clear();
            SubContainers.Clear();
        }

        public void DisposeAllGuards() {
            _availableGuardObjects.ForEach(g => {
                // The null check skips guards that are already destroyed, for example by a scene
                // unload.
                if (g != null) _guardFactory.DeSpawn(g.GuardId, g);
            });
            _availableGuardObjects.Clear();
            FriendlySquad.Clear();
            EnemySquad.Clear();
        }

        public void Dispose(IBattleEffect effect) {
        }
        
        /// <summary>
        /// Uses Unity's implicit bool, so a destroyed guard returns early. Only guards this handler
        /// spawned are despawned, and destroyed entries are pruned afterwards. FriendlySquad and
        /// EnemySquad are not changed.
        /// </summary>
        public void Dispose(GuardObject guard) {
            if (!guard) return;
            if (_availableGuardObjects.Contains(guard)) {
                _guardFactory.DeSpawn(guard.GuardId, guard);
                _availableGuardObjects.Remove(guard);
            }
            _availableGuardObjects.RemoveAll(x => !x);
        }

        /// <summary>
        /// Slots are indexed column-major using only the unit's first location: index = column *
        /// rowCount + row. For example, with rowCount 3, column 2 and row 1, the index is 7, so the
        /// guard goes into slots[7]. First throws if a unit has no locations.
        /// </summary>
        private List<GuardObject> LoadGuards(List<Data.Squads.Unit> units, List<GameObject> slots, TakingTeam team, int rowCount) {
            var guards = new List<GuardObject>();
            foreach (var c in units
                .Select((value, i) => new { i, value })) {
                var locationInt = c.value.Locations.First().Value.Column * rowCount + c.value.Locations.First().Value.Row;
                // The callback runs synchronously inside GetGuardObject, so the list is complete
                // when this method returns.
                GetGuardObject(c.value, slots[locationInt].transform, guard => {
                    guard.LocationInt = locationInt;
                    guard.Team = team;
                    guards.Add(guard);
                    // Runs once per guard. Shot IDs that already have a pool are skipped, so
                    // shared shots get only one pool.
                    LoadGuardAttacks(new List<GuardObject>(1) { guard });
                });
            }
            return guards;
        }

        /// <summary>
        /// Gathers the distinct special and standard shot IDs. For each pair with no pool yet, it
        /// makes a child container with a memory pool of size one that grows one at a time from the
        /// effect prefab, registers it, and spawns and despawns one instance.
        /// </summary>
        private void LoadGuardAttacks(List<GuardObject> guards) {
            var specials = new List<int>();
            var basics = new List<int>();

            foreach (var guard in guards) {
                guard.specialShotIDs.ForEach(x => specials.AddIfNotContained(x));
                basics.AddIfNotContained(guard.standardShotID);
            }
            
            foreach (var special in specials) {
                // The type is part of the match, so the same ID can have one Special pool and one
                // Basic pool. This check also keeps the dictionary Add below from throwing on a
                // duplicate key.
                if (_pools.Any(k => k.Key.Id == special && k.Key.Type == EffectType.Special)) continue;
                var subContainer = _container.CreateSubContainer();
                subContainer
                    .BindMemoryPool<TimelinePlayer.Timeline_PlayableEvent, TimelinePlayer.Timeline_PlayableEvent.Pool>()
                    .WithInitialSize(1)
                    .ExpandByOneAtATime()
                    .FromComponentInNewPrefab(GetEffectPrefab(EffectType.Special, special))
                    .NonLazy();
                var pool = subContainer.Resolve<TimelinePlayer.Timeline_PlayableEvent.Pool>();
                _pools.Add(new EffectData(special, EffectType.Special), pool);
                var dummy = pool.Spawn(null);
                pool.Despawn(dummy);
                SubContainers.Add(subContainer);
            }
            
            foreach (var basic in basics) {
                if (_pools.Any(k => k.Key.Id == basic && k.Key.Type == EffectType.Basic)) continue;
                var subContainer = _container.CreateSubContainer();
                subContainer
                    .BindMemoryPool<TimelinePlayer.Timeline_PlayableEvent, TimelinePlayer.Timeline_PlayableEvent.Pool>()
                    .WithInitialSize(1)
                    .ExpandByOneAtATime()
                    .FromComponentInNewPrefab(GetEffectPrefab(EffectType.Basic, basic))
                    .NonLazy();
                var pool = subContainer.Resolve<TimelinePlayer.Timeline_PlayableEvent.Pool>();
                _pools.Add(new EffectData(basic, EffectType.Basic), pool);
                var dummy = pool.Spawn(null);
                pool.Despawn(dummy);
                SubContainers.Add(subContainer);
            }

            _signalBus.Fire(new ParticleDespawnSignal(_inactiveObjectHolder));
        }
        
        public void DespawnEffects() {
            _signalBus.Fire(new ParticleDespawnSignal(_inactiveObjectHolder));
        }

        private IBattleEffect GetEffectPrivate(EffectType type, int id) {
            return null;
        }
        
        /// <summary>
        /// Loads the root fake bundle from Resources, then finds the inner bundle whose name
        /// matches the meta's Bundle ignoring case, then the asset whose name exactly matches the
        /// meta's Identifier. First throws if either lookup finds nothing.
        /// </summary>
        private GameObject GetEffectPrefab(EffectType type, int id) {
            var fakeBundle = Resources.Load<FakeAssetBundle>("FakeBundles/AllFakeBundles");
            switch (type) {
                case EffectType.Basic:
                    var basicMeta = _databaseController.Lookup<BattleEffectBasicMeta>(id);
                    return (fakeBundle.assets.First(ab => ab.name.Equals(basicMeta.Bundle, StringComparison.OrdinalIgnoreCase)) as FakeAssetBundle)
                        .assets.First(effect => effect.name == basicMeta.Identifier) as GameObject;
                case EffectType.Special:
                    var specialMeta = _databaseController.Lookup<BattleEffectSpecialMeta>(id);
                    return (fakeBundle.assets.First(ab => ab.name.Equals(specialMeta.Bundle, StringComparison.OrdinalIgnoreCase)) as FakeAssetBundle)
                        .assets.First(effect => effect.name == specialMeta.Identifier) as GameObject;
                case EffectType.Other:
                    var otherMeta = _databaseController.Lookup<BattleEffectOtherMeta>(id);
                    return (fakeBundle.assets.First(ab => ab.name.Equals(otherMeta.Bundle, StringComparison.OrdinalIgnoreCase)) as FakeAssetBundle)
                        .assets.First(effect => effect.name == otherMeta.Identifier) as GameObject;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public GuardObject GetGuardObject(int teamIndex, int unitIndex) {
            // Team index 0 is the friendly squad and any other value is the enemy squad. unitIndex
            // counts positions in that list, not in the squad data.
            return teamIndex == 0 ? FriendlySquad[unitIndex] : EnemySquad[unitIndex];
        }
        
        /// <summary>
        /// A pool for the ID and type must already exist from LoadGuardAttacks. Otherwise
        /// FirstOrDefault yields a default entry whose null Value makes Spawn throw.
        /// </summary>
        public GameObject GetEffect(EffectType type, int id, TimelinePlayer.TimelineController timeline) {
            return _pools
                .FirstOrDefault(p => p.Key.Id == id && p.Key.Type == type).Value.Spawn(timeline).gameObject;
        }
        public IBattleEffect GetOther(int id) => GetEffectPrivate(EffectType.Other, id);
        public IBattleEffect GetBasic(int id) => GetEffectPrivate(EffectType.Basic, id);
        public IBattleEffect GetSpecial(int id) => GetEffectPrivate(EffectType.Special, id);

        /// <summary>
        /// A unit without a guard ID gets no spawn and no callback. Otherwise the guard is spawned
        /// hidden, tracked and passed to the callback right away, before its transform has been
        /// reset.
        /// </summary>
        public void GetGuardObject(Data.Squads.Unit unit, Transform parent, Action<GuardObject> callback) {
            if (unit.Guard?.Id == null) return;
            var id = unit.Guard.Value.Id.Value;
            var guard = _guardFactory.Spawn(id, GuardObject.Setup.Battle);
            guard?.gameObject.SetActive(false);
            _coroutineHelper.RunAndGetCoroutine(DelayedReparentAndResetTransformCall(guard?.transform, parent));
            _availableGuardObjects.Add(guard);
            callback?.Invoke(guard);
        }

        /// <summary>
        /// Keeps the object hidden across two frames. It is parented first, its local position,
        /// rotation and scale are reset a frame later, and it is shown on the following frame.
        /// </summary>
        private IEnumerator DelayedReparentAndResetTransformCall(Transform transform, Transform parent) {
            transform.gameObject.SetActive(false);
            transform.SetParent(parent);
            yield return null;
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
            yield return null;
            transform.gameObject.SetActive(true);
        }

        private void EnableMainCamera() {
            if (_mainCamera != null)
                _mainCamera.enabled = true;
        }

        private void DisableMainCamera() {
            if (_mainCamera != null)
                _mainCamera.enabled = false;
        }
    }
    
    /// <summary>
    /// Dictionary key for effect pools. It has no Equals override, so equality and hashing use the
    /// default struct comparison of Id and Type.
    /// </summary>
    public struct EffectData {

        public readonly int Id;
        public readonly EffectType Type;

        public EffectData(int id, EffectType type) {
            Id = id;
            Type = type;
        }
    }
}
