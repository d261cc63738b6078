/*
 * Maps the "personal" table with one row per person and a database-generated int id. Each text
 * field is capped by its own StringLength. The row has three child collections:
 * company_person_position_map, person_stock and personal_history, whose rows each point back
 * through their own personal reference.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("personal")]
    public class personal
    {
        /// <summary>
        /// The sets start empty so code can add related rows to a new personal before saving it
        /// without checking for null.
        /// </summary>
        public personal()
        {
            this.company_person_position_map = new HashSet<company_person_position_map>();
            this.person_stock = new HashSet<person_stock>();
            this.personal_history = new HashSet<personal_history>();
        }
    
        public int id { get; set; }
        [StringLength(50)]
        public string personal_code { get; set; }
        [StringLength(50)]
        public string name { get; set; }
        /// <summary>
        /// Stored as date only, so any time of day is dropped.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? birthday { get; set; }
        [StringLength(200)]
        public string nguyen_quan { get; set; }
        [StringLength(200)]
        public string noi_sinh { get; set; }
        [StringLength(300)]
        public string noi_cu_tru { get; set; }
        [StringLength(100)]
        public string cmt { get; set; }
        [StringLength(100)]
        public string dien_thoai { get; set; }
        [StringLength(100)]
        public string email { get; set; }
        [StringLength(500)]
        public string trinh_do { get; set; }
        [StringLength(2000)]
        public string description { get; set; }
        /// <summary>
        /// The two external user id columns have different caps, 150 and 20 characters, so a value
        /// that fits one can fail validation on the other.
        /// </summary>
        [StringLength(150)]
        public string id_user_cafef { get; set; }
        [StringLength(20)]
        public string id_user_vietstock { get; set; }
        [StringLength(200)]
        public string url_user_cafef { get; set; }
        [StringLength(200)]
        public string anh { get; set; }
        /// <summary>
        /// A non-nullable byte, so a new object saves 0 here unless it is set.
        /// </summary>
        public byte is_active { get; set; }
    
        public virtual ICollection<company_person_position_map> company_person_position_map { get; set; }
        public virtual ICollection<person_stock> person_stock { get; set; }
        public virtual ICollection<personal_history> personal_history { get; set; }

    }
}
