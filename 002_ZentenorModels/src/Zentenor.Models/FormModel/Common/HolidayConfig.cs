/*
 * Holds two dates; both are DateTime.MinValue unless assigned.
 */
using System;

namespace Zentenor.Models.FormModel.Common
{
    public class HolidayConfig
    {
        public DateTime before_date { get; set; }
        public DateTime date { get; set; }
    }
}
