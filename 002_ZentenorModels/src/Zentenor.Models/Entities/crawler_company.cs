/*
 * Lists a stock code with the name of its exchange, at most 10 characters long, and a byte
 * is_active flag.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class crawler_company
    {
        public int id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        [StringLength(10)]
        public string exchange_name { get; set; }
        public byte is_active { get; set; }
    }
}
