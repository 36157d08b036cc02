/*
 * Levels and star-upgrades items through the server and turns each response into inventory
 * changes, balance signals and crafting events. It is registered with the inventory controller as
 * a modifier. It raises OnInventoryModified with new items (and negative counts for consumed ones)
 * and OnInventoryItemsChanged with updated existing stacks. An upgrade that produces a guard or
 * pilot also places the new item into every squad unit that held the old one. Cost queries are
 * answered from cloud-synced cache data when it exists, computed locally with
 * ItemLevelingCalculator, and otherwise fetched from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using Zenject;

namespace CaldaNex.Control
{
    public class CraftingController : ICraftingController, IInventoryModifier
    {
        private readonly SignalBus _signalBus;
        private readonly GamesparksController _gamesparksController;
        private readonly ICharacterController _characterController;
        private readonly ICloudSyncController _cloudSyncController;
        private readonly IGameItemController _gameItemController;
        private readonly IInventoryController _inventoryController;
        private readonly ISquadController _squadController;
        public event EventHandler<ItemData[]> OnInventoryModified;
        public event EventHandler<ItemData[]> OnInventoryItemsChanged;
        public event EventHandler<ItemData.ChangeSignal> OnItemCrafted;

        [Inject]
        public CraftingController(SignalBus signalBus, GamesparksController gamesparksController,
            ICharacterController characterController, ICloudSyncController cloudSyncController,
            IInventoryController inventoryController, IGameItemController gameItemController, ISquadController squadController)
        {
            _signalBus = signalBus;
            _squadController = squadController;
            _gamesparksController = gamesparksController;
            _characterController = characterController;
            _cloudSyncController = cloudSyncController;
            _inventoryController = inventoryController;
            _gameItemController = gameItemController;

            // Registers this object so the inventory controller can listen to the inventory events
            // above.
            _inventoryController.Subscribe(this);
        }


        public void LevelItem(ItemData itemData, int targetLevel, Action<LevelItemResponse> onLevel)
        {
            // The server may send the text "null" as the equipment id, and it is turned into a
            // real null here. OnLevelItem runs before the caller's callback, so the inventory is
            // already updated by the time onLevel sees the response.
            _gamesparksController.LevelItem(response =>
            {
                if (response?.UpgradeDetails?.NewItemData != null)
                {
                    if (!string.IsNullOrEmpty(response.UpgradeDetails.NewItemData.EquipmentId))
                    {
                        if (response.UpgradeDetails.NewItemData.EquipmentId == "null")
                        {
                            // A local copy is changed and then assigned back, which stores the
                            // change whether ItemData is a value type or a reference type.
                            ItemData newitem = response.UpgradeDetails.NewItemData;
                            newitem.EquipmentId = null;
                            response.UpgradeDetails.NewItemData = newitem;
                        }
                    }
                }

                OnLevelItem(itemData, response);
                onLevel?.Invoke(response);
            }, null, itemData, targetLevel);
        }

        /// <summary>
        /// The old stack is found by both id and level, so a stack of the same item at a different
        /// level is left alone. Example: leveling one item from a stack of 3 reports that stack
        /// with count 2 through OnInventoryItemsChanged, and the server's new item with count 1
        /// through OnInventoryModified.
        /// </summary>
        private void OnLevelItem(ItemData oldItemData, LevelItemResponse response)
        {
            var inventoryItems = new List<ItemData>();
            var usedData = new List<ItemData>();
            ItemData itemsToUpdate = _inventoryController.Inventory.Items.FirstOrDefault(x =>
                x.Id == response.UpgradeDetails.OldItemData.Id && x.Level == response.UpgradeDetails.OldItemData.Level);
            _signalBus.Fire(new BalanceTransactionSignal(null, null, response.DeltaBalance, "LevelItemResponse"));
            ItemData newdData = response.UpgradeDetails.NewItemData;
            // The leveled item keeps the equipment slot of the item it came from; the value from
            // oldItemData replaces whatever the server sent.
            newdData.EquipmentId = oldItemData.EquipmentId;
            newdData.Count = 1;
            inventoryItems.Add(newdData);
            ItemData channge = itemsToUpdate;
            channge.Count = channge.Count - 1;
            usedData.Add(channge);

            OnInventoryItemsChanged?.Invoke(this, usedData.ToArray());
            OnInventoryModified?.Invoke(this, inventoryItems.ToArray());
            _signalBus.Fire<ItemData.ChangeSignal>(response.UpgradeDetails);
            OnItemCrafted?.Invoke(this, response.UpgradeDetails);
        }

        /// <summary>
        /// The modified entries are deltas: the old item goes out with count -1 and the new
        /// star-rated item with count 1.
        /// </summary>
        private void OnUpgradeItem(ItemData oldItemData, UpgradeItemResponse response)
        {
            oldItemData.Count = -1;
            _signalBus.Fire(new BalanceTransactionSignal(null, null, response.DeltaBalance, "LevelItemResponse"));
            List<ItemData> modifiedInventory = new List<ItemData>();
            modifiedInventory.Add(oldItemData);
            var newItemData = response.CraftingDetails.NewItem;
            newItemData.EquipmentId = oldItemData.EquipmentId;
            // Id must be set, because reading Value on an empty nullable throws
            // InvalidOperationException.
            newItemData.GameItemData = _gameItemController.GetItem(newItemData.Id.Value);
            newItemData.Count = 1;
            if (newItemData.Category == ItemCategory.Guard || newItemData.Category == ItemCategory.Pilot)
            {
                newItemData.Unlocked = true;
            }
            // Runs before the inventory event, so squads already point at the new item when
            // listeners react.
            UpdateSquadsWithNewData(oldItemData, newItemData);
            modifiedInventory.Add(newItemData);

            if (response.CraftingDetails.ItemsData.HasValue)
            {
                var variable = response.CraftingDetails.ItemsData.Value;
                // Consumed items are reported as negative whatever sign the server used: 3 and -3
                // both become -3, and a missing count becomes 0.
                variable.Count = -Math.Abs((variable.Count ?? 0));
                modifiedInventory.Add(variable);
            }

            OnInventoryModified?.Invoke(this, modifiedInventory.ToArray());
            _signalBus.Fire<ItemData.ChangeSignal>(response.CraftingDetails);
            OnItemCrafted?.Invoke(this, response.CraftingDetails);
        }

        /// <summary>
        /// Only guard and pilot items are placed into units. A unit matches when any of its items
        /// has the old item's id; the level isn't compared. The new item then fills the Pilot or
        /// Guard slot according to its category.
        /// </summary>
        private void UpdateSquadsWithNewData(ItemData oldItemData, ItemData newItemData)
        {
            if (newItemData.Category == ItemCategory.Guard || newItemData.Category == ItemCategory.Pilot)
            {
                newItemData.Unlocked = true;
                for (int i = 0; i < _squadController.Squads.Count; i++)
                {
                    for (int j = 0; j < _squadController.Squads[i].Units.Count; j++)
                    {
                        Unit u = _squadController.Squads[i].Units[j];
                        if (u.GetItemDataEnumerator().Any(item => item.HasValue && item.Value.Id == oldItemData.Id))
                        {
                            if (newItemData.Category == ItemCategory.Pilot)
                            {
                                u.Pilot = newItemData;
                            }
                            else
                            {
                                u.Guard = newItemData;
                            }
                        }
                    }
                }
            }
        }

        public void UpgradeItem(ItemData itemData, Action<UpgradeItemResponse> onUpgrade)
        {
            _gamesparksController.UpgradeItem(x =>
            {
                OnUpgradeItem(itemData, x);
                onUpgrade?.Invoke(x);
            }, null, itemData);
        }

        /// <summary>
        /// A synchronous variant that uses the cache only, returning null when no upgrade details
        /// are cached. It uses GameItemData as it already is, unlike the overload that takes a
        /// callback.
        /// </summary>
        public GetItemLevelCostResponse GetLevelingCost(ItemData itemData, int targetLevel)
        {
            var cache = _cloudSyncController.QueryCache<UpgradeDetailsCache, UpgradeDetails>(x => x.itemID == itemData.Id);
            if (cache != null)
            {
                return CalculateItemLevelingCosts(itemData, targetLevel, cache);
            }

            return null;
        }

        /// <summary>
        /// With cached data the response is built locally and onReceived runs synchronously;
        /// without it the server is asked. At the highest star rating craftingDetails is null;
        /// otherwise the next item is offered at level 1 with count 1.
        /// </summary>
        public void GetUpgradeCost(ItemData itemData, Action<GetItemUpgradeCostResponse> onReceived)
        {
            var targetItem = _cloudSyncController.QueryCache<CraftingDetailsCache, CraftingDetails>(x => x.itemID == itemData.Id);
            if (targetItem != null)
            {
                var targetItemLoaded = _gameItemController.GetItem(targetItem.nextStarRatingID);
                GetItemUpgradeCostResponse cache = new GetItemUpgradeCostResponse()
                {
                    craftingDetails = !targetItem.isHighestStarRating ? 
                        new UpgradingItemCostDetails()
                        {
                            NewItem = new ItemData()
                            {
                                Level = 1,
                                Count = 1,
                                Id = targetItemLoaded.ItemID
                            },
                            Cost = new UpgradingItemCostDetails.UpgradeCost()
                            {
                                Balance = targetItem.cost.balances,
                                ItemsData = targetItem.cost.item
                            },
                        } : 
                        null
                };
                onReceived?.Invoke(cache);
            }
            else
            {
                _gamesparksController.GetItemUpgradeCost(onReceived, null, itemData);
            }
        }

        /// <summary>
        /// A local calculation needs both cached upgrade details and base stats. GameItemData is
        /// reloaded once if its stats are missing, and if either is still absent the server
        /// computes the cost instead.
        /// </summary>
        public void GetLevelingCost(ItemData itemData, int targetLevel, Action<GetItemLevelCostResponse> onReceived)
        {
            var cache = _cloudSyncController.QueryCache<UpgradeDetailsCache, UpgradeDetails>(x => x.itemID == itemData.Id);
            if (cache != null)
            {
                if (itemData.GameItemData.BaseStats == null)
                {
                    itemData.GameItemData = _gameItemController.GetItem(itemData);
                }
                
                if (itemData.GameItemData.BaseStats != null)
                {
                    var data = CalculateItemLevelingCosts(itemData, targetLevel, cache);
                    onReceived?.Invoke(data);
                    return;
                }
            }

            _gamesparksController.GetItemLevelingCost(onReceived, null, itemData, targetLevel);
        }

        /// <summary>
        /// An item with no level is costed from level 1. Consumables are attached only when the
        /// calculated item requirement has a positive count; otherwise that field is left unset.
        /// </summary>
        private static GetItemLevelCostResponse CalculateItemLevelingCosts(ItemData itemData, int targetLevel, UpgradeDetails target)
        {
            var calculator = new ItemLevelingCalculator();
            var cost = calculator.CalculateCost(target, itemData.Level ?? 1, targetLevel);
            var stats = calculator.CalculateStats(itemData.GameItemData.BaseStats, target, itemData.Level ?? 1, targetLevel);
            var cache = new GetItemLevelCostResponse()
            {
                upgradeDetails = new ItemLevelingCostDetails()
                {
                    Cost = cost.cost,
                    NewStats = new UpgradeStats()
                    {
                        Stats = stats
                    }
                }
            };
            if (cost.ItemsData.Count > 0)
            {
                cache.upgradeDetails.Consumables = new [] { cost.ItemsData };
            }

            return cache;
        }
    }
}
