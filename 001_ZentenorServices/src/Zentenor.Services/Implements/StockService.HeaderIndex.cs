/*
 * Builds the list of six market indices (three domestic, three world) shown in a header, using
 * Redis as a cache in front of the database. It reads the cached list first, and only on a miss
 * does it query the database. For each domestic index it takes the latest minute row of the
 * current valid trading day, and it joins the world indices' current values with their names. It
 * then orders everything by Type and writes the result back to Redis. Every exception is
 * swallowed, so callers get an empty or partly built list rather than an error.
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using M.Common.Helpers;
using System.Data.Entity;
using System.Linq;
using Zentenor.Models.FormModel.Stock;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Zentenor.Services.Interfaces;
using Zentenor.Models.FormModel.History;
using System;
using System.Collections.Generic;

namespace Zentenor.Services.Implements
{
    public partial class StockService: IStockService
    {
        /// <summary>
        /// Lấy danh sách index trong nước và thế giới
        /// </summary>
        public async Task<List<WatchModel>> _listIndex()
        {
            List<WatchModel> listData = new List<WatchModel>();
            try
            {
                string key = RedisKeys.HOME_HEADER_INDEX;
                // A null result means a cache miss; any cached value skips the database entirely.
                listData = await RedisHelper.Instance.Get<List<WatchModel>>(key);
                if (listData == null)
                {
                    listData = new List<WatchModel>();
                    using (var db = new DbEntities())
                    {
                        //In land
                        var date = CommonService.GetValidDayStock();
                        // These codes both filter the queries and decide the Type values assigned
                        // below.
                        var exCode = new List<string> { "VN-Index", "HNX-Index", "UPCOM-Index" };
                        var exWorldCode = new List<string> { "DJI", "N225", "HSI" };

                        // Index
                        var today = await db.stock_index_minute.Where(x => DbFunctions.TruncateTime(x.date) == date && exCode.Contains(x.code))
                                    .GroupBy(x => x.code)
                                    .Select(x => new
                                    {
                                        code = x.Key,
                                        time = x.Max(y => y.time)
                                    }).Join(db.stock_index_minute, s1 => new { s1.code, s1.time }, s2 => new { s2.code, s2.time }, (s1, s2) => new { s1.code, s2.index_price, s2.change, s2.change_percent }).ToListAsync();

                        // Each row is the one at its code's latest time that day, so two rows
                        // sharing that time would both appear. The .Value calls throw on a null
                        // column, and the catch then ends the build early.
                        foreach (var item in today)
                        {
                            WatchModel model = new WatchModel()
                            {
                                Code = item.code,
                                Name = item.code,
                                Price = Math.Round(item.index_price.Value, 2),
                                Change = Math.Round(item.change.Value, 2),
                                PerChange = Math.Round(item.change_percent.Value, 2)
                            };
                            // Type fixes the display slot: domestic indices take 0 to 2 and world
                            // indices 3 to 5.
                            if (item.code == "VN-Index")
                                model.Type = 0;
                            if (item.code == "HNX-Index")
                                model.Type = 1;
                            if (item.code == "UPCOM-Index")
                                model.Type = 2;
                            listData.Add(model);
                        }

                        // World
                        var worldData = db.stock_world_current_index.Where(x => exWorldCode.Contains(x.code))
                            .Join(db.stock_world, p => p.code, q => q.code, (p, q) => new { p.code, p.price, p.change, p.percent, q.name });

                        // The world query runs lazily here, while the context is still open, and a
                        // null price, change or percent becomes 0.
                        foreach (var item in worldData)
                        {
                            // The percent is multiplied by 100 and left unrounded, so 0.0125 gives
                            // 1.25.
                            WatchModel model = new WatchModel()
                            {
                                Code = item.code,
                                Name = item.name,
                                Price = Math.Round(item.price ?? 0, 2),
                                Change = Math.Round(item.change ?? 0, 2),
                                PerChange = (item.percent ?? 0) * 100
                            };
                            if (item.code == "DJI")
                                model.Type = 3;
                            if (item.code == "N225")
                                model.Type = 4;
                            if (item.code == "HSI")
                                model.Type = 5;
                            listData.Add(model);
                        }

                        // Sorting by Type restores the fixed order whatever order the queries
                        // returned, and a code with no data simply leaves its slot out.
                        listData = listData.OrderBy(x => x.Type).ToList();

                        // An empty list is cached as well, so a day without rows will not re-query
                        // the database while the entry lasts.
                        await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(listData), 10);
                    }
                }
            }
            catch (Exception)
            {
            }
            // The result is never null, because a failed cache read keeps the initial empty list.
            return listData;
        }
    }
}
