using System.Text.RegularExpressions;
using UnityEngine;

namespace CaldaNex
{
    public static class StringExtensions
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Whether the text is an address of the form name@domain.tld, with no blanks.
        /// </summary>
        public static bool IsEmail(this string text)
        {
            return text != null && EmailPattern.IsMatch(text);
        }

        /// <summary>
        /// Cuts a name at its first '#': "Ace#1234" gives "Ace"; a name without one is left whole.
        /// </summary>
        public static string RemoveAfterPound(this string text)
        {
            var index = text?.IndexOf('#') ?? -1;
            return index < 0 ? text : text.Substring(0, index);
        }

        /// <summary>
        /// Puts value in place of the parameter {[tag]} of a localized text.
        /// </summary>
        public static string BindLocalizedValues(this string text, string tag, string value)
        {
            return text?.Replace("{[" + tag + "]}", value);
        }

        /// <summary>
        /// Reads a colour written as "#RRGGBB" (or any form ColorUtility reads, a name too); any other
        /// text gives white.
        /// </summary>
        public static Color GetColorForString(this string text)
        {
            return ColorUtility.TryParseHtmlString(text, out var color) ? color : Color.white;
        }
    }
}
