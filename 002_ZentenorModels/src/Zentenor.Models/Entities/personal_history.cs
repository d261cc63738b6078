/*
 * Stores one history text per row with no length limit, attached to a personal. index_history is
 * required because it is not nullable.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class personal_history
    {
        public long id { get; set; }
        public int personalId { get; set; }
        public string history { get; set; }
        public byte? type { get; set; }
        public int index_history { get; set; }
    
        public virtual personal personal { get; set; }
    }
}
