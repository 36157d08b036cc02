/*
 * Turns a pointer press and release into a click only when the release lands within
 * ClickDistanceThreshold of where the press started, so a pointer that moves further between down
 * and up never fires OnClick.
 */
namespace CaldaNex.UI.Button
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class PositionSensitiveButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Distance is measured between screen-space pointer positions in pixels; with the default
        /// of 0 only a release at exactly the press position counts.
        /// </summary>
        public float ClickDistanceThreshold = 0;

        public ButtonClickedEvent OnClick;

        private Vector2 _pos;

        public void OnPointerDown(PointerEventData eventData)
        {
            _pos = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if ((eventData.position - _pos).magnitude <= ClickDistanceThreshold)
            {
                OnClick?.Invoke();
            }
        }
    }
}
