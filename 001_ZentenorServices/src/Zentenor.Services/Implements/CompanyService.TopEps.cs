/*
 * Finds up to ten other companies whose per-share earnings are closest to one company's, as of
 * that company's latest trading date. The first query derives the target's EPS and date; the
 * second reuses that date to join every company's figures, price and exchange, ranks them by EPS
 * distance and maps them to result models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Company;
using System.Data.Entity;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        public async Task<List<CompanyTopEPSMdl>> GetTopEPSAsync(string code, int limit)
        {
            using (var db = new DbEntities())
            {
                // EPS is value_for_eps over listing volume, or zero when the volume is missing or
                // zero; the code match ignores case, and descending date order picks the newest
                // row.
                var current = await db.cstc_hientai.Join(db.stock_data.Where(x => x.code.ToLower() == code.ToLower()), c => c.code, d => d.code, (c, d) => new { Code = c.code, EPS = (d.listing_volume ?? 0) == 0 ? 0 : (c.value_for_eps ?? 0) / (d.listing_volume ?? 0), Date = d.date })
                                                  .OrderByDescending(x => x.Date).FirstOrDefaultAsync();

                // An unknown code, or one with no stock rows, gives an empty list.
                if (current == null) return new List<CompanyTopEPSMdl>();

                double currentEPS = current.EPS;
                DateTime date = current.Date;

                // PE is close price times 1000 over EPS, zero when either is zero; for example,
                // price 25 and EPS 2500 give 10. The second join drops the target company itself
                // and any code without a business_company row.
                var data = await db.cstc_hientai.Join(db.stock_data.Where(x => x.date == date), c => c.code, d => d.code, (c, d) => new { Code = c.code, EPS = (d.listing_volume ?? 0) == 0 ? 0 : (c.value_for_eps ?? 0) / (d.listing_volume ?? 0), Price = d.close_price ?? 0, PE = (d.listing_volume ?? 0) == 0 || (c.value_for_eps ?? 0) == 0 ? 0 : ((d.close_price ?? 0) * 1000) / ((c.value_for_eps ?? 0) / (d.listing_volume ?? 0)), ListingVolume = d.listing_volume ?? 0, MarketCap = d.market_cap ?? 0 })
                                  .Join(db.business_company.Where(x => x.code.ToLower() != code.ToLower()), d => d.Code, c => c.code, (d, c) => new { d.Code, d.EPS, d.ListingVolume, d.Price, d.PE, d.MarketCap, Exchange = c.exchange_name })
                                  .OrderBy(x => Math.Abs(x.EPS - currentEPS)).Take(10).Select(x => new CompanyTopEPSMdl
                                      {
                                          Code = x.Code,
                                          EPS = x.EPS,
                                          Exchange = x.Exchange,
                                          MarketCap = x.MarketCap,
                                          PE = x.PE,
                                          Price = x.Price,
                                      }).ToListAsync();
                // The list holds fewer than ten items when fewer companies match on that date.
                return data;
            }
        }
    }
}
