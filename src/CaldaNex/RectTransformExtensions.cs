using UnityEngine;

namespace CaldaNex
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// The rect's area on the screen, from its world position, size and scale.
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            return new Rect((Vector2)transform.position - Vector2.Scale(size, transform.pivot), size);
        }

        /// <summary>
        /// The anchored position that puts the moving rect's pivot on the target's pivot.
        /// </summary>
        public static Vector2 DistanceBetweenRectTransforms(RectTransform target, RectTransform moving)
        {
            Vector3 targetLocal = moving.parent == null ? target.position : moving.parent.InverseTransformPoint(target.position);
            return moving.anchoredPosition + (Vector2)(targetLocal - moving.localPosition);
        }

        /// <summary>
        /// The nearest Canvas on the rect or above it.
        /// </summary>
        public static Canvas GetParentCanvas(this RectTransform transform)
        {
            return transform.GetComponentInParent<Canvas>();
        }
    }
}
