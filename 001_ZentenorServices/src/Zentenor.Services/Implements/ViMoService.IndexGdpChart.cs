/*
 * Builds GDP chart data over a month range. When type is 0 or null, it loads level-1 rows of data
 * type 6 that fall between the from and to months, joined to their category names. It then turns
 * them into period labels and per-category value lists. Rows of two specific category ids also
 * feed two raw series in result.Value. Any exception inside the try is caught and reported through
 * ErrCode and Message rather than thrown.
 */
using Zentenor.Models.Entities;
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
        public async Task<GdpAllChartModel> GetIndexGdpChart(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang)
        {
            GdpAllChartModel result = new GdpAllChartModel();
            try
            {
                // Any nonzero type skips the query and falls through to return an empty result
                // with no error code.
                if (type.GetValueOrDefault() == 0) //type = 0 là GDP
                {
                    using (DbEntities entities = new DbEntities())
                    {
                        // A missing year or month defaults to the current one, and both bounds are
                        // the first of the month. The comparison is inclusive, so from 2023/1 to
                        // 2023/3 covers three months; an out-of-range month throws and is caught
                        // below.
                        DateTime fromDate = new DateTime(fromYear ?? DateTime.Now.Year, fromThang ?? DateTime.Now.Month, 1);
                        fromDate = fromDate.Date;
                        DateTime toDate = new DateTime(toYear ?? DateTime.Now.Year, toThang ?? DateTime.Now.Month, 1);
                        toDate = toDate.Date;

                        // time_part serves as the month in CreateDateTime, so the range filter
                        // runs in the database on the rebuilt first-of-month date.
                        var dataList = await entities.vimo_data.Where(x => x.type == 6 && x.cate_level == 1 && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) >= fromDate && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) <= toDate)
                            .Join(entities.vimo_cate.Where(x => x.type == 6 && x.cate_level == 1),
                            p => p.cate_id,
                            q => q.id,
                            (p, q) => new
                            {
                                cate_id = p.cate_id,
                                year = p.year,
                                time_part = p.time_part,
                                value = p.value,
                                unit = p.unit,
                                name = q.name,
                                cate_parent_id = p.cate_parent_id
                            }).ToListAsync();

                        // Header holds labels such as "T3/2023", while Time, built the same way,
                        // keeps two year digits, giving "T3/23". Distinct keeps the first
                        // occurrence, so chronological order survives.
                        result.Header = dataList.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part.ToString() + "/" + x.year.ToString()).Distinct().ToList();
                        result.Time = dataList.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => "T" + x.time_part.ToString() + "/" + (x.year.ToString() ?? "").Substring(2, 2)).Distinct().ToList();
                        // Grouping on id, name, unit and parent means one category whose rows
                        // differ in unit or parent yields more than one entry.
                        var categories = dataList.GroupBy(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id }).Select(x => new GdpModel
                        {
                            CateId = x.Key.cate_id,
                            Name = x.Key.name,
                            Unit = x.Key.unit,
                            CateParentId = x.Key.cate_parent_id ?? 0
                        });

                        foreach (var item in categories.ToList())
                        {
                            GdpModel gdpModel = new GdpModel
                            {
                                CateId = item.CateId,
                                Name = item.Name,
                                Unit = item.Unit,
                            };

                            // Each category's rows come in time order, so ListByCate lines up with
                            // Header positions only where the category has a row for every period.
                            foreach (var row in dataList.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                            {
                                // Rows of these two categories are also collected unformatted, so
                                // the chart series keep numeric values.
                                if (item.CateId == 378)
                                {
                                    result.Value.Value1.Add(row.value);
                                }
                                if (item.CateId == 379)
                                {
                                    result.Value.Value2.Add(row.value);
                                }
                                // Values are formatted with two decimals in the current culture,
                                // and a null value gives a null string.
                                gdpModel.ListByCate.Add(new ItemValue()
                                {
                                    Value = row.value?.ToString("N2")
                                });
                            }

                            result.DataList.Add(gdpModel);
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                // "01" marks failure, and whatever lists were filled before the exception stay in
                // the returned result.
                result.ErrCode = "01";
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
