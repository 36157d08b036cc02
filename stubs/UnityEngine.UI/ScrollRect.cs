// Stand-in for UnityEngine.UI.ScrollRect: content moved by drags and normalized positions, measured from the rects; no inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves the content to follow a left-button drag from where it started, and converts its
    /// position to and from normalized 0 to 1 values measured from the content and viewport rects.
    /// There is no inertia, elastic spring-back, scrollbar or scroll wheel, and velocity is only
    /// ever reset. Clamped movement is kept by clamping the normalized position after each drag
    /// step.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 _pointerStartLocal;
        [NonSerialized] private Vector2 _contentStartPosition;
        [NonSerialized] private bool _dragging;
        [NonSerialized] private Vector2 _velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        /// <summary>The content's bounds in the viewport's space, as min and max corners.</summary>
        private void ContentBounds(out Vector2 min, out Vector2 max)
        {
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            RectTransform view = viewRect;
            min = max = view.InverseTransformPoint(corners[0]);
            for (int i = 1; i < 4; i++)
            {
                Vector2 p = view.InverseTransformPoint(corners[i]);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            ContentBounds(out Vector2 min, out Vector2 max);
            Rect view = viewRect.rect;
            float hidden = max[axis] - min[axis] - view.size[axis];
            if (hidden <= 0f) return view.min[axis] > min[axis] ? 1f : 0f;
            return (view.min[axis] - min[axis]) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            ContentBounds(out Vector2 min, out Vector2 max);
            Rect view = viewRect.rect;
            float hidden = max[axis] - min[axis] - view.size[axis];
            float contentMin = view.min[axis] - value * hidden;
            Vector2 position = m_Content.anchoredPosition;
            float target = position[axis] + contentMin - min[axis];
            if (Mathf.Abs(position[axis] - target) <= 0.01f) return;
            position[axis] = target;
            SetContentAnchoredPosition(position);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = position;
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        private Vector2 LocalPoint(PointerEventData eventData)
        {
            return viewRect.InverseTransformPoint(eventData.position);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            _pointerStartLocal = LocalPoint(eventData);
            _contentStartPosition = m_Content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            SetContentAnchoredPosition(_contentStartPosition + LocalPoint(eventData) - _pointerStartLocal);
            // Unlike Unity, which limits the offset before moving, the content here first moves
            // past its bound and is then pulled back, so onValueChanged can fire twice in one drag
            // step.
            if (m_MovementType == MovementType.Clamped)
            {
                if (m_Horizontal) SetNormalizedPosition(Mathf.Clamp01(horizontalNormalizedPosition), 0);
                if (m_Vertical) SetNormalizedPosition(Mathf.Clamp01(verticalNormalizedPosition), 1);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _dragging = false;
        }

        public virtual void StopMovement()
        {
            _velocity = Vector2.zero;
        }

        /// <summary>Unity updates the scrollbars and bounds here; no layout is computed in the stand-in.</summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        protected override void OnDisable()
        {
            _dragging = false;
            _velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
