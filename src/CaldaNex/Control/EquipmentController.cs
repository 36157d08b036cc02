/*
 * Tracks which inventory items are equipped on the units of the current squad and which remain
 * available, rebuilding both from the squad and the inventory on each change. Equip, unequip, a
 * SquadChangedSignal and an inventory update (it subscribes as an inventory observer) all lead to
 * Reload. Reload builds the equipped map first because the available counts subtract equipped
 * entries, then raises OnEquipmentChange. A PlayerLoggedOutSignal only empties both collections,
 * without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Player;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class EquipmentController : IEquipmentController, IInventoryObserver 
    {
        private readonly SignalBus _signalBus;
        private readonly IInventoryController _inventoryController;
        private readonly IGameItemController _gameItemController;
        /// <summary>
        /// Counter used to make equipment ids for newly equipped items; it only increases within
        /// this instance, and Clear leaves it as is.
        /// </summary>
        private int _tempRecordedItemCount;

        private readonly ISquadController _squadController;
        /// <summary>
        /// Read through the squad controller each time, so Reload always uses whatever squad is
        /// current.
        /// </summary>
        private Squad _squad => _squadController.CurrentSquad;

        [Inject]
        public EquipmentController(SignalBus signalBus, ISquadController squadController,
            IInventoryController inventoryController,
            IGameItemController gameItemController) 
        {
            _gameItemController = gameItemController;
            _signalBus = signalBus;
            _squadController = squadController;

            // Registering as an observer is how UpdateInventory gets called when the inventory
            // changes.
            inventoryController.Subscribe(this);
            _inventoryController = inventoryController;

            _signalBus.Subscribe<SquadChangedSignal> (OnSquadChangedSignalReceived);
            _signalBus.Subscribe<PlayerLoggedOutSignal> (OnUserLogoutSignalReceived);
            
            AvailableItems = new List<ItemData>();
            EquippedItems = new Dictionary<ItemData, Unit>();
        }

        public int CurrentUnitIndex { get; set; }

        public List<ItemData> AvailableItems { get; private set; }

        public Dictionary<ItemData, Unit> EquippedItems { get; private set; }

        public Dictionary<ItemData, Unit> GetEquippedItemsByCategory(ItemCategory category) 
        {
            // Returns a new dictionary, so callers can change it without touching EquippedItems.
            return EquippedItems.Where (x => x.Key.Category == category)
                .ToDictionary (x => x.Key, x => x.Value);
        }

        public List<ItemData> GetUnequippedItemsByCategory(ItemCategory category) 
        {
            return AvailableItems.Where (x => x.Category == category).ToList ();
        }

        public bool IsItemEquippedOnUnit(ItemData itemData, Unit unit) 
        {
            // Looks up the unit's slot for the item's category; an empty slot or a blank id counts
            // as not equipped, otherwise the ids must match exactly.
            string equipmentId = unit[itemData.Category]?.EquipmentId;
            if (string.IsNullOrWhiteSpace (equipmentId)) 
            {
                return false;
            }

            return equipmentId == itemData.EquipmentId;
        }

        public void EquipItemOnUnit(ref ItemData itemData, Unit unit) 
        {
            // ItemData is a struct, so this copy is changed and stored on the unit while the
            // caller's item is left as it was.
            ItemData tempItemData = itemData;

            tempItemData.Count = 1; //Only one Item at a time will be equipped
            // With the counter at 2, the item gets the id temp_2 and the next equip gets temp_3.
            tempItemData.EquipmentId = ConvertRecordCountToEquipmentId (_tempRecordedItemCount);

            unit.SetItemByCategory (itemData.Category, tempItemData);

            _tempRecordedItemCount++;

            Reload();
        }

        public void UnequipItemFromUnit(ItemData itemData, Unit unit) 
        {
            unit.SetItemByCategory (itemData.Category, null);

            Reload();
        }

        public event EventHandler<EquipmentChange> OnEquipmentChange;

        public void Reload() 
        {
            // Without a current squad nothing is rebuilt and no change event fires.
            if (_squad == null) 
            {
                return;
            }

            BuildEquippedItemsList();
            BuildAvailableItems();

            OnEquipmentChange?.Invoke (this, new EquipmentChange(EquipmentChange.EReason.Updating));
        }

        /// <summary>
        /// This method is used to clear all purchased items. Will be called on logout.
        /// </summary>
        public void Clear() 
        {
            ClearItems();
        }

        private static string ConvertRecordCountToEquipmentId(int recordCount) 
        {
            return $"temp_{recordCount}";
        }

        private void OnUserLogoutSignalReceived(PlayerLoggedOutSignal obj) 
        {
           Clear();
        }

        private void OnSquadChangedSignalReceived(SquadChangedSignal squadChangedSignal)
        {
            Reload ();
        }

        private void ClearItems() 
        {
            AvailableItems.Clear();
            EquippedItems.Clear();
        }

        private void BuildEquippedItemsList() 
        {
            EquippedItems.Clear();

            // If the squad's item data can't be filled, a template squad is submitted and
            // EquippedItems stays empty for this reload.
            if (_squadController.FillSquadsItemData(_squad)) 
            {
                foreach (Unit unit in _squad.Units) 
                {
                    foreach (ItemData? itemData in unit.GetItemDataEnumerator()) 
                    {
                        if (!itemData.HasValue) 
                        {
                            continue;
                        }

                        ItemData item = itemData.Value;

                        // An item already recorded for another unit is logged by Id and skipped,
                        // so it stays mapped to the first unit found.
                        if (EquippedItems.ContainsKey(item)) 
                        {
                            Debug.LogError (item.Id);
                            continue;
                        }

                        EquippedItems.Add (item, unit);
                    }
                }
            }
            else 
            {
                _squadController.SubmitTemplateSquad(_squadController.CurrentSquad, null, null);
            }
        }

        private void BuildAvailableItems() 
        {
            AvailableItems.Clear();

            if (_inventoryController.Inventory?.Items == null) 
            {
                return;
            }
            
            foreach (ItemData item in _inventoryController.Inventory.Items) {
                ItemData itemtemp = item;
                
                // Subtracts the equipped entries with the same Id and Level, a null Level counting
                // as 1. For example, 3 owned at Level null with two equipped at Level 1 leaves a
                // Count of 1; a Count of 0 or less keeps the item out of the list.
                itemtemp.Count -= EquippedItems.Count (x => x.Key.Id == itemtemp.Id && (x.Key.Level ?? 1) == (itemtemp.Level ?? 1));
                
                //If we are not using a item, we will show
                if (itemtemp.Count > 0)
                {
                    AvailableItems.Add (itemtemp);
                }
            }
        }

        public void UpdateInventory(params ItemData[] changes) 
        {
            Reload(); //We don't need to worry about what has been changed instead reloading all items
        }
    }
}
