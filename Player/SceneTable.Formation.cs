using System.Collections.Generic;
using Cinemachine;
using CaldaNex;
using CaldaNex.Data.Common;
using CaldaNex.UI.Button;
using CaldaNex.View;
using CaldaNex.View.Equipment;
using CaldaNex.View.Formation;
using I2.Loc;
using UnityConstants;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Player
{
    /// <summary>The scenes and references of the formation, equipment and collection views.</summary>
    public static partial class SceneTable
    {
        private const int GridSide = 3;

        private static void RegisterFormation()
        {
            SceneManager.Register(Scenes.Formation3DScene, "Formation3DScene", Formation3DScene);
        }

        /// <summary>The formation view's side panel, whose unit marker card is a prefab of its own, and the defensive squad button.</summary>
        private static void FormationViewSetup(FormationView view)
        {
            var panel = Child(view.gameObject, "CurrentSquadUnitsPanel", typeof(FormationSidePanel)).GetComponent<FormationSidePanel>();
            Set(panel, "CardPrefab", Prefab("UnitMarkerCard", typeof(UnitMarkerCard)).GetComponent<UnitMarkerCard>());
            view.CurrentSquadUnitsPanel = panel;
            view.DefButton = Child(view.gameObject, "DefButton", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>();
            view.DefButton.onClick.AddListener(view.SetDefensiveSquad);
        }

        /// <summary>
        /// The equipment view's stats panel, a row for each stat a unit can show; the inventory, hidden until a
        /// category opens it, with its Close and the selected item's Upgrade and Dismantle; and on each unit slot
        /// the button that opens the inventory at the slot's category; the star rating's term.
        /// </summary>
        private static void EquipmentViewSetup(EquipmentView view)
        {
            var stats = Child(view.gameObject, "_statsPanel", typeof(StatsPanel)).GetComponent<StatsPanel>();
            Set(stats, "_statContainers", Rows(stats.gameObject, "Stat", 10));
            Set(view, "_statsPanel", stats);
            var inventory = Child(view.gameObject, "_inventoryPanel", typeof(InventoryPanel)).GetComponent<InventoryPanel>();
            Set(view, "_inventoryPanel", inventory);
            Wire(inventory.gameObject, "Close", view.HideInventoryPanel);
            var buttons = Child(inventory.gameObject, "_itemButtonsPanel", typeof(ItemButtonsPanel)).GetComponent<ItemButtonsPanel>();
            Set(inventory, "_itemButtonsPanel", buttons);
            foreach (string name in new[] { "Upgrade", "Dismantle" })
            {
                var meta = Child(buttons.gameObject, name, typeof(ButtonMeta)).GetComponent<ButtonMeta>();
                MetaButton(meta, name == "Upgrade" ? buttons.OnUpgradeButtonClicked : buttons.OnDismantleButtonClicked);
                Set(buttons, "_" + name.ToLower() + "ButtonMeta", meta);
                Set(buttons, "_" + name.ToLower() + "ButtonGameObject", meta.gameObject);
            }
            inventory.gameObject.SetActive(false);
            var star = Child(view.gameObject, "_starPanel", typeof(StarPanel)).GetComponent<StarPanel>();
            Set(view, "_starPanel", star);
            Set(star, "_unitStarRatingLocalize", Child(star.gameObject, "_unitStarRatingLocalize", typeof(TMPro.TextMeshProUGUI), typeof(Localize)).GetComponent<Localize>());
            Term(star, ScriptTerms.Parameter.PlayerStarRating, "_unitStarRatingLocalize");
            foreach (var slot in new Dictionary<string, ItemCategory>
            {
                { "_pilotHolder", ItemCategory.Pilot }, { "_guardHolder", ItemCategory.Guard }, { "_weaponHolder", ItemCategory.Weapon },
                { "_armorHolder", ItemCategory.Armour }, { "_coreHolder", ItemCategory.Core }, { "_sensorHolder", ItemCategory.Sensor },
            })
            {
                GameObject holder = Child(view.gameObject, slot.Key);
                Set(view, slot.Key, holder.transform);
                var equip = Child(holder, "Equip", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(EquipItem)).GetComponent<EquipItem>();
                Set(equip, "_category", slot.Value);
                equip.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(equip.OnButtonClicked);
            }
        }

        /// <summary>
        /// The item popup: its tabs in a tab container (enhance and upgrade show the upgrader, dismantle the
        /// dismantler, hidden until then); the upgrader's level button with its plus and minus, its upgrade and its
        /// unlock button, each on the panel the upgrader shows it with; the dismantler's Dismantle, Plus and Minus;
        /// the fraction term on the labels that show a count of a total, the level's and each bar's labels on their panel;
        /// the dismantle warning's Close and its "don't show again" checkmark, unticked, and the dismantle tab's button
        /// that opens the warning again; and Close.
        /// </summary>
        private static void ItemInfoPopupPrefab(GameObject prefab)
        {
            var popup = prefab.GetComponent<ItemInfoPopup>();
            var upgrader = (EquipmentUpgrader)Get(popup, "_equipmentUpgrader");
            var dismantler = (ItemDismantler)Get(popup, "_itemDismantler");
            GameObject upgrade = Child(prefab, "UpgradeContent"), dismantle = Child(prefab, "DismantleContent");
            upgrader.transform.SetParent(upgrade.transform, false);
            dismantler.transform.SetParent(dismantle.transform, false);
            dismantle.SetActive(false);
            var tabs = prefab.AddComponent<CaldaNex.UI.Tab.TabContainer>();
            tabs.Tabs = new List<CaldaNex.UI.Tab.Tab>();
            foreach (string field in new[] { "_enhanceTab", "_upgradeTab", "_dismantleTab" })
            {
                var tab = (CaldaNex.UI.Tab.Tab)Get(popup, field);
                tabs.Tabs.Add(tab);
                Object.DestroyImmediate(tab.ContentGameObject);
                tab.ContentGameObject = field == "_dismantleTab" ? dismantle : upgrade;
                var button = tab.gameObject.AddComponent<UnityEngine.UI.Button>();
                button.onClick.AddListener(tab.OnClicked);
                button.onClick.AddListener(field == "_dismantleTab" ? popup.OnDismantleTabSelected : popup.OnUpgradeTabSelected);
            }
            var level = (RectTransform)Get(upgrader, "_levelTransform");
            MetaButton((ButtonMeta)Get(upgrader, "_levelButton"), upgrader.Upgrade).transform.SetParent(level, false);
            MetaButton((ButtonMeta)Get(upgrader, "_enhanceButton"), upgrader.Upgrade).transform.SetParent((RectTransform)Get(upgrader, "_upgradeTransform"), false);
            MetaButton((ButtonMeta)Get(upgrader, "_unlockButton"), upgrader.Unlock).transform.SetParent((RectTransform)Get(upgrader, "_unlockTransform"), false);
            foreach (string field in new[] { "_addButton", "_subButton" })
            {
                var button = (UnityEngine.UI.Button)Get(upgrader, field);
                button.transform.SetParent(level, false);
                button.onClick.AddListener(field == "_addButton" ? upgrader.AddLevel : upgrader.SubtractLevel);
            }
            Wire(dismantler.gameObject, "Dismantle", dismantler.Dismantle);
            Wire(dismantler.gameObject, "Plus", dismantler.AddItem);
            Wire(dismantler.gameObject, "Minus", dismantler.SubtractItem);
            Term(dismantler, ScriptTerms.Parameter.Fraction, "_amountLabel");
            Term(upgrader, ScriptTerms.Parameter.Fraction, "_levelLabel", "_upgradeBarLabel", "_unlockBarLabel");
            foreach (var label in new Dictionary<string, string>
            {
                { "_levelLabel", "_levelTransform" }, { "_maxLevelLabel", "_levelTransform" },
                { "_upgradeBarLabel", "_upgradeTransform" }, { "_maxUpgradeBarLabel", "_upgradeTransform" },
                { "_unlockBarLabel", "_unlockTransform" }, { "_unlockadeBarLabel", "_unlockTransform" },
            })
            {
                ((Localize)Get(upgrader, label.Key)).transform.SetParent((RectTransform)Get(upgrader, label.Value), false);
            }
            var warning = (GameObject)Get(popup, "_warningPanelGameObject");
            Wire(warning, "Close", popup.OnCloseWarningButtonClicked);
            GameObject checkmark = Wire(warning, "Checkmark", popup.OnWarningPopupCheckmarkButtonClicked);
            var tick = (GameObject)Get(popup, "_warningPanelCheckmarkTickGameObject");
            tick.transform.SetParent(checkmark.transform, false);
            tick.SetActive(false);
            Wire(dismantle, "Warning", popup.OnWarningButtonClicked);
            warning.SetActive(false);
            Wire(prefab, "Close", popup.Close);
        }

        /// <summary>A styled button as the prefabs hold one: the Button its ButtonMeta sets is on the same object, and calls click.</summary>
        private static ButtonMeta MetaButton(ButtonMeta meta, UnityEngine.Events.UnityAction click)
        {
            if (Get(meta, "_button") is Component blank) Object.DestroyImmediate(blank.gameObject);
            meta.gameObject.AddComponent<UnityEngine.UI.Image>();
            var button = meta.gameObject.AddComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(click);
            Set(meta, "_button", button);
            return meta;
        }

        /// <summary>
        /// The collection view: a pilot tab and a guard tab, and a panel of cards for each. The panels sit beside
        /// the view, active while it loads, since a panel fills itself only when active.
        /// </summary>
        private static void CollectionViewSetup(CollectionView view)
        {
            var tabs = new List<CollectionTab>();
            foreach (ItemCategory category in new[] { ItemCategory.Pilot, ItemCategory.Guard })
            {
                var tab = Child(view.gameObject, category + "Tab", typeof(CollectionTab)).GetComponent<CollectionTab>();
                tab.ItemCategory = category;
                Set(tab, "_collectionView", view);
                tabs.Add(tab);
            }
            Set(view, "_collectionTabs", tabs);
            Set(view, "_collectionPilotPanel", CollectionPanel(view, "Pilots", ECollectionTypeOfPanel.Pilots));
            Set(view, "_collectionGuardPanel", CollectionPanel(view, "Guards", ECollectionTypeOfPanel.Character));
        }

        private static CollectionItemPanel CollectionPanel(CollectionView view, string name, ECollectionTypeOfPanel type)
        {
            var panel = Child(view.transform.parent.gameObject, name, typeof(CollectionItemPanel)).GetComponent<CollectionItemPanel>();
            Set(panel, "_typeOfPanel", type);
            CollectionContents(panel);
            return panel;
        }

        private static RectTransform[] Rows(GameObject parent, string name, int count)
        {
            var rows = new RectTransform[count];
            for (int i = 0; i < count; i++) rows[i] = (RectTransform)Child(parent, name + (i + 1)).transform;
            return rows;
        }

        /// <summary>
        /// The item card's drag handler, a prefab of its own that the card instantiates, its stat rows, and its
        /// buttons: the card itself (its click), Equip, Unequip and the information button; each shard count on its panel.
        /// </summary>
        private static void ItemCardPrefab(GameObject card)
        {
            var itemCard = card.GetComponent<ItemCard>();
            Object.DestroyImmediate(card.transform.Find("_itemDragHandlerPrefab").gameObject);
            Set(itemCard, "_itemDragHandlerPrefab", Prefab("ItemDragHandler", typeof(ItemCardDragHandler)));
            itemCard.Stats = Rows(card, "Stat", 6);
            card.AddComponent<UnityEngine.UI.Image>();
            card.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(itemCard.OnClicked);
            Wire(card, "Equip", itemCard.OnEquipButtonClicked);
            Wire(card, "Unequip", itemCard.OnUnequipButtonClicked);
            var information = (GameObject)Get(itemCard, "InformationButtonGameObject");
            information.AddComponent<UnityEngine.UI.Image>();
            information.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(itemCard.OnInformationButtonClicked);
            foreach (string layout in new[] { "Tiled", "List" })
            {
                foreach (string shards in new[] { "UpgradeAvailable", "Progress" })
                {
                    var label = (Localize)Get(itemCard, $"_shard{shards}{layout}Localize");
                    label.transform.SetParent(((GameObject)Get(itemCard, $"_shard{shards}Panel{layout}GameObject")).transform, false);
                    label.mTerm = ScriptTerms.Parameter.Fraction;
                }
            }
        }

        /// <summary>Gives the owner's Localize fields the term the editor sets on them.</summary>
        private static void Term(Component owner, string term, params string[] fields)
        {
            foreach (string field in fields) ((Localize)Get(owner, field)).mTerm = term;
        }

        /// <summary>
        /// Scene 5: the 3D board under "_root", a FormationGrid whose attacker and defender tiles run column
        /// by column, rows within each column, as CalculatePositions walks them. The board lies at y = 0 on a
        /// ground the drags slide over, seen from above by the placement camera.
        /// </summary>
        private static void Formation3DScene()
        {
            var context = new GameObject("SceneContext");
            context.AddComponent<SceneContext>().ParentContractNames = new[] { MainContract };
            var root = new GameObject("_root");
            GameObject grid = Object3D(root, "FormationGrid", Vector3.zero);
            var formationGrid = grid.AddComponent<FormationGrid>();
            formationGrid.Attacker = Tiles(grid, "Attacker", 0f);
            TileEffects(formationGrid.Attacker);
            formationGrid.Defender = Tiles(grid, "Defender", 10f);
            Object3D(grid, "Ground", new Vector3(0f, -0.1f, 6f), typeof(BoxCollider)).transform.localScale = new Vector3(20f, 0.2f, 30f);
            GameObject cameras = Object3D(grid, "VirtualCameras", Vector3.zero);
            Set(formationGrid, "_virtualCamerasParentGO", cameras);
            formationGrid.placementCamera = Camera3D(cameras, "PlacementCamera", new Vector3(0f, 9f, -5f), 52f);
            formationGrid.overviewCamera = Camera3D(cameras, "OverviewCamera", new Vector3(0f, 14f, -2f), 70f);
            formationGrid.AttackerCameraTransform = Object3D(grid, "AttackerCamera", new Vector3(0f, 9f, -5f)).transform;
            formationGrid.DefenderCameraTransform = Object3D(grid, "DefenderCamera", new Vector3(0f, 9f, 5f)).transform;
            formationGrid.obstaclePrefab = Prefab("Obstacle");
            formationGrid.ChangeToOverview();
            Placeholders.Fill(context);
            Placeholders.Fill(root);
        }

        /// <summary>A side's 3x3 tiles, named Tile_ROW_COL, two units apart.</summary>
        private static List<Tile> Tiles(GameObject grid, string side, float z)
        {
            GameObject parent = Object3D(grid, side, Vector3.zero);
            var tiles = new List<Tile>();
            for (int col = 0; col < GridSide; col++)
            {
                for (int row = 0; row < GridSide; row++)
                {
                    GameObject tile = Object3D(parent, $"Tile_{row}_{col}", new Vector3((col - 1) * 2f, 0f, z + row * 2f), typeof(BoxCollider));
                    tile.transform.localScale = new Vector3(1.8f, 0.2f, 1.8f);
                    tiles.Add(tile.AddComponent<Tile>());
                }
            }
            return tiles;
        }

        private static GameObject Object3D(GameObject parent, string name, Vector3 position, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            return go;
        }

        private static CinemachineVirtualCamera Camera3D(GameObject parent, string name, Vector3 position, float pitch)
        {
            GameObject go = Object3D(parent, name, position);
            go.transform.rotation = Quaternion.Euler(pitch, 0f, 0f);
            return go.AddComponent<CinemachineVirtualCamera>();
        }
    }
}
