/*
 * Builds a per-sector market report for one day and exchange, and asks RedisHelper for it under a
 * key made from the exchange id and the day. The sector tree is read from the professions table
 * and flattened by ParseProfessionListToExten and GetChildren, so each sector carries its own id
 * and all descendant ids. Stock rows for up to two latest trading days are joined with listed
 * companies and current ratio values, reduced to one row per stock code, then summed into each
 * sector. The sectors are then ordered by market cap into a numbered parent/child list inside a
 * BaseModels result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Helpers;
using Zentenor.Models.Constants;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Profession;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System.Data.Entity;

namespace Zentenor.Services.Implements
{

    public class ProfessionService : IProfessionService
    {
        /// <summary>
        /// Passing exchangId 0 takes companies from all three accepted exchanges; any other value
        /// narrows the report to that one exchange.
        /// </summary>
        public async Task<BaseModels<List<ProfessionReportMdl>>> LoadProfessionReport(DateTime date, int exchangId)
        {
            var baseModels = new BaseModels<List<ProfessionReportMdl>>();
            try
            {
                // The key holds both the exchange id and the day as yyyy-MM-dd, so each pair gets
                // its own entry; the factory below builds the report and a five-minute lifetime is
                // passed along.
                return await RedisHelper.Instance.GetAsync(string.Format(GenerateKeyRedis.ProfessionControl.ProfeesionReportListsByExchangeId, exchangId, date.ToString("yyyy-MM-dd")),
                    async () =>
                    {
                        using (var db = new DbEntities())
                        {
                            // The sector list uses a fixed key with no exchange or day in it, so
                            // one flattened tree serves every report call; a thirty-minute
                            // lifetime is passed for it.
                            var listProfession =
                                   RedisHelper.Instance.Get(GenerateKeyRedis.ProfessionControl.GetProfeesionListsService,
                                       () =>
                                       {
                                           // Only professions of type NganhHang are read, so
                                           // parent and child links are resolved within that set
                                           // alone.
                                           var listResult = db.professions.Where(x => x.type == (byte)ProfessionType.NganhHang).OrderBy(x => x.id).ToList();
                                           return ParseProfessionListToExten(listResult);
                                       }, TimeSpan.FromMinutes(30));
                            // Takes the two most recent distinct dates that have stock data on or
                            // before the requested day, for example day D and the trading day
                            // before it; with only one such date, both ends of each comparison
                            // below are the same row.
                            var listdate = await db.stock_data.Where(x => x.date <= date).GroupBy(x => x.date)
                                .OrderByDescending(x => x.Key).Take(2).Select(x => x.Key).ToListAsync();
                            // Only companies whose exchange_id is one of these values are kept; a
                            // null exchange_id becomes -1 and is never matched.
                            var listEx = new List<int>
                            {
                                1,
                                2,
                                5
                            };
                            #region Mã doanh nghiệp
                            // Companies need a non-empty code, because the code is the join key
                            // into stock_data and cstc_hientai.
                            var queryCompany = db.business_company.Where(x => !string.IsNullOrEmpty(x.code) &&
                                                                              listEx.Any(y =>
                                                                                  y == (x.exchange_id ??
                                                                                        -1)) &&
                                                                              (exchangId == 0 ||
                                                                               (x.exchange_id ?? -1) == exchangId)).Select(
                                c => new
                                {
                                    Id = c.id,
                                    Code = c.code,
                                    ProfessionGicId = c.profession_gics_id,
                                    ProfessionGic = c.profession_gics,
                                    ExchangeId = c.exchange_id,
                                    ExchangeName = c.exchange_name
                                }
                            );

                            // Inner joins drop any stock row whose code has no matching company or
                            // no cstc_hientai row, so such codes are left out of the report.
                            var queryStockData = db.stock_data.Where(x => listdate.Contains(x.date)).Join(queryCompany,
                                data => data.code, c => c.Code, (d, c) => new
                                {
                                    d.date,
                                    d.code,
                                    c.ExchangeId,
                                    c.ExchangeName,
                                    c.ProfessionGicId,
                                    c.ProfessionGic,
                                    d.market_cap,
                                    d.total_value,
                                    d.total_volume,
                                    d.change,
                                    d.per_change,
                                    d.close_price,
                                    d.listing_volume
                                }).Join(db.cstc_hientai,
                                data => data.code, h => h.code, (d, h) => new
                                {
                                    d.date,
                                    d.code,
                                    d.ExchangeId,
                                    d.ExchangeName,
                                    d.ProfessionGicId,
                                    d.ProfessionGic,
                                    d.market_cap,
                                    d.total_value,
                                    d.total_volume,
                                    d.change,
                                    d.per_change,
                                    d.close_price,
                                    d.listing_volume,
                                    h.value_for_eps,
                                    h.value_for_bvps,
                                    h.value_for_ps
                                });
                            #endregion
                            var result = await queryStockData.Select(x => new CompanyProfessionMdl
                            {
                                Date = x.date,
                                Code = x.code,
                                ExchangeId = x.ExchangeId.Value,
                                ExchangeName = x.ExchangeName,
                                ProfessionId = x.ProfessionGicId ?? 0,
                                ProfessionName = x.ProfessionGic,
                                MarketCap = x.market_cap ?? 0,
                                TotalValue = x.total_value ?? 0,
                                TotalVolume = x.total_volume ?? 0,
                                Change = x.change ?? 0,
                                PercentChange = (x.per_change ?? 0) * 100,
                                Price = x.close_price ?? 0,
                                ValueOfBVPS = x.value_for_bvps ?? 0,
                                ValueOfEPS = x.value_for_eps ?? 0,
                                ValueOfPS = x.value_for_ps ?? 0,
                                ListingVolume = x.listing_volume ?? 0
                            }).ToListAsync();
                            var listCompanyProfession = new List<CompanyProfessionSubMdl>();
                            // Grouping by code puts a stock's rows for the two dates together;
                            // after ordering by date, the first row is the older day and the last
                            // row is the newer day.
                            foreach (var item in result.GroupBy(x => x.Code))
                            {
                                var orderResult = item.OrderBy(x => x.Date);
                                listCompanyProfession.Add(new CompanyProfessionSubMdl
                                {
                                    Code = item.Last().Code,
                                    ProfessionId = item.Last().ProfessionId,
                                    ExchangeId = item.Last().ExchangeId,
                                    ExChangeName = item.Last().ExchangeName,
                                    Change = orderResult.Last().MarketCap - orderResult.First().MarketCap,
                                    MarketCap = orderResult.Last().MarketCap,
                                    MarketCap_old = orderResult.First().MarketCap,
                                    EPS = orderResult.Last().ValueOfEPS == 0 || orderResult.Last().ListingVolume == 0 ? 0 : orderResult.Last().ValueOfEPS / orderResult.Last().ListingVolume,
                                    TotalValue = orderResult.Last().TotalValue,
                                    TotalVolume = orderResult.Last().TotalVolume
                                });
                            }

                            // The ascending sort matters below: sector subsets keep this order, so
                            // their first item is the lowest ChangePercent and their last is the
                            // highest.
                            listCompanyProfession = listCompanyProfession.OrderBy(x => x.ChangePercent)
                                .ToList();
                            var result_lv1 = new List<ProfessionReportMdl>();
                            foreach (var item in listProfession)
                            {
                                
                                var itemResultLv1 = new ProfessionReportMdl();
                                // ProfessionChildId holds the sector's own id plus all descendant
                                // ids, so a parent sector also counts every stock in its
                                // subsectors.
                                var subC = listCompanyProfession.Where(x => item.ProfessionChildId.Any(y => y == x.ProfessionId));
                                #region Chỉ số
                                itemResultLv1.ProfessionId = item.Id;
                                itemResultLv1.ProfessionParrentId = item.ParrentId;
                                itemResultLv1.ProfessionName = item.Name;
                                // A sector with no matching stocks is still added, with only its
                                // id, parent and name filled in.
                                if (subC != null && subC.Any())
                                {
                                    itemResultLv1.CodeTopUp = subC.LastOrDefault().Code;
                                    itemResultLv1.PercentUp = subC.LastOrDefault().ChangePercent;
                                    itemResultLv1.ExChangeUpId = subC.LastOrDefault().ExchangeId;
                                    itemResultLv1.ExChangeUpName = subC.LastOrDefault().ExChangeName;
                                    itemResultLv1.CodeTopDown = subC.FirstOrDefault().Code;
                                    itemResultLv1.PercentDown = subC.FirstOrDefault().ChangePercent;
                                    itemResultLv1.ExChangeDownId = subC.FirstOrDefault().ExchangeId;
                                    itemResultLv1.ExChangeDownName = subC.FirstOrDefault().ExChangeName;
                                    // A Change of exactly zero is counted as up.
                                    itemResultLv1.CountUp = subC.Count(x => x.Change >= 0);
                                    itemResultLv1.CountDown = subC.Count(x => x.Change < 0);
                                    // Dividing by Count is safe only because this branch runs when
                                    // subC has at least one item.
                                    itemResultLv1.AverageProfession = subC.Sum(x => x.MarketCap) / subC.Count();
                                    // Example: old caps summing to 200 and new caps summing to 220
                                    // give (220 - 200) * 100 / 200 = 10; a zero old total yields
                                    // 0.
                                    itemResultLv1.PercentMaketCapProfession = subC.Sum(x => x.MarketCap_old) == 0 ? 0 :
                                        (subC.Sum(x => x.MarketCap) - subC.Sum(x => x.MarketCap_old)) * 100 /
                                        subC.Sum(x => x.MarketCap_old);
                                    itemResultLv1.MaketCap = subC.Sum(x => x.MarketCap);
                                    itemResultLv1.AverageEPS = subC.Sum(x => x.EPS) / subC.Count();
                                    itemResultLv1.Volume = subC.Sum(x => x.TotalVolume);
                                    itemResultLv1.Value = subC.Sum(x => x.TotalValue);
                                }
                                #endregion
                                result_lv1.Add(itemResultLv1);
                            }

                            var ltResult = new List<ProfessionReportMdl>();

                            int index = 0;
                            // Top-level sectors are those with ParrentId 0, numbered "1", "2" and
                            // so on in descending market cap order.
                            foreach (var item in result_lv1.Where(x => x.ProfessionParrentId == 0).OrderByDescending(x => x.MaketCap))
                            {
                                item.Index = string.Format("{0}", ++index);
                                ltResult.Add(item);

                                // Only the direct children of each top-level sector are listed
                                // after it, numbered "1.1", "1.2" and so on; a sector whose parent
                                // is not top-level is not added to this list.
                                var listSubItem = result_lv1.Where(x => x.ProfessionParrentId == item.ProfessionId)?.OrderByDescending(x => x.MaketCap)
                                    ?.ToList();
                                if (listSubItem != null && listSubItem.Any())
                                {
                                    int subIndex = 0;
                                    listSubItem.ForEach(i =>
                                    {
                                        i.Index = string.Format("{0}.{1}", index, ++subIndex);
                                        ltResult.Add(i);
                                    });
                                }
                            }

                            baseModels.DataObject = ltResult;
                            baseModels.IsSuccess = true;
                            return baseModels;
                        }
                    }, TimeSpan.FromMinutes(5));
            }
            catch (Exception ex)
            {
                // Any exception that reaches this method, including one thrown inside the cache
                // factories, is returned as a failed result whose Message is the exception text.
                baseModels.IsSuccess = false;
                baseModels.Message = ex.Message;
                return baseModels;
            }
        }

        /// <summary>
        /// Returns the sector with the given id, its direct children, and by recursion all deeper
        /// descendants. Example: ids 1, 2 with parent 1, and 3 with parent 2 give {1, 2, 3} for id
        /// 1. Union removes repeats along the way.
        /// </summary>
        private List<profession> GetChildren(List<profession> professions, int id)
        {
            return professions
                .Where(x => x.id == id)
                .Union(professions.Where(x => x.parent_id == id))
                .Union(professions.Where(x => x.parent_id == id)
                    .SelectMany(y => this.GetChildren(professions, y.id)))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Makes one ProfessionExten per sector, calling GetChildren on the full list each time, so
        /// each entry carries the id set used to match stocks to sectors.
        /// </summary>
        private List<ProfessionExten> ParseProfessionListToExten(List<profession> professions)
        {
            var result = new List<ProfessionExten>();
            foreach (var item in professions)
            {
                var subList = GetChildren(professions, item.id);
                result.Add(new ProfessionExten
                {
                    Id = item.id,
                    ParrentId = item.parent_id ?? 0,
                    Name = item.name,
                    ProfessionChildId = subList?.Select(x => x.id).ToList()
                });
            }

            return result;
        }

        /// <summary>
        /// Flattened form of a sector, built only by ParseProfessionListToExten and read by
        /// LoadProfessionReport.
        /// </summary>
        private class ProfessionExten
        {
            public int Id { get; set; }
            public int ParrentId { get; set; }
            /// <summary>
            /// Contains the sector's own id as well as every descendant id.
            /// </summary>
            public List<int> ProfessionChildId { get; set; }
            public string Name { get; set; }
        }
    }
}
