/*
 * Maps each row of stock_code, keyed by a code of up to 20 characters, with the vs_ ids and
 * exchange code, a market flag, a blue_chip byte, last_package and the last_scan_vs date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    #region StockCode
    /// <summary>
    /// Đối tượng thể hiện bảng <c>stock_code</c>
    /// </summary>
    public class stock_code
    {
        [Key]
        [StringLength(20)]
        public string code { get; set; }
        public int vs_stock_id { get; set; }
        public int vs_exchange_id { get; set; }
        [Required]
        [StringLength(10)]
        public string vs_exchange_code { get; set; }
        public bool is_in_market { get; set; }
        /// <summary>
        /// A raw byte rather than an enum type, so nothing here restricts which values are stored.
        /// </summary>
        public byte blue_chip { get; set; }
        public int last_package { get; set; }
        [Column(TypeName = "date")]
        public DateTime? last_scan_vs { get; set; }
        public virtual exchanx exchanx { get; set; }
    }
    #endregion
}
