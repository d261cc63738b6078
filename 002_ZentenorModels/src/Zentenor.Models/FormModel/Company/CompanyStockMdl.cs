/*
 * Holds one stock's quote snapshot: prices, ranges, volumes, buy and sell totals, foreign trade
 * totals, market cap and seven-day comparison, plus BaseModel status fields. Numbers start at 0;
 * the date and exchange name are left unset.
 */
using System;
using Zentenor.Models.FormModel.Common;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyStockMdl : BaseModel
    {
        public double BasePrice { get; set; } = 0;
        public double OpenPrice { get; set; } = 0;
        public double ClosePrice { get; set; } = 0;
        public double MinPrice { get; set; } = 0;
        public double MaxPrice { get; set; } = 0;
        /// <summary>
        /// Max52T and Min52T are stored as given; nothing here derives them from other prices.
        /// </summary>
        public double Max52T { get; set; } = 0;
        public double Min52T { get; set; } = 0;
        public double Top { get; set; } = 0;
        public double Bottom { get; set; } = 0;
        public double Volume { get; set; } = 0;
        public double Value { get; set; } = 0;
        public double Change { get; set; } = 0;
        /// <summary>
        /// This is stored, not computed from Change and BasePrice, so callers must keep the values
        /// consistent.
        /// </summary>
        public double ChangePercent { get; set; } = 0;
        public double Current { get; set; } = 0;
        public double SellVol { get; set; } = 0;
        public double BuyVol { get; set; } = 0;
        public double SellVal { get; set; } = 0;
        public double BuyVal { get; set; } = 0;
        public double MarketCap { get; set; } = 0;
        /// <summary>
        /// Số cổ phiếu niêm yết
        /// </summary>
        public double ListingVolume { get; set; } = 0;
        public double ForeignRoom { get; set; } = 0;
        public double ForeignBuy { get; set; } = 0;
        public double ForeignSell { get; set; } = 0;
        public double ForeignBuyValue { get; set; } = 0;
        public double ForeignSellValue { get; set; } = 0;
        /// <summary>
        /// This has no initializer, so it is DateTime.MinValue until set; ExchangeName below stays
        /// null until set.
        /// </summary>
        public DateTime LastUpdate { get; set; }
        public string ExchangeName { get; set; }
        /// <summary>
        /// The three Befor7Day fields are set independently; none is derived from ClosePrice here.
        /// </summary>
        public double ClosePriceBefor7Day { get; set; } = 0;
        public double ChangeBefor7Day { get; set; } = 0;
        public double ChangePercentBefor7Day { get; set; } = 0;
    }
}
