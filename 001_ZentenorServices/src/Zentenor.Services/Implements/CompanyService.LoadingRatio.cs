/*
 * Computes a company's loading percentage by summing the stock counts of active group members that
 * also have active stock rows, then dividing by the company's loading_cp_ny value.
 */
using Zentenor.Models.Entities;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : Interfaces.ICompanyService
    {
        public async Task<double> GetLoadingRatioAsync(string code)
        {
            try
            {
                using (var context = new DbEntities())
                {
                    var company = await context.business_company
                        .FirstOrDefaultAsync(x => x.code.ToLower() == code.ToLower());
                    
                    // Distinct collapses rows whose person_id and count_stock are both equal, so a
                    // person joined more than once is summed once.
                    var itemLoads = await context.personal_group
                        .Where(x => x.code.ToLower() == code.ToLower() && x.is_active == 1)
                        .Join(context.person_stock.Where(x => x.code.ToLower() == code.ToLower() && x.is_active == 1),
                            pg => pg.personal_id,
                            ps => ps.person_id,
                            (pg, ps) => new { ps.person_id, ps.count_stock })
                        .Distinct()
                        .ToListAsync();
                    // Example: counts 30 and 20 with loading_cp_ny 200 give 50 * 100 / 200 = 25;
                    // no matching company gives 0.
                    var ratio = company?.loading_cp_ny != null
                        ? (itemLoads.Sum(x => x.count_stock) * 100d) / company.loading_cp_ny
                        : 0;

                    return (double) ratio;
                }
            }
            catch (Exception e)
            {
                // Any failure also returns 0, indistinguishable from a real zero ratio.
                return 0;
            }
        }
    }
}
