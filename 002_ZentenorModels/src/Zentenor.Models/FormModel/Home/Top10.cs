/*
 * Holds one ranked stock, with snake_case and camelCase names mixed. basic_price alone is
 * nullable, so a missing value stays null rather than becoming 0. The tooltip and s7Day properties
 * match TopIndex's in type and, apart from the first letter's case, in name, so a row maps across
 * field by field.
 */
namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// A row of the procedure GetTop10
    /// </summary>
    public class Top10
    {
        public string code { get; set; }
        public string exchange_code { get; set; }
        public double index_price { get; set; }
        public double? basic_price { get; set; }
        public double change { get; set; }
        public double change_percent { get; set; }
        public double total_vol { get; set; }
        public double total_val { get; set; }
        public double nnMuaVol { get; set; }
        public double nnBanVol { get; set; }
        public string tooltipCode { get; set; }
        public string tooltipName { get; set; }
        public double tooltipPrice { get; set; }
        public double tooltipValue { get; set; }
        public double tooltipVolume { get; set; }
        public double tooltipNNMuaVol { get; set; }
        public double tooltipNNBanVol { get; set; }
        public double tooltipChange { get; set; }
        public double tooltipPerChange { get; set; }
        public double tooltip7DayPrice { get; set; }
        public double s7DayChange { get; set; }
        public double s7DayPerChange { get; set; }
    }
}
