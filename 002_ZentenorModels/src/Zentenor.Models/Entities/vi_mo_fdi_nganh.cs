/*
 * Has the columns of vi_mo_fdi_linh_vuc: a year, a category with an optional parent, the
 * category's name, unit and description, and a nullable value.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class vi_mo_fdi_nganh
    {
        public int id { get; set; }
        public int year { get; set; }
        public int? cate_parent_id { get; set; }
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
