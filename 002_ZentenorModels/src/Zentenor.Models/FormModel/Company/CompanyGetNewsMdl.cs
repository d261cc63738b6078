/*
 * Holds one news item as text fields, including its time, which is a string rather than a
 * DateTime.
 */
namespace Zentenor.Models.FormModel.Company
{
    public class CompanyGetNewsMdl
    {
        public string Title { get; set; }
        public string Thumbnai { get; set; }
        public string Url { get; set; }
        public string Time { get; set; }
        public string ShortContent { get; set; }
        public string Category { get; set; }
    }
}
