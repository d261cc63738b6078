using Newtonsoft.Json;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.Enums;
using Zentenor.Models.FormModel.Iframe;
using Zentenor.Models.FormModel.News;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.Constants;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        /// <summary>
        /// Returns the latest row of stock_data_match_ndtnn_date for the code. It never throws: an
        /// exception is logged, and the caller gets a model with zeros in any field not yet set.
        /// </summary>
        public async Task<CompanyStockNNMdl> GetCompanyStockNNInfo(string code)
        {
            var dataReturn = new CompanyStockNNMdl();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // The window starts yesterday, or on Sunday two days back (Friday). Dates are
                    // compared after TruncateTime, so any time of day on the start date counts.
                    var fromDate = DateTime.Now.AddDays(-1);

                    if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                    {
                        fromDate = DateTime.Now.AddDays(-2);
                    }
                    // Sorted newest first so First() picks the most recent row inside the window.
                    var listNn = await dbContext.stock_data_match_ndtnn_date.Where(x => x.code == code && DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fromDate)).OrderByDescending(x => x.date).ToListAsync();
                    if (listNn.Any())
                    {
                        var nn = listNn.First();
                        dataReturn.BuyVol = nn.buy_vol ?? 0;
                        dataReturn.BuyVal = nn.buy_val ?? 0;
                        dataReturn.SellVol = nn.sell_vol ?? 0;
                        dataReturn.SellVal = nn.sell_val ?? 0;
                        dataReturn.TotalRoom = nn.total_room ?? 0;
                        dataReturn.OverRatios = nn.owner_ratio ?? 0;
                        dataReturn.CurrentRoom = nn.current_room ?? 0;
                        dataReturn.RemainRoom = nn.remain_room ?? 0;
                        dataReturn.PerBuyVal = nn.per_buy_val ?? 0;
                        dataReturn.PerBuyVol = nn.per_buy_vol ?? 0;
                        dataReturn.PerSellVal = nn.per_sell_val ?? 0;
                        dataReturn.PerSellVol = nn.per_sell_vol ?? 0;
                    }
                    else
                    {
                        // This fallback runs when nothing falls in the window and takes the newest
                        // row of any date. A code with no rows at all gets an empty entity, so
                        // every field maps to 0.
                        var nn = dbContext.stock_data_match_ndtnn_date.Where(x => x.code == code)
                                    .OrderByDescending(x => x.date)
                                    .FirstOrDefault() ?? new stock_data_match_ndtnn_date();
                        dataReturn.BuyVol = nn.buy_vol ?? 0;
                        dataReturn.BuyVal = nn.buy_val ?? 0;
                        dataReturn.SellVol = nn.sell_vol ?? 0;
                        dataReturn.SellVal = nn.sell_val ?? 0;
                        dataReturn.TotalRoom = nn.total_room ?? 0;
                        dataReturn.OverRatios = nn.owner_ratio ?? 0;
                        dataReturn.CurrentRoom = nn.current_room ?? 0;
                        dataReturn.RemainRoom = nn.remain_room ?? 0;
                        dataReturn.PerBuyVal = nn.per_buy_val ?? 0;
                        dataReturn.PerBuyVol = nn.per_buy_vol ?? 0;
                        dataReturn.PerSellVal = nn.per_sell_val ?? 0;
                        dataReturn.PerSellVol = nn.per_sell_vol ?? 0;
                    }
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog("exception: " + exception.Message + "|" + exception.StackTrace, methodName:"GetCompanyStockNNInfo");
            }

            return dataReturn;
        }

        /// <summary>
        /// Bieu do ngay
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private async Task<ChartModel> GetChartDataByDay(string code)
        {
            return await GetDataChartByCode(code);
        }

        /// <summary>
        /// Bieu do ngay tuong ung
        /// </summary>
        /// <param name="type"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private async Task<ChartModel> GetChartDataByDate(string type, string code)
        {
            // Chart for a code over a named range, cached per code and type for 30 units of
            // RedisHelper's Set. An empty result is cached too, but a failure skips the cache and
            // returns ErrCode "01".
            var dataReturn = new ChartModel();
            try
            {
                var key = string.Format(RedisKeys.CHART_DATA_BY_DATE, code, type);
                var cached = await RedisHelper.Instance.Get<ChartModel>(key);
                if (cached == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        // With no match below, from and to both stay at now, so an unknown
                        // non-empty type returns only today's rows. An empty type skips the date
                        // filter entirely and returns the full history.
                        var fromDate = DateTime.Now;
                        var toDate = DateTime.Now;


                        if (type == "WEEK")
                        {
                            fromDate = DateTime.Now.AddDays(-7);
                            toDate = DateTime.Now;
                        }

                        if (type == "1MONTH")
                        {
                            fromDate = DateTime.Now.AddMonths(-1);
                            toDate = DateTime.Now;
                        }

                        // The ranges from 3MONTH onward set only fromDate; toDate stays at now.
                        if (type == "3MONTH")
                        {
                            fromDate = DateTime.Now.AddMonths(-3);
                        }

                        if (type == "6MONTH")
                        {
                            fromDate = DateTime.Now.AddMonths(-6);
                        }

                        if (type == "1YEAR")
                        {
                            fromDate = DateTime.Now.AddYears(-1);
                        }

                        if (type == "5YEAR")
                        {
                            fromDate = DateTime.Now.AddYears(-5);
                        }

                        // Ascending order matters: the first kept row gives firstPrice and the
                        // last gives lastPrice.
                        var lstData = dbContext.stock_data.Where(x => x.code == code).OrderBy(x => x.date).AsQueryable();

                        if (!string.IsNullOrEmpty(type))
                        {
                            lstData = lstData.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fromDate) && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(toDate));
                        }

                        var listTbStockData = (await lstData.ToListAsync());
                        if (listTbStockData.Count > 0)
                        {
                            double? minPriceList = null;
                            double? maxPriceList = null;
                            int i = 0;
                            double firstPrice = 0;
                            double lastPrice = 0;

                            foreach (var row in listTbStockData)
                            {
                                // Rows with a null or zero close price are skipped entirely. They
                                // add no price or volume point and do not affect min, max, first
                                // or last.
                                if ((row.close_price ?? 0) != 0)
                                {
                                    var element = new List<Object>();
                                    // The time of day is dropped, then the value is shifted by
                                    // 25200 s (7 h) and scaled to milliseconds. For example,
                                    // ToUnixTime = 1000000 gives (1000000 + 25200) * 1000 =
                                    // 1025200000.
                                    var date = new DateTime(row.date.Year, row.date.Month, row.date.Day);
                                    element.Add((DateTimeHelper.ToUnixTime(date) + 25200) * 1000);

                                    // Short ranges emit [t, open, high, low, close] and longer
                                    // ranges emit [t, adj_price], so consumers must read points
                                    // according to type.
                                    if (type == "WEEK" || type == "1MONTH" || type == "3MONTH")
                                    {
                                        element.Add(Math.Round(row.open_price ?? 0, 2));
                                        element.Add(Math.Round(row.highest ?? 0, 2));
                                        element.Add(Math.Round(row.lowest ?? 0, 2));
                                        element.Add(Math.Round(row.close_price ?? 0, 2));
                                    }
                                    else
                                    {
                                        element.Add(Math.Round(row.adj_price ?? 0, 2));
                                    }

                                    dataReturn.DataIndex.Add(element);


                                    var elementVol = new List<Object>()
                                    {
                                        (DateTimeHelper.ToUnixTime(date) + 25200) * 1000, row.total_volume
                                    };
                                    dataReturn.DataVolume.Add(elementVol);

                                    // Min and max always come from adj_price, even when the points
                                    // carry OHLC values.
                                    if (maxPriceList == null || row.adj_price > maxPriceList)
                                        maxPriceList = row.adj_price;

                                    if (minPriceList == null || row.adj_price < minPriceList)
                                        minPriceList = row.adj_price;

                                    // BasePrice below is -1 when the first kept close is above the
                                    // last, otherwise 1, so a tie gives 1.
                                    if (i == 0)
                                        firstPrice = row.close_price ?? 0;
                                    lastPrice = row.close_price ?? 0;

                                    i++;
                                }
                            }

                            /*** Base price - Giá đỏ giá xanh **/
                            dataReturn.BasePrice = (firstPrice > lastPrice) ? -1 : 1;
                            dataReturn.MinPrice = minPriceList ?? 0;
                            dataReturn.MaxPrice = maxPriceList ?? 0;
                        }
                    }

                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = cached;
                }


                return dataReturn;
            }
            catch (Exception e)
            {
                dataReturn.ErrCode = "01";
                dataReturn.Message = e.Message;
                return dataReturn;
            }
        }

        /// <summary>
        /// Builds the quote box from the current_index row. With no row, or on any exception, the
        /// caller gets the model as filled so far, with no error code.
        /// </summary>
        public async Task<BoxByStock> GetStockInfoBox(string code)
        {
            var dataReturn = new BoxByStock();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    //B1 : Load cac chi so mo rong
                    var item = await dbContext.current_index.FirstOrDefaultAsync(x => x.stock_code == code);
                    if (item != null)
                    {
                        dataReturn.StockCode = item.stock_code;
                        dataReturn.ExCode = item.exchange_code;
                        dataReturn.StockName = item.stock_name;
                        //Gia tri san
                        dataReturn.Ceiling = item.price_up;
                        dataReturn.Floor = item.price_down;
                        dataReturn.BasePrice = item.basic_price ?? 0;
                        dataReturn.IndexPrice = item.index_price;
                        dataReturn.CloseYestDayPrice = item.close_yest_price;
                        //BuyAvg, SellAvg
                        var listMatchPriceList = await dbContext.order_list.Where(x => x.stock_code == code && (x.status == (int)OrderStatus.Matched || x.status == (int)OrderStatus.MatchedPartial)).ToListAsync();
                        // IndexAvg is the volume-weighted match price over matched and partially
                        // matched orders. For example, 100 @ 10 and 300 @ 12 give 4600 / 400 =
                        // 11.5. The result is 0 if total volume or total value is 0.
                        if (listMatchPriceList.Any())
                        {
                            var totalMatchVol = listMatchPriceList.Sum(x => x.match_volume);
                            var totalMatchValue = listMatchPriceList.Any() ? listMatchPriceList.Sum(x => x.match_volume * x.match_price) : 0;
                            double avgMatch = totalMatchVol > 0 && totalMatchValue > 0 ? (totalMatchValue / totalMatchVol) ?? 0 : 0;
                            dataReturn.IndexAvg = avgMatch;
                        }
                        // These are total matched values at exactly the floor and ceiling prices.
                        // BuyAvg receives the ceiling total and SellAvg the floor total.
                        var totalGtByFloor = listMatchPriceList.Any() ? listMatchPriceList.Where(x => x.match_price == item.price_down).Sum(x => x.match_volume * x.match_price) : 0;
                        var totalGtByCeil = listMatchPriceList.Any() ? listMatchPriceList.Where(x => x.match_price == item.price_up).Sum(x => x.match_volume * x.match_price) : 0;
                        dataReturn.BuyAvg = totalGtByCeil == 0.0 ? 0 : totalGtByCeil;
                        dataReturn.SellAvg = totalGtByFloor == 0.0 ? 0 : totalGtByFloor;
                        dataReturn.AnnualHighest = item.heighest52T ?? 0;
                        dataReturn.AnnualLowest = item.lowest52T ?? 0;
                        //B2 : Load id tin
                        dataReturn.LastUpdate = item.last_update;
                        dataReturn.Change = item.change;
                        dataReturn.ChangePercent = item.change_percent;
                        // A ±7% band around the base price: a base of 20.00 gives 21.40 and 18.60.
                        dataReturn.HighestAvg = Math.Round(dataReturn.BasePrice * 1.07, 2);
                        dataReturn.LowestAvg = Math.Round(dataReturn.BasePrice * 0.93, 2);
                        dataReturn.TotalVolume = item.total_volume;
                        dataReturn.TotalValue = item.total_value;
                        dataReturn.NnMua = item.nn_mua_vol;
                        dataReturn.NnBan = item.nn_ban_vol;
                        dataReturn.MarketCap = item.market_cap;
                        // Takes the first 15 matched orders in the order the query returns them;
                        // no sort is applied.
                        dataReturn.ListGdEntering = listMatchPriceList.Take(15).ToList();
                    }
                }


                return dataReturn;
            }
            catch (Exception e)
            {
                return dataReturn;
            }
        }
    }
}
