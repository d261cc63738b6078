/*
 * Carries a row count and a market cap figure together.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class GetCountCompanyAndMarketCapMdl
    {
        public int TotalRow { get; set; }
        public double MarketCap { get; set; }
    }
}
