/*
 * Places a person, by personal_id and personal_code, in a group for a stock code with a
 * position_id. It also carries a byte is_active flag.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class personal_group
    {
        public int id { get; set; }
        public int personal_id { get; set; }
        [StringLength(50)]
        public string personal_code { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public int position_id { get; set; }
        public int group_id { get; set; }
        public byte is_active { get; set; }
    }
}
