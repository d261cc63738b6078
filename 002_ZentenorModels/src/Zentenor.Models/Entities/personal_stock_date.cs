/*
 * Maps only an id and a stock code of up to 20 characters.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class personal_stock_date
    {
        public long id { get; set; }
        [StringLength(20)]
        public string stock_code { get; set; }
    }
}
