/*
 * Keeps a local item inventory in step with the server and with game events. The inventory is
 * rebuilt in full from pushed character data or from a requested server inventory, and cleared on
 * logout. Registered modifiers raise events that patch it: either by count deltas or by absolute
 * counts. After each change, registered observers receive the affected items, or the whole list.
 * Because ItemData is a value type, each edit copies an entry, changes it and writes it back into
 * the list. The class also works out how many copies of an item are free once copies equipped
 * across a squad are discounted, and it runs unique item unlocks through the server controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Cloudsync;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class InventoryController : IInventoryController
    {
        /// <summary>
        /// Modifiers are event sources; registering one attaches two handlers, so the Contains
        /// check keeps a handler from being attached twice.
        /// </summary>
        private readonly List<IInventoryModifier> _modifiers;
        /// <summary>
        /// Observers are passive and are told about every change; they never alter the inventory
        /// through this class.
        /// </summary>
        private readonly List<IInventoryObserver> _observers;

        private readonly GamesparksController _gamesparksController;
        private readonly IGameItemController _gameItemController;
        private readonly SignalBus _signalBus;

        /// <summary>
        /// Created once in the constructor; reloads empty and refill its Items list rather than
        /// replacing the object.
        /// </summary>
        public Inventory Inventory { get; }

        [Inject]
        public InventoryController(SignalBus signalBus, GamesparksController gamesparksController,
            IGameItemController gameItemController)
        {
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            _gameItemController = gameItemController;

            _modifiers = new List<IInventoryModifier>();
            _observers = new List<IInventoryObserver>();
            Inventory = new Inventory();

            // Character data triggers a full rebuild, logout empties the inventory, and a change
            // to the item definitions re-resolves the definitions of held items.
            _signalBus.Subscribe<CharacterData>(OnCharacterDataReceived);
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnUserLogoutSignalReceived);
            _signalBus.Subscribe<CloudSyncGameItemCollectionChanged>(OnGameItemsChanged);
        }

        /// <summary>
        /// Null and repeated registrations are ignored; the modifier's events hold delegates to
        /// this controller until Unsubscribe detaches them.
        /// </summary>
        public void Subscribe(IInventoryModifier modifier)
        {
            if (modifier == null)
                return;
            if (_modifiers.Contains(modifier))
                return;

            _modifiers.Add(modifier);
            modifier.OnInventoryModified += OnInventoryModified;
            modifier.OnInventoryItemsChanged += OnInventoryItemsChanged;
        }

        public void Subscribe(IInventoryObserver observer)
        {
            if (observer == null)
                return;
            if (_observers.Contains(observer))
                return;
            _observers.Add(observer);
        }

        public void Unsubscribe(IInventoryModifier modifier)
        {
            if (modifier == null)
                return;
            if (!_modifiers.Contains(modifier))
                return;

            _modifiers.Remove(modifier);
            modifier.OnInventoryModified -= OnInventoryModified;
            modifier.OnInventoryItemsChanged -= OnInventoryItemsChanged;
        }

        public void Unsubscribe(IInventoryObserver observer)
        {
            if (observer == null)
                return;
            if (!_observers.Contains(observer))
                return;
            _observers.Remove(observer);
        }

        /// <summary>
        /// Applies count deltas: a positive Count adds, a negative Count consumes, and zero or a
        /// missing Id is skipped, though observers still receive the whole array.
        /// </summary>
        private void OnInventoryModified(object sender, ItemData[] itemsData)
        {
            if (itemsData == null)
                return;

            for (var i = 0; i < itemsData.Length; i++)
            {
                var itemData = itemsData[i];

                if (itemData.Id.HasValue)
                {
                    if (itemData.Count > 0)
                    {
                        Debug.Log(
                            $"Adding item - id:{itemData.Id} - count:{itemData.Count} - level:{itemData.Level} "
                            + $"- equipmentID:{itemData.EquipmentId}");

                        // The caller's array is edited in place, so observers see added entries
                        // with GameItemData filled in; the struct copy must be stored back, or the
                        // resolved definition would be lost.
                        UpdateInventory_AddNewItem(itemData, out var gameItemData);
                        itemData.GameItemData = gameItemData;
                        itemsData[i] = itemData;
                    }
                    else if (itemData.Count < 0)
                    {
                        Debug.Log(
                            $"Removing item - id:{itemData.Id} - count:{itemData.Count} - level:{itemData.Level} "
                            + $"- equipmentID:{itemData.EquipmentId}");

                        UpdateInventory_ConsumeItem(itemData);
                    }
                }
            }

            _observers.ForEach(x => x.UpdateInventory(itemsData));
            Inventory.RemoveEquipmentIds();
        }

        /// <summary>
        /// Unlike OnInventoryModified, each Count here is an absolute total that replaces the
        /// stored count instead of being added to it.
        /// </summary>
        private void OnInventoryItemsChanged(object sender, ItemData[] itemsData)
        {
            if (itemsData == null)
                return;
            
            foreach (var itemData in itemsData)
            {
                if (itemData.Id.HasValue)
                {
                    UpdateInventory_ChangeItem(itemData);
                }
            }

            _observers.ForEach(x => x.UpdateInventory(itemsData));
            Inventory.RemoveEquipmentIds();
        }

        public void Reload()
        {
            // Asynchronous; OnReceivedInventory replaces the whole inventory when the response
            // arrives, and no error callback is given.
            _gamesparksController.GetInventory(OnReceivedInventory, null);
        }

        /// <summary>
        /// Refreshes GameItemData for every held item by index, writing each struct copy back;
        /// observers then receive the full list.
        /// </summary>
        private void OnGameItemsChanged(CloudSyncGameItemCollectionChanged obj)
        {
            for (var index = 0; index < Inventory.Items.Count; index++)
            {
                var item = Inventory.Items[index];
                item.GameItemData = _gameItemController.GetItem(item.Id);
                Inventory.Items[index] = item;
            }

            _observers.ForEach(x => x.UpdateInventory(Inventory.Items.ToArray()));
        }

        /// <summary>
        /// Builds preview entries, one per definition related to the shard, in ascending star
        /// rating, each with count 1 and level 1. Unlocked is true only if some held entry with
        /// that Id is unlocked.
        /// </summary>
        public ItemData[] GetShardUpgrades(int shardId)
        {
            var relatedItems = _gameItemController.GetItemsRelatedToShard(shardId);
            var upgrades = relatedItems.OrderBy(x => x.StarRating).Select(gameItem => new ItemData
            {
                Id = gameItem.ItemID,
                Count = 1,
                GameItemData = gameItem,
                Level = 1,
                Unlocked = Inventory.Items.Any(x => x.Id == gameItem.ItemID && x.Unlocked.GetValueOrDefault())
            }).ToArray();

            return upgrades;
        }

        /// <summary>
        /// Clear notifies observers with an empty array before SetupItems notifies them with the
        /// full list, so a reload reaches them as two updates.
        /// </summary>
        private void OnReceivedInventory(GetInventoryResponse obj)
        {
            Clear();
            var inventoryData = new InventoryData {BasicItems = obj.BasicItems, UpgradedItems = obj.UpgradedItems};
            SetupItems(inventoryData);
        }

        private void SetupItems(InventoryData inventoryData)
        {
            // List order puts basic items first, then upgraded items; each copy gets its
            // definition before it is added.
            foreach (var item in inventoryData.BasicItems.Concat(inventoryData.UpgradedItems))
            {
                var itemData = item;
                itemData.GameItemData = _gameItemController.GetItem(itemData.Id);
                Inventory.Items.Add(itemData);
            }
            _observers.ForEach(x => x.UpdateInventory(Inventory.Items.ToArray()));
        }

        public void Clear()
        {
            ClearItems();
        }

        private void ClearItems()
        {
            Inventory.Items.Clear();
            _observers.ForEach(x => x.UpdateInventory(Array.Empty<ItemData>()));
        }

        public List<ItemData> GetItemsByCategory(ItemCategory category)
        {
            // Compares each item definition's CategoryID with the enum cast to int, so the enum
            // values must equal the numeric category ids.
            return Inventory.Items.Where(x => _gameItemController.GetItem(x.Id.Value).CategoryID == (int) category).ToList();
        }

        /// <summary>
        /// Free count = copies of this Id below targetLevel, minus the distinct equipment ids of
        /// squad units holding such a copy, minus one more if originalItemData has no equipment id.
        /// For example: held level 1 ×3 and level 2 ×1, target 2, gives a total of 3; units holding
        /// equipment A and B, with A being the intended item, give ids [B], so the result is 2. An
        /// unequipped original then gives 1.
        /// </summary>
        public int GetAvailableItemsCount(Squad squad, ItemData intendedItemDataToConsume, ItemData? originalItemData,
            int? targetLevel)
        {
            var matchingItems = Inventory.Items.Where(item => item.Id == intendedItemDataToConsume.Id.Value).ToList();
            if (targetLevel != null)
                matchingItems.RemoveAll(x => x.Level >= targetLevel);

            var ids = new List<string>();
            // Only the first matching item of each unit is looked at. When targetLevel is null,
            // the lifted comparison `Level < targetLevel` is false, so no unit adds an id.
            squad.Units.ForEach(x =>
            {
                ids.AddIfNotContained(x.GetItemDataEnumerator().FirstOrDefault(y =>
                    y != null && y.Value.Id == intendedItemDataToConsume.Id && y.Value.Level < targetLevel)?.EquipmentId);
            });
            // Units with no match give a null id through `?.`; this strips those and any blank
            // ids.
            ids.RemoveAll(string.IsNullOrWhiteSpace);

            // The intended item's own equipment id is not subtracted from its own availability.
            if (!string.IsNullOrWhiteSpace(intendedItemDataToConsume.EquipmentId) &&
                ids.Contains(intendedItemDataToConsume.EquipmentId))
                ids.Remove(intendedItemDataToConsume.EquipmentId);

            var totalCount = 0;
            foreach (var item in matchingItems) totalCount += item.Count.GetValueOrDefault(0);

            var availableCount = totalCount - ids.Count;
            if (originalItemData != null)
                if (string.IsNullOrEmpty(originalItemData.Value.EquipmentId))
                    availableCount -= 1;
            return availableCount;
        }

        /// <summary>
        /// Same counting as GetAvailableItemsCount, but entries must match the intended level
        /// exactly, with a missing level read as 0. There is no adjustment for an original item.
        /// </summary>
        public int GetAvailableItemCountDismantling(Squad squad, ItemData intendedItemDataToConsume)
        {
            var matchingItems = Inventory.Items.Where(item => item.Id == intendedItemDataToConsume.Id.Value).ToList();
            matchingItems.RemoveAll(x => x.Level != intendedItemDataToConsume.Level.GetValueOrDefault());
            var ids = new List<string>();
            squad.Units.ForEach(x =>
            {
                ids.AddIfNotContained(x.GetItemDataEnumerator().FirstOrDefault(y =>
                    y != null && y.Value.Id == intendedItemDataToConsume.Id &&
                    y.Value.Level == intendedItemDataToConsume.Level.GetValueOrDefault())?.EquipmentId);
            });
            ids.RemoveAll(string.IsNullOrWhiteSpace);

            if (!string.IsNullOrWhiteSpace(intendedItemDataToConsume.EquipmentId) &&
                ids.Contains(intendedItemDataToConsume.EquipmentId))
                ids.Remove(intendedItemDataToConsume.EquipmentId);

            var totalCount = 0;
            foreach (var item in matchingItems) totalCount += item.Count.GetValueOrDefault(0);

            var availableCount = totalCount - ids.Count;
            
            return availableCount;
        }

        /// <summary>
        /// Level plays no part in this count: every held entry with the Id is summed, and every
        /// unit's first match with that Id is subtracted.
        /// </summary>
        public int GetAvailableItemsCountForPilotAndGuard(Squad squad, ItemData intendedItemDataToConsume,
            ItemData? originalItemData)
        {
            var originalCount = originalItemData.Value.Count.GetValueOrDefault();
            var matchingItems = Inventory.Items.Where(item => item.Id == intendedItemDataToConsume.Id.Value).ToList();
            var ids = new List<string>();
            squad.Units.ForEach(x =>
            {
                ids.AddIfNotContained(x.GetItemDataEnumerator()
                    .FirstOrDefault(y => y != null && y.Value.Id == intendedItemDataToConsume.Id)?.EquipmentId);
            });
            ids.RemoveAll(string.IsNullOrWhiteSpace);

            if (!string.IsNullOrWhiteSpace(intendedItemDataToConsume.EquipmentId) &&
                ids.Contains(intendedItemDataToConsume.EquipmentId))
                ids.Remove(intendedItemDataToConsume.EquipmentId);

            var totalCount = 0;
            foreach (var item in matchingItems) totalCount += item.Count.GetValueOrDefault(0);

            var availableCount = totalCount - ids.Count;

            return availableCount;
        }

        /// <summary>
        /// Same clear-then-rebuild sequence as OnReceivedInventory, fed by pushed character data
        /// instead of a request.
        /// </summary>
        private void OnCharacterDataReceived(CharacterData characterData)
        {
            Clear();
            var inventoryData = new InventoryData
            {
                BasicItems = characterData.InventoryData.BasicItems,
                UpgradedItems = characterData.InventoryData.UpgradedItems
            };
            SetupItems(inventoryData);
        }

        /// <summary>
        /// For Guard, Pilot and Shard, every entry with the Id matches and takes the new Unlocked
        /// flag. Other categories match only an equal level, with a missing level read as 1. A
        /// matched entry gets the absolute count and is removed when that count is zero or less.
        /// </summary>
        private void UpdateInventory_ChangeItem(ItemData changedItemData)
        {
            if (changedItemData.Count == null) return;
            var found = false;

            // Iterating backwards lets RemoveAt drop an entry without shifting the indices still
            // to be visited.
            for (var index = Inventory.Items.Count - 1; index >= 0; index--)
            {
                var item = Inventory.Items.ElementAt(index);
                if (changedItemData.Id == item.Id)
                {
                    if (item.Category == ItemCategory.Guard || item.Category == ItemCategory.Pilot ||
                        item.Category == ItemCategory.Shard)
                    {
                        item.Unlocked = changedItemData.Unlocked;
                    }
                    else
                    {
                        if (changedItemData.Level.GetValueOrDefault(1) != item.Level)
                            continue;
                    }

                    found = true;
                    item.Count = changedItemData.Count;

                    if (item.Count <= 0)
                    {
                        Inventory.Items.RemoveAt(index);
                    }
                    else if (item.Count > 0)
                    {
                        Inventory.Items[index] = item;
                    }
                }

            }

            // An unmatched change is added only with a positive count; a non-positive count for an
            // unknown item changes nothing.
            if (!found)
            {
                changedItemData.GameItemData = _gameItemController.GetItem(changedItemData.Id);
                if (changedItemData.Count > 0) Inventory.Items.Add(changedItemData);
            }
        }

        /// <summary>
        /// Subtracts the absolute Count, so -2 and 2 both remove two copies. Level matching follows
        /// the same category rules as UpdateInventory_ChangeItem. Nothing is added when no entry
        /// matches.
        /// </summary>
        private void UpdateInventory_ConsumeItem(ItemData consumedItemData)
        {
            if (consumedItemData.Count == null) return;
            for (var index = Inventory.Items.Count - 1; index >= 0; index--)
            {
                var item = Inventory.Items.ElementAt(index);
                if (consumedItemData.Id == item.Id)
                {
                    if (item.Category != ItemCategory.Guard && item.Category != ItemCategory.Pilot &&
                        item.Category != ItemCategory.Shard)
                    {
                        if (consumedItemData.Level.GetValueOrDefault(1) != item.Level)
                            continue;
                    }

                    // Every matching entry is decremented in turn until one reaches zero or below;
                    // that entry is removed and the method returns at once.
                    item.Count -= Math.Abs(consumedItemData.Count.Value);

                    if (item.Count <= 0)
                    {
                        // Consuming more than is held, say 5 from 3, leaves -2; this is logged as
                        // an error and the entry is still removed.
                        if (item.Count < 0)
                        {
                            Debug.LogError(
                                $"Count is less than zero for {item.Id} : {item.Level}");
                        }

                        Inventory.Items.RemoveAt(index);
                        return;
                    }

                    Inventory.Items[index] = item;
                }
            }
        }

        /// <summary>
        /// Replaces the last matching entry with a fresh unlocked entry of count 1, dropping its
        /// level and equipment id, or appends one if none exists. Observers receive only this
        /// entry.
        /// </summary>
        private void UpdateInventory_UnlockItem(int id)
        {
            var newItemData = new ItemData
            {
                Id = id,
                Unlocked = true,
                Count = 1,
                GameItemData = _gameItemController.GetItem(id),
            };
            var found = false;

            for (var index = Inventory.Items.Count - 1; index >= 0; index--)
            {
                var newId = newItemData.Id;
                var item = Inventory.Items[index];
                if (newId == item.Id)
                {
                    Inventory.Items[index] = newItemData;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                newItemData.GameItemData = _gameItemController.GetItem(newItemData.Id);
                newItemData.Unlocked = true;
                newItemData.Count = 1;
                Inventory.Items.Add(newItemData);
            }

            _observers.ForEach(x => x.UpdateInventory(new[] {newItemData}));
            Inventory.RemoveEquipmentIds();
        }

        /// <summary>
        /// Adds a count delta and returns the matched definition through data. For Guard, Pilot and
        /// Shard, any entry with the Id matches and is marked unlocked. Other categories need an
        /// equal Level. For example, holding level 2 ×1 and adding level 2 ×3 gives 4.
        /// </summary>
        private void UpdateInventory_AddNewItem(ItemData newItemData, out GSItem data)
        {
            data = default;

            if (newItemData.Id == null || newItemData.Count == null)
                return;

            var found = false;
            
            for (var index = Inventory.Items.Count - 1; index >= 0; index--)
            {
                var item = Inventory.Items[index];
                if (newItemData.Id == item.Id)
                {
                    if (item.Category == ItemCategory.Guard || item.Category == ItemCategory.Pilot ||
                        item.Category == ItemCategory.Shard)
                    {
                        item.Unlocked = true;
                    }
                    else
                    {
                        if (newItemData.Level != item.Level)
                            continue;
                    }

                    // When several entries match, all are incremented, and data ends up holding
                    // the definition of the lowest-index match.
                    data = item.GameItemData;

                    item.Count += newItemData.Count.Value;

                    Inventory.Items[index] = item;
                    found = true;
                }
            }

            if (!found)
            {
                newItemData.GameItemData = _gameItemController.GetItem(newItemData.Id);

                // A new Guard or Pilot entry is forced to count 1 and unlocked whatever Count
                // arrived; Shard and other categories keep the incoming count.
                if (newItemData.Category == ItemCategory.Guard || newItemData.Category == ItemCategory.Pilot)
                {
                    newItemData.Unlocked = true;
                    newItemData.Count = 1;
                }

                Inventory.Items.Add(newItemData);
                data = newItemData.GameItemData;
            }
        }

        /// <summary>
        /// The server call passes the result to OnUnlockUniqueItem on success; no error callback is
        /// given.
        /// </summary>
        public void Unlock(ItemData itemDataValue, Action<ItemData> onUnlock)
        {
            _gamesparksController.UnlockUniqueItem(x =>
            {
                OnUnlockUniqueItem(x, onUnlock);
            }, null, itemDataValue);
        }

        public void GetCollection(Action<GetUniqueItemsResponse> OnGetCollection)
        {
            _gamesparksController.GetUniqueItems(OnGetCollection, null);
        }

        /// <summary>
        /// Ingredients are consumed before the unlock, so the callback receives the updated
        /// unlocked entry. If no entry with that Id exists, the callback gets a default ItemData.
        /// The tutorial signal fires last.
        /// </summary>
        private void OnUnlockUniqueItem(UnlockUniqueItemResponse obj, Action<ItemData> onUnlock)
        {
            // UpdateInventory_ConsumeItem does not notify observers; they hear only about the
            // unlocked item, from UpdateInventory_UnlockItem.
            UpdateInventory_ConsumeItem(obj.ItemsConsumed);
            UpdateInventory_UnlockItem((int) obj.Id);
            onUnlock?.Invoke(Inventory.Items.FirstOrDefault(x => x.Id == obj.Id));
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Collection_Item_Unlocked, false));
        }

        /// <summary>
        /// Empties the inventory and notifies observers, so a later login starts from an empty
        /// list.
        /// </summary>
        private void OnUserLogoutSignalReceived(PlayerLoggedOutSignal obj)
        {
            Clear();
        }
    }
}
