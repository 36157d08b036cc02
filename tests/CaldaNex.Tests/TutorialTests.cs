/*
 * Drives a new guest account through the tutorial. The recorded server reports that no account
 * exists yet, so the login screen offers account creation. One test taps the dialogue through
 * Lounge, Dailies and back to the Lounge, then into a battle. Another skips the tutorial by
 * confirming a notice popup. Both check the end state: the name popup is shown, keychain.json no
 * longer holds tutorial_in_progress, and exactly one OPEN_SOURCE request was sent. The last test
 * checks that the tutorial holds the player on its view, saves its step, and resumes that step
 * when the game is relaunched from the same data folder.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The tutorial a new guest account gets, step by step through its views, and skipped.
    /// </summary>
    public class TutorialTests
    {
        private const string Dialogue = "StaticCanvas/DialoguePopup";

        /// <summary>A server where a new device has no game account yet, so the player creates a guest account.</summary>
        internal static RecordedServer NewDeviceServer()
        {
            // The lambda edits the recorded authentication reply, setting
            // playerFlags.accountCreated to false.
            return new RecordedServer(("authentication", a => a["playerFlags"]["accountCreated"] = false));
        }

        internal static Game GuestInTheTutorial()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Login));
            game.Run("tap Login/LoginView/CreatePanel/CreateAccount");
            Assert.True(game.WaitFor(States.Lounge));
            // GuestInTheTutorial returns only once the first dialogue line is on screen, so
            // callers can start tapping the dialogue straight away.
            Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("Welcome, pilot."), 300));
            return game;
        }

        [Fact]
        public void ANewGuestIsWalkedThroughItsViewsAndTheTutorialBattle()
        {
            using (var server = NewDeviceServer())
            {
                Game game = GuestInTheTutorial();
                // The Battle button shows at the battle step only.
                Assert.Throws<System.ArgumentException>(() => Player.Touchscreen.Find(Dialogue + "/Battle"));

                game.Run("tap " + Dialogue);
                Assert.Contains("The Lounge leads to everything", game.Touch.Screen());
                game.Run("tap " + Dialogue);
                Assert.True(game.WaitFor(States.Dailies, 600));
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("Daily tasks bring rewards"), 300));

                game.Run("tap " + Dialogue);
                Assert.True(game.WaitFor(States.Lounge, 600));
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("Time for your first battle!"), 300));

                game.Run("tap " + Dialogue + "/Battle");
                Assert.True(game.WaitFor(States.Battle, 600));
                // The tutorial battle gets a long limit of 3000 frames to reach the Outcome state.
                Assert.True(game.WaitFor(States.Outcome, 3000));

                Assert.Contains("SetNamePopup(Clone)", game.Touch.Screen());
                Assert.DoesNotContain("tutorial_in_progress", File.ReadAllText(Path.Combine(game.Data, "keychain.json")));
                // The single OPEN_SOURCE request is the tutorial source, opened once the tutorial
                // has ended.
                Assert.True(Engine.RunUntil(() => server.Sent("OPEN_SOURCE").Count == 1, 300));
            }
        }

        [Fact]
        public void SkippingEndsTheTutorialAndAsksANamelessPlayerForAName()
        {
            using (var server = NewDeviceServer())
            {
                Game game = GuestInTheTutorial();

                game.Run("frames 15", "tap " + Dialogue + "/Skip", "frames 2");
                Assert.Contains("Skip the tutorial?", game.Touch.Screen());
                // The notice's right button confirms the skip.
                game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_rightButton/Button", "frames 10");

                string screen = game.Touch.Screen();
                Assert.DoesNotContain("DialoguePopup", screen);
                Assert.Contains("SetNamePopup(Clone)", screen);
                Assert.DoesNotContain("tutorial_in_progress", File.ReadAllText(Path.Combine(game.Data, "keychain.json")));
                Assert.True(Engine.RunUntil(() => server.Sent("OPEN_SOURCE").Count == 1, 300));
                // Once the tutorial has been skipped, the header's Settings button leads away from
                // the Lounge again.
                game.Run("tap StaticCanvas/Header/Settings");
                Assert.True(game.WaitFor(States.Settings, 300));
            }
        }

        [Fact]
        public void TheTutorialHoldsItsViewAndResumesAtTheSavedStepOnTheNextLaunch()
        {
            using (NewDeviceServer())
            {
                Game game = GuestInTheTutorial();

                // While the tutorial runs, the same Settings tap leaves the view on the Lounge.
                game.Run("tap StaticCanvas/Header/Settings", "frames 30");
                Assert.Equal(States.Lounge, game.View.State);

                game.Run("tap " + Dialogue, "tap " + Dialogue);
                Assert.True(game.WaitFor(States.Dailies, 600));
                JObject keychain = JObject.Parse(File.ReadAllText(Path.Combine(game.Data, "keychain.json")));
                // The saved step name "Dailies" is what the next launch resumes from.
                Assert.Contains("\"Dailies\"", keychain.ToString());

                // A new Game built on the same data folder stands for the next launch, and it
                // reopens at the Dailies step.
                var again = new Game(game.Data);
                Assert.True(again.WaitFor(States.Dailies));
                Assert.True(Engine.RunUntil(() => again.Touch.Screen().Contains("Daily tasks bring rewards"), 300));
            }
        }
    }
}
