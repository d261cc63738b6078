/*
 * Seeds data through DbEntities, partly as entities and partly as raw SQL inserts, then calls the
 * services and checks the figures they return. The first test covers
 * CompanyService.LoadFinanceTargetByCode for HOSE, HNX, unknown and report-less companies. The
 * second covers EventService.GetEventCoTuc and ViMoService.GetGdpChart. Each test seeds inside its
 * own context and disposes it before calling a service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Xunit;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Event;
using Zentenor.Services.Implements;

namespace Zentenor.MySqlTests
{
    /// <summary>
    /// xUnit creates one MariaDbServer for this class and hands that same instance to the
    /// constructor before each test.
    /// </summary>
    public class CompanyServiceMySqlTests : IClassFixture<MariaDbServer>
    {
        public CompanyServiceMySqlTests(MariaDbServer server)
        {
        }

        [Fact]
        public async Task LoadFinanceTargetByCode_ReadsTheReportTableOfTheExchange()
        {
            using (var db = new DbEntities())
            {
                // VNM and FPT are on HOSE, ACB and SHS on HNX; SHS alone has bctc_type 0, and it
                // gets no report rows at all.
                db.business_company.AddRange(new business_company { id = 1, code = "VNM", name = "Vinamilk", exchange_name = "HOSE", bctc_type = 1, is_active = 1 },
                    new business_company { id = 2, code = "ACB", name = "Ngân hàng Á Châu", exchange_name = "HNX", bctc_type = 1, is_active = 1 },
                    new business_company { id = 3, code = "SHS", name = "Chứng khoán SHS", exchange_name = "HNX", bctc_type = 0, is_active = 1 },
                    new business_company { id = 4, code = "FPT", name = "FPT Corp", exchange_name = "HOSE", bctc_type = 1, is_active = 1 });
                // Needed because the added companies are not written until this call, and
                // disposing the context would drop them; the raw inserts below run at once and
                // need no save.
                db.SaveChanges();
                // type 0 a quarter, 2 a year; figures in VND: total assets, equity, debt, interest-bearing debt, net revenue, gross profit, plan, parent's profit
                const string columns = "(type, code, year, month, day, view, total_asset, total_isum, total_debt, interest_debt, revenue_sale_net, gross_profit, business_plan, lgcb_aftertax_parent, first_scan)";
                // The lone VNM row in balancesheet_jsc holds 999 everywhere, so the VNM quarter
                // assert expecting 500 shows that a HOSE company is read from balance_sheet.
                db.Database.ExecuteSqlRaw($@"INSERT INTO balance_sheet {columns} VALUES
                    (0, 'VNM', 2025, 9, 30, 0, 500, 300, 200, 50, 100, 40, NULL, 10, '2025-10-20'),
                    (2, 'VNM', 2025, 12, 31, 0, 480, 290, 190, 45, 400, 150, 380, 50, '2026-01-25'),
                    (0, 'VNM', 2024, 9, 30, 0, 450, 280, 170, 40, 90, 35, NULL, 9, '2024-10-20'),
                    (2, 'VNM', 2024, 12, 31, 0, 430, 270, 160, 38, 350, 130, 340, 45, '2025-01-25');
                    INSERT INTO balancesheet_jsc {columns} VALUES
                    (0, 'VNM', 2025, 9, 30, 0, 999, 999, 999, 999, 999, 999, NULL, 999, '2025-10-20'),
                    (0, 'ACB', 2025, 9, 30, 0, 800, 100, 700, 600, 60, 30, NULL, 20, '2025-10-25'),
                    (2, 'ACB', 2025, 12, 31, 0, 820, 110, 710, 610, 240, 120, 200, 80, '2026-01-30'),
                    (0, 'ACB', 2024, 9, 30, 0, 700, 90, 610, 500, 50, 25, NULL, 15, '2024-10-25'),
                    (2, 'ACB', 2024, 12, 31, 0, 720, 95, 625, 520, 200, 100, 180, 60, '2025-01-30');");
                // FPT: eleven years' reports, then the third quarter of the last
                db.Database.ExecuteSqlRaw($"INSERT INTO balance_sheet {columns} VALUES (0, 'FPT', 2025, 9, 30, 0, 700, 400, 300, 80, 150, 60, NULL, 20, '2025-10-20'), "
                    + string.Join(", ", Enumerable.Range(2015, 11).Select(y => $"(2, 'FPT', {y}, 12, 31, 0, 600, 350, 250, 70, 500, 200, 450, 60, '{y + 1}-01-25')")));
            }
            var service = new CompanyService(new StockService());

            // VNM (HOSE) from balance_sheet: the asked year's quarter, its margins over the year's revenue, and the year
            var vnm = (await service.LoadFinanceTargetByCode("VNM", 2025)).DataList;
            // First takes the earliest quarter row; VNM also has a 2024 quarter, so this expects
            // the 2025 one to come ahead of it.
            var quarter = vnm.First(x => x.TypeName == "Quý");
            var year = vnm.First(x => x.Type == "YEAR");
            // GrossMargin 10 is the quarter's 40 gross profit over the year's 400 net revenue,
            // times 100.
            Assert.Equal((2025, 500.0, 100.0, 10.0, 10.0), (quarter.Year, quarter.TotalAssets, quarter.NetTurnover, quarter.GrossMargin, quarter.NetYield));
            // 37.5 is the year's 150 gross profit and 12.5 its 50 parent profit, each over 400 net
            // revenue, times 100.
            Assert.Equal((2025, 480.0, 400.0, 37.5, 12.5, 50.0), (year.Year, year.TotalAssets, year.NetTurnover, year.GrossMargin, year.NetYield, year.InterestBearingDebit));
            // 380 is the 2025 year row's business_plan; the expected 20 × 100 / 380, about 5.2632,
            // is compared to six decimal places.
            Assert.Equal(20 * 100.0 / 380, year.PhanTramKHTang, 6);
            // the year before a report's year, from that report
            Assert.Equal(2023, vnm.Single(x => x.TotalAssets == 430).Year);

            // ACB (HNX) from balancesheet_jsc
            var acb = (await service.LoadFinanceTargetByCode("ACB", 2025)).DataList;
            Assert.Equal(800, acb.First(x => x.TypeName == "Quý").TotalAssets);
            // 50 is ACB's 2025 gross profit of 120 over its net revenue of 240, times 100.
            Assert.Equal((820.0, 50.0), (acb.First(x => x.Type == "YEAR").TotalAssets, acb.First(x => x.Type == "YEAR").GrossMargin));

            // the newest reports first: the quarter is among the ten read
            Assert.Equal(700, (await service.LoadFinanceTargetByCode("FPT", 2025)).DataList.First(x => x.TypeName == "Quý").TotalAssets);

            // an unknown company, and one whose reports are not synchronized and that no crawler row names
            Assert.Equal("Không có dữ liệu", (await service.LoadFinanceTargetByCode("XYZ", 2025)).Message);
            // Unlike XYZ, SHS exists in business_company, yet it gets the same message as an
            // unknown code.
            Assert.Equal("Không có dữ liệu", (await service.LoadFinanceTargetByCode("SHS", 2025)).Message);
        }

        [Fact]
        public async Task DateFunctions_TranslateForMySql()
        {
            // The event's date is two days before today at run time, and the assert below expects
            // it to be found with fromDate and toDate empty.
            using (var db = new DbEntities())
            {
                // an event with its dividend row only
                db.events.Add(new _event { id = 1, code = "VNM", exchange_code = "HOSE", type = 1, cate_id = 0, title = "Trả cổ tức", date_gd_khq = DateTime.Today.AddDays(-2) });
                // Rate 15 is what GetEventCoTuc must return as the text "15%".
                db.event_cotuc.Add(new event_cotuc { event_id = 1, rate = 15 });
                db.vimo_cate.Add(new vimo_cate { id = 462, name = "Xuất khẩu", type = 3, cate_level = 1 });
                // Shares cate_id 462, type 3 and level 1 with the category above; its value 30 is
                // the one element the GetGdpChart assert expects.
                db.vimo_data.Add(new vimo_data { cate_id = 462, type = 3, cate_level = 1, year = 2026, time_part = 1, value = 30 });
                db.SaveChanges();
            }
            var filter = new BasePagingModel<EventModel> { CurrentPage = 1 };
            // Every key is present; type 1 and cateId 0 match the seeded event, and the other keys
            // are empty strings.
            filter.SearchParams = new Dictionary<string, object> { ["type"] = 1, ["cateId"] = 0, ["code"] = "", ["exchangeCode"] = "", ["fromDate"] = "", ["toDate"] = "" };

            // TruncateTime, then CreateDateTime
            Assert.Equal("15%", (await new EventService().GetEventCoTuc(filter)).DataList.Single().Rate);
            Assert.Equal(new double?[] { 30 }, (await new ViMoService().GetGdpChart(0, 2026, 1, 2026, 1)).Value.Value1);
        }
    }
}
