/*
 * Maps one row of the "events" table, keyed by an id that the caller must supply because the
 * database does not generate it. Each event can link to at most one row of each of the four detail
 * types, reached through the virtual references at the bottom.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("events")]
    public class _event
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int id { get; set; }
        public int? vs_event_id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        [StringLength(15)]
        public string exchange_code { get; set; }
        public int? id_company { get; set; }
        /// <summary>
        /// The date column type drops the time of day, so a value of 14:30 on a given day is read
        /// back as midnight of that day.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? date_th { get; set; }
        [Column(TypeName = "date")]
        public DateTime? date_gd_khq { get; set; }
        [Column(TypeName = "date")]
        public DateTime? date_dkcc { get; set; }
        [Column(TypeName = "date")]
        public DateTime? date_gdcc { get; set; }
        [Column(TypeName = "date")]
        public DateTime? date_end { get; set; }
        [StringLength(2000)]
        public string title { get; set; }
        /// <summary>
        /// Has no length limit, unlike title and note.
        /// </summary>
        public string content { get; set; }
        [StringLength(2000)]
        public string note { get; set; }
        [StringLength(1000)]
        public string file { get; set; }
        public byte? type { get; set; }
        public byte? cate_id { get; set; }
        [StringLength(50)]
        public string source { get; set; }
        public DateTime? created_date { get; set; }

        public virtual event_cotuc event_cotuc { get; set; }
        public virtual event_hop_dhcd event_hop_dhcd { get; set; }
        public virtual event_ny_canhbao event_ny_canhbao { get; set; }
        public virtual event_ny_gdld event_ny_gdld { get; set; }
    }
}
