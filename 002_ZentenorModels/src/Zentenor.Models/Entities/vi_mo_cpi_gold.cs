/*
 * Has the same columns as vi_mo_cpi: one dated, nullable value per category, with its name, unit
 * and description. The date is stored as a SQL date with no time part.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class vi_mo_cpi_gold
    {
        public int id { get; set; }
        [Column(TypeName = "date")]
        public DateTime date { get; set; }
        public int cate_id { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        [StringLength(50)]
        public string unit { get; set; }
        [StringLength(1000)]
        public string description { get; set; }
        public double? value { get; set; }
    }
}
