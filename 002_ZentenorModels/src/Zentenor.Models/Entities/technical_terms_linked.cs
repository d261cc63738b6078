/*
 * Links one term to another through terms_id and terms_linked_id, with each link held as its own
 * row.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class technical_terms_linked
    {
        public int id { get; set; }
        public int terms_id { get; set; }
        public int terms_linked_id { get; set; }
    }
}
