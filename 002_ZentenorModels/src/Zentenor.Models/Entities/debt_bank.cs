/*
 * Stores one debt figure of a stock code, split by year, quarter, type and category_id. The value
 * is nullable, so a period can have no figure.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class debt_bank
    {
        public int id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public int year { get; set; }
        /// <summary>0: the year</summary>
        public int quarter { get; set; }
        public int type { get; set; }
        public int category_id { get; set; }
        public double? value { get; set; }
    }
}
