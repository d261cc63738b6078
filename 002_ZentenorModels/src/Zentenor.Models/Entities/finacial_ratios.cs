/*
 * Holds ratio values per code, year, quy and type, the four parts of the composite key. Two rows
 * that differ only in period_begin or period_end collide on that key.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class finacial_ratios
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
        /// Each ratio is nullable text of at most 20 characters rather than a number, so comparing
        /// or summing values needs parsing first.
        /// </summary>
        [StringLength(20)]
        public string trailing_eps { get; set; }
        [StringLength(20)]
        public string book_value_per_share { get; set; }
        [StringLength(20)]
        public string p_e { get; set; }
        [StringLength(20)]
        public string ros { get; set; }
        [StringLength(20)]
        public string roea { get; set; }
        [StringLength(20)]
        public string roaa { get; set; }
    }
}
