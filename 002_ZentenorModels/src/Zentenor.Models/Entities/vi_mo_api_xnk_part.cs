/*
 * Holds one value per year and time_part, together with time_type and an optional UuTien. It also
 * has a name_tkhq label of up to 50 characters, unit and description text, and a nullable value.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class vi_mo_api_xnk_part
    {
        public int id { get; set; }
        public int year { get; set; }
        public int time_part { get; set; }
        public int time_type { get; set; }
        public int? UuTien { get; set; }
        [StringLength(50)]
        public string name_tkhq { get; set; }
        [StringLength(50)]
        public string unit { get; set; }
        [StringLength(1000)]
        public string description { get; set; }
        public double? value { get; set; }
    }
}
