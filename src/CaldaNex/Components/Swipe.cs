/*
 * Turns a press-and-release, by touch or by mouse in the editor, into one of four swipe events. A
 * press records the start point, a drag updates the current point, and a release compares the two
 * points. Only a movement beyond Threshold on an axis raises an event. The horizontal test runs
 * first, so a diagonal swipe that passes both tests counts as horizontal.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CaldaNex.Components
{
    public class Swipe : MonoBehaviour
    {
        public float                Threshold = 25f;
        public UnityEvent           OnSwipeLeft; 
        public UnityEvent           OnSwipeRight; 
        public UnityEvent           OnSwipeUp;
        public UnityEvent           OnSwipeDown;
        
        private Vector2             _downPosition;
        private Vector2             _position;

        private void Update()
        {
            // Mouse handling runs only in the editor. The touch handling below still runs there
            // too.
            if (Application.isEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    _position = _downPosition = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    _position = Input.mousePosition;
                    CheckIfSwipe();
                }
                else if (Input.GetMouseButton(0))
                {
                    _position = Input.mousePosition;
                }
            }


            // Only the first touch is tracked. Other fingers are ignored.
            if (Input.touchCount == 0)
                return;
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                _position = _downPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                _position = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                _position = touch.position;
                CheckIfSwipe();
            }
        }

        private void CheckIfSwipe()
        {
            // Worked example: start (100,100), end (160,180). The x change is 60, which is more
            // than 25, so the swipe is horizontal even though the y change of 80 is larger. Since
            // 100 - 160 is below 0, OnSwipeRight fires.
            if (IsHorizontal())
            {
                if (_downPosition.x - _position.x < 0)
                {
                    OnSwipeRight?.Invoke();
                }
                else
                {
                    OnSwipeLeft?.Invoke();
                }
            }
            else if (IsVertical())
            {
                // Screen y grows upward, so an end y above the start y (an upward finger movement)
                // raises OnSwipeUp.
                if (_downPosition.y - _position.y < 0)
                {
                    OnSwipeUp?.Invoke();
                }
                else
                {
                    OnSwipeDown?.Invoke();
                }
            }
        }

        private bool IsHorizontal()
        {
            // The comparison is strict, so a movement of exactly 25 does not count. When neither
            // axis passes, the release raises no event.
            return Mathf.Abs(_downPosition.x - _position.x) > Threshold;
        }

        private bool IsVertical()
        {
            return Mathf.Abs(_downPosition.y - _position.y) > Threshold;
        }

    }
}
