/*
 * Builds a summary box for one stock code, trying Redis first and otherwise querying the database.
 * The query takes the latest intraday index row with a positive price for the valid trading day,
 * then joins it with that day's stock data and the active company record. A completed box is
 * cached under the code's key with an expiry argument of 120. Any exception is swallowed, and the
 * box is returned empty or partly filled.
 */
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Iframe;
using Zentenor.Services.Interfaces;
using M.Common.Helpers;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        public async Task<BoxByStock> GetBoxByStockAsync(string code)
        {
            var box = new BoxByStock();
            try
            {
                var key = string.Format(RedisKeys.BOX_BY_CODE, code);
                var cached = await RedisHelper.Instance.Get<BoxByStock>(key);
                // A cache hit returns at once and skips the database entirely.
                if (cached != null) return cached;
                using (var db = new DbEntities())
                {
                    // TruncateTime on both sides compares calendar dates only, ignoring the time
                    // of day.
                    var date = CommonService.GetValidDayStock();
                    // Grouping finds the highest time for the code, and the join back fetches the
                    // full row at that time. If several rows share that code and time, all of them
                    // pass through, and FirstOrDefaultAsync keeps one.
                    var last = (from s1 in db.stock_index_minute
                                where s1.date == DbFunctions.TruncateTime(date) && s1.index_price > 0 && s1.code == code
                                group s1 by s1.code into s
                                select new { code = s.Key, time = s.Max(y => y.time) }).Join(db.stock_index_minute, s1 => new { s1.code, s1.time }, s2 => new { s2.code, s2.time }, (s1, s2) => s2);
                    var stockDataOfDay = db.stock_data.Where(x => x.date == DbFunctions.TruncateTime(date));
                    // These are inner joins, so the code yields nothing if it has no stock_data
                    // row for the day or no active company. Prices are divided by 1000, and
                    // nnMuaRong is foreign buy value minus foreign sell value.
                    var query = await last.Join(stockDataOfDay, s2 => s2.code, s3 => s3.code, (s2, s3) => new
                    {
                        s2.time,
                        s2.code,
                        s2.date,
                        s3.basic_price,
                        s2.exchange_code,
                        index_price = s2.index_price / 1000,
                        change = s2.change / 1000,
                        s2.change_percent,
                        s2.total_vol,
                        nnMuaRong = (s3.buy_foreign_value - s3.sell_foreign_value)
                    })
                         .Join(
                         db.business_company.Where(x => x.is_active == 1),
                         p => p.code,
                         q => q.code,
                         (p, q) => new
                         {
                             p.time,
                             p.date,
                             p.code,
                             p.index_price,
                             p.change,
                             p.change_percent,
                             p.total_vol,
                             p.nnMuaRong,
                             q.name,
                             p.exchange_code,
                             p.basic_price
                         }
                         )
                         .FirstOrDefaultAsync();

                    // A missing match returns an empty box that is never cached, so the next call
                    // queries again.
                    if (query == null) return box;
                    box.Code = query.code;
                    box.ExCode = query.exchange_code;
                    box.Name = query.name;
                    box.Price = query.index_price;
                    box.Change = query.change;
                    box.PerChange = query.change_percent;
                    box.Volume = query.total_vol;
                    box.NNMua = NumberHelper.GetStockValue(query.nnMuaRong);
                    // Prices are scaled back by 1000 for the colour helper. A null basic_price or
                    // index_price throws here, and the catch below absorbs it.
                    box.Color = NumberHelper.GetStockColor(query.index_price.Value * 1000, 0, query.exchange_code, query.basic_price.Value * 1000);
                    box.Time = query.time.ToString(@"hh\:mm") + " " + query.date.Value.ToString("dd/MM");
                }
                // This point is reached only after the box is fully built.
                await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(box), 120);
            }
            catch (Exception)
            {

            }
            return box;
        }
    }
}
