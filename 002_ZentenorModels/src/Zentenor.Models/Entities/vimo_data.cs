/*
 * Holds one value of a category for a year and time_part. The category's name, type, cate_level
 * and optional parent id are carried on the same row, along with a unit, and the value is
 * nullable.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class vimo_data
    {
        public int id { get; set; }
        public int cate_id { get; set; }
        public int? cate_parent_id { get; set; }
        public int cate_level { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        public int type { get; set; }
        public int year { get; set; }
        public int time_part { get; set; }
        public double? value { get; set; }
        [StringLength(50)]
        public string unit { get; set; }
    }
}
