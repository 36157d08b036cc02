/*
 * Base for button behaviours: on Awake it replaces the referenced button's onClick with this
 * component's serialized event, so listeners configured here, typically subclass methods, become
 * the button's click handlers.
 */
namespace CaldaNex.UI.Button.Command
{
    using Sirenix.OdinInspector;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class ButtonCommand : MonoBehaviour
    {
        [SerializeField, BoxGroup("Button Command")]
        private UnityEngine.UI.Button _button;

        [SerializeField, BoxGroup("Button Command")]
        private UnityEngine.UI.Button.ButtonClickedEvent _event;

        protected void Awake()
        {
            // When either reference is unassigned, the button keeps its own onClick unchanged.
            if (_event != null && _button != null)
            {
                _button.onClick = _event;
            }
        }
    }
}
