using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex
{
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
