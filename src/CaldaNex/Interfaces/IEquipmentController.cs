/*
 * Equipment contract that maps items to the units wearing them, lists unequipped items, filters by
 * category, equips and unequips, and raises OnEquipmentChange.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Squads;

namespace CaldaNex.Interfaces
{
  public interface IEquipmentController
  {
    event EventHandler<EquipmentChange> OnEquipmentChange;

    int CurrentUnitIndex { get; set; }

    Dictionary<ItemData, Unit> EquippedItems { get; }

    List<ItemData> AvailableItems { get; }

    Dictionary<ItemData, Unit> GetEquippedItemsByCategory(ItemCategory category);

    List<ItemData> GetUnequippedItemsByCategory(ItemCategory category);

    bool IsItemEquippedOnUnit(ItemData itemData, Unit unit);

    /// <summary>
    /// ItemData is a struct (it is used as ItemData? elsewhere), so ref lets this call write
    /// changes back to the caller's copy.
    /// </summary>
    void EquipItemOnUnit(ref ItemData itemData, Unit unit);

    void UnequipItemFromUnit(ItemData itemData, Unit unit);

    void Reload();

    void Clear();
  }
}
