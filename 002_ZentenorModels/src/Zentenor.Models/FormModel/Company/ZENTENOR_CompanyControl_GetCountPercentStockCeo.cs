namespace Zentenor.Models.FormModel.Company
{
    /// <summary>
    /// The row of the procedure zentenor_CompanyControl_GetCountPercentStockCeo: the share of the company the CEO holds
    /// </summary>
    public class ZENTENOR_CompanyControl_GetCountPercentStockCeo
    {
        public double Tyle { get; set; }
    }
}
