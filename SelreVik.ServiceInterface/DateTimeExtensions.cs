using System;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Month bounds of a date, used as default search ranges.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime FirstDateInMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime LastDateInMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }
    }
}
