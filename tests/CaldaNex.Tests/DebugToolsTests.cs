/*
 * Exercises the debug tools of the main scene by launching a Game and driving them as a tester
 * would. Requests are observed through Backend's record, and results are read from controllers
 * resolved out of the Static scene's container, or from Time.timeScale.
 */
using System.Linq;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The debug tools the main scene holds: the tutorial test panel, a debug battle from
    /// Resources "Battles" with the Battle view's debug controls, the time scale keys, and the Source view's currency buttons.
    /// </summary>
    public class DebugToolsTests
    {
        /// <summary>
        /// Resolves from the container of the first root object in the "Static" scene that has a
        /// SceneContext.
        /// </summary>
        private static T Resolve<T>()
        {
            return SceneManager.GetSceneByName("Static").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container.Resolve<T>();
        }

        [Fact]
        public void SourceViewsDebugButtonsCreditEachCurrencyThenAskTheBalance()
        {
            // Constructing Backend installs it as GS.Transport, so every request the game sends is
            // recorded. With no changes it passes a null folder, meaning the server keeps its own
            // data. Disposing it disconnects and clears the transport.
            using var backend = new Backend();
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            Backend.Open(States.Source);
            Assert.True(game.WaitFor(States.Source, 300));
            // Balance requests already sent during launch form the baseline.
            int balances = backend.Sent("GET_BALANCE").Count;

            game.Run("tap Source/SourceView/AddSparks");
            // The credit request shows the loading blocker until it is answered.
            Assert.True(Engine.RunUntil(Game.Idle, 300));
            game.Run("tap Source/SourceView/AddCredits");

            // Each credit is expected to be followed by its own GET_BALANCE, so two taps raise the
            // count by at least 2.
            Assert.True(Engine.RunUntil(() => backend.Sent("GET_BALANCE").Count >= balances + 2, 900));
            // Credits go out in tap order: 100 SPARKS, then 1000 CREDITS.
            Assert.Equal(new[] { "SPARKS 100", "CREDITS 1000" }, backend.Sent("CREDIT_CURRENCY").Select(r => r["currency_type"] + " " + r["amount"]));
        }

        [Fact]
        public void TheTutorialTestPanelShowsTheTutorialAndSkipsItsStep()
        {
            using (TutorialTests.NewDeviceServer())
            {
                Game game = TutorialTests.GuestInTheTutorial();
                string screen = game.Touch.Screen();
                // The panel's labels report the tutorial state and the last tutorial signal it
                // saw.
                Assert.Contains("InProgress \"Tutorial in progress: True\"", screen);
                Assert.Contains("LastSignal \"Salary_Loaded\"", screen);

                game.Run("tap StaticCanvas/TutorialTestPanel/Skip");

                // Skipping the current step moves the tutorial on to the Dailies view.
                Assert.True(game.WaitFor(States.Dailies, 600));
            }
        }

        [Fact]
        public void ADebugBattleFromResourcesPlaysUnderTheBattleViewsDebugControls()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            // Picks "tutorial_battle" in the Battles dropdown before Start, so the battle is
            // loaded from Resources.
            game.Run("choose StaticCanvas/DebugBattle/Battles tutorial_battle", "tap StaticCanvas/DebugBattle/Start");
            Assert.True(game.WaitFor(States.Battle, 600));
            var playback = Resolve<IBattlePlaybackController>();
            // The debug battle starts in autoplay, and pausing must turn it off.
            Assert.True(Engine.RunUntil(() => playback.AutoPlay, 300));

            game.Run("tap Battle/BattleView/pauseButton");
            Assert.False(playback.AutoPlay);
            // At round 0, PreviousRound stays at 0. NextTurn moves to turn 1. NextRound then moves
            // to round 1 and resets the turn to 0.
            game.Run("send Battle/BattleView PreviousRound");
            Assert.Equal(0, playback.CurrentRound);
            game.Run("send Battle/BattleView NextTurn");
            Assert.Equal(1, playback.CurrentTurn);
            game.Run("send Battle/BattleView NextRound");
            Assert.Equal((1, 0), (playback.CurrentRound, playback.CurrentTurn));
            game.Run("tap Battle/BattleView/1xButton");
            // After one tap on 1xButton, the time scale is expected to be 2.
            Assert.Equal(2f, Time.timeScale);

            game.Run("tap Battle/BattleView/Skip");
            Assert.True(game.WaitFor(States.Outcome, 600));
        }

        [Fact]
        public void TheTimeScaleKeysSetTheGameSpeed()
        {
            var game = new Game();
            // The keys are tried while authentication is still blocked, which shows they work
            // before login.
            Assert.True(game.WaitFor(States.Authentication, 30, blocked: true));

            // Each key is followed by one frame so the game reads it. "3" sets 0.3, "x" leaves it
            // unchanged and "0" restores 1.
            game.Run("key 3", "frames 1");
            Assert.Equal(0.3f, Time.timeScale);
            game.Run("key x", "frames 1");
            Assert.Equal(0.3f, Time.timeScale);
            game.Run("key 0", "frames 1");
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
