/*
 * Receives inventory changes; params lets callers pass items one by one or as an array.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Interfaces
{
  public interface IInventoryObserver
  {
    void UpdateInventory(params ItemData[] changes);
  }
}
