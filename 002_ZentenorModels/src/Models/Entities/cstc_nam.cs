namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class cstc_nam
    {
        [Key]
        [StringLength(50)]
        public string code { get; set; }
        public int year { get; set; }
        public double? eps { get; set; }
        public double? bvps { get; set; }
        public double? pe { get; set; }
        public double? pb { get; set; }
        public double? roa { get; set; }
        public double? roe { get; set; }
    }
}
