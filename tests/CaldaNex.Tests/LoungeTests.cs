/*
 * Boots the game to the Lounge and checks the menu tiles and their badges, the header over every
 * view, the hangar scene and the daily highlights. Tiles are found by the state their SwitchState
 * leads to, not by path. Lounge(game) also waits for the loading panel to go, so the hangar is
 * loaded before the checks. Some tests create a Backend before the Game to change a named server
 * reply; it is disposed when the test ends.
 */
using System.Linq;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Common;
using CaldaNex.Hangar;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>The Lounge (menu tiles, badges, first-run notice, hangar), the header over every view, and the daily highlights.</summary>
    public class LoungeTests
    {
        private const string Tiles = "Lounge/MainMenuView/Tiles/Viewport/Content";
        private const string Header = "StaticCanvas/Header/";
        private const string Slideshow = "Lounge/MainMenuView/DailyHighlights/Presentation/";
        private const string NoticeButton = "StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button";

        private static GameObject Tile(States state)
        {
            // First throws when no tile leads to that state, so a missing tile fails the test at
            // once.
            return Touchscreen.Find(Tiles).GetComponentsInChildren<SwitchState>().First(s => s.targetState == state).gameObject;
        }

        /// <summary>The number a tile's badge shows, or null when the badge is hidden.</summary>
        private static string Badge(States state)
        {
            Transform count = Tile(state).transform.Find("Badge/Count");
            // A hidden badge gives null instead of its stale text, so tests can tell an absent
            // badge from a count.
            return count.gameObject.activeInHierarchy ? count.GetComponent<TextMeshProUGUI>().text : null;
        }

        private static bool Shown(string path)
        {
            try
            {
                // Touchscreen.Find reports a missing object by throwing ArgumentException, which
                // counts as not shown.
                return Touchscreen.Find(path) != null;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Waits for the Lounge and the hangar it loads behind it.</summary>
        private static bool Lounge(Game game)
        {
            // If the Lounge never appears, the loading panel is not waited on and the result is
            // false.
            return game.WaitFor(States.Lounge) && Engine.RunUntil(() => !Shown("StaticCanvas/LoadingPanel"), 300);
        }

        private static string Text(string path)
        {
            return Touchscreen.Find(path).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void LoungeShowsItsTilesWithBadgesTheFirstRunNoticeAndTheHangar()
        {
            // noticeSeen: false leaves the first-run flag unset, so the Welcome notice appears;
            // the test later checks the flag was stored as 1.
            var game = new Game(noticeSeen: false);
            Assert.True(Lounge(game));
            // Badges fill in after the Lounge shows, so two are polled for up to 600 frames before
            // the rest are read once.
            Assert.True(Engine.RunUntil(() => Badge(States.GeneralTasks) == "4" && Badge(States.Salary) == "1", 600));

            Assert.Equal("2", Badge(States.Dailies));
            Assert.Equal("1", Badge(States.Challenges));
            Assert.Equal("1", Badge(States.QuestLines));
            Assert.Equal("1", Badge(States.Source));
            Assert.Equal("Welcome", Text("StaticCanvas/Popups/NoticePopup(Clone)/_headlineLabel"));
            Assert.Equal(1, PlayerPrefs.GetInt(MainMenuView.PopupTriggerPersistentKey));
            Scene hangar = SceneManager.GetSceneByBuildIndex(UnityConstants.Scenes.HangarScene);
            Assert.True(hangar.isLoaded);
            Assert.NotNull(hangar.GetRootGameObjects()[0].GetComponentInChildren<HangarController>());
            // At least one hangar cell must already have a guard on it.
            Assert.Contains(hangar.GetRootGameObjects(), g => g.GetComponent<HangarCell>()?.Guard != null);

            game.Run("tap " + NoticeButton, "frames 2");
            Touchscreen.Tap(Tile(States.Top25));
            Assert.True(game.WaitFor(States.Top25, 300));
            game.Run("tap " + Header + "Home");
            Assert.True(game.WaitFor(States.Lounge, 300));
            // Thirty frames back in the Lounge show the first-run notice does not come again.
            Engine.Frames(30);
            Assert.False(Shown("StaticCanvas/Popups/NoticePopup(Clone)"));
        }

        [Fact]
        public void ALockedFeaturesTileIsDisabledAndAnOpenedViewLosesTheLoadingPanel()
        {
            // The character data reply is changed to level 4, below the level Salary needs, so its
            // tile turns non-interactable.
            using var backend = new Backend(("GET_CHARACTER_DATA", data => data["characterData"]["level"] = 4));
            var game = new Game();
            Assert.True(Lounge(game));
            // Salary opens at level 5.
            Assert.True(Engine.RunUntil(() => !Tile(States.Salary).GetComponent<UnityEngine.UI.Selectable>().interactable, 30));
            // Touchscreen.Tap throws InvalidOperationException on a non-interactable tile instead
            // of ignoring the tap.
            Assert.Throws<System.InvalidOperationException>(() => Touchscreen.Tap(Tile(States.Salary)));

            Touchscreen.Tap(Tile(States.Arena));
            Assert.True(game.WaitFor(States.Arena, 300));
            Assert.True(Engine.RunUntil(() => !Shown("StaticCanvas/LoadingPanel"), 60));
        }

        [Fact]
        public void HeaderFollowsEachViewAndBackWalksTheHistory()
        {
            var game = new Game();
            // blocked: true lets the wait end during account loading, while the header is still
            // hidden.
            Assert.True(game.WaitFor(States.AccountLoadData, blocked: true));
            Assert.False(Shown("StaticCanvas/Header"));
            Assert.True(Lounge(game));

            Assert.False(Shown(Header + "Back"));
            Assert.False(Shown(Header + "Home"));
            Assert.True(Shown(Header + "Help") && Shown(Header + "Settings"));
            // Amounts are shown with thousands separators, so 1000 credits read 1,000.
            Assert.Equal("1,000", Text(Header + "Currencies/Credits"));
            Assert.Equal("100", Text(Header + "Currencies/Sparks"));
            Assert.Equal("5", Text(Header + "PlayerInfo/Level"));

            Touchscreen.Tap(Tile(States.Top25));
            Assert.True(game.WaitFor(States.Top25, 300));
            // Away from the Lounge the header gains Back and Home and hides the player info.
            Assert.True(Shown(Header + "Back") && Shown(Header + "Home"));
            Assert.False(Shown(Header + "PlayerInfo"));
            game.Run("tap " + Header + "Settings");
            Assert.True(game.WaitFor(States.Settings, 300));
            // Back walks the history in order: Settings returns to Top25, then Top25 to the
            // Lounge, where Back is hidden again.
            game.Run("tap " + Header + "Back");
            Assert.True(game.WaitFor(States.Top25, 300));
            game.Run("tap " + Header + "Back");
            Assert.True(game.WaitFor(States.Lounge, 300));
            Assert.False(Shown(Header + "Back"));
        }

        [Fact]
        public void HeaderBalanceRefreshesFromTheServersBalance()
        {
            // The header first shows 1,000 from the initial load; the changed balance of 2500
            // appears only after opening Salary sends GET_BALANCE.
            using var backend = new Backend(("GET_BALANCE", b => b["balance"]["credits"] = 2500));
            var game = new Game();
            Assert.True(Lounge(game));
            Assert.Equal("1,000", Text(Header + "Currencies/Credits"));

            Touchscreen.Tap(Tile(States.Salary));
            Assert.True(game.WaitFor(States.Salary, 300));
            Assert.True(Engine.RunUntil(() => Text(Header + "Currencies/Credits") == "2,500", 300));
            Assert.NotEmpty(backend.Sent("GET_BALANCE"));
        }

        [Fact]
        public void HeaderHelpXpBarAndLevelingPopup()
        {
            var game = new Game();
            Assert.True(Lounge(game));
            game.Run("tap " + Header + "Help", "frames 2");
            Assert.Equal("Lounge", Text("StaticCanvas/Popups/NoticePopup(Clone)/_headlineLabel"));
            game.Run("tap " + NoticeButton, "frames 2");

            Assert.False(Shown("StaticCanvas/XPBar"));
            game.Run("tap " + Header + "XP");
            Engine.Frames(2);
            // The XP bar shows the next level's requirement and then hides on its own within 200
            // frames.
            Assert.Equal("1000", Text("StaticCanvas/XPBar/NextLevelXP"));
            Assert.True(Engine.RunUntil(() => !Shown("StaticCanvas/XPBar"), 200));

            // What GamesparksController fires for a response carrying levelData.
            SceneManager.GetSceneByName("Static").GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).First(c => c != null)
                .Container.Resolve<SignalBus>().Fire(new CharacterLevelingMessagePayload { NewLevel = 6, NextLevelRequiredXP = 2000, Rewards = new GSBalance { { "credits", 500 }, { "sparks", 10 } } });
            // The signal fired on the Static scene's SignalBus opens the leveling popup and moves
            // the header level to 6.
            Engine.Frames(2);
            Assert.True(Shown("StaticCanvas/Popups/LevelingPopup(Clone)"));
            Assert.Equal("6", Text(Header + "PlayerInfo/Level"));
            game.Run("tap StaticCanvas/Popups/LevelingPopup(Clone)/Close", "frames 2");
            Assert.False(Shown("StaticCanvas/Popups/LevelingPopup(Clone)"));
        }

        [Fact]
        public void DailyHighlightsSlidesOpenChallengesAndDailies()
        {
            var game = new Game();
            Assert.True(Lounge(game));
            Assert.True(Engine.RunUntil(() => Shown(Slideshow + "Slides/Slide"), 600));
            Assert.Equal("Daily challenge", Text(Slideshow + "Title"));
            // There are two selectors, one for each slide: the daily challenge comes first and the
            // daily tasks second.
            Assert.Equal(2, Touchscreen.Find(Slideshow + "Selectors").transform.childCount);

            game.Run("tap " + Slideshow + "Slides/Slide/_button");
            Assert.True(game.WaitFor(States.Challenges, 300));
            game.Run("tap " + Header + "Back");
            Assert.True(game.WaitFor(States.Lounge, 300));
            // Returning to the Lounge builds the slideshow again, so the test waits for the slide
            // before switching.
            Assert.True(Engine.RunUntil(() => Shown(Slideshow + "Slides/Slide"), 600));

            // Tapping the second selector's button switches to the daily tasks slide, whose button
            // then opens Dailies.
            Touchscreen.Tap(Touchscreen.Find(Slideshow + "Selectors").transform.GetChild(1).Find("_button").gameObject);
            Engine.Frames(2);
            Assert.Equal("Daily tasks", Text(Slideshow + "Title"));
            game.Run("tap " + Slideshow + "Slides/Slide/_button");
            Assert.True(game.WaitFor(States.Dailies, 300));
        }
    }
}
