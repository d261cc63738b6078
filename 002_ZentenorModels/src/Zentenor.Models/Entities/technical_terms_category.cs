/*
 * Assigns a term, by terms_id, to an integer category, with each pairing held as its own row.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class technical_terms_category
    {
        public int id { get; set; }
        public int terms_id { get; set; }
        public int category { get; set; }
    }
}
