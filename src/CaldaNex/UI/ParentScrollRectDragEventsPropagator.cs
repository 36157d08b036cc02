/*
 * Passes begin-drag, drag and end-drag events from this element to the nearest ScrollRect above
 * it. Without this, an element that handles drag events keeps them from reaching the enclosing
 * scroll view, so drags started on it would not scroll.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CaldaNex.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ParentScrollRectDragEventsPropagator : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private RectTransform _rectTransform;
        private ScrollRect _parentScrollRect;

        private void OnEnable()
        {
            _rectTransform = GetComponent<RectTransform>();
            // The search starts at the parent, so a ScrollRect on this same object is skipped. It
            // runs again on each enable, so after reparenting the new enclosing ScrollRect is
            // used.
            _parentScrollRect = _rectTransform.parent.GetComponentInParent<ScrollRect>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // With no ScrollRect above, all three handlers do nothing.
            _parentScrollRect?.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _parentScrollRect?.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _parentScrollRect?.OnEndDrag(eventData);
        }
    }
}
