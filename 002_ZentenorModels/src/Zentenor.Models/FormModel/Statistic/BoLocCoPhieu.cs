/*
 * Row shapes for per-code stock figures. BoLocCoPhieuStore and EventHasChiaCoTucStore hold raw
 * typed values with lowercase names that can match result columns. BoLocCoPhieu holds a display
 * row in which every figure is already a string, with five Show flags beside it. Nothing here
 * converts one shape into another.
 */
using Zentenor.Models.FormModel.Common;
using System;

namespace Zentenor.Models.FormModel.Statistic
{
    public class BoLocCoPhieu
    {
        public int RowIndex { get; set; }
        public string Code { get; set; }
        public string ExCode { get; set; }
        public string CompanyName { get; set; }
        public string VonHoa { get; set; }
        public string Price { get; set; }
        public string KLGD { get; set; }
        public string KLTB5 { get; set; }
        public string PerChangexDay { get; set; }
        public string SlCpTang { get; set; }
        public string SlCpGiam { get; set; }
        public string PercentKlgdVuotKlTb { get; set; }
        public string Rong { get; set; }
        public string EPS { get; set; }
        public string PE { get; set; }
        public string DoanhThu4Quy { get; set; }
        public string LoiNhuan4Quy { get; set; }
        public string PriceVnd { get; set; }
        public string DateHdKhq { get; set; }

        /// <summary>
        /// The Show flags are plain bools that default to false, and nothing in this type ties them
        /// to the string fields above.
        /// </summary>
        public bool ShowThayDoiGia { get; set; }
        public bool ShowKlGd { get; set; }
        public bool ShowNNMuaBanRong { get; set; }
        public bool ShowCstc { get; set; }
        public bool ShowEvent { get; set; }
    }

    public class BoLocCoPhieuStore
    {
        public string code { get; set; }
        public string exCode { get; set; }
        public string companyName { get; set; }
        /// <summary>
        /// Through DbCommandHelper's mapping, a NULL column leaves these nullable members null, so
        /// a missing figure stays distinct from zero.
        /// </summary>
        public int? profession_gics_id { get; set; }
        public double? giaHienTai { get; set; }
        public double? tongKl { get; set; }
        public double? vonHoa { get; set; }
        public double? klLuuHanh { get; set; }
        public double? giaXDay { get; set; }
        public double? value_for_eps { get; set; }
        public double? value_for_ps { get; set; }
        public int? slPhienTang { get; set; }
        public int? slPhienGiam { get; set; }
        public double? rong { get; set; }
        public double? kltbxPhien { get; set; }
        /// <summary>
        /// Unlike the nullable members above, these three doubles take 0 when DbCommandHelper's
        /// mapping meets a NULL column, so 0 and missing read the same.
        /// </summary>
        public double loinhuanquygannhat { get; set; }
        public double doanhthuquygannhat { get; set; }
        public double price_vnd { get; set; }
        public string date_gd_khq { get; set; }

    }

    /// <summary>
    /// Here date_gd_khq is a DateTime, where BoLocCoPhieuStore keeps it as a string.
    /// DbCommandHelper converts through Convert.ChangeType, so a text column must parse as a date
    /// or the read throws.
    /// </summary>
    public class EventHasChiaCoTucStore {
        public string code { get; set; }
        public double price_vnd { get; set; }
        public DateTime date_gd_khq { get; set; }
    }


}
