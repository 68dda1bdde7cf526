using System;

namespace CyvaLio.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Whether the time of day falls in [start, end). A window whose end is before its start
        /// runs over midnight: 22:00-06:00 holds 23:00 and 05:00, not 12:00.
        /// </summary>
        public static bool IsBetween(this DateTime now, TimeSpan start, TimeSpan end)
        {
            var time = now.TimeOfDay;
            return start <= end ? time >= start && time < end : time >= start || time < end;
        }
    }
}
