/*
 * Maps a report type: an id, a name of up to 100 characters, and an optional vs_id with its
 * vs_name.
 */
using System.ComponentModel.DataAnnotations;

namespace Zentenor.Models.Entities
{
    public class bcpt_report_type
    {
        public int id { get; set; }
        [StringLength(100)]
        public string name { get; set; }
        public int? vs_id { get; set; }
        [StringLength(100)]
        public string vs_name { get; set; }
    }
}
