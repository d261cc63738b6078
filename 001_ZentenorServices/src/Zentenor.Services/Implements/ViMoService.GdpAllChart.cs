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
            GdpAllChartModel Model = new GdpAllChartModel();
            try
            {
                using (DbEntities db = new DbEntities())
                {
                    List<int> listCateId = new List<int>() { 245, 246, 248, 249, 256, 258 };
                    var abc = await db.vimo_data.Where(x => x.type == 4 && listCateId.Contains(x.cate_id) && x.year >= fromYear && x.year <= toYear).
                    Join((from x in db.vimo_cate where x.type == 4 && listCateId.Contains(x.id) select x), p => p.cate_id, q => q.id, (p, q) => new { cate_id = p.cate_id, year = p.year, time_part = p.time_part, value = p.value, unit = p.unit, name = q.name, cate_parent_id = p.cate_parent_id })
                    .Select(x => new { cate_id = x.cate_id, year = x.year, time_part = x.time_part, value = x.value, unit = x.unit, name = x.name, cate_parent_id = x.cate_parent_id }).
                    ToListAsync();

                    Model.Header = abc.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => x.year.ToString() ?? "").Distinct().ToList();
                    Model.Time = abc.OrderBy(x => x.year).ThenBy(x => x.time_part).Select(x => x.year.ToString() ?? "").Distinct().ToList();

                    foreach (var item in abc.GroupBy(x => new { x.cate_id, x.name, x.unit, x.cate_parent_id }).Select(x => new GdpModel { CateId = x.Key.cate_id, Name = x.Key.name, Unit = x.Key.unit, CateParentId = x.Key.cate_parent_id.GetValueOrDefault() }).ToList())
                    {
                        GdpModel objItem = new GdpModel() { CateId = item.CateId, Name = item.Name, Unit = item.Unit };
                        foreach (var item2 in abc.Where(x => x.cate_id == item.CateId).OrderBy(x => x.year).ThenBy(x => x.time_part).ToList())
                        {
                            if (item.CateId == 245) Model.Value.Value1.Add(item2.value);
                            if (item.CateId == 249) Model.Value.Value2.Add(item2.value);
                            if (item.CateId == 258) Model.Value.Value3.Add(item2.value.Value);

                            objItem.ListByCate.Add(new ItemValue() { Value = item2.value?.ToString("N2") });
                        }
                        Model.DataList.Add(objItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Model.ErrCode = "01";
                Model.Message = ex.Message;
            }

            return Model;
        }
    }
}
