/*
 * Maps only the code column, which [Key] makes the primary key, so each code is one row.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class cstc_nam
    {
        [Key]
        [StringLength(50)]
        public string code { get; set; }
    }
}
