/*
 * Keeps a scrollbar's handle size pinned to zero. It does this once, a frame after enabling, with
 * the handle image hidden meanwhile, and again on every scroll position change of the linked
 * ScrollRect.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace CaldaNex.UI.Scrollbar
{
    public class ScrollbarMeta : MonoBehaviour
    {
        [SerializeField, TabGroup("Attributes")]
        ScrollRect _scrollRect;

        [SerializeField, TabGroup("References")]
        UnityEngine.UI.Scrollbar _scrollbar;

        [SerializeField, TabGroup("References")]
        Image _handleImage;

        void OnEnable()
        {
            if (_scrollRect != null)
            {
                // Added in OnEnable and removed in OnDisable, so re-enabling never stacks a second
                // listener; with no ScrollRect assigned, only the one-time resize runs.
                _scrollRect.onValueChanged.AddListener(UpdateScrollbarSize);
            }

            StartCoroutine(AutoResize());
        }

        void OnDisable()
        {
            if (_scrollRect != null)
            {
                _scrollRect.onValueChanged.RemoveListener(UpdateScrollbarSize);
            }
        }

        IEnumerator AutoResize()
        {
            _handleImage.enabled = false; //To hide handle image when we resize

            yield return null;
            _scrollbar.size = 0;
            yield return null;

            _handleImage.enabled = true;
        }

        void UpdateScrollbarSize(Vector2 value)
        {
            // Ignores the scroll position; any scroll change just resets the size to 0.
            _scrollbar.size = 0;
        }
    }
}
