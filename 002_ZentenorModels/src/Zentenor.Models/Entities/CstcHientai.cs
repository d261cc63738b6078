/*
 * Holds one row of four nullable double figures per code. The string code, up to 50 characters, is
 * the explicit primary key.
 */
using System.ComponentModel.DataAnnotations;

namespace Zentenor.Models.Entities
{
    public class cstc_hientai
    {
        [StringLength(50)]
        [Key]
        public string code { get; set; }

        public double? value_for_eps { get; set; }

        public double? value_for_bvps { get; set; }

        public double? value_for_ps { get; set; }
        public double? beta { get; set; }
    }
}
