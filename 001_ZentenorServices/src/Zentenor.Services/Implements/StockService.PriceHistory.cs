/*
 * Reads daily stock price rows for a date range, narrows them by code, by exchange or blue-chip
 * group, and by industry, and turns one page of them into display rows. GetListPriceHistory takes
 * every filter from listModel.SearchParams and builds one query that joins stock_data to
 * stock_code. It then pages that query, sets TotalItems and appends PriceHistory rows to
 * listModel.DataList. The same model object is returned whether the call succeeds or throws.
 */
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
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
        /// <summary>
        /// Hàm lấy thông tin lịch sử giá cổ phiếu
        /// </summary>
        /// <param name="listModel"></param>
        /// <returns></returns>
        public async Task<BasePagingModel<PriceHistory>> GetListPriceHistory(BasePagingModel<PriceHistory> listModel)
        {
            try
            {
                DateTime? fDate;
                DateTime? tDate;
                // If either date is blank, both are replaced by a window from 30 days ago up to
                // now, so one date given alone is ignored.
                if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString() ?? "") || string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString() ?? ""))
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else
                {
                    var fDateCheck = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"]?.ToString() ?? "", out fDate, false);
                    var tDateCheck = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"]?.ToString() ?? "", out tDate, false);
                    // A date that fails to parse throws here, but the catch below turns that into
                    // a normal return of the unfilled model.
                    if (!fDateCheck || !tDateCheck)
                    {
                        throw new BaseException("Date invalid");
                    }
                }
                string code = listModel.SearchParams["code"]?.ToString() ?? "";

                using (var db = new DbEntities())
                {
                    List<string> codeByNganh = new List<string>();
                    if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                    {
                        // int.Parse throws on non-numeric input, which likewise ends in the catch
                        // with no rows added.
                        int idNganh = int.Parse(listModel.SearchParams["idNganh"]?.ToString() ?? "");
                        codeByNganh = db.business_company.Where(x => x.profession_gics_id == idNganh).Select(x => x.code).ToList();
                    }
                    // TruncateTime compares by calendar day, so both ends are inclusive whole
                    // days. The inner join drops price rows whose code has no stock_code entry.
                    var query = db.stock_data.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fDate) && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(tDate)).Join(db.stock_code, p => p.code, q => q.code, (p, q) => new { p, q }).AsQueryable();
                    if (!string.IsNullOrEmpty(code))
                    {
                        // A specific code overrides the exchange, blue-chip and industry filters
                        // entirely.
                        query = query.Where(x => x.p.code == code);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeId"]?.ToString() ?? ""))
                        {
                            // VN30 and HNX30 are matched on the blue_chip flag, not on the
                            // exchange code, so they select a group across exchanges.
                            if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30" || (listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                            {
                                // The zero start is always overwritten, because this branch runs
                                // only for the two names checked below.
                                byte blueChip = 0;
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30")
                                {
                                    blueChip = (byte)BlueChipEnum.VN30;
                                }
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                                {
                                    blueChip = (byte)BlueChipEnum.HNX30;
                                }
                                query = query.Where(x => x.q.blue_chip == blueChip);
                            }
                            else
                            {
                                var exchangeId = listModel.SearchParams["exchangeId"]?.ToString() ?? "";
                                query = query.Where(x => x.q.vs_exchange_code == exchangeId);
                            }
                        }
                        else
                        {
                            // With no exchange given, rows whose exchange id is 0 are left out.
                            query = query.Where(x => x.q.vs_exchange_id != 0);
                        }
                        if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                        {
                            // The in-memory list becomes an IN filter in SQL. An industry with no
                            // companies gives an empty list and so no rows.
                            query = query.Where(x => codeByNganh.Contains(x.q.code));
                        }
                    }

                    // Newest dates come first, with codes in ascending order within a day, so
                    // paging stays stable across days.
                    var arrData = await query.OrderByDescending(x => x.p.date).ThenBy(x => x.p.code).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToListAsync();
                    // Counts the unpaged query, giving the total across all pages rather than the
                    // size of this page.
                    listModel.TotalItems = query.Count();
                    // RowIndex continues from the offset: a page starting at offset 20 numbers its
                    // rows 21, 22 and so on.
                    var index = listModel.Offset;

                    foreach (var item in arrData)
                    {
                        index = index + 1;
                        double exchangeStep = 0.07;
                        if (item.q.vs_exchange_code == "HNX")
                        {
                            exchangeStep = 0.1;
                        }
                        if (item.q.vs_exchange_code == "UPCoM")
                        {
                            exchangeStep = 0.15;
                        }

                        var floor = NumberHelper.GetFlooringCelling((item.p.basic_price ?? 0) * 1000, exchangeStep, 0);
                        var ceiling = NumberHelper.GetFlooringCelling((item.p.basic_price ?? 0) * 1000, exchangeStep, 1);

                        // Null source values become 0. Matched value is total value minus
                        // put-through value, for example 500 - 120 = 380. MatchValBase keeps that
                        // raw difference, while MatchVal passes it through GetStockValue. Each
                        // colour compares a price and the reference price, both scaled by 1000,
                        // together with the percent change and the exchange code.
                        PriceHistory priceHistory = new PriceHistory
                        {
                            RowIndex = index,
                            Date = item.p.date.ToString("dd/MM/yyyy"),
                            Code = item.p.code,
                            AdjPrice = NumberHelper.GetStockPrice(item.p.adj_price) ?? 0,
                            PrePrice = NumberHelper.GetStockPrice(item.p.basic_price) ?? 0,
                            OpenPrice = NumberHelper.GetStockPrice(item.p.open_price) ?? 0,
                            ClosePrice = NumberHelper.GetStockPrice(item.p.close_price) ?? 0,
                            HighestPrice = NumberHelper.GetStockPrice(item.p.highest) ?? 0,
                            LowestPrice = NumberHelper.GetStockPrice(item.p.lowest) ?? 0,
                            Change = NumberHelper.GetStockPrice(item.p.change) ?? 0,
                            PerChange = NumberHelper.GetStockPercent((item.p.per_change ?? 0) * 100) ?? 0,
                            MatchVol = item.p.deal_volume ?? 0,
                            MatchVal = NumberHelper.GetStockValue((item.p.total_value??0) - (item.p.put_through_value??0)) ?? 0,
                            MatchVolBase = item.p.deal_volume ?? 0,
                            MatchValBase = (item.p.total_value??0) - (item.p.put_through_value??0),
                            PtVol = item.p.put_through_volume ?? 0,
                            PtVal = NumberHelper.GetStockValue(item.p.put_through_value) ?? 0,
                            TotalVol = item.p.total_volume ?? 0,
                            TotalVal = NumberHelper.GetStockValue(item.p.total_value) ?? 0,
                            MarketCap = NumberHelper.GetStockValue((item.p.market_cap ?? 0) * 1000) ?? 0,
                            Color = NumberHelper.GetStockColor(item.p.close_price * 1000 ?? 0,
                            item.p.per_change ?? 0, item.q.vs_exchange_code, (item.p.basic_price ?? 0) * 1000),
                            ColorOpen = NumberHelper.GetStockColor(item.p.open_price * 1000 ?? 0,
                            item.p.per_change ?? 0, item.q.vs_exchange_code, (item.p.basic_price ?? 0) * 1000),

                            ColorHighest = NumberHelper.GetStockColor(item.p.highest * 1000 ?? 0,
                            item.p.per_change ?? 0, item.q.vs_exchange_code, (item.p.basic_price ?? 0) * 1000),

                            ColorLowest = NumberHelper.GetStockColor(item.p.lowest * 1000 ?? 0,
                            item.p.per_change ?? 0, item.q.vs_exchange_code, (item.p.basic_price ?? 0) * 1000),
                        };
                        // Rows are appended to whatever DataList already holds rather than
                        // replacing it.
                        listModel.DataList.Add(priceHistory);
                    }
                }
                return listModel;
            }
            catch (Exception ex)
            {
                // Any exception lands here, and the model is returned with the rows and total set
                // so far.
                return listModel;
            }
        }
    }
}
