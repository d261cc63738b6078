// Stand-in for M.Common.Helpers.DateTimeHelper of the maker's library: trading days (Monday to Friday).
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
            var date = DateTime.Now.Date;
            while (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
            {
                date = date.AddDays(-1);
            }
            return date;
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
