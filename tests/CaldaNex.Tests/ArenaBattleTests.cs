/*
 * Drives the Arena flows from a new player: the opponent list, challenges and reservations,
 * battles, the top 25, and replays from the battle log. InArena boots the game and opens the
 * Arena. Challenge goes on to the formation, and Replay starts the log's first battle at four
 * times speed. Some tests record requests through a RecordedServer or edit its answers; Sent
 * filters those to the events sent after a given count. Others subscribe to the SignalBus of the
 * "Main" context to note views, attacks, hits, dodges and kills. Then they compare those lists
 * with the recorded battle.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Data.Battle.Signals;
using CaldaNex.Data.Signals;
using CaldaNex.Signals;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The arena, top 25, battle log and battle, from the Arena the player
    /// reaches after signing in; the battle is the game server's recorded one (GET_BATTLE).
    /// </summary>
    public class ArenaBattleTests
    {
        private const string Entry = "Arena/BattleSummaryPopup/_holder/BattleSummaryEntry(Clone)";
        private const string Notice = "StaticCanvas/Popups/NoticePopup(Clone)";

        private static SignalBus Signals
        {
            // Looked up again on every use. First throws when no SceneContext lists "Main" among
            // its contract names.
            get { return Object.FindObjectsOfType<SceneContext>().First(c => c.ContractNames.Contains("Main")).Container.Resolve<SignalBus>(); }
        }

        private static string Text(string path)
        {
            // GameObject.Find gives null for a missing path, and the GetComponent call then
            // throws. Reading a label therefore also asserts that the object exists.
            return GameObject.Find(path).GetComponent<TMP_Text>().text;
        }

        /// <summary>A new player in the Arena (the Lounge's tile), its opponents loaded.</summary>
        private static Game InArena()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            game.Run("tap Lounge/MainMenuView/Tiles/Viewport/Content/Row(Clone)[0]/Arena(Clone)");
            Assert.True(game.WaitFor(States.Arena));
            // The Arena state comes before its opponents finish loading, so the test waits for
            // IsLoadingCompleted as well.
            Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 300));
            return game;
        }

        /// <summary>Challenges the opponent the Arena selects (the one ranked above the player), into the formation.</summary>
        private static void Challenge(Game game)
        {
            game.Run("tap Arena/ArenaView/BattleButton");
            Assert.True(game.WaitFor(States.Formation));
            Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 300));
            // The opponent's guards take their tiles a frame or two after they load.
            Engine.Frames(5);
        }

        /// <summary>The events sent since the given count of requests, but the reads.</summary>
        private static List<string> Sent(RecordedServer server, int since)
        {
            // For example, with since taken just before Challenge and requests REQUEST_BATTLE,
            // GET_OPPONENT_BATTLE_SQUAD, SAVE_BATTLE_SQUAD, this returns REQUEST_BATTLE,
            // SAVE_BATTLE_SQUAD. Requests without an eventKey are dropped as well.
            return server.Requests.Skip(since).Select(r => (string)r["eventKey"]).Where(k => k != null && !k.StartsWith("GET_")).ToList();
        }

        /// <summary>Replays the battle of the log's first entry, at four times the speed, until its playback starts.</summary>
        private static void Replay(Game game)
        {
            game.Run("tap Arena/ArenaView/BattleLog", "tap " + Entry + "/Replay");
            Assert.True(game.WaitFor(States.Battle));
            // The two taps together bring playback to the speed that 940 checks (a timeScale of
            // 4).
            game.Run("tap Battle/BattleView/1xButton", "tap Battle/BattleView/2xButton");
        }

        [Fact]
        public void ArenaChallengeReservesTheOpponentAndShowsItsSquadInTheFormation()
        {
            using (var server = new RecordedServer())
            {
                var game = InArena();
                Assert.Equal("Vega", Text("Arena/ArenaView/_positionsContainer/ArenaCard(Clone)/_name"));
                // The player's own row offers no battle; the opponent's row, picked again, does.
                game.Run("tap Arena/ArenaView/_positionsContainer/ArenaCard(Clone)[1]");
                Assert.DoesNotContain("BattleButton", game.Touch.Screen());
                game.Run("tap Arena/ArenaView/_positionsContainer/ArenaCard(Clone)[0]");

                Challenge(game);

                // Single throws unless exactly one reservation was requested, and it must name
                // opponent_1.
                Assert.Equal("opponent_1", (string)server.Sent("REQUEST_BATTLE").Single()["OPP_PLAYER_ID"]);
                Assert.Single(server.Sent("GET_OPPONENT_BATTLE_SQUAD"));
                Assert.NotNull(GameObject.Find("_root/FormationGrid/Defender/Tile_1_1/guard_2(Clone)"));
                // The opponent's squad is placed on the defender side: guard_2 on tile 1_1 and
                // guard_8 on tile 2_1.
                Assert.NotNull(GameObject.Find("_root/FormationGrid/Defender/Tile_2_1/guard_8(Clone)"));
                Assert.Contains("BattleButton", game.Touch.Screen());
            }
        }

        [Fact]
        public void LeavingTheFormationRetreatsAndCancelsTheReservation()
        {
            using (var server = new RecordedServer())
            {
                var game = InArena();
                Challenge(game);

                game.Run("tap StaticCanvas/Header/Back", "frames 2");
                Assert.Equal("Retreat from this battle?", Text(Notice + "/_mainTextLabel"));
                game.Run("tap " + Notice + "/_leftButton/Button");

                Assert.True(game.WaitFor(States.Arena));
                Assert.True(Engine.RunUntil(() => server.Sent("CANCEL_BATTLE_RESERVATION").Count == 1, 100));
            }
        }

        [Fact]
        public void ExpiredReservationShowsItsNoticeAndReturnsToTheArena()
        {
            // The reservation lasts only 2 seconds, so it runs out while the test waits in the
            // formation.
            using (var server = new RecordedServer(("REQUEST_BATTLE", d => d["reservationSeconds"] = 2)))
            {
                var game = InArena();
                int since = server.Requests.Count;
                Challenge(game);

                Assert.True(Engine.RunUntil(() => GameObject.Find(Notice) != null, 1500));
                Assert.Equal("Your battle reservation has expired.", Text(Notice + "/_mainTextLabel"));
                game.Run("tap " + Notice + "/_centerButton/Button");

                Assert.True(game.WaitFor(States.Arena));
                Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 300));
                // Only REQUEST_BATTLE since the count: an expired reservation sends no
                // cancellation, unlike the retreat at 819.
                Assert.Equal(new[] { "REQUEST_BATTLE" }, Sent(server, since));
            }
        }

        [Fact]
        public void BattleFromTheFormationPlaysToTheOutcomeAndItsRewards()
        {
            using (var server = new RecordedServer())
            {
                var game = InArena();
                int since = server.Requests.Count;
                Challenge(game);

                game.Run("tap Formation/FormationView/BattleButton");
                Assert.True(game.WaitFor(States.BattleLoadingData, blocked: true));
                Assert.True(game.WaitFor(States.Battle));
                game.Run("tap Battle/BattleView/1xButton", "tap Battle/BattleView/2xButton");
                // A longer bound, 1200, because the whole battle plays out before the Outcome
                // view.
                Assert.True(game.WaitFor(States.Outcome, 1200));
                Assert.Equal("Victory", Text("Outcome/OutcomeView/_resultLabel"));
                game.Run("tap Outcome/OutcomeView/Collect", "frames 2");

                // The reservation comes first, then the squad is saved and the start is confirmed,
                // in that order.
                Assert.Equal(new[] { "REQUEST_BATTLE", "SAVE_BATTLE_SQUAD", "CONFIRM_BATTLE_START" }, Sent(server, since));
                Assert.Equal("150", Text("StaticCanvas/Popups/RewardPopup(Clone)/_middleRow/RewardEntry(Clone)/_amountText"));
                Assert.Equal(24, PlayerPrefs.GetInt("dropTableUsesLeft"));
                game.Run("tap Outcome/OutcomeView/Lounge");
                Assert.True(game.WaitFor(States.Lounge));
            }
        }

        /// <summary>An item just equipped has a client-only id, so the squad goes to the server as a template first.</summary>
        [Fact]
        public void SquadWithAnItemJustEquippedIsSubmittedBeforeTheBattle()
        {
            using (var server = new RecordedServer())
            {
                var game = InArena();
                Challenge(game);
                // Taken after Challenge, so REQUEST_BATTLE is left out and the submitted template
                // must be the first event.
                int since = server.Requests.Count;
                DiContainer main = Object.FindObjectsOfType<SceneContext>().First(c => c.ContractNames.Contains("Main")).Container;
                var unit = main.Resolve<CaldaNex.Interfaces.ISquadController>().CurrentSquad.Units[0];
                var weapon = unit[ItemCategory.Weapon].Value;
                // Equips the unit's own current weapon again through the controller.
                main.Resolve<CaldaNex.Interfaces.IEquipmentController>().EquipItemOnUnit(ref weapon, unit);

                game.Run("tap Formation/FormationView/BattleButton");

                Assert.True(game.WaitFor(States.Battle));
                Assert.Equal(new[] { "SUBMIT_TEMPLATE_SQUAD", "SAVE_BATTLE_SQUAD", "CONFIRM_BATTLE_START" }, Sent(server, since));
            }
        }

        /// <summary>The simulation the formation's debug button starts (the view removes that button when it opens).</summary>
        [Fact]
        public void QuickBattleGoesStraightToTheOutcome()
        {
            var game = InArena();
            Challenge(game);
            var views = new List<States>();
            // Subscribed before QuickBattle, so every view change after it is noted with the state
            // current at that moment.
            Signals.Subscribe<ViewChangedSignal>(s => views.Add(game.View.State));

            Object.FindObjectsOfType<SceneContext>().First(c => c.ContractNames.Contains("Main")).Container.Resolve<CaldaNex.Interfaces.IBattleController>().QuickBattle();

            Assert.True(game.WaitFor(States.Outcome));
            Assert.Equal("Victory", Text("Outcome/OutcomeView/_resultLabel"));
            // Battle never among the noted states means the simulation skipped the battle view.
            Assert.DoesNotContain(States.Battle, views);
        }

        [Fact]
        public void Top25ListsTheLeadersByRank()
        {
            var game = InArena();

            game.Run("send Arena/ArenaView/Parallax OnMouseUpAsButton");

            Assert.True(game.WaitFor(States.Top25));
            Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 300));
            string[] ranks = GameObject.Find("Top25/Top25View/_list").GetComponentsInChildren<TMP_Text>()
                .Where(t => t.name == "_rank").Select(t => t.text).ToArray();
            // Four leaders, listed by rank from 1 upward.
            Assert.Equal(new[] { "1", "2", "3", "4" }, ranks);
            Assert.Equal("Orion", Text("Top25/Top25View/_list/ArenaCard(Clone)/_name"));
        }

        [Fact]
        public void EmptyLeaderboardsStillFinishLoading()
        {
            // A using declaration, so the edited backend lasts until the test returns. Both the
            // opponent list and the top list come back empty.
            using var backend = new Backend(("GET_OPPONENTS", d => d["data"] = new JArray()), ("GET_TOPX", d => d["data"] = new JArray()));
            var game = InArena();

            game.Run("send Arena/ArenaView/Parallax OnMouseUpAsButton");

            Assert.True(game.WaitFor(States.Top25));
            Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 300));
            // No card at all, yet loading still completed at 928.
            Assert.Null(GameObject.Find("Top25/Top25View/_list/ArenaCard(Clone)"));
        }

        [Fact]
        public void BattleLogReplaysTheRecordedBattleToItsOutcome()
        {
            var game = InArena();

            game.Run("tap Arena/ArenaView/BattleLog");
            Assert.Equal("Vega", Text(Entry + "/_defenderName"));
            Replay(game);
            Assert.Equal(4f, Time.timeScale);
            Assert.Equal("Vega", Text("Battle/BattleView/_enemyNameLabel"));

            Assert.True(game.WaitFor(States.Outcome, 1200));
            Assert.Equal("Victory", Text("Outcome/OutcomeView/_resultLabel"));
            game.Run("tap Outcome/OutcomeView/Arena");
            Assert.True(game.WaitFor(States.Arena));
        }

        /// <summary>
        /// The recorded battle: attacker units at tiles 4 and 5 (1000 and 900 health) against
        /// defenders at 4 and 5 (800 and 700); three rounds, two evaded shots, defender 4 destroyed.
        /// </summary>
        [Fact]
        public void PlaybackTakesTheTurnsInOrderAndHitsTheTargetedUnit()
        {
            var game = InArena();
            var attacks = new List<string>();
            var hits = new List<string>();
            var dodges = new List<string>();
            var destroyed = new List<string>();
            // Labels a unit by its team and tile, for example "Player 4".
            string Unit(GuardObject g) => g.Team + " " + g.LocationInt;
            Signals.Subscribe<GuardAttackStartedSignal>(s => attacks.Add(Unit(s.SourceGuardObject) + " > " + Unit(s.TargetGuardObjects[0])));
            Signals.Subscribe<BattleInterfaceData>(s =>
            {
                // Interface updates with no guard are skipped; each guard update notes that
                // guard's health after the hit.
                if (s.Guard != null) hits.Add(Unit(s.Guard) + ": " + s.Guard.Health);
            });
            Signals.Subscribe<GuardDodgedSignal>(s => dodges.Add(Unit(s.GuardObject)));
            Signals.Subscribe<GuardDestroyedSignal>(s => destroyed.Add(Unit(s.GuardObject)));

            Replay(game);
            Assert.True(game.WaitFor(States.Outcome, 1200));

            // Eight attacks over three rounds, in turn order; each entry names the attacker and
            // its first target.
            Assert.Equal(new[]
            {
                "Player 4 > Enemy 4", "Player 5 > Enemy 5", "Enemy 5 > Player 5",
                "Player 4 > Enemy 4", "Player 5 > Enemy 5", "Enemy 5 > Player 4",
                "Player 4 > Enemy 5", "Enemy 5 > Player 5"
            }, attacks);
            // Traced from the start values: Enemy 4 goes 800, 400, 0 and is destroyed; Enemy 5
            // goes 700, 400, 150, 50; Player 5 goes 900, 700, 600; Player 4 goes 1000 to 850.
            Assert.Equal(new[]
            {
                "Enemy 4: 400", "Enemy 5: 400", "Player 5: 700",
                "Enemy 4: 0", "Enemy 5: 150", "Player 4: 850",
                "Enemy 5: 50", "Player 5: 600"
            }, hits);
            // Distinct drops repeated entries, so this checks which units dodged and the order of
            // their first dodges.
            Assert.Equal(new[] { "Player 4", "Enemy 5" }, dodges.Distinct());
            Assert.Equal(new[] { "Enemy 4" }, destroyed);
            Assert.Equal("Victory", Text("Outcome/OutcomeView/_resultLabel"));
        }

        [Fact]
        public void BattleViewPausesResumesAndSkipsToTheOutcome()
        {
            var game = InArena();
            int attacks = 0;
            Signals.Subscribe<GuardAttackStartedSignal>(s => attacks++);
            Replay(game);
            // Waits for the first attack, so pausing happens while playback is under way.
            Assert.True(Engine.RunUntil(() => attacks == 1, 300));

            game.Run("tap Battle/BattleView/pauseButton");
            Engine.Frames(200);
            // Paused playback stops time, and 200 frames bring no second attack.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, attacks);

            game.Run("tap Battle/BattleView/playButton");
            // Play resumes at a timeScale of 1, not at the four times speed Replay set.
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Engine.RunUntil(() => attacks == 2, 300));

            game.Run("tap Battle/BattleView/Skip");
            Assert.True(game.WaitFor(States.Outcome, 60));
            // Skipping jumps to the Outcome without playing the remaining attacks, so the count
            // stays at 2.
            Assert.Equal(2, attacks);
        }
    }
}
