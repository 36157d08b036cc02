/*
 * Drives one item panel that levels, upgrades or unlocks the selected item, with cost widgets,
 * progress bars and action buttons. SetItem (or SetItemCard) resolves the item's game definition
 * and category. Guards and pilots go to the upgrade or unlock view; every other category goes to a
 * level slider. GetCost asks the crafting controller for a price, and the asynchronous callbacks
 * rebuild the cost widgets held in _costs and set which buttons are enabled. Upgrade may submit
 * the squad first, then blocks the UI and sends the request; HandleNewItem reloads the returned
 * item and releases the block after half a second.
 */
using CaldaNex.Control;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.UI;
using CaldaNex.UI.Button;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Tooltip;
using CaldaNex.View.Formation;
using CaldaNex.Data.Squads;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Common;
using CaldaNex.Hangar;
using CaldaNex.View.Common.Pilot;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Blocker = CaldaNex.UI.Popup.Blocker;

namespace CaldaNex.View.Equipment
{
    /// <summary>
    /// Zenject builds this through Construct, then calls Initialize and Dispose, which bracket the
    /// inventory subscription through which UpdateInventory is called.
    /// </summary>
    public class EquipmentUpgrader : MonoBehaviour, IInitializable, IDisposable, Interfaces.IInventoryObserver
    {
        /// <summary>
        /// Controller references, assigned once in Construct and used by every method below.
        /// </summary>
        private Interfaces.ICraftingController   _craftingController;
        private Interfaces.IEquipmentController  _equipmentController;
        private Interfaces.IInventoryController  _inventoryController;
        private Interfaces.IAssetController       _assetController;
        private Interfaces.IStatController       _statController;
        private Interfaces.IGameItemController    _gameItemController;
        private Interfaces.ICharacterController  _characterController;
        private Interfaces.ISquadController      _squadController;
        private Interfaces.ILocalizationController _localizationController;

        /// <summary>
        /// Creates the cost widgets under the cost transforms; each widget created here is also
        /// added to _costs so that it can be destroyed later.
        /// </summary>
        private SalaryReward.Factory         _costFactory;
        private ItemCollectionService        _itemCollectionService;
        private SignalBus                    _signalBus;

        /// <summary>
        /// Null means no item is selected; GetCost, Unlock, Upgrade and HandleUpgradeOrLevelUp do
        /// nothing or disable buttons in that state.
        /// </summary>
        private ItemData?               _itemData;
        /// <summary>
        /// Game-item definition of the selected item, fetched in SetItem and read for category,
        /// base stats and stat modifiers.
        /// </summary>
        private GSItem                  _gsItem;
        private ItemCategory            _currentItemCategory;
        private ItemCard                _itemCard;
        /// <summary>
        /// Before each rebuild, every widget in this list is destroyed and the list is cleared, so
        /// it only holds the costs on screen.
        /// </summary>
        private List<SalaryReward>      _costs;

        // ── Leveling Tab ─────────────────────────────────────────────────
        [SerializeField, TabGroup("Leveling")] private RectTransform  _levelCostTransform;
        [SerializeField, TabGroup("Leveling")] private RectTransform   _levelTransform;
        /// <summary>
        /// Its value is the target level for leveling; Upgrade reads it into _targetLevel.
        /// </summary>
        [SerializeField, TabGroup("Leveling")] private Slider          _costSlider;
        [SerializeField, TabGroup("Leveling")] private Button          _addButton;
        [SerializeField, TabGroup("Leveling")] private Button          _subButton;
        [SerializeField, TabGroup("Leveling")] private I2.Loc.Localize _levelLabel;
        [SerializeField, TabGroup("Leveling")] private I2.Loc.Localize _maxLevelLabel;

