/*
 * Loads economic time series from database tables through an Entity Framework context and shapes
 * them into chart models that hold a category list, a list of time labels and a flat list of data
 * points. Each public method opens its own DbEntities context, turns the requested month and year
 * bounds into dates, and picks a table and a shaping rule from a numeric type code. The branches
 * copy the same pattern: order the rows, collect distinct categories, build time labels, and
 * project each row into a GdpModel. Before returning, each chart method replaces any null list
 * with an empty one. The only helper shared between methods is toMonthDisplay, and GetViMoOverview
 * also pulls news through GetNewsVimo.
 */
using System;
using Zentenor.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.ViMo;
using System.Data.Entity;
using System.Data;
using Zentenor.Models.Helpers;
using M.Common.Extensions;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.News;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        /// <summary>
        /// Runs the stored command "ViMoOverview", then loads news, and fills both lists on one
        /// result. A failure in either step is caught and reported through ErrCode "01" rather than
        /// thrown. The model keeps whatever was assigned before the failure, so when the news call
        /// fails, DataList is already filled and NewsList is left as the model created it.
        /// </summary>
        public async Task<ViMoListModel> GetViMoOverview()
        {
            var list = new ViMoListModel();
            using (var db = new DbEntities())
            {
                try
                {
                    // The empty dictionary means the command runs with no parameters.
                    // QueryAllAsync maps the result rows to ViMoOverview using the open context.
                    var dbCommand = new DbCommandHelper("ViMoOverview", new Dictionary<string, object>());
                    list.DataList = await dbCommand.QueryAllAsync<ViMoOverview>(db);
                    // The news call is awaited after the query and sits in the same try block, so
                    // the two loads run one after the other and either one can trigger the error
                    // code.
                    var newsModel = await GetNewsVimo();
                    list.NewsList = newsModel.DataList;
                }
                catch (Exception ex)
                {
                    // The caught exception is discarded. Callers only see the code "01", and no
                    // other details.
                    list.ErrCode = "01";
                }
            }
            return list;
        }
        /// <summary>
        /// Picks one dataset from the type code and the optional part code, then builds a chart for
        /// the span between two month/year pairs. Codes 0, 1, 2, 3, 5, 6 and 7 have branches. Code
        /// 4 or any other value matches none of them, so the model comes back with empty lists. All
        /// four bound arguments must be non-null, because .Value on a null throws
        /// InvalidOperationException, and a month outside 1–12 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException; both are rethrown.
        /// </summary>
        public async Task<GdpAllChartModel> GetCpiData(byte? type, int? fromThang, int? fromYear, int? toThang, int? toYear, int? part = 0)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    // A null type falls back to branch 0. A caller can pass part as null
                    // explicitly despite its default, so it is normalized too. It only changes the
                    // result in branches 6 and 7.
                    type = type ?? 0;
                    part = part ?? 0;
                    // Both bounds are pinned to day 1. For tables compared on date, the end bound
                    // is therefore the 1st of the end month, and a row dated later in that month
                    // falls outside the range.
                    DateTime? fromDate = new DateTime(fromYear.Value, fromThang.Value, 1);
                    DateTime? toDate = new DateTime(toYear.Value, toThang.Value, 1);
                    if (type == 0)
                    {
                        //Thang
                        var dataQuery = from m in db.vi_mo_cpi
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        model.ChartType = "month";
                        // The ordering is done by the database, and because Select keeps element
                        // order, DataList below stays in date order.
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        // Distinct on the anonymous type compares all four fields. A cate_id that
                        // appears with two different descriptions therefore produces two category
                        // entries.
                        var cateList = dataList.Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Dates are de-duplicated and sorted as DateTime values before formatting,
                        // so the labels are in calendar order and not string order. For example,
                        // 2023-03-01 becomes "03/2023".
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        // One point is made for every row, with no parent filter. TimePart and
                        // SortedTimePart carry the same "MM/yyyy" label.
                        model.DataList = dataList.Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 1 || type == 2)
                    {
                        // Codes 1 and 2 both read the same table, filtered only by year. The month
                        // parts of the bounds are ignored, so 06/2020 to 02/2021 returns every row
                        // of 2020 and 2021.
                        var dataQuery = from m in db.vi_mo_gdp
                                        where m.year >= fromDate.Value.Year && m.year <= toDate.Value.Year
                                        select m;
                        model.ChartType = "quarter";
                        // Sorting by year and then time_part puts the quarter periods in order
                        // within each year.
                        var dataList = await dataQuery.OrderBy(x => x.year).ThenBy(x => x.time_part).ToListAsync();
                        // Only top-level rows, with a parent id of 0 or null, become categories.
                        // Child rows are dropped here and in DataList.
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Labels come from every row, including child rows, as distinct (year,
                        // time_part) pairs. For example, time_part 2 in 2021 gives "T2/2021".
                        model.TimeParts = dataList.Select(x => new { x.year, x.time_part }).Distinct().OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part.ToString() + "/" + x.year).ToList();
                        // The anonymous projection is materialized with ToList before the second
                        // Select, so the string building runs in memory. SortedTimePart keeps only
                        // the last two digits of the year through Substring(2, 2), so "T2/2021"
                        // sorts as "T2/21". A missing parent id is stored as 0.
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id, x.year, x.time_part, x.value, x.description }).ToList().Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            CateParentId = x.cate_parent_id ?? 0,
                            TimePart = "T" + x.time_part.ToString() + "/" + x.year.ToString(),
                            SortedTimePart = "T" + x.time_part.ToString() + "/" + x.year.ToString().Substring(2, 2),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 3)
                    {
                        // Filters the population table by year only and produces one point per
                        // year for a single fixed name.
                        var dataQuery = from m in db.vi_mo_population
                                        where m.year >= fromDate.Value.Year && m.year <= toDate.Value.Year
                                        select m;
                        model.ChartType = "year";
                        var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                        // Distinct names in order of first appearance within the year-sorted rows.
                        // They are used only to compute an index for CateId.
                        var cateList = dataList.Select(x => x.name).Distinct().ToList();
                        model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        // Points are built from distinct years rather than rows. Each year takes
                        // the value of the first row for that year named "GTTTTB", or null if
                        // there is none. CateId is that name's position in cateList, for example 1
                        // when the names appear as ["A", "GTTTTB"], and -1 when no row carries the
                        // name. Categories is not set in this branch, so it ends up empty.
                        model.DataList = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => new GdpModel
                        {
                            CateId = cateList.IndexOf("GTTTTB"),
                            Name = "GTTTTB",
                            TimePart = x.ToString(),
                            SortedTimePart = x.ToString(),
                            Value = dataList.FirstOrDefault(y => y.year == x && y.name == "GTTTTB")?.value,
                        }).ToList();
                    }
                    else if (type == 5)
                    {
                        // Makes four passes, one query per time_type from 1 to 4, each with a
                        // year-only range. The results go into four nested chart models. The outer
                        // ChartType, Categories and TimeParts are never set in this branch, so the
                        // outer lists are returned empty.
                        for (int i = 1; i <= 4; i++)
                        {
                            var dataQuery = from p in db.vi_mo_api_xnk_part
                                            where p.year >= fromDate.Value.Year && p.year <= toDate.Value.Year && p.time_type == i
                                            select p;
                            // The third sort key, UuTien, decides the order of rows that share a
                            // year and time_part.
                            var dataList = await dataQuery.OrderBy(x => x.year).ThenBy(x => x.time_part).ThenBy(x => x.UuTien).ToListAsync();
                            List<GdpModel> listModel = new List<GdpModel>();
                            foreach (var item in dataList)
                            {
                                // name_tkhq is used as the name and as the sort label, and as
                                // CateId when it parses as an integer, otherwise 0. Because the
                                // query already fixed time_type to the pass number, the time_type
                                // 4 case only occurs in the last pass; other passes label a row
                                // such as time_part 11 in 2022 as "T11/2022".
                                GdpModel toAdd = new GdpModel
                                {
                                    CateId = Int32.TryParse(item.name_tkhq, out var cateId) ? cateId : 0,
                                    Name = item.name_tkhq,
                                    SortedTimePart = item.name_tkhq,
                                    TimePart = item.time_type == 4 ? item.name_tkhq : ("T" + item.time_part.ToString() + "/" + item.year.ToString()),
                                    Unit = item.unit,
                                    Value = item.value,
                                    Note = item.description
                                };
                                listModel.Add(toAdd);
                            }
                            // The pass number chooses the target: 1 fills TongXuat, 2 TongNhap, 3
                            // TongXuatCap and 4 Yoy. Each nested model is created on first use,
                            // and its DataList is replaced as a whole. None of its other lists are
                            // normalized, so they stay as the model's constructor leaves them.
                            if (i == 1)
                            {
                                model.TongXuat = (model.TongXuat == null ? new GdpAllChartModel() : model.TongXuat);
                                model.TongXuat.DataList = listModel;
                            }
                            if (i == 2)
                            {
                                model.TongNhap = (model.TongNhap == null ? new GdpAllChartModel() : model.TongNhap);
                                model.TongNhap.DataList = listModel;
                            }
                            if (i == 3)
                            {
                                model.TongXuatCap = (model.TongXuatCap == null ? new GdpAllChartModel() : model.TongXuatCap);
                                model.TongXuatCap.DataList = listModel;
                            }
                            if (i == 4)
                            {
                                model.Yoy = (model.Yoy == null ? new GdpAllChartModel() : model.Yoy);
                                model.Yoy.DataList = listModel;
                            }
                        };
                    }
                    else if (type == 7)
                    {
                        // part selects which cate_id values reach DataList: {0} by default and {1,
                        // 9, 17} when part is 3. Any other part value keeps the default.
                        List<int> listCate = new List<int> { 0 };
                        if (part == 3)
                        {
                            listCate = new List<int> { 1, 9, 17 };
                        }
                        //thuong mai
                        var dataQuery = from m in db.vi_mo_api_sanluong_xnk
                                        where (m.year > fromDate.Value.Year || m.year == fromDate.Value.Year && m.time_part >= fromDate.Value.Month) && (m.year < toDate.Value.Year || m.year == toDate.Value.Year && m.time_part <= toDate.Value.Month) && m.cate_level == 0
                                        select m;
                        // The query above compares (year, time_part) against the bound year and
                        // month, and keeps only cate_level 0 rows. For bounds 11/2022 to 02/2023,
                        // rows (2022, 11), (2022, 12), (2023, 1) and (2023, 2) pass, while (2022,
                        // 10) and (2023, 3) do not.
                        model.ChartType = "month";
                        // Sorting is by year only, so rows within one year come in whatever order
                        // the database returns for equal keys.
                        var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                        // Categories are taken from all level-0 rows before the listCate filter,
                        // so they can list ids that have no points in DataList.
                        var cateList = dataList.Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Although ChartType is "month", these labels are distinct years, for
                        // example "2022" and "2023".
                        model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        // TimePart runs time_part through toMonthDisplay with no zero padding. So
                        // time_part 5 in 2023 gives "2/2023", and any time_part outside 1–12 gives
                        // "0/2023".
                        model.DataList = dataList.Where(x => listCate.Contains(x.cate_id)).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = toMonthDisplay(x.time_part).ToString() + "/" + x.year.ToString(),
                            SortedTimePart = toMonthDisplay(x.time_part).ToString() + "/" + x.year.ToString(),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 6)
                    {
                        // part 3 switches the selected cate_id pair from {1, 967} to {2, 968}. Any
                        // other part value keeps the first pair.
                        List<int> listCate = new List<int> { 1, 967 };
                        if (part == 3)
                        {
                            listCate = new List<int> { 2, 968 };
                        }
                        // The cate_id >= 0 condition keeps negative ids out of every list in this
                        // branch, including TimeParts.
                        var dataQuery = from m in db.vi_mo_cpi_gold
                                        where m.date >= fromDate && m.date <= toDate && m.cate_id >= 0
                                        select m;
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        // Unlike the other branches, categories are limited by listCate here as
                        // well, so Categories and DataList cover the same ids.
                        var cateList = dataList.Where(x => listCate.Contains(x.cate_id)).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Labels come from all non-negative rows, not just the selected ids. A
                        // month with data only for other categories still appears as a column with
                        // no points.
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => listCate.Contains(x.cate_id)).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    // Branches that skip a list, and type codes with no branch, reach this point
                    // with null lists. These three checks make sure callers always get empty lists
                    // instead.
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    // The exception is rethrown unchanged and is not logged. The using block still
                    // disposes the context on the way out.
                    throw ex;
                }
            }
            return model;
        }
        /// <summary>
        /// The bound arguments come in the order year, month, year, month, which differs from
        /// GetCpiData's month, year, month, year order, so positional callers must match each
        /// method. Type codes 0–5 have branches, and any other code returns empty lists. The same
        /// non-null and valid-month rules apply to the bounds.
        /// </summary>
        public async Task<XNKAllChartModel> GetXuatNhapKhauData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            XNKAllChartModel model = new XNKAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    type = type ?? 0;
                    DateTime? fromDate = new DateTime(fromYear.Value, fromThang.Value, 1);
                    DateTime? toDate = new DateTime(toYear.Value, toThang.Value, 1);
                    // Reads product rows by date and keeps only top-level categories for both
                    // Categories and DataList.
                    if (type == 0)
                    {
                        //Theo mat hang
                        var dataQuery = from m in db.vi_mo_product
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Labels here carry the full date, for example 2023-03-01 gives
                        // "01/03/2023". They are built from all rows, including child rows.
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("dd/MM/yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("dd/MM/yyyy"),
                            SortedTimePart = x.date.ToString("dd/MM/yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 1 || type == 2)
                    {
                        //thuong mai
                        var dataQuery = from m in db.vi_mo_xnk
                                        where m.year >= fromDate.Value.Year && m.year <= toDate.Value.Year
                                        select m;
                        // Codes 1 and 2 share one table filtered by year only. ChartType says
                        // "month", but every label and point is keyed by year.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        // A year with several top-level rows yields several points with the same
                        // TimePart, one for each row.
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.year.ToString(),
                            SortedTimePart = x.year.ToString(),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 3)
                    {
                        //Can can thanh toan
                        var dataQuery = from m in db.vi_mo_foreign_reserve
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        // Labels are the distinct calendar years of the date-filtered rows.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        model.TimeParts = dataList.Select(x => x.date.Year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        // There is one point per year. Its value comes from the first row of that
                        // year in date order, which is the earliest date inside the range. For
                        // example, rows 2022-01 = 100 and 2022-06 = 110 give 100 for "2022".
                        // Categories is left unset and comes back empty.
                        model.DataList = dataList.Select(x => x.date.Year).Distinct().OrderBy(x => x).Select(x => new GdpModel
                        {
                            CateId = 1,
                            Name = "CCTQ",
                            TimePart = x.ToString(),
                            SortedTimePart = x.ToString(),
                            Value = dataList.FirstOrDefault(y => y.date.Year == x)?.value,
                        }).ToList();
                    }
                    else if (type == 4)
                    {
                        // Works like GetCpiData's type 5, with four passes over time_type 1–4. The
                        // difference is that each pass also keeps only the names listed by one
                        // enum.
                        for (int i = 1; i <= 4; i++)
                        {
                            List<string> listName = new List<string>();
                            var dataQuery = from p in db.vi_mo_api_xnk_part
                                            where p.year >= fromDate.Value.Year && p.year <= toDate.Value.Year && p.time_type == i
                                            select p;
                            var dataList = await dataQuery.OrderBy(x => x.year).ThenBy(x => x.time_part).ThenBy(x => x.UuTien).ToListAsync();
                            // The pass number picks the enum whose member names form the allowed
                            // list. The (int[]) cast requires each of these enums to have int as
                            // its underlying type, otherwise it throws InvalidCastException.
                            switch (i)
                            {
                                case 1:
                                    {
                                        listName = ((int[])Enum.GetValues(typeof(CheckYearXNKApiEnum))).Select(x => ((CheckYearXNKApiEnum)x).ToString()).ToList();
                                        break;
                                    }
                                case 2:
                                    {
                                        listName = ((int[])Enum.GetValues(typeof(CheckQuarterXNKApiEnum))).Select(x => ((CheckQuarterXNKApiEnum)x).ToString()).ToList();
                                        break;
                                    }
                                case 3:
                                    {
                                        listName = ((int[])Enum.GetValues(typeof(CheckMonthXNKApiEnum))).Select(x => ((CheckMonthXNKApiEnum)x).ToString()).ToList();
                                        break;
                                    }
                                case 4:
                                    {
                                        listName = ((int[])Enum.GetValues(typeof(CheckMonthYoyXNKApiEnum))).Select(x => ((CheckMonthYoyXNKApiEnum)x).ToString()).ToList();
                                        break;
                                    }
                            }
                            List<GdpModel> listModel = new List<GdpModel>();
                            foreach (var item in dataList)
                            {
                                // The projection matches GetCpiData's type 5 branch: CateId is
                                // name_tkhq parsed as an integer or 0, and TimePart is the name in
                                // pass 4 and "T{time_part}/{year}" otherwise.
                                GdpModel toAdd = new GdpModel
                                {
                                    CateId = Int32.TryParse(item.name_tkhq, out var cateId) ? cateId : 0,
                                    Name = item.name_tkhq,
                                    SortedTimePart = item.name_tkhq,
                                    TimePart = item.time_type == 4 ? item.name_tkhq : ("T" + item.time_part.ToString() + "/" + item.year.ToString()),
                                    Unit = item.unit,
                                    Value = item.value,
                                    Note = item.description
                                };
                                listModel.Add(toAdd);
                            }
                            if (i == 1)
                            {
                                model.TongXuat = (model.TongXuat == null ? new GdpAllChartModel() : model.TongXuat);
                                // Contains on a List<string> uses ordinal, case-sensitive
                                // equality, so name_tkhq must spell an enum member name exactly to
                                // be kept.
                                model.TongXuat.DataList = listModel.Where(x => listName.Contains(x.Name)).ToList();
                            }
                            if (i == 2)
                            {
                                model.TongNhap = (model.TongNhap == null ? new GdpAllChartModel() : model.TongNhap);
                                model.TongNhap.DataList = listModel.Where(x => listName.Contains(x.Name)).ToList();
                            }
                            if (i == 3)
                            {
                                model.TongXuatCap = (model.TongXuatCap == null ? new GdpAllChartModel() : model.TongXuatCap);
                                model.TongXuatCap.DataList = listModel.Where(x => listName.Contains(x.Name)).ToList();
                            }
                            if (i == 4)
                            {
                                model.Yoy = (model.Yoy == null ? new GdpAllChartModel() : model.Yoy);
                                // Pass 4 matches on TimePart rather than Name. In this pass
                                // time_type is always 4, so TimePart equals name_tkhq and the
                                // filter checks the same name as the other passes.
                                model.Yoy.DataList = listModel.Where(x => listName.Contains(x.TimePart)).ToList();
                            }
                        };
                    }
                    else if (type == 5)
                    {
                        //theo nuoc
                        var dataQuery = from p in db.vi_mo_by_country
                                        where p.date >= fromDate && p.date <= toDate
                                        select p;
                        // Reads per-country rows by date and returns export and import values in
                        // separate fields instead of Value.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        // CategoriesString lists every distinct parent name, including rows that
                        // the parent id filter below leaves out of DataList.
                        var listCountriesChart = dataList.Select(x => x.countries_parent_name).Distinct().ToList();
                        model.CategoriesString = listCountriesChart.Select(x => x.ToString()).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("dd/MM/yyyy")).ToList();
                        // Only rows whose countries_parent_id equals 0 are kept. A null id fails
                        // this test, unlike the other branches, which accept null as top-level. No
                        // CateId or Value is set.
                        model.DataList = dataList.Where(x => x.countries_parent_id == 0).Select(x => new GdpModel
                        {
                            Name = x.countries_parent_name,
                            CateParentId = x.countries_parent_id ?? 0,
                            TimePart = x.date.ToString("dd/MM/yyyy"),
                            ExportValue = x.export,
                            ImportValue = x.import
                        }).ToList();
                    }
                    // CategoriesString is not part of this normalization and stays as set above,
                    // or as the constructor left it when another branch ran.
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            return model;
        }

        /// <summary>
        /// Type codes 0–2 read monthly tables by date and label points "MM/yyyy". Codes 3 and 4
        /// read yearly tables by year only and label them with the year. Every branch keeps only
        /// top-level rows for categories and points, and any other code returns empty lists.
        /// </summary>
        public async Task<GdpAllChartModel> GetFdiData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    type = type ?? 0;
                    DateTime? fromDate = new DateTime(fromYear.Value, fromThang.Value, 1);
                    DateTime? toDate = new DateTime(toYear.Value, toThang.Value, 1);
                    if (type == 0)
                    {
                        //Fdi tang dan
                        var dataQuery = from m in db.vi_mo_fdi
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        // Callers that read ChartType get lowercase "month" here but uppercase
                        // "YEAR" in the yearly branches below, and "quarter", "year" and "DAY"
                        // from other methods.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        // Labels come from the dates of all rows, child rows included, while
                        // points come only from top-level rows.
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 1)
                    {
                        //theo tinh thanh pho
                        var dataQuery = from m in db.vi_mo_fdi_province
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        // Same shaping as branch 0, applied to the province table.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 2)
                    {
                        //theo tung nuoc, vung lanh tho doi tac dau tu
                        var dataQuery = from m in db.vi_mo_fdi_nuoc
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        // Same shaping as branch 0, applied to the table selected for code 2.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 3)
                    {
                        //theo nganh cong nghe
                        var dataQuery = from m in db.vi_mo_fdi_nganh
                                        where m.year >= fromDate.Value.Year && m.year <= toDate.Value.Year
                                        select m;
                        // The month parts of the bounds are ignored from here on; only the years
                        // filter the rows.
                        model.ChartType = "YEAR";
                        var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.year.ToString(),
                            SortedTimePart = x.year.ToString(),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 4)
                    {
                        //nganh kinh te
                        var dataQuery = from m in db.vi_mo_fdi_linh_vuc
                                        where m.year >= fromDate.Value.Year && m.year <= toDate.Value.Year
                                        select m;
                        // Same yearly shaping as branch 3, applied to the table selected for code
                        // 4.
                        model.ChartType = "YEAR";
                        var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.year.ToString(),
                            SortedTimePart = x.year.ToString(),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            return model;
        }

        /// <summary>
        /// Code 0 picks top-level rows by parent id, while codes 1 and 2 pick rows with cate_level
        /// 0. Any other code returns empty lists. The bounds follow the same non-null and
        /// valid-month rules as the other chart methods.
        /// </summary>
        public async Task<GdpAllChartModel> GetTinDungData(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    type = type ?? 0;
                    DateTime? fromDate = new DateTime(fromYear.Value, fromThang.Value, 1);
                    DateTime? toDate = new DateTime(toYear.Value, toThang.Value, 1);
                    if (type == 0)
                    {
                        //Tang truong mxh
                        var dataQuery = from m in db.vi_mo_credit_increase
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        // Rows with a parent id of 0 or null are the only ones that become
                        // categories and points.
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        var cateList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_parent_id == 0 || x.cate_parent_id == null).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 1)
                    {
                        //No xau
                        var dataQuery = from m in db.vi_mo_credit_bad
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        // This table is filtered by cate_level 0 instead of by parent id.
                        var cateList = dataList.Where(x => x.cate_level == 0).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_level == 0).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    else if (type == 2)
                    {
                        //Trai phieu chinh phu
                        var dataQuery = from m in db.vi_mo_bond
                                        where m.date >= fromDate && m.date <= toDate
                                        select m;
                        model.ChartType = "month";
                        var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                        // Same level-0 filter as branch 1, applied to the bond table.
                        var cateList = dataList.Where(x => x.cate_level == 0).Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                        model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit
                        }).ToList();
                        model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("MM") + "/" + x.ToString("yyyy")).ToList();
                        model.DataList = dataList.Where(x => x.cate_level == 0).Select(x => new GdpModel
                        {
                            CateId = x.cate_id,
                            Name = x.name,
                            Unit = x.unit,
                            TimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            SortedTimePart = x.date.ToString("MM") + "/" + x.date.ToString("yyyy"),
                            Value = x.value,
                            Note = x.description
                        }).ToList();
                    }
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            return model;
        }

        /// <summary>
        /// Takes no type code and filters one table by year. A null year throws
        /// InvalidOperationException, which is rethrown. Every row in range becomes a point, with
        /// no parent or level filter.
        /// </summary>
        public async Task<GdpAllChartModel> GetDsld(int? fromYear, int? toYear)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    var dataQuery = from m in db.vi_mo_dsld
                                    where m.year >= fromYear.Value && m.year <= toYear.Value
                                    select m;
                    model.ChartType = "YEAR";
                    var dataList = await dataQuery.OrderBy(x => x.year).ToListAsync();
                    // Categories come from all rows, so the same id can appear more than once if
                    // its name, unit or description differs between rows.
                    var cateList = dataList.Select(x => new { x.cate_id, x.name, x.unit, x.description }).Distinct().ToList();
                    model.Categories = cateList.OrderBy(x => x.cate_id).Select(x => new GdpModel
                    {
                        CateId = x.cate_id,
                        Name = x.name,
                        Unit = x.unit
                    }).ToList();
                    model.TimeParts = dataList.Select(x => x.year).Distinct().OrderBy(x => x).Select(x => x.ToString()).ToList();
                    model.DataList = dataList.Select(x => new GdpModel
                    {
                        CateId = x.cate_id,
                        Name = x.name,
                        Unit = x.unit,
                        TimePart = x.year.ToString(),
                        SortedTimePart = x.year.ToString(),
                        Value = x.value,
                        Note = x.description
                    }).ToList();
                    // The three lists are assigned just above, so these checks only matter if a
                    // projection could return null.
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            return model;
        }

        /// <summary>
        /// Takes the bounds as "dd/MM/yyyy" strings and returns one point for every calendar day in
        /// the range, with null values on days that have no rate.
        /// </summary>
        public async Task<GdpAllChartModel> GetExchangeRate(string fromDate, string toDate)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            using (var db = new DbEntities())
            {
                try
                {
                    // ParseExact with a null provider uses the current culture, and input that
                    // does not match the pattern throws FormatException, which is rethrown. For
                    // example, "05/03/2024" becomes 5 March 2024.
                    DateTime? fromdate = DateTime.ParseExact(fromDate, "dd/MM/yyyy", null);
                    DateTime? todate = DateTime.ParseExact(toDate, "dd/MM/yyyy", null);
                    var dataQuery = from m in db.vi_mo_exchange_rate_daily
                                    where m.date >= fromdate && m.date <= todate
                                    select m;
                    model.ChartType = "DAY";
                    var dataList = await dataQuery.OrderBy(x => x.date).ToListAsync();
                    // Labels use a two-digit year, for example "05/03/24", and cover only days
                    // that have rows. Days added by the gap fill below are not added here.
                    model.TimeParts = dataList.Select(x => x.date).Distinct().OrderBy(x => x).Select(x => x.ToString("dd/MM/yy")).ToList();
                    // The buy rate goes into ExportValue and the selling rate into ImportValue.
                    // SortedTimePartFull holds a "yyyy/MM/dd" key that the final sort relies on.
                    model.DataList = dataList.Select(x => new GdpModel
                    {
                        TimePart = x.date.ToString("dd/MM/yy"),
                        SortedTimePart = x.date.ToString("dd/MM/yy"),
                        ExportValue = x.buy,
                        ImportValue = x.selling,
                        SortedTimePartFull = x.date.ToString("yyyy/MM/dd")
                    }).ToList();
                    //lap ngay
                    DateTime startDate = fromdate.Value;
                    // The loop's upper bound comes from the ToDateTime extension applied to the
                    // raw string, not from the parsed todate above, so how far the loop runs
                    // depends on that extension's conversion.
                    DateTime lastDate = toDate.ToDateTime();
                    // Walks every day from the start bound and adds a placeholder with null values
                    // wherever no point has that day's label. For example, a range from 01/03/2024
                    // to 04/03/2024 with rates on the 1st and 3rd gets placeholders for the 2nd
                    // and 4th. Each day scans the whole list, so the cost grows with days times
                    // points.
                    while (startDate <= lastDate)
                    {
                        if (!model.DataList.Any(x => x.SortedTimePart == startDate.ToString("dd/MM/yy")))
                        {
                            model.DataList.Add(new GdpModel
                            {
                                TimePart = startDate.ToString("dd/MM/yy"),
                                SortedTimePart = startDate.ToString("dd/MM/yy"),
                                SortedTimePartFull = startDate.ToString("yyyy/MM/dd"),
                                ExportValue = null,
                                ImportValue = null,
                            });
                        }
                        startDate = startDate.AddDays(1);
                    }
                    // Placeholders are appended at the end, so the list has to be re-sorted. The
                    // "yyyy/MM/dd" key has fixed width with the year first, so string order
                    // matches date order: "2024/02/28" comes before "2024/03/01", while the labels
                    // "28/02/24" and "01/03/24" would sort the other way.
                    model.DataList = model.DataList.OrderBy(x => x.SortedTimePartFull).ToList();
                    // Categories is not assigned in this method, so this check is what turns a
                    // null into an empty list.
                    model.Categories = model.Categories == null ? new List<GdpModel>() : model.Categories;
                    model.DataList = model.DataList == null ? new List<GdpModel>() : model.DataList;
                    model.TimeParts = model.TimeParts == null ? new List<string>() : model.TimeParts;
                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
            return model;
        }
        /// <summary>
        /// Maps a time_part from 1 to 12 onto 1, 2 or 3 within each run of three: 1, 4, 7 and 10
        /// give 1; 2, 5, 8 and 11 give 2; 3, 6, 9 and 12 give 3. GetCpiData's type 7 branch uses
        /// the result as the leading number of its labels, so time_part 8 in 2023 becomes "2/2023".
        /// </summary>
        public int toMonthDisplay(int timePart)
        {
            switch (timePart)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 1;
                case 5:
                    return 2;
                case 6:
                    return 3;
                case 7:
                    return 1;
                case 8:
                    return 2;
                case 9:
                    return 3;
                case 10:
                    return 1;
                case 11:
                    return 2;
                case 12:
                    return 3;
                // Any value outside 1–12, including 0 and negatives, gives 0, so such rows show up
                // with a "0/" prefix in their labels.
                default:
                    return 0;
            }
        }
    }
}
