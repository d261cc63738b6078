/*
 * Stores a record that ties two company codes together with three nullable double amounts, a note
 * and a type byte. Both codes allow 20 characters, the same as business_company.code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class company_child
    {
        public int id { get; set; }

        /// <summary>
        /// With Required, a null or empty name fails validation.
        /// </summary>
        [Required]
        [StringLength(150)]
        public string name { get; set; }

        [StringLength(20)]
        public string company_code { get; set; }

        [StringLength(20)]
        public string company_child_code { get; set; }

        public double? von_dieu_le { get; set; }
        public double? von_gop { get; set; }
        public double? ty_le_so_huu { get; set; }

        [StringLength(500)]
        public string note { get; set; }

        public byte? type { get; set; }

        public byte is_active { get; set; }
    }
}
