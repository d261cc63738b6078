/*
 * Maps a single string column, code, which [Key] makes the key, so each code identifies one row.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class current_exchange_index_minute
    {
        [Key]
        [StringLength(20)]
        public string code { get; set; }
    }
}
