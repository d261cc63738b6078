/*
 * Maps only an id and a stock code of up to 20 characters.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class finance_target
    {
        public int id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
    }
}
