/*
 * Records holdings of one code for a personal row, reachable through the personal reference.
 * is_active is not nullable and is saved as 0 when left unset.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class person_stock
    {
        public int id { get; set; }
        public int person_id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public long? count_stock { get; set; }
        public double? percent { get; set; }
        /// <summary>
        /// Kept as text here, whereas personal_relationship stores last_update as a date column.
        /// </summary>
        [StringLength(20)]
        public string last_update { get; set; }
        public double? count_value { get; set; }
        public byte? type { get; set; }
        public byte is_active { get; set; }
    
        public virtual personal personal { get; set; }
        
    }
}
