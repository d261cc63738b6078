/*
 * Declares event queries: a top-ten list for a code and three paged listings that take and return
 * a paging model. GetEvents is synchronous while the others return tasks.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Event;
using Zentenor.Models.FormModel.History;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface IEventService
    {
        Task<BaseListModel<EventMdl>> GetTop10Event(string code);
        /// <summary>
        /// The caller's paging model goes in, and a model of the same type comes back.
        /// </summary>
        BasePagingModel<EventMdl> GetEvents(BasePagingModel<EventMdl> listModel);
        Task<BasePagingModel<EventModel>> GetEventCoTuc(BasePagingModel<EventModel> listModel);
        Task<BasePagingModel<EventModel>> GetEventDhcd(BasePagingModel<EventModel> listModel);
    }
}
