/*
 * Builds a stock watch list made of configured default codes plus codes the caller passes in, for
 * the day that `CommonService.GetValidDayStock` returns. Each code takes its latest intraday
 * minute row joined with that day's basic price. Codes with no minute data fall back to their
 * daily close from `stock_data`. Every entry is tagged as default or user-added and colored
 * through `NumberHelper.GetStockColor`.
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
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
        public async Task<List<WatchModel>> GetListCode(string codeList)
        {
            List<WatchModel> listWatch = new List<WatchModel>();
            try
            {
                // A null `codeList` yields an empty array, so only the default codes are watched.
                string[] arCode = codeList?.Split(',') ?? new string[0];
                if (arCode.Length > 25)
                {
                    // When more than 25 codes are given, only the first 30 are kept.
                    arCode = arCode.Take(30).ToArray();
                }

                using (var db = new DbEntities())
                {
                    var validDay = CommonService.GetValidDayStock();
                    sys_config_common confList = await db.sys_config_common.SingleOrDefaultAsync(x => x.code == "DEFAULT_WATCH_LIST");
                    // The config row stores default codes as one comma-separated string, for
                    // example "A,B,C".
                    var defaultCodes = confList.data.Split(',').ToList();
                    var codeStock = defaultCodes;
                    if (!String.IsNullOrEmpty(codeList))
                    {
                        // `Union` merges user codes after the defaults and drops repeats.
                        codeStock = codeStock.Union(arCode).Distinct().ToList();
                    }
                    // Finds, per code, the latest minute timestamp on the valid day; the query
                    // stays deferred so the join below runs in one database round trip.
                    var maxTime = db.stock_index_minute.Where(x => x.date == DbFunctions.TruncateTime(validDay) && codeStock.Contains(x.code)).GroupBy(x => x.code).Select(x => new { code = x.Key, time = x.Max(y => y.time) });
                    // Joining back on code and time recovers that latest minute row; the second
                    // join drops codes that lack a `stock_data` row for the day.
                    var lstData = await maxTime.Join(db.stock_index_minute, s1 => new { s1.code, s1.time }, s2 => new { s2.code, s2.time }, (s1, s2) => s2)
                        .Join(db.stock_data.Where(x => x.date == DbFunctions.TruncateTime(validDay)).Select(x => new { x.code, x.basic_price }), s2 => s2.code, s3 => s3.code, (s2, s3) => new
                        {
                            s2.code,
                            s2.index_price,
                            s2.exchange_code,
                            s2.change,
                            s2.change_percent,
                            s3.basic_price
                        }).ToListAsync();

                    foreach (var item in lstData)
                    {
                        WatchModel model = new WatchModel
                        {
                            Code = item.code,
                            Price = Math.Round(item.index_price.Value / 1000, 2),
                            Change = Math.Round(item.change.Value / 1000, 2),
                            PerChange = Math.Round(item.change_percent.Value, 2)
                        };

                        // Type 1 marks a default code, Type 2 a code added only by the caller.
                        if (defaultCodes.Contains(item.code))
                        {
                            model.Type = 1;
                        }
                        else if (codeStock.Contains(item.code))
                        {
                            model.Type = 2;
                        }
                        // The basic price is multiplied by 1000 so that it is on the same scale as
                        // the raw `index_price` passed beside it.
                        model.Color = NumberHelper.GetStockColor(item.index_price.Value, item.change_percent.Value, item.exchange_code, item.basic_price.Value * 1000);
                        listWatch.Add(model);
                    }

                    var exData = lstData.Select(x => x.code);
                    // Codes that had no minute row on the valid day are retried from daily data
                    // below.
                    var exceptCode = codeStock.Except(exData).ToList();


                    // Joins `stock_code` to get the exchange code, which the daily table lacks and
                    // the color helper needs.
                    var noData = db.stock_data.Where(x => exceptCode.Contains(x.code) && x.date == DbFunctions.TruncateTime(validDay)).Join(db.stock_code, p => p.code, q => q.code, (p, q) => new
                    {
                        p.code,
                        p.close_price,
                        p.change,
                        p.per_change,
                        p.basic_price,
                        exCode = q.vs_exchange_code
                    }).ToList();
                    foreach (var item in noData)
                    {
                        WatchModel model = new WatchModel
                        {
                            Code = item.code,
                            Price = Math.Round(item.close_price.GetValueOrDefault(), 2),
                            Change = Math.Round(item.change.GetValueOrDefault(), 2),
                            PerChange = Math.Round(item.per_change.GetValueOrDefault(), 2),
                            Type = 1,
                        };
                        // The Type 1 set in the initializer is replaced here, just as in the loop
                        // above.
                        if (defaultCodes.Contains(item.code))
                        {
                            model.Type = 1;
                        }
                        else if (codeStock.Contains(item.code))
                        {
                            model.Type = 2;
                        }
                        // Close and basic prices are multiplied by 1000 to match the scale the
                        // color helper gets for minute data.
                        model.Color = NumberHelper.GetStockColor(item.close_price.GetValueOrDefault() * 1000, item.per_change.GetValueOrDefault(), item.exCode, item.basic_price.GetValueOrDefault() * 1000);
                        listWatch.Add(model);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so callers see the original stack trace.
                throw;
            }
            return listWatch;
        }
    }
}
