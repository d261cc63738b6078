/*
 * Holds one row with every field except the flags typed as a string, figures included, so a caller
 * must parse them before any arithmetic; sorting them as text puts "10" before "9". The five bool
 * flags are the only properties that are not text.
 */
namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// A row of the procedure StatisticsNnVonTiLe: a stock's foreign ownership
    /// </summary>
    public class TopIndexStore
    {
        public string id { get; set; }
        public string stock_code { get; set; }
        public string name { get; set; }
        public string exchange { get; set; }
        public string exCode { get; set; }
        public string nn_von { get; set; }
        public string tangGiam { get; set; }
        public string nn_tile { get; set; }
        public string quyet_dinh { get; set; }
        public string phuong_tien { get; set; }
        public string suatHan { get; set; }
        public string so_luong_co_phieu { get; set; }
        public string outTotalShares { get; set; }
        public bool uptrendStock { get; set; }
        public bool downtrendStock { get; set; }
        public bool isFind2Day { get; set; }
        public bool isFind3Day { get; set; }
        public bool isFind4Day { get; set; }
    }
}
