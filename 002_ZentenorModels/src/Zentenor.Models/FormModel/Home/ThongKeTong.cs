using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// Counts of stocks by change (floor, down, same, up, ceiling) and traded values by change (down, same, up), with their shares
    /// </summary>
    public class ThongKeTong
    {
        public List<int> Data1 = new List<int>();
        /// <summary>
        /// DataPercent goes with Data1 and DataPercent1 with Data3, in the order of counts and
        /// values the summary gives.
        /// </summary>
        public List<double> DataPercent = new List<double>();
        public List<double> Data3 = new List<double>();
        public List<double> DataPercent1 = new List<double>();
    }
}
