/*
 * Holds one row of a stock's order history as plain settable properties with no logic: the date
 * and code are text, RowIndex is an int, and every other figure is a double.
 */
namespace Zentenor.Models.FormModel.History
{
    /// <summary>
    /// A day of a stock's orders
    /// </summary>
    public class OrderHistory
    {
        public int RowIndex { get; set; }
        public string Date { get; set; }
        public string Code { get; set; }
        public double ClosePrice { get; set; }
        public double MatchVol { get; set; }
        public double MatchVal { get; set; }
        public double TotalOrderBuy { get; set; }
        public double TotalVolBuy { get; set; }
        public double TotalOrderSell { get; set; }
        public double TotalVolSell { get; set; }
        public double TotalVol { get; set; }
        public double TotalVal { get; set; }
    }
}
