/*
 * Turns a press and release on this UI element into one of four swipe events. It fires only when
 * the pointer moved at least minimumDistance, and the press position is shared between the two
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SwipeControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent OnSwipeUp;
    public UnityEvent OnSwipeLeft;
    public UnityEvent OnSwipeRight;
    public UnityEvent OnSwipeDown;

    public float verticalThreshold   = 0.7f;
    public float horizontalThreshold = 0.7f;

    public float minimumDistance = 200;

    /// <summary>
    /// Vector2.zero means no press is recorded, so a press exactly at the screen origin does not
    /// count as a start.
    /// </summary>
    private Vector2 _pressPosition;

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_pressPosition == Vector2.zero) return;
        
        if (Vector2.Distance(_pressPosition, eventData.position) < minimumDistance) return;
        
        // Direction is press minus release, so positive x means the pointer moved left. Press
        // (500,300) and release (200,300) is 300 apart and normalizes to (1,0), which fires
        // OnSwipeLeft. Horizontal is tested first, so a 45-degree swipe (about 0.707 on each axis)
        // counts as horizontal.
        var result = (_pressPosition - eventData.position).normalized;

        if (result.x > horizontalThreshold)
        {
            OnSwipeLeft.Invoke();
        }
        else if (result.x < -horizontalThreshold)
        {
            OnSwipeRight.Invoke();
        }
        else if (result.y > verticalThreshold)
        {
            OnSwipeDown.Invoke();
        }
        else if (result.y < -verticalThreshold)
        {
            OnSwipeUp.Invoke();
        }

        eventData.Reset();
        _pressPosition = Vector2.zero;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A second press is ignored while one is still recorded.
        if (_pressPosition != Vector2.zero) return;
        
        _pressPosition = eventData.position;
        eventData.Reset();
    }
}
