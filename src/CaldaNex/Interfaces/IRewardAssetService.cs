/*
 * Reward sprite lookups: a currency icon by string name, and a category icon by item id.
 */
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IRewardAssetService
  {
    Sprite GetCurrencyIcon(string currency);

    Sprite GetItemCategoryIcon(int itemId);
  }
}
