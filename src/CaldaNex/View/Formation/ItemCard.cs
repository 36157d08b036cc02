/*
 * Renders one item, or an empty slot for an item category, as a pooled card in either a list or a
 * tiled layout, and turns clicks into signals chosen by the context the card was spawned for. A
 * Zenject memory pool calls Initialize with CreationParams on each spawn; it fills name, stats,
 * level, amount, quality materials, stars, the equipped-unit index, an optional drag handler and
 * shard progress. On despawn the pool calls Dispose and parks the card under an inactive
 * transform. Because instances are reused, Initialize first resets the image material, animations,
 * stats and shiny effect a previous use may have left. IsTiled picks which of the paired tiled and
 * list widgets are used, and each layout switch reruns shard setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Shop;
using CaldaNex.Data.Squads;
using CaldaNex.Extensions.Foriero;
using CaldaNex.Interfaces;
using CaldaNex.UI.Animation;
using CaldaNex.UI.FTUE;
using CaldaNex.View.Equipment;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Formation
{
    /// <summary>
    /// One card instance is reused many times through Pool, so every visual that Initialize can
    /// turn on must also be reset by Initialize or Dispose, or it leaks into the next item shown.
    /// </summary>
    public class ItemCard : MonoBehaviour
    {
        #region Serialized fields

        /// <summary>
        /// These five images all get the same quality material from SetQualityColors, picked from
        /// the item's star rating or Basic for an empty slot.
        /// </summary>
        [SerializeField, TabGroup("Quality")] protected Image BorderImage;
        [SerializeField, TabGroup("Quality")] protected Image HeaderImage;
        [SerializeField, TabGroup("Quality")] protected Image LevelPanelImage;
        [SerializeField, TabGroup("Quality")] protected Image AmountPanelImage;
        [SerializeField, TabGroup("Quality")] protected Image LockedPanelImage;

        [SerializeField, TabGroup("Locked")] protected GameObject LockedPanelGameObject;

        /// <summary>
        /// Shard-state materials for ItemImage. SetUnlockedState chooses among default, gray, light
        /// blue and dark blue from the unlocked flag and the shard count against the cost.
        /// </summary>
        [SerializeField, TabGroup("Shards")] private Material _imageDefaultMaterial;
        [SerializeField, TabGroup("Shards")] private Material _imageGrayTintMaterial;
        [SerializeField, TabGroup("Shards")] private Material _imageLightBlueTintMaterial;
        [SerializeField, TabGroup("Shards")] private Material _imageDarkBlueTintMaterial;

        [SerializeField, TabGroup("Shards")] private GameObject _shinyChromeEffectGameObject;

        /// <summary>
        /// Tiled and list widgets come in pairs. SetupShards and SetShards enable only the set that
        /// matches IsTiled and switch the other set off.
        /// </summary>
        [SerializeField, TabGroup("Shards")] private GameObject _shardsPanelTiledGameObject;

        [SerializeField, TabGroup("Shards")] private GameObject _shardMaxPanelTiledGameObject;
        [SerializeField, TabGroup("Shards")] private GameObject _shardUpgradeAvailablePanelTiledGameObject;
        [SerializeField, TabGroup("Shards")] private GameObject _shardUpgradeAvailableArrowTiledGameObject;
        [SerializeField, TabGroup("Shards")] private GameObject _shardProgressPanelTiledGameObject;

        [SerializeField, TabGroup("Shards")] private Localize _shardUpgradeAvailableTiledLocalize;
        [SerializeField, TabGroup("Shards")] private Localize _shardProgressTiledLocalize;

        [SerializeField, TabGroup("Shards")] private GameObject _shardsPanelListGameObject;

        [SerializeField, TabGroup("Shards")] private GameObject _shardMaxPanelListGameObject;
        [SerializeField, TabGroup("Shards")] private GameObject _shardUpgradeAvailablePanelListGameObject;
        [SerializeField, TabGroup("Shards")] private GameObject _shardProgressPanelListGameObject;

        [SerializeField, TabGroup("Shards")] private Localize _shardUpgradeAvailableListLocalize;
        [SerializeField, TabGroup("Shards")] private Localize _shardProgressListLocalize;


        [SerializeField, TabGroup("Amount")] protected GameObject AmountPanelGameObject;
        [SerializeField, TabGroup("Amount")] protected TextMeshProUGUI AmountLabel;

        [SerializeField, TabGroup("Index")] private ItemCardIndexCircle _itemCardIndexCircle;

        [SerializeField, TabGroup("Star")] protected GameObject StarPanelGameObject;
        [SerializeField, TabGroup("Star")] protected List<Image> StarImages;

        [SerializeField, TabGroup("Content")] private GameObject _contentGameObject;

        [SerializeField, TabGroup("Asset")] private Material _equippedMaterial;
        [SerializeField, TabGroup("Asset")] private Material _unequippedMaterial;
        [TabGroup("Animation")] public UIAnimationGroup ShowAnimationGroup;
        [TabGroup("Animation")] public UIAnimationGroup LevelUpAnimationGroup;

        [TabGroup("Tutorial")]
        public TutorialPopupTrigger _tutorialComponents;

        [SerializeField] protected Image ItemImage;

        [SerializeField] private GameObject _highlightBorderNoShardGameObject;
        [SerializeField] private GameObject _highlightBorderShardGameObject;

        [SerializeField] protected RectTransform StatsContainer;

        [SerializeField] protected GameObject InformationButtonGameObject;

        [SerializeField] protected TextMeshProUGUI Name;
        [SerializeField] protected GameObject ItemNamePanel;
        [SerializeField] protected GameObject NoItemCategoryPanel;
        [SerializeField] protected Localize NoItemCategoryLocalize;
        [SerializeField] protected TextMeshProUGUI Level;

        public RectTransform[] Stats;
        [SerializeField] protected RectTransform Background;
        [SerializeField] protected RectTransform LevelRectTransform;

        [SerializeField] private GameObject _levelPanelGameObject;
        /// <summary>
        /// Base card size. SetParent applies it unchanged; SetTiled then keeps y as the height and
        /// uses x as the list width or y as the tiled width, giving a square tile.
        /// </summary>
        [SerializeField] private Vector2 _defaultSizeDelta;

        [SerializeField] private RectTransform _itemDropdownContainerNoShardRectTransform;
        [SerializeField] private RectTransform _itemDropdownContainerShardRectTransform;
        [SerializeField] private RectTransform _dragHandlerContainer;
        /// <summary>
        /// Instantiated under _dragHandlerContainer only when CreationParams has both an
        /// EquipmentView and AddDragHandlerComponent; released in Dispose or when the card turns
        /// out to be locked.
        /// </summary>
        [SerializeField] private GameObject _itemDragHandlerPrefab;

        #endregion

        #region Private Fields

        /// <summary>
        /// Chooses the branch OnClicked takes; set from CreationParams on every Initialize.
        /// </summary>
        private ItemCard.CreationParams.ContextType _context;
        private IGameItemController _gameItemController;
        private IStatController _statController;
        private IEquipmentController _equipmentController;
        private IInventoryController _inventoryController;
        private IAssetController _assetController;
        private SignalBus _signalBus;
        private ItemCardDragHandler _itemCardDragHandler;
        private IFTUEController _ftueController;
        private ItemCollectionService _itemCollectionService;
        private ISquadController _squadController;

        /// <summary>
        /// Kept from the last spawn that passed one, because Initialize overwrites it only when
        /// CreationParams carries a non-null view. OnClicked and the equip buttons read it.
        /// </summary>
        private Equipment.EquipmentView _equipmentView;
        /// <summary>
        /// Set only by SetTutorialHighlight. While true, every OnClicked also fires the
        /// Highlighted_Button_Clicked tutorial hook after the context-specific handling.
        /// </summary>
        private bool isTutorialHighlighted;

        #endregion

        #region Properties

        /// <summary>
        /// Found in the new parent chain on each SetParent; null when the card sits outside any
        /// ScrollRect.
        /// </summary>
        public UnityEngine.UI.ScrollRect ScrollRect { get; protected set; }

        public ItemCard.CreationParams.ContextType ContextType => _context;
        /// <summary>
        /// Null for an empty category slot. For category ID 9 Initialize swaps it for one entry of
        /// the shard-upgrade list, so it may differ from the ItemData passed in.
        /// </summary>
        public ItemData? ItemData { get; private set; }

        public GSItem GSItem { get; private set; }

        public bool IsTiled { get; private set; }

        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// Pilot and Guard cards in tiled layout use the shard-style container and every other case
        /// uses the plain one; ToggleHighlightBorder applies the same rule.
        /// </summary>
        public RectTransform ItemDropdownContainerRectTransform
        {
            get
            {
                if ((ItemData?.Category == ItemCategory.Pilot || ItemData?.Category == ItemCategory.Guard) &&
                    IsTiled)
                {
                    return _itemDropdownContainerShardRectTransform;
                }

                return _itemDropdownContainerNoShardRectTransform;
            }
        }

        /// <summary>
        /// Reset to true on every Initialize; only SetUnlockedState, reached through SetupShards
        /// when the item has collection data, can make it false.
        /// </summary>
        public bool IsUnlocked { get; private set; }

        #endregion

        #region Methods

        #region Zenject Override

        /// <summary>
        /// Called by Zenject before any spawn, so all services are in place when the pool first
        /// calls Initialize. RectTransform is cached here once for the lifetime of the instance.
        /// </summary>
        [Inject]
        public void Construct(IGameItemController gameItemController, ICoroutineController coroutineController,
            IStatController statController, IEquipmentController equipmentController,
            IInventoryController inventoryController, IAssetController assetController, SignalBus signalBus,
            IFTUEController ftueController, ItemCollectionService itemCollectionService, ISquadController squadController)
        {
            RectTransform = GetComponent<RectTransform>();
            _ftueController = ftueController;
            _inventoryController = inventoryController;
            _gameItemController = gameItemController;
            _statController = statController;
            _equipmentController = equipmentController;
            _assetController = assetController;
            _squadController = squadController;
            _signalBus = signalBus;
            _itemCollectionService = itemCollectionService;
        }

        #endregion

        /// <summary>
        /// Reached only through Pool.Reinitialize. The steps run in a fixed order: reset, item
        /// content, quality and lock state, stars, parenting and layout, equipped index, drag
        /// handler, then a final shard pass.
        /// </summary>
        private void Initialize(CreationParams creationParams)
        {
            _context = creationParams.Context;

            ItemData = creationParams.ItemData;
            // Clearing stats, restoring the default material and stopping animations undo whatever
            // the previous item on this pooled instance left behind.
            _statController.ClearStats(Stats);
            ItemImage.material = _imageDefaultMaterial;

            ResetAnimationStates();

            IsTiled = creationParams.IsTiled;
            IsUnlocked = true;
            // SetUnlockedState only ever switches the shiny effect on, so it has to be switched
            // off here for each new item.
            _shinyChromeEffectGameObject.SetActive(false);

            if (creationParams.EquipmentView != null)
            {
                _equipmentView = creationParams.EquipmentView;
            }

            if (creationParams.ShowInformationButton)
            {
                ShowInformationButton();
            }
            else
            {
                HideInformationButton();
            }

            bool isTrackingItem = false;

            if (this.ItemData != null)
            {
                // GSItem is looked up from the passed item id before the category-9 swap below,
                // which may replace both GSItem and ItemData.
                GSItem = _gameItemController.GetItem(this.ItemData?.Id);

                if (GSItem.CategoryID == (int)ItemCategory.Pilot || GSItem.CategoryID == (int)ItemCategory.Guard)
                {
                    isTrackingItem = true;
                }

                // Walks the shard-upgrade list from the end and takes the last unlocked entry. If
                // none is unlocked, the i == 0 branch takes the first entry. Example: [unlocked,
                // unlocked, locked] gives i = 2 (locked, not 0), then i = 1, which is unlocked and
                // is taken. An empty list leaves the original item in place.
                if (this.GSItem.CategoryID == 9)
                {
                    ItemData[] itemDataList = _inventoryController.GetShardUpgrades(GSItem.ItemID.Value);

                    //from last to first
                    for (int i = itemDataList.Length - 1; i >= 0; --i)
                    {
                        if (itemDataList[i].Unlocked == true)
                        {
                            GSItem = itemDataList[i].GameItemData;
                            ItemData = itemDataList[i];
                            break;
                        }
                        //Last loop means entire list is locked
                        else if (i == 0)
                        {
                            GSItem = itemDataList[i].GameItemData;
                            ItemData = itemDataList[i];
                        }
                    }
                }

                ItemNamePanel.SetActive(true);
                NoItemCategoryPanel.SetActive(false);
                _levelPanelGameObject.SetActive(true);
                Name.text = _gameItemController.GetItemName(GSItem.ItemID);
                _statController.PopulateStats(this.Stats, ItemData.Value);
                // The amount badge shows only for stacks above one. Example: Count 3 shows "3";
                // Count 1 or null counts as 1 or 0 and hides it.
                ToggleAmount((ItemData.Value.Count ?? 0) > 1);
                AmountLabel.text = ItemData.Value.Count.ToString();
                // A missing level is shown as 1.
                Level.text = (ItemData.Value.Level ?? 1).ToString();
                this.LevelRectTransform.gameObject.SetActive(!(GSItem.CategoryID == (int)ItemCategory.Guard || GSItem.CategoryID == (int)ItemCategory.Pilot));
                ItemImage.sprite = _assetController.GetItemIcon(GSItem.ItemID);
                // This material is provisional. For items found in the collection, SetupShards at
                // the end of Initialize replaces it through SetUnlockedState.
                this.ItemImage.material = _equippedMaterial;
                this.ToggleLevel(this.ItemData.Value.Category != ItemCategory.Guard &&
                                 this.ItemData.Value.Category != ItemCategory.Pilot);
            }
            else
            {
                // Empty-slot path: the category from CreationParams (the enum default when null)
                // picks the label and a large category icon, and the info button stays hidden
                // whatever the params asked for.
                ItemNamePanel.SetActive(false);
                NoItemCategoryPanel.SetActive(true);
                NoItemCategoryLocalize.BindItemCategory(creationParams.CurrentItemCategory.GetValueOrDefault());
                ItemImage.sprite = _assetController.GetItemCategoryIcon(creationParams.CurrentItemCategory.GetValueOrDefault(), IconSize.Large);
                ItemImage.material = this._unequippedMaterial;
                HideInformationButton();
                ToggleAmount(false);
                _levelPanelGameObject.SetActive(false);
            }
            // The order matters. SetLockedState hides the amount panel for equipped cards and
            // otherwise keeps what ToggleAmount above set. The tracking-item check after it
            // then hides the amount panel again for categories 1 and 2.
            SetQualityColors();
            SetLockedState(creationParams.IsEquipped);
            if (isTrackingItem)
            {
                ToggleAmount(false);
            }

            SetStars();
            // SetParent resets position, scale and size to the defaults; ShowList or ShowTiled
            // then resizes for the layout and runs SetupShards once.
            SetParent(creationParams.Parent);

            if (!creationParams.IsTiled)
            {
                ShowList();
            }
            else
            {
                ShowTiled();
            }

            // Scans every unit of the current squad for an item with the same non-empty
            // EquipmentId, then shows that unit's index and equipped state on the circle. The
            // break leaves only the inner loop, so the scan continues across later units.
            if (creationParams.IsEquipped)
            {
                foreach (Unit unit in _squadController.CurrentSquad.Units)
                {
                    foreach (ItemData? unitItemData in unit.GetItemDataEnumerator())
                    {
                        if (unitItemData != null)
                        {
                            if (!String.IsNullOrEmpty(unitItemData?.EquipmentId))
                            {
                                if (unitItemData?.EquipmentId == ItemData.Value.EquipmentId)
                                {
                                    _itemCardIndexCircle.gameObject.SetActive(true);
                                    _itemCardIndexCircle.Index = unit.Index;
                                    _itemCardIndexCircle.ChangeEquippedState(unit.GetEquippedState());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                _itemCardIndexCircle.gameObject.SetActive(false);
            }

            // The drag handler is created before the final SetupShards, so a locked item gets its
            // handler disposed straight away by SetUnlockedState. SetTiled's earlier shard pass
            // ran before the handler existed.
            if (creationParams.EquipmentView != null && creationParams.AddDragHandlerComponent)
            {
                GameObject itemDragHandlerGO = Instantiate(_itemDragHandlerPrefab, _dragHandlerContainer);
                _itemCardDragHandler = itemDragHandlerGO.GetComponent<ItemCardDragHandler>();
                _itemCardDragHandler.Initialize(_signalBus, creationParams.IsDragEquipSetup, this.ItemData,
                    creationParams.EquipmentView, this, _contentGameObject);
            }
            
            // Runs after the drag handler exists, so the lock check can remove it.
            SetupShards();
        }

        /// <summary>
        /// Called by the pool on despawn and on destroy. It hides the shard panels and the tiled
        /// arrow and releases the drag handler so the next spawn starts without them.
        /// </summary>
        public void Dispose()
        {
            _shardUpgradeAvailableArrowTiledGameObject.SetActive(false);
            _shardsPanelTiledGameObject.SetActive(false);
            _shardsPanelListGameObject.SetActive(false);

            if (_itemCardDragHandler != null)
            {
                _itemCardDragHandler.Dispose();
                _itemCardDragHandler = null;
            }
        }

        /// <summary>
        /// Acts by context. UnitDetailsPanel first switches the inventory panel to the card's
        /// category and fires a selection only when that category is already shown.
        /// InventoryPanel_List is ignored while a tutorial runs. Reward and collection cards open
        /// info popups. The two popup contexts do nothing. Any context not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void OnClicked()
        {
            switch (_context)
            {
                case ItemCard.CreationParams.ContextType.UnitDetailsPanel:
                    if (!this.ItemData.HasValue) break;
                    if (!this._equipmentView.IsInventoryPanelVisible)
                    {
                        this._signalBus.Fire(new ItemCategoryChangeSignal(this.ItemData.Value.Category));
                    }
                    else if (this._equipmentView.IsInventoryPanelVisible &&
                             this._equipmentView.CurrentItemCategory != this.ItemData.Value.Category)
                    {
                        this._signalBus.Fire(new ItemCategoryChangeSignal(this.ItemData.Value.Category));
                    }
                    else
                    {
                        this._signalBus.Fire(new ItemCardSelectedSignal(this));
                    }

                    break;
                case ItemCard.CreationParams.ContextType.InventoryPanel_List:
                    if (!this._ftueController.TutorialIsInProgress && this.ItemData.HasValue)
                        this._signalBus.Fire(new ItemCardSelectedSignal(this));
                    break;
                case ItemCard.CreationParams.ContextType.InventoryPanel_SelectedItem:
                    if (this.ItemData.HasValue)
                        this._signalBus.Fire(new ItemCardSelectedSignal(this));
                    break;
                case ItemCard.CreationParams.ContextType.RewardPanel:
                    if (this.ItemData.HasValue)
                        this._signalBus.Fire(new ItemShortInfoPopup.Signal(this.ItemData.Value));
                    break;
                case ItemCard.CreationParams.ContextType.CollectionPanel:
                    if (this.ItemData.HasValue)
                        this._signalBus.Fire(new ItemInfoPopup.Signal(this.ItemData.Value, false));
                    break;
                case ItemCard.CreationParams.ContextType.FormationView_UnitDetailsPopup:
                case ItemCard.CreationParams.ContextType.ItemInfoPopup:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (isTutorialHighlighted)
            {
                _signalBus.Fire(new TutorialSignal(TutorialHooks.Highlighted_Button_Clicked));
            }
        }

        public void OnEquipButtonClicked()
        {
            // Passes the nullable ItemData through as is; it needs an EquipmentView from some
            // earlier spawn.
            _equipmentView.EquipItem(this.ItemData);
        }

        public void OnUnequipButtonClicked()
        {
            // Requires ItemData to have a value; .Value on an empty slot throws
            // InvalidOperationException.
            this._equipmentView.RemoveItemFromTheUnitEquippedOn(this.ItemData.Value);
        }

        public void OnUpgradeButtonClicked(bool showDismantle)
        {
            // showDismantle is forwarded to the popup signal, while the info button and collection
            // clicks always pass false.
            _signalBus.Fire(new ItemInfoPopup.Signal(this.ItemData.Value, showDismantle));
        }

        /// <summary>
        /// Finds the item's collection entry by Id in a freshly generated list covering both panel
        /// types. When one exists it shows the shard panel for the current layout, fills its
        /// progress and applies the lock tint; when none exists both shard panels are hidden. Empty
        /// slots leave the panels as Dispose left them.
        /// </summary>
        private void SetupShards()
        {
            if (ItemData != null)
            {
                var itemData = _itemCollectionService.GenerateCollectionItemData(ECollectionTypeOfPanel.Both)
                    .FirstOrDefault(x => x.Item.Id == this.ItemData.Value.Id);
                if (itemData != null)
                {
                    if (IsTiled)
                    {
                        _shardsPanelTiledGameObject.SetActive(true);
                        _shardsPanelListGameObject.SetActive(false);
                    }
                    else
                    {
                        _shardsPanelTiledGameObject.SetActive(false);
                        _shardsPanelListGameObject.SetActive(true);
                    }

                    SetShards(itemData.Shard.Count.GetValueOrDefault(), itemData.Cost.Count.GetValueOrDefault(), itemData.IsMax);
                    SetUnlockedState(ItemData.Value.Unlocked.GetValueOrDefault(), itemData.Shard.Count.GetValueOrDefault(),
                        itemData.Cost.Count.GetValueOrDefault());
                }
                else
                {
                    _shardsPanelTiledGameObject.SetActive(false);
                    _shardsPanelListGameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Enabling initializes the tutorial popup trigger and disabling disposes it; the flag also
        /// makes OnClicked report highlighted clicks.
        /// </summary>
        public void SetTutorialHighlight(bool enable)
        {
            isTutorialHighlighted = enable;
            if (enable)
            {
                _tutorialComponents.Initialize();
            }
            else
            {
                _tutorialComponents.Dispose();
            }
        }

        public void ToggleHighlightBorder(bool enable)
        {
            if ((this.ItemData?.Category == ItemCategory.Pilot ||
                 this.ItemData?.Category == ItemCategory.Guard) &&
                this.IsTiled)
            {
                this._highlightBorderShardGameObject.SetActive(enable);
            }
            else
            {
                this._highlightBorderNoShardGameObject.SetActive(enable);
            }
        }

        public void OnInformationButtonClicked()
        {
            if (this.ItemData.HasValue)
            {
                this._signalBus.Fire(new ItemInfoPopup.Signal(this.ItemData.Value, false));
            }
        }

        /// <summary>
        /// Resets anchored position, scale and size to the defaults after reparenting, so a card
        /// reused from the inactive holder does not keep its old layout there.
        /// </summary>
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
            RectTransform localRect = transform as RectTransform;
            localRect.anchoredPosition = Vector2.zero;
            localRect.SetDefaultScale();
            localRect.sizeDelta = this._defaultSizeDelta;
            this.ScrollRect = base.gameObject.GetComponentInParent<UnityEngine.UI.ScrollRect>();
        }

        public void DisplayStats()
        {
            // Requires ItemData to have a value, unlike the two compare variants below, which
            // return early for an empty slot.
            this._statController.PopulateStats(this.Stats, this.ItemData.Value);
        }

        public void DisplayComparedStats(ItemData itemData)
        {
            if (ItemData == null)
            {
                return;
            }

            this._statController.PopulateStats(this.Stats, this.ItemData.Value, itemData);
        }

        public void DisplayComparedStatsWithDeltaValue(ItemData itemData)
        {
            if (ItemData == null)
            {
                return;
            }

            // Compared against itemData, with includeAll false and includeDelta true.
            this._statController.PopulateStats(this.Stats, this.ItemData.Value, itemData,
                includeAll: false, includeDelta: true);
        }

        public void ShowList()
        {
            SetTiled(false);
        }

        public void ShowTiled()
        {
            SetTiled(true);
        }

        public void ToggleLevel(bool enable)
        {
            LevelRectTransform.gameObject.SetActive(enable);
        }

        public void ToggleAmount(bool enable)
        {
            AmountPanelGameObject.SetActive(enable);
        }

        /// <summary>
        /// Material selection: unlocked uses the default material. Locked uses gray unless shard
        /// numbers are given; then 0 shards gives dark blue, 3 of 10 gives light blue, and 10 or
        /// more of 10 gives light blue plus the shiny effect. A locked card also loses its drag
        /// handler.
        /// </summary>
        private void SetUnlockedState(bool isUnlocked, int? shardCount = null, int? costCount = null)
        {
            IsUnlocked = isUnlocked;
            ItemImage.material = isUnlocked ? _imageDefaultMaterial : _imageGrayTintMaterial;

            if (shardCount != null && costCount != null)
            {
                // These checks run in order and each can overwrite the material set before it; the
                // three conditions on shardCount do not overlap.
                if (!isUnlocked && shardCount  == 0)
                {
                    ItemImage.material = _imageDarkBlueTintMaterial;
                }

                if (!isUnlocked && shardCount > 0 && shardCount < costCount)
                {
                    ItemImage.material = _imageLightBlueTintMaterial;
                }

                if (!isUnlocked && shardCount >= costCount)
                {
                    ItemImage.material = _imageLightBlueTintMaterial;
                    _shinyChromeEffectGameObject.SetActive(true);
                }
            }

            if (!isUnlocked && _itemCardDragHandler != null)
            {
                _itemCardDragHandler.Dispose();
                _itemCardDragHandler = null;
            }
        }

        /// <summary>
        /// Unlike ToggleAmount, this always shows the badge, even for amounts of 0 or 1.
        /// </summary>
        public void SetAmount(long amount)
        {
            AmountPanelGameObject.SetActive(true);
            AmountLabel.text = amount.ToString();
        }

        private void ShowInformationButton()
        {
            InformationButtonGameObject?.SetActive(true);
        }

        private void HideInformationButton()
        {
            InformationButtonGameObject?.SetActive(false);
        }

        /// <summary>
        /// Tiled hides the stats and background. Example: a default size of (400, 200) gives 200 x
        /// 200 tiled and 400 x 200 as a list. SetupShards then moves shard display to the widgets
        /// of the new layout.
        /// </summary>
        private void SetTiled(bool isTiled)
        {
            IsTiled = isTiled;
            StatsContainer.gameObject.SetActive(isTiled == false);
            Background?.gameObject?.SetActive(isTiled == false);

            var localRect = this.transform as RectTransform;
            localRect.sizeDelta = new Vector2(isTiled ? _defaultSizeDelta.y : _defaultSizeDelta.x,
                _defaultSizeDelta.y);
            SetupShards();
        }

        private void SetQualityColors()
        {
            if (this.ItemData.HasValue)
            {
                Material itemQualityMaterial =
                    this._assetController.GetQualityMaterial(
                        ItemQualityConverter.ConvertStarRating(
                            GSItem.StarRating.GetValueOrDefault(1)));
                this.BorderImage.material = itemQualityMaterial;
                this.HeaderImage.material = itemQualityMaterial;
                this.LevelPanelImage.material = itemQualityMaterial;
                this.AmountPanelImage.material = itemQualityMaterial;
                this.LockedPanelImage.material = itemQualityMaterial;
            }
            else
            {
                var m = _assetController.GetQualityMaterial(ItemQuality.Basic);
                BorderImage.material = m;
                HeaderImage.material = m;
                LevelPanelImage.material = m;
                AmountPanelImage.material = m;
                LockedPanelImage.material = m;
            }
        }

        /// <summary>
        /// An equipped card shows the locked panel and hides the amount panel. A card that is not
        /// equipped hides the locked panel and keeps the amount panel as it was.
        /// </summary>
        private void SetLockedState(bool isEquipped)
        {
            LockedPanelGameObject.SetActive(isEquipped);
            // Reads the amount panel's current activeSelf, so ToggleAmount has to run first;
            // Initialize keeps that order.
            AmountPanelGameObject.SetActive(!isEquipped && AmountPanelGameObject.activeSelf);
        }

        /// <summary>
        /// Turns off all seven shard widgets first, so exactly one panel stays on. Max-upgraded
        /// wins over everything; otherwise current &gt;= cost shows upgrade-available (for example
        /// 12 of 10) and anything lower shows progress (for example 4 of 10), both with the
        /// fraction bound.
        /// </summary>
        private void SetShards(int currentValue, int maxValue, bool maxUpgraded)
        {
            _shardMaxPanelTiledGameObject.SetActive(false);
            _shardUpgradeAvailablePanelTiledGameObject.SetActive(false);
            _shardUpgradeAvailableArrowTiledGameObject.SetActive(false);
            _shardProgressPanelTiledGameObject.SetActive(false);

            _shardMaxPanelListGameObject.SetActive(false);
            _shardUpgradeAvailablePanelListGameObject.SetActive(false);
            _shardProgressPanelListGameObject.SetActive(false);

            if (maxUpgraded)
            {
                if (IsTiled)
                    _shardMaxPanelTiledGameObject.SetActive(true);
                else
                    _shardMaxPanelListGameObject.SetActive(true);

                return;
            }

            if (currentValue >= maxValue)
            {
                if (IsTiled)
                {
                    _shardUpgradeAvailablePanelTiledGameObject.SetActive(true);
                    _shardUpgradeAvailableArrowTiledGameObject.SetActive(true);
                    _shardUpgradeAvailableTiledLocalize.BindFraction(currentValue, maxValue);
                }
                else
                {
                    _shardUpgradeAvailablePanelListGameObject.SetActive(true);
                    _shardUpgradeAvailableListLocalize.BindFraction(currentValue, maxValue);
                }
            }
            else
            {
                if (IsTiled)
                {
                    _shardProgressPanelTiledGameObject.SetActive(true);
                    _shardProgressTiledLocalize.BindFraction(currentValue, maxValue);
                }
                else
                {
                    _shardProgressPanelListGameObject.SetActive(true);
                    _shardProgressListLocalize.BindFraction(currentValue, maxValue);
                }
            }
        }

        private void SetStars()
        {
            if (this.ItemData.HasValue)
            {
                this.StarPanelGameObject.SetActive(true);
                // A missing rating shows no stars here, while the sprite below treats it as rating
                // 1. Stars beyond the StarImages count are not shown.
                int starCount = this.GSItem.StarRating.GetValueOrDefault();
                for (int i = 0; i < this.StarImages.Count; ++i)
                    this.StarImages[i].gameObject.SetActive(i < starCount);
                this.StarImages.ForEach(
                    x => x.sprite = this._assetController
                        .GetStarSprite(ItemQualityConverter.ConvertStarRating(
                            GSItem.StarRating.GetValueOrDefault(1))));
            }
            else
                this.StarPanelGameObject.SetActive(false);
        }

        /// <summary>
        /// Stopping, then jumping to the final state leaves a reused card fully visible instead of
        /// frozen partway through an animation from its previous use.
        /// </summary>
        private void ResetAnimationStates()
        {
            ShowAnimationGroup?.StopAnimations();
            LevelUpAnimationGroup?.StopAnimations();

            ShowAnimationGroup?.SetToFinalState();
            LevelUpAnimationGroup?.SetToFinalState();
        }

        #endregion

        /// <summary>
        /// Memory pool for cards: Reinitialize runs Initialize with the spawn params, and despawned
        /// cards are disposed and reparented under the injected inactive transform.
        /// </summary>
        public class Pool : MonoMemoryPool<CreationParams, ItemCard>
        {
            private Transform _inactiveTransform;

            [Inject]
            public void Construct(Transform inactiveTransform)
            {
                _inactiveTransform = inactiveTransform;
            }

            /// <summary>
            /// Called by the pool on every spawn, so Initialize runs for each reuse and not only on
            /// first creation.
            /// </summary>
            protected override void Reinitialize(CreationParams creationParams, ItemCard item)
            {
                item.Initialize(creationParams);
            }

            protected override void OnDespawned(ItemCard item)
            {
                item.Dispose();
                // SetParent also resets scale and size, so parked cards share one layout.
                item.SetParent(_inactiveTransform);
                base.OnDespawned(item);
            }

            protected override void OnDestroyed(ItemCard item)
            {
                item.Dispose();

                base.OnDestroyed(item);
            }
        }

        /// <summary>
        /// Immutable spawn settings except EquipmentView, which is the only field left writable.
        /// </summary>
        public class CreationParams
        {
            public readonly ItemData? ItemData;
            public readonly ItemData[] RelatedItems;
            public readonly RectTransform Parent;
            public readonly bool IsTiled;
            public readonly ItemCategory? CurrentItemCategory;
            public readonly bool IsEquipped;
            public readonly bool ShowInformationButton;
            public readonly bool AddDragHandlerComponent;
            public readonly bool IsDragEquipSetup;
            public readonly ContextType Context;
            public readonly int ShardQuantity;
            public Equipment.EquipmentView EquipmentView;

            public enum ContextType
            {
                UnitDetailsPanel,
                InventoryPanel_List,
                RewardPanel,
                FormationView_UnitDetailsPopup,
                ItemInfoPopup,
                CollectionPanel,
                InventoryPanel_SelectedItem,
                InventoryPanel_Shard,
            }

            /// <summary>
            /// Defaults describe a plain card: not equipped, no info button, no drag handler, and
            /// drag-to-equip on whenever a drag handler is requested.
            /// </summary>
            public CreationParams(ItemData? itemData, RectTransform parent, bool isTiled,
                ContextType context, ItemCategory? currentItemCategory = null,
                bool isEquipped = false, bool showInformationButton = false, bool addDragHandlerComponent = false,
                bool isDragEquipSetup = true, Equipment.EquipmentView equipmentView = null, int shardQuantity = 0,
                ItemData[] relatedItems = null)
            {
                this.ItemData = itemData;
                this.Parent = parent;
                this.IsTiled = isTiled;
                this.Context = context;
                this.CurrentItemCategory = currentItemCategory;
                this.IsEquipped = isEquipped;
                this.ShowInformationButton = showInformationButton;
                this.AddDragHandlerComponent = addDragHandlerComponent;
                this.IsDragEquipSetup = isDragEquipSetup;
                this.EquipmentView = equipmentView;
                this.ShardQuantity = shardQuantity;
                this.RelatedItems = relatedItems;
            }
        }
    }
}
