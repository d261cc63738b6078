/*
 * Declares statistics queries returning totals, top lists, Bctc rows, a stock filter, top-five
 * data and cash-flow chart data. Every member except SaveStatsRequestCode returns a task, so that
 * one runs synchronously and returns a BaseModel.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Statistic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface IStatisticService
    {
        Task<ThongKeTong> GetStatisticKLGD(string Code);
        Task<BaseListModel<TopIndex>> GetTopNN(string type, string exCode);
        /// <summary>
        /// The year is nullable, so a caller can omit it.
        /// </summary>
        Task<BaseListModel<Bctc>> GetBctcKqkdNam(string code, int? year);
        /// <summary>
        /// The year and quarter are both nullable, so either can be left out.
        /// </summary>
        Task<BaseListModel<Bctc>> GetBctcKqkdQuy(string code, int? year, int? quy);
        Task<BaseListModel<Bctc>> GetBctcCdktNam(string code, int? year);
        Task<BaseListModel<Bctc>> GetBctcCdktQuy(string code, int? year, int? quy);
        /// <summary>
        /// The filter takes a BaseListModel and returns one of the same element type.
        /// </summary>
        Task<BaseListModel<BoLocCoPhieu>> BoLocCoPhieu(BaseListModel<BoLocCoPhieu> listModel);
        Task<Top5> GetTop5();
        Task<DongTienChartModel> GetDongTienChartData(string code);
        BaseModel SaveStatsRequestCode(string code);
    }
}
