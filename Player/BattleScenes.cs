using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CaldaNex;
using CaldaNex.Battle;
using CaldaNex.Battle.Controllers;
using CaldaNex.Battle.TimelinePlayer;
using CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent;
using CaldaNex.Battle.Unit;
using CaldaNex.Control;
using CaldaNex.Data.AssetBundles;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.DataBase;
using CaldaNex.Installers;
using CaldaNex.ScriptableObjects;
using CaldaNex.ScriptableObjects.LocalDB;
using CaldaNex.View.Arena;
using CaldaNex.View.Battle;
using CaldaNex.View.Outcome;
using UnityConstants;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using Zenject;

namespace Player
{
    /// <summary>
    /// What the battle's scenes and assets hold, built in code in place of the editor's: the
    /// battlegrounds (scenes 1-3), the BattleLogic scene (31) with the battle field, the guard
    /// models and the attack effect under FakeBundles, the particle pools the effects shoot with,
    /// and the parts of the Battle view's scene.
    /// </summary>
    public static class BattleScenes
    {
        private const int GridSize = 3;
        /// <summary>The basic shot every guard fires (a guard's standardShotID is 0 unless set).</summary>
        private const int BasicShotId = 0;
        /// <summary>The guards' models by the game items' modelID (GET_ALL_ITEMS).</summary>
        private static readonly int[] GuardModels = { 2, 8, 11 };

        public static void Register()
        {
            SceneManager.Register(Scenes.Battle0, "Battle0", () => new GameObject("Battleground0"));
            SceneManager.Register(Scenes.Battle1, "Battle1", () => new GameObject("Battleground1"));
            SceneManager.Register(Scenes.Battle2, "Battle2", () => new GameObject("Battleground2"));
            SceneManager.Register(Scenes.BattleLogic, "BattleLogic", BattleLogic);
            Resources.Register("FakeBundles/guards", Guards);
            Resources.Register("FakeBundles/AllFakeBundles", Effects);
            Resources.Register("FakeBundles/Materials", Materials);
            Resources.Register("FakeBundles/Interface", Interface);
            Resources.Register("FakeBundles/audio", Audio);
        }

        /// <summary>The background music the views play by number: the menus, the battle, the formation.</summary>
        private static readonly string[] Music = { "music_menu", "music_battle", "music_formation" };

        /// <summary>The local DB rows the game looks up: the background music, the guards' models and the basic shot's effect.</summary>
        public static LocalDBScriptableObject FillLocalDB(LocalDBScriptableObject db)
        {
            for (int i = 0; i < Music.Length; i++)
            {
                db.AudioMetaCollection.Collection.Add(new AudioMeta { _id = i, Bundle = "audio", Identifier = Music[i] });
            }
            foreach (int model in GuardModels)
            {
                db.ItemModelMetaCollection.Collection.Add(new ItemModelMeta { _id = model, Bundle = "guards", Identifier = "guard_" + model });
            }
            db.BattleEffectBasicMetaCollection.Collection.Add(new BattleEffectBasicMeta { _id = BasicShotId, Bundle = "effects", Identifier = "StandardAttack" });
            return db;
        }

        /// <summary>The main scene's particle pools (muzzle flash, missile, impact) that every attack effect is injected with.</summary>
        public static MonoInstaller Particles(GameObject context)
        {
            var installer = context.AddComponent<ParticleInstaller>();
            installer.EmitterPrefab = Engine.NewPrefab("Muzzle", typeof(Timeline_Particle));
            installer.HitPrefab = Engine.NewPrefab("Impact", typeof(Timeline_Particle));
            GameObject missile = Engine.NewPrefab("Missile", typeof(TimeLine_Missile));
            missile.GetComponent<TimeLine_Missile>().missileSpeed = 15f;
            installer.TavelPrefab = missile;
            return installer;
        }

