namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class personal_stock_date
    {
        public long id { get; set; }
        public int personal_id { get; set; }
        [StringLength(20)]
        public string stock_code { get; set; }
        public System.DateTime date { get; set; }
        public long? count_stock { get; set; }
        public double? count_value { get; set; }
    }
}
