/*
 * Holds the extra figures and date ranges for one kind of event, keyed by event_id and linked back
 * to its _event through the navigation at the end.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class event_cotuc
    {
        /// <summary>
        /// The caller sets the key because the database does not generate it, so it must be filled
        /// in before saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int event_id { get; set; }
        public int? vs_event_id { get; set; }
        public double? rate { get; set; }
        public double? price_vnd { get; set; }
        public double? cp_per_receive { get; set; }
        public double? cp_receive { get; set; }
        public double? kl_dukien_ph { get; set; }
        public byte? type { get; set; }
        public double? gia_ph { get; set; }
        /// <summary>
        /// Each from/to pair is stored as date only, and nothing here checks that from is not later
        /// than to.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? chuyen_nhuong_date_from { get; set; }
        [Column(TypeName = "date")]
        public DateTime? chuyen_nhuong_date_to { get; set; }
        [Column(TypeName = "date")]
        public DateTime? dang_ky_date_from { get; set; }
        [Column(TypeName = "date")]
        public DateTime? dang_ky_date_to { get; set; }

        public virtual _event _event { get; set; }
    }
}