        // ── Upgrade Tab ──────────────────────────────────────────────────
        [SerializeField, TabGroup("Upgrade")] private RectTransform      _upgradeCostTransform;
        [SerializeField, TabGroup("Upgrade")] private RectTransform      _upgradeTransform;
        [SerializeField, TabGroup("Upgrade")] private Slider             _upgradeIncompleteSlider;
        [SerializeField, TabGroup("Upgrade")] private Slider             _upgradeCompleteSlider;
        [SerializeField, TabGroup("Upgrade")] private I2.Loc.Localize    _upgradeBarLabel;
        [SerializeField, TabGroup("Upgrade")] private I2.Loc.Localize    _maxUpgradeBarLabel;
        [SerializeField, TabGroup("Upgrade")] private Image              _upgradeItemCategoryImage;
        [SerializeField, TabGroup("Upgrade")] private TooltipDisplayer   _upgradeItemCostTooltip;

        // ── Unlock Tab ───────────────────────────────────────────────────
        [SerializeField, TabGroup("Unlock")] private RectTransform      _unlockCostTransform;
        [SerializeField, TabGroup("Unlock")] private RectTransform      _unlockTransform;
        [SerializeField, TabGroup("Unlock")] private Slider             _unlockIncompleteSlider;
        [SerializeField, TabGroup("Unlock")] private Slider             _unlockCompleteSlider;
        [SerializeField, TabGroup("Unlock")] private I2.Loc.Localize    _unlockBarLabel;
        /// <summary>
        /// Only ever hidden, in SetUnlock.
        /// </summary>
        [SerializeField, TabGroup("Unlock")] private I2.Loc.Localize    _unlockadeBarLabel;
        [SerializeField, TabGroup("Unlock")] private Image              _unlockItemCategoryImage;
        [SerializeField, TabGroup("Unlock")] private TooltipDisplayer   _unlockItemCostTooltip;

        // ── References ───────────────────────────────────────────────────
        [SerializeField, TabGroup("Reference")] private  ItemInfoPopup   _itemInfoPopup;
        [SerializeField, TabGroup("Reference")] private  ButtonMeta      _levelButton;
        [SerializeField, TabGroup("Reference")] private  ButtonMeta      _enhanceButton;
        [SerializeField, TabGroup("Reference")] private  ButtonMeta      _unlockButton;

        /// <summary>
        /// Decides the path: Guard and Pilot use upgrade or unlock, and all other categories use
        /// the level slider.
        /// </summary>
        private bool IsGuardOrPilot =>
            _currentItemCategory == ItemCategory.Guard ||
            _currentItemCategory == ItemCategory.Pilot;

        /// <summary>
        /// Stores the dependencies and wires the slider; this must run before SetItem, because
        /// SetItem uses the controllers and _costs.
        /// </summary>
        [Inject]
        public void Construct(
            Interfaces.IAssetController assetController,
            Interfaces.IEquipmentController equipmentController,
            Interfaces.ICraftingController craftingController,
            Interfaces.IInventoryController inventoryController,
            Interfaces.IStatController statController,
            Interfaces.IGameItemController gameItemController,
            Interfaces.ISquadController squadController,
            Interfaces.ICharacterController characterController,
            Interfaces.ILocalizationController localizationController,
            SalaryReward.Factory costFactory,
            ItemCollectionService itemCollectionService,
            SignalBus signalBus)
        {
           _equipmentController     = equipmentController;
            // The upgrade tooltip stays disabled until OnGetUpgradeCost finds a non-blank item
            // name.
            _upgradeItemCostTooltip.Disabled = true;
            _inventoryController     = inventoryController;
            _localizationController  = localizationController;
            _squadController         = squadController;
            _costs                   = new List<SalaryReward>();
           _assetController          = assetController;
           _characterController      = characterController;
            _gameItemController      = gameItemController;
            _statController          = statController;
            _craftingController       = craftingController;
            _costFactory             = costFactory;
            _itemCollectionService   = itemCollectionService;
            // Every change of the slider value, including the assignments in SetItem, GetCost and
            // AddLevel, re-runs GetCost, so a new cost request follows each change.
            _costSlider.onValueChanged.AddListener(x => GetCost());
            _signalBus = signalBus;
        }

        // ── API ──────────────────────────────────────────────────────────

        public void SetItemCard(ItemCard itemCard)
        {
            // The card must be stored first, because SetItem and the cost callbacks write stats
            // into _itemCard.Stats.
            _itemCard = itemCard;
            SetItem(itemCard.ItemData);
        }

