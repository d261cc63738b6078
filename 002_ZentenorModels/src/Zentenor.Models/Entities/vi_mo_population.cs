/*
 * Holds one named yearly population figure. The value is nullable, and the row has no category or
 * unit.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class vi_mo_population
    {
        public int id { get; set; }
        public int year { get; set; }
        [StringLength(500)]
        public string name { get; set; }
        public double? value { get; set; }
    }
}
