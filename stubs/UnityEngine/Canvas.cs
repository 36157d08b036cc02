// Stand-in for UnityEngine's UI module: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        private static Material _defaultMaterial;
        private int _sortingOrder;

        public RenderMode renderMode { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        /// <summary>A nested canvas without its own sorting draws in its parent's order.</summary>
        public int sortingOrder
        {
            get
            {
                if (isRootCanvas || overrideSorting) return _sortingOrder;
                return transform.parent.GetComponentInParent<Canvas>().sortingOrder;
            }
            set { _sortingOrder = value; }
        }

        /// <summary>Unity lays out and rebuilds the canvases here; the stand-in computes no layout.</summary>
        public static void ForceUpdateCanvases()
        {
        }

        public static Material GetDefaultCanvasMaterial()
        {
            if (_defaultMaterial == null)
            {
                _defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
            }
            return _defaultMaterial;
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the enabled groups on and above an object let it be interacted with or hit.</summary>
        internal static bool Allows(GameObject go, bool forRaycast)
        {
            var groups = new List<CanvasGroup>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                t.GetComponents(groups);
                bool stop = false;
                foreach (CanvasGroup g in groups)
                {
                    if (!g.enabled) continue;
                    if (!(forRaycast ? g.blocksRaycasts : g.interactable)) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }

    /// <summary>Holds the colour and alpha a graphic's fades and tints set; it draws nothing.</summary>
    public sealed partial class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        private float _alpha = 1f;

        public bool cull { get; set; }

        public float GetAlpha() { return _alpha; }
        public void SetAlpha(float alpha) { _alpha = alpha; }
        public Color GetColor() { return _color; }
        public void SetColor(Color color) { _color = color; }
    }

    public sealed partial class RectTransformUtility
    {
        /// <summary>With no camera (an overlay canvas) world positions are screen positions, as in Unity.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y;
        }
    }
}
