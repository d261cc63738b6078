/*
 * Builds chart models for the ViMo GDP view from vimo_data rows of type 5, joined to their type-5
 * vimo_cate categories. Each method loads the rows inside a date window, orders them by year and
 * then time_part, which serves as the month, and builds two label lists from them. Rows are then
 * grouped per category: each group becomes a GdpModel holding its values formatted to two
 * decimals, and four chosen category ids also feed the numeric series Value1 to Value4. An
 * exception does not propagate; it is reported through ErrCode "01" and the exception message.
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models.FormModel.Common;
using System.Data.Entity;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        /// <summary>
        /// Only a null or zero type runs the query; any other type returns an empty model. A
        /// missing year or month falls back to the current one, so a call with no arguments covers
        /// just the current month.
        /// </summary>
        public async Task<GdpAllChartModel> GdpAllChart(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            var re = new GdpAllChartModel();
            if ((type ?? 0) == 0)
            {
                try
                {
                    using (var db = new DbEntities())
                    {
                        // Both bounds are first-of-month dates, so the filter is inclusive on
                        // whole months: from 2020/3 to 2021/2 keeps rows dated 2020-03-01 through
                        // 2021-02-01. A month outside 1–12 makes the DateTime constructor throw,
                        // and the catch below reports it.
                        var fromDate = (new DateTime(fromYear ?? DateTime.Now.Year, fromThang ?? DateTime.Now.Month, 1)).Date;
                        var toDate = (new DateTime(toYear ?? DateTime.Now.Year, toThang ?? DateTime.Now.Month, 1)).Date;
                        // The date for each row is composed from its year and time_part inside the
                        // database query. The join drops rows whose category is missing or not of
                        // type 5.
                        var data = await db.vimo_data.Where(x => x.type == 5 && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) >= fromDate && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) <= toDate).Join(db.vimo_cate.Where(x => x.type == 5), p => p.cate_id, q => q.id, (p,q) => new { p.cate_id, p.year, p.time_part, p.value, p.unit, q.name, p.cate_parent_id }).ToListAsync();
                        var ordered = data.OrderBy(x => x.year).ThenBy(x => x.time_part);
                        // Labels look like "T3/2020". Distinct keeps the first occurrence of each
                        // label, so the list follows the year and time_part order.
                        re.Header = ordered.Select(x => "T" + x.time_part + "/" + x.year).Distinct().ToList();
                        // This is the same label with a two-digit year, so 2020 with time_part 3
                        // gives "T3/20".
                        re.Time = ordered.Select(x => "T" + x.time_part + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();

                        // Unit and parent id are part of the grouping key. A category whose rows
                        // differ in either of them therefore appears more than once, and each
                        // entry holds its own values.
                        foreach (var item in data.GroupBy(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id }).Select(x => new GdpModel { CateId = x.Key.cate_id, Name = x.Key.name, Unit = x.Key.unit, CateParentId = (x.Key.cate_parent_id ?? 0) }).ToList())
                        {
                            var m = new GdpModel
                            {
                                CateId = item.CateId,
                                Name = item.Name,
                                Unit = item.Unit,
                            };
                            // Values are taken in date order. ListByCate lines up position by
                            // position with Header only when the category has a row for every
                            // period.
                            foreach (var z in data.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                            {
                                // Only these four category ids feed the raw decimal series. Each
                                // series comes from a single category's loop, so it is
                                // chronological. A null value throws at .Value, and the catch
                                // turns that into error "01".
                                if (item.CateId == Constants.Cate.GdpTab_GdpTang)
                                {
                                    re.Value.Value1.Add(z.value.Value);
                                }
                                if (item.CateId == Constants.Cate.GdpTab_DichVu)
                                {
                                    re.Value.Value2.Add(z.value.Value);
                                }
                                if (item.CateId == Constants.Cate.GdpTab_TongVon)
                                {
                                    re.Value.Value3.Add(z.value.Value);
                                }
                                if (item.CateId == Constants.Cate.GdpTab_XuatKhau)
                                {
                                    re.Value.Value4.Add(z.value.Value);
                                }
                                // "N2" formats with the current culture, so 1234.5 becomes
                                // "1,234.50" under en-US.
                                m.ListByCate.Add(new ItemValue
                                {
                                    Value = z.value.Value.ToString("N2"),
                                });
                            }
                            re.DataList.Add(m);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The partly filled model is still returned, together with the error code and
                    // message.
                    re.ErrCode = "01";
                    re.Message = ex.Message;
                }
                return re;
            }
            return re;
        }

        /// <summary>
        /// The window is whole years, from January of fromYear through December of toYear, and only
        /// rows whose cate_id is in listCateId are kept. An empty list matches no rows and yields
        /// an empty model.
        /// </summary>
        public async Task<GdpAllChartModel> GdpTab(int? fromYear, int? toYear, List<int> listCateId)
        {
            var re = new GdpAllChartModel();

            try
            {
                using (var db = new DbEntities())
                {
                    // Both sides of each comparison use day 1 at hour 1, so the upper bound of
                    // December 1 still admits December rows.
                    var data = await db.vimo_data.Where(x => x.type == 5 && (DbFunctions.CreateDateTime(x.year, x.time_part, 1, 1, 0, 0) >= DbFunctions.CreateDateTime(fromYear, 1 , 1, 1, 0, 0) && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 1, 0, 0) <= DbFunctions.CreateDateTime(toYear, 12 , 1, 1, 0, 0)) && listCateId.Contains(x.cate_id)).Join(db.vimo_cate.Where(x => x.type == 5), p => p.cate_id, q => q.id, (p,q) => new { p.cate_id, p.year, p.time_part, p.value, p.unit, q.name, p.cate_parent_id }).ToListAsync();
                    // The list is sorted before the labels are built, so Header and Time come out
                    // in chronological order.
                    data = data.OrderBy(x => x.year).ThenBy(x => x.time_part).ToList();
                    re.Header = data.Select(x => "T" + x.time_part + "/" + x.year).Distinct().ToList();
                    re.Time = data.Select(x => "T" + x.time_part + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();

                    // The grouping is the same as in GdpAllChart: the key includes unit and parent
                    // id.
                    foreach (var item in data.GroupBy(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id }).Select(x => new GdpModel { CateId = x.Key.cate_id, Name = x.Key.name, Unit = x.Key.unit, CateParentId = (x.Key.cate_parent_id ?? 0) }).ToList())
                    {
                        var m = new GdpModel
                        {
                            CateId = item.CateId,
                            Name = item.Name,
                            Unit = item.Unit,
                        };
                        foreach (var z in data.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                        {
                           
                            // These are the same four category-to-series mappings as in
                            // GdpAllChart.
                            if (item.CateId == Constants.Cate.GdpTab_GdpTang)
                            {
                                re.Value.Value1.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_DichVu)
                            {
                                re.Value.Value2.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_TongVon)
                            {
                                re.Value.Value3.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_XuatKhau)
                            {
                                re.Value.Value4.Add(z.value.Value);
                            }
                            // Each formatted value is stored alongside its category entry, in date
                            // order.
                            m.ListByCate.Add(new ItemValue
                            {
                                Value = z.value.Value.ToString("N2"),
                            });
                        }
                        re.DataList.Add(m);
                    }
                }
            }
            catch (Exception ex)
            {
                re.ErrCode = "01";
                re.Message = ex.Message;
            }
            return re;
        }

        /// <summary>
        /// The year window matches GdpTab, but there is no category filter and unit is not loaded.
        /// Each category id is grouped once, and a different set of four ids feeds the numeric
        /// series.
        /// </summary>
        public async Task<GdpAllChartModel> GdpPieChart(int? fromYear, int? toYear)
        {
            var re = new GdpAllChartModel();
            
            try
            {
                using (var db = new DbEntities())
                {
                    var data = await db.vimo_data.Where(x => x.type == 5 && (DbFunctions.CreateDateTime(x.year, x.time_part, 1, 1, 0, 0) >= DbFunctions.CreateDateTime(fromYear, 1 , 1, 1, 0, 0) && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 1, 0, 0) <= DbFunctions.CreateDateTime(toYear, 12 , 1, 1, 0, 0))).Join(db.vimo_cate.Where(x => x.type == 5), p => p.cate_id, q => q.id, (p, q) => new { p.cate_id, p.year, p.value, p.time_part, q.name }).ToListAsync();
                    data = data.OrderBy(x => x.year).ThenBy(x => x.time_part).ToList();
                    re.Header = data.Select(x => "T" + x.time_part + "/" + x.year).Distinct().ToList();
                    re.Time = data.Select(x => "T" + x.time_part + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();

                    // Grouping by id alone gives one entry per category. The name comes from the
                    // first row of the group, which is never null because groups are non-empty.
                    foreach (var item in data.GroupBy(x => x.cate_id).Select(x => new { CateId = x.Key, Name = x.FirstOrDefault().name }).ToList())
                    {
                        var m = new GdpModel
                        {
                            CateId = item.CateId,
                            Name = item.Name,
                        };
                        foreach (var z in data.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                        {
                            // These four GdpTab_Nghin ids choose which categories fill Value1 to
                            // Value4. A category matching none of them appears only in DataList.
                            if(item.CateId == Constants.Cate.GdpTab_Nghin_Value1)
                            {
                                re.Value.Value1.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_Nghin_Value2)
                            {
                                re.Value.Value2.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_Nghin_Value3)
                            {
                                re.Value.Value3.Add(z.value.Value);
                            }
                            if (item.CateId == Constants.Cate.GdpTab_Nghin_Value4)
                            {
                                re.Value.Value4.Add(z.value.Value);
                            }
                            m.ListByCate.Add(new ItemValue
                            {
                                Value = z.value.Value.ToString("N2"),
                            });
                        }
                        re.DataList.Add(m);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported the same way as in the other methods: code "01" plus the
                // exception message.
                re.ErrCode = "01";
                re.Message = ex.Message;
            }
            return re;
        }
    }
}
