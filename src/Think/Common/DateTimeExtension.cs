using System;

namespace Think.Common
{
    /// <summary>
    /// Date helpers.
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// The start of the Monday on or before the date.
        /// </summary>
        public static DateTime LastMonday(DateTime date)
        {
            var daysSinceMonday = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-daysSinceMonday);
        }
    }
}
