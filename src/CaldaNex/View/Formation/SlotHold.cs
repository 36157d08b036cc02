/*
 * Sets IsHolding to true between a pointer press on this object and the matching release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CaldaNex.View.Formation
{
    public class SlotHold : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool IsHolding { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsHolding = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsHolding = false;
        }
    }
}
