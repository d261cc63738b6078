/*
 * Builds the list of active shareholders for one company code from two queries over the
 * shareholders table. Rows of type 2 or 0 are left-joined to active business companies, and rows
 * of type 1 are left-joined to active personals. Each row's percent is its stock count over the
 * company's loading_cp_ny. The two lists are concatenated, with company-side rows first, and the
 * result or error is returned in a BaseModels wrapper rather than thrown.
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        /// <summary>
        /// If no company matches the code, the wrapper comes back without IsSuccess or DataObject
        /// being set here.
        /// </summary>
        public BaseModels<List<CompanyownerAndShearHolder>> LoadCompanyShearHolder(string code)
        {
            var item = new BaseModels<List<CompanyownerAndShearHolder>>();
            try
            {
                // Both queries end in ToList inside this block, so they are read before the
                // context is disposed.
                using (DbEntities _dbEntities = new DbEntities())
                {

                    // This lookup ignores case, but the shareholder filters below compare
                    // company_code to code exactly. A code that differs only in case can therefore
                    // find the company and still return no rows.
                    var company = _dbEntities.business_company.FirstOrDefault(x => x.code.ToLower() == code.ToLower());
                    if (company is null) return item;

                    // The left join keeps shareholder rows whose id matches no active company;
                    // those rows get an empty owner code. Only type_data 1 rows are read. After
                    // AsEnumerable, the mapping to CompanyownerAndShearHolder and the null-to-0
                    // defaults for Type and TypeData run in memory.
                    var listCompany = (from shareholders in _dbEntities.shareholders

                                       join b in _dbEntities.business_company.Where(x => x.is_active == 1)
                                              on shareholders.user_or_company_id equals (b.id) into personalShares
                                       from Ps in personalShares.DefaultIfEmpty()

                                       where shareholders.is_active == 1 && shareholders.company_code == code && shareholders.type_data == 1 && (shareholders.type == 2 || shareholders.type == 0)

                                       select new
                                       {
                                           // For Percent, a null or zero loading_cp_ny gives 0,
                                           // and a null count_stock counts as 0. For example, 250
                                           // shares against a loading_cp_ny of 1000 gives 250 *
                                           // 100 / 1000 = 25.
                                           Code = shareholders.company_code,
                                           CountStock = (shareholders.count_stock),
                                           Percent = ((company.loading_cp_ny ?? 0) == 0) ? 0 : (double?)((double)(shareholders.count_stock ?? 0) * 100) / company.loading_cp_ny,
                                           LastReview = shareholders.last_review,
                                           Type = shareholders.type,
                                           TypeData = shareholders.type_data,
                                           UserOrCompanyOwner = Ps == null ? "" : Ps.code,
                                           UserOrCompanyOwnerName = (shareholders.name)
                                       }).AsEnumerable()
                                            .Select(p => new CompanyownerAndShearHolder
                                            {
                                                Code = p.Code,
                                                CountStock = (p.CountStock),
                                                Percent = p.Percent,
                                                LastReview = p.LastReview,
                                                Type = p.Type ?? 0,
                                                TypeData = p.TypeData ?? 0,
                                                UserOrCompanyOwner = p.UserOrCompanyOwner,
                                                UserOrCompanyOwnerName = p.UserOrCompanyOwnerName
                                            }).ToList();

                    // This second query differs from the first in two ways: it takes only type 1
                    // rows, and it matches user_or_company_id against active personals rather than
                    // companies. Unmatched rows again keep an empty owner code.
                    var listPersonal = (from shareholders in _dbEntities.shareholders
                                        join b in _dbEntities.personals.Where(x => x.is_active == 1)
                                                on shareholders.user_or_company_id equals b.id
                                                into personalShares
                                        from Ps in personalShares.DefaultIfEmpty()

                                        where shareholders.is_active == 1 && shareholders.company_code == code && shareholders.type_data == 1 && shareholders.type == 1

                                        select new
                                        {
                                            // The owner code here comes from personal_code, not
                                            // code. The percent formula is the same as in the
                                            // company query.
                                            Code = shareholders.company_code,
                                            CountStock = (shareholders.count_stock),
                                            Percent = ((company.loading_cp_ny ?? 0) == 0) ? 0 : (double?)((double)(shareholders.count_stock ?? 0) * 100) / company.loading_cp_ny,
                                            LastReview = shareholders.last_review,
                                            Type = shareholders.type,
                                            TypeData = shareholders.type_data,
                                            UserOrCompanyOwner = Ps == null ? "" : Ps.personal_code,
                                            UserOrCompanyOwnerName = (shareholders.name)
                                        }).AsEnumerable()
                                            .Select(p => new CompanyownerAndShearHolder
                                            {
                                                Code = p.Code,
                                                CountStock = (p.CountStock),
                                                Percent = p.Percent,
                                                LastReview = p.LastReview,
                                                Type = p.Type ?? 0,
                                                TypeData = p.TypeData ?? 0,
                                                UserOrCompanyOwner = p.UserOrCompanyOwner,
                                                UserOrCompanyOwnerName = p.UserOrCompanyOwnerName
                                            }).ToList();

                    // Success is set only after both lists are built. If either query throws,
                    // control goes straight to the catch block.
                    item.IsSuccess = true;
                    // Concat keeps the order of the two lists, so company-side shareholders come
                    // before personal ones.
                    item.DataObject = listCompany.Concat(listPersonal).ToList();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including database errors, is turned into IsSuccess false with
                // the exception message and ErrCode "01". DataObject is not set on this path.
                item.IsSuccess = false;
                item.Message = ex.Message;
                item.ErrCode = "01";
            }
            return item;
        }
    }
}
