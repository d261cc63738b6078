/*
 * Links a person to a position in a company through three id fields, with the stock code stored
 * alongside and a byte is_active flag. The three virtual navigation properties expose the company,
 * person and position rows that those ids refer to.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class company_person_position_map
    {
        public int id { get; set; }
        public int id_company { get; set; }
        public int id_person { get; set; }
        public int id_position { get; set; }
        [StringLength(20)]
        public string stock_code { get; set; }
        public byte is_active { get; set; }
        public virtual business_company business_company { get; set; }
        public virtual personal personal { get; set; }
        public virtual position position { get; set; }
    }
}
