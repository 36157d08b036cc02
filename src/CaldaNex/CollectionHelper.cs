using System.Collections.Generic;
using System.Linq;

namespace CaldaNex
{
    /// <summary>
    /// Small helpers for lists, arrays and dictionaries.
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// Adds the item unless the list already holds an equal one.
        /// </summary>
        public static void AddIfNotContained<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Adds the key or replaces its value.
        /// </summary>
        public static void Set<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// The list's items last to first; the list itself is left as it is.
        /// </summary>
        public static IEnumerable<T> Reversed<T>(this List<T> list)
        {
            return Enumerable.Reverse(list);
        }
    }
}
