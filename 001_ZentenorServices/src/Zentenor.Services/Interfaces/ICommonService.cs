/*
 * Declares shared lookups that return exchange rates, company lists, selection items and search
 * matches shaped for Select2 pickers. Some members return tasks and others return plain lists, so
 * callers await only the task-returning ones.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Stock;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface ICommonService
    {
        Task<Dictionary<string, List<ExchangeRateModel>>> GetExchangeRate();
        /// <summary>
        /// With no arguments, the exchange code is an empty string and both include flags are
        /// false.
        /// </summary>
        Task<BaseListModel<CompanyModel>> GetCompany(string exCode = "", bool includeExCode = false, bool includePerson = false);
        List<SelectItemModel> GetListNganh();
        Task<List<ExchangeRateModel>> GetHeaderExchangeRate();      
        List<SelectItemModel> GetListNganhWithChild();
        Task<List<Select2Model>> GetAllCompanyPerson(string search);
        Task<List<Select2Model>> SearchTerms(string search);
        List<SelectItemModel> GetSourceBcpt();
    }
}
