/*
 * Holds one code's EPS row with price, PE, market cap and a trading date kept as text.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyTopEPSMdl
    {
        public string Code { get; set; }
        public string Exchange { get; set; }
        public double EPS { get; set; }
        public double Price { get; set; }
        public double PE { get; set; }
        public double MarketCap { get; set; }
        public double ClosePrice { get; set; }
        public string TradingDate { get; set; }
    }
}
