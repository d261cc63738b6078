/*
 * Holds a company's planned income and its planned profit before and after tax for a year and
 * quarter. Each plan figure is nullable, so a missing plan stays null rather than zero.
 */
namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class finance_targets
    {
        public int id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public int year { get; set; }
        public int quarter { get; set; }
        public double? plan_income { get; set; }
        public double? plan_profit_before_tax { get; set; }
        public double? plan_profit_after_tax { get; set; }
    }
}
