/*
 * Declares synchronous reads for current world stock values and a paged history that takes and
 * returns a paging model.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Stock.World;

namespace Zentenor.Services.Interfaces
{
    public interface IStockWorldService
    {
        BaseListModel<StockWorldCurrent> GetCurrentStockWorld();
        BasePagingModel<StockWorldDate> GetHistory(BasePagingModel<StockWorldDate> listModel);
    }
}
