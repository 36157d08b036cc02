/*
 * Builds the header bar on the static canvas, the XP panel, the Lounge view and the hangar scene
 * in code, where the editor would have linked them in scenes and prefabs. Each builder first makes
 * the named child objects and components, then writes them into the owners' fields, most through
 * reflection since many are private, and then hooks button clicks to the owners' handlers. The
 * Lounge's menu tiles are prefabs built by Tile, which can add a FeatureTile for a gated feature
 * and a counter badge. The hangar scene ends with Placeholders.Fill, which gives blank objects
 * only to the references left null.
 */
using System;
using System.Reflection;
using CaldaNex;
using CaldaNex.Components;
using CaldaNex.Components.SlideShow;
using CaldaNex.Hangar;
using CaldaNex.UI;
using CaldaNex.View.Arena;
using CaldaNex.View.Header;
using CaldaNex.View.MainMenu;
using CaldaNex.View.Missions;
using CaldaNex.View.Notices;
using CaldaNex.View.Salary;
using CaldaNex.View.Source;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Player
{
    /// <summary>
    /// The header on the static canvas, the Lounge view (menu tiles, badges, daily highlights) and
    /// the hangar scene the Lounge loads.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>The header: back, home, help, settings, the balances, the XP bar button and the player's info.</summary>
        private static void HeaderBar(GameObject staticCanvas)
        {
            // StaticCanvas is added first because the player info button's click and the transform
            // fields set at the end all go to this instance.
            var canvas = staticCanvas.AddComponent<StaticCanvas>();
            var header = Child(staticCanvas, "Header");
            var back = Button(header, "Back", States.Previous);
            var home = Button(header, "Home", States.Lounge);
            var help = Child(header, "Help", typeof(Image), typeof(UnityEngine.UI.Button), typeof(HelpButton));
            // The help button has no target state, so its click is wired straight to the
            // HelpButton beside it on the same object.
            help.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(help.GetComponent<HelpButton>().OnClicked);
            var settings = Button(header, "Settings", States.Settings);

            var currencies = Child(header, "Currencies", typeof(BalanceWatcherLabel));
            var balance = currencies.GetComponent<BalanceWatcherLabel>();
            balance.sparks = Child(currencies, "Sparks", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            // Each balance label's own transform is also stored as its RectTransform object; the
            // cast holds because the label is a TextMeshProUGUI, which uses a RectTransform.
            balance.sparksObject = (RectTransform)balance.sparks.transform;
            balance.credits = Child(currencies, "Credits", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            balance.creditsObject = (RectTransform)balance.credits.transform;

            var playerInfo = Child(header, "PlayerInfo", typeof(Image), typeof(UnityEngine.UI.Button), typeof(ArenaPositionLabel));
            var label = playerInfo.GetComponent<ArenaPositionLabel>();
            Set(label, "_level", Child(playerInfo, "Level", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(label, "_name", Child(playerInfo, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(label, "_rank", Child(playerInfo, "Rank", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(label, "_teamContainer", (RectTransform)Child(playerInfo, "Team").transform);
            // Find looks up the Team object that the line above made the team container, so
            // TeamName sits inside it; run before that line, Find would return null and this would
            // throw.
            Set(label, "_team", Child(playerInfo.transform.Find("Team").gameObject, "TeamName", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            // Clicking the player info opens character selection through the canvas added at the
            // top, not through the label.
            playerInfo.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(canvas.ShowCharacterSelection);

            var xp = Child(header, "XP", typeof(Image), typeof(UnityEngine.UI.Button), typeof(XPBarDisplayer));
            var displayer = xp.GetComponent<XPBarDisplayer>();
            Set(displayer, "_progressBarSlider", Child(xp, "Progress", typeof(Slider)).GetComponent<Slider>());
            xp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(displayer.OnButtonClicked);
            Bound(displayer);

            // These transforms were all made earlier in this method, so setting them last keeps
            // each one non-null when stored.
            Set(canvas, "_headerTransform", header.transform);
            Set(canvas, "_backTransform", back.transform);
            Set(canvas, "_homeTransform", home.transform);
            Set(canvas, "_helpTransform", help.transform);
            Set(canvas, "_currenciesTransform", currencies.transform);
            Set(canvas, "_settingsTransform", settings.transform);
            Set(canvas, "_playerInfo", label);
        }

        /// <summary>The XP panel the header's XP button slides in: the panel is the XPBar's own object.</summary>
        private static void XpBar(GameObject staticCanvas)
        {
            var bar = Child(staticCanvas, "XPBar", typeof(XPBar)).GetComponent<XPBar>();
            // The XPBar's own transform is its panel, so the component moves itself.
            Set(bar, "_rectTransform", bar.transform);
            Set(bar, "_progressBarSlider", Child(bar.gameObject, "Progress", typeof(Slider)).GetComponent<Slider>());
            Set(bar, "_currentXPLabel", Child(bar.gameObject, "XP", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(bar, "_nextLevelXPLabel", Child(bar.gameObject, "NextLevelXP", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Bound(bar);
        }

        /// <summary>The Lounge: the menu tiles in a scroll view and the daily highlights slideshow.</summary>
        private static void Lounge(MainMenuView view)
        {
            GameObject root = view.gameObject;
            Set(view, "_pilotVisualParent", (RectTransform)Child(root, "PilotVisual").transform);

            var tiles = Child(root, "Tiles", typeof(ScrollRect));
            var scroll = tiles.GetComponent<ScrollRect>();
            scroll.viewport = (RectTransform)Child(tiles, "Viewport").transform;
            scroll.content = (RectTransform)Child(scroll.viewport.gameObject, "Content").transform;
            // With horizontal scrolling off the tile list scrolls only vertically; the content
            // lies under the viewport so the ScrollRect clips it.
            scroll.horizontal = false;
            var manager = tiles.AddComponent<MenuTileManager>();
            Set(manager, "_scroll", scroll);
            Set(manager, "_contentParent", scroll.content);
            Set(manager, "_blockerImage", Child(tiles, "Blocker", typeof(Image)).GetComponent<Image>());
            // One row prefab, whose layout is its own transform, is handed to the manager as the
            // container prefab for its tile rows.
            GameObject row = Engine.NewPrefab("Row", typeof(RectTransform), typeof(MenuTileContainer));
            Set(row.GetComponent<MenuTileContainer>(), "_layout", row.transform);
            Set(manager, "_containerPrefab", row.GetComponent<MenuTileContainer>());
            Set(manager, "_setup", MenuTiles());

            // The highlights control and its presentation each get their own CanvasGroup, which is
            // stored on that component.
            var highlights = Child(root, "DailyHighlights", typeof(CanvasGroup), typeof(DailyHighlightsControl));
            var slideshow = Child(highlights, "Presentation", typeof(CanvasGroup), typeof(Presentation));
            var presentation = slideshow.GetComponent<Presentation>();
            Set(presentation, "_slideParent", Child(slideshow, "Slides").transform);
            Set(presentation, "_slideSelectorParent", Child(slideshow, "Selectors").transform);
            Set(presentation, "_header", Child(slideshow, "Title", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(presentation, "_subLine", Child(slideshow, "SubLine", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(presentation, "_canvasGroup", slideshow.GetComponent<CanvasGroup>());
            var control = highlights.GetComponent<DailyHighlightsControl>();
            Set(control, "_presentation", presentation);
            Set(control, "_canvasGroup", highlights.GetComponent<CanvasGroup>());
            Bound(presentation);
            Bound(control);
        }

        /// <summary>The menu tiles: one per view the Lounge opens, with the badge counting what waits there.</summary>
        private static MenuTileSetup MenuTiles()
        {
            var setup = Asset<MenuTileSetup>("Setup_MenuTile");
            // The twelve tiles come in runs of two Fill_50 and three Fill_33. Arena, Source and
            // Salary are the only feature-gated tiles, and Formation, Arena, Equipment, Shop,
            // Collection and Top25 have no badge.
            setup.Tiles = new[]
            {
                Tile(States.Formation, MenuTile.ESize.Fill_50),
                Tile(States.Arena, MenuTile.ESize.Fill_50, feature: "arena"),
                Tile(States.GeneralTasks, MenuTile.ESize.Fill_33, typeof(CombinedTasksChallengesCounter)),
                Tile(States.Dailies, MenuTile.ESize.Fill_33, typeof(UncollectedMissionCounter), UncollectedMissionCounter.Watching.Dailies),
                Tile(States.Challenges, MenuTile.ESize.Fill_33, typeof(UncollectedMissionCounter), UncollectedMissionCounter.Watching.Challenges),
                Tile(States.QuestLines, MenuTile.ESize.Fill_50, typeof(UncollectedMissionCounter), UncollectedMissionCounter.Watching.AllQuests),
                Tile(States.Source, MenuTile.ESize.Fill_50, typeof(SourceAvailableClipsCounter), feature: "source"),
                Tile(States.Salary, MenuTile.ESize.Fill_33, typeof(SalaryAvailableClipsCounter), feature: "salary"),
                Tile(States.Equipment, MenuTile.ESize.Fill_33),
                Tile(States.Shop, MenuTile.ESize.Fill_33),
                Tile(States.Collection, MenuTile.ESize.Fill_50),
                Tile(States.Top25, MenuTile.ESize.Fill_50),
            };
            return setup;
        }

        /// <summary>
        /// A tile prefab switching to its state, with an optional badge that asks for its count; the tile of a
        /// feature FeatureController gates has that feature's FeatureTile over a FusionButton.
        /// </summary>
        private static GameObject Tile(States target, MenuTile.ESize size, Type counter = null, UncollectedMissionCounter.Watching watching = default, string feature = null)
        {
            // A feature tile gets a FusionButton instead of a UI Button, because FeatureTile
            // stores the tile's FusionButton and would otherwise get null.
            Type button = feature == null ? typeof(UnityEngine.UI.Button) : typeof(FusionButton);
            GameObject tile = Prefab(target.ToString(), typeof(Image), button, typeof(MenuTile), typeof(SwitchState));
            tile.GetComponent<SwitchState>().targetState = target;
            Set(tile.GetComponent<MenuTile>(), "_size", size);
            // The feature is added before the counter check, so a gated tile without a badge, such
            // as Arena, still gets its locked look.
            if (feature != null) FeatureTile(tile, feature);
            // Without a counter type the tile is finished; watching is then ignored.
            if (counter == null) return tile;
            GameObject badge = Engine.NewPrefab("Badge", typeof(RectTransform));
            badge.transform.SetParent(tile.transform, false);
            // The counter type is added to the badge and cast, so any type passed here must derive
            // from NotificationCounter or the cast throws.
            var component = (NotificationCounter)badge.AddComponent(counter);
            GameObject count = Engine.NewPrefab("Count", typeof(RectTransform), typeof(TextMeshProUGUI));
            count.transform.SetParent(badge.transform, false);
            // These fields are written through SetInherited because they may be declared on a base
            // type of the concrete counter; both round and greater transforms point at the one
            // count label.
            SetInherited(component, "_useText", true);
            SetInherited(component, "_doRequest", true);
            SetInherited(component, "_label", count.GetComponent<TextMeshProUGUI>());
            SetInherited(component, "_rTRound", count.transform);
            SetInherited(component, "_rTGreater", count.transform);
            // Only UncollectedMissionCounter has a watching field, so the default value passed for
            // other tiles is never written.
            if (component is UncollectedMissionCounter) Set(component, "_watching", watching);
            return tile;
        }

        /// <summary>The locked look (hidden until FeatureTile shows it, with the level the feature opens at) and the feature's name.</summary>
        private static void FeatureTile(GameObject tile, string feature)
        {
            var featureTile = tile.AddComponent<FeatureTile>();
            GameObject locked = Engine.NewPrefab("Locked", typeof(RectTransform), typeof(Image));
            locked.transform.SetParent(tile.transform, false);
            // The locked overlay starts hidden; the level label under it is hidden with it.
            locked.SetActive(false);
            GameObject level = Engine.NewPrefab("Level", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(Localize));
            level.transform.SetParent(locked.transform, false);
            Set(featureTile, "_feature", feature);
            Set(featureTile, "_localize", level.GetComponent<Localize>());
            Set(featureTile, "_maskedContentForInactiveFeature", locked.transform);
            Set(featureTile, "_tileBackground", tile.GetComponent<Image>());
            Set(featureTile, "_tileBackgroundForInactiveFeature", locked.GetComponent<Image>());
            // Only a tile built with a feature has a FusionButton, so this is non-null only when
            // called from Tile with a feature.
            Set(featureTile, "_button", tile.GetComponent<FusionButton>());
        }

        /// <summary>Scene 4: the hangar with its controller under the first root, as MainMenuView looks it up.</summary>
        private static void HangarScene()
        {
            var root = new GameObject("HangarScene");
            // The scene context takes MainContract as its parent contract, so its container
            // resolves through the main one.
            root.AddComponent<SceneContext>().ParentContractNames = new[] { MainContract };
            var hangar = new GameObject("Hangar");
            hangar.transform.SetParent(root.transform, false);
            hangar.AddComponent<HangarController>();
            HangarCameras(root);
            // Fill runs last and skips references that are already set, so it only fills what the
            // lines above left null; run earlier, it would add blank children for references these
            // lines set afterwards.
            Placeholders.Fill(root);
        }

        private static void SetInherited(object target, string field, object value)
        {
            // Walks from the runtime type up through each base type, so private fields declared on
            // a base class are found too, which a single GetField call on the derived type would
            // miss.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly limits each step to its own level's fields; the first match, the
                // most derived, wins, so a same-named field in a subclass is written instead of
                // the base one.
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            // Reached only when no type in the chain declares the field, so a misspelled name
            // fails during setup rather than leaving the field unset.
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
