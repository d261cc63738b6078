/*
 * Builds the GDP chart for a year range by reading type 4 vimo_data rows for six fixed category
 * ids and joining them to vimo_cate for display names. From those rows it fills the year axis,
 * three numeric chart series and one formatted value row per category. Any exception is caught and
 * reported through ErrCode and Message instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using M.Common;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using System.Data.Entity;
using Zentenor.Models.FormModel.Common;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        /// <summary>
        /// ViMo - GDP - Chart all 
        /// </summary>
        public async Task<GdpAllChartModel> GetGdpAllChart(int? fromYear, int? toYear)
        {
            GdpAllChartModel model = new GdpAllChartModel();
            try
            {
                using (DbEntities db = new DbEntities())
                {
                    // Of these six ids, only 245, 249 and 258 feed the chart series below.
                    List<int> listCateId = new List<int>() { 245, 246, 248, 249, 256, 258 };
                    var data = await db.vimo_data.Where(x => x.type == 4 && listCateId.Contains(x.cate_id) && x.year >= fromYear && x.year <= toYear).
                    Join((from x in db.vimo_cate where x.type == 4 && listCateId.Contains(x.id) select x), p => p.cate_id, q => q.id, (p, q) => new { cate_id = p.cate_id, year = p.year, time_part = p.time_part, value = p.value, unit = p.unit, name = q.name, cate_parent_id = p.cate_parent_id })
                    .Select(x => new { cate_id = x.cate_id, year = x.year, time_part = x.time_part, value = x.value, unit = x.unit, name = x.name, cate_parent_id = x.cate_parent_id }).
                    ToListAsync();

                    // Header and Time receive the same list: distinct years in ascending order, so
                    // several time_part rows of one year give a single label.
                    model.Header = data.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => x.year.ToString() ?? "").Distinct().ToList();
                    model.Time = data.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => x.year.ToString() ?? "").Distinct().ToList();

                    // The group key includes unit and parent id, so a category stored with two
                    // units yields two entries.
                    foreach (var item in data.GroupBy(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id }).Select(x => new GdpModel { CateId = x.Key.cate_id, Name = x.Key.name, Unit = x.Key.unit, CateParentId = x.Key.cate_parent_id.GetValueOrDefault() }).ToList())
                    {
                        GdpModel objItem = new GdpModel() { CateId = item.CateId, Name = item.Name, Unit = item.Unit };
                        // Rows are picked by cate_id alone, so each entry for a category gets all
                        // of that category's rows.
                        foreach (var row in data.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                        {
                            if (item.CateId == 245) model.Value.Value1.Add(row.value);
                            if (item.CateId == 249) model.Value.Value2.Add(row.value);
                            // A null value in category 258 throws here and ends in the catch
                            // block.
                            if (item.CateId == 258) model.Value.Value3.Add(row.value.Value);

                            // N2 gives two decimals with group separators, e.g. 1234.5 becomes
                            // "1,234.50" in an en-US culture; a null value stays null.
                            objItem.ListByCate.Add(new ItemValue() { Value = row.value?.ToString("N2") });
                        }
                        model.DataList.Add(objItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the returned model.
                model.ErrCode = "01";
                model.Message = ex.Message;
            }

            return model;
        }
    }
}
