// Stand-in for M.Common.Helpers.DateTimeHelper of the maker's library: trading days (Monday to Friday).
using System;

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
    }
}
