/*
 * Popup for the selected card; its equip, unequip and upgrade buttons pass the action to that
 * card. ShowWithoutFollowing places it inside the card's dropdown container. ShowFollowing places
 * it under a given parent, and every Update copies the container's world position onto it so it
 * keeps up with the card. Each show moves the highlight border from the previous card to the new
 * one, and Hide removes the highlight, detaches the popup and deactivates it.
 */
using CaldaNex.UI.Button;
using CaldaNex.View.Formation;
using UnityEngine;

namespace CaldaNex.View.Equipment
{
    public class ItemDropdownPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _equipButtonGameObject;
        [SerializeField] private ButtonMeta _equipButtonMeta;
        [SerializeField] private GameObject _unequipButtonGameObject;
        
        private RectTransform _rectTransform;
        /// <summary>
        /// Fetched on first use and then cached.
        /// </summary>
        private RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }
        private ItemCard _itemCard;
        private bool _isTracking;

        private void Update()
        {
            HandlePositionUpdate();
        }

        public void ShowWithoutFollowing(ItemCard itemCard)
        {
            if (_itemCard != null)
            {
                _itemCard.ToggleHighlightBorder(false);
            }
            
            _itemCard = itemCard;
            _itemCard.ToggleHighlightBorder(true);
            
            _isTracking = false;
            RectTransform.SetParent(itemCard.ItemDropdownContainerRectTransform, false);
            RectTransform.anchoredPosition = Vector2.zero;
            RectTransform.localScale = Vector3.one;

            _equipButtonMeta.IsInteractable = true;
            
            // Only one of the equip and unequip buttons is visible, chosen by whether the card's
            // item is equipped; the card must have item data.
            SetEquippedState(itemCard.ItemData.Value.IsEquipped());
            
            HandlePositionUpdate();

            gameObject.SetActive(true);

            // After activation, the equip button stays usable only for unlocked cards.
            _equipButtonMeta.IsInteractable = itemCard.IsUnlocked;
        }
        
        public void ShowFollowing(ItemCard itemCard, RectTransform parentRectTransform)
        {
            if (_itemCard != null)
            {
                _itemCard.ToggleHighlightBorder(false);
            }
            
            _itemCard = itemCard;
            _itemCard.ToggleHighlightBorder(true);
            
            _isTracking = true;
            // The popup is parented outside the card, so its position is driven by
            // HandlePositionUpdate.
            RectTransform.SetParent(parentRectTransform,false);
            RectTransform.anchoredPosition = Vector2.zero;
            RectTransform.localScale = Vector3.one;
            
            _equipButtonMeta.IsInteractable = true;
            SetEquippedState(itemCard.ItemData.Value.IsEquipped());

            HandlePositionUpdate();

            gameObject.SetActive(true);
            _equipButtonMeta.IsInteractable = itemCard.IsUnlocked;
        }

        public void Hide()
        {
            if (_itemCard != null)
            {
                _itemCard.ToggleHighlightBorder(false);
            }
            
            _isTracking = false;
            // Detached to the scene root while hidden.
            RectTransform.SetParent(null);
            gameObject.SetActive(false);
        }
        
        public void OnEquipButtonClicked()
        {
            _itemCard.OnEquipButtonClicked();
        }
        
        public void OnUnequipButtonClicked()
        {
            _itemCard.OnUnequipButtonClicked();
        }
        
        public void OnUpgradeButtonClicked()
        {
            _itemCard.OnUpgradeButtonClicked(false);
        }
        
        public void SetEquippedState(bool isEquipped)
        {
            if(isEquipped)
            {
                _equipButtonGameObject.SetActive(false);
                _unequipButtonGameObject.SetActive(true);
            }
            else
            {
                _equipButtonGameObject.SetActive(true);
                _unequipButtonGameObject.SetActive(false);
            }
        }
        
        public void HandlePositionUpdate()
        {
            // Runs every frame but acts only while tracking a card; ShowWithoutFollowing leaves
            // tracking off because the popup already sits in the card's container.
            if (_isTracking && _itemCard != null)
            {
                RectTransform.position = _itemCard.ItemDropdownContainerRectTransform.position;
            }
        }
    }
}
