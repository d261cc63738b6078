/*
 * Builds market statistics for display. It produces counts and traded-value breakdowns of stocks
 * by price movement, a ranked stock list from one stored procedure, and a five-year financial
 * statement tree. Each method opens its own DbEntities context, runs a stored procedure through
 * DbCommandHelper with named parameters, and reshapes the rows into a return model. The first two
 * methods use the trading date from CommonService.GetValidDayStock, and only the first caches its
 * result in Redis. No method throws to its caller: the first returns whatever it had built, and
 * the other two set ErrCode to "01".
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        /// <summary>
        /// Returns counts and percentages of stocks in five price-move groups, plus traded value
        /// and its share in three groups, for the exchange in Code. A Redis hit is returned as it
        /// is; a miss runs the query and caches the result.
        /// </summary>
        public async Task<ThongKeTong> GetStatisticKLGD(string Code)
        {
            // The lists on this object are filled in place. If an exception occurs partway, the
            // partly filled object is still returned, because the catch below is empty.
            var dataReturn = new ThongKeTong();
            try
            {
                // The key includes Code, so each exchange gets its own cache entry.
                var key = string.Format(RedisKeys.HOME_THONG_KE_SLCP, Code);
                var cached = await RedisHelper.Instance.Get<ThongKeTong>(key);
                if (cached == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var sql = "StatisticSLCP @date, @exCode";
                        var paramSql = new Dictionary<string, object>();
                        // The query date is the trading date from GetValidDayStock rather than the
                        // raw current date.
                        var tradingDate = CommonService.GetValidDayStock();
                        paramSql["date"] = tradingDate;
                        paramSql["exCode"] = Code;
                        var data = await new DbCommandHelper(sql, paramSql).QueryOneAsync<StatisticSLCP>(dbContext);
                        // When the procedure returns no row, dataReturn stays empty, and that
                        // empty result is still cached below.
                        if (data != null)
                        {
                            // Sum of the five groups. It is the denominator for DataPercent, so
                            // the five percentages add up to 100 unless the sum is zero.
                            var totalSl = data.slTang + data.slGiam + data.khongDoi + data.tangTran + data.giamSan;
                            // Forcing a zero total to 1 avoids dividing by zero; all five
                            // percentages then come out as 0. Example: counts 2, 3, 5, 8, 2 give a
                            // total of 20 and percentages 10, 15, 25, 40, 10.
                            totalSl = totalSl == 0 ? 1 : totalSl;
                            /* 5 loai */
                            dataReturn.Data1.Add(data.giamSan);
                            // The order is fixed from floor-down through down, unchanged and up to
                            // ceiling-up. DataPercent follows the same order, so index i means the
                            // same group in both lists.
                            dataReturn.Data1.Add(data.slGiam);
                            dataReturn.Data1.Add(data.khongDoi);
                            dataReturn.Data1.Add(data.slTang);
                            dataReturn.Data1.Add(data.tangTran);
                            // Multiplying by 1d forces floating-point division, so a count below
                            // the total does not truncate to 0.
                            dataReturn.DataPercent.Add(data.giamSan * 1d / totalSl * 100);
                            dataReturn.DataPercent.Add(data.slGiam * 1d / totalSl * 100);
                            dataReturn.DataPercent.Add(data.khongDoi * 1d / totalSl * 100);
                            dataReturn.DataPercent.Add(data.slTang * 1d / totalSl * 100);
                            dataReturn.DataPercent.Add(data.tangTran * 1d / totalSl * 100);
                            /* 3 loai */
                            var totalMoney = data.moneyGiam + data.moneyKhongDoi + data.moneyTang;
                            // The same zero guard as for counts: with no traded value, every share
                            // in DataPercent1 becomes 0 instead of failing.
                            totalMoney = totalMoney == 0 ? 1 : totalMoney;
                            // Value is divided by 1,000,000,000 and rounded to two decimals, so
                            // 12,345,678,901 becomes 12.35. DataPercent1 instead uses unscaled
                            // values, so its shares are unaffected by this scaling.
                            dataReturn.Data3.Add(Math.Round(data.moneyGiam / 1000000000, 2));
                            dataReturn.Data3.Add(Math.Round(data.moneyKhongDoi / 1000000000, 2));
                            dataReturn.Data3.Add(Math.Round(data.moneyTang / 1000000000, 2));
                            // Shares are rounded to two decimals, so the three may not add up to
                            // exactly 100.
                            dataReturn.DataPercent1.Add(Math.Round(data.moneyGiam / totalMoney * 100, 2));
                            dataReturn.DataPercent1.Add(Math.Round(data.moneyKhongDoi / totalMoney * 100, 2));
                            dataReturn.DataPercent1.Add(Math.Round(data.moneyTang / totalMoney * 100, 2));
                        }
                    }
                    // The JSON form of dataReturn is stored under the key, with 180 passed as the
                    // last argument of Set. This runs only on a cache miss.
                    await RedisHelper.Instance.Set(key, Newtonsoft.Json.JsonConvert.SerializeObject(dataReturn), 180);
                }
                else
                {
                    dataReturn = cached;
                }
                
            }
            catch
            { }
            return dataReturn;
        }

        /// <summary>
        /// Returns the rows from StatisticsNnVonTiLe for the given type as a list of TopIndex. If
        /// exCode matches a row, that row is moved out of the list and its fields go into
        /// SearchParams. Each remaining row gets flags and a Title6 label drawn from several
        /// lookups.
        /// </summary>
        public async Task<BaseListModel<TopIndex>> GetTopNN(string type, string exCode)
        {
            var dataReturn = new BaseListModel<TopIndex>();
            var dic = dataReturn.SearchParams;
            // These keys are preset to empty strings, so callers find them even when no rows come
            // back or an error occurs.
            dic["titleCTy"] = "";
            dic["titleTTe"] = "";
            dic["titleThay"] = "";
            dic["titleTiLe"] = "";
            dic["titleCo"] = "";
            dic["red"] = "";
            dic["stockDesc"] = "";
            try
            {
                var tradingDate = CommonService.GetValidDayStock();
                // A fixed set of ids. A row is marked Red only when its id is in this set.
                var dsCtyMuonBan = new List<string>()
                {
                    "938", "3657", "3660", "3651", "3650", "3711", "3652", "3672", "915", "3684", "2877", "3680", "3671", "3673", "3777", "3670", "3653", "3812", "93"
                };
                var sql = "StatisticsNnVonTiLe @type, @currentYear, @currentMonth, @currentDay, @lastTradingDate";
                var paramSql = new Dictionary<string, object>();
                paramSql["type"] = type;
                // The trading date is passed both split into year, month and day and as a full
                // date, to match the procedure's parameters.
                paramSql["currentYear"] = tradingDate.Year;
                paramSql["currentMonth"] = tradingDate.Month;
                paramSql["currentDay"] = tradingDate.Day;
                paramSql["lastTradingDate"] = tradingDate;
                var comHelper = new DbCommandHelper(sql, paramSql);
                using (var dbContext = new DbEntities())
                {
                    var dataRs = await comHelper.QueryAllAsync<TopIndexStore>(dbContext);
                    if (dataRs.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(exCode))
                        {
                            // Only the first row whose exCode equals the argument is used. The
                            // comparison is exact and case-sensitive.
                            var index = dataRs.FindIndex(x => x.exCode.Equals(exCode));
                            if (index >= 0)
                            {
                                var item = dataRs[index];
                                dic["nnVon"] = item.nn_von;
                                dic["tangGiam"] = item.tangGiam;
                                dic["exchange"] = item.exchange;
                                dic["phuongTien"] = item.phuong_tien;
                                dic["suatHan"] = item.suatHan;
                                dic["slCoPhieu"] = item.so_luong_co_phieu;
                                dic["outTotalShares"] = item.outTotalShares;
                                // For "88" and "77" only one of utd or dtd is set, to a fixed
                                // message. Any other code sets both keys from the row's trend
                                // flags.
                                if (exCode == "88")
                                {
                                    dic["utd"] = "Cổ phiếu đang UpTrend";
                                }
                                else if (exCode == "77")
                                {
                                    dic["dtd"] = "Cổ phiếu đang DownTrend";
                                }
                                else
                                {
                                    dic["utd"] = item.uptrendStock == true ? "UpTrend" : "";
                                    dic["dtd"] = item.downtrendStock == true ? "DownTrend" : "";
                                }
                                // The matched row is removed before the lists below are built. It
                                // therefore appears neither in DataList nor in the 2-, 3- or
                                // 4-session lookups.
                                dataRs.RemoveAt(index);
                            }
                        }
                        // These three subsets come from the rows that remain. They serve as
                        // membership lookups by id for Red1 and for the "77" labels.
                        var dsCty4Phien = dataRs.Where(x => x.isFind4Day == true).ToList();
                        var dsCty3Phien = dataRs.Where(x => x.isFind3Day == true).ToList();
                        var dsCty2Phien = dataRs.Where(x => x.isFind2Day == true).ToList();
                        foreach (var item in dataRs)
                        {
                            var data = new TopIndex()
                            {
                                Code = item.stock_code,
                                Title1 = item.name,
                                Title2 = item.nn_von,
                                Title3 = item.tangGiam,
                                Title4 = item.nn_tile,
                                Title5 = item.quyet_dinh,
                                Red = dsCtyMuonBan.FindIndex(x => x.Equals(item.id)) >= 0,
                                Red1 = dsCty2Phien.FindIndex(x => x.id.Equals(item.id)) < 0
                            };
                            // With the line above, Red1 ends up false only when a row is both in
                            // the fixed id set and in the 2-session subset; otherwise it is true.
                            if (data.Red == false)
                                data.Red1 = true;
                            string code = item.exchange;
                            // Rows on HOSE, HNX or UPCOM keep the exchange name as their label;
                            // any other exchange value falls back to the row's exCode.
                            if (!(item.exchange.Equals("HOSE") || item.exchange.Equals("HNX") || item.exchange.Equals("UPCOM")))
                            {
                                code = item.exCode;
                            }
                            // Rows labelled "77" are relabelled only when the caller passed an
                            // exCode. A row in the 4-session subset becomes "--"; otherwise, one
                            // in the 3-session subset becomes "-"; otherwise "77" remains.
                            if (code.Equals("77") && !string.IsNullOrEmpty(exCode))
                            {
                                var checkCty = dsCty4Phien.Find(x => x.id.Equals(item.id));
                                if (checkCty != null)
                                {
                                    code = "--";
                                }
                                else
                                {
                                    var checkCty1 = dsCty3Phien.Find(x => x.id.Equals(item.id));
                                    if (checkCty1 != null)
                                    {
                                        code = "-";
                                    }
                                }
                            }
                            data.Title6 = code;
                            dataReturn.DataList.Add(data);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception leaves DataList with the rows added so far and marks the result
                // with ErrCode "01".
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }

        /// <summary>
        /// Returns the financial statement lines for code over the five years before year,
        /// flattened depth-first. Each parent is followed at once by its children, up to five
        /// levels.
        /// </summary>
        public async Task<BaseListModel<Bctc>> GetBctcKqkdNam(string code, int? year)
        {
            var dataReturn = new BaseListModel<Bctc>();
            // The year headers are preset to empty strings, so an early return or an error still
            // yields all five keys.
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            dataReturn.SearchParams["y5"] = "";
            try
            {
                // An empty code, a missing year, or a year after the current one returns the empty
                // model with no query and no ErrCode.
                if(string.IsNullOrEmpty(code) || !year.HasValue || year > DateTime.Now.Year)
                {
                    return dataReturn;
                }
                // year is known to be non-null here, so each value is year minus an offset. For
                // 2024 the columns are 2019 to 2023, oldest first; year itself is not included.
                var y1 = year == null ? year : year - 5;
                var y2 = year == null ? year : year - 4;
                var y3 = year == null ? year : year - 3;
                var y4 = year == null ? year : year - 2;
                var y5 = year == null ? year : year - 1;
                // Adding "" turns each nullable year into text for the column headers.
                dataReturn.SearchParams["y1"] = y1 + "";
                dataReturn.SearchParams["y2"] = y2 + "";
                dataReturn.SearchParams["y3"] = y3 + "";
                dataReturn.SearchParams["y4"] = y4 + "";
                dataReturn.SearchParams["y5"] = y5 + "";
                using (var dbContext = new DbEntities())
                {
                    var sql = "BctcKqkdNam @code, @y1, @y2, @y3, @y4, @y5";
                    var paramSql = new Dictionary<string, object>();
                    paramSql["code"] = code;
                    paramSql["y1"] = y1;
                    paramSql["y2"] = y2;
                    paramSql["y3"] = y3;
                    paramSql["y4"] = y4;
                    paramSql["y5"] = y5;
                    var dataRs = await new DbCommandHelper(sql, paramSql).QueryAllAsync<BctcStore>(dbContext);
                    if (dataRs.Count > 0)
                    {
                        // Rows are split by cate_level, and the nested loops below rebuild the
                        // hierarchy from parent_id. A row whose parent is not at the level
                        // directly above is never reached and is left out.
                        var dataLoai1 = dataRs.Where(x => x.cate_level == 1).ToList();
                        var dataLoai2 = dataRs.Where(x => x.cate_level == 2).ToList();
                        var dataLoai3 = dataRs.Where(x => x.cate_level == 3).ToList();
                        var dataLoai4 = dataRs.Where(x => x.cate_level == 4).ToList();
                        var dataLoai5 = dataRs.Where(x => x.cate_level == 5).ToList();
                        // Every value column is divided by this factor, so 2,500,000,000 is shown
                        // as 2500.
                        var scaleMonetary = 1000000;
                        foreach (var item in dataLoai1)
                        {
                            // Top-level rows get ParentId 0. Each row's children are added right
                            // after it, so list order matches the tree's display order.
                            dataReturn.DataList.Add(new Bctc()
                            {
                                Id = item.id,
                                ParentId = 0,
                                Name = item.name,
                                Level = item.cate_level,
                                V1 = item.v1 / scaleMonetary,
                                V2 = item.v2 / scaleMonetary,
                                V3 = item.v3 / scaleMonetary,
                                V4 = item.v4 / scaleMonetary,
                                V5 = item.v5 / scaleMonetary
                            });

                            // The children of each level-1 row are the level-2 rows whose
                            // parent_id matches. Matching is repeated the same way at each deeper
                            // level.
                            foreach (var itemChild1 in dataLoai2.Where(x => x.parent_id == item.id))
                            {
                                dataReturn.DataList.Add(new Bctc()
                                {
                                    Id = itemChild1.id,
                                    ParentId = item.id,
                                    Name = itemChild1.name,
                                    Level = itemChild1.cate_level,
                                    V1 = itemChild1.v1 / scaleMonetary,
                                    V2 = itemChild1.v2 / scaleMonetary,
                                    V3 = itemChild1.v3 / scaleMonetary,
                                    V4 = itemChild1.v4 / scaleMonetary,
                                    V5 = itemChild1.v5 / scaleMonetary
                                });

                                foreach (var itemChild2 in dataLoai3.Where(x => x.parent_id == itemChild1.id))
                                {
                                    dataReturn.DataList.Add(new Bctc()
                                    {
                                        Id = itemChild2.id,
                                        ParentId = itemChild1.id,
                                        Name = itemChild2.name,
                                        Level = itemChild2.cate_level,
                                        V1 = itemChild2.v1 / scaleMonetary,
                                        V2 = itemChild2.v2 / scaleMonetary,
                                        V3 = itemChild2.v3 / scaleMonetary,
                                        V4 = itemChild2.v4 / scaleMonetary,
                                        V5 = itemChild2.v5 / scaleMonetary
                                    });

                                    foreach (var itemChild3 in dataLoai4.Where(x => x.parent_id == itemChild2.id))
                                    {
                                        dataReturn.DataList.Add(new Bctc()
                                        {
                                            Id = itemChild3.id,
                                            ParentId = itemChild2.id,
                                            Name = itemChild3.name,
                                            Level = itemChild3.cate_level,
                                            V1 = itemChild3.v1 / scaleMonetary,
                                            V2 = itemChild3.v2 / scaleMonetary,
                                            V3 = itemChild3.v3 / scaleMonetary,
                                            V4 = itemChild3.v4 / scaleMonetary,
                                            V5 = itemChild3.v5 / scaleMonetary
                                        });

                                        // Level 5 is the deepest level handled. Rows with
                                        // cate_level above 5 are ignored.
                                        foreach (var itemChild4 in dataLoai5.Where(x => x.parent_id == itemChild3.id))
                                        {
                                            dataReturn.DataList.Add(new Bctc()
                                            {
                                                Id = itemChild4.id,
                                                ParentId = itemChild3.id,
                                                Name = itemChild4.name,
                                                Level = itemChild4.cate_level,
                                                V1 = itemChild4.v1 / scaleMonetary,
                                                V2 = itemChild4.v2 / scaleMonetary,
                                                V3 = itemChild4.v3 / scaleMonetary,
                                                V4 = itemChild4.v4 / scaleMonetary,
                                                V5 = itemChild4.v5 / scaleMonetary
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
                // On error, the rows already added stay in DataList, and ErrCode "01" marks the
                // result as incomplete.
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }
    }
}
