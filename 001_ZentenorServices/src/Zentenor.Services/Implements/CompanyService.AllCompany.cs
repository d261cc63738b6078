/*
 * Loads one page of the company grid by calling a stored procedure with the code, exchange and
 * profession filters plus the offset and page size, then numbers the rows and reads the total
 * count. When no filter is set, the query goes through a Redis cache call keyed by the current
 * page with a one-minute lifetime; otherwise the database is queried directly. Any exception
 * leaves the model with error code "01".
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Profession;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Helpers;
using Zentenor.Models.FormModel.Personal;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        /// <summary>
        /// Load dữ liệu cho danh sách công ty 
        /// </summary>
        public async Task<BasePagingModel<CompanyModelGrid>> GetAllCompany(BasePagingModel<CompanyModelGrid> listModel)
        {
            try
            {
                // An empty or absent profession value becomes 0, meaning no filter; non-numeric
                // text makes int.Parse throw, which ends in the catch below.
                var professId = string.IsNullOrEmpty(listModel.SearchParams["profes"]?.ToString() ?? "") ? 0 : int.Parse(listModel.SearchParams["profes"].ToString());
                var code = string.IsNullOrEmpty(listModel.SearchParams["code"]?.ToString() ?? "") ? string.Empty : listModel.SearchParams["code"].ToString();
                var exchangeId = string.IsNullOrEmpty(listModel.SearchParams["exchangeId"]?.ToString() ?? "") ? 0 : int.Parse(listModel.SearchParams["exchangeId"].ToString());
                // The query is wrapped in a delegate so it can be handed to the cache helper or
                // called directly with the same parameters.
                Func<Task<BasePagingModel<CompanyModelGrid>>> getAllCompanyBySearch = async () =>
                {
                    using (var ctx = new DbEntities())
                    {
                        string sqlCommandString = $"sp_GetCompanyByCondition @Code, @ExChangeId, @ProfessId ,@Offset, @PageSize";
                        var sqlCommandParams = new Dictionary<string, object>
                        {
                            ["Code"] = code,
                            ["ExChangeId"] = exchangeId,
                            ["ProfessId"] = professId,
                            ["Offset"] = listModel.Offset,
                            ["PageSize"] = listModel.ItemPerPage
                        };
                        var result = await new DbCommandHelper(sqlCommandString, sqlCommandParams).QueryAllAsync<CompanyModelGrid>(ctx);
                        if (result != null)
                        {
                            // Row numbers continue from the offset, so an offset of 20 numbers the
                            // rows 21, 22 and so on.
                            var rowIndex = listModel.Offset;
                            foreach (var item in result)
                            {
                                rowIndex += 1;
                                item.RowIndex = rowIndex;
                            }
                            listModel.DataList = result;
                            // Each row carries the full match count in TotalRow, so the first row
                            // supplies it; an empty page gives 0.
                            listModel.TotalItems = result.Count > 0 ? result.First().TotalRow : 0;
                        }
                        return listModel;
                    }
                };
                // Only the unfiltered list is cached, and its key varies by CurrentPage alone.
                if (exchangeId == 0
                    && string.IsNullOrEmpty(code)
                    && professId == 0)
                {
                    listModel = await RedisHelper.Instance.GetAsync(string.Format(GenerateKeyRedis.KeyCompanyControl.CompanyPartialList, listModel.CurrentPage), getAllCompanyBySearch, TimeSpan.FromMinutes(1));
                }
                else
                {
                    listModel = await getAllCompanyBySearch();
                }
            }
            catch (Exception)
            {
                listModel.ErrCode = "01";
            }

            return listModel;
        }
    }
}
