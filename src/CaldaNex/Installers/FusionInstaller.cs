/*
 * Wires the game's dependency graph into a Zenject container when the scene starts.
 * InstallBindings finds two canvases by name and binds the installer's own transform and the local
 * database asset. It then calls a fixed chain of Bind* helpers that declare SignalBus signals,
 * register controllers (mostly singletons, many NonLazy), build factories and memory pools from
 * prefabs in PrefabsCollection, and add a few conditional bindings. The cached canvas fields are
 * shared by BindCore, BindFTUE and BindFactories, so they must be set first. Afterwards, Unity
 * lifecycle callbacks resolve services from the same container to dispose them and to forward
 * pause and quit events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Assets.Scripts.Control;
using CaldaNex.Battle;
using CaldaNex.Battle.Controllers;
using CaldaNex.Battle.Interfaces;
using CaldaNex.Components;
using CaldaNex.Components.SlideShow;
using CaldaNex.Control;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Common;
using CaldaNex.Data.Debug;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Data.News;
using CaldaNex.Data.Player;
using CaldaNex.Data.Quests;
using CaldaNex.Data.Servers;
using CaldaNex.Data.Signals;
using CaldaNex.Effects;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.ScriptableObjects;
using CaldaNex.ScriptableObjects.LocalDB;
using CaldaNex.Signals;
using CaldaNex.UI.Dialog;
using CaldaNex.UI.FTUE;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using CaldaNex.UI.Popup;
using CaldaNex.Control;
using CaldaNex.View.Arena;
using CaldaNex.View.Battle;
using CaldaNex.View.Character;
using CaldaNex.View.Common.Pilot;
using CaldaNex.View.Equipment;
using CaldaNex.View.Formation;
using CaldaNex.View.Header;
using CaldaNex.View.QuestLine;
using CaldaNex.View.Rewards;
using CaldaNex.View.Salary;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;
using CharacterController = CaldaNex.Control.CharacterController;

namespace CaldaNex.Installers
{
    /// <summary>
    /// Unity serializes the public asset references and the private fields marked SerializeField
    /// from the inspector; the installer's only role is to fill the container from them.
    /// </summary>
    public class FusionInstaller : MonoInstaller
    {
        /// <summary>
        /// Bound as an instance with no condition, so any class in this container can inject it.
        /// </summary>
        public LocalDBScriptableObject LocalDB;
        /// <summary>
        /// Each factory, pool and the loading blocker reads one prefab field from this collection
        /// while bindings are being installed.
        /// </summary>
        public PrefabsCollectionScriptableObject PrefabsCollection;
        /// <summary>
        /// Bound only for AnalyticsController, through a WhenInjectedInto condition in
        /// BindAnalytics.
        /// </summary>
        public RuntimeKeysCollectionScriptableObject RuntimeKeysCollection;
        /// <summary>
        /// Bound as a single instance in BindFTUE.
        /// </summary>
        public TutorialOrder TutorialOrder;
        /// <summary>
        /// Prefab instantiated once under this installer so that its FusionGameSparksUnity
        /// component can be injected.
        /// </summary>
        public GameObject gameSparksUnity;
        /// <summary>
        /// Cached in InstallBindings from the object named "StaticCanvas"; it is the parent for
        /// popups, floating XP, the register popup and the loading blocker.
        /// </summary>
        private Transform _staticCanvas;
        /// <summary>
        /// Cached from the object named "GUI"; it is used only to fetch the UiCanvas component in
        /// BindCore.
        /// </summary>
        private UnityEngine.Transform _uiCanvas;

        /// <summary>
        /// GameObject.Find only returns active objects. If either name is missing, reading
        /// .transform on null throws and installation stops before any helper runs.
        /// </summary>
        public override void InstallBindings()
        {
            _staticCanvas = GameObject.Find("StaticCanvas").transform;
            _uiCanvas = GameObject.Find("GUI").transform;

            // The "Root" id keeps this binding apart from the unnamed Transform bindings that are
            // limited to ItemCard.Pool and IBattleResourceHandler; a consumer must ask for the id
            // to get it.
            Container.Bind<Transform>().WithId("Root").FromInstance(transform).AsSingle();
            Container.Bind<LocalDBScriptableObject>().FromInstance(LocalDB);

            // The helpers only register bindings. NonLazy objects are created after
            // InstallBindings returns, so the order here matters mainly for the canvas fields set
            // above.
            BindSignals();
            BindTester();
            BindGameSparks();
            BindCore();
            BindCloudSync();
            BindAnalytics();
            BindBattle();
            BindShop();
            BindParticles();
            BindFactories();
            BindMemoryPools();
            BindFloatingText();
            BindColorPalette();
            BindPlayer();
            BindFTUE();
            BindChat();
            BindZendesk();
        }

        /// <summary>
        /// Installs the SignalBus in this container and declares each signal type. By default
        /// Zenject's SignalBus rejects firing or subscribing to a type that was not declared. Plain
        /// data types such as CharacterData, States or AuthenticationResponse are declared
        /// directly, so the object itself is the payload.
        /// </summary>
        private void BindSignals()
        {
            SignalBusInstaller.Install(Container);
            Container.DeclareSignal<UI.Toaster.Toaster.Signal>();
            Container.DeclareSignal<NoticePopup.Signal>();
            Container.DeclareSignal<LevelingPopup.Signal>();
            Container.DeclareSignal<FullRewardsPopup.Signal>();
            Container.DeclareSignal<ItemInfoPopup.Signal>();
            Container.DeclareSignal<ItemShortInfoPopup.Signal>();
            Container.DeclareSignal<HeaderValues>();
            Container.DeclareSignal<MissionProgressChangedSignal>();
            Container.DeclareSignal<Blocker.Signal>();
            Container.DeclareSignal<UI.Tooltip.Tooltip.Signal>();
            Container.DeclareSignal<ServerCard.Signal>();
            Container.DeclareSignal<RewardPopup.Signal>();
            Container.DeclareSignal<UI.LoadingPanel.Signal>();
            Container.DeclareSignal<DialoguePopup.Signal>();
            Container.DeclareSignal<DialoguePopup.Background3DHoleSignal>();
            Container.DeclareSignal<TutorialAccountCreationStartTutorial>();
            Container.DeclareSignal<RankChangeSignal>();
            Container.DeclareSignal<SquadChangedSignal>();
            Container.DeclareSignal<PlayerLoggedOutSignal>();
            Container.DeclareSignal<CharacterData>();
            Container.DeclareSignal<ReportAnalyticsGSErrorSignal>();
            Container.DeclareSignal<ReportAnalyticsGSTimingSignal>();

            Container.DeclareSignal<CaldaNex.Data.Responses.FeatureSettings>();

            Container.DeclareSignal<UnitDetailsPopup.Signal>();
            Container.DeclareSignal<UnitDetailsPopup.StateSignal>();
            Container.DeclareSignal<ItemCategoryChangeSignal>();
            Container.DeclareSignal<ServerInfoPopup.Signal>();
            Container.DeclareSignal<Character_Card.Signal>();
            Container.DeclareSignal<CircleIndexChangeSignal>();
            Container.DeclareSignal<CaldaNex.View.Equipment.UnitEquippedStateChangeSignal>();
            Container.DeclareSignal<ToggleXPBarSignal>();
            Container.DeclareSignal<FormationViewModeChangedSignal>();
            Container.DeclareSignal<ItemCardDragStateSignal>();
            Container.DeclareSignal<ItemCardSelectedSignal>();
            Container.DeclareSignal<ShowQuestLineDetailsSignal>();
            Container.DeclareSignal<FocusToQuestNodeSignal>();
            Container.DeclareSignal<FocusToQuestLineNodeSignal>();

            Container.DeclareSignal<OpenSalaryFreezePopupSignal>();
            Container.DeclareSignal<CloseSalaryFreezePopupSignal>();

            Container.DeclareSignal<UpdateHangarGuardsSignal>();
            Container.DeclareSignal<UpdatePilotVisualsSignal>();

            Container.DeclareSignal<CloudSyncGameItemCollectionChanged>();
            Container.DeclareSignal<RewardEntryAppearAnimationFinishedSignal>();

            // States is declared as a signal here and is also bound as a value for IViewController
            // in BindCore.
            Container.DeclareSignal<States>();
            Container.DeclareSignal<ChangeViewSignal>();

            Container.DeclareSignal<ViewChangedSignal>();
            Container.DeclareSignal<LoadingOperationSignal>();
            Container.DeclareSignal<AuthenticationResponse>();

            Container.DeclareSignal<TurnPhaseChangedSignal>();

            Container.DeclareSignal<ParticleDespawnSignal>();

            Container.DeclareSignal<BattleInterfaceData>();

            Container.DeclareSignal<GuardHitSignal>();
            Container.DeclareSignal<GuardMissedSignal>();
            Container.DeclareSignal<GuardDodgedSignal>();
            Container.DeclareSignal<GuardDestroyedSignal>();
            Container.DeclareSignal<GuardAttackStartedSignal>();
            Container.DeclareSignal<GuardFusionChangedSignal>();

            Container.DeclareSignal<DismantlePopup.Signal>();

            Container.DeclareSignal<CaldaNex.Data.Audio.VolumeSettings>();
            Container.DeclareSignal<CaldaNex.Data.Equipment.ItemData.ChangeSignal>();
            Container.DeclareSignal<CaldaNex.Data.Signals.BalanceUpdatedSignal>();
            Container.DeclareSignal<CaldaNex.Data.Signals.BalanceTransactionSignal>();

            Container.DeclareSignal<CharacterLevelingMessagePayload>();
            Container.DeclareSignal<CharacterLeveledUpSignal>();
            Container.DeclareSignal<CharacterXpChangedSignal>();
            Container.DeclareSignal<CaldaNex.Data.Characters.CharacterRankChangedSignal>();

            Container.DeclareSignal<ActiveQuestChangedSignal>();
            Container.DeclareSignal<QuestUpdatedSignal>();
        }

        private void BindTester()
        {
        }

        /// <summary>
        /// Instantiates the gameSparksUnity prefab a single time, names it "GameSparks", parents it
        /// under the installer and shares its FusionGameSparksUnity component as a singleton.
        /// </summary>
        private void BindGameSparks()
        {
            Container.Bind<FusionGameSparksUnity>().FromComponentInNewPrefab(gameSparksUnity)
                .WithGameObjectName("GameSparks").UnderTransform(transform).AsSingle();

            // NonLazy, so it is built as soon as the container finishes; OnDestroy disposes it.
            Container.Bind<GamesparksController>().AsSingle().NonLazy();
        }

        /// <summary>
        /// Registers the application's core controllers and services; each interface maps to one
        /// implementation.
        /// </summary>
        private void BindCore()
        {
            Container.Bind<IApplicationController>().To<ApplicationController>().AsSingle().NonLazy();

            // Transient: every class that injects FusionTimer gets its own new instance.
            Container.Bind<FusionTimer>().FromNew().AsTransient();
            // This container is handed only to IViewController implementations and MenuTileManager
            // (and to SetNamePopup.Factory in BindFTUE), so these can instantiate objects at
            // runtime.
            Container.Bind<DiContainer>().FromInstance(Container).WhenInjectedInto<IViewController>();
            Container.Bind<DiContainer>().FromInstance(Container).WhenInjectedInto<MenuTileManager>();

            Container.Bind<IGameItemController>().To<GameItemController>().AsSingle();
            Container.Bind<IAssetController>().To<AssetFromResourcesController>().AsSingle();
            // CoroutineController is a component added to a new "CoroutineHelper" object under the
            // installer, so it lives as long as the installer's scene object; OnDestroy disposes
            // it.
            Container.Bind<ICoroutineController>().To<CoroutineController>().FromNewComponentOnNewGameObject()
                .WithGameObjectName("CoroutineHelper").UnderTransform(transform).AsSingle();
            Container.Bind<IDatabaseController>().To<DatabaseController>().AsSingle();
            Container.Bind<IMissionController>().To<MissionController>().AsSingle();
            Container.Bind<IDownloadController>().To<DownloadController>().AsSingle();
            Container.Bind<ILocalizationController>().To<LocalizationController>().AsSingle().NonLazy();
            Container.Bind<DialogManager>().FromNew().AsSingle();

            Container.Bind<IAuthenticationController>().To<AuthenticationController>().AsSingle();
            Container.Bind<IAccountManagementController>().To<AccountManagementController>().AsSingle().NonLazy();
            Container.Bind<ICharacterController>().To<CharacterController>().AsSingle().NonLazy();

            Container.Bind<IAudioController>().To<AudioController>().AsSingle().NonLazy();
            Container.Bind<ISettingsController>().To<SettingsController>().AsSingle().NonLazy();

            Container.Bind<ILeaderboardController>().To(typeof(LeaderboardController)).AsSingle().NonLazy();
            // SceneViewController is bound once. The two FromResolve bindings below forward
            // IViewController and IStateMachineController to that same instance, so all three
            // contracts share one object.
            Container.Bind<SceneViewController>().AsSingle().NonLazy();
            Container.Bind<IViewController>().To<SceneViewController>().FromResolve();
            Container.Bind<IStateMachineController>().To<SceneViewController>().FromResolve();

            Container.Bind<IStatController>().To<StatController>().AsSingle().NonLazy();
            Container.Bind<ISourceController>().To<SourceController>().AsSingle().NonLazy();
            Container.Bind<ISalaryController>().To<SalaryController>().AsSingle().NonLazy();

            Container.Bind<ICloudSyncController>().To<CloudSyncController>().AsSingle();

            Container.Bind<ICredentialsController>().To<CredentialController>().AsSingle();
            Container.Bind<IInventoryController>().To<InventoryController>().AsSingle().NonLazy();
            Container.Bind<IEquipmentController>().To<EquipmentController>().AsSingle().NonLazy();
            Container.Bind<ICraftingController>().To<CraftingController>().AsSingle().NonLazy();

            Container.Bind<IUpdatePackagesController>().To<UpdatePackagesController>().AsSingle();
            Container.Bind<IUpdateClientController>().To<UpdateClientController>().AsSingle().NonLazy();
            Container.Bind<INewsController>().To<NewsController>().AsSingle().NonLazy();

            Container.Bind<IFeatureController>().To<FeatureController>().AsSingle().NonLazy();

            Container.Bind<PasswordValidation>().AsSingle();
            Container.Bind<ScrollViewSizer>().AsSingle();
            // Reads components from the canvases cached in InstallBindings; this works only
            // because those fields are set before BindCore is called.
            Container.Bind<StaticCanvas>().FromInstance(_staticCanvas.GetComponent<StaticCanvas>()).AsSingle();
            Container.Bind<UiCanvas>().FromInstance(_uiCanvas.GetComponent<UiCanvas>()).AsSingle();

            // Supplies States.Authentication as the injected States value, only to IViewController
            // implementations such as SceneViewController.
            Container.BindInstance(States.Authentication).WhenInjectedInto<IViewController>();

            Container.Bind<ISquadController>().To<SquadController>().AsSingle().NonLazy();

            Container.Bind<TimeWait>().AsSingle();
            Container.Bind<ParticleWait>().AsSingle();
            Container.Bind<IGridController>().To<GridController>().AsSingle();

            // No scope is given, so Zenject's default transient scope applies: each injection into
            // HandheldActivityController instantiates a new blocker from the prefab under the
            // static canvas.
            Container.Bind<UI.Popup.Blocker>().FromComponentInNewPrefab(PrefabsCollection.LoadingBlockerPrefab)
                .UnderTransform(_staticCanvas).WhenInjectedInto<HandheldActivityController>();

            Container.Bind<HandheldActivityController>().AsSingle().NonLazy();

            Container.Bind<IPlayerStateSyncController>().To<PlayerStateSyncController>().AsSingle().NonLazy();

            // The array is built once by GetInitialized on first resolve, then cached because of
            // AsSingle.
            Container.Bind<IGSInitialize[]>()
                .FromMethod(GetInitialized).AsSingle();

            Container.Bind<IPersistentStorageController>().To<PersistentStorageController>().AsSingle().NonLazy();

            Container.Bind<IRewardAssetService>().To<RewardAssetService>().AsSingle().NonLazy();
            Container.Bind<RewardService>().AsSingle();
            Container.Bind<ItemCollectionService>().AsSingle();
        }

        /// <summary>
        /// Chat controller singleton, created on first request.
        /// </summary>
        private void BindChat()
        {
            Container.Bind<IChatController>().To<ChatController>().AsSingle();
        }

        /// <summary>
        /// Tutorial bindings: the order asset, the FTUE controller, the name-entry popup and
        /// tutorial-related signals.
        /// </summary>
        private void BindFTUE()
        {
            Container.Bind<TutorialOrder>().FromInstance(TutorialOrder).AsSingle();
            Container.Bind<IFTUEController>().To<FTUEController>().AsSingle().NonLazy();

            // SetNamePopup.Factory receives the container so it can create popups on demand. The
            // popup binding below is transient, so each resolve loads a new copy of the
            // "UI/Common/SetNamePopup" resource prefab under the static canvas.
            Container.Bind<DiContainer>().FromInstance(Container).WhenInjectedInto<SetNamePopup.Factory>();
            Container.Bind<SetNamePopup.Factory>().ToSelf().AsSingle().NonLazy();
            Container.Bind<SetNamePopup>().FromComponentInNewPrefabResource("UI/Common/SetNamePopup")
                .UnderTransform(_staticCanvas).AsTransient();

            // These signals are declared here rather than in BindSignals, on the same container
            // and SignalBus installed there.
            Container.DeclareSignal<Slide.Data>();
            Container.DeclareSignal<Presentation.Data>();
            
            Container.DeclareSignal<TutorialSignal>();
            Container.DeclareSignal<TutorialSkip>();
        }

        /// <summary>
        /// Logging and analytics controllers are NonLazy, so both exist as soon as installation
        /// completes.
        /// </summary>
        private void BindAnalytics()
        {
            Container.Bind<ILogController>().To<LogController>().AsSingle().NonLazy();
            Container.Bind<IAnalyticsController>().To<AnalyticsController>().AsSingle().NonLazy();

            Container.Bind<RuntimeKeysCollectionScriptableObject>().FromInstance(RuntimeKeysCollection)
                .WhenInjectedInto<AnalyticsController>();
        }

        /// <summary>
        /// Synced collection service singleton, created on first request.
        /// </summary>
        private void BindCloudSync()
        {
            Container.Bind<ISyncedCollectionService>().To<CollectionService>().AsSingle();
        }

        /// <summary>
        /// Shop controller singleton, NonLazy.
        /// </summary>
        private void BindShop()
        {
            Container.Bind<IShopController>().To<ShopController>().AsSingle().NonLazy();
        }

        /// <summary>
        /// PlayerEmail has no scope, so the delegate runs on every resolve. It reads the current
        /// account each time, and yields null while there is no account or no player document.
        /// </summary>
        private void BindPlayer()
        {
            Container.Bind<PlayerEmail>().FromMethod(delegate()
            {
                return Container.Resolve<IAccountManagementController>().Account?.PlayerDocument?.PlayerEmail;
            });
        }

        /// <summary>
        /// In each BindFactory call, the type arguments before the last two are the Create
        /// parameters. For example, SalaryReward.Factory.Create takes a Sprite, a long, a nullable
        /// long and a RectTransform, and each call instantiates a new copy of the prefab.
        /// </summary>
        private void BindFactories()
        {
            Container.BindFactory<Sprite, long, long?, RectTransform, SalaryReward, SalaryReward.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.SalaryRewardPrefab);

            Container.BindFactory<Reward, RectTransform, RewardSlot, RewardSlot.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.RewardSlotPrefab);

            Container.BindFactory<Task, EventCard, EventCard.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.EventCardPrefab);

            // FloatingXP and Register instances are parented under the static canvas; the other
            // prefab factories here give no parent.
            Container.BindFactory<RectTransform, FloatingXP, FloatingXP.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.FloatingXPPrefab).UnderTransform(_staticCanvas);

            Container.BindFactory<NewsArticle, NewsArticleCard, NewsArticleCard.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.NewsArticleCardPrefab);

            Container.BindFactory<Register, Register.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.RegisterPopupPrefab).UnderTransform(_staticCanvas);

            Container.BindFactory<ArenaPositionLabel, ArenaPositionLabel.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.ArenaCardPrefab);

            Container.BindFactory<CardStat.Data, CardStat, CardStat.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.CardStatPrefab);

            Container.BindFactory<PilotVisual.Data, PilotVisual, PilotVisual.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.PilotVisualPrefab);

            Container.BindFactory<HangarCell.Data, HangarCell, HangarCell.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.HangarCellPrefab);

            Container.BindFactory<ServerInfo, RectTransform, ServerCard, ServerCard.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.ServerCardPrefab);

            Container
                .BindFactory<CharacterOverview, ServerInfo, RectTransform, Character_Card, Character_Card.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.CharacterCardPrefab);

            Container.BindFactory<RewardEntry.Data, RewardEntry, RewardEntry.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.RewardEntryPrefab);

            // Audio objects are plain components added to new empty GameObjects, with no prefab.
            Container.BindFactory<AudioEffectObject, AudioEffectObject.Factory>().FromNewComponentOnNewGameObject();
            Container.BindFactory<AudioBackgroundMusicObject, AudioBackgroundMusicObject.Factory>()
                .FromNewComponentOnNewGameObject();
            // Creation of IBattleEffect from an EffectType and an int is delegated to the custom
            // FusionEffectFactory class rather than to a prefab.
            Container.BindFactory<EffectType, int,IBattleEffect, FusionEffectFactory >().FromFactory<FusionEffectFactory>();

            // A default MemoryPoolSettings instance is given only to MultiGuardPrefabPool. Guards
            // come from the custom GuardObject.Factory, and the pool itself is a singleton created
            // with new.
            Container.Bind<MemoryPoolSettings>().FromInstance(new MemoryPoolSettings()).WhenInjectedInto<GuardObject.MultiGuardPrefabPool>();
            Container.BindFactory<int, GuardObject, GuardObject.Factory>().FromFactory<GuardObject.Factory>();
            
            Container.Bind <GuardObject.MultiGuardPrefabPool>().FromNew().AsSingle();
        }

        /// <summary>
        /// ItemCard.Pool alone receives the installer's transform; the pool instantiates cards from
        /// the ItemCard prefab.
        /// </summary>
        private void BindMemoryPools()
        {
            Container.Bind<Transform>().FromInstance(transform).WhenInjectedInto<ItemCard.Pool>();
            Container.BindMemoryPool<ItemCard, ItemCard.Pool>().FromComponentInNewPrefab(PrefabsCollection.ItemCardPrefab);
        }

        /// <summary>
        /// Battle controllers are singletons created on first request. BattleView is transient, so
        /// every injection gets a new view.
        /// </summary>
        private void BindBattle()
        {
            Container.Bind<IBattleController>().To<BattleController>().AsSingle();
            Container.Bind<IBattleResourceHandler>().To<BattleResourceHandler>().AsSingle();
            Container.Bind<IBattlePlaybackController>().To<BattlePlaybackController>().AsSingle();
            Container.Bind<IBattleEntitiesController>().To<BattleEntitiesController>().AsSingle();
            Container.Bind<BattleView>().AsTransient();
            Container.Bind<ICustomDragEventManager>().To<CustomDragEventManager>().AsSingle();

            // The installer's transform is supplied only to IBattleResourceHandler
            // implementations.
            Container.Bind<Transform>().FromInstance(this.transform).WhenInjectedInto<IBattleResourceHandler>();

            // BattleSummaryEntry.Factory.Create takes a BattleSummaryPopup and a BattleSummary and
            // instantiates the entry prefab.
            Container.BindFactory<BattleSummaryPopup, BattleSummary, BattleSummaryEntry, BattleSummaryEntry.Factory>()
                .FromComponentInNewPrefab(PrefabsCollection.BattleSummaryEntryPrefab);
        }
        
        /// <summary>
        /// Support-related controllers, both singletons created on first request.
        /// </summary>
        private void BindZendesk()
        {
            Container.Bind<IZendeskController>().To<ZendeskController>().AsSingle();
            Container.Bind<ISupportController>().To<SupportController>().AsSingle();
        }

        /// <summary>
        /// Scans every contract registered in this container, keeps the types that implement or
        /// inherit IGSInitialize, and resolves each one, which creates any singleton not yet built.
        /// The Where query is lazy, so Count() and the foreach each enumerate the contracts again.
        /// For example, with contracts A (implements), B (does not) and C (implements), the list
        /// gets capacity 2 and the result is [A, C] in the order AllContracts yields them.
        /// </summary>
        private IGSInitialize[] GetInitialized(InjectContext arg)
        {
            var idsOfGsInitializeImplementations =
                Container.AllContracts.Where(x => x.Type.ImplementsOrInherits(typeof(IGSInitialize)));
            var returnValue = new List<IGSInitialize>(idsOfGsInitializeImplementations.Count());
            foreach (var id in idsOfGsInitializeImplementations)
            {
                returnValue.Add(Container.Resolve(id.Type) as IGSInitialize);
            }

            return returnValue.ToArray();
        }

        /// <summary>
        /// FusionEffect is cached, so every consumer of this binding shares one instance.
        /// ParticleController is a singleton, and IParticleController and IRegisterFusionEffects
        /// both forward to that same object.
        /// </summary>
        private void BindParticles()
        {
            Container.Bind<FusionEffect>().AsCached();
            Container.Bind<ParticleController>().AsSingle();
            Container.Bind<IParticleController>().To<ParticleController>().FromResolve();
            Container.Bind<IRegisterFusionEffects>().To<ParticleController>().FromResolve();
        }

        /// <summary>
        /// The "FloatingTextVariables" resource is instantiated as a new ScriptableObject instance,
        /// so runtime changes do not touch the asset. Floating texts come from a pool that
        /// instantiates the prefab under the installer.
        /// </summary>
        private void BindFloatingText()
        {
            Container.Bind<FloatingTextVariables>().FromNewScriptableObjectResource("FloatingTextVariables").AsSingle();
            Container.BindMemoryPool<FloatingText, FloatingText.Pool>()
                .FromComponentInNewPrefab(PrefabsCollection.FloatingTextPrefab).UnderTransform(transform);
        }

        /// <summary>
        /// ColorUpdateController is created after installation, and it alone receives the
        /// serialized _materials list.
        /// </summary>
        private void BindColorPalette()
        {
            Container.Bind<ColorUpdateController>().FromNew().AsSingle().NonLazy();
            Container.Bind<List<Material>>().FromInstance(_materials).WhenInjectedInto<ColorUpdateController>();
        }

        #region Gui Debug

        [SerializeField] private DebugPanel _panel;
        [SerializeField] private DebugButton _button;
        /// <summary>
        /// Filled in the inspector and injected into ColorUpdateController by BindColorPalette.
        /// </summary>
        [SerializeField] private List<Material> _materials;

        #endregion

        /// <summary>
        /// These services are singletons, so Resolve returns the same instances the installer
        /// created. Their Dispose is called when the installer's object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Container.Resolve<ICoroutineController>().Dispose();
            Container.Resolve<GamesparksController>().Dispose();
            Container.Resolve<IAnalyticsController>().Dispose();
        }

        /// <summary>
        /// Forwards both pause and resume to analytics and character controllers.
        /// RemoteSettings.ForceUpdate asks Unity Remote Settings to refresh, and it runs whatever
        /// the value of isPaused.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            Container.Resolve<IAnalyticsController>().OnApplicationPause(isPaused);
            Container.Resolve<ICharacterController>().OnApplicationPause(isPaused);
            RemoteSettings.ForceUpdate();
        }

        /// <summary>
        /// On quit only the character controller is notified; the other services receive nothing
        /// here.
        /// </summary>
        private void OnApplicationQuit()
        {
            Container.Resolve<ICharacterController>().OnApplicationQuit();
        }
    }
}