        public void SetItem(ItemData? itemData)
        {
            // Clears stats from the previous item before anything new is shown.
            if (_itemCard != null)  _statController.ClearStats(_itemCard.Stats);

            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            // Null branch: hides both views and shows a locked slider from 1 to the character
            // level, with the label showing the value over the maximum.
            if (itemData == null)
            {
                _itemData = null;
                _upgradeTransform.gameObject.SetActive(false);
                _levelTransform.gameObject.SetActive(false);
                if (_unlockTransform) _unlockTransform.gameObject.SetActive(false);
                _upgradeItemCostTooltip.Disabled = true;

                _costSlider.wholeNumbers = true;
                _costSlider.minValue     = 1;
                _costSlider.maxValue     = _characterController.Level;
                // With character level 10, this gives min 1, max 10 and value 2, so the label
                // reads 2 of 10.
                _costSlider.value        = _costSlider.minValue + 1;
                _costSlider.interactable = false;
                _addButton.interactable  = false;
                _subButton.interactable  = false;

                _levelLabel.BindFraction((int)_costSlider.value, (int)_costSlider.maxValue);
                return;
            }

            if (_unlockTransform) _unlockTransform.gameObject.SetActive(false);

            _itemData       = itemData.Value;
            _gsItem         = _gameItemController.GetItem(_itemData?.Id);
            // The item can arrive without its game definition. Because the nullable wraps a value
            // type, the code copies it to a local, fills in the definition and assigns it back.
            if (_itemData?.GameItemData.BaseStats == null)
            {
                var withGameItem = _itemData.Value;
                withGameItem.GameItemData = _gsItem;
                _itemData = withGameItem;
            }

            // A missing CategoryID becomes category 0.
            _currentItemCategory = (ItemCategory)_gsItem.CategoryID.GetValueOrDefault(0);   
            _upgradeItemCategoryImage.sprite = _assetController.GetItemCategoryIcon(_currentItemCategory, IconSize.Small);

            _upgradeTransform.gameObject.SetActive(IsGuardOrPilot);
            _levelTransform.gameObject.SetActive(!IsGuardOrPilot);

            // Buttons start disabled and are enabled only by a cost callback.
            _levelButton.IsInteractable = _enhanceButton.IsInteractable = false;

            if (!IsGuardOrPilot)
            {
                _costSlider.wholeNumbers = true;
                _costSlider.interactable = true;
                // The range runs from the item's current level (1 if unset) to the character
                // level.
                _costSlider.minValue = _itemData.Value.Level.GetValueOrDefault(1);
                _costSlider.maxValue = _characterController.Level;
                _levelButton.IsInteractable = _enhanceButton.IsInteractable = false;

                // Item level 4 and character level 10 give min 4 and value 5. Item level 9 gives
                // min 9, and since 10 >= 10 the value is 10.
                _costSlider.value = (_costSlider.minValue + 1) >= _costSlider.maxValue
                    ? _costSlider.maxValue
                    : _costSlider.minValue + 1;

                // When the item's level equals the character level, the range is shifted to
                // level..level+1 and locked at the top. With both at 10, min is 10, max 11 and
                // value 11; OnGetLevelingCost then finds max 11 above level 10, so levelAllowed is
                // false and the buttons stay off.
                if (_itemData.Value.Level != null && _itemData.Value.Level.Value == _characterController.Level)
                {
                    _costSlider.maxValue = _characterController.Level + 1;
                    _costSlider.minValue = _characterController.Level;
                    _costSlider.value = _costSlider.maxValue;
                    _costSlider.interactable = false;
                    _levelButton.IsInteractable = false;
                }

                GetCost();
            }
            else
            {
                // Guards and pilots also refresh the hangar guard and pilot visuals through
                // signals.
                _signalBus.Fire(new UpdateHangarGuardsSignal());
                _signalBus.Fire(new UpdatePilotVisualsSignal());
                // If the collection marks this item as maxed, only its stats are shown (the item
                // compared with itself) and no cost is requested.
                if (_itemCollectionService.GenerateCollectionItemData(ECollectionTypeOfPanel.Both)
                    .FirstOrDefault(x => x.Item.Id == itemData.Value.Id).IsMax)
                {
                    _statController.PopulateStats(_itemCard.Stats, _itemData.Value, _itemData.Value);
                }
                else
                {
                    GetCost();
                }
            }
        }

