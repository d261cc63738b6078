/*
 * Holds one company record for persistence, with column lengths and a date column type set by
 * attributes. Most numeric and date fields are nullable, so a missing value stays distinct from
 * zero. Three child collections and one related exchanx object hang off it through virtual
 * navigation properties. The constructor fills the collections with empty sets, so callers can add
 * children to a new instance without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
    public class business_company
    {
        /// <summary>
        /// The empty HashSets let Add and enumeration work on a new object. A mapper that loads a
        /// stored row may put its own collection instances in their place.
        /// </summary>
        public business_company()
        {
            company_person_position_map = new HashSet<company_person_position_map>();
            news = new HashSet<news>();
            this.shareholders = new System.Collections.Generic.HashSet<shareholder>();
        }

        /// <summary>
        /// There is no [Key] attribute here. An int property named id becomes the primary key by
        /// naming convention.
        /// </summary>
        public int id { get; set; }

        [StringLength(20)]
        public string code { get; set; }

        [StringLength(200)]
        public string name { get; set; }

        public int? exchange_id { get; set; }

        [StringLength(10)]
        public string exchange_name { get; set; }

        public byte? is_in_market { get; set; }

        /// <summary>
        /// The date column type keeps only the calendar day, so any time part set here is lost on
        /// save. The last_scan_ fields below keep their time.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? first_trade_date { get; set; }

        /// <summary>
        /// This field has no StringLength, and neither do business_areas and description_cafef, so
        /// the model puts no limit on their column length.
        /// </summary>
        public string short_description_fireant { get; set; }

        [StringLength(1000)]
        public string short_description { get; set; }

        public double? first_close_price { get; set; }

        public long? first_cp_ny { get; set; }

        public long? current_cp_ny { get; set; }

        public long? loading_cp_ny { get; set; }

        public long? current_capital { get; set; }

        [StringLength(100)]
        public string phone { get; set; }

        [StringLength(200)]
        public string website { get; set; }

        [StringLength(100)]
        public string email { get; set; }

        [StringLength(300)]
        public string localtion { get; set; }

        [StringLength(300)]
        public string en_name { get; set; }

        [StringLength(50)]
        public string ms_kinhdoanh { get; set; }

        [StringLength(200)]
        public string logo { get; set; }

        [StringLength(100)]
        public string nguoi_dai_dien_phap_luat { get; set; }

        [StringLength(100)]
        public string nguoi_cong_bo { get; set; }

        public int? employee_count { get; set; }

        public string business_areas { get; set; }

        public int? profession_zentenor_id { get; set; }

        [StringLength(10)]
        public string profession_zentenor { get; set; }

        public int? profession_naics_id { get; set; }

        [StringLength(10)]
        public string profession_naics { get; set; }

        public int? profession_gics_id { get; set; }

        [StringLength(10)]
        public string profession_gics { get; set; }

        public byte? ky_quy { get; set; }

        public DateTime? last_scan_core { get; set; }

        public DateTime? last_scan_person { get; set; }

        public DateTime? last_scan_child_company { get; set; }

        public DateTime? last_scan_report_fle { get; set; }

        public DateTime? last_scan_finacial { get; set; }

        public double? foreign_ownership { get; set; }

        public double? state_ownership { get; set; }

        public double? other_ownership { get; set; }

        /// <summary>
        /// This is a non-nullable byte, unlike is_in_market, so a new instance that never sets it
        /// is saved with 0. The same holds for bctc_type and is_code_tool.
        /// </summary>
        public byte is_active { get; set; }

        public byte bctc_type { get; set; }

        public string description_cafef { get; set; }

        public virtual exchanx exchanx { get; set; }

        public byte is_code_tool { get; set; }

        public virtual ICollection<company_person_position_map> company_person_position_map { get; set; }

        public virtual ICollection<news> news { get; set; }

        public virtual ICollection<shareholder> shareholders { get; set; }
    }
}
