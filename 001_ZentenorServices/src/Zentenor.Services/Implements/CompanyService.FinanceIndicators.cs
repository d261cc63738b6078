/*
 * Reads one company's financial data from the database and reshapes it for display.
 * LoadFinaceCSTCQuy pivots up to four quarterly indicator rows into one row per indicator, with
 * four period columns ordered oldest to newest. LoadFinacialListFileReport returns a projected
 * list of report files. LoadFinancialCompareProfession and LoadCompanyDebtBank run stored
 * procedures through DbCommandHelper, and the debt rows then go through ParseDebtBankToView. That
 * method builds a header row of period labels and one row per category. Each public method opens
 * and disposes its own DbEntities context and catches every exception, returning null, or an empty
 * list in the debt case.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        #region Finance
        /// <summary>
        /// Tải BCTC
        /// </summary>
        /// <param name="code"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public async Task<BaseListModel<CompanyFinanceReport>> LoadFinaceCSTCQuy(string code, int pageIndex = 0)
        {
            var result = new BaseListModel<CompanyFinanceReport> { };
            try
            {
                // The query matches the code case-insensitively and orders rows by year, then
                // quarter, both descending. It skips pageIndex rows (not pages) and keeps at most
                // four, so element 0 is the newest period.
                using (var db = new DbEntities())
                {
                    //query
                    var query = await db.cstc_quy.Where(x => x.code.ToLower() == code.ToLower()).OrderByDescending(x => x.year).ThenByDescending(x => x.quarter).Skip(pageIndex).Take(4).ToListAsync();

                    // No rows for the code gives null, the same result as a failure, so callers
                    // cannot tell the two cases apart.
                    if (query == null || !query.Any())
                    {
                        return null;
                    }

                    // Because of the descending sort, the first row is the newest period, and it
                    // anchors the four period slots.
                    var maxYear = query.First().year;
                    var maxQuarter = query.First().quarter;

                    //defaoult
                    var y1 = 0; var y2 = 0; var y3 = 0; var y4 = 0;
                    var q1 = 0; var q2 = 0; var q3 = 0; var q4 = 0;

                    // Slot 1 (y1/q1) is the newest period and slot 4 the oldest, counting back one
                    // quarter at a time across the year boundary. Example: with newest quarter 2
                    // of year Y, the slots are Q2-Y, Q1-Y, Q4-(Y-1), Q3-(Y-1). A quarter outside
                    // 1..4 leaves every slot at 0, so no row matches and every value stays null.
                    if (maxQuarter == 4)
                    {
                        y4 = y3 = y2 = y1 = maxYear;
                        q1 = 4;
                        q2 = 3;
                        q3 = 2;
                        q4 = 1;
                    }

                    if (maxQuarter == 3)
                    {
                        y3 = y2 = y1 = maxYear;
                        y4 = maxYear - 1;
                        q1 = 3;
                        q2 = 2;
                        q3 = 1;
                        q4 = 4;
                    }

                    if (maxQuarter == 2)
                    {
                        y2 = y1 = maxYear;
                        y4 = y3 = maxYear - 1;
                        q1 = 2;
                        q2 = 1;
                        q3 = 4;
                        q4 = 3;
                    }

                    if (maxQuarter == 1)
                    {
                        y1 = maxYear;
                        y4 = y3 = y2 = maxYear - 1;
                        q1 = 1;
                        q2 = 4;
                        q3 = 3;
                        q4 = 2;
                    }

                    var dataList = new List<CompanyFinanceReport> { };
                    // The order of this list fixes the output row order. FindIndex gives each name
                    // its position, from 0 (EPS) to 6 (ROE).
                    var columConfigs = "EPS,PE,BVPS,PB,PS,ROA,ROE".Split(',');
                    foreach (var item in columConfigs)
                    {
                        dataList.Add(new CompanyFinanceReport
                        {
                            ColumName = item,
                            ColumNameMobile = item,
                            ColumIndex = Array.FindIndex(columConfigs, (row => row == item))
                        });
                    }


                    // The columns are reversed relative to the slots: ValueYear1 takes the oldest
                    // slot (y4,q4) and ValueYear4 the newest (y1,q1), so values read left to right
                    // in time. A period with no fetched row yields null through the ?. operator.
                    foreach (var itemList in dataList)
                    {
                        switch (itemList.ColumName)
                        {
                            case "EPS":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.eps;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.eps;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.eps;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.eps;
                                break;
                            case "PE":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.pe;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.pe;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.pe;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.pe;
                                break;
                            case "BVPS":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.bvps;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.bvps;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.bvps;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.bvps;
                                break;
                            case "PB":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.pb;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.pb;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.pb;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.pb;
                                break;
                            case "PS":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.ps;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.ps;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.ps;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.ps;
                                break;
                            case "ROA":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.roa;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.roa;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.roa;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.roa;
                                break;
                            case "ROE":
                                itemList.ValueYear1 = query.FirstOrDefault(x => x.year == y4 && x.quarter == q4)?.roe;
                                itemList.ValueYear2 = query.FirstOrDefault(x => x.year == y3 && x.quarter == q3)?.roe;
                                itemList.ValueYear3 = query.FirstOrDefault(x => x.year == y2 && x.quarter == q2)?.roe;
                                itemList.ValueYear4 = query.FirstOrDefault(x => x.year == y1 && x.quarter == q1)?.roe;
                                break;
                        }
                    }





                    //data
                    result.DataList = dataList;
                    // Label keys are crossed the same way, so key "y4" holds the newest label
                    // (slot 1) and "y1" the oldest. Each key yN therefore describes the column
                    // ValueYearN, e.g. "Q2-Y" for ValueYear4 in the example above.
                    result.SearchParams["y4"] = $"Q{q1}-{y1}";
                    result.SearchParams["y3"] = $"Q{q2}-{y2}";
                    result.SearchParams["y2"] = $"Q{q3}-{y3}";
                    result.SearchParams["y1"] = $"Q{q4}-{y4}";

                    return result;
                }
            }
            catch (Exception)
            {
                // Any database or mapping error is swallowed and reported as null.
                return null;
            }
        }
        #endregion


        #region FinancialFileReport
        /// <summary>
        /// Lấy tệp tin báo cáo tài chính
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<List<CompanyFinancialFileReportMdl>> LoadFinacialListFileReport(string code)
        {
            try
            {
                using (var db = new DbEntities())
                {
                    // Only rows whose download flag equals 1 are returned, with the code compared
                    // case-insensitively. The projection runs inside the query, and a null
                    // index_file becomes 0.
                    var query = await db.financial_report_file.Where(x => x.code.ToLower() == code.ToLower()
                                                                          && x.download == 1)
                        .Select(x => new CompanyFinancialFileReportMdl()
                        {
                            Code = x.code,
                            FileName = x.name,
                            FilePath = x.path_local,
                            IndexFile = x.index_file ?? 0,
                            Year = x.year,
                            TimeCreateFile = x.time,
                            Type = x.type
                        }).ToListAsync();

                    return query;
                }
            }
            catch (Exception)
            {
                // Failure returns null rather than an empty list.
                return null;
            }
        }
        #endregion

        #region FinancialProfessional
        /// <summary>
        /// Danh sách chỉ số tài chính so sánh cùng ngành nghề
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<List<CompanyCompareProfessionMdl>> LoadFinancialCompareProfession(string code, int type)
        {
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // Executes the comparison stored procedure. Its @Code and @Type placeholders
                    // take their values from the dictionary keys Code and Type, so the key names
                    // must match the placeholders.
                    var sql = $@"sp_bctc_Compare_Professions @Code, @Type";
                    var param = new Dictionary<string, object>()
                    {
                        {"Code", code},
                        {"Type", type}
                    };

                    var command = new DbCommandHelper(sql, param);
                    return await command.QueryAllAsync<CompanyCompareProfessionMdl>(dbContext);
                }
            }
            catch (Exception)
            {
                // Any error gives null.
                return null;
            }
        }

        #endregion

        #region DebtBank
        /// <summary>
        /// Lấy nợ và khả năng trả nợ
        /// </summary>
        /// <returns></returns>
        public async Task<List<CompanyDebtBankViewMdl>> LoadCompanyDebtBank(string code, int type, bool isYear)
        {
            try
            {
                using (var db = new DbEntities())
                {
                    // The boolean isYear is passed as 1 or 0 to the procedure's @IsYear parameter.
                    var sql = @"sp_getCompanyDebtBank @Code, @Type, @IsYear";
                    var param = new Dictionary<string, object>()
                    {
                        {"Code", code},
                        {"Type", type},
                        {"IsYear", isYear ? 1 : 0}
                    };
                    var command = new DbCommandHelper(sql, param);

                    var result = await command.QueryAllAsync<CompanyDebtBankMdl>(db);
                    // The raw rows, one per category and period, are pivoted into display rows
                    // before being returned.
                    return ParseDebtBankToView(result);
                }
            }
            catch (Exception)
            {
                // Unlike the other loaders, failure here yields an empty list, not null.
                return new List<CompanyDebtBankViewMdl>();
            }
        }

        private  List<CompanyDebtBankViewMdl> ParseDebtBankToView(IEnumerable<CompanyDebtBankMdl> debtBankMdls)
        {
            // When a header is built it is the first element, and the category rows follow in
            // grouping order.
            var groupYearQuarter = new List<CompanyDebtBankViewMdl>();

            try
            {
                //defaoult
                var y1 = 0;
                var y2 = 0;
                var y3 = 0;
                var y4 = 0;
                var q1 = 0;
                var q2 = 0;
                var q3 = 0;
                var q4 = 0;

                // Collapses the rows to distinct (Year, Quarter) pairs, newest first. These pairs
                // decide the header labels and the slot periods.
                var yearQuarters = debtBankMdls.Select(x => new LastYearQuarter() {Year = x.Year, Quarter = x.Quarter})
                    .GroupBy(x => new { x.Year, x.Quarter })
                    .Select(x => x.FirstOrDefault()).OrderByDescending(x => x.Year).ThenByDescending(x => x.Quarter)
                    .ToList();
                // Slots and the header are computed only when there are four or fewer distinct
                // periods. With more, every slot stays 0, so category values match only rows with
                // year and quarter 0 and otherwise default to 0. With no rows at all, First()
                // throws, and the catch returns the still-empty list.
                if (yearQuarters.Count <= 4)
                {
                    // The newest pair anchors the slots. Slot 1 is the newest and slot 4 the
                    // oldest, using the same backward walk as the quarterly indicators.
                    var y = yearQuarters.First().Year;
                    var q = yearQuarters.First().Quarter;

                  
                    //maxquarter = 4 => (q1: 4; q2: 3, q3: 2; q4: 1)
                    if (q == 4)
                    {
                        y4 = y3 = y2 = y1 = y;
                        q1 = 4;
                        q2 = 3;
                        q3 = 2;
                        q4 = 1;
                    }

                    //maxquarter = 3 => (q1: 3; q2: 2, q3: 1; q4: 4)
                    if (q == 3)
                    {
                        y3 = y2 = y1 = y;
                        y4 = y - 1;
                        q1 = 3;
                        q2 = 2;
                        q3 = 1;
                        q4 = 4;
                    }

                    //maxquarter = 2 => (q1: 2; q2: 1, q3: 4; q4: 3)
                    if (q == 2)
                    {
                        y2 = y1 = y;
                        y4 = y3 = y - 1;
                        q1 = 2;
                        q2 = 1;
                        q3 = 4;
                        q4 = 3;
                    }

                    //maxquarter = 1 => (q1: 1; q2: 4, q3: 3; q4: 2)
                    if (q == 1)
                    {
                        y1 = y;
                        y4 = y3 = y2 = y - 1;
                        q1 = 1;
                        q2 = 4;
                        q3 = 3;
                        q4 = 2;
                    }

                    //maxquarter = 0 => (q1: 0; q2: 0, q3: 0; q4: 0)
                    if (q == 0)
                    {
                        // Quarter 0 marks yearly data, so the slots are four consecutive years
                        // counting back from the newest, with the quarter fixed at 0.
                        y1 = y;
                        y2 = (y - 1);
                        y3 = (y - 2);
                        y4 = (y - 3);

                        q4 = q3 = q2 = q1 = 0;
                    }


                    // Header row with one label per slot. For a quarter above 0 the label reads
                    // like "Q3 - Y". For quarter 0 it is a space followed by the year, since only
                    // the Q prefix is dropped.
                    groupYearQuarter.Add(new CompanyDebtBankViewMdl()
                    {
                        Value1 = $"{(q1 > 0 ? $"Q{q1} -" : string.Empty)} {y1}",
                        Value2 = $"{(q2 > 0 ? $"Q{q2} -" : string.Empty)} {y2}",
                        Value3 = $"{(q3 > 0 ? $"Q{q3} -" : string.Empty)} {y3}",
                        Value4 = $"{(q4 > 0 ? $"Q{q4} -" : string.Empty)} {y4}"
                    });

                }
               

                // Builds one display row per CategoryName. The category becomes ColumName, and the
                // row takes up to four slot values.
                foreach (var item in debtBankMdls.GroupBy(x => x.CategoryName))
                {
                    var m = new CompanyDebtBankViewMdl();
                    m.ColumName = item.Key;
                    // The index counts the category's distinct periods. Slot k is filled only if
                    // the category has at least k+1 of them, so a category with fewer periods
                    // leaves its later Value properties unassigned.
                    var sortYearQuarter = item.GroupBy(x => new { x.Year, x.Quarter });
                    int index = 0;
                    foreach (var yearQuarterItem in sortYearQuarter)
                    {
                        switch (index)
                        {
                            case 0:
                                // The value is looked up by the slot's own quarter and year, not
                                // by the period group being iterated. A category with no row for
                                // that slot gets 0.
                                m.Value1 = item.FirstOrDefault(x => x.Quarter == q1 && x.Year == y1)?.Value ?? 0;
                                break;
                            case 1:
                                m.Value2 = item.FirstOrDefault(x => x.Quarter == q2 && x.Year == y2)?.Value ?? 0;
                                break;
                            case 2:
                                m.Value3 = item.FirstOrDefault(x => x.Quarter == q3 && x.Year == y3)?.Value ?? 0;
                                break;
                            case 3:
                                m.Value4 = item.FirstOrDefault(x => x.Quarter == q4 && x.Year == y4)?.Value ?? 0;
                                break;
                        }

                        index++;
                    }

                    groupYearQuarter.Add(m);
                }

            }
            catch { }
           

            // The list is either empty, or a header followed by category rows, or (with more than
            // four periods) only category rows.
            return groupYearQuarter;
        }

        public class ProfessIndex
        {
            public int ProfessId { get; set; }
            public int Index { get; set; }
        }

        private class YearQuarter
        {
            public int Year { get; set; }
            public int Quarter { get; set; }
        }
        #endregion
    }
}
