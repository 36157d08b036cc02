/*
 * Inventory contract: holds the Inventory, registers modifiers and observers, reloads or clears,
 * filters by category, counts items available to consume, unlocks items, and fetches the
 * collection and shard upgrades.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Squads;

namespace CaldaNex.Interfaces
{
  public interface IInventoryController
  {
    Inventory Inventory { get; }

    /// <summary>
    /// Subscribe and Unsubscribe are overloaded on IInventoryModifier and IInventoryObserver, so
    /// passing an object that implements both needs a cast to pick one.
    /// </summary>
    void Subscribe(IInventoryModifier modifier);

    void Subscribe(IInventoryObserver observer);

    void Unsubscribe(IInventoryModifier modifier);

    void Unsubscribe(IInventoryObserver observer);

    void Reload();

    void Clear();

    List<ItemData> GetItemsByCategory(ItemCategory category);

    int GetAvailableItemCountDismantling
      ( Squad squad
      , ItemData intendedItemDataToConsume);

    /// <summary>
    /// originalItemData and targetLevel are nullable, so a count can be asked for without an
    /// original item or a target level.
    /// </summary>
    int GetAvailableItemsCount
      ( Squad squad
      , ItemData intendedItemDataToConsume
      , ItemData? originalItemData
      , int? targetLevel);

    int GetAvailableItemsCountForPilotAndGuard
      ( Squad squad
      , ItemData intendedItemDataToConsume
      , ItemData? originalItemData);

    void Unlock(ItemData itemDataValue, Action<ItemData> onUnlock);

    void GetCollection(Action<GetUniqueItemsResponse> OnGetCollection);

    ItemData[] GetShardUpgrades(int id);
  }
}
