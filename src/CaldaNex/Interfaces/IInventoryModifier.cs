/*
 * Source of two inventory change events, each carrying an ItemData array.
 */
using System;
using CaldaNex.Data.Equipment;

namespace CaldaNex.Interfaces
{
  public interface IInventoryModifier
  {
    event EventHandler<ItemData[]> OnInventoryModified;

    event EventHandler<ItemData[]> OnInventoryItemsChanged;
  }
}
