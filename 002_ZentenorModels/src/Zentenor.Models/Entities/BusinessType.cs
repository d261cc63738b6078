/*
 * Lookup row with a convention-keyed int id, a code of up to 10 characters and a name of up to 50.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class business_type
    {
        public int id { get; set; }

        [StringLength(10)]
        public string code { get; set; }

        [StringLength(50)]
        public string name { get; set; }
    }
}
