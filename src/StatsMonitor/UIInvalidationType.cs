/*
 * Byte-sized enum naming three invalidation scopes: All, Style and Layout.
 */
namespace StatsMonitor
{
    public enum UIInvalidationType : byte
    {
        All,
        Style,
        Layout
    }
}
