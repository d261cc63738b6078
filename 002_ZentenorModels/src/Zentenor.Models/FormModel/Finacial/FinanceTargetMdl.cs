namespace Zentenor.Models.FormModel.Finacial
{
    /// <summary>
    /// Financial targets of a company for a quarter (Type "QUATER") or a year (Type "YEAR")
    /// </summary>
    public class FinanceTargetMdl
    {
        public int Year { get; set; }
        /// <summary>
        /// Only the exact string "YEAR" gives 2; any other value, including null, "QUATER" or
        /// "Year", gives 0.
        /// </summary>
        public string Type { get; set; }
        public string TypeName { get; set; }
        /// <summary>the type as the balance sheet data writes it: 2 a year, 0 a quarter</summary>
        public int TypeNumeric => Type == "YEAR" ? 2 : 0;
        /// <summary>
        /// Figures are non-nullable doubles, so an unset figure reads as 0 and cannot be told from
        /// zero.
        /// </summary>
        public double TotalAssets { get; set; }
        public double TotalDebt { get; set; }
        public double TotalEquity { get; set; }
        public double TotalCurrentLongTerm { get; set; }
        public double InterestBearingDebit { get; set; }
        public double NetTurnover { get; set; }
        public double LastNetTurnover { get; set; }
        public double GrossProfit { get; set; }
        public double BusinessPlan { get; set; }
        public double GrossMargin { get; set; }
        public double NetInterestsParent { get; set; }
        public double NetYield { get; set; }
        public double GrowthNetRevenueRate { get; set; }
        public double PhanTramKHTang { get; set; }
    }
}
