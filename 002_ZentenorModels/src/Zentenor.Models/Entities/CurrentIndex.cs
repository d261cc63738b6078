/*
 * Holds one row of nullable price, volume and value figures, keyed by the pair vs_exchange_id and
 * vs_stock_id, with a virtual link to a related exchanx object. Nothing in the class computes or
 * cross-checks the figures, so each one is stored as given, including the separately held
 * total_vol/total_volume and total_val/total_value pairs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class current_index
    {
        /// <summary>
        /// Both key parts use DatabaseGenerated None, so callers always set them. A row with the
        /// same pair as an existing row is a duplicate key.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int vs_exchange_id { get; set; }

        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int vs_stock_id { get; set; }

        /// <summary>
        /// exchange_code and stock_code are not part of the key, so the model lets two rows carry
        /// the same codes under different id pairs.
        /// </summary>
        [StringLength(10)]
        public string exchange_code { get; set; }

        [StringLength(20)]
        public string stock_code { get; set; }

        public double? index_price { get; set; }

        public double? change { get; set; }

        public double? change_percent { get; set; }

        public double? basic_price { get; set; }

        public double? total_vol { get; set; }

        public double? total_val { get; set; }

        public double? vol_value { get; set; }

        public double? highest { get; set; }

        public double? lowest { get; set; }

        public DateTime? last_update { get; set; }

        public double? nn_mua_vol { get; set; }

        public double? nn_ban_vol { get; set; }

        public double? nn_mua_val { get; set; }

        public double? nn_ban_val { get; set; }

        public double? market_cap { get; set; }
        [StringLength(200)]
        public string stock_name { get; set; }
        public double? price_up { get; set; }
        public double? price_down { get; set; }
        public double? close_yest_price { get; set; }
        public double? total_volume { get; set; }
        public double? total_value { get; set; }
        public double? heighest52T { get; set; }
        public double? lowest52T { get; set; }

        public virtual exchanx exchanx { get; set; }
    }
}
