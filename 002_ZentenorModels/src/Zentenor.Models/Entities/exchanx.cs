/*
 * Represents an exchange identified by a caller-supplied vs_exchange_id, with collections of
 * related business_company, current_index and stock_code rows.
 */
namespace Zentenor.Models.Entities {
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class exchanx
    {
        /// <summary>
        /// Starting the collections as empty sets lets callers add related items to a new exchanx
        /// without a null check.
        /// </summary>
        public exchanx()
        {
            this.business_company = new HashSet<business_company>();
            this.current_index = new HashSet<current_index>();
            this.stock_code = new HashSet<stock_code>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int vs_exchange_id { get; set; }
        /// <summary>
        /// [Required] rejects null or empty values during validation, and the code is capped at 10
        /// characters.
        /// </summary>
        [Required]
        [StringLength(10)]
        public string code { get; set; }
    
        public virtual ICollection<business_company> business_company { get; set; }
        public virtual ICollection<current_index> current_index { get; set; }
        public virtual ICollection<stock_code> stock_code { get; set; }
    }
}
