/*
 * Checks CommonService's read queries against the test database: grouped and header rates, company
 * lists by exchange, industry lists and trees, person and term searches, report sources and the
 * valid trading day. xUnit makes a new instance for each test, so TestDatabase.Ensure in the
 * constructor runs before every one. Each test compares one method's output with fixed codes,
 * names and numbers. Only the trading-day test writes, and it deletes its row in finally so later
 * tests read the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class CommonServiceTests
    {
        public CommonServiceTests()
        {
            TestDatabase.Ensure();
        }

        [Fact]
        public async Task GetExchangeRate_GroupsTheDayRatesAndNews()
        {
            // GetExchangeRate returns lists keyed by group name; this test reads MoneyExchange,
            // GoldExchange, HHExchange, CoinExchange, LAIXUAT and TTCB.
            var data = await new CommonService().GetExchangeRate();

            // The codes are sorted before comparing, so the order the service returns them in
            // doesn't matter.
            Assert.Equal(new[] { "EUR", "USD" }, data["MoneyExchange"].Select(x => x.Code).OrderBy(x => x));
            var usd = data["MoneyExchange"].Single(x => x.Code == "USD");
            Assert.Equal(0.2, usd.PerChange);
            Assert.Equal(1, usd.Status);
            Assert.Equal(80, data["GoldExchange"].Single().Change);
            Assert.Equal(2.5, data["HHExchange"].Single().PerChange);
            Assert.Equal(-5000, data["CoinExchange"].Single().Change);
            Assert.Equal("VCB", data["LAIXUAT"].Single().Code);
            var news = data["TTCB"].First();
            Assert.Equal("1_7", news.Id);
            Assert.Equal("https://static.zentenor.example/2024/a.pdf", news.Files[0]);
        }

        [Fact]
        public async Task GetHeaderExchangeRate_OrdersTheFourHeaderRates()
        {
            var data = await new CommonService().GetHeaderExchangeRate();

            // Here the order is checked as returned, not sorted.
            Assert.Equal(new[] { "USD", "SJC_HANOI", "BTC", "DAU-THO-WTI" }, data.Select(x => x.Code));
            // Index 3 is DAU-THO-WTI, by the order just asserted.
            Assert.Equal(2.5, data[3].PerChange);
        }

        [Fact]
        public async Task GetCompany_FiltersByExchangeAndBlueChip()
        {
            var service = new CommonService();

            var all = await service.GetCompany();
            // With no arguments all six companies come back in code order, and Name joins code and
            // name with a dash.
            Assert.Equal(new[] { "ACB", "ACV", "BSR", "FPT", "SHS", "VNM" }, all.DataList.Select(x => x.Code));
            Assert.Equal("VNM-Vinamilk", all.DataList.Last().Name);

            // includeExCode puts the exchange's own index row, VN-Index, ahead of its companies.
            var withIndexes = await service.GetCompany("HOSE", includeExCode: true);
            Assert.Equal(new[] { "VN-Index", "FPT", "VNM" }, withIndexes.DataList.Select(x => x.Code));

            var hnx30 = await service.GetCompany("HNX30");
            Assert.Equal("SHS", hnx30.DataList.Single().Code);
        }

        [Fact]
        public void GetListNganh_ListsTopIndustries()
        {
            var data = new CommonService().GetListNganh();

            Assert.Equal(new[] { "Tài chính", "Công nghệ" }, data.Select(x => x.Text));
        }

        [Fact]
        public void GetListNganhWithChild_NestsSubIndustries()
        {
            var data = new CommonService().GetListNganhWithChild();

            var child = data.First(x => x.Value == "1").Childs.Single();
            Assert.Equal("Ngân hàng", child.Text);
            // Childs is an empty list for industry "3", not null, since Assert.Empty throws on
            // null.
            Assert.Empty(data.First(x => x.Value == "3").Childs);
        }

        [Fact]
        public async Task GetAllCompanyPerson_FindsStocksAndPeople()
        {
            var service = new CommonService();

            var people = await service.GetAllCompanyPerson("nguyễn");
            var person = Assert.Single(people);
            Assert.Equal("1", person.id);
            Assert.Equal("VNM - Vinamilk", person.name);

            var byFirstLetter = await service.GetAllCompanyPerson("f");
            Assert.Equal("FPT", Assert.Single(byFirstLetter).id);

            // An empty query gives an empty list, not every company.
            Assert.Empty(await service.GetAllCompanyPerson(""));
        }

        [Fact]
        public async Task SearchTerms_FindsShownTermsWithTheirUrl()
        {
            var service = new CommonService();

            var data = await service.SearchTerms("cổ");
            Assert.Equal(new[] { "Cổ phiếu", "Cổ tức" }, data.Select(x => x.text));
            Assert.Equal("/thuat-ngu-co-phieu-technical-1", data[0].name);

            Assert.Empty(await service.SearchTerms(null));
        }

        [Fact]
        public void GetSourceBcpt_ListsSourcesByName()
        {
            var data = new CommonService().GetSourceBcpt();

            Assert.Equal(new[] { "BSC-Chứng khoán BIDV", "SSI-Chứng khoán SSI" }, data.Select(x => x.Text));
            Assert.Equal("11", data[0].Value);
        }

        [Fact]
        public void GetValidDayStock_SkipsWeekendsAndTakesTheHolidayConfig()
        {
            // No HOLIDAY_DATE row exists yet, so only weekends are skipped. The result is never a
            // Saturday or Sunday and lies 0 to 2 days back; a Sunday falling back to Friday gives
            // the 2.
            var day = CommonService.GetValidDayStock();
            Assert.NotEqual(DayOfWeek.Saturday, day.DayOfWeek);
            Assert.NotEqual(DayOfWeek.Sunday, day.DayOfWeek);
            Assert.InRange((DateTime.Today - day.Date).TotalDays, 0, 2);

            var before = new DateTime(2020, 1, 2);
            using (var db = new DbEntities())
            {
                // Stores a HOLIDAY_DATE config whose JSON marks today as a holiday with
                // before_date 2 January 2020; the next call must return that before_date.
                db.sys_config_common.Add(new sys_config_common
                {
                    code = "HOLIDAY_DATE",
                    data = JsonConvert.SerializeObject(new List<HolidayConfig> { new HolidayConfig { date = DateTime.Today, before_date = before } })
                });
                db.SaveChanges();
                try
                {
                    Assert.Equal(before, CommonService.GetValidDayStock());
                }
                finally
                {
                    // Removed in finally, so a failing assertion doesn't leave today marked as a
                    // holiday for other tests.
                    db.sys_config_common.Remove(db.sys_config_common.Single(x => x.code == "HOLIDAY_DATE"));
                    db.SaveChanges();
                }
            }
        }
    }
}
