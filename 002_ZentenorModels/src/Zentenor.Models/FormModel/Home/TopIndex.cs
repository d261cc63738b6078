/*
 * Holds one ranked stock for display: price, change, volume and value figures, a colour string,
 * six free-text titles, two bool flags and tooltip figures. Its tooltip and s7Day properties match
 * Top10's in type and, but for the first letter's case, in name, so a Top10 row copies across
 * field by field. Top5 holds three lists of these rows. No figure is nullable, so an unset number
 * reads 0.
 */
namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// A row of a stock ranking
    /// </summary>
    public class TopIndex
    {
        public int RowIndex { get; set; }
        public string Code { get; set; }
        public double Price { get; set; }
        public double Change { get; set; }
        public double PerChange { get; set; }
        public double TotalVolume { get; set; }
        public double TotalValue { get; set; }
        public double Value { get; set; }
        public string Color { get; set; }
        public string Title1 { get; set; }
        public string Title2 { get; set; }
        public string Title3 { get; set; }
        public string Title4 { get; set; }
        public string Title5 { get; set; }
        public string Title6 { get; set; }
        public bool Red { get; set; }
        public bool Red1 { get; set; }
        public string TooltipCode { get; set; }
        public string TooltipName { get; set; }
        public double TooltipPrice { get; set; }
        public double TooltipValue { get; set; }
        public double TooltipVolume { get; set; }
        public double TooltipNNMuaVol { get; set; }
        public double TooltipNNBanVol { get; set; }
        public double TooltipChange { get; set; }
        public double TooltipPerChange { get; set; }
        public double Tooltip7DayPrice { get; set; }
        public double s7DayChange { get; set; }
        public double s7DayPerChange { get; set; }
    }
}