        /// <summary>
        /// Routes the request by category: guards and pilots get an upgrade cost or the unlock
        /// view, and other items get a leveling cost for the slider's target level.
        /// </summary>
        private void GetCost(bool force = false)
        {
            if (_itemData == null)
            {
                _levelButton.IsInteractable = _enhanceButton.IsInteractable = false;
                return;
            }

            if (IsGuardOrPilot)
            {
                var item = _itemData.Value;
                // The ??= only fills Unlocked when it is null, taking the value from the inventory
                // copy that has the same Id.
                item.Unlocked ??= _inventoryController.Inventory.Items
                    .FirstOrDefault(x => x.Id == item.Id).Unlocked;
                _itemData = item;

                // Items with no unlock cost, or already unlocked, go to upgrade pricing; locked
                // items with an unlock cost show the unlock view.
                if (_itemData.Value.GameItemData.UnlockCost == null ||
                     _itemData.Value.Unlocked == true)
                {
                    _craftingController.GetUpgradeCost(_itemData.Value, data => OnGetUpgradeCost(data));
                }
                else
                {
                    SetUnlock(_itemData.Value);
                }
            }
            else
            {
                // If the target is below one level above the current level, the slider is raised.
                // That assignment fires the listener, which calls GetCost again and then makes the
                // request. For example, min 4 and value 4 becomes 5, and the cost for level 5 is
                // requested.
                if (_costSlider.value < _costSlider.minValue + 1)
                    _costSlider.value = _costSlider.minValue + 1;
                else
                    _craftingController.GetLevelingCost(_itemData.Value, (int)_costSlider.value, data => OnGetLevelingCost(data));
            }
        }

        /// <summary>
        /// Shows the unlock view: stat comparison, the item needed to unlock, owned against needed,
        /// and button state.
        /// </summary>
        private void SetUnlock(ItemData itemDataValue)
        {
            // Without an unlock cost or an unlock view, it only clears the cost widgets and hides
            // the view.
            if (itemDataValue.GameItemData.UnlockCost == null || _unlockTransform== null)
            {
                _costs.ForEach(x => Destroy(x.gameObject));
                _costs.Clear();
                
                if (_unlockTransform) _unlockTransform.gameObject.SetActive(false);
                return;
            }
            
            _upgradeTransform.gameObject.SetActive(false);
            _unlockTransform.gameObject.SetActive(true);
            _unlockadeBarLabel.gameObject.SetActive(false);

            // Compares the item's current stats with the definition's base stats, or with its
            // first stat modifier when there are no base stats. If neither exists, no stats are
            // filled.
            if (_gsItem.BaseStats != null)
                _statController.PopulateStats(
                    _itemCard.Stats,
                    _statController.GetItemStats(itemDataValue),
                    _gsItem.BaseStats);
            else if (_gsItem.StatsModifiers.FirstOrDefault() != null)
                _statController.PopulateStats(
                    _itemCard.Stats,
                    _statController.GetItemStats(itemDataValue),
                    _gsItem.StatsModifiers.FirstOrDefault());

            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            // The unlock price is one item type with a count; both are cast to int.
            var unlockCostItem = new ItemData
            {
                Id    = (int)itemDataValue.GameItemData.UnlockCost.itemID,
                Count = (int)itemDataValue.GameItemData.UnlockCost.itemCount
            };

            // Counts the copies available for unlocking, given the current squad and the selected
            // item.
            int availableItems = _inventoryController.GetAvailableItemsCountForPilotAndGuard(
                _squadController.CurrentSquad, unlockCostItem, _itemData);

            var itemName = _gameItemController.GetItemName(unlockCostItem.Id);
            if (!string.IsNullOrWhiteSpace(itemName))
            {
                _unlockItemCostTooltip.Message   = itemName;
                _unlockItemCostTooltip.Disabled  = false;
            }

            // A null count makes needed 0, so any non-negative available count is enough.
            int needed = unlockCostItem.Count ?? 0;
            _unlockBarLabel
                .BindGSItem(_gsItem)
                .BindFraction(availableItems, needed);

         
            _unlockBarLabel.gameObject.SetActive(true);
            _unlockadeBarLabel.gameObject.SetActive(false);

            // For example, 3 owned with 5 needed puts the incomplete bar at 3 of 5 and disables
            // the buttons; 5 or more shows the complete bar instead.
            bool enoughToUnlock = availableItems >= needed;

            _unlockIncompleteSlider.minValue = 0f;
            _unlockIncompleteSlider.maxValue = needed;
            _unlockIncompleteSlider.value    = availableItems;

            // One flag enables or disables the level, enhance and unlock buttons together.
            _levelButton.IsInteractable = _enhanceButton.IsInteractable = _unlockButton.IsInteractable = enoughToUnlock;
            _unlockCompleteSlider.gameObject.SetActive(enoughToUnlock);
            _unlockIncompleteSlider.gameObject.SetActive(!enoughToUnlock);
        }

