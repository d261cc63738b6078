/*
 * Groups five BaseListModel results of CompanyFinanceReport rows, each with its own status and
 * list; all five are null until assigned.
 */
using Zentenor.Models.FormModel.Common;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyFinanceReportMdl
    {
        public BaseListModel<CompanyFinanceReport> KQKD { get; set; }
        public BaseListModel<CompanyFinanceReport> CDKT { get; set; }
        public BaseListModel<CompanyFinanceReport> KQKDChart { get; set; }
        public BaseListModel<CompanyFinanceReport> CDKTChart { get; set; }
        public BaseListModel<CompanyFinanceReport> CSTC { get; set; }
        public CompanyFinanceReportMdl() { }
    }
}
