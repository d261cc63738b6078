/*
 * Builds a five-quarter report for a code by working out a window of five consecutive quarters
 * that ends at the requested quarter, passing those year/quarter pairs to a stored procedure, and
 * flattening the returned rows into a parent-first tree list with values scaled down by one
 * million. Quarter labels for the five columns are returned through SearchParams under y1 to y5.
 * GetLastYearQuarter reads bctc_kqkd_quy separately to find the newest year and quarter stored for
 * a code. Both methods open their own DbEntities context, catch exceptions, and return a default
 * result instead of throwing.
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        public async Task<BaseListModel<Bctc>> GetBctcCdktQuy(string code, int? year, int? quy)
        {
            var dataReturn = new BaseListModel<Bctc>();
            // The five label keys are preset to empty strings so callers find every key even when
            // the method returns early or fails.
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            dataReturn.SearchParams["y5"] = "";
            try
            {
                // An empty code, a missing year or a year after the current one returns the empty
                // model with ErrCode untouched and no database call.
                if (string.IsNullOrEmpty(code) || !year.HasValue || year > DateTime.Now.Year) { return dataReturn; }
                // A missing quarter means the fourth quarter, so the window ends at Q4 of the
                // given year.
                quy = quy ?? 4;
                // The window reaches back at most into the previous year, so only yearParamX and
                // yearParamY are ever used as column years.
                int yearParamX = year.Value - 1;
                int yearParamY = year.Value;
                int quyParamX = 0;
                int quyParamY = 0;
                int yN1 = 0;
                int yN2 = 0;
                int yN3 = 0;
                int yN4 = 0;
                int yN5 = 0;
                int qN1 = 0;
                int qN2 = 0;
                int qN3 = 0;
                int qN4 = 0;
                int qN5 = 0;
                // Each branch lists the five quarters ending at quy, with earlier quarters in the
                // previous year. For example, year 2023 and quy 2 gives Q2, Q3 and Q4 of 2022,
                // then Q1 and Q2 of 2023. A quy outside 1 to 4 matches no branch, so every year
                // and quarter stays 0.
                if (quy == 4) { yN1 = yearParamX; yN5 = yN4 = yN3 = yN2 = yearParamY; qN1 = 4; qN2 = 1; qN3 = 2; qN4 = 3; qN5 = 4; }
                if (quy == 3) { yN1 = yN2 = yearParamX; yN5 = yN4 = yN3 = yearParamY; qN1 = 3; qN2 = 4; qN3 = 1; qN4 = 2; qN5 = 3; }
                if (quy == 2) { yN1 = yN2 = yN3 = yearParamX; yN5 = yN4 = yearParamY; qN1 = 2; qN2 = 3; qN3 = 4; qN4 = 1; qN5 = 2; }
                if (quy == 1) { yN1 = yN2 = yN3 = yN4 = yearParamX; yN5 = yearParamY; qN1 = 1; qN2 = 2; qN3 = 3; qN4 = 4; qN5 = 1; }
                // qx and qy are the first and last quarters of the window, and they are always the
                // same quarter one year apart.
                quyParamX = qN1; quyParamY = qN5;
                // Labels take the form "Q 2 2022" and line up with the v1 to v5 values of each
                // row.
                dataReturn.SearchParams["y1"] = "Q " + qN1.ToString() + " " + yN1.ToString();
                dataReturn.SearchParams["y2"] = "Q " + qN2.ToString() + " " + yN2.ToString();
                dataReturn.SearchParams["y3"] = "Q " + qN3.ToString() + " " + yN3.ToString();
                dataReturn.SearchParams["y4"] = "Q " + qN4.ToString() + " " + yN4.ToString();
                dataReturn.SearchParams["y5"] = "Q " + qN5.ToString() + " " + yN5.ToString();
                using (var dbContext = new DbEntities())
                {
                    // Parameters are passed by name in this fixed order, which must match the
                    // stored procedure's signature.
                    var queryAll = @"BctcCdktQuy @code, @yx, @yy, @qx, @qy, @y1, @q1, @y2, @q2, @y3, @q3, @y4, @q4, @y5, @q5";
                    var query = new DbCommandHelper(queryAll, new Dictionary<string, object>
                    {
                        { "code", code },
                        { "yx", yearParamX },
                        { "yy", yearParamY},
                        { "qx", quyParamX },
                        { "qy", quyParamY },
                        { "y1", yN1 },{ "q1", qN1 },
                        { "y2", yN2 },{ "q2", qN2 },
                        { "y3", yN3 },{ "q3", qN3 },
                        { "y4", yN4 },{ "q4", qN4 },
                        { "y5", yN5 },{ "q5", qN5 }
                    });
                    // Truy vấn từ db
                    var getBctcStore = await query.QueryAllAsync<BctcStore>(dbContext);
                    // When the procedure returns no rows, DataList stays empty and ErrCode is not
                    // set.
                    if (getBctcStore.Count > 0)
                    {
                        // Rows are split by cate_level so the nested loops below can rebuild the
                        // hierarchy. Rows with a level outside 1 to 5 are dropped.
                        var level1 = getBctcStore.Where(i => i.cate_level == 1).ToList();
                        var level2 = getBctcStore.Where(i => i.cate_level == 2).ToList();
                        var level3 = getBctcStore.Where(i => i.cate_level == 3).ToList();
                        var level4 = getBctcStore.Where(i => i.cate_level == 4).ToList();
                        var level5 = getBctcStore.Where(i => i.cate_level == 5).ToList();
                        // Dịnh dạng lại về đơn vị tính TRIỆU
                        const int quyDoi = 1000000;
                        // The output is depth-first: each level-1 row comes first, followed by its
                        // whole subtree. Order among siblings follows the procedure's row order. A
                        // row appears only if its parent_id matches a row emitted at the level
                        // directly above it.
                        foreach (var item in level1)
                        {
                            // Level-1 rows get ParentId 0, which marks them as roots.
                            dataReturn.DataList.Add(new Bctc
                            {
                                Id = item.id,
                                ParentId = 0,
                                Name = item.name,
                                Level = item.cate_level,
                                V1 = item.v1 / quyDoi,
                                V2 = item.v2 / quyDoi,
                                V3 = item.v3 / quyDoi,
                                V4 = item.v4 / quyDoi,
                                V5 = item.v5 / quyDoi
                            });
                            // Each Where scans the whole lower-level list once for every parent
                            // row.
                            foreach (var itemChild1 in level2.Where(x => x.parent_id == item.id))
                            {
                                dataReturn.DataList.Add(new Bctc
                                {
                                    Id = itemChild1.id,
                                    ParentId = item.id,
                                    Name = itemChild1.name,
                                    Level = itemChild1.cate_level,
                                    V1 = itemChild1.v1 / quyDoi,
                                    V2 = itemChild1.v2 / quyDoi,
                                    V3 = itemChild1.v3 / quyDoi,
                                    V4 = itemChild1.v4 / quyDoi,
                                    V5 = itemChild1.v5 / quyDoi
                                });
                                foreach (var itemChild2 in level3.Where(x => x.parent_id == itemChild1.id))
                                {
                                    dataReturn.DataList.Add(new Bctc
                                    {
                                        Id = itemChild2.id,
                                        ParentId = itemChild1.id,
                                        Name = itemChild2.name,
                                        Level = itemChild2.cate_level,
                                        V1 = itemChild2.v1 / quyDoi,
                                        V2 = itemChild2.v2 / quyDoi,
                                        V3 = itemChild2.v3 / quyDoi,
                                        V4 = itemChild2.v4 / quyDoi,
                                        V5 = itemChild2.v5 / quyDoi
                                    });
                                    foreach (var itemChild3 in level4.Where(x => x.parent_id == itemChild2.id))
                                    {
                                        dataReturn.DataList.Add(new Bctc
                                        {
                                            Id = itemChild3.id,
                                            ParentId = itemChild2.id,
                                            Name = itemChild3.name,
                                            Level = itemChild3.cate_level,
                                            V1 = itemChild3.v1 / quyDoi,
                                            V2 = itemChild3.v2 / quyDoi,
                                            V3 = itemChild3.v3 / quyDoi,
                                            V4 = itemChild3.v4 / quyDoi,
                                            V5 = itemChild3.v5 / quyDoi
                                        });
                                        foreach (var itemChild4 in level5.Where(x => x.parent_id == itemChild3.id))
                                        {
                                            dataReturn.DataList.Add(new Bctc
                                            {
                                                Id = itemChild4.id,
                                                ParentId = itemChild3.id,
                                                Name = itemChild4.name,
                                                Level = itemChild4.cate_level,
                                                V1 = itemChild4.v1 / quyDoi,
                                                V2 = itemChild4.v2 / quyDoi,
                                                V3 = itemChild4.v3 / quyDoi,
                                                V4 = itemChild4.v4 / quyDoi,
                                                V5 = itemChild4.v5 / quyDoi
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a failing database call, sets ErrCode "01". Rows and
                // labels already added are kept in the result.
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }
        /// <summary>
        /// Returns the latest year, and within it the latest quarter, found for the code. If no row
        /// matches or an error occurs, it returns a LastYearQuarter with default values.
        /// </summary>
        public LastYearQuarter GetLastYearQuarter(string code)
        {
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // Sorting by year and then by quarter, both descending, puts the newest period
                    // first. Take(1) and FirstOrDefault then return that one row, or null when the
                    // code has no rows.
                    var item = dbContext.bctc_kqkd_quy
                        .Where(x => x.code == code)
                        .OrderByDescending(x => x.year)
                        .ThenByDescending(x => x.quarter)
                        .Select(x => new LastYearQuarter()
                        {
                            Year = x.year,
                            Quarter = x.quarter
                        })
                        .Take(1)
                        .FirstOrDefault();
                    if (item != null)
                        return item;
                }
            }
            catch (Exception ex)
            {
                // The error is written to the log and swallowed, and the caller receives the same
                // default object as when nothing is found.
                M.Common.Helpers.LogHelper.WriteLog($"Lỗi: {ex.Message}|{ex.StackTrace}", "GetLastYearQuarter");
            }
            return new LastYearQuarter();
        }
    }
}
