/*
 * One row of a report table: its column index, full and mobile names, a type number and four
 * optional per-year values.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyFinanceReport
    {
        public int ColumIndex { get; set; }
        public string ColumName { get; set; }
        public string ColumNameMobile { get; set; }
        public int ColumnType { get; set; }
        public double? ValueYear1 { get; set; }
        public double? ValueYear2 { get; set; }
        public double? ValueYear3 { get; set; }
        public double? ValueYear4 { get; set; }
    }
}
