/*
 * Holds one nullable value per date. The date maps to a SQL date column, so no time is kept.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class vi_mo_foreign_reserve
    {
        public int id { get; set; }
        [Column(TypeName = "date")]
        public DateTime date { get; set; }
        public double? value { get; set; }
    }
}
