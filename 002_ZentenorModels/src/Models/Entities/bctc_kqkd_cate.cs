namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class bctc_kqkd_cate
    {
        public int id { get; set; }
        public int? parent_id { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        public int cate_level { get; set; }
    }
}
