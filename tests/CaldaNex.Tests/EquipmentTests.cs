/*
 * Drives the Equipment and Collection views by tapping paths on the touchscreen and reading labels
 * back. Results are checked against the ItemCard components on screen and the accounts file the
 * game server writes. OpenEquipment brings each Equipment test to a view whose weapon holder
 * already shows a card. The path constants are joined with card indexes and child names to reach
 * the inventory lists, the item popup, and its upgrade and dismantle panels.
 */
using System.IO;
using System.Linq;
using CaldaNex.Hangar;
using CaldaNex.View.Formation;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static CaldaNex.Tests.FormationTests;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The Equipment view, item level-up and upgrade, dismantling and the Collection view, each
    /// driven as the player does from the view.
    /// </summary>
    public class EquipmentTests
    {
        /// <summary>
        /// These paths are concatenated, so View ends with a slash, as do Popup and the paths built
        /// from it. An index such as "[1]" is appended to a card path to pick a later card.
        /// </summary>
        private const string View = "Equipment/EquipmentView/";
        private const string Unequipped = View + "_inventoryPanel/_itemContainer/_listContentUnequippedContainer/ItemCard(Clone)";
        private const string Equipped = View + "_inventoryPanel/_itemContainer/_listContentEquippedContainer/ItemCard(Clone)";
        private const string Popup = "StaticCanvas/Popups/ItemInfoPopup(Clone)/";
        private const string Upgrader = Popup + "UpgradeContent/_equipmentUpgrader";
        private const string Dismantler = Popup + "DismantleContent/_itemDismantler";

        [Fact]
        public void EquippingAWeaponChangesTheStatsAndSavesTheSquad()
        {
            var game = OpenEquipment();
            // Stats matches any row, so the check is only that one row reads 70 before equipping
            // and 80 after.
            Assert.Contains("70", Stats());

            // Tapping the holder's drag handler opens the inventory panel for that slot, and the
            // frames let it build.
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5");
            game.Run("tap " + Unequipped + "/Equip", "frames 5");
            Assert.Equal("Arc Rifle", Label(View + "_weaponHolder/ItemCard(Clone)/Name"));
            Assert.Contains("80", Stats());
            // Closing the inventory is what saves the squad. The saved item 12 and the holder's
            // EquipmentId "12_1_u0" both show up asynchronously.
            game.Run("tap " + View + "_inventoryPanel/Close");
            Assert.True(Engine.RunUntil(() => Kept(game).Contains("\"itemID\":12"), 300));
            Assert.True(Engine.RunUntil(() => Touchscreen(View + "_weaponHolder/ItemCard(Clone)").GetComponent<ItemCard>().ItemData?.EquipmentId == "12_1_u0", 300));

            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/Unequip", "frames 5");
            // An emptied slot hides its card and shows the disclaimer panel in its place.
            Assert.False(Shows(View + "_weaponHolder/ItemCard(Clone)"));
            Assert.True(Shows(View + "_disclaimerPanelGameObject"));
        }

        [Fact]
        public void TheLoungesHangarStaysLoadedIntoEquipment()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge, 3000));
            // The hangar is created some time after the Lounge appears, so the test waits for it.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<HangarController>() != null, 300));
            var hangar = Object.FindObjectOfType<HangarController>();

            game.Run("tap " + Tile(3, "Equipment"));
            Assert.True(game.WaitFor(States.Equipment));
            Engine.Frames(30);
            // The same instance has to be found after switching to Equipment, meaning the view
            // reuses the hangar rather than loading a new one.
            Assert.Same(hangar, Object.FindObjectOfType<HangarController>());
        }

        [Fact]
        public void TakingAnItemFromAnotherUnitAsksFirst()
        {
            var game = OpenEquipment();
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5");

            // Picking a card from the equipped list asks before moving the item off unit 2. The
            // right button accepts the move.
            game.Run("tap " + Equipped + "/Equip", "frames 2");
            Assert.Equal("This item is on unit 2. Move it here?", Label("StaticCanvas/Popups/NoticePopup(Clone)/_mainTextLabel"));
            game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_rightButton/Button", "frames 2");

            Assert.Equal("Rail Cannon", Label(View + "_weaponHolder/ItemCard(Clone)/Name"));
            // The moved item stays in the equipped list, now as this unit's weapon.
            Assert.True(Shows(Equipped));
        }

        [Fact]
        public void LevellingUpAWeaponPaysItsCost()
        {
            var game = OpenEquipment();
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5",
                "tap " + View + "_inventoryPanel/_itemButtonsPanel/Upgrade", "frames 5");
            // The level cost reads 100 before levelling.
            Assert.Equal("100", Label(Upgrader + "/_levelCostTransform/SalaryReward(Clone)/_costAmountLabel"));

            game.Run("tap " + Upgrader + "/_levelTransform/_levelButton");

            // After the level-up, the balance label reads 900 and the next level costs 150.
            Assert.True(Engine.RunUntil(() => Label(View + "_weaponHolder/ItemCard(Clone)/Level") == "2", 300));
            Assert.Equal("900", Label(Upgrader + "/_levelCostTransform/SalaryReward(Clone)/_currencyAmountLabel"));
            Assert.Equal("150", Label(Upgrader + "/_levelCostTransform/SalaryReward(Clone)/_costAmountLabel"));
        }

        [Fact]
        public void UpgradingAGuardSpendsItsShardsForTheNextStar()
        {
            var game = OpenEquipment();
            game.Run("tap " + View + "_guardHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5",
                "tap " + View + "_inventoryPanel/_itemButtonsPanel/Upgrade", "frames 5");
            // The guard's next star costs 500. Reaching "Bastion II" raises a stat to 1600 and
            // shows the max-upgrade label, so no further star is offered.
            Assert.Equal("500", Label(Upgrader + "/_upgradeCostTransform/SalaryReward(Clone)/_costAmountLabel"));

            game.Run("tap " + Upgrader + "/_upgradeTransform/_enhanceButton");

            Assert.True(Engine.RunUntil(() => Label(View + "_guardHolder/ItemCard(Clone)/Name") == "Bastion II", 300));
            Assert.Contains("1600", Stats());
            Assert.True(Shows(Upgrader + "/_upgradeTransform/_maxUpgradeBarLabel"));
        }

        [Fact]
        public void DismantlingRefundsAndRemovesTheItem()
        {
            var game = OpenEquipment();
            // The first unequipped card is the Arc Rifle, which becomes the popup's current item.
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5",
                "tap " + Unequipped, "tap " + View + "_inventoryPanel/_itemButtonsPanel/Dismantle", "frames 5");
            Assert.Equal("Arc Rifle", Label(Popup + "_currentItemContent/ItemCard(Clone)/Name"));

            // Dismantling before raising the amount leaves the dismantler open, so nothing is
            // dismantled with an amount of 0.
            game.Run("tap " + Dismantler + "/Dismantle", "frames 30");
            Assert.True(Shows(Dismantler));
            // Plus raises the amount to 1. The reward popup and the missing item 12 confirm the
            // dismantle.
            game.Run("tap " + Dismantler + "/Plus", "tap " + Dismantler + "/Dismantle");

            Assert.True(Engine.RunUntil(() => Shows("StaticCanvas/Popups/RewardPopup(Clone)"), 300));
            Assert.DoesNotContain(Object.FindObjectsOfType<ItemCard>(), c => c.ItemData?.Id == 12);
        }

        [Fact]
        public void TheTickedDismantleWarningOpensOnlyFromItsButton()
        {
            var game = OpenEquipment();
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5",
                "tap " + Unequipped, "tap " + View + "_inventoryPanel/_itemButtonsPanel/Upgrade", "frames 5", "tap " + Popup + "_dismantleTab");
            // Opening the dismantle tab shows the warning on its own, with the amount at "0/1".
            Assert.True(Shows(Popup + "_warningPanelGameObject"));
            Assert.Equal("0/1", Label(Dismantler + "/_amountLabel"));

            // Ticking the checkmark before closing stops the warning from reopening when the tab
            // is shown again. Only the Warning button brings it back.
            game.Run("tap " + Popup + "_warningPanelGameObject/Checkmark", "tap " + Popup + "_warningPanelGameObject/Close",
                "tap " + Popup + "_enhanceTab", "tap " + Popup + "_dismantleTab");
            Assert.False(Shows(Popup + "_warningPanelGameObject"));
            game.Run("tap " + Popup + "DismantleContent/Warning");
            Assert.True(Shows(Popup + "_warningPanelGameObject"));
        }

        [Fact]
        public void DismantlingOneRailCannonLeavesTheArcRifle()
        {
            var game = OpenEquipment();
            // "[1]" selects the second unequipped card, the Rail Cannon. Its amount label should
            // drop by exactly one while the list order stays unchanged.
            game.Run("tap " + View + "_weaponHolder/ItemCard(Clone)/_dragHandlerContainer/ItemDragHandler(Clone)", "frames 5",
                "tap " + Unequipped + "[1]", "tap " + View + "_inventoryPanel/_itemButtonsPanel/Dismantle", "frames 5");
            int before = int.Parse(Label(Unequipped + "[1]/AmountLabel"));

            game.Run("tap " + Dismantler + "/Plus", "tap " + Dismantler + "/Dismantle");

            Assert.True(Engine.RunUntil(() => Label(Unequipped + "[1]/AmountLabel") == (before - 1).ToString(), 300));
            Assert.Equal("Rail Cannon", Label(Unequipped + "[1]/Name"));
            Assert.Equal("Arc Rifle", Label(Unequipped + "[0]/Name"));
        }

        [Fact]
        public void CollectionUnlocksAPilotWithItsShards()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge, 3000));
            game.Run("tap " + Tile(4, "Collection"));
            Assert.True(game.WaitFor(States.Collection));
            Engine.Frames(30);
            const string pilots = "Collection/Pilots/_inventoryContentTiled/ItemCard(Clone)";
            Assert.Equal("Pilot Wren", Label(pilots + "/Name"));
            // Pilot Wren starts locked. The unlock button in the popup's upgrader unlocks it, and
            // item 9 then reports Unlocked.
            Assert.False(Touchscreen(pilots).GetComponent<ItemCard>().IsUnlocked);

            game.Run("tap " + pilots, "frames 5", "tap " + Upgrader + "/_unlockTransform/_unlockButton");

            Assert.True(Engine.RunUntil(() => Touchscreen(pilots).GetComponent<ItemCard>().IsUnlocked, 300));
            Assert.Contains(Object.FindObjectsOfType<ItemCard>(), c => c.ItemData?.Id == 9 && c.ItemData?.Unlocked == true);
        }

        private static Game OpenEquipment()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge, 3000));
            game.Run("tap " + Tile(3, "Equipment"));
            Assert.True(game.WaitFor(States.Equipment));
            // Equipment tests act on the weapon holder first, so opening waits until its card is
            // shown.
            Assert.True(Engine.RunUntil(() => Shows(View + "_weaponHolder/ItemCard(Clone)"), 600));
            return game;
        }

        private static GameObject Touchscreen(string path)
        {
            return Player.Touchscreen.Find(path);
        }

        /// <summary>The values the stats panel shows, row by row.</summary>
        private static string[] Stats()
        {
            Transform panel = Touchscreen(View + "_statsPanel").transform;
            // Reads every text under the stats panel, in child order, so callers can search all
            // rows at once.
            return panel.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToArray();
        }

        /// <summary>The squads the game server keeps for the player.</summary>
        private static string Kept(Game game)
        {
            string file = Path.Combine(game.Data, "GameServer", "accounts.json");
            // Formatting.None writes the JSON without whitespace, so callers can match substrings
            // such as "\"itemID\":12".
            return JObject.Parse(File.ReadAllText(file)).SelectToken("Accounts[0].Characters").ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
