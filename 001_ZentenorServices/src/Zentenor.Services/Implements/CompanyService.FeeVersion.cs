/*
 * Two reporting queries on the company service, each opening its own DbEntities context for one
 * call and returning a BaseListModel with IsSuccess set. CompanyTopEPS takes the newest type-1
 * fee_explains entry that has no update_date and uses its create_date and ticker to select related
 * rows. It ranks those rows by EPS adjustment and attaches business descriptions from the
 * businesses table. IncomeAndProfit reads up to four plan years from finance_targets. It turns
 * them into three rows: income, profit before tax and profit after tax, each with one column per
 * year.
 */
using M.Models;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Businesses;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Finacial;
using Zentenor.Models.ViewModel.Search;
using Zentenor.Services.Interfaces;
using Zentenor.Services.Senders;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        public async Task<BaseListModel<CompanyTopEPSMdl>> CompanyTopEPS()
        {
            using (DbEntities _context = new DbEntities())
            {
                // The anchor is the latest type-1 entry whose update_date is still empty; its
                // create_date is the key that the following rows store in their update_date.
                var update = await _context.fee_explains.Where(x => x.type == 1 && !x.update_date.HasValue).OrderByDescending(x => x.create_date).Select(x => new
                {
                    date = x.create_date,
                    code = x.ticker
                }).FirstOrDefaultAsync();
                // With no anchor entry the result is successful, but DataList is left unset rather
                // than empty.
                if (update == null) return new BaseListModel<CompanyTopEPSMdl> { IsSuccess = true };
                // DieuChinhEPS is next_quarter minus this_quarter, or 0 if either is null (for
                // example 1500 and 1200 give 300). The four largest are kept; quarters 5 and -1
                // are excluded.
                var query = await _context.fee_explains.Where(x => x.type == 1 && x.update_date == update.date && x.ticker == update.code && x.quarter != 5 && x.quarter != -1).Select(x => new CompanyTopEPSMdl()
                {
                    Code = x.ticker,
                    CompanyName = x.fee_plans.companies.tic_name,
                    CompanyCode = x.fee_plans.company_code,
                    EPSK = x.this_quarter,
                    EPSKSS = x.last_quarter,
                    NK = x.next_quarter,
                    NKSS = x.next_last_quarter,
                    TGTH = x.time_earning,
                    NHK = x.next_time_earning,
                    Quy = x.quarter,
                    EPSTB = x.eps,
                    LNKQ = x.tt_earning_quarter,
                    DieuChinhEPS = x.this_quarter.HasValue && x.next_quarter.HasValue ? x.next_quarter.Value - x.this_quarter.Value : 0,
                    DieuChinhLNKQ = x.tt_earning_anq_quarter.HasValue && x.next_tt_earning_quarter.HasValue ? x.next_tt_earning_quarter.Value - x.tt_earning_anq_quarter.Value : 0
                }).OrderByDescending(x => x.DieuChinhEPS).Take(4).ToListAsync();
                // Every row here shares update.code as its ticker, so codes holds that one ticker
                // repeated.
                if (query != null && query.Any())
                {
                    var codes = query.Select(x => x.Code).ToList();
                    var bizQuery = _context.businesses.Where(x => codes.Contains(x.ticker)).Select(x => new BusinessCompanyMdl
                    {
                        CompanyCode = x.company_code,
                        Code = x.ticker,
                        BusinessName1 = x.business_name1,
                        BusinessName2 = x.business_name2
                    });
                    var bizs = await bizQuery.ToListAsync();
                    foreach (var item in query)
                    {
                        // The first business with a matching ticker supplies the names; rows
                        // without a match keep their names unset.
                        var bz = bizs.FirstOrDefault(x => x.Code == item.Code);
                        if (bz == null) continue;
                        // A null name becomes an empty string. Div tags are swapped for span tags
                        // so the text can sit inline.
                        item.BusinessName1 = (bz.BusinessName1 ?? "").Replace("<div>", "<span>").Replace("</div>", "</span>");
                        item.BusinessName2 = (bz.BusinessName2 ?? "").Replace("<div>", "<span>").Replace("</div>", "</span>");
                    }
                }
                // DataList is the ranked list after the business names were filled in, possibly
                // empty.
                return new BaseListModel<CompanyTopEPSMdl>
                {
                    IsSuccess = true,
                    DataList = query
                };
            }
        }

        public async Task<BaseListModel<FinanceTargetMdl>> IncomeAndProfit(string code, IEnumerable<int> doanthuTruocthues, IEnumerable<int> doanhThuSauThues, int currentQuarter)
        {
            // SearchParams is created as a Dictionary here, so the casts below that store the year
            // labels are valid.
            var baseModels = new BaseListModel<FinanceTargetMdl> { SearchParams = new Dictionary<string, object>() };
            using (DbEntities _context = new DbEntities())
            {

                // Rows are grouped by year and all three plan values, so one year with differing
                // plan values yields several entries. Take(4) can then span fewer than four
                // distinct years.
                var years = await _context.finance_targets.Where(x => x.code.ToLower() == code.ToLower()
                && x.quarter != 5).Select(x => new { year = x.year, plan_income = x.plan_income, plan_profit_after_tax = x.plan_profit_after_tax, plan_profit_before_tax = x.plan_profit_before_tax}).GroupBy(x => new { year = x.year, plan_income = x.plan_income, plan_profit_after_tax = x.plan_profit_after_tax, plan_profit_before_tax = x.plan_profit_before_tax }).Select(x => new { year = x.Key.year, plan_income = x.Key.plan_income, plan_profit_after_tax = x.Key.plan_profit_after_tax, plan_profit_before_tax = x.Key.plan_profit_before_tax }).OrderByDescending(x => x.year).Take(4).ToListAsync();
                // At least one matching row is required, since Max over an empty list throws.
                var year = years.Max(x => x.year);

                // The four columns are consecutive years counting back from the newest, whether or
                // not data exists for each.
                var year1 = year;
                var year2 = year1 - 1;
                var year3 = year1 - 2;
                var year4 = year1 - 3;

                ((Dictionary<string, object>)baseModels.SearchParams)["year1"] = year1;
                ((Dictionary<string, object>)baseModels.SearchParams)["year2"] = year2;
                ((Dictionary<string, object>)baseModels.SearchParams)["year3"] = year3;
                ((Dictionary<string, object>)baseModels.SearchParams)["year4"] = year4;

                var results = new List<FinanceTargetMdl>();

                // Each row takes the first plan entry of each year and falls back to 0 when that
                // year has no entry.
                var tagerr = new FinanceTargetMdl();

                tagerr.Name = "Tổng doanh thu";
                tagerr.Year1 = years.FirstOrDefault(x => x.year == year1)?.plan_income ?? 0;
                tagerr.Year2 = years.FirstOrDefault(x => x.year == year2)?.plan_income ?? 0;
                tagerr.Year3 = years.FirstOrDefault(x => x.year == year3)?.plan_income ?? 0;
                tagerr.Year4 = years.FirstOrDefault(x => x.year == year4)?.plan_income ?? 0;
                // IsFinish is true when the oldest column year has no data. For example, with rows
                // for 2023, 2022 and 2021 only, year4 is 2020, Year4 is 0 and IsFinish is true.
                tagerr.IsFinish = !years.Any(x => x.year == year4);
                results.Add(tagerr);

                tagerr = new FinanceTargetMdl();

                tagerr.Name = "Lợi nhuận trước thuế";

                tagerr.Year1 = years.FirstOrDefault(x => x.year == year1)?.plan_profit_before_tax ?? 0;
                tagerr.Year2 = years.FirstOrDefault(x => x.year == year2)?.plan_profit_before_tax ?? 0;
                tagerr.Year3 = years.FirstOrDefault(x => x.year == year3)?.plan_profit_before_tax ?? 0;
                tagerr.Year4 = years.FirstOrDefault(x => x.year == year4)?.plan_profit_before_tax ?? 0;
                tagerr.IsFinish = !years.Any(x => x.year == year4);
                results.Add(tagerr);

                tagerr = new FinanceTargetMdl();

                tagerr.Name = "Lợi nhuận sau thuế";

                tagerr.Year1 = years.FirstOrDefault(x => x.year == year1)?.plan_profit_after_tax ?? 0;
                tagerr.Year2 = years.FirstOrDefault(x => x.year == year2)?.plan_profit_after_tax ?? 0;
                tagerr.Year3 = years.FirstOrDefault(x => x.year == year3)?.plan_profit_after_tax ?? 0;
                tagerr.Year4 = years.FirstOrDefault(x => x.year == year4)?.plan_profit_after_tax ?? 0;
                tagerr.IsFinish = !years.Any(x => x.year == year4);
                results.Add(tagerr);

                // The result always holds the three rows in the order income, profit before tax,
                // profit after tax.
                baseModels.DataList = results;
                baseModels.IsSuccess = true;
                return baseModels;
            }
        }
    }
}
