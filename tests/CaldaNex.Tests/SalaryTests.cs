/*
 * Tests of the Salary view. Each test makes a Backend first, so it is already the game's transport
 * when Game boots the game; the using statement puts the default back afterwards. SalaryOpen goes
 * from the Lounge to the Salary view through the signal bus and waits until the ranks are drawn.
 * Each test then checks the screen text that Touchscreen reports and the requests the Backend
 * recorded.
 */
using System.Linq;
using CaldaNex.Data.Common;
using CaldaNex.Data.Signals;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    public class SalaryTests
    {
        private const string Rank = "Salary/SalaryView/_contentRanks/SalaryRank(Clone)";

        [Fact]
        public void SalaryShowsTheRanksThenClaimsAndFreezes()
        {
            // The edited reward table adds a tier for ranks 11 to 20, so the screen shows both the
            // player's tier and a tier the player is not in.
            using var backend = new Backend(("GET_SALARY_REWARD_TABLE", SecondTier));
            Game game = SalaryOpen();

            string screen = game.Touch.Screen();
            // The player is at rank 4, which falls in 1-10, so only that range is drawn coloured.
            Assert.Contains("_rankRange \"<color=#00FF00>1-10</color>\"", screen);
            // A tier the player is not in offers no collect.
            Assert.Contains("_rankRange \"11-20\"", screen);
            Assert.DoesNotContain("_collectButton", screen);
            Assert.Contains("Owned(Clone)", screen);
            Assert.Contains("Locked(Clone)", screen);

            game.Run("tap Salary/SalaryView/Collect");
            // Claiming opens a RewardPopup. Two more frames pass before the request and the screen
            // are checked.
            Assert.True(Engine.RunUntil(() => Backend.Find<RewardPopup>() != null, 300));
            Engine.Frames(2);
            // Single makes the test fail if the claim was sent no times or more than once.
            Assert.Equal("arenaLeaderboard", (string)backend.Sent("CLAIM_SALARY").Single()["lbShortCode"]);
            Assert.Contains("_amountText \"100\"", game.Touch.Screen());

            game.Run("tap " + Rank + "/_lockNowButton");
            Engine.Frames(2);
            // Tapping the freeze button opens a popup with four duration items; the first costs 60
            // and lasts 6 hours.
            Assert.Equal(4, Object.FindObjectsOfType<FreezeSalaryItem>().Length);
            Assert.Contains("_priceLabel \"60\"", game.Touch.Screen());
            Assert.Contains("_timeLengthLabel \"6 hours\"", game.Touch.Screen());
            game.Run("tap Salary/SalaryView/SalaryPopup(Clone)/_container/FreezeSalaryTimeItem(Clone)/_button");
            Assert.True(Engine.RunUntil(() => Backend.Find<FreezeSalaryPopup>() == null, 300));

            // The request carries 6, the hours shown on the tapped item.
            Assert.Equal(6, (int)backend.Sent("FREEZE_SALARY").Single()["freezeDuration"]);
        }

        [Fact]
        public void ABalanceChangeKeepsTheFreezeButtonOnThePlayersTier()
        {
            using var backend = new Backend();
            SalaryOpen();

            // An empty balance transaction stands in for any balance change; the freeze button
            // must stay active on the player's rank row afterwards.
            Backend.Main.Resolve<SignalBus>().Fire(new BalanceTransactionSignal(null, null, new GSBalance(), "test"));
            Engine.Frames(2);

            Assert.True(Player.Touchscreen.Find(Rank + "/_lockNowButton").activeInHierarchy);
        }

        [Fact]
        public void AnAttackThatTookThePlayersRankRefreshesTheDetails()
        {
            using var backend = new Backend();
            SalaryOpen();
            // Only requests sent after this count is taken show a refresh.
            int details = backend.Sent("GET_SALARY_DETAILS").Count;

            // When the defender wins, the player keeps rank 4 and 60 frames pass with no new
            // request. When the attacker (rank 9) wins, it takes rank 4 and the details are asked
            // for again.
            backend.Push("PLAYER_ATTACKED", Attack(winner: "defender"));
            Engine.Frames(60);
            Assert.Equal(details, backend.Sent("GET_SALARY_DETAILS").Count);
            backend.Push("PLAYER_ATTACKED", Attack(winner: "attacker"));

            Assert.True(Engine.RunUntil(() => backend.Sent("GET_SALARY_DETAILS").Count > details, 100));
        }

        [Fact]
        public void BelowLevelFiveNoSalaryIsAskedFor()
        {
            // The level is lowered to 3 in both the character data and the player instance.
            using var backend = new Backend(
                ("GET_CHARACTER_DATA", data => data["characterData"]["level"] = 3),
                ("GET_PLAYER_INSTANCES", data => data["playerInstances"][0]["playerLevel"] = 3));
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));

            Backend.Open(States.Salary);
            Assert.True(game.WaitFor(States.Salary, 300));
            // The 100 frames leave time for any salary request to go out before the test checks
            // that none did.
            Engine.Frames(100);

            Assert.Empty(backend.Sent("GET_SALARY_REWARD_TABLE"));
            Assert.Empty(backend.Sent("GET_SALARY_DETAILS"));
            Assert.DoesNotContain("SalaryRank(Clone)", game.Touch.Screen());
        }

        private static Game SalaryOpen()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            Backend.Open(States.Salary);
            Assert.True(game.WaitFor(States.Salary, 300));
            Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("Owned(Clone)") && game.Touch.Screen().Contains("_lockNowButton"), 600));
            // The view asks for the details again once the table is shown.
            Engine.Frames(90);
            return game;
        }

        /// <summary>A second tier, ranks 11 to 20, below the player's (rank 4).</summary>
        private static void SecondTier(JObject data)
        {
            // Cloning the first segment keeps its reward fields, so only the index and rank range
            // differ.
            var segments = (JArray)data["rewards"]["clipSegments"];
            var tier = (JObject)segments[0].DeepClone();
            tier["index"] = 1;
            tier["from"] = 11;
            tier["to"] = 20;
            segments.Add(tier);
        }

        /// <summary>A battle in which a player ranked 9 attacked the player (ranked 4); the winner named.</summary>
        private static JObject Attack(string winner)
        {
            return new JObject
            {
                { "winningPlayerID", winner },
                { "attacker", new JObject { { "playerID", "attacker" }, { "rankBefore", 9 } } },
                { "defender", new JObject { { "playerID", "defender" }, { "rankBefore", 4 } } }
            };
        }
    }
}