        /// <summary>
        /// The callback reloads the returned item through SetItem, so once it is unlocked, GetCost
        /// shows upgrade pricing.
        /// </summary>
        public void Unlock()
        {
            if (_itemData != null)
                _inventoryController.Unlock((ItemData)_itemData,
                    itemData => OnUnlockCompleted(itemData));
        }
        private void OnUnlockCompleted(ItemData itemData)
        {
            SetItem(itemData);
             _itemInfoPopup?.UpdateItem(itemData);
        }
        
        /// <summary>
        /// Records the target level and finds which squad unit wears this exact item (same Id and
        /// Level). The loop does not stop early, so the last matching unit wins, and -1 remains if
        /// none match.
        /// </summary>
        public void Upgrade()
        {
            if (_itemData == null)
                return;

            _targetLevel = (int)_costSlider.value;
            _unitIndex   = -1;

            foreach (var unit in _squadController.CurrentSquad.Units)
            {
                var gsItem           = _gameItemController.GetItem(_itemData);
                var category         = (ItemCategory)gsItem.CategoryID.GetValueOrDefault(0);
                if (unit[category] == null ||
                    unit[category].Value.Id    != _itemData.Value.Id ||
                    unit[category].Value.Level != _itemData.Value.Level) continue;
                    
                _unitIndex = unit.Index;
            }

            // if squad has unsaved changes OR the item itself is a temp placeholder
            if (_squadController.IsSquadModified ||
                (!string.IsNullOrWhiteSpace(_itemData.Value.EquipmentId) &&
                _itemData.Value.EquipmentId.StartsWith("temp_")))
            {
                _squadController.SubmitTemplateSquad(
                    _squadController.CurrentSquad,
                    result =>
                    {
                        if (!string.IsNullOrEmpty(_itemData.Value.EquipmentId))
                        {
                            // After submission, an item with a temp_ id is replaced by the entry
                            // now in the matched unit's slot; this happens only when a unit was
                            // found.
                            if (_itemData.Value.EquipmentId.StartsWith("temp_") && _unitIndex != -1)
                                UpdateItemEquipmentId(_unitIndex);
                        }
                        HandleUpgradeOrLevelUp();
                    });
                return;
            }

            HandleUpgradeOrLevelUp();
        }

        /// <summary>
        /// Reads the slot of the item's category from the given unit. A null slot makes _itemData
        /// null, so HandleUpgradeOrLevelUp then returns without sending anything.
        /// </summary>
        private void UpdateItemEquipmentId(int unitIndex)
        {
            var gsItem  = _gameItemController.GetItem(_itemData);
            var category = (ItemCategory)gsItem.CategoryID.GetValueOrDefault(0);

            _itemData    = _squadController.CurrentSquad.Units[unitIndex][category];
        }

