/*
 * Holds a day's buy and selling rates, each nullable. The date maps to a SQL date column, so the
 * stored value carries no time.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class vi_mo_exchange_rate_daily
    {
        public int id { get; set; }
        [Column(TypeName = "date")]
        public DateTime date { get; set; }
        public double? buy { get; set; }
        public double? selling { get; set; }
    }
}
