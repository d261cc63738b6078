namespace Zentenor.Models.FormModel.Company
{
    /// <summary>
    /// A row of the procedure sp_bctc_Compare_Professions: a financial ratio of the company beside its industry's average
    /// </summary>
    public class CompanyCompareProfessionMdl
    {
        public string ColumName { get; set; }
        public double? ValueCompany { get; set; }
        public double? ValueProfession { get; set; }
    }
}
