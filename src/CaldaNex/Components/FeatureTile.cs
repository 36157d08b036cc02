/*
 * Sets up a tile for a named feature each time the tile is enabled, showing it as active or
 * inactive depending on the feature controller's answer. The controller is injected through
 * Construct before any enable can query it. OnEnable first waits for the end of the frame, then
 * applies one of two display states. Inactive means the masked overlay and inactive background are
 * shown, the remaining-days count goes into the localized text, and the button is disabled. Active
 * reverses each of those changes.
 */
using System.Diagnostics.CodeAnalysis;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Components
{
    /// <summary>
    /// Used in conjunction with a FusionButton to set the interactable boolean based on the active/inactive state of a
    /// backend feature
    /// </summary>
    public class FeatureTile : MonoBehaviour
    {
        [SerializeField]
        private string _feature;
        
        [SerializeField]
        private I2.Loc.Localize _localize;

        [SerializeField]
        private RectTransform _maskedContentForInactiveFeature;
        
        [SerializeField]
        private Image _tileBackground;
        
        [SerializeField]
        private Image _tileBackgroundForInactiveFeature;
        
        [SerializeField]
        private FusionButton _button;
        
        private IFeatureController _featureController;


        [Inject]
        public void Construct(IFeatureController featureController)
        {
            _featureController = featureController;
        }
        
        private async void OnEnable()
        {
            // OnEnable is async void, so Unity sees it return at this await, and every change
            // below happens later in the frame.
            await new WaitForEndOfFrame();
            var leftDays = 0;

            if(!_featureController.FeatureActive(_feature, out leftDays))
            {
                // leftDays is filled by FeatureActive's out parameter and is only used here, as
                // the count bound into the localized text (for example 3 gives a count of 3).
                _localize.BindCount(leftDays);
                _tileBackground.enabled = false;
                // Copying the normal background's sprite lets the inactive background show the
                // same image. The active branch sets it back to null, so enabling the tile again
                // after the feature turns on restores the plain look.
                _tileBackgroundForInactiveFeature.overrideSprite = _tileBackground.overrideSprite;
                _maskedContentForInactiveFeature.gameObject.SetActive(true);
                _button.interactable = false;
            }
            else
            {
                _tileBackground.enabled = true;
                _tileBackgroundForInactiveFeature.overrideSprite = null;
                _maskedContentForInactiveFeature.gameObject.SetActive(false);
                _button.interactable = true;
            }
        }
    }
}
