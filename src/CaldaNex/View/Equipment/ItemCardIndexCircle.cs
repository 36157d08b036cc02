/*
 * Shows a unit's one-based number in a circle and restyles the circle by that unit's equip state.
 * Construct gets the signal bus, Initialize subscribes to unit equip-state changes and Dispose
 * unsubscribes. Each signal is applied only when its unit index equals this circle's Index.
 * ChangeEquippedState can also be called directly.
 */
using System;
using CaldaNex.Data.Squads;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class ItemCardIndexCircle : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField, TabGroup("Reference")] private Image _frontImage;
        [SerializeField, TabGroup("Reference")] private TextMeshProUGUI _text;

        /// <summary>
        /// Each of the three tabs holds the text colour, sprite and material for one equip state.
        /// </summary>
        [SerializeField, TabGroup("Fully Equipped")] private Color _fullyEquippedTextColor;
        [SerializeField, TabGroup("Fully Equipped")] private Sprite _fullyEquippedSprite;
        [SerializeField, TabGroup("Fully Equipped")] private Material _fullyEquippedSpriteMaterial;

        [SerializeField, TabGroup("Partially Equipped")] private Color _partiallyEquippedTextColor;
        [SerializeField, TabGroup("Partially Equipped")] private Sprite _partiallyEquippedSprite;
        [SerializeField, TabGroup("Partially Equipped")] private Material _partiallyEquippedSpriteMaterial;

        [SerializeField, TabGroup("Not Equipped")] private Color _notEquippedTextColor;
        [SerializeField, TabGroup("Not Equipped")] private Sprite _notEquippedSprite;
        [SerializeField, TabGroup("Not Equipped")] private Material _notEquippedSpriteMaterial;

        private SignalBus _signalBus;

        private int _index;
        /// <summary>
        /// Index is zero-based but shown one-based, so setting 2 displays 3. The setter needs _text
        /// to be assigned.
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                _text.text = (value + 1).ToString();
            }
        }

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<UnitEquippedStateChangeSignal>(OnUnitEquippedStateChanged);
        }

        public void Dispose()
        {
            _signalBus.Unsubscribe<UnitEquippedStateChangeSignal>(OnUnitEquippedStateChanged);
        }

        private void OnUnitEquippedStateChanged(UnitEquippedStateChangeSignal signal)
        {
            // Each circle reacts only to the unit with its own index.
            if (signal.Unit.Index == Index)
            {
                ChangeEquippedState(signal.State);
            }
        }

        public void ChangeEquippedState(Unit.EquippedState equippedState)
        {
            // Without its image or text references, the call does nothing.
            if (_frontImage == null || _text == null)
                return;
            
            // Each state swaps sprite, material and text colour together; a value outside these
            // three cases leaves the circle unchanged.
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
            }
        }


    }
}
