/*
 * Builds chart data for the single category with id 395 and type 1, either as one point per month
 * in a month range or as yearly sums over an eight-year window. The type argument picks the mode,
 * and each branch opens its own DbEntities context. The rows fill header labels, short time labels
 * and one value series, in chronological order. Any exception is caught and returned as ErrCode
 * "01" with its message instead of being thrown.
 */
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        public async Task<GdpAllChartModel> VHC_GetChartGdpNamOrQuy(byte? type, int? fromYear, int? fromThang, int? toYear, int? toThang, int? part)
        {
            GdpAllChartModel rs = new GdpAllChartModel();
            try
            {
                // A null or zero type takes the monthly branch; any other value takes the yearly
                // branch.
                if((type ?? 0) == 0)
                {
                    using (var db = new DbEntities())
                    {
                        // A missing year or month falls back to the current one. The day is fixed
                        // to 1, so rows compare by month and both ends are inclusive: 2020/1 to
                        // 2020/3 gives three months. An out-of-range month such as 13 throws, and
                        // the catch below handles it.
                        var fromDate = new DateTime(fromYear ?? DateTime.Now.Year, fromThang ?? DateTime.Now.Month, 1).Date;
                        var toDate = new DateTime(toYear ?? DateTime.Now.Year, toThang ?? DateTime.Now.Month, 1).Date;

                        // The date is built in SQL from year and time_part, so time_part is read
                        // as a month here. The join to vimo_cate supplies the category name.
                        var query = from p in db.vimo_data.Where(x => x.type == 1
                                    && x.cate_id == 395
                                    && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) >= fromDate
                                    && DbFunctions.CreateDateTime(x.year, x.time_part, 1, 0, 0, 0) <= toDate)
                                    join q in db.vimo_cate.Where(x => x.type == 1 && x.id == 395) on p.cate_id equals q.id
                                    select new
                                    {
                                        p.cate_id,
                                        p.year,
                                        p.time_part,
                                        p.value,
                                        p.unit,
                                        q.name,
                                        p.cate_parent_id
                                    };
                        var qData = await query.ToListAsync();
                        var qR = qData.OrderBy(x => x.year).ThenBy(x => x.time_part);
                        // Labels are deduplicated, while Value1 below gets one entry per row.
                        rs.Header = qR.Select(x => $"T{x.time_part}/{x.year}").Distinct().ToList();
                        // Substring keeps the last two digits of a four-digit year, so month 5 of
                        // 2023 gives "T5/23".
                        rs.Time = qR.Select(x => $"T{x.time_part}/{x.year.ToString().Substring(2, 2)}").Distinct().ToList();
                        // With no rows, CateId is 0, Name and Unit are null, and the lists stay
                        // empty.
                        var data = qData.FirstOrDefault();
                        rs.Value = new GdpModel()
                        {
                            CateId = data?.cate_id ?? 0,
                            Name = data?.name,
                            Unit = data?.unit
                        };
                        foreach (var item in qR)
                        {
                            rs.Value.Value1.Add(item.value);
                        }
                    }
                }
                else
                {
                    // Each step of part moves the window by four years. With part 0 in 2024 it
                    // covers 2017 to 2024, and with part -1 it covers 2013 to 2020.
                    var currentDate = DateTime.Now.AddYears((part ?? 0) * 4);
                    var startDate = currentDate.AddYears(-7);

                    using (var db = new DbEntities())
                    {
                        // Grouping also uses unit and name, so a year whose rows differ in either
                        // produces more than one summed row.
                        var query = db.vimo_data.Where(x => x.type == 1
                                    && x.cate_id == 395
                                    && x.year >= startDate.Year
                                    && x.year <= currentDate.Year)
                                    .GroupBy(x => new
                                    {
                                        x.cate_id,
                                        x.year,
                                        x.unit,
                                        x.name
                                    })
                                    .Select(x => new
                                    {
                                        x.Key.cate_id,
                                        x.Key.year,
                                        x.Key.unit,
                                        x.Key.name,
                                        value = x.Sum(y => y.value)
                                    });

                        var qData = await query.ToListAsync();
                        rs.Header = qData.OrderBy(x => x.year).Select(x => x.year + "").ToList();
                        // Time refers to the same list instance as Header.
                        rs.Time = rs.Header;

                        var data = qData.FirstOrDefault();
                        rs.Value = new GdpModel()
                        {
                            CateId = data?.cate_id ?? 0,
                            Name = data?.name,
                            Unit = data?.unit
                        };
                        foreach (var item in qData.OrderBy(x => x.year))
                        {
                            rs.Value.Value1.Add(item.value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Fields set before the failure stay on the returned model.
                rs.ErrCode = "01";
                rs.Message = ex.Message;
            }
            return rs;
        }

        
    }
}
