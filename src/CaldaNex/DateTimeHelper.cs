using System;

namespace CaldaNex
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The local time of a server timestamp, in milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static DateTime ToDateTime(this long unixTimeMilliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds).LocalDateTime;
        }
    }
}
