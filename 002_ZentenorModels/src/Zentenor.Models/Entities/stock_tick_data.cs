/*
 * Plain data class holding an integer id, a stock code capped at 20 characters, and a nullable
 * package number, trading date and price, volume, value and change figures.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Zentenor.Models.Entities
{
    public class stock_tick_data
    {
        public int id { get; set; }

        /// <summary>
        /// StringLength only caps the maximum here, so a null code still passes this check.
        /// </summary>
        [StringLength(20)]
        public string Stockcode { get; set; }
        public int? Package { get; set; }
        public DateTime? TradingDate { get; set; }
        public double? Price { get; set; }
        public double? Vol { get; set; }
        public double? TotalVol { get; set; }
        public double? TotalVal { get; set; }
        public double? Change { get; set; }
        public double? PerChange { get; set; }

    }
}
