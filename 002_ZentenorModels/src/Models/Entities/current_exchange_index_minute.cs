namespace Zentenor.Models.Entities {
    using System.ComponentModel.DataAnnotations;

    public class current_exchange_index_minute
    {
        [Key]
        [StringLength(20)]
        public string code { get; set; }
        public int hour { get; set; }
        public int minute { get; set; }
        public double? index_price { get; set; }
        public double? change { get; set; }
        public double? change_percent { get; set; }
        public double? total_vol { get; set; }
        public double? total_val { get; set; }
    }
}
