/*
 * Lets a list card be dragged onto a drop target to equip or unequip its item, and passes a plain
 * press and release to the card as a click. Initialize must run first. Begin-drag lifts the card
 * onto the root canvas. Each drag step then moves the card to the pointer and, once it passes a
 * distance threshold, starts the real drag. End-drag raycasts for a target and then equips,
 * unequips or tweens the card back to its slot.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using CaldaNex.View.Formation;
using Zenject;
using System.Collections.Generic;
using CaldaNex.Data.Equipment;

namespace CaldaNex.View.Equipment
{
    [RequireComponent(typeof(RectTransform))]
    public class ItemCardDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Length of the tween back to the slot, passed to LeanTween as its time.
        /// </summary>
        [SerializeField] private float _returnDuration = 1f;
        /// <summary>
        /// Horizontal distance the card must pass before a drag counts as started; see
        /// CheckDragStartCondition.
        /// </summary>
        [SerializeField] private float _dragDistanceOffset = 50;
        /// <summary>
        /// False for cards with no item and during the return tween, so drags on those cards are
        /// ignored.
        /// </summary>
        private bool _isDragAllowed = true;

        private SignalBus _signalBus;
        private RectTransform _rectTransform;
        private RectTransform _parentRectTransform;
        private ScrollRect _parentScrollRect;

        private ItemCard _itemCard;
        /// <summary>
        /// Hidden clone of the content, shown while a drag is active; its active state also marks
        /// that the drag start has already run.
        /// </summary>
        private GameObject _contentCloneGameObject;
        private Canvas _canvas;
        private GraphicRaycaster _graphicRaycaster;

        private ItemData? _itemData;
        private EquipmentView _equipmentView;

        /// <summary>
        /// Set by an accepted begin-drag and cleared on end or return; drag and end-drag events are
        /// ignored while it is false.
        /// </summary>
        private bool _isDragRestarted;
        private bool _isEquipSetup;
        private bool _isDragging;
        private bool _isClickStarted;
        private bool _isClick;

        public void Initialize(SignalBus signalBus, bool isEquipSetup, ItemData? itemData, EquipmentView equipmentView, ItemCard itemCard, GameObject contentGameObject)
        {
            _rectTransform = GetComponent<RectTransform>();

            _signalBus = signalBus;
            _isEquipSetup = isEquipSetup;

            _itemData = itemData;
            _equipmentView = equipmentView;
            // Cards without item data can never be dragged.
            _isDragAllowed = _itemData.HasValue;
            _itemCard = itemCard;

            _contentCloneGameObject = Instantiate(contentGameObject);
            _contentCloneGameObject.transform.SetParent(_rectTransform, false);
            _contentCloneGameObject.SetActive(false);

            _graphicRaycaster = _rectTransform.GetParentCanvas().rootCanvas.GetComponent<GraphicRaycaster>();

            _rectTransform.anchoredPosition = Vector2.zero;

            _signalBus.Subscribe<ItemCardDragStateSignal>(OnItemCardDragStateSignalReceived);
        }

        /// <summary>
        /// Releases the FusionButton block in case the card is disposed in the middle of a drag.
        /// </summary>
        public void Dispose()
        {
            _signalBus.Unsubscribe<ItemCardDragStateSignal>(OnItemCardDragStateSignalReceived);
            FusionButton.SetBlock(false);

            if (_contentCloneGameObject != null)
                Destroy(_contentCloneGameObject);

            Destroy(gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isClickStarted = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Pointer-up arrives before end-drag, so during a drag _isDragging is still true here
            // and the release does not count as a click.
            _isClick = _isClickStarted && _isDragging == false;
            _isClickStarted = false;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if(_isClick)
            {
                _itemCard.OnClicked();
                _isClick = false;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(_equipmentView.IsInventoryPanelVisible == false)
                return;
            if (_isDragAllowed == false)
                return;
            _isDragging = true;
            _isDragRestarted = true;

            FusionButton.SetBlock(true);
            
            _parentRectTransform = transform.parent as RectTransform;

            _parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();

            // The card moves to the root canvas and keeps its world position, so it can travel
            // outside its list.
            _rectTransform.SetParent(_rectTransform.GetParentCanvas().rootCanvas.GetComponent<RectTransform>(), true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if(_equipmentView.IsInventoryPanelVisible == false)
                return;
            if (_isDragAllowed == false || _isDragRestarted == false)
                return;

            // The check fails once the clone is active, so StartDragging runs only once per drag.
            if (CheckDragStartCondition())
                StartDragging();
            
            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_equipmentView.IsInventoryPanelVisible == false)
                return;
            if (_isDragAllowed == false || _isDragRestarted == false)
                return;

            _isDragRestarted = false;
            _isDragging = false;

            FusionButton.SetBlock(false);
            
            var raycastResults = new List<RaycastResult>();
            _graphicRaycaster.Raycast(eventData, raycastResults);

            ItemDragTarget itemDragTarget = null;

            // Takes the first hit that carries an ItemDragTarget, in the raycaster's sorted order.
            foreach (var raycastResult in raycastResults)
            {
                if (raycastResult.gameObject.GetComponent<ItemDragTarget>() != null)
                {
                    itemDragTarget = raycastResult.gameObject.GetComponent<ItemDragTarget>();
                    break;
                }
            }

            if (itemDragTarget != null)
            {
                // A drop counts only when target and card are on the same side. On success the
                // card stays where it is, and a failed equip returns it through EquipItem's
                // callback.
                if (itemDragTarget.IsEquipSetup == true && _isEquipSetup == true)
                {
                    EquipItem();
                    EnableParentScrollRect();
                    _signalBus.Fire(new ItemCardDragStateSignal(_itemCard, false, _isEquipSetup));
                }
                else if (itemDragTarget.IsEquipSetup == false && _isEquipSetup == false)
                {
                    UnequipItem();
                    EnableParentScrollRect();
                    _signalBus.Fire(new ItemCardDragStateSignal(_itemCard, false, _isEquipSetup));
                }
                else
                    ReturnToOriginalPosition();

                return;
            }

            ReturnToOriginalPosition();
        }

        /// <summary>
        /// Signed horizontal offset from the slot: equip-side cards must move right and the others
        /// left. With an offset of 50, an equip card at x 120 over a slot at x 60 gives 60 &gt; 50,
        /// so the drag starts.
        /// </summary>
        private bool CheckDragStartCondition()
        {
            return (_rectTransform.position.x - _parentRectTransform.position.x) * (_isEquipSetup == true ? 1 : -1) > _dragDistanceOffset && _contentCloneGameObject.activeInHierarchy == false;
        }

        private void StartDragging()
        {
            // Stops the list from scrolling, shows the clone and fires a true signal, so targets
            // show their indicators and other dragged cards cancel.
            DisableParentScrollRect();
            _contentCloneGameObject.SetActive(true);
            _signalBus.Fire(new ItemCardDragStateSignal(_itemCard, true, _isEquipSetup));
        }

        private void ReturnToOriginalPosition()
        {
            if(_parentRectTransform == null || _rectTransform == null)
                return;

            _isDragAllowed = false;
            _isDragRestarted = false;

            // Tweens the anchored position from where the card is to the value from
            // DistanceBetweenRectTransforms, with ease-out, and blocks new drags until the tween
            // finishes.
            var distance = RectTransformExtensions.DistanceBetweenRectTransforms(_parentRectTransform, _rectTransform);

            LeanTween.value(gameObject, value => { _rectTransform.anchoredPosition = value; }, _rectTransform.anchoredPosition, distance, _returnDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
            {
                // When the tween completes, the card goes back under its slot, centred. Drag
                // permission and scrolling are restored, and a false signal clears the indicators.
                _rectTransform.SetParent(_parentRectTransform, true);
                _rectTransform.anchoredPosition = Vector2.zero;
                _isDragAllowed = _itemData.HasValue;
                EnableParentScrollRect();
                _signalBus.Fire(new ItemCardDragStateSignal(_itemCard, false, _isEquipSetup));
                _contentCloneGameObject.SetActive(false);
            });
        }

        private void EquipItem()
        {
            // If the equipment view reports failure, the card animates back to its slot.
            _equipmentView?.EquipItem(_itemData, result =>
            {
                if (result == false)
                    ReturnToOriginalPosition();
            });
        }

        private void UnequipItem()
        {
            _equipmentView.RemoveItemFromCurrentUnit(_itemData.Value);
        }

        private void EnableParentScrollRect()
        {
            if (_parentScrollRect != null)
            {
                _parentScrollRect.enabled = true;
                // A fresh end-drag event clears any drag state the scroll rect kept from before it
                // was disabled.
                _parentScrollRect.OnEndDrag(new PointerEventData(EventSystem.current));
            }
        }

        private void DisableParentScrollRect()
        {
            if (_parentScrollRect != null)
                _parentScrollRect.enabled = false;
        }

        private void OnItemCardDragStateSignalReceived(ItemCardDragStateSignal signal)
        {
            // Another card starting a drag cancels this card's drag and sends it back; this card's
            // own signals are ignored.
            if (signal.ItemCard != _itemCard)
            {
                if (signal.State == true && _isDragging == true)
                {
                    FusionButton.SetBlock(false);
                    _isDragging = false;
                    ReturnToOriginalPosition();
                }
            }
        }
    }
}
