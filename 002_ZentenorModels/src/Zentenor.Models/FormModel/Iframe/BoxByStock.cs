/*
 * Holds one stock's box as settable properties, several in near-duplicate pairs such as Code and
 * StockCode, Name and StockName, or ChangePercent and PerChange; NNMua and NnMua differ only in
 * case and are two separate properties. Most figures are nullable, so a missing value stays null.
 * BasePrice, IndexAvg, HighestAvg, LowestAvg, AnnualHighest and AnnualLowest are plain doubles and
 * read 0 when unset. ListGdEntering holds order_list rows and is null until assigned.
 */
using System;
using System.Collections.Generic;
using Zentenor.Models.Entities;

namespace Zentenor.Models.FormModel.Iframe
{
    /// <summary>
    /// The box of a stock's figures
    /// </summary>
    public class BoxByStock
    {
        public string Code { get; set; }
        public string StockCode { get; set; }
        public string ExCode { get; set; }
        public string Name { get; set; }
        public string StockName { get; set; }
        public double? Price { get; set; }
        public double? IndexPrice { get; set; }
        public double BasePrice { get; set; }
        public double? CloseYestDayPrice { get; set; }
        public double? Ceiling { get; set; }
        public double? Floor { get; set; }
        public double? Change { get; set; }
        public double? ChangePercent { get; set; }
        public double? PerChange { get; set; }
        public double? Volume { get; set; }
        public double? TotalVolume { get; set; }
        public double? TotalValue { get; set; }
        public double? MarketCap { get; set; }
        public double IndexAvg { get; set; }
        public double? BuyAvg { get; set; }
        public double? SellAvg { get; set; }
        public double HighestAvg { get; set; }
        public double LowestAvg { get; set; }
        public double AnnualHighest { get; set; }
        public double AnnualLowest { get; set; }
        public double? NNMua { get; set; }
        public double? NnMua { get; set; }
        public double? NnBan { get; set; }
        public string Color { get; set; }
        public string Time { get; set; }
        public DateTime? LastUpdate { get; set; }
        public List<order_list> ListGdEntering { get; set; }
    }
}
