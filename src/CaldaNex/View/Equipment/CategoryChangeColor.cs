/*
 * Swaps an image's material to show whether its serialized item category is the one most recently
 * announced on the signal bus. It listens between Initialize and Dispose, using the bus stored by
 * Construct, so Construct has to run first.
 */
using System;
using Sirenix.OdinInspector;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.View.Equipment
{
    public class CategoryChangeColor : MonoBehaviour, IInitializable, IDisposable
    {
        [SerializeField, TabGroup("Attribute")]
        private ItemCategory _category;
        [SerializeField, TabGroup("Reference")]
        private Image _image;
        [SerializeField, TabGroup("Asset")]
        private Material _activeMaterial;
        [SerializeField, TabGroup("Asset")]
        private Material _inactiveMaterial;
        SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<ItemCategoryChangeSignal>(OnItemCategoryChangeSignalReceived);
        }

        public void Dispose()
        {
            // TryUnsubscribe is used so that Dispose does not throw if Initialize never
            // subscribed.
            _signalBus.TryUnsubscribe<ItemCategoryChangeSignal>(OnItemCategoryChangeSignalReceived);
        }

        /// <summary>
        /// Every listener compares the broadcast category with its own. Among several of these
        /// components, only the matching one gets the active material and the rest get the inactive
        /// one. When no image is assigned, the signal is ignored.
        /// </summary>
        private void OnItemCategoryChangeSignalReceived(ItemCategoryChangeSignal signal)
        {
            if (_image == null)
            {
                return;
            }

            _image.material = signal.ItemCategory == _category ? _activeMaterial : _inactiveMaterial;
        }
    }
}
