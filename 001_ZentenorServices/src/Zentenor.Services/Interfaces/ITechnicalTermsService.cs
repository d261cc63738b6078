/*
 * Declares technical-term reads: a paged search by condition, lookup by id, related terms by id,
 * top terms, all terms, and keyword news. Only the by-id lookup and the news search return tasks.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.TechnicalTerms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface ITechnicalTermsService
    {
        BasePagingModel<TechnicalTermsMdl> GetTechnicalTermsByCondition(BasePagingModel<TechnicalTermsMdl> pagingModel);
        /// <summary>
        /// Unlike GetTechnicalTermsLikeById below, this returns a task.
        /// </summary>
        Task<BaseModels<TechnicalTermsGetByIdMdl>> GetTechnicalTermsById(int TermsId);
        BaseModels<List<TechnicalTermsMdl>> GetTechnicalTermsLikeById(int TermsId);
        BaseModels<List<TechnicalTermsMdl>> GetTechnicalTermsTop();
        BaseModels<List<TechnicalTermsMdl>> GetAllTechnicalTerms();
        /// <summary>
        /// By default this returns five items from page 1, the same defaults as the personal news
        /// search.
        /// </summary>
        Task<List<CompanyGetNewsMdl>> GetNewsByKeyword(string keyword, int limit = 5, int page = 1);
    }
}
