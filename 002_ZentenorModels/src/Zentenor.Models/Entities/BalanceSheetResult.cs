/*
 * Holds one balance sheet row for a stock code and year as a plain class with no logic. Every
 * figure is a nullable double, so a row with missing columns still loads with nulls in place of
 * numbers.
 */
namespace Zentenor.Models.Entities {
    using System;

    /// <summary>
    /// A row of the balance sheet tables (balance_sheet, balancesheet_jsc) that CompanyService reads by SQL (no table of this model)
    /// </summary>
    public class BalanceSheetResult
    {
        public int id { get; set; }
        /// <summary>
        /// FinanceTargetMdl.TypeNumeric maps its own Type onto the numbering this field uses, so
        /// the two can be compared.
        /// </summary>
        public int? type { get; set; }
        public string code { get; set; }
        public int? year { get; set; }
        public double? total_asset { get; set; }
        public double? total_isum { get; set; }
        public double? total_current_benefit { get; set; }
        public double? total_debt { get; set; }
        public double? interest_debt { get; set; }
        public double? revenue_sale { get; set; }
        public double? revenue_sale_net { get; set; }
        public double? gross_profit { get; set; }
        public double? business_plan { get; set; }
        public double? profit_margin_pretax { get; set; }
        public double? profit_margin_aftertax { get; set; }
        public double? lgcb_aftertax { get; set; }
        public double? lgcb_aftertax_parent { get; set; }
        public DateTime? first_scan { get; set; }
    }
}
