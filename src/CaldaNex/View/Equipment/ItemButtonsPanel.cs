/*
 * Shows and enables the upgrade, collection and dismantle buttons according to the item card
 * InventoryPanel passes in, and forwards clicks to that card.
 */
using CaldaNex.UI.Button;
using CaldaNex.View.Formation;
using Sirenix.OdinInspector;
using UnityEngine;

namespace CaldaNex.View.Equipment
{
  public class ItemButtonsPanel : MonoBehaviour
  {
    [SerializeField]
    [TabGroup(
      "Upgrade"
    )]
    private ButtonMeta _upgradeButtonMeta;
    [SerializeField]
    [TabGroup(
      "Upgrade"
    )]
    private GameObject _upgradeButtonGameObject;
    [SerializeField]
    [TabGroup(
      "Collection"
    )]
    private ButtonMeta _collectionButtonMeta;
    [SerializeField]
    [TabGroup(
      "Collection"
    )]
    private GameObject _collectionButtonGameObject;
    [SerializeField]
    [TabGroup(
      "Dismantle"
    )]
    private ButtonMeta _dismantleButtonMeta;
    [SerializeField]
    [TabGroup(
      "Dismantle"
    )]
    private GameObject _dismantleButtonGameObject;
    [SerializeField]
    [TabGroup(
      "Dismantle"
    )]
    private GameObject _dismantleTooltipDisplayerGameObject;

    /// <summary>
    /// Card whose actions the buttons run; it is set only through SetItemCard and is null after
    /// InventoryPanel clears its active card.
    /// </summary>
    private ItemCard _itemCard;

    public void SetItemCard(ItemCard itemCard)
    {
      _itemCard = itemCard;
      
      // All four objects start hidden, so each case below only turns on what it needs.
      _upgradeButtonGameObject.SetActive(false);
      _collectionButtonGameObject.SetActive(false);
      _dismantleButtonGameObject.SetActive(false);
      _dismantleTooltipDisplayerGameObject.SetActive(false);

      // With no card or no item, upgrade and collection stay visible but disabled and dismantle
      // stays hidden.
      if(itemCard == null || !itemCard.ItemData.HasValue)
      {
        _upgradeButtonMeta.IsInteractable = false;
        _collectionButtonMeta.IsInteractable = false;
        _dismantleButtonMeta.IsInteractable = false;
        _upgradeButtonGameObject.SetActive(true);
        _collectionButtonGameObject.SetActive(true);
        return;
      }

      // Pilot and Guard items get upgrade and collection, never dismantle.
      if(itemCard.ItemData.Value.Category == ItemCategory.Pilot || itemCard.ItemData.Value.Category == ItemCategory.Guard)
      {
        _upgradeButtonMeta.IsInteractable = true;
        _upgradeButtonGameObject.SetActive(true);
        _collectionButtonMeta.IsInteractable = true;
        _collectionButtonGameObject.SetActive(true);
      }
      else if(itemCard.ItemData.Value.IsEquipped())
      {
        // Equipped items can be upgraded; dismantle is shown disabled along with its tooltip.
        _upgradeButtonMeta.IsInteractable = true;
        _upgradeButtonGameObject.SetActive(true);
        _dismantleButtonMeta.IsInteractable = false;
        _dismantleButtonGameObject.SetActive(true);
        _dismantleTooltipDisplayerGameObject.SetActive(true);
      }
      else
      {
        // Unequipped items of other categories get both upgrade and dismantle enabled.
        _upgradeButtonMeta.IsInteractable = true;
        _upgradeButtonGameObject.SetActive(true);
        _dismantleButtonMeta.IsInteractable = true;
        _dismantleButtonGameObject.SetActive(true);
        _dismantleTooltipDisplayerGameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Both clicks call OnUpgradeButtonClicked on the stored card, passing true for dismantle. They
    /// rely on the buttons being disabled while no card is set, since _itemCard is then null.
    /// </summary>
    public void OnUpgradeButtonClicked()
    {
      _itemCard.OnUpgradeButtonClicked(false);
    }

    public void OnDismantleButtonClicked()
    {
      _itemCard.OnUpgradeButtonClicked(true);
    }

  }
}
