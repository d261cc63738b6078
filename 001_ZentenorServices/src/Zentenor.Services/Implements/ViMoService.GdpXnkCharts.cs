/*
 * Builds chart data for two dashboards from monthly `vimo_data` rows of type 3, joined to
 * `vimo_cate` for their names. Both methods run the same pipeline: filter rows to a first-of-month
 * date range, build period labels, and turn each category into a display row filed by its parent
 * id. Each also collects categories 462 and 463 as two series and subtracts them into a third.
 * They differ in the data level they filter (1 versus 0), in how a null type is treated, and in
 * error handling: `GetGdpChart` rethrows, while `GetXNKChart` returns the model carrying an error
 * code and message.
 */
using M.Common;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        /// <summary>
        /// Returns an empty `GdpAllChartModel` unless `type` is 0, so a caller gets no rows rather
        /// than an error for other types.
        /// </summary>
        public async Task<GdpAllChartModel> GetGdpChart(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            var gdpAllChartModel = new GdpAllChartModel();
            try
            {
                // A null `type` compares as not equal to 0 here, so null also yields the empty
                // model; `GetXNKChart` treats null as 0 instead.
                if (type == 0)
                {
                    var db = new DbEntities();
                    try
                    {
                        // Missing year or month parts default to the current ones, and both bounds
                        // are pinned to day 1. A month outside 1–12 makes the `DateTime`
                        // constructor throw, and that exception is rethrown to the caller.
                        var fromDate = new DateTime(fromYear ?? DateTime.Now.Year, fromThang ?? DateTime.Now.Month, 1).Date;
                        var toDate = new DateTime(toYear ?? DateTime.Now.Year, toThang ?? DateTime.Now.Month, 1).Date;

                        // `CreateDateTime` runs in SQL, so the range test happens in the database
                        // and is inclusive at both ends: from 2023/1 to 2023/3 keeps January,
                        // February and March rows. The join keeps only rows whose category is also
                        // type 3, level 1, and takes the display name from that category.
                        var rs = await db.vimo_data
                            .Where(x =>
                            x.type == 3 &&
                            x.cate_level == 1 &&
                            DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) >= fromDate &&
                            DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) <= toDate)
                            .Join(db.vimo_cate.Where(x => x.type == 3 && x.cate_level == 1),
                            p => p.cate_id, q => q.id, (p, q) => new
                            {
                                p.cate_id,
                                p.year,
                                p.time_part,
                                p.value,
                                p.unit,
                                q.name,
                                p.cate_parent_id
                            })
                            .ToListAsync();

                        // Rows are ordered by year, then month, before `Distinct`, so the labels
                        // follow time order with one per month present in the data, e.g.
                        // "T5/2023".
                        gdpAllChartModel.Header = rs.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part + "/" + x.year).Distinct().ToList();
                        // The same labels with a two-digit year from characters 2–3 of the year,
                        // so 2023 becomes "T5/23"; a year with fewer than four digits would make
                        // `Substring` throw.
                        gdpAllChartModel.Time = rs.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();
                        // One entry per distinct category, name, unit and parent combination. The
                        // parent id defaults to 0 when null, which matches neither 901 nor 902
                        // below.
                        var groupByCate = rs.GroupBy(x => new
                        {
                            x.cate_id,
                            x.name,
                            x.unit,
                            x.cate_parent_id
                        })
                        .Select(x => new GdpModel
                        {
                            CateId = x.Key.cate_id,
                            Name = x.Key.name,
                            Unit = x.Key.unit,
                            CateParentId = x.Key.cate_parent_id ?? 0,
                        })
                        .ToList();

                        foreach (var item in groupByCate)
                        {
                            var itemNew = new GdpModel
                            {
                                CateId = item.CateId,
                                Name = item.Name,
                                Unit = item.Unit,
                            };

                            // Rows are picked by `cate_id` alone and sorted by year then month, so
                            // each entry's values line up with the `Header` order only for months
                            // where that category has data.
                            var itemInGr = rs.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList();
                            foreach (var ch in itemInGr)
                            {
                                // Categories 462 and 463 feed the raw series `Value1` and
                                // `Value2`, whatever their parent id, so they count even if they
                                // land in neither list.
                                if (item.CateId == 462)
                                {
                                    gdpAllChartModel.Value.Value1.Add(ch.value);

                                }
                                if (item.CateId == 463)
                                {
                                    gdpAllChartModel.Value.Value2.Add(ch.value);

                                }
                                // The display value is formatted with `N2` in the current culture,
                                // so 1234.5 becomes "1,234.50" under en-US, and a null value stays
                                // null.
                                itemNew.ListByCate.Add(new ItemValue { Value = ch.value?.ToString("N2") });
                            }

                            // Parent 901 goes to `ListXuatKhau` and 902 to `ListNhapKhau`; entries
                            // with any other parent are built but not kept.
                            if (item.CateParentId == 901)
                            {
                                gdpAllChartModel.ListXuatKhau.Add(itemNew);
                            }
                            if (item.CateParentId == 902)
                            {
                                gdpAllChartModel.ListNhapKhau.Add(itemNew);
                            }
                        }

                        var arr1 = gdpAllChartModel.Value.Value1.ToArray();
                        var arr2 = gdpAllChartModel.Value.Value2.ToArray();
                        // `Value3` takes its length from `Value2`, and the loop stops at the
                        // shorter series, with nulls read as 0. For `Value1` [10, 12] and `Value2`
                        // [4, null, 3], the result is [6, 12, 0]: the unmatched tail stays 0, and
                        // extra `Value1` items are dropped.
                        var array3 = new double[arr2.Length];
                        for (var i = 0; i < arr1.Length && i < arr2.Length; i++)
                        {
                            array3[i] = arr1[i].GetValueOrDefault() - arr2[i].GetValueOrDefault();
                        }

                        gdpAllChartModel.Value.Value3 = array3.ToList();

                    }
                    catch (Exception ex)
                    {
                        // Rethrowing with `throw ex` resets the stack trace to this line before
                        // the outer catch rethrows again.
                        throw ex;
                    }
                    finally
                    {
                        // Disposing in `finally` releases the context whether the query succeeds
                        // or throws.
                        db.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached only when nothing threw, so the caller gets either a filled model or the
            // empty one for other types.
            return gdpAllChartModel;
        }

        public async Task<XNKAllChartModel> GetXNKChart(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            var xnkAllChartModel = new XNKAllChartModel();
            try
            {
                // Unlike `GetGdpChart`, a null `type` is treated as 0 and produces data.
                if ((type ?? 0) == 0)
                {
                    using (var db = new DbEntities())
                    {
                        var fromDate = new DateTime(fromYear ?? DateTime.Now.Year, fromThang ?? DateTime.Now.Month, 1).Date;
                        var toDate = new DateTime(toYear ?? DateTime.Now.Year, toThang ?? DateTime.Now.Month, 1).Date;

                        // The data rows are filtered at level 0, while the joined categories are
                        // filtered at level 1, so only level-0 rows whose `cate_id` matches a
                        // level-1 category of type 3 survive the join.
                        var rs = await db.vimo_data
                            .Where(x =>
                            x.type == 3 &&
                            x.cate_level == 0 &&
                            DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) >= fromDate &&
                            DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) <= toDate)
                            .Join(db.vimo_cate.Where(x => x.type == 3 && x.cate_level == 1),
                            p => p.cate_id, q => q.id, (p, q) => new
                            {
                                p.cate_id,
                                p.year,
                                p.time_part,
                                p.value,
                                p.unit,
                                q.name,
                                p.cate_parent_id
                            })
                            .ToListAsync();

                        xnkAllChartModel.Header = rs.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part + "/" + x.year).Distinct().ToList();
                        xnkAllChartModel.Time = rs.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();
                        var groupByCate = rs.GroupBy(x => new
                        {
                            x.cate_id,
                            x.name,
                            x.unit,
                            x.cate_parent_id
                        })
                        .Select(x => new GdpModel
                        {
                            CateId = x.Key.cate_id,
                            Name = x.Key.name,
                            Unit = x.Key.unit,
                            CateParentId = x.Key.cate_parent_id ?? 0,
                        })
                        .ToList();

                        // Same per-category build as in `GetGdpChart`: rows sorted by time, 462
                        // and 463 copied to the series, and entries filed by parent 901 or 902.
                        foreach (var item in groupByCate)
                        {
                            var itemNew = new GdpModel
                            {
                                CateId = item.CateId,
                                Name = item.Name,
                                Unit = item.Unit,
                            };

                            var itemInGr = rs.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList();
                            foreach (var ch in itemInGr)
                            {
                                if (item.CateId == 462)
                                {
                                    xnkAllChartModel.Value.Value1.Add(ch.value);

                                }
                                if (item.CateId == 463)
                                {
                                    xnkAllChartModel.Value.Value2.Add(ch.value);

                                }
                                itemNew.ListByCate.Add(new ItemValue { Value = ch.value?.ToString("N2") });
                            }

                            if (item.CateParentId == 901)
                            {
                                xnkAllChartModel.ListXuatKhau.Add(itemNew);
                            }
                            if (item.CateParentId == 902)
                            {
                                xnkAllChartModel.ListNhapKhau.Add(itemNew);
                            }
                        }

                        var arr1 = xnkAllChartModel.Value.Value1.ToArray();
                        var arr2 = xnkAllChartModel.Value.Value2.ToArray();
                        // Same subtraction as above: length follows `Value2`, positions past the
                        // end of `Value1` stay 0, and nulls count as 0.
                        var array3 = new double[arr2.Length];
                        for (var i = 0; i < arr1.Length && i < arr2.Length; i++)
                        {
                            array3[i] = arr1[i].GetValueOrDefault() - arr2[i].GetValueOrDefault();
                        }

                        xnkAllChartModel.Value.Value3 = array3.ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid month or a database error, is reported through
                // `ErrCode` "01" and the exception message rather than thrown. The partly filled
                // model is still returned, so callers must check `ErrCode` before using the lists.
                xnkAllChartModel.ErrCode = "01";
                xnkAllChartModel.Message = ex.Message;
            }

            return xnkAllChartModel;
        }
    }
}
