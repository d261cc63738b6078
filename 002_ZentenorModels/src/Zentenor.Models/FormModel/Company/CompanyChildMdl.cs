/*
 * Describes one child company of the company Code: its own code, name, note, three optional double
 * figures and a byte Type.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyChildMdl
    {
        public string Code { get; set; }
        public string CompanyChildCode { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public double? TiLeSoHuu { get; set; }
        public double? VonDieuLe { get; set; }
        public double? VonGop { get; set; }
        public byte Type { get; set; }
    }
}
