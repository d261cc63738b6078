/*
 * Reads and updates company records through a database context opened and disposed within each
 * call, always matching the company code without regard to case. One method stores the number of
 * days since a company's start date, measured on the company's local clock. Another finds the
 * people who hold certain positions and lists every position each of them holds. A third combines
 * the company's limits, a service-level lookup and a count of active people into a percentage
 * capped at 100. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models;
using M.Common.Extensions;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.Queries;
using Zentenor.Models.ViewModels.Company;
using Zentenor.Services.Interfaces;
using static Zentenor.Services.Implements.BusinessTypeService;

namespace Zentenor.Services.Implements
{
    public class CompanyService : ICompanyService
    {
        /// <summary>
        /// Returns true only when an active company matches the code and its id is positive;
        /// otherwise nothing is written and false is returned.
        /// </summary>
        public bool UpdateTotalCompanyDays(string code)
        {
            using (var db = new DbEntities())
            {
                // FirstOrDefault takes a single row even if several active companies share the
                // code.
                business_company data = (from x in db.business_company
                                              where (x.code.ToLower() == code.ToLower() && x.is_active == 1)
                                              select x).FirstOrDefault();

                if (data != null && data.id > 0)
                {
                    Company computeModel = new Company();
                    // Converting the current time into the company's zone makes the day count
                    // follow the company's local clock instead of the server's.
                    var TIMEZONE = computeModel.GetTimeZone(data.timezone);
                    // Rounds to the nearest whole day: a start at midnight and a local time 10
                    // days and 13 hours later give 10.54, stored as 11. A missing start date
                    // becomes DateTime's default, which yields a very large count.
                    double TOTAL_DAYS =
                    Math.Round(TimeZoneInfo
                        .ConvertTime(DateTime.Now, TIMEZONE).Subtract(data.start_date.GetValueOrDefault()).TotalDays);
                    data.number_day = TOTAL_DAYS;
                    db.SaveChanges();

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Works in two passes: it first collects the ids of people holding a qualifying position,
        /// then loads every active grouping for those people. Each result therefore lists all of a
        /// person's positions, not only the qualifying ones.
        /// </summary>
        public async Task<List<CompanyPersonalGroupSpecialMdl>> GetPersonalSpecialPositionModelAsync(string code)
        {
            using (var db = new DbEntities())
            {
                // Position ids that qualify a person for the result.
                var positionList = new List<int> { 2,5 };

                var dataPersonal = await db.personal_group.Where(x => x.code.ToLower() == code.ToLower() &&
                                                x.is_active == 1 &&
                                                    positionList.Any(y => y == x.position_id)
                                                    ).Select(x => x.personal_id).ToListAsync();

                // The inner joins drop groupings whose person is inactive or whose position row is
                // missing.
                var data = await db.personal_group.Where(x => x.code.ToLower() == code.ToLower() &&
                                        x.is_active == 1 &&
                                            dataPersonal.Any(y => y == x.personal_id)).Join(db.personals.Where(x => x.is_active == 1),
                            pg => pg.personal_id,
                            p => p.id,
                            (pg, p) => new
                            {
                                personal_id = pg.personal_id,
                                position_id = pg.position_id,
                                anh = p.anh,
                                personalName = p.name,
                                personal_code = p.personal_code
                            }).Join(db.positions,
                            pg => pg.position_id,
                            p => p.id,
                            (pg, p) => new
                            {
                                personal_id = pg.personal_id,
                                personalName = pg.personalName,
                                personal_code = pg.personal_code,
                                position_id = pg.position_id,
                                anh = pg.anh,
                                position_name = p.name,
                                index_view = p.index_view
                            }).ToListAsync();

                if (data == null)
                {
                    return new List<CompanyPersonalGroupSpecialMdl>();
                }

                // Name, code and image come from the first row of each group; every row in a group
                // joins to the same person record, so they carry the same values.
                var personalList = data.GroupBy(x => x.personal_id);
                var result = new List<CompanyPersonalGroupSpecialMdl>();
                foreach (var items in personalList)
                {
                    result.Add(new CompanyPersonalGroupSpecialMdl()
                    {
                        PersonalCode = items.FirstOrDefault().personal_code,
                        PersonalName = items.FirstOrDefault().personalName,
                        PersonalImage = items.FirstOrDefault().anh,
                        Position = (from p in items.ToList()
                                    select new CompanyPersonalPositionGroupSpecialMdl()
                                    {
                                        PositionId = p.position_id,
                                        PositionName = p.position_name,
                                        PositionIndex = p.index_view
                                    }).ToList()
                    });
                }

                return result;
            }
        }

        /// <summary>
        /// Works out a percentage from 0 to 100. It starts from a capacity-based or count-based
        /// figure and forces 100 when the company's end date is today, missing, past, or at most
        /// two days away.
        /// </summary>
        public async Task<double> UpdateUsageExpExpired(string code)
        {
            using (var db = new DbEntities())
            {
                business_company data = await db.business_company.Where(x => x.code.ToLower() == code.ToLower() &&
                                                x.is_active == 1).FirstOrDefaultAsync();

                // Inner joins from the company's business units through accounts, employees,
                // active people and recruitment info. Only the number of resulting rows is used
                // below, and a person matched more than once counts more than once.
                var personalActiveCount = await db.business_units.Where(x => x.code.ToLower() == code.ToLower()).
                    Join(db.account_activity, bu => bu.account_id, a => a.id, (bu, a) => new { business_unit_id = bu.business_unit_id, account_id = a.id } ).
                    Join(db.employees, b => b.account_id, e => e.account_id, (b, e) => new { business_unit_id = b.business_unit_id, account_id = b.account_id, personal_code = e.personal_code }).
                    Join(db.personals.Where(x => x.is_active == 1), j => j.personal_code, p => p.personal_code, (j, p) => new { personal_id = p.id, personal_code = p.personal_code }).
                    Join(db.recruitment_personal_infos, rp => rp.personal_id, p => p.id, (rp, p) => new { personal_id = rp.personal_id,
                    }).ToListAsync();

                await db.SaveChangesAsync();

                var companyExpiredDateData = await db.business_company.Where(x => x.code.ToLower() == code.ToLower() && x.is_active == 1)
                        .Select(x => x.end_date).FirstOrDefaultAsync();

                var companyExpiredUsageData = await db.business_company.Where(x => x.code.ToLower() == code.ToLower() && x.is_active == 1)
                            .Select(x => (double?)x.usage).FirstOrDefaultAsync() ?? 0;

                var serviceExpired = new ServiceLevel().GetUsagePart(sl =>
                    sl.code.Equals(code, StringComparison.InvariantCultureIgnoreCase), false, null, null);

                // If the service-level lookup returns null, no row matches and the quantity
                // defaults to 0. Otherwise a row qualifies only for levels 1 to 3, and only when
                // its on_account_id equals the looked-up level id.
                var personalLevelDataId = await db.partsuses.Where(x => x.is_active == 1)
                            .Where(y => serviceExpired != null && (y.subscription_level_id == 2 ? y.on_account_id == serviceExpired.subscription_level_id :
                                            y.subscription_level_id == 3 ? y.on_account_id == serviceExpired.subscription_level_id :
                                                y.subscription_level_id == 1 && y.on_account_id == serviceExpired.subscription_level_id ))
                            .Select(x => x.personal_quantity).FirstOrDefaultAsync();

                var maxPersonalData = await db.business_company.Where(x => x.code.ToLower() == code.ToLower() && x.is_active == 1)
                            .Select(x => (double?)x.max_personal).FirstOrDefaultAsync() ?? 0;
                // Capacity is the company's own maximum plus the quantity granted by the service
                // level.
                var personalExpiredData = maxPersonalData + personalLevelDataId;

                DateTime NOW = DateTime.Now.Date;
                double TOTAL_DAY = 0;

                if(companyExpiredDateData != null)
                {
                    // Days are counted from today's midnight, so an end-date time of day adds a
                    // fraction. With no end date, the count stays 0.
                    TOTAL_DAY = companyExpiredDateData.Value.Subtract(NOW).TotalDays;
                }

                double result = 0;
                // With a capacity of 10, a positive usage_number gives (9*100)/10 = 90, otherwise
                // (8*100)/10 = 80. With a capacity of 1 and no usage_number, the result is -100.
                if (personalExpiredData > 0)
                {
                    result = ((data.usage_number ?? 0) > 0)
                        ? Math.Round(((personalExpiredData - 1) * 100) / personalExpiredData)
                        : Math.Round(((personalExpiredData - 2) * 100) / personalExpiredData);
                }
                else
                {
                    // Without a capacity, a fixed base of 10 is used: 4 joined rows and no
                    // usage_number give (3*100)/10 = 30.
                    result = ((data.usage_number ?? 0) > 0)
                        ? Math.Round(((personalActiveCount.Count) * 100) / 10.0)
                        : Math.Round(((personalActiveCount.Count - 1) * 100) / 10.0);
                }

                if (result >= 100)
                {
                    result = 100;
                }
                // Exactly zero days, which includes a missing end date, forces 100.
                if (TOTAL_DAY == 0)
                {
                    result = 100;
                }
                else
                {
                    // A past end date is clamped to 1 day, which then falls under the two-day rule
                    // and gives 100. With 30 days left and a result of 90, the expression rounds
                    // 9000/100 and returns 90.
                    TOTAL_DAY = TOTAL_DAY > 0 ? TOTAL_DAY : 1;
                    result = TOTAL_DAY <= 2 ? 100 : Math.Round((result * 100) / 100);
                }

                return result;
            }
        }
    }
}
