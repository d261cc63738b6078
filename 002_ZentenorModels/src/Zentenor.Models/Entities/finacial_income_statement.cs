/*
 * Holds a stock code's headline income statement figures for a year and quy, along with a byte
 * type. Each figure is a string of at most 20 characters rather than a number, so it must be
 * parsed before any arithmetic.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class finacial_income_statement
    {
        [StringLength(20)]
        public string code { get; set; }
        public int year { get; set; }
        public int quy { get; set; }
        public byte type { get; set; }
        [StringLength(20)]
        public string net_revenue { get; set; }
        [StringLength(20)]
        public string gross_profit { get; set; }
        [StringLength(20)]
        public string operating_profit { get; set; }
        [StringLength(20)]
        public string profit_after_tax { get; set; }
        [StringLength(20)]
        public string net_profit { get; set; }
    }
}