        /// <summary>
        /// The Arena's buttons (battle the selected opponent, the battle log), its battle log popup,
        /// hidden until shown, and the parallax backdrop that opens the top 25 when clicked.
        /// </summary>
        public static void Arena(ArenaView view)
        {
            GameObject battle = Button(view.gameObject, "BattleButton", view.BattleCurrent);
            typeof(ArenaView).GetField("_battleButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, battle);
            new GameObject("Parallax", typeof(BoxCollider), typeof(ParallaxArenaAction)).transform.SetParent(view.transform, false);
            var popup = new GameObject("BattleSummaryPopup", typeof(RectTransform)).AddComponent<BattleSummaryPopup>();
            popup.transform.SetParent(view.transform.parent, false);
            Button(popup.gameObject, "Close", popup.Close);
            popup.gameObject.SetActive(false);
            Button(view.gameObject, "BattleLog", popup.Show);
        }

        /// <summary>A leaderboard row (Arena, Top 25): a tap calls its click action, with which the Arena picks that opponent.</summary>
        public static void ArenaCardPrefab(GameObject prefab)
        {
            prefab.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(prefab.GetComponent<ArenaPositionLabel>().OnClicked);
        }

        /// <summary>A battle log entry's button that replays its battle.</summary>
        public static void BattleSummaryEntryPrefab(GameObject prefab)
        {
            Button(prefab, "Replay", prefab.GetComponent<BattleSummaryEntry>().Replay);
        }

        /// <summary>The Outcome view's buttons: collect the rewards, back to the Arena, or home to the Lounge.</summary>
        public static void Outcome(OutcomeView view)
        {
            Button(view.gameObject, "Collect", view.Collect);
            Button(view.gameObject, "Arena", view.GoToArena);
            Button(view.gameObject, "Lounge", view.GoToLounge);
        }

        private static void SetButton(BattleView view, string field, UnityEngine.Events.UnityAction click)
        {
            GameObject button = Button(view.gameObject, field.TrimStart('_'), click);
            typeof(BattleView).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, button.GetComponent<UnityEngine.UI.Button>());
        }

        private static TMPro.TMP_Text Label(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<TMPro.TextMeshProUGUI>();
        }

