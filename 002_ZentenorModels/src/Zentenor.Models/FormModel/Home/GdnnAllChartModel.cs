using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// Foreign investors' buying, selling and net (rong) by day, in volume and in value
    /// </summary>
    public class GdnnAllChartModel
    {
        public List<string> Time = new List<string>();
        /// <summary>
        /// Volume and Value each start as an empty set of buy, sell and net lists, so neither is
        /// null unless it is replaced.
        /// </summary>
        public GdnnChartData Volume = new GdnnChartData();
        public GdnnChartData Value = new GdnnChartData();
    }

    public class GdnnChartData
    {
        public List<double> BuyData = new List<double>();
        public List<double> SellData = new List<double>();
        public List<double> RongData = new List<double>();
    }
}
