/*
 * Maps one stored record row. It holds a code, a title, up to 2000 characters of content and two
 * links. Nullable numeric ids for a source and a report type sit beside their name fields, along
 * with a language byte and dates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class bcpt_data
    {
        public int id { get; set; }
        [StringLength(20)]
        public string operator_id { get; set; }
        public int? vs_id { get; set; }
        [StringLength(100)]
        public string code { get; set; }
        [StringLength(200)]
        public string title { get; set; }
        public int? source_id { get; set; }
        [StringLength(100)]
        public string source_name { get; set; }
        public int? report_type_id { get; set; }
        [StringLength(100)]
        public string report_type_name { get; set; }
        [StringLength(2000)]
        public string content { get; set; }
        /// <summary>
        /// The date column type keeps only the calendar day, so any time of day in this value is
        /// not stored. The same holds for last_update and created_date.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? release_date { get; set; }
        [Column(TypeName = "date")]
        public DateTime? last_update { get; set; }
        public byte? language_id { get; set; }
        [StringLength(500)]
        public string url { get; set; }
        [StringLength(500)]
        public string vs_url { get; set; }
        [Column(TypeName = "date")]
        public DateTime? created_date { get; set; }
        [StringLength(10)]
        public string crawler_by { get; set; }
    }
}
