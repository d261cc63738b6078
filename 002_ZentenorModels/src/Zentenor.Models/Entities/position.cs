/*
 * Maps the "position" table, which holds a database-generated id, a name of up to 200 characters,
 * a required index_view int and the map rows that reference the position.
 */
namespace Zentenor.Models.Entities {
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("position")]
    public class position
    {
        /// <summary>
        /// Starts the collection empty so map rows can be added without a null check.
        /// </summary>
        public position()
        {
            this.company_person_position_map = new HashSet<company_person_position_map>();
        }
    
        public int id { get; set; }
        [StringLength(200)]
        public string name { get; set; }
        public int index_view { get; set; }
    
        public virtual ICollection<company_person_position_map> company_person_position_map { get; set; }
    }
}
