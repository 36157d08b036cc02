/*
 * Button handler that broadcasts its serialized item category on the injected signal bus, so that
 * category listeners can react.
 */
using Zenject;
using UnityEngine;

namespace CaldaNex.View.Equipment
{
    public class ChangeItemTab : MonoBehaviour
    {
        [SerializeField]
        private ItemCategory _itemCategory;
        SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        /// <summary>
        /// Construct must already have injected the bus, or there is nothing to fire on.
        /// </summary>
        public void OnButtonClicked()
        {
            _signalBus.Fire(new ItemCategoryChangeSignal(_itemCategory));
        }
    }
}