        private static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction click)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            go.transform.SetParent(parent.transform, false);
            if (click != null) go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(click);
            return go;
        }

        /// <summary>
        /// The Battle view's scene: the status cards the playback fills (each side's health, the acting
        /// pair and one per grid tile a side), its controls, the overlay with the floating texts, the explosion and fusion charge
        /// effects, and the battle installer's prefab collection.
        /// </summary>
        public static void BattleView(BattleView view)
        {
            view.roundLabel = Label(view.gameObject, "Round");
            view.playerSpeed = Label(view.gameObject, "PlayerSpeed");
            view.defenderSpeed = Label(view.gameObject, "DefenderSpeed");
            view.playerHealthBar = StatusCard(view, "PlayerHealth", true);
            view.enemyHealthBar = StatusCard(view, "EnemyHealth", false);
            view.indicators = new List<UnitStatusCard> { StatusCard(view, "AttackerCard", true), StatusCard(view, "DefenderCard", false) };
            view.smallGuardIndicatorsAttacker = Enumerable.Range(0, GridSize * GridSize).Select(i => StatusCard(view, "AttackerTile" + i, true)).ToList();
            view.smallGuardIndicatorsDefender = Enumerable.Range(0, GridSize * GridSize).Select(i => StatusCard(view, "DefenderTile" + i, false)).ToList();
            // The controls: the speed button shown cycles x1, x2, x4; pause, play and skip.
            SetButton(view, "_1xButton", view.DoubleSpeed);
            SetButton(view, "_2xButton", view.QuadrupleSpeed);
            SetButton(view, "_4xButton", view.NormalSpeed);
            SetButton(view, "_pauseButton", view.Pause);
            SetButton(view, "_playButton", view.Play);
            Button(view.gameObject, "Skip", view.Skip);
            foreach (string hidden in new[] { "2xButton", "4xButton", "playButton" }) view.transform.Find(hidden).gameObject.SetActive(false);
            view.pausePanel = new GameObject("PausePanel", typeof(RectTransform));
            view.pausePanel.transform.SetParent(view.transform, false);
            view.pausePanel.SetActive(false);

            var effects = new GameObject("Effects", typeof(BattleOverlayController), typeof(BattleExplosionController), typeof(BattleFusionChargeEffectController), typeof(BattleCameraController));
            effects.transform.SetParent(view.transform.parent, false);
            var binding = effects.AddComponent<ZenjectBinding>();
            binding.Components = effects.GetComponents<MonoBehaviour>().Where(c => !(c is ZenjectBinding)).ToArray();
            binding.BindType = ZenjectBinding.BindTypes.AllInterfaces;

            GameObject context = view.gameObject.scene.GetRootGameObjects().First(g => g.GetComponent<SceneContext>() != null);
            var installer = context.AddComponent<BattleInstaller>();
            installer.BattlePrefabsCollection = ScriptableObject.CreateInstance<BattlePrefabsCollectionScriptableObject>();
            installer.BattlePrefabsCollection.BattleExplosionContainerPrefab = SceneTable.Prefab("BattleExplosion", typeof(BattleExplosion));
            installer.BattlePrefabsCollection.BattleExplosionPrefabs.Add(SceneTable.Prefab("Explosion"));
            installer.BattlePrefabsCollection.BattleFusionChargeEffectContainerPrefab = SceneTable.Prefab("FusionCharge", typeof(BattleFusionChargeEffect));
            context.GetComponent<SceneContext>().Installers = new MonoInstaller[] { installer };
        }

        /// <summary>A unit's status card, with the gradient holders its fusion bar colours.</summary>
        private static UnitStatusCard StatusCard(BattleView view, string name, bool attacker)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
            go.transform.SetParent(view.transform, false);
            var card = go.AddComponent<UnitStatusCard>();
            card.IsAttacker = attacker;
            card.CanvasGroup = go.GetComponent<CanvasGroup>();
            // The template of the health bar's separators, a UI element.
            card.HealthMarkerGameObject = new GameObject("HealthMarker", typeof(RectTransform));
            card.HealthMarkerGameObject.transform.SetParent(go.transform, false);
            card.HealthMarkerGameObject.SetActive(false);
            Placeholders.Fill(go);
            card.energyImage.gameObject.AddComponent<Gradient3>();
            card.energyRightImage.gameObject.AddComponent<Gradient3>();
            return card;
        }

        /// <summary>
        /// Scene 31: the battle field, its camera (the main camera while it is shown), a slot a grid
        /// tile on each side, facing each other, and the timeline controller that plays the attacks.
        /// </summary>
        private static void BattleLogic()
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            context.ParentContractNames = new[] { "Main" };
            var root = new GameObject("_root");
            // The slot holder's class is internal to the game.
            var field = new GameObject("BattleField", typeof(BattleField).Assembly.GetType("CaldaNex.Assets.Scripts.View.Formation.BattleSlotHolder"));
            field.transform.SetParent(root.transform, false);
            var battleField = field.AddComponent<BattleField>();
            battleField.CameraContainer = Child(field, "CameraContainer");
            var camera = Child(battleField.CameraContainer, "BattleCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<EZCameraShake.CameraShaker>();
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0f, 20f, -30f);
            camera.transform.LookAt(Vector3.zero);
            battleField.battleTarget = Child(field, "BattleTarget").transform;
            battleField.timelineController = Child(field, "Timeline").AddComponent<TimelineController>();
            for (int i = 0; i < GridSize * GridSize; i++)
            {
                // Slot index is column * rows + row, as the resource handler places units.
                float z = (i % GridSize - 1) * 4f;
                float x = 3f + i / GridSize * 3f;
                battleField.friendlySlots.Add(Slot(field, "FriendlySlot" + i, new Vector3(-x, 0f, z), 90f));
                battleField.enemySlots.Add(Slot(field, "EnemySlot" + i, new Vector3(x, 0f, z), -90f));
            }
        }

        /// <summary>A slot scaled as the guards are shown, so that a guard's collider spans a few units.</summary>
        private static GameObject Slot(GameObject field, string name, Vector3 position, float yaw)
        {
            GameObject slot = Child(field, name);
            slot.transform.localPosition = position;
            slot.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            slot.transform.localScale = Vector3.one * 3f;
            return slot;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The "guards" bundle: a model for each guard, with its animator, collider and muzzle.</summary>
        private static Object Guards()
        {
            return Bundle("guards", GuardModels.Select(model => (Object)Guard("guard_" + model)));
        }

        private static GameObject Guard(string name)
        {
            GameObject guard = Engine.NewPrefab(name, typeof(BoxCollider), typeof(Animator), typeof(GuardAnimationController), typeof(GuardObject));
            typeof(GuardAnimationController).GetField("_animator", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(guard.GetComponent<GuardAnimationController>(), guard.GetComponent<Animator>());
            var guardObject = guard.GetComponent<GuardObject>();
            guardObject.particleSpawnPosition = PrefabChild(guard, "Muzzle");
            guardObject.particleSpawnPosition.transform.localPosition = new Vector3(0f, 1f, 0f);
            guardObject.gameObjectToTarget = PrefabChild(guard, "Target");
            return guard;
        }

        private static GameObject PrefabChild(GameObject parent, string name)
        {
            GameObject go = Engine.NewPrefab(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The "Interface" bundle: its sheet of blank icons, one for each currency, ticket table, quality and rank the asset controller names.</summary>
        private static Object Interface()
        {
            var names = new List<string> { "icon_premium_currency", "icon_normal_currency", "icon_spareparts_currency", "icon_btn_clock", "icon_btn_xp" };
            names.AddRange(Enumerable.Range(1, 3).Select(i => "icon_Ticket0" + i));
            names.AddRange(Enumerable.Range(1, 6).Select(i => $"icon_quality_m_{i:00}"));
            names.AddRange(Enumerable.Range(0, 21).Select(i => $"icon_rank_{i:00}"));
            return Bundle("Interface", new Object[] { AccountScenes.BlankAtlas(CaldaNex.Assets.Scripts.Control.PerformanceSelectorController.Atlas, names) });
        }

        /// <summary>The "audio" bundle: a blank (silent) clip for each piece of music.</summary>
        private static Object Audio()
        {
            return Bundle("audio", Music.Select(name => (Object)AudioClip.Create(name, 44100, 2, 44100, false)));
        }

        /// <summary>The "Materials" bundle: the border material of each item quality.</summary>
        private static Object Materials()
        {
            return Bundle("Materials", new[] { "None", "Basic", "Common", "Unusual", "Rare", "Epic", "Legendary" }
                .Select((quality, i) => (Object)new Material(Shader.Find("UI/Default")) { name = $"00 - Fusion Item {i} {quality}" }));
        }

        /// <summary>
        /// All the effect bundles; "effects" holds the basic shot: a standard attack whose timeline
        /// aims at 0 s, fires its burst at 0.5 s and ends the hit at 3 s, each clip submitting the
        /// event trigger that calls the attack's step, as the effect prefab's timeline did.
        /// </summary>
        private static Object Effects()
        {
            GameObject effect = Engine.NewPrefab("StandardAttack", typeof(StandardAttack_PlayableEvent), typeof(PlayableDirector));
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.name = "StandardAttack";
            var track = timeline.CreateTrack<PlayableTrack>("Events");
            var director = effect.GetComponent<PlayableDirector>();
            director.playableAsset = timeline;
            var step = effect.GetComponent<StandardAttack_PlayableEvent>();
            foreach (var (method, start) in new[] { ("Aim_Event", 0.0), ("Attack_Event", 0.5), ("Hit_Event", 3.0) })
            {
                GameObject holder = PrefabChild(effect, method);
                var call = holder.AddComponent<EventTriggerCall>();
                call.Trigger = holder.AddComponent<EventTrigger>();
                call.Target = step;
                call.Method = method;
                TimelineClip clip = track.CreateClip<TimeLinePlayable>();
                clip.start = start;
                clip.duration = 0.5;
                var playable = (TimeLinePlayable)clip.asset;
                playable.TimelineEventTrigger.exposedName = method;
                director.SetReferenceValue(method, call.Trigger);
            }

            return Bundle("AllFakeBundles", new Object[] { Bundle("effects", new Object[] { effect }) });
        }

        private static FakeAssetBundle Bundle(string name, IEnumerable<Object> assets)
        {
            var bundle = ScriptableObject.CreateInstance<FakeAssetBundle>();
            bundle.name = name;
            bundle.assets = assets.ToArray();
            return bundle;
        }
    }

    /// <summary>
    /// An event trigger's persistent call as the editor serializes it (the target and the method
    /// to call on submit), added to the trigger of each copy when it wakes.
    /// </summary>
    public class EventTriggerCall : MonoBehaviour
    {
        public EventTrigger Trigger;
        public MonoBehaviour Target;
        public string Method;

        private void Awake()
        {
            MethodInfo method = Target.GetType().GetMethod(Method);
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.Submit };
            entry.callback.AddListener(_ => method.Invoke(Target, null));
            Trigger.triggers.Add(entry);
        }
    }
}
