/*
 * Defines a category by name, an integer type and a cate_level depth. The ids in Constants.Cate
 * are categories of type 5.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class vimo_cate
    {
        public int id { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        public int type { get; set; }
        public int cate_level { get; set; }
    }
}
