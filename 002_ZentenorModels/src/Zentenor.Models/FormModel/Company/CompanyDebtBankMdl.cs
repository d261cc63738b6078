namespace Zentenor.Models.FormModel.Company
{
    /// <summary>
    /// A row of the procedure sp_getCompanyDebtBank: a debt category's value in a period (Quarter 0: the year)
    /// </summary>
    public class CompanyDebtBankMdl
    {
        public int Year { get; set; }
        public int Quarter { get; set; }
        public string CategoryName { get; set; }
        public double? Value { get; set; }
    }

    /// <summary>
    /// A row of the debt table: the period labels, then a category's values over the four periods
    /// </summary>
    public class CompanyDebtBankViewMdl
    {
        public string ColumName { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public object Value3 { get; set; }
        public object Value4 { get; set; }
    }
}
