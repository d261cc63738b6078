/*
 * Holds a date's export and import values for a parent country group, both nullable. The date maps
 * to a SQL date column, so only the day is stored.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class vi_mo_by_country
    {
        public int id { get; set; }
        [Column(TypeName = "date")]
        public DateTime date { get; set; }
        public int? countries_parent_id { get; set; }
        [StringLength(200)]
        public string countries_parent_name { get; set; }
        public double? export { get; set; }
        public double? import { get; set; }
    }
}
