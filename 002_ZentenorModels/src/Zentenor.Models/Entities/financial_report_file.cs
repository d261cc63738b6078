/*
 * Records one report file per row with its code, name, year, time label, source URL and local
 * path. All five string fields are required and carry their own length caps.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class financial_report_file
    {
        /// <summary>
        /// By convention an int property named id is the key, and the database generates it on
        /// insert.
        /// </summary>
        public int id { get; set; }
        [Required]
        [StringLength(20)]
        public string code { get; set; }
        [Required]
        [StringLength(250)]
        public string name { get; set; }
        public int year { get; set; }
        [Required]
        [StringLength(30)]
        public string time { get; set; }
        [Required]
        [StringLength(350)]
        public string url_cafef { get; set; }
        [Required]
        [StringLength(300)]
        public string path_local { get; set; }
        public DateTime? time_update { get; set; }
        public byte? download { get; set; }
        public byte type { get; set; }
        public int? index_file { get; set; }
    }
}
