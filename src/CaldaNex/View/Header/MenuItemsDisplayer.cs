/*
 * Toggles the menu overlay's active state. On showing, it resets the UI animation sequence to its
 * initial state, plays it and fires a Menu_Overlay_Activated tutorial signal when playback
 * finishes.
 */
using CaldaNex.UI.Animation;
using CaldaNex.Data.FTUE;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Header
{
    public class MenuItemsDisplayer : MonoBehaviour
    {
        [SerializeField] private UIAnimationSequencer _uiAnimationSequencer;

        [Inject] private SignalBus _signalBus;

        public void Toggle()
        {
            gameObject.SetActive(!gameObject.activeInHierarchy);
            // This reads activeInHierarchy after the change, so if a parent is inactive the
            // overlay never counts as shown and nothing animates.
            if (gameObject.activeInHierarchy)
            {
                _uiAnimationSequencer.SetAllToInitialState();
                _uiAnimationSequencer.Play(() =>
                {
                    _signalBus.Fire(new TutorialSignal(TutorialHooks.Menu_Overlay_Activated));  
                });
            }
        }
    }
}
