/*
 * Item leveling and upgrade contract: perform a level-up or upgrade, or fetch their costs, with
 * results delivered by callbacks.
 */
using System;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Responses;

namespace CaldaNex.Interfaces
{
  public interface ICraftingController
  {
    void LevelItem(ItemData itemData, int level, Action<LevelItemResponse> onLevel);

    void UpgradeItem(ItemData itemData, Action<UpgradeItemResponse> onUpgrade);

    void GetLevelingCost(ItemData itemData, int levelValue, Action<GetItemLevelCostResponse> onGetUpgradeCost);

    /// <summary>
    /// Unlike the overload above, this one returns the leveling cost directly.
    /// </summary>
    GetItemLevelCostResponse GetLevelingCost(ItemData itemData, int levelValue);

    void GetUpgradeCost(ItemData itemData, Action<GetItemUpgradeCostResponse> onReceived);

    event EventHandler<ItemData.ChangeSignal> OnItemCrafted;
  }
}