        /// <summary>
        /// Locks buttons and shows a loading blocker before the request; only DelayedUnblock,
        /// reached through HandleNewItem, releases both.
        /// </summary>
        private void HandleUpgradeOrLevelUp()
        {
            if (_itemData == null) return;

            FusionButton.SetBlock(true);        // lock UI

            _signalBus.Fire(new Blocker.Signal(
                Blocker.Source.GameSparks,
                Blocker.Status.Loading,
                GetType().Name,
                false,
                true));

            // Guards and pilots are upgraded one step, and other items are leveled to the
            // _targetLevel recorded in Upgrade.
            if (IsGuardOrPilot)
            {
                _craftingController.UpgradeItem(_itemData.Value,
                    response => OnItemUpgraded(response));
            }
            else
            {
                _craftingController.LevelItem(_itemData.Value, _targetLevel,
                    response => OnItemLeveled(response));
            }
        }


        /// <summary>
        /// Both responses come down to the new ItemData, which goes through HandleNewItem.
        /// </summary>
        private void OnItemUpgraded(UpgradeItemResponse response)
        {
            HandleNewItem(response.CraftingDetails.NewItem);
        }

        private void OnItemLeveled(LevelItemResponse response)
        {
            HandleNewItem(response.UpgradeDetails.NewItemData);
        }

        private void HandleNewItem(ItemData newItemData)
        {
            // The new item keeps the previous EquipmentId, so later squad matching and temp_
            // checks still see it.
            newItemData.EquipmentId = _itemData.Value.EquipmentId;
            // SetItem rebuilds the whole panel for the new item; the GetCost call after it
            // requests prices once more.
            SetItem(newItemData);
            StartCoroutine(DelayedUnblock());
            GetCost(); 
            
            if(_itemInfoPopup != null)
                _itemInfoPopup.UpdateItem(newItemData);
        }
        
        /// <summary>
        /// Waits half a second, then unlocks buttons and sends the Complete blocker signal that
        /// matches the Loading one.
        /// </summary>
        private IEnumerator DelayedUnblock()
        {
            yield return new WaitForSeconds(0.5f);
            FusionButton.SetBlock(false);
            _signalBus.Fire(new Blocker.Signal(
                Blocker.Source.GameSparks,
                Blocker.Status.Complete,
                GetType().Name,
                false,
                true));
        }

