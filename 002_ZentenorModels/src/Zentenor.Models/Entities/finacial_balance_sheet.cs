/*
 * Holds balance sheet figures for one code, year, quy and type, which form the four-part key in
 * that order. period_begin and period_end sit between them in the source but are not part of the
 * key.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class finacial_balance_sheet
    {
        [Key]
        [Column(Order = 0)]
        [StringLength(20)]
        public string code { get; set; }
        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int year { get; set; }
        [Key]
        [Column(Order = 2)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int quy { get; set; }
        public int? period_begin { get; set; }
        public int? period_end { get; set; }
        [Key]
        [Column(Order = 3)]
        public byte type { get; set; }
        /// <summary>
        /// Amounts are stored as text of up to 20 characters, so they must be parsed before any
        /// arithmetic. Text ordering also puts "9" after "10".
        /// </summary>
        [StringLength(20)]
        public string current_assets { get; set; }
        [StringLength(20)]
        public string total_assets { get; set; }
        [StringLength(20)]
        public string liabilities { get; set; }
        [StringLength(20)]
        public string short_term_liabilities { get; set; }
        [StringLength(20)]
        public string owner_equity { get; set; }
        [StringLength(20)]
        public string minority_interest { get; set; }
    }
}
