using System;

namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// An index's traded value at a minute
    /// </summary>
    public class DongTienModel
    {
        public string Code { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Date and Time are kept apart, and the minute of the value is Date plus Time.
        /// </summary>
        public TimeSpan Time { get; set; }
        public double TotalVal { get; set; }
    }
}
