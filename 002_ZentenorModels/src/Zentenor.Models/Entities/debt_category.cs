/*
 * A lookup row that needs [Key] because category_id does not follow the id naming convention.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class debt_category
    {
        [Key]
        public int category_id { get; set; }
        [StringLength(250)]
        public string category_name { get; set; }
    }
}
