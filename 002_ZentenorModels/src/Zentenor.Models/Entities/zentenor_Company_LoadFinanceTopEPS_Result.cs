namespace Zentenor.Models.Entities {
    using System;

    /// <summary>
    /// A row of the procedure zentenor_Company_LoadFinanceTopEPS: a company of the same industry by EPS
    /// </summary>
    public class zentenor_Company_LoadFinanceTopEPS_Result
    {
        public string code { get; set; }
        /// <summary>
        /// Non-nullable doubles and DateTime: a null in these procedure columns fails when EF fills
        /// the row.
        /// </summary>
        public double EPS { get; set; }
        public double PE { get; set; }
        public double close_price { get; set; }
        public DateTime trading_date { get; set; }
    }
}
