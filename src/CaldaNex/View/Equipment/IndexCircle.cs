/*
 * Drives one numbered circle in a row of unit indicators. It shows its own slot number, marks
 * whether it is the current slot, reflects how equipped its unit is, and on request scrolls a
 * shared drag control to its slot. Zenject calls Construct during injection; Initialize then
 * subscribes to three signals, and Dispose removes those same subscriptions. While a scroll runs,
 * item-card population on the EquipmentView is locked, and the completion callback unlocks it
 * before reporting the finished change.
 */
using System;
using CaldaNex.Components;
using CaldaNex.Data.Squads;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class IndexCircle : MonoBehaviour, IDisposable, IInitializable
    {
        public enum SelectionState
        {
            Selected,
            NotSelected
        }

        /// <summary>
        /// Zero-based slot index. It is compared with signal and unit indices and shown to the
        /// player plus one.
        /// </summary>
        [SerializeField, TabGroup("Attribute")] private int _index;

        [SerializeField, TabGroup("Reference")] private EquipmentView _equipmentView;
        [SerializeField, TabGroup("Reference")] private DragControl _dragControl;
        [SerializeField, TabGroup("Reference")] private Image _frontImage;
        [SerializeField, TabGroup("Reference")] private TextMeshProUGUI _text;
        [SerializeField, TabGroup("Reference")] private GameObject _currentIndexIndicatorBar;

        [SerializeField, TabGroup("Fully Equipped")] private Color _fullyEquippedTextColor;
        [SerializeField, TabGroup("Fully Equipped")] private Sprite _fullyEquippedSprite;
        [SerializeField, TabGroup("Fully Equipped")] private Material _fullyEquippedSpriteMaterial;
        [SerializeField, TabGroup("Partially Equipped")] private Color _partiallyEquippedTextColor;

        [SerializeField, TabGroup("Partially Equipped")]
        private Sprite _partiallyEquippedSprite;

        [SerializeField, TabGroup("Partially Equipped")]
        private Material _partiallyEquippedSpriteMaterial;

        [SerializeField, TabGroup("Not Equipped")] private Color _notEquippedTextColor;
        [SerializeField, TabGroup("Not Equipped")] private Sprite _notEquippedSprite;
        [SerializeField, TabGroup("Not Equipped")] private Material _notEquippedSpriteMaterial;

        private SignalBus _signalBus;
        /// <summary>
        /// Last category seen on ItemCategoryChangeSignal, kept so it can be fired again after a
        /// jump.
        /// </summary>
        private ItemCategory _currentItemCategory;

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
            // The label is 1-based, so index 0 reads "1".
            _text.text = (_index + 1).ToString();
        }

        public void Initialize()
        {
            _signalBus.Subscribe<CircleIndexChangeSignal>(OnCircleIndexChanged);
            _signalBus.Subscribe<ItemCategoryChangeSignal>(OnItemCategoryChanged);
            _signalBus.Subscribe<UnitEquippedStateChangeSignal>(OnUnitEquippedStateChanged);
        }

        public void Dispose()
        {
            _signalBus.Unsubscribe<CircleIndexChangeSignal>(OnCircleIndexChanged);
            _signalBus.Unsubscribe<ItemCategoryChangeSignal>(OnItemCategoryChanged);
            _signalBus.Unsubscribe<UnitEquippedStateChangeSignal>(OnUnitEquippedStateChanged);
        }

        public void ChangeDragControlIndex()
        {
            _equipmentView.LockPopulateItemCards();

            // Scroll time grows with distance: moving from unit 1 to index 4 takes 0.25 * 3 = 0.75
            // seconds, and the current index takes 0.
            var time = 0.25f * Mathf.Abs(_index - _equipmentView.CurrentUnitIndex);
            // Without the unlock in this callback, item cards would stay locked after the move.
            _dragControl.GoToTargetIndex(_index, time, () =>
            {
                _equipmentView.UnlockPopulateItemCards();
                _equipmentView.HandleIndexChangeFinished();
            });
        }

        /// <summary>
        /// Does nothing if the drag control is already on this index, so no signals are fired for a
        /// click on the current circle.
        /// </summary>
        public void ChangeDragControlIndexAndFireEquipSignal()
        {
            if (_dragControl.Index == _index)
            {
                return;
            }

            _equipmentView.LockPopulateItemCards();
            // The view's own circle-index signal firing is held for the scroll, and this circle
            // fires the signal itself once the move ends.
            _equipmentView.LockCircleIndexChangedSignalFiring();

            _dragControl.GoToTargetIndex(_index, 0.05f, () =>
            {
                _equipmentView.UnlockPopulateItemCards();
                _equipmentView.UnlockCircleIndexChangedSignalFiring();

                _signalBus.Fire(new CircleIndexChangeSignal(_index));
                // Sends the stored category again after the new index, so listeners get the
                // unchanged category for the new unit.
                _signalBus.Fire(new ItemCategoryChangeSignal(_currentItemCategory));
                _equipmentView.HandleIndexChangeFinished();
            });
        }

        public void ChangeSelectionState(SelectionState selectionState)
        {
            // Circles without an indicator bar ignore selection changes.
            if (_currentIndexIndicatorBar == null)
            {
                return;
            }

            switch (selectionState)
            {
                case SelectionState.Selected:
                    _currentIndexIndicatorBar.SetActive(true);
                    break;
                case SelectionState.NotSelected:
                    _currentIndexIndicatorBar.SetActive(false);
                    break;
            }
        }

        private void OnCircleIndexChanged(CircleIndexChangeSignal signal)
        {
            // Every circle gets each index signal. Only the matching one shows its bar, and all
            // others hide theirs.
            ChangeSelectionState(_index == signal.Index ? SelectionState.Selected : SelectionState.NotSelected);
        }

        private void OnItemCategoryChanged(ItemCategoryChangeSignal signal)
        {
            _currentItemCategory = signal.ItemCategory;
        }

        private void OnUnitEquippedStateChanged(UnitEquippedStateChangeSignal signal)
        {
            // Signals for other units' slots are ignored.
            if (signal.Unit.Index == _index)
            {
                ChangeEquippedState(signal.State);
            }
        }

        private void ChangeEquippedState(Unit.EquippedState equippedState)
        {
            // A missing image or label skips the whole update and keeps the previous look.
            if (_frontImage == null || _text == null)
            {
                return;
            }

            switch (equippedState)
            {
                case Unit.EquippedState.FullyEquipped:
                    _frontImage.sprite = _fullyEquippedSprite;
                    _frontImage.material = _fullyEquippedSpriteMaterial;
                    _text.color = _fullyEquippedTextColor;
                    break;
                case Unit.EquippedState.PartiallyEquipped:
                    _frontImage.sprite = _partiallyEquippedSprite;
                    _frontImage.material = _partiallyEquippedSpriteMaterial;
                    _text.color = _partiallyEquippedTextColor;
                    break;
                case Unit.EquippedState.NotEquipped:
                    _frontImage.sprite = _notEquippedSprite;
                    _frontImage.material = _notEquippedSpriteMaterial;
                    _text.color = _notEquippedTextColor;
                    break;
                // Any other state leaves the current look unchanged.
                default:
                    return;
            }
        }
    }
}
