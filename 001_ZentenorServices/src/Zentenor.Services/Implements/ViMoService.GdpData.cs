/*
 * Builds chart data for two indicator series over a chosen period, reading values from vimo_data
 * and category names from vimo_cate. A type of 0 gives per-period values for categories 233 and
 * 237 between a start year/part and an end year/part. Any other type, including null, gives yearly
 * totals for categories 900 and 237. Both paths fill one GdpAllChartModel: column labels in Header
 * and Time, raw numbers in Value1 and Value2 for plotting, and one GdpModel per category holding
 * N2-formatted strings. Any exception is caught and reported through ErrCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;


namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        /// <summary>
        /// Only the type 0 branch reads fromQuy and toQuy; the default branch filters by whole
        /// years. The returned model may be only partly filled if something throws partway through.
        /// </summary>
        public GdpAllChartModel GetGdpData(byte? type, int? fromYear, int? fromQuy, int? toYear, int? toQuy)
        {
            var returnModel = new GdpAllChartModel();
            try
            {
                // The context is created for this call and disposed when the block ends, so every
                // query below must be run inside this block.
                using (var dbContext = new DbEntities())
                {
                    // The switch is on a nullable byte, so null and every value except 0 go to
                    // default.
                    switch (type)
                    {
                        case 0:
                        {
                            // The query below unions two ranges. The first covers years from
                            // fromYear up to but not including toYear. The second covers toYear
                            // itself up to part toQuy. In both ranges, parts of the start year
                            // below fromQuy are cut. For 2019 part 3 to 2020 part 2, this keeps
                            // 2019 rows with part >= 3 and 2020 rows with part <= 2. When fromYear
                            // equals toYear, the first range is empty and the second keeps parts
                            // fromQuy to toQuy. The inner join drops rows without a matching type
                            // 0 category, and ToList runs the query once.
                            var listCate = new List<int> // loc ra ca nhung cates muon
                            {
                                233,
                                237
                            };

                            /// bang vimo_cate can query,ket quan loc theo time thi trong dk where
                            var temp = dbContext.vimo_data.Where(
                                       x => x.type == 0
                                            && x.year >= fromYear.Value
                                            && x.year < toYear.Value
                                            && (x.year > fromYear.Value || x.time_part >= fromQuy.Value)
                                            && listCate.Contains(x.cate_id)
                                            ).
                                            Union(dbContext.vimo_data.Where(
                                                      x => x.type == 0
                                                           && x.year == toYear.Value
                                                           && x.time_part <= toQuy.Value
                                                           && (x.year > fromYear.Value || x.time_part >= fromQuy.Value)
                                                           && listCate.Contains(x.cate_id))).
                                            Join(//inner join nhung cate nhom chi so
                                                dbContext.vimo_cate.Where(x => x.type == 0), q => q.cate_id, p => p.id,
                                                (p, q) => new
                                                {
                                                    p.cate_id,
                                                    p.year,
                                                    p.time_part,
                                                    p.value,
                                                    p.unit,
                                                    q.name
                                                }).Select(x => new
                                                {
                                                    // phan nay dien ra ko theo thu tu nen phai group lai
                                                    x.cate_id,
                                                    x.year,
                                                    x.time_part,
                                                    x.value,
                                                    x.unit,
                                                    x.name,
                                                    displayOrder = ((x.time_part == 1 || x.time_part == 2) ? 0 : ( // trong view phan nay dang do time ra
                                                        (x.time_part == 6) ? 1 : ((x.time_part == 3) ? 2 : ((x.time_part == 9) ? 3 : ((x.time_part == 4) ? 4 : 0))))
                                                    )
                                                }).ToList();

                            // One entry per distinct category, name and unit, used only to drive
                            // the loop below.
                            var lists = temp.GroupBy(x => new {x.cate_id, x.name, x.unit}).Select(x => new GdpModel
                            {
                                CateId = x.Key.cate_id,
                                Name = x.Key.name,
                                Unit = x.Key.unit
                            }).ToList();
                            //lay cac pharet headerquy
                            returnModel.Header = temp.Select(x => new
                            {
                                year = x.year,
                                time_part = x.time_part
                            }).Distinct().OrderBy(x => x.year).ThenBy(x => x.time_part)
                                .Select
                                (
                                    x => "T" + x.time_part + "/" + x.year
                                ).ToList();
                            // Header holds the distinct year/part pairs found in either category,
                            // sorted and formatted like T3/2019; Time gets the same labels.
                            returnModel.Time = returnModel.Header;
                            foreach (var item in lists)
                            {
                                // A new GdpModel is built for the output; the grouped entry only
                                // supplies its key fields.
                                var retGdpModel = new GdpModel
                                {
                                    CateId = item.CateId, 
                                    Name = item.Name,
                                    Unit = item.Unit
                                };
                                // Rows are walked in year, then part order, so Value1, Value2 and
                                // ListByCate follow the sorted periods this category actually has.
                                // A period that only the other category has gets no entry here.
                                foreach (var hd in temp.Where(x => x.cate_id == item.CateId).OrderBy(x=>x.year).ThenBy(x=>x.time_part))
                                {
                                    // Category 233 feeds Value1 and category 237 feeds Value2,
                                    // which keeps the raw numbers for the chart next to the
                                    // formatted strings.
                                    if (item.CateId == 233)
                                    {
                                        returnModel.Value.Value1.Add(hd.value.Value);
                                    }

                                    if (item.CateId == 237)
                                    {
                                        returnModel.Value.Value2.Add(hd.value.Value);
                                    }

                                    // N2 formats with two decimals and group separators, following
                                    // the current culture.
                                    retGdpModel.ListByCate.Add(new ItemValue()
                                    {
                                        Value = hd.value.Value.ToString("N2")
                                    });
                                }
                                returnModel.DataList.Add(retGdpModel);
                            }
                            break;
                        }
                        // Every type other than 0 builds yearly totals instead of per-period
                        // values.
                        default:
                        {
                            var listCate = new List<int>
                            {
                                900,
                                237
                            };

                            // Only rows with time part 0, 4 or 9 count toward a year's total.
                            var listTimePart = new List<int>
                            {
                                0,
                                4,
                                9
                            };
                            // This is kept as a query rather than a list, so each later use runs
                            // it against the database again. Rows are grouped by category, year,
                            // name and unit and their values summed, giving one total per category
                            // per year, with both year bounds inclusive.
                            var tempV2 = dbContext.vimo_data.Where(
                                x => listCate.Contains(x.cate_id)
                                     && listTimePart.Contains(x.time_part)
                                     && x.year >= fromYear
                                     && x.year <= toYear).GroupBy(x => new
                            {
                                x.cate_id,
                                x.year,
                                x.name,
                                x.unit
                            }).Select(x => new
                            {
                                cateId = x.Key.cate_id,
                                x.Key.year,
                                x.Key.name,
                                x.Key.unit,
                                value = x.Sum(y=>y.value)
                            });
                            // Header lists every year that has a total for either category, in
                            // ascending order, as plain year strings.
                            returnModel.Header = tempV2.Select(x => x.year).Distinct().OrderBy(x => x)
                                .Select(x => x + "").ToList();
                            returnModel.Time = returnModel.Header;

                            // These are the years that have a total for category 900; lstDif is
                            // the set of header years missing from it, evaluated lazily when the
                            // loop reads it.
                            var lstTmp = tempV2.Where(x => x.cateId == 900).Select(x => x.year).Distinct().ToList();
                            var lstDif = returnModel.Time.Select(x => int.Parse(x)).Except(lstTmp);
                            var temp = tempV2.GroupBy(x => new
                            {
                                x.cateId,
                                x.name,
                                x.unit
                            }).Select(x => new GdpModel
                            {
                                CateId = x.Key.cateId,
                                Name = x.Key.name,
                                Unit = (x.Key.unit)
                            }).ToList();
                            
                            foreach (var item in temp)
                            {
                                var retGdp = new GdpModel
                                {
                                    CateId = item.CateId,
                                    Name = item.Name,
                                    Unit = item.Unit,
                                };
                                // Category 900 is aligned to Header in two steps: first one null
                                // placeholder is added per missing year, then each real value is
                                // inserted at its year's index. For headers 2018, 2019, 2020 with
                                // 2019 missing, Value1 starts as [null]. Inserting 2018 at 0 gives
                                // [v2018, null], and inserting 2020 at 2 gives [v2018, null,
                                // v2020]. The positions only line up because values arrive in
                                // ascending year order.
                                if (item.CateId == 900)
                                {
                                    foreach (var dif in lstDif)
                                    {
                                        returnModel.Value.Value1.Add(null);
                                        retGdp.ListByCate.Add(new ItemValue(){Value = null});
                                    }
                                }

                                foreach (var hd in tempV2.Where(x =>x.cateId==item.CateId).OrderBy(x => x.year))
                                {
                                    if (item.CateId == 900)
                                    {
                                        returnModel.Value.Value1.Insert(returnModel.Time.IndexOf(hd.year + ""), hd.value.Value);
                                    }
                                    
                                    // Category 237 is only appended, with no placeholders for
                                    // years it lacks.
                                    if (item.CateId == 237)
                                    {
                                        returnModel.Value.Value2.Add(hd.value.Value);
                                    }
                                
                                    // For category 900 the insert index matches the one used for
                                    // Value1; for any other category the index is Count, which
                                    // makes this an append.
                                    retGdp.ListByCate.Insert(item.CateId == 900 ? returnModel.Time.IndexOf(hd.year + "") : retGdp.ListByCate.Count, new ItemValue()
                                    {
                                        Value = hd.value.Value.ToString("N2")
                                    });
                                }

                                returnModel.DataList.Add(retGdp);
                            }

                            
                            break;
                        }
                            
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown above keeps whatever was already added and marks the result
                // with error code 01.
                returnModel.ErrCode = "01";
            }

            return returnModel;
        }
    }
}
