/*
 * Builds a five-year balance-sheet table for one code by calling the stored procedure BctcCdktNam
 * and flattening its rows into a parent-ordered list. The five years end the year before the
 * requested one, and their labels go into SearchParams y1 to y5. Returned rows are grouped by
 * cate_level 1 to 5 and linked through groupid to the id of a row one level up. Each row is
 * emitted before its children, so DataList is a depth-first walk of the tree. Amounts are divided
 * by one million, and any exception is turned into ErrCode "01" instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.Helpers;
using System.Data.Entity;
using Newtonsoft.Json;
using M.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        /// <summary>
        /// Lấy số liệu cân đối kế toán từng năm
        /// </summary>
        /// <returns></returns>
        public async Task<BaseListModel<Bctc>> GetBctcCdktNam(string code, int? year)
        {
            //Trả kết quả
            var dataReturn = new BaseListModel<Bctc>();
            // All five year keys are set to empty strings first, so callers can read y1 to y5 even
            // when the method returns early or fails.
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            dataReturn.SearchParams["y5"] = "";
            try
            {
                // Missing code, missing year or a year after the current one gives an empty list
                // with blank year labels and no error code.
                if (string.IsNullOrEmpty(code) || !year.HasValue || year > DateTime.Now.Year)
                    return dataReturn;
                //Lấy 5 năm.
                var year1 = year - 5;
                var year2 = year - 4;
                var year3 = year - 3;
                var year4 = year - 2;
                var year5 = year - 1;
                // The window is the five years before the requested year, which itself is left
                // out; for year 2024, y1 is 2019 and y5 is 2023, and the same values go to the
                // procedure.
                dataReturn.SearchParams["y1"] = year1.ToString() ?? "";
                dataReturn.SearchParams["y2"] = year2.ToString() ?? "";
                dataReturn.SearchParams["y3"] = year3.ToString() ?? "";
                dataReturn.SearchParams["y4"] = year4.ToString() ?? "";
                dataReturn.SearchParams["y5"] = year5.ToString() ?? "";
                // The context lives only for the procedure call and is disposed before the method
                // returns.
                using (var dbContext = new DbEntities())
                {
                    #region Load CDKT
                    var dsCdktParam = new Dictionary<string, object>
                    {
                        {"code", code},
                        {"y1", year1},
                        {"y2", year2},
                        {"y3", year3},
                        {"y4", year4},
                        {"y5", year5},
                    };
                    // The parameters are passed by position, so the order code, y1 to y5 must
                    // match the procedure's signature.
                    var dsCdkt = await new DbCommandHelper("BctcCdktNam @code, @y1, @y2, @y3, @y4, @y5",
                            dsCdktParam)
                        .QueryAllAsync<BctcStore>(dbContext);
                    // An empty result leaves DataList empty without setting an error code.
                    if (dsCdkt.Count > 0)
                    {

                        // Rows are split into one list per level; rows whose cate_level is outside
                        // 1 to 5 never reach the output.
                        var lstCap = dsCdkt.Where(x => x.cate_level == 1).ToList();
                        var lstCap1 = dsCdkt.Where(x => x.cate_level == 2).ToList();
                        var lstCap2 = dsCdkt.Where(x => x.cate_level == 3).ToList();
                        var lstCap3 = dsCdkt.Where(x => x.cate_level == 4).ToList();
                        var lstCap4 = dsCdkt.Where(x => x.cate_level == 5).ToList();

                        // The nested loops give a pre-order layout: each level-1 row is followed
                        // by its whole subtree before the next level-1 row starts.
                        foreach (var item in lstCap)
                        {
                            // Top-level rows get ParentId 0. Each V value is the matching v column
                            // divided by 1000000, so a v1 of 2500000000 is shown as 2500.
                            dataReturn.DataList.Add(new Bctc
                            {
                                Id = item.id,
                                ParentId = 0,
                                Name = item.name,
                                Level = item.cate_level,
                                V1 = item.v1 / 1000000,
                                V2 = item.v2 / 1000000,
                                V3 = item.v3 / 1000000,
                                V4 = item.v4 / 1000000,
                                V5 = item.v5 / 1000000,
                            });
                            // A child is found only through a parent that was emitted, so a row
                            // whose groupid matches no id one level up is dropped along with its
                            // descendants. Each Where rescans the whole level list for every
                            // parent.
                            foreach (var itemChild1 in lstCap1.Where(x => x.groupid == item.id))
                            {
                                dataReturn.DataList.Add(new Bctc
                                {
                                    Id = itemChild1.id,
                                    ParentId = item.id,
                                    Name = itemChild1.name,
                                    Level = itemChild1.cate_level,
                                    V1 = itemChild1.v1 / 1000000,
                                    V2 = itemChild1.v2 / 1000000,
                                    V3 = itemChild1.v3 / 1000000,
                                    V4 = itemChild1.v4 / 1000000,
                                    V5 = itemChild1.v5 / 1000000,
                                });
                                foreach (var itemChild2 in lstCap2.Where(x => x.groupid == itemChild1.id))
                                {
                                    dataReturn.DataList.Add(new Bctc
                                    {
                                        Id = itemChild2.id,
                                        ParentId = itemChild1.id,
                                        Name = itemChild2.name,
                                        Level = itemChild2.cate_level,
                                        V1 = itemChild2.v1 / 1000000,
                                        V2 = itemChild2.v2 / 1000000,
                                        V3 = itemChild2.v3 / 1000000,
                                        V4 = itemChild2.v4 / 1000000,
                                        V5 = itemChild2.v5 / 1000000,
                                    });
                                    foreach (var itemChild3 in lstCap3.Where(x => x.groupid == itemChild2.id))
                                    {
                                        dataReturn.DataList.Add(new Bctc
                                        {
                                            Id = itemChild3.id,
                                            ParentId = itemChild2.id,
                                            Name = itemChild3.name,
                                            Level = itemChild3.cate_level,
                                            V1 = itemChild3.v1 / 1000000,
                                            V2 = itemChild3.v2 / 1000000,
                                            V3 = itemChild3.v3 / 1000000,
                                            V4 = itemChild3.v4 / 1000000,
                                            V5 = itemChild3.v5 / 1000000,
                                        });
                                        foreach (var itemChild4 in lstCap4.Where(x => x.groupid == itemChild3.id))
                                        {
                                            dataReturn.DataList.Add(new Bctc
                                            {
                                                Id = itemChild4.id,
                                                ParentId = itemChild3.id,
                                                Name = itemChild4.name,
                                                Level = itemChild4.cate_level,
                                                V1 = itemChild4.v1 / 1000000,
                                                V2 = itemChild4.v2 / 1000000,
                                                V3 = itemChild4.v3 / 1000000,
                                                V4 = itemChild4.v4 / 1000000,
                                                V5 = itemChild4.v5 / 1000000,
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
            catch (Exception)
            {
                // Rows added before the failure stay in DataList, and year labels already set are
                // kept, so callers should check ErrCode before using the data.
                dataReturn.ErrCode = "01";
            }
            // One result object is returned on every path: early exit, success or error.
            return dataReturn;
        }
    }
}
