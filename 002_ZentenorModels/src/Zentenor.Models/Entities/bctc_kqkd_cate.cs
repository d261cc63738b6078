namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class bctc_kqkd_cate
    {
        public int id { get; set; }
        /// <summary>
        /// parent_id is nullable; an item with no parent keeps null here.
        /// </summary>
        public int? parent_id { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        public int cate_level { get; set; }
        /// <summary>bctc_type_view.id: the kind of report the item belongs to</summary>
        public int type_view { get; set; }
    }
}
