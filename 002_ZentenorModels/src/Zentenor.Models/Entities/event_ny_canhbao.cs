/*
 * A detail row for one event that carries a reason of at most 200 characters, keyed by a
 * caller-supplied event_id and linked back to _event.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class event_ny_canhbao
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int event_id { get; set; }
        public int? vs_event_id { get; set; }
        [StringLength(200)]
        public string reason { get; set; }
        public byte? type { get; set; }

        public virtual _event _event { get; set; }
    }
}
