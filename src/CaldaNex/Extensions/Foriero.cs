using System.Linq;
using UnityEngine;

namespace CaldaNex.Extensions.Foriero
{
    /// <summary>
    /// Sizes of a RectTransform as laid out; setting one keeps the pivot where it is.
    /// </summary>
    public static class RectTransformSize
    {
        public static float GetWidth(this RectTransform transform)
        {
            return transform.rect.width;
        }

        public static float GetHeight(this RectTransform transform)
        {
            return transform.rect.height;
        }

        public static void SetWidth(this RectTransform transform, float width)
        {
            SetSize(transform, new Vector2(width, transform.rect.size.y));
        }

        public static void SetHeight(this RectTransform transform, float height)
        {
            SetSize(transform, new Vector2(transform.rect.size.x, height));
        }

        /// <summary>
        /// Back to a scale of one.
        /// </summary>
        public static void SetDefaultScale(this RectTransform transform)
        {
            transform.localScale = Vector3.one;
        }

        private static void SetSize(RectTransform transform, Vector2 size)
        {
            Vector2 delta = size - transform.rect.size;
            transform.offsetMin -= Vector2.Scale(delta, transform.pivot);
            transform.offsetMax += Vector2.Scale(delta, Vector2.one - transform.pivot);
        }
    }

    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as hex digits RRGGBB, as rich text writes it after '#'.
        /// </summary>
        public static string ToHex(this Color color)
        {
            return $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}";
        }

        private static int ToByte(float value)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
        }
    }

    public static class ArrayExtensions
    {
        /// <summary>
        /// A new array of the items followed by the item; a null array counts as empty.
        /// </summary>
        public static T[] AddLast<T>(this T[] array, T item)
        {
            return (array ?? new T[0]).Append(item).ToArray();
        }
    }
}
