using System.Collections.Generic;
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

    public static class TransformExtensions
    {
        /// <summary>
        /// The first object of that name among the transform's children, their children and so on,
        /// nearer ones first; null if there is none.
        /// </summary>
        public static Transform FindOffspring(this Transform transform, string name)
        {
            var level = new List<Transform> { transform };
            while (level.Count > 0)
            {
                var next = new List<Transform>();
                foreach (var parent in level)
                {
                    foreach (Transform child in parent)
                    {
                        if (child.name == name)
                        {
                            return child;
                        }

                        next.Add(child);
                    }
                }

                level = next;
            }

            return null;
        }

        /// <summary>
        /// Destroys every child object (at the end of the frame, as Destroy does).
        /// </summary>
        public static void DestroyChildren(this Transform transform)
        {
            foreach (Transform child in transform)
            {
                Object.Destroy(child.gameObject);
            }
        }
    }

    public static class VectorExtensions
    {
        /// <summary>
        /// The point on the ground plane: y set to 0.
        /// </summary>
        public static Vector3 XZ(this Vector3 vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }
    }
}
