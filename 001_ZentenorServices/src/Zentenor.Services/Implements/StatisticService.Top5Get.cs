/*
 * Builds three top-5 rankings of three-letter stock codes for the current valid trading day: by
 * traded volume, by traded value, and by foreign net buying. A cached Top5 is returned from Redis
 * when present. Otherwise one database query is run three times with different orderings, each
 * ranking is mapped into numbered rows, and the result is stored back under the same key. Any
 * exception yields a Top5 with ErrorCode "01" that holds whatever rows were filled before the
 * failure.
 */
using M.Common;
using M.Common.Extensions;
using M.Common.Helpers;
using Newtonsoft.Json;
using Zentenor.Models;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        public async Task<Top5> Top5Get()
        {
            var result = new Top5();
            var key = RedisKeys.HOME_TOP5;
            try
            {
                // A cache hit returns at once, so the database is not queried until the entry is
                // gone.
                var cached = await RedisHelper.Instance.Get<Top5>(key);
                if (cached != null)
                {
                    return cached;
                }
                using (var dbZentenor = new DbEntities())
                {
                    // These index codes are excluded by name, and the length check also keeps out
                    // any code that is not exactly three characters long.
                    List<string> listExCode = new List<string>() { "VN-Index", "HNX-Index", "VN30-Index", "HNX30-Index", "UPCOM-Index" };
                    var date = CommonService.GetValidDayStock();
                    var last7Day = date.AddDays(-7);
                    var validstockday = dbZentenor.stock_data.Where(x => x.date <= DbFunctions.TruncateTime(last7Day)).Max(x => x.date);
                    // The inner group finds each code's latest minute time on the date, and
                    // joining back on code and time fetches that last row. The join to stock_data
                    // keeps only codes that also have a daily row for the same date.
                    var query = (
                        from s1 in (from x in dbZentenor.stock_index_minute
                                    where x.date == DbFunctions.TruncateTime(date)
                                     && (x.index_price > 0 && !listExCode.Contains(x.code)) && x.code.Length == 3
                                    group x by x.code into x
                                    select new { code = x.Key, time = x.Max(y => y.time) })
                        join s2 in dbZentenor.stock_index_minute
                        on new { s1.code, s1.time } equals new { s2.code, s2.time }
                        join s3 in dbZentenor.stock_data.Where(x => x.date == DbFunctions.TruncateTime(date)) on s2.code equals s3.code
                        select new
                        {
                            s2.code,
                            s2.exchange_code,
                            index_price = s2.index_price / 1000,
                            change = s2.change / 1000,
                            s2.change_percent,
                            s2.total_vol,
                            s2.total_val,
                            s3.deal_volume,
                            s3.basic_price,
                            rong = s3.buy_foreign_quantity - s3.sell_foreign_quantity
                        });
                    // The query is deferred, so each ranking is a separate database round trip. A
                    // list holds fewer than five items when fewer codes match.
                    var topVolume = await query.OrderByDescending(x => x.total_vol).Take(5).ToListAsync();
                    var topValue = await query.OrderByDescending(x => x.total_val).Take(5).ToListAsync();
                    var topNet = await query.OrderByDescending(x => x.rong).Take(5).ToListAsync();
                    // RowIndex is a 1-based rank. The counter is reset before each list so every
                    // ranking starts at 1.
                    var rowCount = 0;
                    foreach (var item in topVolume)
                    {
                        var m1 = new TopIndex()
                        {
                            RowIndex = rowCount + 1,
                            Code = item.code,
                            Price = item.index_price ?? 0,
                            Change = item.change ?? 0,
                            PerChange = item.change_percent ?? 0,
                            Value = item.total_vol ?? 0
                        };
                        result.Klgd.Add(m1);

                        rowCount++;
                    }
                    rowCount = 0;
                    foreach (var item in topValue)
                    {
                        // Traded value is divided by one billion, so 25,000,000,000 shows as 25.
                        var m1 = new TopIndex()
                        {
                            RowIndex = rowCount + 1,
                            Code = item.code,
                            Price = item.index_price ?? 0,
                            Change = item.change ?? 0,
                            PerChange = item.change_percent ?? 0,
                            Value = (item.total_val ?? 0) / 1000000000
                        };
                        result.Gtgd.Add(m1);

                        rowCount++;
                    }
                    rowCount = 0;
                    foreach (var item in topNet)
                    {
                        var m1 = new TopIndex()
                        {
                            RowIndex = rowCount + 1,
                            Code = item.code,
                            Price = item.index_price ?? 0,
                            Change = item.change ?? 0,
                            PerChange = item.change_percent ?? 0,
                            Value = (item.rong ?? 0)
                        };
                        result.Rong.Add(m1);

                        rowCount++;
                    }
                }
                // The cache is written only after all three lists are built. An exception skips
                // this line, so failed results are not cached.
                await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(result), 30);
            }
            catch
            {
                // The exception is swallowed, and callers see only this code alongside any partly
                // filled lists.
                result.ErrorCode = "01";
            }
            return result;
        }
    }
}
