/*
 * Holds one dated snapshot for a code: exchange and profession ids with names, market cap, volume,
 * value, price change and per-share values, all doubles defaulting to 0.
 */
using System;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyProfessionMdl
    {
        public DateTime Date { get; set; }
        public string Code { get; set; }
        public int ExchangeId { get; set; }
        public string ExchangeName { get; set; }
        public int ProfessionId { get; set; }
        public string ProfessionName { get; set; }
        public double MarketCap { get; set; }
        public double TotalVolume { get; set; }
        public double TotalValue { get; set; }
        /// <summary>
        /// Change and PercentChange are stored independently; neither is derived from the other
        /// here.
        /// </summary>
        public double Change { get; set; }
        public double PercentChange { get; set; }
        public double Price { get; set; }
        public double ValueOfEPS { get; set; }
        public double ValueOfPS { get; set; }
        public double ValueOfBVPS { get; set; }
        public double ListingVolume { get; set; }
    }
}
