/*
 * Describes one person shown for a company, tied to it by company_id, with a name, position, photo
 * path and introduction. is_active is a byte flag, and ActiveStatus.Actived gives its active
 * value, 1.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class company_management
    {
        public int id { get; set; }
        public int company_id { get; set; }
        /// <summary>2: spokesperson, 3: legal representative</summary>
        public byte person_type { get; set; }
        [StringLength(200)]
        public string full_name { get; set; }
        [StringLength(200)]
        public string position { get; set; }
        [StringLength(300)]
        public string full_img { get; set; }
        public string introduction { get; set; }
        public byte is_active { get; set; }
    }
}
