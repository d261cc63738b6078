/*
 * Reads world stock index rows from the database and maps them to view models.
 * GetCurrentStockWorld returns every current-index row, sorted by code and numbered from 1.
 * GetHistory fills the caller's paging model with one page of dated rows, limited to a day range
 * and, if given, one code. Each call opens its own DbEntities, turns null figures into 0 and
 * formats dates as dd/MM/yyyy. Failures are reported through ErrCode "01" instead of being thrown.
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Stock.World;
using Zentenor.Services.Interfaces;
using System;
using System.Data.Entity;
using System.Linq;

namespace Zentenor.Services.Implements
{
    /// <summary>
    /// Chứng khoán thế giới: chỉ số hiện tại và lịch sử giá
    /// </summary>
    public class StockWorldService : IStockWorldService
    {
        public BaseListModel<StockWorldCurrent> GetCurrentStockWorld()
        {
            var dataReturn = new BaseListModel<StockWorldCurrent>();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // Loads the whole table in one query; there is no paging here.
                    var listData = dbContext.stock_world_current_index.OrderBy(x => x.code).ToList();
                    var rowIndex = 0;
                    foreach (var item in listData)
                    {
                        rowIndex++;
                        // Percent is multiplied by 100, so a stored 0.0123 shows as 1.23; a
                        // missing last_update gives an empty Date.
                        dataReturn.DataList.Add(new StockWorldCurrent
                        {
                            RowIndex = rowIndex,
                            Date = item.last_update?.ToString("dd/MM/yyyy") ?? "",
                            Code = item.code,
                            Price = item.price ?? 0,
                            Change = item.change ?? 0,
                            Percent = (item.percent ?? 0) * 100,
                            PreviousClose = item.previous_close ?? 0,
                            Open = item.open ?? 0,
                            Volume = item.volume ?? 0,
                            DayLow = item.day_low ?? 0,
                            DayHigh = item.day_high ?? 0,
                            Low52Week = item.low_52_week ?? 0,
                            High52Week = item.high_52_week ?? 0,
                            AvgVolume = item.average_volume ?? 0,
                            AvgVolume10Day = item.average_daily_volume_10_day ?? 0,
                            AvgVolume30Day = item.average_daily_volume_3_month ?? 0
                        });
                    }
                }
            }
            catch (Exception)
            {
                // On failure only ErrCode is set, with no Message, unlike GetHistory.
                dataReturn.ErrCode = "01";
            }
            return dataReturn;
        }

        public BasePagingModel<StockWorldDate> GetHistory(BasePagingModel<StockWorldDate> listModel)
        {
            try
            {
                DateTime? fDate;
                DateTime? tDate;
                // If either bound is missing or empty, both fall back to the last 30 days ending
                // now.
                if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString()) || string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString()))
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else if (!DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"].ToString(), out fDate, false)
                    || !DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"].ToString(), out tDate, false))
                {
                    // The catch below turns this into ErrCode "01" with Message "Date invalid".
                    throw new BaseException("Date invalid");
                }
                var code = listModel.SearchParams["code"]?.ToString() ?? "";

                using (var dbContext = new DbEntities())
                {
                    // TruncateTime compares whole days, so both bounds are inclusive: a fromDate
                    // at 15:00 still keeps earlier rows of that day.
                    var query = dbContext.stock_world_data_date.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fDate)
                                                                        && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(tDate));
                    if (!string.IsNullOrEmpty(code))
                    {
                        query = query.Where(x => x.code == code);
                    }
                    // Rows are sorted newest day first, then by code, and Skip and Take cut the
                    // page from that order.
                    var listData = query.OrderByDescending(x => x.date).ThenBy(x => x.code).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();
                    // A second query counts every filtered row regardless of the page, so
                    // TotalItems covers all pages.
                    listModel.TotalItems = query.Count();
                    // Numbering continues across pages: with Offset 20 the first row is 21.
                    var rowIndex = listModel.Offset;
                    foreach (var item in listData)
                    {
                        rowIndex++;
                        // Previous close is price minus change: price 105 and change 5 give 100,
                        // and Percent is 5/100*100 = 5.00, rounded to two places; a zero previous
                        // close gives Percent 0.
                        var previousClose = (item.price ?? 0) - (item.change ?? 0);
                        listModel.DataList.Add(new StockWorldDate
                        {
                            RowIndex = rowIndex,
                            Date = item.date.ToString("dd/MM/yyyy"),
                            Code = item.code,
                            Price = item.price ?? 0,
                            Change = item.change ?? 0,
                            Percent = previousClose == 0 ? 0 : Math.Round((item.change ?? 0) / previousClose * 100, 2),
                            PreviousClose = previousClose,
                            Open = item.open_price ?? 0,
                            Volume = item.volume ?? 0,
                            DayLow = item.lowest ?? 0,
                            DayHigh = item.highest ?? 0
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller's own model comes back with ErrCode and the exception's message.
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
            }
            return listModel;
        }
    }
}
