/*
 * Scrolls a scrollbar until a moving RectTransform's screen center reaches a target
 * RectTransform's center, on one axis. The public align methods stop any running move and then
 * start a coroutine. That coroutine waits a fixed delay and then adjusts the scrollbar each frame.
 * It invokes the optional callback when it finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.UI
{
    public class ContainerScreenAligner : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _targetRectTransform;

        [SerializeField]
        private UnityEngine.UI.Scrollbar _scrollbar;

        /// <summary>
        /// Scrollbar units moved per second; each frame changes the value by speed times
        /// Time.deltaTime.
        /// </summary>
        [SerializeField]
        private float _speed = 300f;

        [SerializeField]
        private float _delay = .5f;

        /// <summary>
        /// Handle of the running move; Dispose stops it so only one move drives the scrollbar at a
        /// time.
        /// </summary>
        private Coroutine _coroutine;

        public void AlignHorizontalTween(RectTransform movingRectTransform, Action callback = null)
        {
            // Stops a previous move first, so two coroutines never push the same scrollbar.
            Dispose();

            _coroutine = StartCoroutine(MoveCoroutine(movingRectTransform, _targetRectTransform, _scrollbar, _speed, true, callback));
        }

        public void AlignVerticalTween(RectTransform movingRectTransform, Action callback = null)
        {
            Dispose();

            _coroutine = StartCoroutine(MoveCoroutine(movingRectTransform, _targetRectTransform, _scrollbar, _speed, false, callback));
        }

        /// <summary>
        /// A stopped move never reaches its callback.
        /// </summary>
        public void Dispose()
        {
            if (_coroutine != null)
                StopCoroutine(_coroutine);
        }

        private IEnumerator MoveCoroutine(RectTransform movingRectTransform, RectTransform targetRectTransform, UnityEngine.UI.Scrollbar scrollbar, float speed, bool isHorizontal, Action callback = null)
        {
            // The delay lets the layout settle before screen positions are measured.
            yield return new WaitForSeconds(_delay);

            // If either transform is missing after the delay, the move is skipped and the callback
            // is not called.
            if (targetRectTransform != null && movingRectTransform != null)
            {
                Rect targetScreenPoint = RectTransformExtensions.RectTransformToScreenSpace(targetRectTransform);
                Rect movingScreenPoint = RectTransformExtensions.RectTransformToScreenSpace(movingRectTransform);

                // Target minus moving center on the chosen axis; a negative value means the moving
                // center is still past the target (right of it, or above it for vertical).
                float difference = isHorizontal ? targetScreenPoint.center.x - movingScreenPoint.center.x : targetScreenPoint.center.y - movingScreenPoint.center.y;
                // Horizontal moves push the value up toward 1, vertical moves push it down toward
                // 0; reaching that end stops the loop.
                float scrollbarLimit = isHorizontal ? 1 : 0;

                while (difference < 0)
                {
                    if (isHorizontal)
                        scrollbar.value += speed * Time.deltaTime;
                    else
                        scrollbar.value -= speed * Time.deltaTime;

                    // Stops when either transform is destroyed mid-move or the scrollbar hits its
                    // end, so a target that cannot be reached does not loop forever.
                    if (targetRectTransform == null || movingRectTransform == null || Mathf.Approximately(scrollbar.value, scrollbarLimit))
                        break;

                    // Only the moving rect is measured again; the target's screen rect is kept
                    // from the start of the move.
                    movingScreenPoint = RectTransformExtensions.RectTransformToScreenSpace(movingRectTransform);
                    difference = isHorizontal ? targetScreenPoint.center.x - movingScreenPoint.center.x : targetScreenPoint.center.y - movingScreenPoint.center.y;

                    yield return null;
                }

                callback?.Invoke();
            }
        }
    }
}
