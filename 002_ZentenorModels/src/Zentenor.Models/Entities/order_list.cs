/*
 * Records an order on a stock code with its status and its matched price and volume.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class order_list
    {
        public long id { get; set; }
        [StringLength(20)]
        public string stock_code { get; set; }
        /// <summary>
        /// Compared against OrderStatus; null when no status is set.
        /// </summary>
        public int? status { get; set; }
        public double? match_price { get; set; }
        public double? match_volume { get; set; }
    }
}
