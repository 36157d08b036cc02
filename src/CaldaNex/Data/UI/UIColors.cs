using UnityEngine;

namespace CaldaNex.Data.UI
{
    /// <summary>
    /// Icon colours of notice buttons: Positive for accepting, Negative for refusing.
    /// </summary>
    public static class UIColors
    {
        public static readonly Color Positive = Color.green;
        public static readonly Color Negative = Color.red;
    }
}
