// Stand-in for Unity UI Extensions: UISelectableExtension's press/hold/release events, UICircle's fill and HorizontalScrollSnap's pages.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>Fires press and release with the pointer, and held once a frame in between.</summary>
    public class UISelectableExtension : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Keeps these controls' state without the library's drawing or snapping motion. The
        /// selectable raises press and release events, and a held event each frame between them.
        /// The circle only stores its fill and marks itself dirty. The scroll snap sets the
        /// content's children one page width apart and jumps to the current page, which starts at
        /// StartingScreen and is clamped to the page count.
        /// </summary>
        [Serializable]
        public class UIButtonEvent : UnityEvent<PointerEventData.InputButton>
        {
        }

        public UIButtonEvent OnButtonPress = new UIButtonEvent();
        public UIButtonEvent OnButtonRelease = new UIButtonEvent();
        public UIButtonEvent OnButtonHeld = new UIButtonEvent();
        [NonSerialized] private bool _pressed;
        [NonSerialized] private PointerEventData _heldEventData;

        public void OnPointerDown(PointerEventData eventData)
        {
            OnButtonPress.Invoke(eventData.button);
            _pressed = true;
            _heldEventData = eventData;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnButtonRelease.Invoke(eventData.button);
            _pressed = false;
            _heldEventData = null;
        }

        private void Update()
        {
            if (_pressed) OnButtonHeld.Invoke(_heldEventData.button);
        }

        private void OnDisable()
        {
            _pressed = false;
            _heldEventData = null;
        }
    }

    public class UICircle : MaskableGraphic
    {
        [SerializeField] private int m_fillPercent = 100;

        public int FillPercent
        {
            get { return m_fillPercent; }
            set
            {
                m_fillPercent = value;
                SetAllDirty();
            }
        }
    }

    /// <summary>Pages are the children of the scroll rect's content, laid side by side one page width apart.</summary>
    [RequireComponent(typeof(ScrollRect))]
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen = 1;
        [NonSerialized] private int _currentPage = -1;

        private RectTransform Container
        {
            get { return GetComponent<ScrollRect>().content; }
        }

        public void AddChild(GameObject go, bool worldPositionStays)
        {
            if (go != null) go.transform.SetParent(Container, worldPositionStays);
        }

        public void RemoveChild(GameObject go)
        {
            if (go != null && go.transform.parent == Container) go.transform.SetParent(null);
        }

        public void UpdateLayout()
        {
            RectTransform container = Container;
            float pageWidth = ((RectTransform)transform).rect.width;
            int pages = container.childCount;
            for (int i = 0; i < pages; i++)
            {
                var page = container.GetChild(i) as RectTransform;
                if (page != null) page.anchoredPosition = new Vector2(i * pageWidth, 0f);
            }
            container.sizeDelta = new Vector2(pages * pageWidth, container.sizeDelta.y);
            if (_currentPage < 0) _currentPage = StartingScreen;
            _currentPage = pages == 0 ? 0 : Mathf.Clamp(_currentPage, 0, pages - 1);
            container.anchoredPosition = new Vector2(-_currentPage * pageWidth, container.anchoredPosition.y);
        }
    }
}
