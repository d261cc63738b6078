/*
 * Holds one report row for listing, with Date as text rather than DateTime, and ErrorCode and
 * Message strings beside the report's own fields; no property has a default.
 */
namespace Zentenor.Models.FormModel.News
{
    /// <summary>
    /// An analyst report (bcpt_data)
    /// </summary>
    public class BcptModel
    {
        public int RowIndex { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string StockCode { get; set; }
        public string Source { get; set; }
        public string Date { get; set; }
        public string FileUrl { get; set; }
        public string ErrorCode { get; set; }
        public string Message { get; set; }
    }
}
