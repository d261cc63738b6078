/*
 * Has the same columns as the yearly table plus quarter, so there is one nullable value per code,
 * year, quarter and item.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class bctc_kqkd_quy
    {
        public long id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public int year { get; set; }
        public int quarter { get; set; }
        public int cate_id { get; set; }
        public double? value { get; set; }
    }
}
