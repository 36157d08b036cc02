/*
 * Boots the game and checks where launch ends: the authentication view first, the Lounge after
 * signing in with the device, the same account on a second boot over the same data folder, and the
 * out-of-date panel when the server asks for a newer client. The last test installs its own server
 * over edited data and always removes it afterwards.
 */
using System.IO;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace CaldaNex.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void StartOpensTheAuthenticationView()
        {
            var game = new Game();

            // blocked: true lets the check pass while the loading blocker is still up, and 30
            // frames leave room for the first view only.
            Assert.True(game.WaitFor(States.Authentication, 30, blocked: true));
        }

        [Fact]
        public void FirstLaunchSignsInWithTheDeviceAndLoadsIntoTheLounge()
        {
            var game = new Game();

            Assert.True(game.WaitFor(States.Lounge));
            Assert.Contains("MainMenuView", game.Touch.Screen());
        }

        [Fact]
        public void LaterLaunchOnTheSameDataSignsInToTheSameAccount()
        {
            var first = new Game();
            Assert.True(first.WaitFor(States.Lounge));

            var again = new Game(first.Data);

            Assert.True(again.WaitFor(States.Lounge));
            // The local server keeps accounts in accounts.json under the data folder; one entry
            // after two boots shows the second boot reused the account.
            JObject store = JObject.Parse(File.ReadAllText(Path.Combine(first.Data, "GameServer", "accounts.json")));
            Assert.Single(store["Accounts"]);
        }

        [Fact]
        public void OutdatedClientStopsAtTheOutOfDatePanel()
        {
            string data = Path.Combine(Path.GetTempPath(), "caldanex-test-outdated-" + System.Guid.NewGuid().ToString("N"));
            string serverData = Path.Combine(data, "serverdata");
            Directory.CreateDirectory(serverData);
            // The shipped server data is copied so that editing authentication.json touches only
            // this test's copy.
            string shipped = Path.Combine(System.AppContext.BaseDirectory, "GameServer", "data");
            foreach (string f in Directory.GetFiles(shipped)) File.Copy(f, Path.Combine(serverData, Path.GetFileName(f)));
            JObject auth = JObject.Parse(File.ReadAllText(Path.Combine(serverData, "authentication.json")));
            auth["androidVersion"] = "9.9.9.9";
            File.WriteAllText(Path.Combine(serverData, "authentication.json"), auth.ToString());
            // The server over the edited copy becomes the transport before the game boots; the
            // finally block disconnects it and clears the transport so later tests do not reach
            // this server.
            GS.Transport = new GameServer.Server(serverData);
            try
            {
                var game = new Game(data);

                Assert.True(game.WaitFor(States.UpdateClient, blocked: true));
                // A hundred more frames show the client stays on the update view instead of moving
                // on.
                Engine.Frames(100);

                Assert.Equal(States.UpdateClient, game.View.State);
                Assert.Contains("OutOfDate", game.Touch.Screen());
            }
            finally
            {
                GS.Disconnect();
                GS.Transport = null;
            }
        }
    }
}
