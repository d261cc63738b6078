/*
 * Holds an event ready for display. Every date, rate, volume, price and time span is already a
 * string, so all formatting happens before this class is filled. RowIndex numbers the row within a
 * list, beside the database Id.
 */
namespace Zentenor.Models.FormModel.Event
{
    public class EventModel
    {
        public int RowIndex { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string ExchangeCode { get; set; }
        public string Date { get; set; }
        public string DateGdkhq { get; set; }
        public string DateDkcc { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Note { get; set; }
        public string FileUrl { get; set; }
        public string Rate { get; set; }
        public string KlDkPh { get; set; }
        public string GiaPhatHanh { get; set; }
        /// <summary>
        /// TimeChuyenNhuong and TimeDangKy each come as a From and To string pair, so the two ends
        /// of each window are set separately.
        /// </summary>
        public string TimeChuyenNhuongFrom { get; set; }
        public string TimeChuyenNhuongTo { get; set; }
        public string TimeDangKyFrom { get; set; }
        public string TimeDangKyTo { get; set; }
        public string GioHop { get; set; }
    }
}
