/*
 * Shows a lightweight popup holding only a pooled item card for the item in its Signal, with no
 * tabs or description. Zenject creates it through Factory with the Signal. Start spawns the card
 * under _activeItemContent. Close or Dispose returns the card to the pool, tells the Manager
 * through HandleDispose and destroys the GameObject.
 */
using CaldaNex.Data.Equipment;
using CaldaNex.UI.Popup;
using CaldaNex.View.Formation;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class ItemShortInfoPopup : BasePopup
    {
        public class Factory : PlaceholderFactory<Signal, ItemShortInfoPopup>
        {
        }

        public class Signal
        {
            public readonly ItemData ItemData;

            public Signal(ItemData itemData)
            {
                ItemData = itemData;
            }
        }

        public class Manager : PopupManager<Signal, ItemShortInfoPopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }

        [SerializeField] private RectTransform _activeItemContent;

        private ItemCard.Pool _itemCardPool;
        private SignalBus _signalBus;
        private Manager _manager;
        private Signal _signal;
        private ItemCard _activeItemCard;

        [Inject]
        public void Construct(ItemCard.Pool itemCardPool, SignalBus signalBus, Manager manager, Signal signal)
        {
            _itemCardPool = itemCardPool;
            _manager = manager;
            _signal = signal;
        }

        /// <summary>
        /// The card is spawned in Start, after injection has stored the pool and _signal.
        /// </summary>
        private void Start()
        {
            _activeItemCard = _itemCardPool.Spawn(
                new ItemCard.CreationParams(_signal.ItemData, _activeItemContent, false,
                    ItemCard.CreationParams.ContextType.ItemInfoPopup));
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            ClearActiveItemCard();
            _manager.HandleDispose();
            Destroy(gameObject);
        }

        /// <summary>
        /// The null check means a popup disposed without a spawned card skips the despawn, and a
        /// second call does not despawn twice.
        /// </summary>
        private void ClearActiveItemCard()
        {
            if (_activeItemCard != null)
            {
                _itemCardPool.Despawn(_activeItemCard);
                _activeItemCard = null;
            }
        }
    }
}
