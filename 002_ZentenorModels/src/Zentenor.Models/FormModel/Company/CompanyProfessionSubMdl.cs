/*
 * Holds per-code market figures and derives percent change from the current and previous market
 * cap.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyProfessionSubMdl
    {
        public string Code { get; set; }
        public int ProfessionId { get; set; }
        public int ExchangeId { get; set; }
        public string ExChangeName { get; set; }
        public double EPS { get; set; }
        public double MarketCap { get; set; }
        public double MarketCap_old { get; set; }
        public double Change { get; set; }
        /// <summary>
        /// For example, MarketCap 110 and MarketCap_old 100 give (10*100)/100 = 10. If either is 0
        /// it returns 0, which avoids dividing by a zero old value.
        /// </summary>
        public double ChangePercent
        {
            get
            {
                if (MarketCap != 0 && MarketCap_old != 0)
                    return (MarketCap - MarketCap_old) * 100 / MarketCap_old;
                return 0;
            }
        }

        public double TotalVolume { get; set; }
        public double TotalValue { get; set; }
    }
}
