/*
 * Checks that the game's signals reach the analytics and log controllers, as prefixes of lines in
 * Unity's log. It also checks that LogConfig drops messages below its level. Each test boots a
 * Game and hooks Record into Application.logMessageReceivedThreaded afterwards. The test then acts
 * through the views or a resolved controller and waits until an expected line has been logged. The
 * first test edits the recorded server's data so the game stops at Login and a source opening
 * reports known balances. xUnit makes a new instance for each test and disposes it afterwards, so
 * every test starts with an empty log and its handler is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Interfaces;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The analytics and log controllers fed by the game's signals, and LogConfig filtering
    /// the log.
    /// </summary>
    public class AnalyticsTests : IDisposable
    {
        /// <summary>
        /// Filled from Unity's threaded log callback, which can be raised off the main thread, so
        /// every access takes a lock.
        /// </summary>
        private readonly List<string> _log = new List<string>();

        /// <summary>The game booted, then its log listened to (a new run drops earlier listeners).</summary>
        private Game Boot()
        {
            var game = new Game();
            // Hooked only after the Game is made, because starting a run drops listeners added
            // earlier.
            Application.logMessageReceivedThreaded += Record;
            return game;
        }

        public void Dispose()
        {
            Application.logMessageReceivedThreaded -= Record;
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            lock (_log) _log.Add(condition);
        }

        private bool Logged(string start)
        {
            // An ordinal prefix match, so a test can give the start of a line and leave out fields
            // that vary at its end.
            lock (_log) return _log.Any(l => l.StartsWith(start, StringComparison.Ordinal));
        }

        private static T Resolve<T>()
        {
            // Same lookup as AccountServer.Resolve: the container of the first SceneContext among
            // the "Static" scene's root objects.
            return SceneManager.GetSceneByName("Static").GetRootGameObjects()
                .Select(g => g.GetComponent<SceneContext>()).First(c => c != null).Container.Resolve<T>();
        }

        private static JObject Balance(long credits, long sparks)
        {
            return new JObject { { "credits", credits }, { "sparks", sparks } };
        }

        [Fact]
        public void ViewsClicksServerErrorsBalancesAndSourcesReachTheAnalyticsAndTheLog()
        {
            using (new RecordedServer(
                ("authentication", a => a["playerFlags"]["accountCreated"] = false),
                ("OPEN_SOURCE", o =>
                {
                    o["balanceBefore"] = Balance(1000, 100);
                    o["balanceAfter"] = Balance(1000, 80);
                    o["dBalance"] = Balance(0, -20);
                })))
            {
                var game = Boot();
                Assert.True(game.WaitFor(States.Login));
                var login = (LoginView)game.View;
                // Signs in through the view's own properties, with an account the server does not
                // know. The GSError line at 670 comes from that refusal.
                login.Username = "nobody@example.com";
                login.Password = "wrong";
                login.Login();
                Assert.True(Engine.RunUntil(() => Logged("Firebase: GSError {Code=DETAILS, Message=UNRECOGNISED}"), 300));

                game.Run("tap Login/LoginView/CreatePanel/CreateAccount");
                Assert.True(game.WaitFor(States.Lounge));
                Assert.True(Logged("Analytics: ViewChanged {FromView=AccountLoadData, ToView=Lounge"));
                Assert.True(Logged("Firebase: ViewChanged {FromView=AccountLoadData, ToView=Lounge"));

                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("Welcome, pilot."), 300));
                game.Run("tap StaticCanvas/DialoguePopup");
                Assert.True(Logged("Analytics: ButtonClick {View=None, Id=DialogueNext"));
                Assert.True(Logged("CustomLog: ButtonClick in view:None, id:DialogueNext"));

                // The callback ignores errors; the test only waits for the logged SourceOpened
                // line.
                Resolve<ISourceController>().OpenSource(1, Currencies.Sparks, error => { });
                Assert.True(Engine.RunUntil(() => Logged("Analytics: SourceOpened {Items=7_1_7, "), 300));
                Assert.True(Logged("Analytics: BalanceChanged {Reason=T, Soft=1000, Premium=80, DeltaSoft=0, DeltaPremium=-20"));
            }
        }

        [Fact]
        public void LogConfigPassesOnlyTheLevelsAtOrAboveItsOwn()
        {
            var game = Boot();
            Engine.Frames(2);
            LogConfig config = SceneManager.DontDestroyOnLoadScene.GetRootGameObjects()
                .Select(g => g.GetComponent<LogConfig>()).First(c => c != null);
            // WARNING lets the warning and error lines through and drops the plain line.
            config.logLevelInDevelop = LogLevel.WARNING;
            try
            {
                Debug.Log("plain line");
                Debug.LogWarning("warning line");
                Debug.LogError("error line");
            }
            finally
            {
                // Resetting the level in finally puts it back even if logging throws. Once it is
                // back to ALL, "plain line again" passes.
                config.logLevelInDevelop = LogLevel.ALL;
            }
            Debug.Log("plain line again");

            // The check is on whole lines, so the later "plain line again" does not match "plain
            // line".
            Assert.DoesNotContain("plain line", _log);
            Assert.Contains("warning line", _log);
            Assert.Contains("error line", _log);
            Assert.Contains("plain line again", _log);
        }
    }
}
