/*
 * Carries three non-nullable figures, EPS, BVPS and PS, for the company Code.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyFinanceMdl
    {
        public string Code { get; set; }
        public double EPS { get; set; }
        public double BVPS { get; set; }
        public double PS { get; set; }
    }
}
