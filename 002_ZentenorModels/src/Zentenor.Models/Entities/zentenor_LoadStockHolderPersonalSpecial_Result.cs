/*
 * Receives one procedure row as a flat run of pairs: each string column names the insiders for one
 * position, and the nullable double after it holds that group's share. A group the procedure
 * leaves out therefore reads as null rather than zero.
 */
namespace Zentenor.Models.Entities {
    /// <summary>
    /// The row of the procedure zentenor_LoadStockHolderPersonalSpecial: the insiders of a company by position, with the share each group holds
    /// </summary>
    public class zentenor_LoadStockHolderPersonalSpecial_Result
    {
        public string code { get; set; }
        public string NoiBo_Ceo { get; set; }
        public double? tycb_Ceo { get; set; }
        public string NoiBo_Thanh_vien_hoi_dong_quan_tri { get; set; }
        public double? tycb_Thanh_vien_hoi_dong_quan_tri { get; set; }
        public string Noibo_Chu_tich_HDQT { get; set; }
        public double? tycb_Chu_tich_HDQT { get; set; }
        public string Thanh_vien_BKS_noi_bo { get; set; }
        public double? tycb_Thanh_vien_BKS_noi_bo { get; set; }
        public string NoiBo_Thanh_vien_BKS { get; set; }
        public double? tycb_Thanh_vien_BKS { get; set; }
        public string Noibo_Truong_ban_kiem_soat { get; set; }
        public double? tycb_Truong_ban_kiem_soat { get; set; }
        public string NoiBo_Ke_toan_truong { get; set; }
        public double? tycb_Ke_toan_truong { get; set; }
        /// <summary>
        /// From this point on, the share columns paired with each string are named with tyle_
        /// instead of tycb_.
        /// </summary>
        public string ThanhVienSoHuu { get; set; }
        public double? tyle_ThanhVienSoHuu { get; set; }
        public string CoDongNoiBo { get; set; }
        public double? tyle_CoDongNoiBo { get; set; }
        public string ChucDanh_htro { get; set; }
        public double? tyle_htro { get; set; }
        public string chucdanh_pct_hdqt { get; set; }
        public double? tyle_pct_hdqt { get; set; }
        /// <summary>
        /// TongTyle and TulePercentAddBlock stand alone, with no string column beside them; the
        /// procedure fills both.
        /// </summary>
        public double? TongTyle { get; set; }
        public double? TulePercentAddBlock { get; set; }
    }
}
