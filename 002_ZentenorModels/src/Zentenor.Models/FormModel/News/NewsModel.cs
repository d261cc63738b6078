using Zentenor.Models.FormModel.Company;

namespace Zentenor.Models.FormModel.News
{
    /// <summary>
    /// A news item of the news API: the same item as CompanyGetNewsMdl.
    /// </summary>
    public class NewsModel : CompanyGetNewsMdl
    {
    }
}