        /// <summary>
        /// Compares the stats at the target level with the stats at the current level, using the
        /// synchronous cost lookup for the current level and falling back to base stats when that
        /// lookup returns null.
        /// </summary>
        private void OnGetLevelingCost(GetItemLevelCostResponse response)
        {
            var oldItem = _craftingController.GetLevelingCost(_itemData.Value, _itemData.Value.Level.GetValueOrDefault()); 
            var oldGsItem = _gameItemController.GetItem(_itemData.Value.Id);
            
            _statController.PopulateStats(_itemCard.Stats,
                response.upgradeDetails.NewStats.Stats,
                oldItem is null ? oldGsItem.BaseStats : oldItem.upgradeDetails.NewStats.Stats);

            bool hasEnoughCredits = _characterController.Balances.Credits >= response.upgradeDetails.Cost;
            // For example, with min 4, max 10 and value 4, isMinSlider is true and the level
            // buttons stay off; at value 10, isMaxSlider disables the add button.
            bool isMaxSlider      = (int)_costSlider.maxValue <= (int)_costSlider.value;
            bool isMinSlider      = (int)_costSlider.minValue >= (int)_costSlider.value;
            // Fails when max exceeds the character level, which happens in the locked max-level
            // range set in SetItem.
            bool levelAllowed     = _itemData.Value.Level.GetValueOrDefault(1) <= _costSlider.maxValue &&
                                    _costSlider.maxValue <= _characterController.Level;

            _levelButton.IsInteractable = _enhanceButton.IsInteractable =
                hasEnoughCredits && levelAllowed && !isMinSlider;

            _addButton.interactable = !isMaxSlider;
            // Subtraction is allowed only above min+1, the same floor SubtractLevel enforces.
            _subButton.interactable = !isMinSlider && levelAllowed && _costSlider.value > _costSlider.minValue + 1;

            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            if (response.upgradeDetails.Consumables != null)
            {
                foreach (var consumedItem in response.upgradeDetails.Consumables)
                {
                    // Each consumable becomes a widget with its category icon and count (1 if
                    // unset), has no balance value, and sits under the leveling cost area.
                    var cost = _costFactory.Create(
                        _assetController.GetItemCategoryIcon(
                            (ItemCategory)_gameItemController.GetItem(consumedItem.Id)
                                .CategoryID.GetValueOrDefault(), IconSize.Small),
                        consumedItem.Count.GetValueOrDefault(1), null, _levelCostTransform);
                    cost.UseBlueHue();
                    cost.SetTooltip(_gameItemController.GetItemName(consumedItem.Id.Value));

                    // A shortage is checked only for positive counts, against the copies available
                    // for the target level.
                    if (consumedItem.Count > 0)
                    {
                        int available = _inventoryController.GetAvailableItemsCount(
                            _squadController.CurrentSquad, consumedItem, _itemData,
                            (int)_costSlider.value);
                        cost.SetAsDeficit(consumedItem.Count > available);
                    }
                    _costs.Add(cost);
                   
                }
            }

            // The credit widget is always added, even when the cost is zero.
            var creditCost = _costFactory.Create(
                _assetController.GetCurrencyIcon(Currencies.Credits),
                response.upgradeDetails.Cost, _characterController.Balances.Credits,
                _levelCostTransform);
            creditCost.SetAsDeficit(_characterController.Balances.Credits < response.upgradeDetails.Cost);
            creditCost.SetTooltip(_localizationController.GetTranslation("Common/StandardCurrency"));
            _costs.Add(creditCost);

            // Any widget marked as short disables the level button; the enhance button keeps the
            // state set above.
            if (_costs.Any(x => x.PlayerIsDeficient))
                _levelButton.IsInteractable = false;

            // Shows the current level over the target, or over the slider maximum when the level
            // is not allowed. With both at 10 it reads 10 over 11.
            _levelLabel.BindFraction(_itemData.Value.Level.GetValueOrDefault(1),
                levelAllowed ? (int)_costSlider.value : (int)_costSlider.maxValue);
        }

