/*
 * Drives the Character view against an AccountServer and checks the server's stored accounts
 * afterwards. The tests create a character on a chosen server, switch to it and delete the old
 * one. They also cover the checks that stop creation before any request is sent, and the two ways
 * the player state is resynced when the instance reset comes due. Each test launches a Game on the
 * server's folder and waits for the Lounge before doing anything else.
 */
using System.Linq;
using CaldaNex.Interfaces;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>Servers and characters in the Character view, the instance reset.</summary>
    public class CharacterTests
    {
        /// <summary>
        /// Taps the header's player info, then waits until at least one character card is on
        /// screen, so callers can tap cards straight away.
        /// </summary>
        private static Game OpenCharacterView(AccountServer server)
        {
            var game = new Game(server.Folder);
            Assert.True(game.WaitFor(States.Lounge));
            game.Run("tap StaticCanvas/Header/PlayerInfo");
            Assert.True(game.WaitFor(States.Character));
            Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("CharacterCard(Clone)"), 300));
            return game;
        }

        private static string[] Characters(AccountServer server)
        {
            // Returns the property names of the first account's Characters object, in the order
            // the server stored them, such as "instance_1".
            return ((JObject)server.Accounts[0]["Characters"]).Properties().Select(p => p.Name).ToArray();
        }

        [Fact]
        public void CharacterIsCreatedOnTheChosenServerThenSwitchedToAndDeleted()
        {
            using (var server = new AccountServer())
            {
                Game game = OpenCharacterView(server);
                Assert.Contains("_serverName \"Borealis\"", game.Touch.Screen());
                // Closes the switch popup, picks the second server card, names the character and
                // submits it. The test then expects the game to reload account data before it
                // returns to the Lounge.
                game.Run("tap Character/CharacterView/SwitchPopup/Close", "tap Character/CharacterView/Servers/ServerCard(Clone)[1]",
                    "type Character/CharacterView/CharacterName Orion", "tap Character/CharacterView/Create");
                Assert.True(game.WaitFor(States.AccountLoadData, blocked: true));
                Assert.True(game.WaitFor(States.Lounge));
                // Creating on the second server adds "instance_2" next to the existing
                // "instance_1".
                Assert.Equal(new[] { "instance_1", "instance_2" }, Characters(server));

                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("_name \"Orion\""), 300));
                // The second card in the switch popup is the new character. The notice popup's
                // right button confirms the switch, which again goes through AccountLoadData.
                game.Run("tap Character/CharacterView/SwitchPopup/Characters/CharacterCard(Clone)[1]",
                    "tap StaticCanvas/Popups/NoticePopup(Clone)/_rightButton/Button");
                Assert.True(game.WaitFor(States.AccountLoadData, blocked: true));
                Assert.True(game.WaitFor(States.Lounge));
                Assert.Equal("instance_2", (string)server.Accounts[0]["ActiveInstance"]);
                Assert.True(Engine.RunUntil(() => AccountServer.Resolve<ICharacterController>().Name == "Orion", 100));

                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("_name \"Orion\""), 300));
                // Opens the delete list and deletes its first card, which is no longer the active
                // character.
                game.Run("tap Character/CharacterView/Delete", "tap Character/CharacterView/DeleteList/Characters/CharacterCard(Clone)[0]",
                    "tap Character/CharacterView/DeletePopup/Confirm");

                // The test waits for the success text before checking the server, because deletion
                // is asynchronous.
                Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("\"Character deleted.\""), 300));
                Assert.Equal(new[] { "instance_2" }, Characters(server));
            }
        }

        [Fact]
        public void CharacterIsNotCreatedWithoutAServerOrWithAShortName()
        {
            using (var server = new AccountServer())
            {
                Game game = OpenCharacterView(server);
                // With the switch popup closed and no server card tapped, Create must only show a
                // prompt.
                game.Run("tap Character/CharacterView/SwitchPopup/Close", "type Character/CharacterView/CharacterName Orion",
                    "tap Character/CharacterView/Create");
                Assert.Contains("\"Pick a server for the new character.\"", game.Touch.Screen());
                // A two-letter name ("Or") must also be refused, even with a server picked.
                game.Run("tap Character/CharacterView/Servers/ServerCard(Clone)[1]", "type Character/CharacterView/CharacterName Or",
                    "tap Character/CharacterView/Create");
                // Gives any stray request 60 frames to go out before the count is checked.
                Engine.Frames(60);

                Assert.Equal(0, server.Count("CREATE_CHARACTER"));
            }
        }

        [Fact]
        public void InstanceResetPushSyncsThePlayerStateAndRefreshesFromItsAnswer()
        {
            // The edited SYNC_PLAYER_STATE answer carries a 43200-second reset and Grids at
            // version 2. It also turns the "source" feature off, so refreshing from this answer is
            // visible in three places.
            using (var server = new AccountServer(data => AccountServer.Edit(data, "SYNC_PLAYER_STATE", answer =>
            {
                answer["secsToInstanceReset"] = 43200;
                answer["metaList"]["Grids"] = 2;
                answer["featureSettings"]["source"]["isActive"] = false;
            })))
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));
                // Records the SYNC_METAS baseline, because the launch has already synced once. The
                // push is then detected by a count above this baseline.
                int metaSyncs = server.Count("SYNC_METAS");
                Assert.True(AccountServer.Resolve<IFeatureController>().FeatureActive("source"));

                server.Server.Push("instanceResetTime", null);

                Assert.True(Engine.RunUntil(() => server.Count("SYNC_METAS") > metaSyncs, 300));
                Assert.Equal(1, server.Count("SYNC_PLAYER_STATE"));
                // The range allows up to 200 seconds of countdown between the answer arriving and
                // this read.
                Assert.InRange(AccountServer.Resolve<ICharacterController>().SecondsToInstanceReset, 43000, 43200);
                Assert.False(AccountServer.Resolve<IFeatureController>().FeatureActive("source"));
            }
        }

        [Fact]
        public void CharacterDataWithTheResetAlreadyPassedSyncsThePlayerState()
        {
            // A negative secsToInstanceReset means the reset has already passed when character
            // data loads.
            using (var server = new AccountServer(data => AccountServer.Edit(data, "GET_CHARACTER_DATA", c => c["secsToInstanceReset"] = -5)))
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));

                Assert.True(Engine.RunUntil(() => server.Count("SYNC_PLAYER_STATE") == 1, 300));
                // The sync answer replaces the negative countdown with a positive one.
                Assert.True(Engine.RunUntil(() => AccountServer.Resolve<ICharacterController>().SecondsToInstanceReset > 0, 100));
            }
        }
    }
}
