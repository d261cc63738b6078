/*
 * Declares market-data reads: exchange indexes, chart data, price, order and foreign-flow
 * histories, top lists, per-company stock info, world indexes, watch lists, a tree map and
 * influence lists. Most members return tasks. GetOrderHistory and GetKLNDTNNHistory are
 * synchronous and take and return a paging model. The code and type strings select which data is
 * read.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Iframe;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.FormModel.Stock.World;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface IStockService
    {
        Task<ListCurrentIndex> GetExchangeIndex(string code);
        Task<ChartModel> GetChartData(string type, string code);
        Task<BasePagingModel<PriceHistory>> GetPriceHistory(BasePagingModel<PriceHistory> listModel);
        /// <summary>
        /// This call is synchronous, unlike GetPriceHistory above, which takes the same kind of
        /// paging model.
        /// </summary>
        BasePagingModel<OrderHistory> GetOrderHistory(BasePagingModel<OrderHistory> listModel);
        BasePagingModel<KLNDTNNHistory> GetKLNDTNNHistory(BasePagingModel<KLNDTNNHistory> listModel);
        /// <summary>
        /// xPhien is an integer passed along with the code and type strings.
        /// </summary>
        Task<BaseListModel<TopIndex>> GetTopIndex(string code, string type, int xPhien);
        Task<CompanyStockMdl> GetCompanyStockInfo(string code, string sanGD);
        Task<CompanyStockNNMdl> GetCompanyStockNNInfo(string code);
        Task<ChartModel> GetChartWorldData(string type, string code);
        Task<IndexWorldModel> GetWorldIndex();
        Task<GdnnAllChartModel> GetNNChartData(string code);
        /// <summary>
        /// All requested codes arrive in one string, not a list.
        /// </summary>
        Task<List<WatchModel>> GetWatchList(string codeList);
        /// <summary>
        /// idNganh is nullable, so a caller can ask for the map without choosing one.
        /// </summary>
        Task<TreeMapModel> GetDataMap(string exCode, int type, int? idNganh);
        Task<List<WatchModel>> GetHeaderIndex();
        
        Task<CpAnhHuongListModel> GetTopCpAnhHuong(string exCode);

        Task<BoxByStock> GetStockInfoBox(string code);
    }
}
