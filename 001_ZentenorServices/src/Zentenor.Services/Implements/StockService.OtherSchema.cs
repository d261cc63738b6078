/*
 * Builds market snapshots for a stock service: index quotes with intraday and 52T ranges, a watch
 * list of individual stocks, sector block groups, and exchange-level totals. The index, block and
 * exchange methods first check Redis under a fixed or code-based key. On a miss they read from the
 * database through a stored procedure or LINQ queries, merge in rows from the current_index,
 * current_index_exchange or block tables, and cache the JSON result with cachingTime 30.
 * GetListWatchStock skips the cache and queries per request. Exceptions in the cached methods are
 * caught and returned as an error code and message instead of being thrown.
 */
using M.Common.Helpers;
using Zentenor.Models.Constant;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Notification;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Zentenor.Models.Constant.Notification;
using Zentenor.Models.Entities.PackageEntity;
using Zentenor.Models.FormModel.Upgrade;
using System.Data.Entity;
using TqUtils;
using TqUtils.Extensions;
using Zentenor.Models.FormModel.Package;
using System.Transactions;
using Zentenor.Models.Constant.Upgrade;
using System.Net.Http;
using Newtonsoft.Json;
using M.Common;
using Zentenor.Models.ViewModel.ChartAssetsViewModel;
using System.Data.Entity.Infrastructure;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        /// <summary>
        /// Returns current quotes for one index code, or for the five default index codes when code
        /// is null or empty. The result is read from Redis when present; otherwise it is assembled
        /// from the database and then cached.
        /// </summary>
        public async Task<ListCurrentIndex> GetCurrentIndex(string code)
        {
            ListCurrentIndex finalResult = new ListCurrentIndex();
            try
            {
                // The code is appended to the key so each code has its own cache entry. With code
                // "VN30-Index" the key is "HOME_EXCHANGE_INDEXVN30-Index". An empty code gives
                // just "HOME_EXCHANGE_INDEX", which holds the default five-index list.
                string key = string.Format("HOME_EXCHANGE_INDEX" + code);
                dynamic cache_result = await RedisHelper.Instance.Get<ListCurrentIndex>(key);
                // A cache hit skips the database completely, so for up to the cache lifetime
                // callers see the stored snapshot, including its LastUpdate text.
                if (cache_result == null)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // The same trading day from CommonService is passed to the stored
                        // procedure and used to filter stock_index_minute, so both sources
                        // describe the same session.
                        var date = CommonService.GetValidDayStock();
                        var result = await db.current_index.ToListAsync();
                        List<string> exCode = new List<string>() {
                        "VN-Index",
                        "HNX-Index",
                        "UPCOM-Index",
                        "VN30-Index",
                        "HNX30-Index"
                    };
                        // A non-empty code replaces the default list, so the procedure and the
                        // minute query are restricted to that single code.
                        if (!string.IsNullOrEmpty(code))
                        {
                            exCode = new List<string>
                        {
                            code
                        };
                        }
                        // The procedure receives the codes as one comma-joined string. Each
                        // returned row is group-joined with current_index on code = stock_code.
                        // Foreign buy and sell volumes come from current_index unless there is no
                        // match or the stored volume is 0; in that case the procedure's
                        // buy/sell_foreign_quantity is used. For example, nn_mua_vol 0 with
                        // buy_foreign_quantity 1200 gives nnMua 1200. Without a match, lastUpdate
                        // falls back to DateTime.Now and marketcap to 0.
                        var dataList = new DbCommandHelper(@"GetCurrentStockIndexWith52T @date, @listCode", new Dictionary<string, object>
                        {
                            {
                                "date",
                                date
                            },
                            {
                                "listCode",
                                string.Join(",", exCode)
                            }
                        }).QueryAll<CurrentStockIndex>(db).GroupJoin(result,
                            p => p.code,
                            q => q.stock_code,
                            (p, q) => new
                            {
                                p,
                                nnMua = (q.FirstOrDefault() == null || q.FirstOrDefault().nn_mua_vol == 0) ? p.buy_foreign_quantity : q.FirstOrDefault().nn_mua_vol,
                                nnBan = (q.FirstOrDefault() == null || q.FirstOrDefault().nn_ban_vol == 0) ? p.sell_foreign_quantity : q.FirstOrDefault().nn_ban_vol,
                                lastUpdate = q.FirstOrDefault() != null ? q.FirstOrDefault().last_update : DateTime.Now,
                                marketcap = q.FirstOrDefault() != null ? q.FirstOrDefault().market_cap : 0
                            });

                        #region Get value in day
                        // Finds the intraday high and low of index_price per code from the minute
                        // table for the chosen date and codes.
                        var inDayInfo = from a in db.stock_index_minute
                                        where a.date == date && exCode.Contains(a.code)
                                        group a by a.code into g
                                        select new
                                        {
                                            code = g.Key,
                                            highestInDay = g.Max(x => x.index_price),
                                            lowestInDay = g.Min(x => x.index_price)
                                        };

                        // This is an inner join, so a code the procedure returns but that has no
                        // minute rows for the date does not appear in the output.
                        var resultInDay = from s1 in dataList
                                          join s2 in inDayInfo
                                              on s1.p.code equals s2.code
                                          select new
                                          {
                                              s1.p.exchange_code,
                                              s1.p.code,
                                              s1.p.basic_price,
                                              s1.p.index_price,
                                              s1.p.change,
                                              s1.p.change_percent,
                                              s1.p.total_volume,
                                              s1.p.total_value,
                                              s1.nnMua,
                                              s1.nnBan,
                                              s1.lastUpdate,
                                              s2.highestInDay,
                                              s2.lowestInDay,
                                              s1.marketcap,
                                              s1.p.heighest52T,
                                              s1.p.lowest52T
                                          };
                        #endregion
                        // Both the procedure query and the joins are deferred, so they run here
                        // while db is still open inside the using block. Enumerating them after
                        // disposal would have no live context.
                        foreach (var item in resultInDay)
                        {
                            // Price and change values are rounded to 2 decimals. MarketCap is
                            // multiplied by 1000 before NumberHelper formats it. A missing
                            // intraday high or low is passed to GetStockColor as 0 and compared
                            // with basic_price on that exchange.
                            finalResult.DataList.Add(new CurrentIndex
                            {
                                Code = item.code,
                                Price = Math.Round(item.index_price, 2),
                                Change = Math.Round(item.change, 2),
                                PerChange = Math.Round(item.change_percent, 2),
                                Klgd = item.total_volume,
                                Gtgd = NumberHelper.GetStockValue(item.total_value) ?? 0,
                                NNmua = item.nnMua ?? 0,
                                NNban = item.nnBan ?? 0,
                                LastUpdate = item.lastUpdate?.ToString("HH:mm dd/MM/yyyy") ?? "",
                                Highest = NumberHelper.GetStockPrice(item.highestInDay) ?? 0,
                                Lowest = NumberHelper.GetStockPrice(item.lowestInDay) ?? 0,
                                Highest52T = NumberHelper.GetStockPrice(item.heighest52T) ?? 0,
                                Lowest52T = NumberHelper.GetStockPrice(item.lowest52T) ?? 0,
                                MarketCap = NumberHelper.GetStockValue(item.marketcap * 1000) ?? 0,
                                HighestColor = NumberHelper.GetStockColor(item.highestInDay ?? 0, 0, item.exchange_code, item.basic_price),
                                LowestColor = NumberHelper.GetStockColor(item.lowestInDay ?? 0, 0, item.exchange_code, item.basic_price)

                            });
                        }
                    }
                    // Set is reached only when no exception occurred, so error results are never
                    // cached.
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(finalResult), cachingTime: 30);
                }
                else
                {
                    finalResult = cache_result;
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from Redis, the database or mapping, is reported as ErrCode
                // "01" with a fixed message. finalResult may still hold items added before the
                // failure.
                finalResult.ErrCode = "01";
                finalResult.Message = "Lỗi";
            }
            return finalResult;
        }

        /// <summary>
        /// Builds one WatchModel per comma-separated code in codeList, in the order given. Unlike
        /// the other methods here it uses no cache and no try/catch, so exceptions reach the
        /// caller.
        /// </summary>
        public async Task<List<WatchModel>> GetListWatchStock(string codeList)
        {
            var config = await ConfigService.GetConfig("ENABLE_READ_BO_3TLINE");
            var finalResult = new List<WatchModel>();
            // codeList must be non-null. Codes are not trimmed or de-duplicated, so "AAA, BBB"
            // yields " BBB", and a repeated code yields repeated rows.
            var codeStock = codeList.Split(',').ToList();
            var date = CommonService.GetValidDayStock();
            // The sys_value of the config entry is passed straight to GetListStockWatchDetail.
            // When the config or its value is missing, "0" is used.
            string isReadBo = config?.sys_value ?? "0";
            using (DbEntities db = new DbEntities())
            {
                // Codes in except_code later get a reduced model with zeroed reference prices and
                // no order-book data.
                var exceptCode = await db.except_code.Select(p => p.code).ToListAsync();
                // The full detail list is kept. It is used both for the projected join below and
                // for the per-code bidOrder, change and changepercent lookups in the loop.
                var dataList = await db.GetListStockWatchDetail(date, codeList, isReadBo).ToListAsync();
                var data = dataList.Select(x => new
                {
                    x.priceCurrentId,
                    x.priceCurrent,
                    x.priceChange,
                    x.priceChangePercent,
                    x.priceMatch,
                    x.volumeMatch,
                    x.dealTotal,
                    x.totalVolume,
                    x.bidName,
                    x.listedExchange,
                    client = x.list2
                });

                // This is a left join from the requested codes. A code with no detail row still
                // produces an entry, with every numeric field 0 and exchange and client empty, so
                // the output length equals the number of requested codes (or more if a bidName
                // occurs twice).
                var result = from item in codeStock
                             join d in data
                             on item equals d.bidName into tempResult
                             from temp_data in tempResult.DefaultIfEmpty()
                             select new
                             {
                                 code = item,
                                 priceCurrentId = temp_data?.priceCurrentId ?? 0,
                                 priceCurrent = temp_data?.priceCurrent ?? 0,
                                 priceChange = temp_data?.priceChange ?? 0,
                                 priceChangePercent = temp_data?.priceChangePercent ?? 0,
                                 priceMatch = temp_data?.priceMatch ?? 0,
                                 volumeMatch = temp_data?.volumeMatch ?? 0,
                                 dealTotal = temp_data?.dealTotal ?? 0,
                                 totalVolume = temp_data?.totalVolume ?? 0,
                                 exchange = temp_data?.listedExchange ?? "",
                                 client = temp_data?.client ?? ""
                             };

                var week52Stock = from s in db.stocks
                                  where s.date == date.Date
                                    && codeStock.Contains(s.code)
                                  group s by s.code into g
                                  select new
                                  {
                                      code = g.Key,
                                      max = g.Max(s => s.price_current),
                                      min = g.Min(s => s.price_current)
                                  };

                // Each code is handled either as an excepted code with fixed values or as a normal
                // code with volume split and price-table lookups.
                foreach (var item in result)
                {
                    // Excepted codes get fixed floor, normal and ceiling colours, zero reference
                    // prices and foreign volumes, and an empty Client. Change and PerChange here
                    // come from the joined priceChange fields passed through GetStockPrice.
                    if (exceptCode.Contains(item.code))
                    {
                        finalResult.Add(new WatchModel
                        {
                            Code = item.code,
                            Price = NumberHelper.GetStockPrice(item.priceCurrent) ?? 0,
                            FloorColor = "#03C3EC",
                            FloorPrice = 0,
                            NormalColor = "black",
                            NormalPrice = 0,
                            CeilingColor = "#EB529D",
                            CeilingPrice = 0,
                            Change = NumberHelper.GetStockPrice(item.priceChange) ?? 0,
                            PerChange = NumberHelper.GetStockPrice(item.priceChangePercent) ?? 0,
                            Vol = NumberHelper.GetStockVol(item.priceCurrentId, item.volumeMatch, item.totalVolume, item.dealTotal, item.exchange),
                            ForeignBuy = 0,
                            ForeignSell = 0,
                            Pivot = 0,
                            Support1 = 0,
                            Support2 = 0,
                            Resistance1 = 0,
                            Resistance2 = 0,
                            Heighest52T = 0,
                            Lowest52T = 0,
                            Client = ""
                        });
                    }
                    else
                    {
                        //tong kl ban
                        int totalSellVol = NumberHelper.GetStockVol(item.priceCurrentId, item.volumeMatch, item.totalVolume, item.dealTotal, item.exchange);

                        //tong kl mua
                        int totalBuyVol = item.totalVolume - totalSellVol;

                        //nn mua
                        int foreignBuy = 0;

                        //nn ban
                        int foreignSell = 0;

                        // Picks the first detail row with this code. Its bidOrder supplies the buy
                        // and sell side volumes, and its change fields fill Change and PerChange.
                        var detail = dataList.FirstOrDefault(x => x.bidName == item.code);

                        // Side "1" orders are added to the buy totals and side "0" to the sell
                        // totals; other side values are ignored. Example: totalVolume 1000 and
                        // GetStockVol 400 give sell 400 and buy 600. A side "1" order of volume
                        // 100 with foreign 50 makes buy 700 and foreignBuy 50. A side "0" order of
                        // volume 200 makes sell 600. Then normalBuy 650 and normalSell 600.
                        if (detail?.bidOrder?.Count > 0)
                        {
                            foreach (var m in detail?.bidOrder)
                            {
                                if (m.side == "1")
                                {
                                    totalBuyVol += m.volume;
                                    foreignBuy += m.foreignQuantity;
                                }
                                if (m.side == "0")
                                {
                                    totalSellVol += m.volume;
                                    foreignSell += m.foreignQuantity;
                                }
                            }
                        }
                        //mua thuong
                        double normalBuy = (double)totalBuyVol - foreignBuy;

                        //ban thuong
                        double normalSell = (double)totalSellVol - foreignSell;

                        // Runs one database query per non-excepted code to get floor and ceiling
                        // prices and colours. With no stockprices row, the colours are null and
                        // the prices 0.
                        var stock = await db.stockprices.Where(p => p.stock_code == item.code).FirstOrDefaultAsync();

                        // NormalPrice shows the matched price only when normal buying exceeds
                        // normal selling. In the example above (650 > 600) it is priceMatch; on a
                        // tie or when selling is greater it is 0. The 52T values and Client come
                        // from the first element of the detail's list2.
                        finalResult.Add(new WatchModel
                        {
                            Code = item.code,
                            Price = NumberHelper.GetStockPrice(item.priceCurrent) ?? 0,
                            FloorColor = stock?.floor_color,
                            FloorPrice = NumberHelper.GetStockPrice(stock?.floor_price) ?? 0,
                            NormalColor = stock?.forward_color,
                            NormalPrice = normalBuy > normalSell ? NumberHelper.GetStockPrice(item.priceMatch) ?? 0 : 0,
                            CeilingColor = stock?.ceiling_color,
                            CeilingPrice = NumberHelper.GetStockPrice(stock?.ceiling_price) ?? 0,
                            Change = detail?.change ?? 0,
                            PerChange = detail?.changepercent ?? 0,
                            Vol = NumberHelper.GetStockVol(item.priceCurrentId, item.volumeMatch, item.totalVolume, item.dealTotal, item.exchange),
                            ForeignBuy = foreignBuy,
                            ForeignSell = foreignSell,
                            Pivot = 0,
                            Support1 = 0,
                            Support2 = 0,
                            Resistance1 = 0,
                            Resistance2 = 0,
                            Heighest52T = NumberHelper.GetStockPrice(item.client?.FirstOrDefault()?.heighest52T) ?? 0,
                            Lowest52T = NumberHelper.GetStockPrice(item.client?.FirstOrDefault()?.lowest52T) ?? 0,
                            Client = item.client?.FirstOrDefault()?.bestBy
                        });
                    }

                }
            }
            return finalResult;
        }

        /// <summary>
        /// Returns sector blocks grouped under four index headings for the current trading day,
        /// using a Redis cache in the same way as GetCurrentIndex.
        /// </summary>
        public async Task<StockBlockList> GetBlockIndex()
        {
            var result = new StockBlockList();
            try
            {
                // The key is a single constant, so every caller shares one cached block list.
                string key = string.Format(CacheKeys.BLOCK_INDEX_CACHE_KEY);
                var cacheResult = await RedisHelper.Instance.Get<StockBlockList>(key);
                if (cacheResult == null)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Only blocks with price_current > 0 on the date are loaded. ExchangeCode
                        // is chosen by block code: VNINDEX gives HOSE, HNXINDEX gives HNX,
                        // UPCOMINDEX gives UPCOM, VN30 gives HSX, and any other code falls to HNX.
                        // As a result, the HNXINDEX group also collects every block with an
                        // unlisted code.
                        var date = CommonService.GetValidDayStock();

                        //load detail block
                        var detailBlock = (from a in db.block_stock_info
                                            join b in db.block_information
                                                on a.block_id equals b.id
                                            where a.date == date.Date && a.price_current > 0
                                            select new CurrentBlockDetail
                                            {
                                                Chg = a.change,
                                                ChgPerc = a.change_percent,
                                                Code = b.code,
                                                Name = b.name,
                                                Price = a.price_current,
                                                Vol = a.volume_accumulated,
                                                ExchangeCode = b.code == "VNINDEX" ? "HOSE" :
                                                                b.code == "HNXINDEX" ? "HNX" :
                                                                b.code == "UPCOMINDEX" ? "UPCOM" :
                                                                b.code == "VN30" ? "HSX" : "HNX"
                                            }).ToList();

                        //load block name
                        var listBlock = new List<string>() { "INDXTRIC", "TRIVN30", "TRIHNXINDEX", "TRIUPCOMINDEX" };
                        // Display names for the four group headings are looked up by these codes.
                        // A missing row leaves the code string itself as the name.
                        var listBlockName = await db.block_information.Where(p => listBlock.Contains(p.code)).ToListAsync();
                        // The groups are always added in the order VNINDEX, VN30, HNXINDEX,
                        // UPCOMINDEX, even when a group's DataList is empty.
                        result.DataList = new List<CurrentBlockList>();
                        result.DataList.Add(new CurrentBlockList()
                        {
                            Code = "VNINDEX",
                            Name = listBlockName.FirstOrDefault(p => p.code == "INDXTRIC")?.name ?? "INDXTRIC",
                            DataList = detailBlock.Where(p => p.ExchangeCode == "HOSE").ToList()
                        });

                        result.DataList.Add(new CurrentBlockList()
                        {
                            Code = "VN30",
                            Name = listBlockName.FirstOrDefault(p => p.code == "TRIVN30")?.name ?? "TRIVN30",
                            DataList = detailBlock.Where(p => p.ExchangeCode == "HSX").ToList()
                        });

                        result.DataList.Add(new CurrentBlockList()
                        {
                            Code = "HNXINDEX",
                            Name = listBlockName.FirstOrDefault(p => p.code == "TRIHNXINDEX")?.name ?? "TRIHNXINDEX",
                            DataList = detailBlock.Where(p => p.ExchangeCode == "HNX").ToList()
                        });

                        result.DataList.Add(new CurrentBlockList()
                        {
                            Code = "UPCOMINDEX",
                            Name = listBlockName.FirstOrDefault(p => p.code == "TRIUPCOMINDEX")?.name ?? "TRIUPCOMINDEX",
                            DataList = detailBlock.Where(p => p.ExchangeCode == "UPCOM").ToList()
                        });

                        // SUCCESS is set only on a fresh build. A cache hit returns whatever
                        // ErrCode was serialized with the stored result.
                        result.ErrCode = ErrorCodes.SUCCESS;

                    }
                    // As in GetCurrentIndex, an exception skips this write, so failed builds are
                    // not cached.
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(result), cachingTime: 30);
                }
                else
                {
                    // Get already returned a non-null value on this branch, so the fallback to a
                    // new StockBlockList is not reached here.
                    result = cacheResult ?? new StockBlockList();
                }

            }
            catch (Exception ex)
            {
                // On failure the caller receives INTERNAL_ERROR with a fixed message. DataList may
                // hold groups added before the exception.
                result.ErrCode = ErrorCodes.INTERNAL_ERROR;
                result.Message = "Lỗi";
            }
            return result;
        }


        /// <summary>
        /// Returns exchange-level totals for the five exchange codes, cached under one shared key.
        /// It has no code parameter, no intraday join and no 52T fields.
        /// </summary>
        public async Task<ListCurrentIndex> GetCurrentMatket()
        {
            ListCurrentIndex finalResult = new ListCurrentIndex();
            List<string> exCode = new List<string>() {
                "HOSE",
                "HNX",
                "UPCOM",
                "VN30",
                "HNX30"
            };

            // Every call uses this constant key, so one cached snapshot serves all callers until
            // it expires.
            string key = string.Format(CacheKeys.HOME_EXCHANGE_INDEX_EXCHANGE);
            try
            {
                dynamic cache_result = await RedisHelper.Instance.Get<ListCurrentIndex>(key);
                if (cache_result == null)
                {
                    using (DbEntities db = new DbEntities())
                    {
                        // Loaded in full and matched in memory to the procedure rows by
                        // exchange_code.
                        var result = await db.current_index_exchange.ToListAsync();
                        dynamic date = CommonService.GetValidDayStock();
                        finalResult = new ListCurrentIndex();
                        // Foreign volumes follow the same rule as GetCurrentIndex: a missing or
                        // zero stored value falls back to the procedure's
                        // buy/sell_foreign_quantity. marketcap is 0 without a match. Since there
                        // is no inner join here, every procedure row appears in the output.
                        var dataList = new DbCommandHelper(@"GetCurrentIndexExchange @date, @listCode", new Dictionary<string, object>
                        {
                            {
                                "date",
                                date
                            },
                            {
                                "listCode",
                                string.Join(",", exCode)
                            }
                        }).QueryAll<CurrentStockIndex>(db).GroupJoin(result,
                            p => p.code,
                            q => q.exchange_code,
                            (p, q) => new
                            {
                                p,
                                nnMua = ((q.FirstOrDefault()?.nn_mua_vol ?? 0) == 0) ? p.buy_foreign_quantity : q.FirstOrDefault()?.nn_mua_vol,
                                nnBan = ((q.FirstOrDefault()?.nn_ban_vol ?? 0) == 0) ? p.sell_foreign_quantity : q.FirstOrDefault()?.nn_ban_vol,
                                marketcap = q.FirstOrDefault()?.market_cap ?? 0
                            });
                        // The deferred procedure call and GroupJoin execute here, inside the using
                        // block, while the context is open.
                        foreach (var item in dataList)
                        {
                            // MarketCap is copied as stored, without the ×1000 scaling or
                            // NumberHelper formatting used in GetCurrentIndex. LastUpdate and the
                            // high and low fields keep their defaults.
                            finalResult.DataList.Add(new CurrentIndex
                            {
                                Code = item.p.code,
                                Price = Math.Round(item.p.index_price, 2),
                                Change = Math.Round(item.p.change, 2),
                                PerChange = Math.Round(item.p.change_percent, 2),
                                Klgd = item.p.total_volume,
                                Gtgd = NumberHelper.GetStockValue(item.p.total_value) ?? 0,
                                NNmua = item.nnMua ?? 0,
                                NNban = item.nnBan ?? 0,
                                MarketCap = item.marketcap,
                            });
                        }
                    }
                    // Reached only after a successful build, so an exception leaves the previous
                    // cache state unchanged.
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(finalResult), cachingTime: 30);
                }
                else
                {
                    finalResult = cache_result;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported as INTERNAL_ERROR with a fixed message rather than rethrown,
                // and any items added before the failure remain in DataList.
                finalResult.ErrCode = ErrorCodes.INTERNAL_ERROR;
                finalResult.Message = "Lỗi";
            }
            return finalResult;
        }

    }
}
