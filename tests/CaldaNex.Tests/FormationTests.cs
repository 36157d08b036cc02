/*
 * Drives the Formation view through Game's touch commands and checks guard positions, labels and
 * popups. Each view test boots a fresh game, opens the Formation tile from the Lounge, waits for
 * loading, then drags guards between the attacker grid's tiles. Stands compares a guard's position
 * with a tile's, and Shows turns a failed lookup into false. The last test skips the view and
 * calls the item controller from the Static scene's Zenject container.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Common;
using CaldaNex.Interfaces;
using Player;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The Formation view: two units on the board, moved by dragging their guards, the
    /// squad saved and kept, and the moves the board refuses.
    /// </summary>
    public class FormationTests
    {
        /// <summary>
        /// Path prefix of the attacker grid's tiles; Stands and the drag commands append a tile
        /// name such as Tile_1_1 to it.
        /// </summary>
        private const string Board = "_root/FormationGrid/Attacker/";

        [Fact]
        public void DraggedUnitIsSavedAndKeptByTheServer()
        {
            var game = OpenFormation();
            // With both units on the board the speed reads 42.0; SpeedSumsTheUnitsOnTheBoard
            // expects 18.0 once one is removed.
            Assert.Equal("42.0", Label("Formation/FormationView/AttackerSpeed"));
            Assert.True(Stands("guard_2(Clone)", "Tile_1_1"));

            // The save button vanishing within 300 frames is what the next line takes as the save
            // having gone through.
            game.Run("drag " + Board + "Tile_1_1 " + Board + "Tile_1_2", "frames 2", "tap Formation/FormationView/SaveButton");
            Assert.True(Engine.RunUntil(() => !Shows("Formation/FormationView/SaveButton"), 300));

            Assert.True(Stands("guard_2(Clone)", "Tile_1_2"));
            // A second Game on the same data folder boots from scratch, so the position checked
            // below must come from the stored squad and not from the first session's scene.
            var again = new Game(game.Data);
            Assert.True(again.WaitFor(States.Lounge, 3000));
            again.Run("tap " + Tile(0, "Formation"));
            Assert.True(again.WaitFor(States.Formation));
            Assert.True(Engine.RunUntil(() => again.View.IsLoadingCompleted, 900));
            Assert.True(Stands("guard_2(Clone)", "Tile_1_2"));
        }

        [Fact]
        public void BoardRefusesATileOutsideThePilotsRowsAndLeavingAsksToSave()
        {
            var game = OpenFormation();

            // Row 2 is outside this pilot's rows, so the guard stays on Tile_0_0, a toaster names
            // the pilot, and no save button appears because nothing changed.
            game.Run("drag " + Board + "Tile_0_0 " + Board + "Tile_2_0", "frames 1");
            Assert.True(Stands("guard_11(Clone)", "Tile_0_0"));
            Assert.Equal("Pilot Kestrel cannot stand on that tile.", Label("StaticCanvas/Popups/Toaster(Clone)/_messageBox"));
            Assert.DoesNotContain("SaveButton", game.Touch.Screen());

            // A legal move leaves unsaved changes, so Back raises the notice instead of leaving;
            // its right button still leads to the Lounge.
            game.Run("drag " + Board + "Tile_1_1 " + Board + "Tile_2_1", "tap StaticCanvas/Header/Back", "frames 2");
            Assert.Equal("Your squad has unsaved changes. Save them?", Label("StaticCanvas/Popups/NoticePopup(Clone)/_mainTextLabel"));
            game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_rightButton/Button");
            Assert.True(game.WaitFor(States.Lounge));
        }

        [Fact]
        public void DraggingTheBoardAcrossWithoutAnOpponentThrowsNothing()
        {
            var game = OpenFormation();
            var exceptions = new List<string>();
            // Only messages logged as exceptions are collected; the handler is detached before
            // asserting so it cannot outlive the test.
            Application.LogCallback record = (message, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            Application.logMessageReceived += record;

            game.Run("drag " + Board + "Tile_2_2 " + Board + "Tile_2_0", "frames 5");

            Application.logMessageReceived -= record;
            Assert.Empty(exceptions);
        }

        [Fact]
        public void SpeedSumsTheUnitsOnTheBoard()
        {
            var game = OpenFormation();

            // Dropping the guard on the ground instead of a tile takes it off the board, and the
            // speed falls from 42.0 to 18.0.
            game.Run("drag " + Board + "Tile_0_0 _root/FormationGrid/Ground", "frames 2");

            Assert.DoesNotContain("guard_11(Clone)", game.Touch.Screen());
            Assert.Equal("18.0", Label("Formation/FormationView/AttackerSpeed"));
        }

        [Fact]
        public void DefensiveSquadIsSavedForTheArena()
        {
            var game = OpenFormation();

            game.Run("tap Formation/FormationView/DefButton");

            Assert.True(Engine.RunUntil(() => Shows("StaticCanvas/Popups/Toaster(Clone)"), 300));
            Assert.Equal("Squad 1 now defends you in the arena.", Label("StaticCanvas/Popups/Toaster(Clone)/_messageBox"));
        }

        [Fact]
        public void PilotsGridRestrictionsDecideTheirValidTiles()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge, 3000));
            Dictionary<string, TileInfo[]> positions = null;

            // The positions are read right after the call, so this relies on GetPilotPositions
            // invoking its callback before returning; results are keyed by pilot id as a string.
            Container().Resolve<IGameItemController>().GetPilotPositions(
                new List<PilotIdGridIdData> { new PilotIdGridIdData { pilotID = 1, gridID = 0 }, new PilotIdGridIdData { pilotID = 10, gridID = 0 } },
                result => positions = result);

            // Pilot 1 gets nine valid tiles, while pilot 10's valid tiles are exactly three, all
            // in row 0.
            Assert.Equal(9, positions["1"].Count(t => t.isValid == true));
            Assert.Equal(new[] { 0, 0, 0 }, positions["10"].Where(t => t.isValid == true).Select(t => t.row));
        }

        /// <summary>
        /// The default Game marks the first-run notice as seen, so no popup covers the Formation
        /// tile in the first row.
        /// </summary>
        private static Game OpenFormation()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge, 3000));
            game.Run("tap " + Tile(0, "Formation"));
            Assert.True(game.WaitFor(States.Formation));
            Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 900));
            return game;
        }

        internal static DiContainer Container()
        {
            return Object.FindObjectsOfType<SceneContext>().First(c => c.gameObject.scene.name == "Static").Container;
        }

        /// <summary>The Lounge's menu tile that opens a view, in the given row of tiles.</summary>
        internal static string Tile(int row, string view)
        {
            return "Lounge/MainMenuView/Tiles/Viewport/Content/Row(Clone)[" + row + "]/" + view + "(Clone)";
        }

        internal static string Label(string path)
        {
            return Touchscreen.Find(path).GetComponent<TMP_Text>().text;
        }

        internal static bool Shows(string path)
        {
            try
            {
                // Touchscreen.Find reports a missing object by throwing ArgumentException, which
                // is mapped to false here.
                return Touchscreen.Find(path) != null;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        private static bool Stands(string guard, string tile)
        {
            // Unity's Vector3 == allows only a tiny tolerance, so the guard must sit on the tile's
            // position, not merely near it.
            return Touchscreen.Find(guard).transform.position == Touchscreen.Find(Board + tile).transform.position;
        }
    }
}
