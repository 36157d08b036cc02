/*
 * Fires the same ItemCategoryChangeSignal as a tab button when clicked, announcing its serialized
 * category to every subscriber on the bus.
 */
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Equipment
{
    public class EquipItem : MonoBehaviour
    {
        [SerializeField]
        private ItemCategory _category;
        SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void OnButtonClicked()
        {
            _signalBus.Fire(new ItemCategoryChangeSignal(_category));
        }
    }
}
