/*
 * Stores one rate row per date and code, which form the two-part key in that order.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class exchange_rate
    {
        /// <summary>
        /// Stored as date only, so the time of day is dropped.
        /// </summary>
        [Key]
        [Column(Order = 0, TypeName = "date")]
        public DateTime date { get; set; }
        [Key]
        [Column(Order = 1)]
        [StringLength(30)]
        public string code { get; set; }
        [StringLength(50)]
        public string name { get; set; }
        public double? buy_price { get; set; }
        public double? buy_change { get; set; }
        public double? sell_price { get; set; }
        public double? sell_change { get; set; }
        /// <summary>
        /// Not nullable, so the column is required and an unset value is saved as 0.
        /// </summary>
        public byte type { get; set; }
        [StringLength(50)]
        public string source { get; set; }
    }
}