        /// <summary>
        /// Builds the upgrade view from the response; a null craftingDetails is shown as fully
        /// upgraded, with the complete bar, the max label and no costs.
        /// </summary>
        private void OnGetUpgradeCost(GetItemUpgradeCostResponse response)
        {
            if (response.craftingDetails == null)
            {
                _levelButton.IsInteractable = _enhanceButton.IsInteractable = false;
                _upgradeCompleteSlider.gameObject.SetActive(true);
                _upgradeIncompleteSlider.gameObject.SetActive(false);
                _costs.ForEach(x => Destroy(x.gameObject));
                _costs.Clear();
                _maxUpgradeBarLabel.gameObject.SetActive(true);
                _upgradeBarLabel.gameObject.SetActive(false);
                return;
            }

            if (_unlockTransform) _unlockTransform.gameObject.SetActive(false);
            _maxUpgradeBarLabel.gameObject.SetActive(false);

            _gameItemController.GetItem(response.craftingDetails.NewItem);

            // Compares the stats of the upgraded item with the definition's base stats, or with
            // its first modifier, as SetUnlock does.
            if (_gsItem.BaseStats != null)
                _statController.PopulateStats(
                    _itemCard.Stats,
                    _statController.GetItemStats(response.craftingDetails.NewItem),
                    _gsItem.BaseStats);
            else if (_gsItem.StatsModifiers.FirstOrDefault() != null)
                _statController.PopulateStats(
                    _itemCard.Stats,
                    _statController.GetItemStats(response.craftingDetails.NewItem),
                    _gsItem.StatsModifiers.FirstOrDefault());

            _costs.ForEach(x => Destroy(x.gameObject));
            _costs.Clear();

            // Credit and sparks widgets are added only for positive amounts, each marked short
            // when the balance is below the price.
            if (response.craftingDetails.Cost.Balance.Credits > 0)
            {
                var c = _costFactory.Create(
                    _assetController.GetCurrencyIcon(Currencies.Credits),
                    response.craftingDetails.Cost.Balance.Credits,
                    _characterController.Balances.Credits,
                    _upgradeCostTransform);
                c.SetAsDeficit(_characterController.Balances.Credits < response.craftingDetails.Cost.Balance.Credits);
                c.SetTooltip(_localizationController.GetTranslation("Common/StandardCurrency"));
                _costs.Add(c);
            }

            if (response.craftingDetails.Cost.Balance.Sparks > 0)
            {
                var c = _costFactory.Create(
                    _assetController.GetCurrencyIcon(Currencies.Sparks),
                    response.craftingDetails.Cost.Balance.Sparks,
                    _characterController.Balances.Sparks,
                    _upgradeCostTransform);
                c.SetAsDeficit(_characterController.Balances.Sparks < response.craftingDetails.Cost.Balance.Sparks);
                c.SetTooltip(_localizationController.GetTranslation("Common/PremiumCurrency"));
                _costs.Add(c);
            }

            // When the required item is the same type as the one being upgraded, it gets the
            // upgraded item's EquipmentId before the available copies are counted.
            var itemData = response.craftingDetails.Cost.ItemsData;
            if (itemData.Id == _itemData.Value.Id)
                itemData.EquipmentId = _itemData.Value.EquipmentId;

            int availableItems = _inventoryController.GetAvailableItemsCountForPilotAndGuard(
                _squadController.CurrentSquad, itemData, _itemData);

            var itemName = _gameItemController.GetItemName(itemData.Id);
            if (!string.IsNullOrWhiteSpace(itemName))
            {
                _upgradeItemCostTooltip.Message   = itemName;
                _upgradeItemCostTooltip.Disabled  = false;
            }

            // A null count makes needed 0, as in SetUnlock.
            int needed = itemData.Count ?? 0;
            _upgradeBarLabel
                .BindGSItem(_gsItem)
                .BindFraction(availableItems, needed);

         
            _upgradeBarLabel.gameObject.SetActive(true);
            
            // Requires both currencies to be affordable, through CanDoTransaction, and enough
            // copies of the item; one flag then sets the buttons and switches the bars.
            bool hasEnoughCredits =
                GSBalance.CanDoTransaction(_characterController.Balances, response.craftingDetails.Cost.Balance) &&
                availableItems >= needed;

            _upgradeIncompleteSlider.minValue = 0f;
            _upgradeIncompleteSlider.maxValue = needed;
            _upgradeIncompleteSlider.value    = availableItems;

            _levelButton.IsInteractable   = _enhanceButton.IsInteractable = hasEnoughCredits;
            _upgradeCompleteSlider.gameObject.SetActive(hasEnoughCredits);
            _upgradeIncompleteSlider.gameObject.SetActive(!hasEnoughCredits);
        }

        /// <summary>
        /// Any inventory change re-runs the cost request for the current item; the changed items
        /// themselves are not read.
        /// </summary>
        public void UpdateInventory(params ItemData[] changes)
        {
            GetCost(true);
        }

        /// <summary>
        /// Slider assignment is clamped to its maximum by Unity, and a real change fires the
        /// listener, which calls GetCost.
        /// </summary>
        public void AddLevel()
        {
            _costSlider.value++;
        }

        /// <summary>
        /// Stops at one level above the current level, so the slider never targets the item's own
        /// level.
        /// </summary>
        public void SubtractLevel()
        {
            if (_costSlider.value <= _costSlider.minValue + 1)
                return;
            _costSlider.value--;
        }
        
        /// <summary>
        /// Set in Upgrade and read later in the squad-submit callback and in
        /// HandleUpgradeOrLevelUp.
        /// </summary>
        private int _unitIndex = -1;
        private int _targetLevel = -1;

        // ── Zenject lifecycle ────────────────────────────────────────────
        public void Initialize() => _inventoryController.Subscribe(this);
        public void Dispose()     => _inventoryController.Unsubscribe(this);
    }
}
