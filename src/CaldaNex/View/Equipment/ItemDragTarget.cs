/*
 * Drop zone for dragged cards; its IsEquipSetup flag must match the card's for a drop to count.
 * Drag-state signals from the same side show its indicator and move it to the last sibling while a
 * drag runs, drawing it above its siblings. Afterwards it hides the indicator and moves back to
 * first.
 */
using System;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class ItemDragTarget : MonoBehaviour, IInitializable, IDisposable
    {
        public GameObject IndicatorGameObject;
        public bool IsEquipSetup;

        private SignalBus _signalBus;

        [Inject]
        private void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<ItemCardDragStateSignal>(OnItemCardDragStateSignalReceived);
        }

        public void Dispose()
        {
            _signalBus.TryUnsubscribe<ItemCardDragStateSignal>(OnItemCardDragStateSignalReceived);
        }

        private void OnItemCardDragStateSignalReceived(ItemCardDragStateSignal signal)
        {
            if (signal.IsEquipSetup == IsEquipSetup)
            {
                IndicatorGameObject.SetActive(signal.State);
                
                if (signal.State == true)
                    transform.SetAsLastSibling();
                else
                    transform.SetAsFirstSibling();
            }
        }
    }
}
