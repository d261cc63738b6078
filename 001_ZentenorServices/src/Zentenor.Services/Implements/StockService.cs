/*
 * Read-only market data for the stock service: an exchange's current indexes, heat-map tree data,
 * ranked top-stock lists, a world index price/volume chart series, and the grouped world index
 * board. Every method except GetWorldIndex reads through Redis first. It builds a key from its
 * arguments and returns the cached object on a hit. On a miss it opens a DbEntities context, runs
 * a stored procedure or a LINQ query, maps rows through NumberHelper, and writes the result back
 * to Redis with a time-to-live. Failures are caught inside each method and come back on the
 * returned model, mostly as ErrCode "01", instead of being thrown.
 */
using M.Common.Helpers;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    /// <summary>
    /// Danh mục
    /// </summary>
    public partial class StockService : IStockService
    {
        /// <summary>
        /// Reads the current index rows for one exchange code, using Redis and falling back to the
        /// GetExchangeIndex procedure. The cache entry lives for Constants.TimeToCacheStock.
        /// </summary>
        public async Task<ListCurrentIndex> GetExchangeIndex(string code)
        {
            ListCurrentIndex dataReturn = new ListCurrentIndex();
            try
            {
                // The code is appended with no separator, so code "HOSE" gives the key
                // "EXCHANGE_DATAHOSE". The trading day is not part of the key, so a cached list is
                // served until it expires whatever day it is.
                var key = string.Format("EXCHANGE_DATA{0}", code);
                //Thử lấy lên từ Redis
                var cacheData = await RedisHelper.Instance.Get<ListCurrentIndex>(key);
                // A null result counts as a miss: the list is rebuilt from the database and stored
                // again.
                if (cacheData == null)
                {
                    // The trading day from CommonService.GetValidDayStock is what the procedure
                    // receives as @date.
                    var validDay = CommonService.GetValidDayStock();
                    using (var dbContext = new DbEntities())
                    {
                        // The dictionary keys below must match the @date and @code placeholders in
                        // this command text.
                        string sqlCommand = $"GetExchangeIndex @date,@code";
                        var dicParams = new Dictionary<string, object>
                        {
                            ["date"] = validDay,
                            ["code"] = code
                        };
                        // Each returned row is copied into a fresh CurrentIndex so every numeric
                        // field passes through NumberHelper's formatting.
                        var listStockData = await new DbCommandHelper(sqlCommand, dicParams).QueryAllAsync<CurrentIndex, DbEntities>(dbContext);
                        foreach (var item in listStockData)
                        {
                            // Name is always left empty here. GetValueOrDefault turns a null
                            // helper result into 0, so the caller never sees a null number.
                            dataReturn.ListIndex.Add(new CurrentIndex
                            {
                                Code = item.Code,
                                Name = "",
                                Price = NumberHelper.GetStockPrice(item.Price).GetValueOrDefault(),
                                Change = NumberHelper.GetStockPrice(item.Change).GetValueOrDefault(),
                                PerChange = NumberHelper.GetStockPercent(item.PerChange).GetValueOrDefault(),
                                Klgd = NumberHelper.GetStockVolume(item.Klgd).GetValueOrDefault(),
                                Lowest = NumberHelper.GetStockPrice(item.Lowest).GetValueOrDefault(),
                                Highest = NumberHelper.GetStockPrice(item.Highest).GetValueOrDefault(),
                                Lowest52T = NumberHelper.GetStockPrice(item.Lowest52T).GetValueOrDefault(),
                                Highest52T = NumberHelper.GetStockPrice(item.Highest52T).GetValueOrDefault(),
                                LastUpdate = NumberHelper.GetValidTime(item.LastUpdate)
                            });
                        }
                    }
                    //lưu cache lại
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), Constants.TimeToCacheStock);
                }
                else
                {
                    // A cached list is returned as stored, with no further formatting, because it
                    // was already formatted when it was written.
                    dataReturn = cacheData;
                }

            }
            catch
            {
                // Any failure, whether in Redis, the procedure or mapping, marks ErrCode "01".
                // ListIndex keeps whatever rows were added before the failure.
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }

        /// <summary>
        /// get dữ liệu cho bản đồ nhiệt
        /// </summary>
        public async Task<TreeMapModel> GetDataMap(string exCode, int type, int? idNganh)
        {
            // The tree has three levels: this "root" node, one child per stock, and under each
            // stock one leaf carrying the same code and value.
            TreeMapModel dataReturn = new TreeMapModel { name = "root" };
            try
            {
                // The key combines exchange, type and sector id. string.Format writes a null
                // idNganh as an empty string, so a null id and 0 give different keys even though
                // both query sector 0.
                var key = string.Format(RedisKeys.CHART_DATA_MAP, exCode, type, idNganh);
                //Thử lấy lên từ Redis
                var cacheData = await RedisHelper.Instance.Get<TreeMapModel>(key);
                if (cacheData == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var validDay = CommonService.GetValidDayStock();
                        // The order column starts as "vol". Type 1 switches it to "val" and type 2
                        // to "marketcap". Type 0 and any other type keep "vol".
                        string sqlCommand = $"GetMapData @date, @exCode, @gicId, @orderBy";
                        var dicParams = new Dictionary<string, object>
                        {
                            ["date"] = validDay,
                            ["exCode"] = exCode,
                            ["gicId"] = idNganh ?? 0,
                            ["orderBy"] = "vol"
                        };
                        if (type == 1) dicParams["orderBy"] = "val";
                        if (type == 2) dicParams["orderBy"] = "marketcap";
                        // Rows come back in the order the procedure sorts them. Children are
                        // appended in that order.
                        var treeReturn = await new DbCommandHelper(sqlCommand, dicParams).QueryAllAsync<SPDataMapModel>(dbContext);
                        foreach (var item in treeReturn)
                        {
                            // newValue sizes the node in the map: volume for type 0, value for
                            // type 1, market cap for type 2. Any other type leaves every node at
                            // 0.
                            double newValue = 0;
                            if (type == 0) newValue = item.total_vol;
                            if (type == 1) newValue = item.total_val;
                            if (type == 2) newValue = item.marketCap;
                            // The stock node holds the display fields. Its single leaf child
                            // repeats the code and value.
                            TreeMapModel node = new TreeMapModel
                            {
                                value = newValue,
                                CompanyName = item.name,
                                name = item.code,
                                Price = NumberHelper.GetStockPrice(item.index_price).GetValueOrDefault(),
                                Change = NumberHelper.GetStockPrice(item.change).GetValueOrDefault(),
                                Perchange = NumberHelper.GetStockPercent(item.change_percent).GetValueOrDefault(),
                                TotalVolume = item.total_vol,
                                TotalValue = NumberHelper.GetStockValue(item.total_val).GetValueOrDefault(),
                                NnMua = item.buy_foreign_quantity,
                                NnBan = item.sell_foreign_quantity,
                                children = new List<TreeMapModel>
                                {
                                new TreeMapModel
                                {
                                name = item.code,
                                value = newValue
                                }
                                },
                                Price7Day = NumberHelper.GetStockPrice(item.price7Day).GetValueOrDefault(),
                                Change7Day = NumberHelper.GetStockPrice(item.change7Day).GetValueOrDefault(),
                                Perchange7Day = NumberHelper.GetStockPrice(item.perChange7Day * 100).GetValueOrDefault(),
                            };
                            // Current price and reference price are both scaled by 1000 before the
                            // colour is chosen, while change_percent is passed unscaled.
                            node.Color = NumberHelper.GetStockColor(item.index_price * 1000, item.change_percent, item.exchange_code, item.basicPrice * 1000);
                            dataReturn.children.Add(node);
                        }
                    }
                    //lưu cache lại
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = cacheData;
                }

            }
            catch (Exception)
            {
            }
            // On an exception the catch above leaves no error code. The caller receives the tree
            // built so far, which may be just the empty root.
            return dataReturn;
        }

        /// <summary>
        /// Xếp hạng cổ phiếu theo tăng, giảm, KLGD, giá trị GD, NN mua, NN bán
        /// </summary>
        public async Task<BaseListModel<TopIndex>> GetTopIndex(string code, string type, int xPhien)
        {
            // Builds a ranked list of stocks for one exchange, by gain, loss, volume, value, or
            // foreign net buying or selling, optionally over the last xPhien sessions.
            BaseListModel<TopIndex> dataReturn = new BaseListModel<TopIndex>();
            try
            {
                // The ranking type and session count are joined as text before formatting. Type
                // "3" with xPhien 7 becomes "37".
                var key = string.Format(RedisKeys.HOME_DATA_TOP, code, type+xPhien);
                //Thử lấy lên từ Redis
                var cacheData = await RedisHelper.Instance.Get<BaseListModel<TopIndex>>(key);
                if (cacheData == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        //type = tang, giam, klgd, gtgd
                        var orderBy = "tang";
                        // Type "1", and any value not listed below, ranks by "tang". Types "2" to
                        // "6" map to the other five orderings.
                        if (type == "2") orderBy = "giam";
                        if (type == "3") orderBy = "klgd";
                        if (type == "4") orderBy = "gtgd";
                        if (type == "5") orderBy = "nnMua";
                        if (type == "6") orderBy = "nnBan";
                        var validDay = CommonService.GetValidDayStock();

                        //lấy 10 ngày gần nhất
                        var listDateLast10 = dbContext.stock_data.Where(x => x.code == "VN-Index").OrderByDescending(x => x.date).Select(x => x.date).Take(10).ToList();
                        //ngay tru 7 phien: lay ng thu 7
                        var date7Phien = listDateLast10.Take(7).OrderBy(x => x.Date).FirstOrDefault();
                        // listDateLast10 holds up to ten VN-Index dates, newest first. Taking the
                        // first n and then the oldest of those gives the n-th most recent session.
                        // For xPhien 5 that is the fifth latest date, and date7Phien above is the
                        // seventh. xPhien 0 is treated as 1, which gives the latest date. Values
                        // above 10 stop at the tenth. With no VN-Index rows both dates are
                        // DateTime's default.
                        var dateXPhien = listDateLast10.Take(xPhien == 0 ? 1 : xPhien).OrderBy(x => x.Date).FirstOrDefault();

                        // @type receives the session count xPhien, not the type string. The
                        // ranking itself travels in @orderBy.
                        string sqlCommand = $"GetTop10 @type, @date, @preDate, @dateXPhien, @date7Phien, @exCode, @orderBy";
                        var dicParams = new Dictionary<string, object>
                        {
                            ["type"] = xPhien,
                            ["date"] = validDay,
                            ["preDate"] = DateTimeHelper.GetValidDateXDay(validDay.AddDays(-1)),
                            ["dateXPhien"] = dateXPhien,
                            ["date7Phien"] = date7Phien,
                            ["exCode"] = code,
                            ["orderBy"] = orderBy
                        };
                        // QueryAll runs synchronously here, unlike the awaited queries in the
                        // other methods.
                        var listData = new DbCommandHelper(sqlCommand, dicParams).QueryAll<Top10>(dbContext);
                        // i yields a 1-based RowIndex in the order the procedure returned the
                        // rows.
                        int i = 0;
                        foreach (var item in listData)
                        {
                            TopIndex topIndex = new TopIndex()
                            {
                                RowIndex = i + 1,
                                Code = item.code,
                                Price = NumberHelper.GetStockPrice(item.index_price).GetValueOrDefault(),
                                Change = NumberHelper.GetStockPrice(item.change).GetValueOrDefault(),
                                PerChange = NumberHelper.GetStockPercent(item.change_percent).GetValueOrDefault(),
                                TotalVolume = item.total_vol,
                                TotalValue = NumberHelper.GetStockValue(item.total_val).GetValueOrDefault(),

                                TooltipCode = item.tooltipCode,
                                TooltipName = item.tooltipName,
                                TooltipPrice = item.tooltipPrice,
                                TooltipValue = item.tooltipValue,
                                TooltipVolume = item.tooltipVolume,
                                TooltipNNMuaVol = item.tooltipNNMuaVol,
                                TooltipNNBanVol = item.tooltipNNBanVol,
                                TooltipChange = NumberHelper.GetStockPrice(item.tooltipChange).GetValueOrDefault(),
                                TooltipPerChange = NumberHelper.GetStockPrice(item.tooltipPerChange).GetValueOrDefault(),
                                Tooltip7DayPrice = NumberHelper.GetStockPrice(item.tooltip7DayPrice).GetValueOrDefault(),

                                s7DayChange = NumberHelper.GetStockPrice(item.s7DayChange).GetValueOrDefault(),
                                s7DayPerChange = NumberHelper.GetStockPrice(item.s7DayPerChange).GetValueOrDefault()
                            };
                            // Value is the figure the list is ranked by. Type "4" uses the
                            // formatted total value. Type "5" uses net foreign buying, so 1200
                            // bought and 500 sold gives 700. Type "6" reverses it, giving -700.
                            // Every other type uses total volume.
                            if (type == "4")
                            {
                                topIndex.Value = topIndex.TotalValue;
                            }
                            else if (type == "5")
                            {
                                topIndex.Value = item.nnMuaVol - item.nnBanVol;
                            }
                            else if (type == "6")
                            {
                                topIndex.Value = item.nnBanVol - item.nnMuaVol;
                            }
                            else
                            {
                                topIndex.Value = item.total_vol;
                            }
                            // A null basic_price becomes 0 before scaling. Price and reference
                            // price are multiplied by 1000 as in GetDataMap.
                            topIndex.Color = NumberHelper.GetStockColor(item.index_price * 1000, item.change_percent, item.exchange_code, item.basic_price.GetValueOrDefault() * 1000);

                            dataReturn.DataList.Add(topIndex);
                            i++;
                        }
                    }

                    //lưu cache lại
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = cacheData;
                }

            }
            catch
            {
                // Failures return ErrCode "01" with any rows already ranked.
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }

        /// <summary>
        /// Dữ liệu biểu đồ trang chủ cho chứng khoán thế giới
        /// </summary>
        public async Task<ChartModel> GetChartWorldData(string type, string code)
        {
            // Builds daily price and volume series for one world index over a named period,
            // together with min/max and a base change value.
            var dataReturn = new ChartModel();
            try
            {
                // The key is the code followed by the period, for example "DJI" and "WEEK" give
                // "DJIWEEK".
                var key = string.Format(RedisKeys.HOME_WORLD_CHART_DATA, code + type);
                //Thử lấy lên từ Redis
                var cacheData = await RedisHelper.Instance.Get<ChartModel>(key);
                if (cacheData == null)
                {
                    using (DbEntities dbContext = new DbEntities())
                    {
                        // Both bounds start at the current local time. A type not matched below
                        // leaves the range at today only.
                        var now = DateTime.Now;
                        var fromDate = now;
                        var toDate = now;
                        if (type == "WEEK")
                        {
                            fromDate = now.AddDays(-7);
                            toDate = now;
                        }
                        if (type == "1MONTH")
                        {
                            fromDate = now.AddMonths(-1);
                            toDate = now;
                        }
                        if (type == "3MONTH")
                        {
                            // For this and the longer periods only the start moves. toDate stays
                            // at now from its initial value.
                            fromDate = now.AddMonths(-3);
                        }
                        if (type == "6MONTH")
                        {
                            fromDate = now.AddMonths(-6);
                        }
                        if (type == "1YEAR")
                        {
                            fromDate = now.AddYears(-1);
                        }
                        if (type == "5YEAR")
                        {
                            fromDate = now.AddYears(-5);
                        }

                        var queryStockIndex = dbContext.stock_world_data_date.Where(x => x.code == code).AsQueryable();
                        // An empty or null type skips the date filter, so the whole history for
                        // the code is returned.
                        if (!string.IsNullOrEmpty(type))
                        {
                            // TruncateTime compares date parts only, so rows dated today count as
                            // inside the range whatever their time of day.
                            queryStockIndex = queryStockIndex.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fromDate) && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(toDate));
                        }
                        var stockIndex = await queryStockIndex.OrderBy(x => x.date).ToListAsync();

                        // With no rows the empty model is still cached below.
                        if (stockIndex.Count > 0)
                        {
                            double? minPrice = null;
                            double? maxPrice = null;

                            int index = 0;
                            //loop qua các ngày có price khác 0
                            foreach (stock_world_data_date row in stockIndex)
                            {
                                // Rows whose price is null or 0 are skipped entirely. They add no
                                // points and do not affect min, max or the base price.
                                if (row.price.GetValueOrDefault() != 0)
                                {
                                    List<object> pricePoint = new List<object>();
                                    // Each point's x value is the Unix time of the row's date at
                                    // midnight, plus 25200 seconds, multiplied by 1000 to give
                                    // milliseconds. The volume point uses the same timestamp so
                                    // the two series line up.
                                    pricePoint.Add((DateTimeHelper.ToUnixTime(new DateTime(row.date.Year, row.date.Month, row.date.Day)) + 25200L) * 1000);
                                    pricePoint.Add(row.price);

                                    List<object> volumePoint = new List<object>();
                                    volumePoint.Add((DateTimeHelper.ToUnixTime(new DateTime(row.date.Year, row.date.Month, row.date.Day)) + 25200L) * 1000);
                                    volumePoint.Add(row.volume);

                                    dataReturn.DataIndex.Add(pricePoint);
                                    dataReturn.DataVolume.Add(volumePoint);
                                    // The running maximum takes row.highest when none is set yet
                                    // or when row.highest is larger. A null highest is skipped
                                    // once a maximum exists, so highs 10, null, 12 give 10, 10,
                                    // 12. The minimum works the same way on lowest.
                                    maxPrice = maxPrice.HasValue && !(row.highest > maxPrice) ? maxPrice : row.highest;
                                    minPrice = minPrice.HasValue && !(row.lowest < minPrice) ? minPrice : row.lowest;

                                    //Đây là price cơ sở => để tạo fluctuationsScale
                                    if (index == 0)
                                    {
                                        // The first kept row's change seeds BasePrice. The
                                        // current-index lookup below replaces it when a current
                                        // row exists.
                                        dataReturn.BasePrice = row.change.GetValueOrDefault();
                                    }
                                    index++;
                                }
                            }
                            //Lấy current cơ sở từ current index
                            var currentItem = dbContext.stock_world_current_index.FirstOrDefault(x => x.code == code);
                            if (currentItem != null)
                            {
                                dataReturn.BasePrice = currentItem.change.GetValueOrDefault();
                            }
                            // If no kept row had a high or low value, both bounds become 0.
                            dataReturn.MinPrice = minPrice.GetValueOrDefault();
                            dataReturn.MaxPrice = maxPrice.GetValueOrDefault();
                        }
                    }
                    //lưu cache lại
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = cacheData;
                }
                // Cache hits and freshly built models both return from here.
                return dataReturn;
            }
            catch (Exception ex)
            {
                // On failure ErrCode "01" is set and the exception text is copied into Message.
                dataReturn.ErrCode = "01";
                dataReturn.Message = ex.Message;
                return dataReturn;
            }
        }

        /// <summary>
        /// Màn hình Home lấy tỉ giá thế giới của 10 mã: Châu Mỹ(Dow Jones; SP500; NASDAQ; BOVESPA), châu Âu(DAX; FTSE; CAC), châu Á (TA35; TASI; Nikkei 225)
        /// </summary>
        public async Task<IndexWorldModel> GetWorldIndex()
        {
            // Unlike the other methods there is no Redis step: the ten index rows are read from
            // the database on every call.
            var dataReturn = new IndexWorldModel();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // The three lists define both which codes are queried and which group each one
                    // lands in. Each code appears in exactly one list.
                    var allCode = new List<string>();
                    var listCodeChauMy = new List<string>() { "DJI", "SPX", "IXIC", "BVSP" };
                    var listCodeChauAu = new List<string>() { "GDAXI", "FTSE", "FCHI" };
                    var listCodeChauA = new List<string>() { "TA35", "TASI", "N225" };
                    allCode.AddRange(listCodeChauMy);
                    allCode.AddRange(listCodeChauAu);
                    allCode.AddRange(listCodeChauA);
                    // Current-index rows for the ten codes are loaded first. The join to
                    // stock_world that adds the display name then runs in memory. A code with no
                    // stock_world match is dropped. A code matched twice appears twice.
                    var worldIndexes = (from p in await dbContext.stock_world_current_index.Where(x => allCode.Contains(x.code)).ToListAsync()
                               join q in dbContext.stock_world on p.code equals q.code
                               select new { p, q.name }).ToList();
                    foreach (var item in worldIndexes)
                    {
                        // Price, day high/low and 52-week high/low are divided by 1000 before
                        // formatting, so 34500 becomes 34.5. Change is not divided. percent is a
                        // fraction multiplied by 100, so 0.0125 shows as 1.25. A missing
                        // last_update becomes an empty string; otherwise it is shown as "HH:mm
                        // dd/MM/yyyy".
                        var newItem = new CurrentIndex
                        {
                            Name = item.name,
                            Code = item.p.code,
                            Price = NumberHelper.GetStockPrice(item.p.price / 1000).GetValueOrDefault(),
                            Highest = NumberHelper.GetStockPrice(item.p.day_high / 1000).GetValueOrDefault(),
                            Lowest = NumberHelper.GetStockPrice(item.p.day_low / 1000).GetValueOrDefault(),
                            Change = NumberHelper.GetStockPrice(item.p.change).GetValueOrDefault(),
                            PerChange = NumberHelper.GetStockPercent((item.p.percent.GetValueOrDefault() * 100)).GetValueOrDefault(),
                            Klgd = NumberHelper.GetStockVolume(item.p.volume).GetValueOrDefault(),
                            Highest52T = NumberHelper.GetStockPrice(item.p.high_52_week / 1000).GetValueOrDefault(),
                            Lowest52T = NumberHelper.GetStockPrice(item.p.low_52_week / 1000).GetValueOrDefault(),
                            LastUpdate = item.p.last_update == null ? "" : item.p.last_update.Value.ToString("HH:mm dd/MM/yyyy")
                        };
                        // Membership in the fixed lists decides the region, so each item is added
                        // to a single group.
                        if (listCodeChauMy.Contains(item.p.code))
                        {
                            dataReturn.ChauMy.Add(newItem);
                        }
                        if (listCodeChauAu.Contains(item.p.code))
                        {
                            dataReturn.ChauAu.Add(newItem);
                        }
                        if (listCodeChauA.Contains(item.p.code))
                        {
                            dataReturn.ChauA.Add(newItem);
                        }
                    }
                    // Each region is re-sorted by formatted price, highest first. The order of the
                    // code lists above is not kept.
                    dataReturn.ChauMy = dataReturn.ChauMy.OrderByDescending(x => x.Price).ToList();
                    dataReturn.ChauAu = dataReturn.ChauAu.OrderByDescending(x => x.Price).ToList();
                    dataReturn.ChauA = dataReturn.ChauA.OrderByDescending(x => x.Price).ToList();
                }
                return dataReturn;
            }
            catch (Exception)
            {
                // Failures set ErrCode "01" and the shared exception message instead of the
                // exception text.
                dataReturn.ErrCode = "01";
                dataReturn.Message = Messages.EXCEPTION_MESSAGE;
                return dataReturn;
            }
        }
    }
}
