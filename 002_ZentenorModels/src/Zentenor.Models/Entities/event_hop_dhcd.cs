/*
 * Stores meeting details for one event, keyed by a caller-supplied event_id and pointing back to
 * _event.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class event_hop_dhcd
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int event_id { get; set; }
        public int? vs_event_id { get; set; }
        /// <summary>
        /// Kept as free text of at most 100 characters, not as a DateTime.
        /// </summary>
        [StringLength(100)]
        public string time_hop { get; set; }
        [StringLength(2000)]
        public string place { get; set; }
        public byte? type { get; set; }

        public virtual _event _event { get; set; }
    }
}
