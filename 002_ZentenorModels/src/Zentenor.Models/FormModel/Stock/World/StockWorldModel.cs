/*
 * Quote rows keyed by Code, with Date held as a string. StockWorldDate carries one day's price,
 * change and range. StockWorldCurrent adds 52-week bounds and average volumes, so a current quote
 * can be passed wherever the dated row type is expected.
 */
namespace Zentenor.Models.FormModel.Stock.World
{
    public class StockWorldDate
    {
        public int RowIndex { get; set; }
        public string Date { get; set; }
        public string Code { get; set; }
        public double Price { get; set; }
        public double Change { get; set; }
        public double Percent { get; set; }
        public double PreviousClose { get; set; }
        public double Open { get; set; }
        public double Volume { get; set; }
        public double DayLow { get; set; }
        public double DayHigh { get; set; }

    }

    public class StockWorldCurrent : StockWorldDate
    {
        public double Low52Week { get; set; }
        public double High52Week { get; set; }
        public double AvgVolume { get; set; }
        public double AvgVolume10Day { get; set; }
        public double AvgVolume30Day { get; set; }
    }

}
