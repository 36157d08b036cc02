using System.Globalization;

namespace CaldaNex.Extensions
{
    /// <summary>
    /// Numbers as the player's language writes them, with group separators: 12500 gives "12,500"
    /// in English.
    /// </summary>
    public static class LocalizationHelper
    {
        public static string FormatBalanceNumber(long value)
        {
            return value.ToString("N0", CultureInfo.CurrentCulture);
        }

        public static string FormatStatsNumber(this long value)
        {
            return value.ToString("N0", CultureInfo.CurrentCulture);
        }
    }
}
