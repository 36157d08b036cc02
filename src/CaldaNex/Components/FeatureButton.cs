using System.Diagnostics.CodeAnalysis;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    /// <summary>
    /// Used in conjunction with a FusionButton to set the interactable boolean based on the active/inactive state of a
    /// backend feature
    /// </summary>
    public class FeatureButton : MonoBehaviour
    {
        [SerializeField]
        private string _feature;
        
        [SerializeField]
        private FusionButton _button;
        private IFeatureController _featureController;
        
        [Inject]
        public void Construct(IFeatureController featureController)
        {
            _featureController = featureController;
        }
        
        /// <summary>
        /// Sets the button's interactable state from the feature state each time this object is
        /// enabled; the days-left value is not used.
        /// </summary>
        private async void OnEnable()
        {
            var leftDays = 0;
            _button.interactable = _featureController.FeatureActive(_feature, out leftDays);
        }
    }
}
