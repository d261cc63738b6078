/*
 * Builds the intraday chart for one stock code: a list of [timestamp, price] points, a matching
 * list of [timestamp, volume] points, the day's high and low, and a base price. It checks Redis
 * first. On a miss it queries the minute-level index rows for the current valid trading day,
 * builds the chart, and writes it back to the cache. Any exception returns whatever had been
 * filled in so far, so callers never see an error, only a possibly partial or empty chart.
 */
using M.Common.Helpers;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        public async Task<ChartModel> GetDataChartByCode(string code)
        {
            ChartModel itemData = new ChartModel();
            try
            {
                string cachekey = string.Format(RedisKeys.CHART_DATA_BY_DAY, code);
                // A null result means a cache miss. Only then does the method touch the database
                // and refresh the cache.
                var cached = await RedisHelper.Instance.Get<ChartModel>(cachekey);
                if (cached == null)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Both tables are filtered to the date part of this day, so rows stored
                        // with a time component still match.
                        var currentDate = CommonService.GetValidDayStock();
                        // Zero and null index prices are excluded, so they never become chart
                        // points or affect the high and low.
                        var query = await (from p in db.stock_index_minute
                                                   .Where(x => x.date == DbFunctions.TruncateTime(currentDate) && x.code == code && x.index_price > 0)
                                           join q in db.stock_data
                                                   .Where(x => x.date == DbFunctions.TruncateTime(currentDate) && x.code == code)
                                           on p.code equals q.code
                                           select new
                                           {
                                               p,
                                               q.basic_price
                                           }).ToListAsync();

                        // With no rows, the chart stays empty with default prices, and that empty
                        // chart is still cached below.
                        if (query.Count > 0)
                        {
                            double? maxp = null, minp = null;
                            int index = 0;
                            foreach (var item in query)
                            {
                                List<object> pArr = new List<object>();
                                // Seconds are dropped, so each point sits on a whole minute.
                                DateTime time = new DateTime(item.p.date.Value.Year, item.p.date.Value.Month, item.p.date.Value.Day, item.p.time.Hours, item.p.time.Minutes, 00);
                                // The timestamp is the Unix time plus 25,200 seconds, times 1000
                                // to give milliseconds. The volume point uses the same value, so
                                // the two series line up.
                                pArr.Add((DateTimeHelper.ToUnixTime(time) + 25200) * 1000);
                                pArr.Add(Math.Round(item.p.index_price ?? 0, 2));

                                List<object> vArr = new List<object>()
                                {
                                    (DateTimeHelper.ToUnixTime(time) + 25200) * 1000,
                                    item.p.vol_value
                                };

                                itemData.DataIndex.Add(pArr);
                                itemData.DataVolume.Add(vArr);

                                // A null running value takes the first row's value. For example,
                                // highs of 10.5 and then 11.2 leave maxp at 11.2.
                                maxp = maxp == null || item.p.highest > maxp ? item.p.highest : maxp;
                                minp = minp == null || item.p.lowest < minp ? item.p.lowest : minp;

                                // BasePrice is the change of the last row in the order the query
                                // returned them.
                                if (index == query.Count - 1)
                                {
                                    itemData.BasePrice = item.p.change ?? 0;
                                }
                                index++;
                            }
                            itemData.MaxPrice = maxp ?? 0;
                            itemData.MinPrice = minp ?? 0;
                        }
                    }
                    // The result is stored under the per-code key with 30 as the expiry argument,
                    // whether or not any rows were found.
                    await RedisHelper.Instance.Set(cachekey, JsonConvert.SerializeObject(itemData), 30);
                    cached = itemData;
                }
                else
                {
                    itemData = cached;
                }
                return itemData;
            }
            catch (Exception)
            {
                // The error is swallowed, and the method returns the chart as built up to the
                // failing step.
                return itemData;
            }
        }
    }
}
