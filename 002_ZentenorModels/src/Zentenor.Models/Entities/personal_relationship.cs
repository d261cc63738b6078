/*
 * Links two personal ids with a relationship label and optional holding figures for a code. Unlike
 * person_stock it has no navigation properties, so related rows must be loaded by id.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class personal_relationship
    {
        public long id { get; set; }
        public int personal_id { get; set; }
        public int personal_relationship_id { get; set; }
        [StringLength(100)]
        public string relationship { get; set; }
        public int? company_id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public long? count_stock { get; set; }
        [Column(TypeName = "date")]
        public DateTime? last_update { get; set; }
        public double? count_value { get; set; }
        /// <summary>
        /// Nullable here, unlike in person_stock and personal, so null stays distinct from 0.
        /// </summary>
        public byte? is_active { get; set; }
    }
}
