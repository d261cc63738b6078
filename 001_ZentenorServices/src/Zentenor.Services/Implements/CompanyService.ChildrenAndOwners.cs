using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        private IStockService stockService;

        public CompanyService(IStockService stockService)
        {
            this.stockService = stockService;
        }
#if GET_ALL_COMPANY_OTHER_VERSION // another version's GetAllCompany (users table, dynamic ordering): the build takes CompanyService.AllCompany.cs's
        public async Task<BasePagingModel<CompanyModelGrid>> GetAllCompany(BasePagingModel<CompanyModelGrid> listModel)
        {
            var order = listModel.ObjectModel.OrderByAsing ?? false;
            var sortBy = listModel.ObjectModel.SortBy;
            if (listModel.IsAutoQuery)
            {
                listModel.DataObject = StockBase.GetCompanyMdlQuery(listModel.ObjectModel);
            }
            using (var context = new DbEntities())
            {
                var lstComany = from c in listModel.DataObject
                                join u in context.users on c.Limited equals u.id.ToString() into tcoc
                                from t1 in tcoc.DefaultIfEmpty()
                                select new CompanyModelGrid()
                                {
                                    Code = c.Code,
                                    Name = c.Name,
                                    Limited = t1 == null ? "" : t1.source_name,
                                    Market = c.Market,
                                    TypeCompany = c.TypeCompany,
                                    Address = c.Address,
                                    Activity = c.Activity,
                                    Chairman = c.Chairman,
                                    SourceCSH = c.SourceCSH,
                                    ProfileDate = c.ProfileDate,
                                    FCode = c.FCode,
                                };
                if (order)
                {
                    lstComany = lstComany.OrderByDescendingDynamic(sortBy);
                }
                else
                {
                    lstComany = lstComany.OrderByDynamic(sortBy);
                }
                listModel.Start = listModel.Start ?? 1;
                var resultAsQueryable = await lstComany.PagingAsync(listModel.Start.Value - 1, listModel.Limit);
                listModel.Total = resultAsQueryable.Item1;
                if (listModel.Paging)
                {
                    listModel.DataObject = resultAsQueryable.Item2.AsQueryable();
                }
                else
                {
                    listModel.DataObject = lstComany;
                }
            }
            listModel.IsSuccess = true;
            return listModel;
        }
#endif

        public BaseModels<List<CompanyChildMdl>> LoadCompanyChild(string code)
        {
            var res = new BaseModels<List<CompanyChildMdl>>();
            try
            {
                using (var context = new DbEntities())
                {
                    var lstChild = context.company_child.Where(x => x.company_code == code && x.is_active == 1).Select(x => new
                    CompanyChildMdl()
                    {
                        Code = x.company_code,
                        CompanyChildCode = x.company_child_code,
                        Name = x.name,
                        Note = x.note,
                        TiLeSoHuu = x.ty_le_so_huu,
                        VonDieuLe = x.von_dieu_le,
                        VonGop = x.von_gop,
                        Type = x.type ?? 0
                    }).ToList();
                    res.IsSuccess = true;
                    res.DataObject = lstChild;
                    return res;
                }
            }
            catch (Exception ex)
            {
                res.IsSuccess = false;
                res.Message = ex.Message;
                res.ErrCode = "01";
                return res;
            }
        }

        public BaseModels<List<CompanyownerAndShearHolder>> LoadCompanyOwner(string code)
        {
            var res = new BaseModels<List<CompanyownerAndShearHolder>>();
            try
            {
                using (var context = new DbEntities())
                {
                    var shareholderSet = context.shareholders;
                    var activeCompanies = context.business_company.Where(c => c.is_active == 1);

                    var data = from shareholders in shareholderSet
                               join
                               business_company in activeCompanies
                               on shareholders.user_or_company_id equals business_company.id into shareCompany
                               from s in shareCompany.DefaultIfEmpty()
                               where shareholders.company_code == code && shareholders.type_data == 2 && shareholders.is_active == 1
                               select new
                               {
                                   Code = shareholders.company_code,
                                   CountStock = shareholders.count_stock,
                                   Percent = shareholders.percent,
                                   LastReview = shareholders.last_review,
                                   Type = shareholders.type,
                                   TypeData = shareholders.type_data,
                                   UserOrCompanyOwner = s == null ? "" : s.code,
                                   UserOrCompanyOwnerName = shareholders.name
                           };
                    var lstOwner = data.Select(x => new CompanyownerAndShearHolder()
                    {
                        Code = x.Code,
                        CountStock = x.CountStock,
                        Percent = x.Percent,
                        LastReview = x.LastReview,
                        UserOrCompanyOwner = x.UserOrCompanyOwner,
                        UserOrCompanyOwnerName = x.UserOrCompanyOwnerName,
                        Type = x.Type.Value,
                        TypeData = x.TypeData.Value
                    }).ToList();
                    res.IsSuccess = true;
                    res.DataObject = lstOwner;
                    return res;
                }
            }
            catch (Exception ex)
            {
                res.IsSuccess = false;
                res.Message = ex.Message;
                res.ErrCode = "01";
                return res;
            }
        }
    }
}
