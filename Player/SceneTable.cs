/*
 * Builds every scene of the game in code: Register gives each build index a name and a builder
 * delegate for SceneManager, and registers factories for the Resources paths the game loads. The
 * Static scene's builder makes a SceneContext with the "Main" contract, and each view scene's
 * builder makes a child SceneContext that names "Main" as its parent, so view installers resolve
 * against the main container. Prefab fields on installers and collections are filled by
 * reflection: PrefabComponents gives the component a field's prefab carries, and PrefabSetups adds
 * any further wiring. Set writes fields by name, public or not, and Placeholders.Fill runs after
 * the explicit wiring of each root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CaldaNex;
using CaldaNex.Components.SlideShow;
using CaldaNex.Data.FTUE;
using CaldaNex.Hangar;
using CaldaNex.Installers;
using CaldaNex.ScriptableObjects;
using CaldaNex.ScriptableObjects.LocalDB;
using CaldaNex.UI;
using CaldaNex.UI.FTUE;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using CaldaNex.UI.Popup;
using CaldaNex.View;
using CaldaNex.View.Arena;
using CaldaNex.View.Authentication;
using CaldaNex.View.Battle;
using CaldaNex.View.Challenges;
using CaldaNex.View.Character;
using CaldaNex.View.ClientData;
using CaldaNex.View.Common.Pilot;
using CaldaNex.View.Equipment;
using CaldaNex.View.Formation;
using CaldaNex.View.Header;
using CaldaNex.View.Missions;
using CaldaNex.View.OutOfDate;
using CaldaNex.View.Outcome;
using CaldaNex.View.QuestLine;
using CaldaNex.View.Rewards;
using CaldaNex.View.Salary;
using CaldaNex.View.Shop;
using CaldaNex.View.Source;
using I2.Loc;
using Microsoft.VisualBasic.FileIO;
using UnityConstants;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace Player
{
    /// <summary>
    /// What each scene of the build settings (src/UnityConstants/Scenes.cs) holds, built in code in
    /// place of the editor's scene files: the objects and components the game's code looks up.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// Written to the main context's ContractNames and to every view context's
        /// ParentContractNames; the two must match or a view context cannot find its parent.
        /// </summary>
        private const string MainContract = "Main";

        /// <summary>The game component each prefab field names carries; the rest of a prefab is blank.</summary>
        private static readonly Dictionary<string, Type> PrefabComponents = new Dictionary<string, Type>
        {
            { "FloatingTextPrefab", typeof(FloatingText) },
            { "ItemCardPrefab", typeof(ItemCard) },
            { "SalaryRewardPrefab", typeof(SalaryReward) },
            { "RewardSlotPrefab", typeof(RewardSlot) },
            { "EventCardPrefab", typeof(EventCard) },
            { "FloatingXPPrefab", typeof(FloatingXP) },
            { "RegisterPopupPrefab", typeof(Register) },
            { "ArenaCardPrefab", typeof(ArenaPositionLabel) },
            { "CardStatPrefab", typeof(CardStat) },
            { "PilotVisualPrefab", typeof(PilotVisual) },
            { "HangarCellPrefab", typeof(HangarCell) },
            { "ServerCardPrefab", typeof(ServerCard) },
            { "CharacterCardPrefab", typeof(Character_Card) },
            { "BattleSummaryEntryPrefab", typeof(BattleSummaryEntry) },
            { "LoadingBlockerPrefab", typeof(Blocker) },
            { "RewardEntryPrefab", typeof(RewardEntry) },
            { "ToasterPrefab", typeof(CaldaNex.UI.Toaster.Toaster) },
            { "NoticePopupPrefab", typeof(NoticePopup) },
            { "TooltipPrefab", typeof(CaldaNex.UI.Tooltip.Tooltip) },
            { "RewardPopupPrefab", typeof(RewardPopup) },
            { "ItemInfoPopupPrefab", typeof(ItemInfoPopup) },
            { "ItemShortInfoPopupPrefab", typeof(ItemShortInfoPopup) },
            { "DismantlePopupPrefab", typeof(DismantlePopup) },
            { "LevelingPopupPrefab", typeof(LevelingPopup) },
            { "FullRewardsPopupPrefab", typeof(FullRewardsPopup) },
            { "slidePrefab", typeof(Slide) },
            { "selectorPrefab", typeof(SlideSelector) },
            { "ChallengeCardPrefab", typeof(ChallengeCard) },
            { "UnitCardPrefab", typeof(FormationPanelUnit) },
            { "RestrictionEntryPrefab", typeof(RestrictionEntry) },
            { "SalaryRankPrefab", typeof(SalaryRank) },
            { "SalaryPopupPrefab", typeof(FreezeSalaryPopup) },
            { "FreezeSalaryTimeItemPrefab", typeof(FreezeSalaryItem) },
            { "OwnedPrefab", typeof(SalarySegment) },
            { "PurchasablePrefab", typeof(SalarySegment) },
            { "LockedPrefab", typeof(SalarySegment) },
            { "ShopProductPrefab", typeof(ShopProduct) },
            { "SourceEntryPrefab", typeof(SourceEntry) },
            { "SourceShardPrefab", typeof(SourceShard) },
        };

        /// <summary>What a prefab holds beyond its blank references, by the field that names it.</summary>
        private static readonly Dictionary<string, Action<GameObject>> PrefabSetups = new Dictionary<string, Action<GameObject>>
        {
            { "ShopProductPrefab", ShopProductPrefab },
            { "SalaryRankPrefab", SalaryRankPrefab },
            { "FreezeSalaryTimeItemPrefab", FreezeSalaryTimeItemPrefab },
            { "ArenaCardPrefab", BattleScenes.ArenaCardPrefab },
            { "BattleSummaryEntryPrefab", BattleScenes.BattleSummaryEntryPrefab },
            { "SourceEntryPrefab", SourceEntryPrefab },
            { "RewardEntryPrefab", RewardEntryPrefab },
            { "RewardPopupPrefab", RewardPopupPrefab },
            { "RegisterPopupPrefab", AccountScenes.RegisterPopupPrefab },
            { "ServerCardPrefab", AccountScenes.ServerCardPrefab },
            { "CharacterCardPrefab", AccountScenes.CharacterCardPrefab },
            { "LevelingPopupPrefab", AccountScenes.LevelingPopupPrefab },
            { "ItemInfoPopupPrefab", ItemInfoPopupPrefab },
        };

        /// <summary>
        /// Each call hands over a delegate to SceneManager or Resources, so a scene or asset is
        /// built by its delegate, not here.
        /// </summary>
        public static void Register()
        {
            // The root scene holds only Root and LogConfig; the main scene is a separate entry
            // under Scenes.Static.
            SceneManager.Register(Scenes.root, "root", () =>
            {
                new GameObject("Root", typeof(Root));
                new GameObject("LogConfig", typeof(LogConfig));
            });
            SceneManager.Register(Scenes.Static, "Static", MainScene);
            SceneManager.Register(Scenes.HangarScene, "HangarScene", HangarScene);
            View<AuthenticationView>(Scenes.Authentication, States.Authentication, Hidden());
            View<AccountLoadDataView>(Scenes.AccountLoadData, States.AccountLoadData, Hidden());
            View<LoginView>(Scenes.Login, States.Login, Hidden(), setup: AccountScenes.Login);
            View<UpdateClientView>(Scenes.UpdateClient, States.UpdateClient, Hidden(),
                setup: view => Set(view, "_outOfDatePanel", Child(view.gameObject, "OutOfDate", typeof(OutOfDateView))));
            View<UpdatePackagesView>(Scenes.UpdatePackages, States.UpdatePackages, Hidden());
            // Header(home: false) hides the home button and menu burger and shows the player info
            // instead; the Lounge is the only view built this way.
            View<MainMenuView>(Scenes.Lounge, States.Lounge, Header(home: false), typeof(LoungeInstaller), setup: view =>
            {
                Lounge(view);
                LoungeChatAndNews(view);
            });
            View<CollectionView>(Scenes.Collection, States.Collection, Header(), setup: CollectionViewSetup);
            View<Top25View>(Scenes.Top25, States.Top25, Header());
            View<ArenaView>(Scenes.Arena, States.Arena, Header(), setup: BattleScenes.Arena);
            View<BattleView>(Scenes.Battle, States.Battle, Hidden(), setup: BattleScenes.BattleView);
            View<BattleLoadDataView>(Scenes.BattleLoadingData, States.BattleLoadingData, Hidden());
            View<DailiesView>(Scenes.Dailies, States.Dailies, Header(), setup: MissionScenes.Dailies);
            View<EquipmentView>(Scenes.Equipment, States.Equipment, Header(), setup: EquipmentViewSetup);
            View<FormationView>(Scenes.Formation, States.Formation, Header(), typeof(FormationInstaller), FormationViewSetup);
            View<GeneralTasksView>(Scenes.GeneralTasks, States.GeneralTasks, Header());
            View<OutcomeView>(Scenes.Outcome, States.Outcome, Hidden(), setup: BattleScenes.Outcome);
            View<RegisterView>(Scenes.Registration, States.Registration, Header());
            View<SalaryView>(Scenes.Salary, States.Salary, Header(), typeof(SalaryInstaller), SalaryScene);
            View<SettingsView>(Scenes.Settings, States.Settings, Header(), setup: SettingsScene);
            View<NewsView>(Scenes.News, States.News, Header(), setup: view => Set(view, "_articleContainer", Child(view.gameObject, "Articles").transform));
            View<ShopView>(Scenes.Shop, States.Shop, Header(), typeof(ShopInstaller), ShopScene);
            View<SourceView>(Scenes.Source, States.Source, Header(), typeof(SourceInstaller), SourceScene);
            View<ChallengesView>(Scenes.Challenges, States.Challenges, Header(), typeof(ChallengesInstaller), MissionScenes.Challenges);
            View<CharacterView>(Scenes.Character, States.Character, Header(), setup: AccountScenes.Character);
            View<QuestLinesView>(Scenes.QuestLines, States.QuestLines, Header(), typeof(QuestLinesInstaller), MissionScenes.QuestLines);
            Resources.Register("VersionInformation", () => Asset<VersionInformation>("VersionInformation"));
            // The asset goes through Placeholders.FillAsset before it is handed out, the same as
            // LocalDB in MainScene.
            Resources.Register("FloatingTextVariables", () => Placeholders.FillAsset(Asset<FloatingTextVariables>("FloatingTextVariables")));
            Resources.Register("UI/Common/SetNamePopup", SetNamePopupPrefab);
            Resources.Register("I2Languages", Languages);
            RegisterFormation();
            RegisterTestScenes();
            AccountScenes.Register();
            Resources.Register(ZendeskSettings.zendeskSettingsAssetName, SupportSettings);
            BattleScenes.Register();
            Battles();
        }

        /// <summary>
        /// The global language source, read from I2Languages.csv as the game's sheet exports it: a Key column,
        /// then a column a language headed "Name [code]". An empty cell falls back to the first language's text.
        /// </summary>
        private static UnityEngine.Object Languages()
        {
            // Terms and languages are added to asset.mSource in column order, so the index of a
            // text in a term matches the index of its language.
            var asset = Asset<LanguageSourceAsset>("I2Languages");
            // TrimWhiteSpace = false keeps a cell's leading and trailing spaces as part of the
            // text; the using block closes the file once every row is read.
            using (var sheet = new TextFieldParser(Path.Combine(AppContext.BaseDirectory, "I2Languages.csv")) { Delimiters = new[] { "," }, TrimWhiteSpace = false })
            {
                // Skip(1) drops the Key column header. Example: "English [en]" loses its last ']'
                // to become "English [en", and the split on " [" gives Name "English" and Code
                // "en". A header without " [" leaves language[1] out of range and throws.
                foreach (string column in sheet.ReadFields().Skip(1))
                {
                    string[] language = column.TrimEnd(']').Split(" [");
                    asset.mSource.mLanguages.Add(new LanguageData { Name = language[0], Code = language[1] });
                }
                while (!sheet.EndOfData)
                {
                    string[] row = sheet.ReadFields();
                    // Row "greet,Hello,,Hallo" gives texts "Hello", "Hello", "Hallo": each empty
                    // cell takes row[1], the first language's text. A row with only a key has no
                    // row[1] and throws.
                    string[] texts = row.Skip(1).Select(text => text.Length > 0 ? text : row[1]).ToArray();
                    asset.mSource.mTerms.Add(new TermData { Term = row[0], Languages = texts });
                }
            }
            return asset;
        }

        private static HeaderValues Hidden()
        {
            // Only HideHeader is set; every other flag keeps its default of false.
            return new HeaderValues { HideHeader = true };
        }

        private static HeaderValues Header(bool home = true)
        {
            // home = true shows the home button and menu burger and hides player info; home =
            // false turns that around. Help, currencies and settings show either way.
            return new HeaderValues { ShowHomeButton = home, ShowMenuBurger = home, ShowHelp = true, ShowCurrencies = true, ShowSettings = true, ShowPlayerInfo = !home };
        }

        /// <summary>The main scene, loaded by Root: the game's container and the canvases every view shares.</summary>
        private static void MainScene()
        {
            var context = new GameObject("SceneContext");
            var sceneContext = context.AddComponent<SceneContext>();
            sceneContext.ContractNames = new[] { MainContract };

            // The "MainCamera" tag is what Camera.main looks for, as Touchscreen.ScreenPoint does
            // for objects outside a canvas.
            var camera = new GameObject("MainMenuCamera", typeof(Camera), typeof(AudioListener), typeof(Cinemachine.CinemachineBrain)) { tag = "MainCamera" };
            var eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(CaldaNex.Util.StandaloneInputModuleCustom));

            // Children are added in this order, and later siblings draw over earlier ones in a
            // canvas, so the loading panel, dialogue popup and presentation sit above the Popups
            // container.
            GameObject staticCanvas = Canvas("StaticCanvas");
            HeaderBar(staticCanvas);
            var popups = Child(staticCanvas, "Popups");
            XpBar(staticCanvas);
            // Bound lets the container initialize and dispose the panel; the same is done for
            // Presentation and, inside DialoguePopup and DebugTools, for other scene components.
            Bound(Child(staticCanvas, "LoadingPanel", typeof(LoadingPanel)).GetComponent<LoadingPanel>());
            DialoguePopup(staticCanvas);
            Bound(Child(staticCanvas, "Presentation", typeof(Presentation)).GetComponent<Presentation>());
            DebugTools(staticCanvas);

            GameObject gui = Canvas("GUI");
            gui.AddComponent<UiCanvas>();

            var fusion = context.AddComponent<FusionInstaller>();
            // The LocalDB asset is filled by Placeholders first, then handed to
            // BattleScenes.FillLocalDB.
            fusion.LocalDB = BattleScenes.FillLocalDB(Placeholders.FillAsset(Asset<LocalDBScriptableObject>("LocalDB")));
            fusion.PrefabsCollection = Prefabs(Asset<PrefabsCollectionScriptableObject>("PrefabsCollection"));
            // Must follow the Prefabs call above: ItemCardPrefab is in PrefabComponents but not
            // PrefabSetups, so the prefab only exists once Prefabs has made it, and its further
            // wiring is done here.
            ItemCardPrefab(fusion.PrefabsCollection.ItemCardPrefab);
            // No entry in PrefabComponents matches this field, so Prefabs leaves it and it is set
            // explicitly.
            fusion.PrefabsCollection.NewsArticleCardPrefab = NewsArticleCardPrefab();
            fusion.RuntimeKeysCollection = Asset<RuntimeKeysCollectionScriptableObject>("RuntimeKeysCollection");
            fusion.TutorialOrder = Tutorial();
            fusion.gameSparksUnity = Prefab("GameSparksUnity", typeof(FusionGameSparksUnity));
            // Prefabs returns the holder it was given, which lets it wrap AddComponent here.
            var popupInstaller = Prefabs(context.AddComponent<PopupInstaller>());
            popupInstaller.Parent = (RectTransform)popups.transform;
            // ToasterPrefab was made by Prefabs with a Toaster component from PrefabComponents, so
            // GetComponent finds one; DisplayTime is then set to 3.
            popupInstaller.ToasterPrefab.GetComponent<CaldaNex.UI.Toaster.Toaster>().DisplayTime = 3;
            var mainInstaller = context.AddComponent<MainSceneInstaller>();
            mainInstaller.staticCanvas = (RectTransform)staticCanvas.transform;
            mainInstaller.guiCanvas = gui.transform;
            var presentation = Prefabs(context.AddComponent<PresentationInstaller>());
            // Only the installers listed here are installed by this context; the fifth comes from
            // BattleScenes.Particles, which is given the context object.
            sceneContext.Installers = new MonoInstaller[] { fusion, popupInstaller, mainInstaller, presentation, BattleScenes.Particles(context) };
            // Runs after all the explicit wiring above. The context object is not in this list.
            foreach (GameObject root in new[] { camera, eventSystem, staticCanvas, gui }) Placeholders.Fill(root);
            DebugConsoleObject();
        }

        /// <summary>
        /// The views SceneViewController shows the loading panel for, which only its swap of a view that
        /// reports loading through requests hides again: the swap waits for IsLoadingCompleted (at most a second).
        /// </summary>
        private static readonly HashSet<Type> LoadingByRequests = new HashSet<Type>
        {
            typeof(ArenaView), typeof(DailiesView), typeof(GeneralTasksView), typeof(SalaryView), typeof(SourceView), typeof(EquipmentView),
        };

        /// <summary>A view scene: its context under the main one, its installer, and the view, inactive until shown.</summary>
        private static void View<T>(int buildIndex, States state, HeaderValues header, Type installer = null, Action<T> setup = null) where T : BaseView
        {
            // Each view scene is registered under its state's name, which also names its canvas.
            SceneManager.Register(buildIndex, state.ToString(), () =>
            {
                var context = new GameObject("SceneContext");
                var sceneContext = context.AddComponent<SceneContext>();
                // Setting ParentContractNames, not ContractNames, makes this a child of the main
                // context.
                sceneContext.ParentContractNames = new[] { MainContract };
                GameObject root = Canvas(state.ToString());
                var view = Child(root, typeof(T).Name, typeof(T)).GetComponent<T>();
                view.State = state;
                view.HeaderValue = header;
                // Copied from LoadingByRequests, so only the six types listed there get true.
                view.LoadingUsesRequests = LoadingByRequests.Contains(typeof(T));
                // Deactivated before setup: children added by setup are inactive in the hierarchy
                // too, so their components do not wake until the view is shown.
                view.gameObject.SetActive(false);
                setup?.Invoke(view);
                if (installer != null)
                {
                    // The installer gets its prefab fields from Prefabs before the RectTransform
                    // pass below.
                    var install = (MonoInstaller)Prefabs(context.AddComponent(installer));
                    foreach (FieldInfo f in installer.GetFields())
                    {
                        // Any public RectTransform field still null gets the view's transform.
                        // That is a RectTransform because Child creates the view with one; a field
                        // set by Prefabs or setup is kept.
                        if (f.FieldType == typeof(RectTransform) && f.GetValue(install) == null) f.SetValue(install, view.transform);
                    }
                    // A view context gets at most one installer; with none given, Installers is
                    // not set.
                    sceneContext.Installers = new[] { install };
                }
                Placeholders.Fill(context);
                Placeholders.Fill(root);
            });
        }

        private static GameObject Canvas(string name)
        {
            // The GraphicRaycaster lets the EventSystem made in MainScene deliver clicks to
            // buttons under this canvas.
            return new GameObject(name, typeof(RectTransform), typeof(UnityEngine.Canvas), typeof(UnityEngine.UI.GraphicRaycaster));
        }

        internal static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // Every child is a UI object. SetParent with false keeps its local position, rotation
            // and scale rather than its world ones.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        private static GameObject Button(GameObject parent, string name, States target)
        {
            GameObject go = Child(parent, name, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            // The object gets an Image and a Button, and SwitchState records the target state.
            go.AddComponent<SwitchState>().targetState = target;
            return go;
        }

        /// <summary>A scene MonoBehaviour that the container initializes and disposes, as a ZenjectBinding does.</summary>
        private static void Bound(Component component)
        {
            // AllInterfaces binds the component to every interface it implements, so the container
            // calls it through interfaces such as IInitializable and IDisposable.
            var binding = component.gameObject.AddComponent<ZenjectBinding>();
            binding.Components = new[] { component };
            binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;
        }

        /// <summary>
        /// The instance lives only in memory; the name is what Tutorial, Feature and Step give each
        /// asset.
        /// </summary>
        private static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>A prefab: a GameObject in no scene carrying the given components, its references blank.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            // Components are added before Placeholders.Fill, so the fill sees the finished set of
            // components.
            GameObject go = Engine.NewPrefab(name, typeof(RectTransform));
            foreach (Type t in components) go.AddComponent(t);
            Placeholders.Fill(go);
            return go;
        }

        /// <summary>The name popup, its field and button wired to the popup as the prefab's inspector did.</summary>
        private static GameObject SetNamePopupPrefab()
        {
            GameObject go = Prefab("SetNamePopup", typeof(SetNamePopup));
            var popup = go.GetComponent<SetNamePopup>();
            // Both children are looked up after Prefab has run Placeholders.Fill; Find returns
            // null if no child has that name, and GetComponent would then throw.
            go.transform.Find("_inputField").GetComponent<TMPro.TMP_InputField>().onValueChanged.AddListener(popup.CheckValue);
            go.transform.Find("_button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(popup.Submit);
            return go;
        }

        /// <summary>Gives every null prefab field of an installer or collection the prefab its name calls for.</summary>
        private static T Prefabs<T>(T holder) where T : class
        {
            // GetFields gives only public fields, so non-public prefab fields are never filled
            // here.
            foreach (FieldInfo f in holder.GetType().GetFields())
            {
                // A [Serializable] class of the game's that groups prefabs (SalarySegment.SegmentPrefabsCollection).
                if (f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly == typeof(BaseView).Assembly && f.GetValue(holder) != null)
                {
                    Prefabs(f.GetValue(holder));
                    continue;
                }
                // The cast lets Unity's null comparison decide, so a destroyed prefab counts as
                // blank and is replaced; any live prefab is kept.
                if (f.FieldType != typeof(GameObject) || f.GetValue(holder) as GameObject != null) continue;
                if (!PrefabComponents.TryGetValue(f.Name, out Type component)) continue;
                // The name drops every "Prefab": ToasterPrefab gives "Toaster", slidePrefab gives
                // "slide". Owned, Purchasable and Locked each get their own SalarySegment prefab.
                GameObject prefab = Prefab(f.Name.Replace("Prefab", ""), component);
                // A setup runs after the prefab has been filled and before the field is set.
                if (PrefabSetups.TryGetValue(f.Name, out Action<GameObject> setup)) setup(prefab);
                f.SetValue(holder, prefab);
            }
            return holder;
        }

        internal static void Set(object target, string field, object value)
        {
            // GetField finds public fields on base classes but not their private ones. A name it
            // does not find gives null, and SetValue then throws; a value of the wrong type throws
            // ArgumentException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
