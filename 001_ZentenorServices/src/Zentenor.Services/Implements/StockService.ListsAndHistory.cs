using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        public async Task<GdnnAllChartModel> GetNNChartData(string code)
        {
            GdnnAllChartModel dataReturn = new GdnnAllChartModel();
            try
            {
                string redisKey = string.Format(RedisKeys.HOME_NN_CHART_DATA, code);
                var dataCache = await RedisHelper.Instance.Get<GdnnAllChartModel>(redisKey);

                if(dataCache == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var toDate = DateTime.Now;
                        var fromDate = toDate.AddMonths(-1);

                        var lstData = await dbContext.stock_data
                            .Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fromDate)
                                        && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(toDate)
                                        && x.code == code).OrderBy(x => x.date).ToListAsync();

                        if (lstData.Count > 0)
                        {
                            foreach (var itemData in lstData)
                            {
                                dataReturn.Time.Add(itemData.date.ToString("dd.MM"));
                                dataReturn.Volume.BuyData.Add(itemData.buy_foreign_quantity ?? 0);
                                dataReturn.Volume.SellData.Add((-1) * (itemData.sell_foreign_quantity ?? 0));
                                dataReturn.Volume.RongData.Add((itemData.buy_foreign_quantity ?? 0) - (itemData.sell_foreign_quantity ?? 0));
                                dataReturn.Value.BuyData.Add(Math.Round((itemData.buy_foreign_value ?? 0) / 1000000000,2));
                                dataReturn.Value.SellData.Add(Math.Round((-1) * ((itemData.sell_foreign_value ?? 0) / 1000000000), 2));
                                dataReturn.Value.RongData.Add(Math.Round(((itemData.buy_foreign_value ?? 0) - (itemData.sell_foreign_value ?? 0)) / 1000000000, 2));
                            }
                        }
                    }
                    await RedisHelper.Instance.Set(redisKey, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = dataCache;
                }
                return dataReturn;
            }
            catch (Exception ex)
            {
                return dataReturn;
            }
        }

        public async Task<List<WatchModel>> GetWatchList(string codeList)
        {
#if WATCH_LIST_TSQL // T-SQL of another schema (crawl_stock, stock_code.name, sd.reference...): the job answers through GetListCode
            using (var dbContext = new DbEntities())
            {
                var validDate = CommonService.GetValidDayStock();
                var lastValidDate = DateTimeHelper.GetLastValidDayStock(validDate);

                string query = @"SELECT sc.code, sc.name, sc.exchange, sd.reference, sd.open_price, sd.close_price, sd.high_price, sd.low_price, sd.close_price - sd.ceiling_price as ceiling_price, sd.close_price - sd.floor_price as floor_price, sd.buy_quote, sd.sell_quote, sd.deal_volume, sd.buy_quantity, sd.sell_quantity, sd.total_value, BC.EPS, BC.PE, CS.ATH
                                 FROM [dbo].[stock_code] SC
                                 LEFT JOIN [dbo].[crawl_stock] CS ON sc.code = CS.code
                                 LEFT JOIN [dbo].[stock_data] SD ON sc.code = sd.code AND SD.date = @date
                                 LEFT JOIN [dbo].[business_company] BC ON sc.code= BC.code
                                 WHERE CHARINDEX(sc.code + ',', @codeList) > 0";

                var queryDate = validDate;
                if (validDate == DateTime.Now.Date)
                {
                    queryDate = lastValidDate;
                }

                var parrams = new Dictionary<string, object>
                {
                    { "date", queryDate },
                    { "codeList", codeList + "," }
                };

                var res = new DbCommandHelper(query, parrams).QueryAll<WatchModel>(dbContext);
                return res;
            }
#else
            return await GetListCode(codeList);
#endif
        }

        public async Task<ChartModel> GetChartData(string type, string code)
        {
            if(type == "DAY")
            {
                return await GetChartDataByDay(code);
            }
            else
            {
                return await GetChartDataByDate(type, code);
            }
        }

        public async Task<List<WatchModel>> GetHeaderIndex()
        {
#if HEADER_INDEX_TSQL // T-SQL of another schema (crawl_stock, VNINDEX codes...): the job answers through _listIndex
            List<string> lstIndex = new List<string>()
            {
                "HNXINDEX","VNINDEX","UPCOMINDEX","VN30"
            };

            using (var dbContext = new DbEntities())
            {
                var validDate = CommonService.GetValidDayStock();
                var lastValidDate = DateTimeHelper.GetLastValidDayStock(validDate);

                string query = @"SELECT sc.code, sc.name, sc.exchange, sd.reference, sd.open_price, sd.close_price, sd.high_price, sd.low_price, sd.ceiling_price, sd.floor_price, sd.buy_quote, sd.sell_quote, sd.deal_volume, sd.buy_quantity, sd.sell_quantity, sd.total_value, BC.EPS, BC.PE, CS.ATH
                                 FROM [dbo].[stock_code] SC
                                 LEFT JOIN [dbo].[crawl_stock] CS ON sc.code = CS.code
                                 LEFT JOIN [dbo].[stock_data] SD ON sc.code = sd.code AND SD.date = @date
                                 LEFT JOIN [dbo].[business_company] BC ON sc.code= BC.code
                                 WHERE CHARINDEX(sc.code + ',', @indexList) > 0";

                var queryDate = validDate;
                if (validDate == DateTime.Now.Date)
                {
                    queryDate = lastValidDate;
                }

                var parrams = new Dictionary<string, object>
                {
                    { "date", queryDate },
                    { "indexList", string.Join(",", lstIndex) + "," }
                };

                var res = await new DbCommandHelper(query, parrams).QueryAllAsync<WatchModel>(dbContext);
                return res;
            }
#else
            return await _listIndex();
#endif
        }

        public async Task<CpAnhHuongListModel> GetTopCpAnhHuong(string exCode)
        {
            CpAnhHuongListModel dataReturn = new CpAnhHuongListModel();
            try
            {
                string redisKey = string.Format(RedisKeys.HOME_TOP10CP_ANHHUONG_CHART, exCode);
                var dataCache = await RedisHelper.Instance.Get<CpAnhHuongListModel>(redisKey);

                if (dataCache == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var date = CommonService.GetValidDayStock();
                        var lastDate = DateTimeHelper.GetLastValidDayStock(date);
                        var query = @"TopCPAnhHuong @date, @lastDate, @exCode";
                        var parrams = new Dictionary<string, object>
                        {
                            { "date", date },
                            { "lastDate", lastDate },
                            { "exCode", exCode }
                        };
                        var data = await new DbCommandHelper(query, parrams).QueryAllAsync<CpAnhHuongModel>(dbContext);

                        var allRise = data.Where(x => x.Point > 0).OrderByDescending(x => x.Point).ToList();
                        var allDown = data.Where(x => x.Point < 0).OrderByDescending(x => x.Point).ToList();

                        foreach(var model in allRise)
                        {
                            dataReturn.Labels.Add(model.Code);
                            dataReturn.Data.Add(model.Point);
                        }

                        foreach (var model in allDown)
                        {
                            dataReturn.Labels.Add(model.Code);
                            dataReturn.Data.Add(model.Point);
                        }
                    }
                    await RedisHelper.Instance.Set(redisKey, JsonConvert.SerializeObject(dataReturn), 900);
                }
                else
                {
                    dataReturn = dataCache;
                }
                return dataReturn;
            }catch(Exception ex)
            {
                return dataReturn;
            }
        }

        public async Task<BasePagingModel<PriceHistory>> GetPriceHistory(BasePagingModel<PriceHistory> listModel)
        {
#if PRICE_HISTORY_OTHER_VERSION // fills only the close, volumes and values: the job answers through GetListPriceHistory
            try
            {
                using (var dbContext = new DbEntities())
                {
                    DateTime? fDate, tDate;
                    if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString() ?? "") || string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString() ?? ""))
                    {
                        fDate = DateTime.Now.AddMonths(-1);
                        tDate = DateTime.Now;
                    }
                    else
                    {
                        var isFromDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"]?.ToString() ?? "", out fDate);
                        var isToDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"]?.ToString() ?? "", out tDate);
                        if (!isFromDateValid || !isToDateValid)
                        {
                            throw new BaseException("Date invalid");
                        }
                    }

                    var code = listModel.SearchParams["code"]?.ToString() ?? "";
                    List<string> codeByNganh = new List<string>();

                    if(!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                    {
                        var idNganh = int.Parse(listModel.SearchParams["idNganh"]?.ToString() ?? "");
                        codeByNganh = dbContext.business_company.Where(x => x.profession_gics_id == idNganh).Select(x => x.code).ToList();
                    }

                    var qData = dbContext.stock_data.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fDate)
                                                            && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(tDate))
                                                    .Join(dbContext.stock_code, p => p.code, q => q.code, (p, q) => new { p, q })
                                                    .AsQueryable();
                    if (!string.IsNullOrEmpty(code))
                    {
                        qData = qData.Where(x => x.p.code == code);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeId"]?.ToString() ?? ""))
                        {
                            if((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30" || (listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                            {
                                var blueChip = 0;
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30")
                                {
                                    blueChip = (int)BlueChipEnum.VN30;
                                }
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                                {
                                    blueChip = (int)BlueChipEnum.HNX30;
                                }
                                qData = qData.Where(x => x.q.blue_chip == blueChip);
                            }
                            else
                            {
                                var exchangeId = listModel.SearchParams["exchangeId"]?.ToString() ?? "";
                                qData = qData.Where(x => x.q.vs_exchange_code == exchangeId);
                            }
                        }
                        else
                        {
                            qData = qData.Where(x => x.q.vs_exchange_id != 0);
                        }
                        if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                        {
                            qData = qData.Where(x => codeByNganh.Contains(x.q.code));
                        }
                    }

                    var query = qData.OrderByDescending(x => x.p.date).ThenBy(x => x.p.code);

                    listModel.DataList = query.Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList().Select(x => new PriceHistory
                    {
                        Date = x.p.date.ToString("dd/MM/yyyy"),
                        Code = x.p.code,
                        ClosePrice = x.p.close_price.GetStockPrice() ?? 0,
                        MatchVol = x.p.deal_volume ?? 0,
                        MatchVal = ((x.p.total_value ?? 0) - (x.p.put_through_value ?? 0)).GetStockValue() ?? 0,
                        TotalOrderBuy = x.p.buy_count ?? 0,
                        TotalVolBuy = x.p.buy_quantity ?? 0,
                        TotalOrderSell = x.p.sell_count ?? 0,
                        TotalVolSell = x.p.sell_quantity ?? 0,
                        TotalVol = x.p.total_volume ?? 0,
                        TotalVal = (x.p.total_value).GetStockValue() ?? 0
                    }).ToList();

                    listModel.TotalItems = qData.Count();

                    return listModel;
                }
            }
            catch (Exception ex)
            {
                return listModel;
            }
