/*
 * Declares reads for ViMo overview data and chart models over year, quarter or month ranges. Range
 * bounds are nullable, so callers can leave either end open. Only GetGdpData is synchronous.
 */
using System.Threading.Tasks;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.ViMo;

namespace Zentenor.Services.Interfaces
{
    public interface IViMoService
    {
        Task<ViMoListModel> GetTongQuanViMoAsync();
        /// <summary>
        /// This is the only synchronous member; the others return tasks.
        /// </summary>
        GdpAllChartModel GetGdpData(byte? type, int? fromYear, int? fromQuy, int? toYear, int? toQuy);
        /// <summary>
        /// part is nullable and defaults to 0.
        /// </summary>
        Task<GdpAllChartModel> GetCpiData(byte? type, int? fromThang, int? fromYear, int? toThang, int? toYear, int? part = 0);
        Task<XNKAllChartModel> GetXuatNhapKhauData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang);
        Task<GdpAllChartModel> GetFdiData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang);
        Task<GdpAllChartModel> GetTinDungData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang);
        Task<GdpAllChartModel> GetDsld(int? fromYear, int? toYear);
        /// <summary>
        /// Unlike the other ranges, this one takes its dates as strings.
        /// </summary>
        Task<GdpAllChartModel> GetExchangeRate(string fromDate, string toDate);
    }
}
