/*
 * Pairs a single code with all_code, a string of up to 500 characters, under an integer id.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class rp_personal_hightest_asset
    {
        public int id { get; set; }
        [StringLength(500)]
        public string all_code { get; set; }
        [StringLength(20)]
        public string code { get; set; }
    }
}
