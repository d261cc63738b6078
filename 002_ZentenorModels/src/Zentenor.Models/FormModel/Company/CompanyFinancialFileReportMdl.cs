/*
 * Describes one report file by code, name, path, year, index and type; the creation time is kept
 * as text.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyFinancialFileReportMdl
    {
        public string Code { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string TimeCreateFile { get; set; }
        public int Year { get; set; }
        public int IndexFile { get; set; }
        public int Type { get; set; }
        public CompanyFinancialFileReportMdl() { }
    }
}
