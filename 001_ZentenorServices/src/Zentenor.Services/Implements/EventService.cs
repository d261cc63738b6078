/*
 * Reads stock-event rows from the events table, opening a new DbEntities context on each call, and
 * maps them into EventMdl or EventModel items with date strings and file links. GetEvents filters
 * by code and an optional type/category pair, pages the result and hands the work to RedisHelper
 * under a key with a one-minute lifetime; GetTop10Event returns the newest ten rows for one code.
 * GetEventCoTuc and GetEventDhcd share one shape: they read a date range from SearchParams, filter
 * by category, exchange and code, and page by date_gd_khq. They then fill category-specific fields
 * from the related event_cotuc or event_hop_dhcd row. Each method catches failures, setting
 * ErrCode to "01" and Message to the exception text.
 */
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Event;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    /// <summary>
    /// Has no fields. Each call reads the static_domain setting and opens its own context, so calls
    /// share no state.
    /// </summary>
    public class EventService : IEventService
    {
        /// <summary>
        /// Fills and returns the same listModel that was passed in, so the caller's DataList and
        /// TotalItems are changed in place.
        /// </summary>
        public BasePagingModel<EventMdl> GetEvents(BasePagingModel<EventMdl> listModel)
        {
            try
            {
                var staticDomain = ConfigurationManager.AppSettings["static_domain"];
                var code = listModel.SearchParams["code"]?.ToString() ?? "";
                // type and category must be present and numeric. A missing value becomes "",
                // int.Parse throws, and the catch below returns ErrCode "01".
                var type = int.Parse(listModel.SearchParams["type"]?.ToString() ?? "");
                var category = int.Parse(listModel.SearchParams["category"]?.ToString() ?? "");

                Func<BasePagingModel<EventMdl>> getData = () =>
                {
                    using (var dbContext = new DbEntities())
                    {
                        // The code filter is always applied, so an empty code matches only rows
                        // whose code is the empty string.
                        var query = dbContext.events.Where(x => x.code == code);
                        // A type of 0 turns off both the type and the category filter, so category
                        // has no effect unless type is non-zero.
                        if (type != 0)
                        {
                            query = query.Where(x => x.type == type && x.cate_id == category);
                        }
                        // Newest date_th first, with ties broken by code, so that Skip/Take gives
                        // stable pages. For example, Offset 20 and ItemPerPage 10 return rows 21
                        // to 30.
                        var listData = query.OrderByDescending(x => x.date_th).ThenBy(x => x.code)
                            .Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();


                        // Runs a second query over the same filters without Skip/Take, so
                        // TotalItems counts every match, not just the current page.
                        listModel.TotalItems = query.Count();

                        foreach (var item in listData)
                        {
                            listModel.DataList.Add(new EventMdl()
                            {
                                Code = item.code,
                                Content = item.content,
                                Date_DKCC = item.date_dkcc,
                                Date_GDKHQ = item.date_gd_khq,
                                Date_TH = item.date_th,
                                Note = item.note,
                                Title = item.title,
                                File = string.IsNullOrEmpty(item.file) ? "" : staticDomain + "\\" + item.file,
                            });
                        }

                        return listModel;
                    }
                };

                // The key is formatted from the current page, code, type and category. getData and
                // a one-minute TimeSpan are passed to RedisHelper.Instance.Get, and its result is
                // returned directly.
                return RedisHelper.Instance.Get(string.Format(
                        GenerateKeyRedis.KeyCompanyControl.CompanyEvents,
                        listModel.CurrentPage, code, type, category),
                        getData, new TimeSpan(0, 1, 0));
            }
            catch (Exception ex)
            {
                // On any failure the caller still gets listModel back, with any items added before
                // the error, plus error code "01" and the exception message.
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
            }

            return listModel;
        }
        /// <summary>
        /// Creates its own result model and takes no paging input. It returns at most ten rows for
        /// the given code, ordered by date_th descending.
        /// </summary>
        public async Task<BaseListModel<EventMdl>> GetTop10Event(string code)
        {
            var listModel = new BaseListModel<EventMdl>();
            try
            {
                var staticDomain = ConfigurationManager.AppSettings["static_domain"];

                using (var dbContext = new DbEntities())
                {
                    var listData = await dbContext.events.Where(x => x.code == code)
                        .OrderByDescending(x => x.date_th).Take(10).ToListAsync();

                    foreach (var item in listData)
                    {
                        listModel.DataList.Add(new EventMdl()
                        {
                            Code = item.code,
                            Content = item.content,
                            Date_DKCC = item.date_dkcc,
                            Date_GDKHQ = item.date_gd_khq,
                            Date_TH = item.date_th,
                            Note = item.note,
                            Title = item.title,
                            File = string.IsNullOrEmpty(item.file) ? "" : staticDomain + "\\" + item.file
                        });
                    }

                    // Returning here disposes the context. The return after the catch is reached
                    // only when an exception was caught.
                    return listModel;
                }
            }
            catch (Exception ex)
            {
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
            }

            return listModel;
        }
        /// <summary>
        /// Covers dividend, stock-bonus and share-issue events. The category chosen decides both
        /// the date filter and which event_cotuc fields are copied.
        /// </summary>
        public async Task<BasePagingModel<EventModel>> GetEventCoTuc(BasePagingModel<EventModel> listModel)
        {
            try
            {
                var staticDomain = ConfigurationManager.AppSettings["static_domain"];
                DateTime? fDate;
                DateTime? tDate;
                // If either bound is missing or empty, the range becomes the last 30 days up to
                // the current time, and any value given for the other bound is ignored.
                if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString() ?? "") ||
                    string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString() ?? ""))
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else
                {
                    // Both bounds must parse. If either fails, the BaseException below is caught
                    // by this method and returned as ErrCode "01" with the message "Date invalid".
                    var isFromDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"]?.ToString() ?? "", out fDate);
                    var isToDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"]?.ToString() ?? "", out tDate);

                    if (!isFromDateValid || !isToDateValid)
                    {
                        throw new BaseException("Date invalid");
                    }
                }

                // The date, type and category filters are applied only when cateId is one of these
                // four categories.
                List<int> lstCateIdFromDate = new List<int>() { (int)CoTucEnum.TRA_CO_TUC_BANG_TIEN_MAT, (int)CoTucEnum.THUONG_CO_PHIEU, (int)CoTucEnum.TRA_CO_TUC_BANG_CO_PHIEU, (int)CoTucEnum.PHAT_HANH_THEM };

                var type = int.Parse(listModel.SearchParams["type"]?.ToString() ?? "");
                var cateId = int.Parse(listModel.SearchParams["cateId"]?.ToString() ?? "");
                var code = listModel.SearchParams["code"]?.ToString() ?? "";

                using (var dbContext = new DbEntities())
                {
                    var query = dbContext.events.AsQueryable();

                    // TruncateTime compares dates only, so both ends are inclusive whole days: an
                    // event at any time on the tDate day is included. For a cateId outside the
                    // list, the date range, type and cateId are not applied at all. The query is
                    // then narrowed only by exchangeCode and code.
                    if (lstCateIdFromDate.Contains(cateId))
                    {
                        query = query.Where(x => DbFunctions.TruncateTime(x.date_gd_khq) >= DbFunctions.TruncateTime(fDate)
                        && DbFunctions.TruncateTime(x.date_gd_khq) <= DbFunctions.TruncateTime(tDate)
                        && x.type == type && x.cate_id == cateId);
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeCode"]?.ToString() ?? ""))
                    {
                        var exchangeCode = listModel.SearchParams["exchangeCode"]?.ToString() ?? "";
                        query = query.Where(x => x.exchange_code == exchangeCode);
                    }
                    if (!string.IsNullOrEmpty(code))
                    {
                        query = query.Where(x => x.code == code);
                    }
                    // Pages by ex-rights date (date_gd_khq) descending, then by code, so page
                    // boundaries stay stable.
                    var data = await query.OrderByDescending(x => x.date_gd_khq).ThenBy(x => x.code)
                        .Skip(listModel.Offset).Take(listModel.ItemPerPage).ToListAsync();

                    // TotalItems is set only when the page has rows. An empty page leaves whatever
                    // value listModel already carried.
                    if (data.Count > 0)
                    {
                        listModel.TotalItems = query.Count();
                        // Row numbers continue across pages: with Offset 20 the rows get RowIndex
                        // 21, 22 and so on.
                        var sttIndex = listModel.Offset;
                        foreach (var item in data)
                        {
                            sttIndex += 1;
                            EventModel eventModel = new EventModel()
                            {
                                RowIndex = sttIndex,
                                Id = item.id,
                                Code = item.code,
                                ExchangeCode = item.exchange_code,
                                Date = item.date_th?.ToString("dd-MM-yyyy") ?? "",
                                DateGdkhq = item.date_gd_khq?.ToString("dd-MM-yyyy") ?? "",
                                DateDkcc = item.date_dkcc?.ToString("dd-MM-yyyy") ?? "",
                                Note = item.note,
                                Title = item.title,
                                Content = item.content,
                                FileUrl = item.file != null ? (staticDomain + "\\" + item.file).Replace("\\", "/") : null

                            };

                            // Cash dividends show the rate followed by "%". If there is no
                            // event_cotuc row, the null concatenates to just "%".
                            if (item.cate_id == (int)CoTucEnum.TRA_CO_TUC_BANG_TIEN_MAT)
                            {
                                eventModel.Rate = item.event_cotuc?.rate.ToString() + "%";
                            }
                            if (item.cate_id == (int)CoTucEnum.THUONG_CO_PHIEU || item.cate_id == (int)CoTucEnum.TRA_CO_TUC_BANG_CO_PHIEU)
                            {
                                // The ratio is written as shares-held:shares-received, so values
                                // 10 and 1 give "10:1". A missing event_cotuc row yields ":".
                                eventModel.Rate = item.event_cotuc?.cp_per_receive.ToString() + ":" + item.event_cotuc?.cp_receive.ToString();
                                eventModel.KlDkPh = item.event_cotuc?.kl_dukien_ph.ToString() ?? "";

                            }
                            // Additional issues copy the same ratio and planned volume as the
                            // stock categories, plus the issue price and the transfer and
                            // registration windows as dd-MM-yyyy strings.
                            if (item.cate_id == (int)CoTucEnum.PHAT_HANH_THEM)
                            {
                                eventModel.Rate = item.event_cotuc?.cp_per_receive.ToString() + ":" + item.event_cotuc?.cp_receive.ToString();
                                eventModel.KlDkPh = item.event_cotuc?.kl_dukien_ph.ToString() ?? "";
                                eventModel.GiaPhatHanh = item.event_cotuc?.gia_ph.ToString() ?? "";
                                eventModel.TimeChuyenNhuongFrom = item.event_cotuc?.chuyen_nhuong_date_from?.ToString("dd-MM-yyyy") ?? "";
                                eventModel.TimeChuyenNhuongTo = item.event_cotuc?.chuyen_nhuong_date_to?.ToString("dd-MM-yyyy") ?? "";

                                eventModel.TimeDangKyFrom = item.event_cotuc?.dang_ky_date_from?.ToString("dd-MM-yyyy") ?? "";
                                eventModel.TimeDangKyTo = item.event_cotuc?.dang_ky_date_to?.ToString("dd-MM-yyyy") ?? "";
                            }

                            listModel.DataList.Add(eventModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Items already added stay in DataList when a later row throws, so callers should
                // check ErrCode before using the list.
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
            }

            return listModel;
        }
        /// <summary>
        /// Follows the same structure as GetEventCoTuc, but for shareholder-meeting categories, and
        /// reads meeting details from event_hop_dhcd.
        /// </summary>
        public async Task<BasePagingModel<EventModel>> GetEventDhcd(BasePagingModel<EventModel> listModel)
        {
            try
            {
                var staticDomain = ConfigurationManager.AppSettings["static_domain"];
                DateTime? fDate;
                DateTime? tDate;
                // Uses the same default of the last 30 days when either bound is missing. If both
                // are given, both must parse or the method reports "Date invalid".
                if (string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString() ?? "") ||
                    string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString() ?? ""))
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

                // The three meeting categories that turn on the date, type and cateId filters. Any
                // other cateId leaves those filters off.
                List<int> lstCateIdFromDate = new List<int>() { (int)DhcdEnum.THUONG_NIEN, (int)DhcdEnum.BAT_THUONG, (int)DhcdEnum.LAY_YK_CD };

                var type = int.Parse(listModel.SearchParams["type"]?.ToString() ?? "");
                var cateId = int.Parse(listModel.SearchParams["cateId"]?.ToString() ?? "");
                var code = listModel.SearchParams["code"]?.ToString() ?? "";

                using (var dbContext = new DbEntities())
                {
                    var query = dbContext.events.AsQueryable();

                    if (lstCateIdFromDate.Contains(cateId))
                    {
                        // Also filters on date_gd_khq, not on date_th, with whole-day inclusive
                        // bounds.
                        query = query.Where(x => DbFunctions.TruncateTime(x.date_gd_khq) >= DbFunctions.TruncateTime(fDate)
                        && DbFunctions.TruncateTime(x.date_gd_khq) <= DbFunctions.TruncateTime(tDate)
                        && x.type == type && x.cate_id == cateId);
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeCode"]?.ToString() ?? ""))
                    {
                        var exchangeCode = listModel.SearchParams["exchangeCode"]?.ToString() ?? "";
                        query = query.Where(x => x.exchange_code == exchangeCode);
                    }
                    if (!string.IsNullOrEmpty(code))
                    {
                        query = query.Where(x => x.code == code);
                    }
                    var data = await query.OrderByDescending(x => x.date_gd_khq).ThenBy(x => x.code)
                        .Skip(listModel.Offset).Take(listModel.ItemPerPage).ToListAsync();

                    // As in GetEventCoTuc, TotalItems is refreshed only when the page is not
                    // empty.
                    if (data.Count > 0)
                    {
                        listModel.TotalItems = query.Count();
                        var sttIndex = listModel.Offset;
                        foreach (var item in data)
                        {
                            sttIndex += 1;
                            EventModel eventModel = new EventModel()
                            {
                                RowIndex = sttIndex,
                                Id = item.id,
                                Code = item.code,
                                ExchangeCode = item.exchange_code,
                                Date = item.date_th?.ToString("dd-MM-yyyy") ?? "",
                                DateGdkhq = item.date_gd_khq?.ToString("dd-MM-yyyy") ?? "",
                                DateDkcc = item.date_dkcc?.ToString("dd-MM-yyyy") ?? "",
                                Note = item.event_hop_dhcd?.place,
                                Title = item.title,
                                Content = item.content,
                                FileUrl = item.file != null ? (staticDomain + "\\" + item.file).Replace("\\", "/") : null

                            };


                            // The meeting time is copied only for annual and extraordinary
                            // meetings. Written-opinion events (LAY_YK_CD) leave GioHop unset.
                            if (item.cate_id == (int)DhcdEnum.THUONG_NIEN || item.cate_id == (int)DhcdEnum.BAT_THUONG)
                            {
                                eventModel.GioHop = item.event_hop_dhcd?.time_hop;
                            }

                            listModel.DataList.Add(eventModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are folded into the returned model in the same way as the other methods,
                // with ErrCode "01" and the exception message.
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
            }

            return listModel;
        }
    }
}
