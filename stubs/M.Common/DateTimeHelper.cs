// Stand-in for M.Common.Helpers.DateTimeHelper of the maker's library: trading days (Monday to Friday),
// dates read by mask and Unix time.
using System;
using System.Globalization;
using System.Linq;

namespace M.Common.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>Today, or the Friday before when today is a weekend day.</summary>
        public static DateTime GetValidDayStock()
        {
            return GetValidDateXDay(DateTime.Now);
        }

        /// <summary>The trading day before the given one.</summary>
        public static DateTime GetLastValidDayStock(DateTime date)
        {
            return GetValidDateXDay(date.AddDays(-1));
        }

        /// <summary>The given day, or the Friday before when it is a weekend day.</summary>
        public static DateTime GetValidDateXDay(DateTime date)
        {
            date = date.Date;
            while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
            {
                date = date.AddDays(-1);
            }
            return date;
        }

        /// <summary>Seconds from 1970-01-01 00:00 to the given date and time, read as UTC.</summary>
        public static long ToUnixTime(DateTime date)
        {
            return (long)(date - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>Reads a date written day first (dd/MM/yyyy, dd-MM-yyyy) or as yyyy-MM-dd; with withTime, also followed by a time.</summary>
        public static bool GetDateTimeCommonByMask(string value, out DateTime? date, bool withTime = true)
        {
            var masks = new[] { "d/M/yyyy", "d-M-yyyy", "yyyy-M-d" };
            if (withTime)
            {
                masks = masks.Concat(masks.Select(x => x + " H:m:s")).Concat(masks.Select(x => x + " H:m")).ToArray();
            }
            var ok = DateTime.TryParseExact(value?.Trim(), masks, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result);
            date = ok ? result : (DateTime?)null;
            return ok;
        }
    }
}
