/*
 * Holds one row per code per minute of a day. The key combines date, hour, minute and code in that
 * column order, so a second row with the same four values is rejected as a duplicate key.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class exchange_index_minute
    {
        [Key]
        [Column(Order = 0, TypeName = "date")]
        public DateTime date { get; set; }
        /// <summary>
        /// hour and minute are plain ints, and nothing here limits them to 0–23 and 0–59.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int hour { get; set; }
        [Key]
        [Column(Order = 2)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int minute { get; set; }
        [Key]
        [Column(Order = 3)]
        [StringLength(20)]
        public string code { get; set; }
        public double? index_price { get; set; }
        public double? change { get; set; }
        public double? change_percent { get; set; }
        public double? basic_price { get; set; }
        public double? total_vol { get; set; }
        public double? total_val { get; set; }
        public double? vol_value { get; set; }
        public double? highest { get; set; }
        public double? lowest { get; set; }
    }
}