#else
            return await GetListPriceHistory(listModel);
#endif
        }

        public BasePagingModel<OrderHistory> GetOrderHistory(BasePagingModel<OrderHistory> listModel)
        {
            try
            {
                DateTime? fDate, tDate;
                if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString() ?? "") || string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString() ?? ""))
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else
                {
                    var isFromDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"]?.ToString() ?? "", out fDate);
                    var isToDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"]?.ToString() ?? "", out tDate);
                    if (!isFromDateValid || !isToDateValid)
                    {
                        throw new BaseException("Date invalid");
                    }
                }

                var code = listModel.SearchParams["code"]?.ToString() ?? "";
                using (var dbContext = new DbEntities())
                {
                    List<string> codeByNganh = new List<string>();

                    if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                    {
                        var idNganh = int.Parse(listModel.SearchParams["idNganh"]?.ToString() ?? "");
                        codeByNganh = dbContext.business_company.Where(x => x.profession_gics_id == idNganh).Select(x => x.code).ToList();
                    }

                    var qData = dbContext.stock_data.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fDate)
                                                            && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(tDate))
                                                    .Join(dbContext.stock_code, p => p.code, q => q.code, (p, q) => new { p, q })
                                                    .AsQueryable();
                    if (!string.IsNullOrEmpty(code))
                    {
                        qData = qData.Where(x => x.p.code == code);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeId"]?.ToString() ?? ""))
                        {
                            if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30" || (listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                            {
                                var blueChip = 0;
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30")
                                {
                                    blueChip = (int)BlueChipEnum.VN30;
                                }
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                                {
                                    blueChip = (int)BlueChipEnum.HNX30;
                                }
                                qData = qData.Where(x => x.q.blue_chip == blueChip);
                            }
                            else
                            {
                                var exchangeId = listModel.SearchParams["exchangeId"]?.ToString() ?? "";
                                qData = qData.Where(x => x.q.vs_exchange_code == exchangeId);
                            }
                        }
                        else
                        {
                            qData = qData.Where(x => x.q.vs_exchange_id != 0);
                        }

                        if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                        {
                            qData = qData.Where(x => codeByNganh.Contains(x.q.code));
                        }
                    }

                    var query = qData.OrderByDescending(x => x.p.date).ThenBy(x => x.p.code);

                    var lstData = query.Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();

                    listModel.TotalItems = qData.Count();

                    var rowIndex = listModel.Offset;
                    foreach (var x in lstData)
                    {
                        rowIndex++;
                        listModel.DataList.Add(new OrderHistory
                        {
                            RowIndex = rowIndex,
                            Date = x.p.date.ToString("dd/MM/yyyy"),
                            Code = x.p.code,
                            ClosePrice = x.p.close_price.GetStockPrice() ?? 0,
                            MatchVol = x.p.deal_volume ?? 0,
                            MatchVal = ((x.p.total_value ?? 0) - (x.p.put_through_value ?? 0)).GetStockValue() ?? 0,
                            TotalOrderBuy = x.p.buy_count ?? 0,
                            TotalVolBuy = x.p.buy_quantity ?? 0,
                            TotalOrderSell = x.p.sell_count ?? 0,
                            TotalVolSell = x.p.sell_quantity ?? 0,
                            TotalVol = x.p.total_volume ?? 0,
                            TotalVal = (x.p.total_value).GetStockValue() ?? 0
                        });
                    }
                }
                return listModel;
            }
            catch (Exception ex)
            {
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
                return listModel;
            }
        }
    }
}
