/*
 * Declares news reads: a typed news list with an optional code, plus a paged Bcpt listing and a
 * single Bcpt lookup by operator id.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.News;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface INewsService
    {
        Task<BaseListModel<NewsModel>> GetNews(int type, string code = "");
        BasePagingModel<BcptModel> GetAllBcpt(BasePagingModel<BcptModel> listModel);
        BcptModel GetBcptDetail(string operatorId);
    }
}
