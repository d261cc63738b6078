/*
 * Holds one row of a stock's price history as plain settable properties with no logic. Every
 * property of OrderHistory appears here with the same name and type, from RowIndex to TotalVal, so
 * one row's order figures can be copied across one to one. The rest adds open, high, low and
 * adjusted prices, the changes, the market cap and four colour strings.
 */
namespace Zentenor.Models.FormModel.History
{
    /// <summary>
    /// A day of a stock's prices
    /// </summary>
    public class PriceHistory
    {
        public int RowIndex { get; set; }
        public string Date { get; set; }
        public string Code { get; set; }
        public double AdjPrice { get; set; }
        public double PrePrice { get; set; }
        public double OpenPrice { get; set; }
        public double HighestPrice { get; set; }
        public double LowestPrice { get; set; }
        public double Change { get; set; }
        public double PerChange { get; set; }
        public double MatchVolBase { get; set; }
        public double MatchValBase { get; set; }
        public double PtVol { get; set; }
        public double PtVal { get; set; }
        public double MarketCap { get; set; }
        public string Color { get; set; }
        public string ColorOpen { get; set; }
        public string ColorHighest { get; set; }
        public string ColorLowest { get; set; }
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
