/*
 * Minimal row that pairs a convention-keyed int id with a group name of up to 200 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class company_group_personal
    {
        public int id { get; set; }

        [StringLength(200)]
        public string group_name { get; set; }
    }
}
