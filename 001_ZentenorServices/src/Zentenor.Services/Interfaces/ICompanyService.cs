/*
 * Declares per-company reads keyed mostly by a string code: profile, people, owners, shareholders,
 * subsidiaries, news, finance reports, EPS and debt. Paged members take a paging model and return
 * one of the same type, so the caller's paging settings go in with the request. Members mix
 * synchronous and task-returning forms, and several wrap results in BaseModels or BaseListModel
 * rather than returning bare lists.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Event;
using Zentenor.Models.FormModel.Profession;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.FormModel.Finacial;
using Zentenor.Models.FormModel.News;
using Zentenor.Models.FormModel.Personal;

namespace Zentenor.Services.Interfaces
{
    public interface ICompanyService
    {
        /// <summary>
        /// The caller passes in the paging model, and the result comes back in a model of the same
        /// type.
        /// </summary>
        Task<BasePagingModel<CompanyModelGrid>> GetAllCompany(BasePagingModel<CompanyModelGrid> listModel);
        
        Task<CompanyInforMdl> LoadInforCompany(string code);

        /// <summary>
        /// Each tuple pairs two strings with a CompanyStockMdl, for companies matched by profession
        /// id and code.
        /// </summary>
        Task<List<(string, string, CompanyStockMdl)>> LoadCompanyStockLikeProfession(int professionId, string code);

        BaseModels<  List<PersonCompanyMdl>> LoadInforPersonal(string code);
      
        BaseModels<  List<CompanyChildMdl>> LoadCompanyChild(string code);
       
        BaseModels<  List<CompanyownerAndShearHolder>> LoadCompanyOwner(string code);
      
        BaseModels<  List<CompanyownerAndShearHolder>> LoadCompanyShearHolder(string code);
        
        BasePagingModel<CompanyNewsMdl> GetCompanyNews(BasePagingModel<CompanyNewsMdl> listModel);
        
        BaseModels<List<ProfessionTreeMdl>> GetProfeesionLists();
       
        /// <summary>
        /// This is the synchronous counterpart of the tuple lookup above, with three strings per
        /// entry and no stock model.
        /// </summary>
        List<(string, string, string)> GetCompanyLikeProfeesion(int professionId, string code);

        Task<BaseListModel<FinanceTargetMdl>> LoadFinanceTargetByCode(string code, int year);

        /// <summary>
        /// The defaults ask for page index 0, with type and typeView both 1; GetBctcQuy below uses
        /// the same defaults.
        /// </summary>
        Task<BaseListModel<CompanyFinanceReport>> GetBctcNam(string code, int pageIndex = 0, int type = 1, int typeView = 1);
        Task<BaseListModel<CompanyFinanceReport>> GetBctcQuy(string code, int pageIndex = 0, int type = 1, int typeView = 1);

        Task<CompanyFinanceMdl> LoadFinanceEPS(string code);

        Task<List<CompanyTopEPSMdl>> LoadFinanceTopEPS(string code);

        Task<List<CompanyGetNewsMdl>> GetNewsByApi(string code, int page);

        Task<List<CompanyPersonalGroupSpecialMdl>> GetCompanyPersonalGroupSpecial(string code);

        Task<double> GetCompanyCountPercentStockCeo(string code);

        Task<GetCountCompanyAndMarketCapMdl> GetCountCompanyAndMarketCap(string exId, string code, int profes);

        Task<CompanyNewsMdl> GetNewsById(string code, int newsId, int refId);

        /// <summary>
        /// Only the page index has a default, which is 0.
        /// </summary>
        Task<BaseListModel<CompanyFinanceReport>> LoadFinaceCSTCQuy(string code, int pageIndex = 0);

        Task<List<CompanyFinancialFileReportMdl>> LoadFinacialListFileReport(string code);

        Task<List<CompanyCompareProfessionMdl>> LoadFinancialCompareProfession(string code, int type);
        /// <summary>
        /// The isYear flag picks between yearly and non-yearly figures for the same code and type.
        /// </summary>
        Task<List<CompanyDebtBankViewMdl>> LoadCompanyDebtBank(string code,int type ,bool isYear);

    }
}
