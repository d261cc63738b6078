using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// Money flow: an index's traded value by minute over five days, and the industries with the most value
    /// </summary>
    public class DongTienChartModel
    {
        /// <summary>
        /// Each list starts empty and is never null unless a field is set to null.
        /// </summary>
        public List<string> Date = new List<string>();
        public List<string> Time = new List<string>();
        public List<double> Day1 = new List<double>();
        public List<double> Day2 = new List<double>();
        public List<double> Day3 = new List<double>();
        public List<double> Day4 = new List<double>();
        public List<double> Day5 = new List<double>();
        public List<string> Nganh = new List<string>();
        public List<double> NganhValue = new List<double>();
    }
}
