/*
 * Holds nullable double figures for each code and period. The key combines code, year and quarter,
 * so each code has at most one row per year and quarter.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class cstc_quy
    {
        /// <summary>
        /// Column Order 0, 1 and 2 fixes the order of the key parts: code, then year, then quarter.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(50)]
        public string code { get; set; }

        /// <summary>
        /// DatabaseGenerated None stops this int key part from being treated as a generated value,
        /// so the caller must set it before saving.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        [Column(Order = 1)]
        public int year { get; set; }

        [Key]
        [Column(Order = 2)]
        public byte quarter { get; set; }

        public double? loi_nhuan_sau_thue_4_quy { get; set; }

        public double? cp_luu_hanh_ngay_cuoi_quy { get; set; }

        public double? von_hoa_ngay_cuoi_quy { get; set; }

        public double? gia_ngay_cuoi_quy { get; set; }

        public double? von_csh_tai_san_vo_hinh { get; set; }

        public double? tong_doanh_thu_4_quy { get; set; }

        public double? loi_nhuan_sau_thue_quy { get; set; }

        public double? tong_tai_san_quy { get; set; }

        public double? von_csh_quy { get; set; }

        public double? eps { get; set; }

        public double? pe { get; set; }

        public double? bvps { get; set; }

        public double? pb { get; set; }

        public double? ps { get; set; }

        public double? roa { get; set; }

        public double? roe { get; set; }
        public double? beta { get; set; }
    }
}
