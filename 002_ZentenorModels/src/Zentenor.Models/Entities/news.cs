/*
 * Stores one news item with its title, unbounded content and up to 3000 characters each for the
 * two file lists, linked to a business_company through a virtual reference.
 */
namespace Zentenor.Models.Entities {
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class news
    {
        /// <summary>
        /// This key follows the id convention and is generated by the database, unlike _event where
        /// the caller supplies id.
        /// </summary>
        public int id { get; set; }
        public int? ref_id { get; set; }
        [StringLength(50)]
        public string hsx_ref_id { get; set; }
        public DateTime? date { get; set; }
        [StringLength(500)]
        public string title { get; set; }
        public string content { get; set; }
        [StringLength(50)]
        public string source { get; set; }
        [StringLength(3000)]
        public string files { get; set; }
        [StringLength(3000)]
        public string source_files { get; set; }
        public int? type { get; set; }
        public int? cate_id { get; set; }
        [StringLength(20)]
        public string code { get; set; }
        public int? id_company { get; set; }

        public virtual business_company business_company { get; set; }
    }
}
