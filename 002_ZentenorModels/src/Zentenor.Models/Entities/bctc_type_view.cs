/*
 * Maps only the key of the report kinds, so nothing but the id can be read through this class.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class bctc_type_view
    {
        public int id { get; set; }
    }
}
