using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class CompanyServiceTests
    {
        private readonly CompanyService service = new CompanyService(new StockService());

        public CompanyServiceTests()
        {
            TestDatabase.Ensure();
            NewsStandIn.Ensure();
        }

        /// <summary>
        /// Builds the model GetAllCompany reads, with the three filters in SearchParams under code,
        /// exchangeId and profes; the calls below pass 0 for whichever filter they leave unused.
        /// </summary>
        private static BasePagingModel<CompanyModelGrid> Companies(string code, int exchangeId, int profes, int page = 1, int perPage = 15)
        {
            var model = new BasePagingModel<CompanyModelGrid> { CurrentPage = page, ItemPerPage = perPage };
            model.SearchParams = new Dictionary<string, object> { ["code"] = code, ["exchangeId"] = exchangeId, ["profes"] = profes };
            return model;
        }

        [Fact]
        public async Task GetAllCompany_FiltersByExchangeAndIndustryAndPages()
        {
            // Exchange id 1 gives FPT and VNM. VNM's ProfessionName is its industry path, parent
            // then child, joined by a slash.
            var hose = await service.GetAllCompany(Companies("", 1, 0));
            Assert.Equal(new[] { "FPT", "VNM" }, hose.DataList.Select(x => x.Code));
            Assert.Equal(2, hose.TotalItems);
            Assert.Equal("Tài chính/Ngân hàng", hose.DataList[1].ProfessionName);
            Assert.Equal(80, hose.DataList[1].Price);
            Assert.Equal(8000, hose.DataList[1].EPS);

            // the industry and every level below it (ACV's is on the third)
            var finance = await service.GetAllCompany(Companies("", 0, 1, page: 2, perPage: 2));
            // Industry 1 at two per page has four matches. Page 2 holds FPT and VNM with RowIndex
            // 3 and 4, so RowIndex counts across pages rather than restarting at 1.
            Assert.Equal(4, finance.TotalItems);
            Assert.Equal(new[] { 3, 4 }, finance.DataList.Select(x => x.RowIndex));
            Assert.Equal(new[] { "FPT", "VNM" }, finance.DataList.Select(x => x.Code));
        }

        [Fact]
        public async Task LoadInforCompany_ReadsTheCompanyWhateverTheCase()
        {
            var data = await service.LoadInforCompany("vnm");

            Assert.Equal("Vinamilk", data.DataObject.Name);
            Assert.Equal("HOSE", data.DataObject.SanGD);
            Assert.Equal("Tài chính/Ngân hàng", data.DataObject.NganhGICS);
            Assert.Null((await service.LoadInforCompany("XYZ")).DataObject);
        }

        [Fact]
        public async Task LoadCompanyStockLikeProfession_TakesNearestIndustriesFirst()
        {
            // Gives the same two companies as GetCompanyLikeProfeesion below, ACB then FPT, with
            // the name in Item2 and stock figures in Item3. ACB closes at 25 with Top 27.5.
            var data = await service.LoadCompanyStockLikeProfession(2, "VNM");

            Assert.Equal(new[] { "ACB", "FPT" }, data.Select(x => x.Item1));
            Assert.Equal("Ngân hàng Á Châu", data[0].Item2);
            Assert.Equal(25, data[0].Item3.ClosePrice);
            Assert.Equal(27.5, data[0].Item3.Top);
        }

        [Fact]
        public void GetCompanyLikeProfeesion_ClimbsTheIndustryTree()
        {
            // Each tuple is code, exchange and name. The requested company is left out of its own
            // list: from VNM the result is ACB then FPT, and from ACB it is VNM then FPT.
            Assert.Equal(new[] { ("ACB", "HNX", "Ngân hàng Á Châu"), ("FPT", "HOSE", "FPT Corp") }, service.GetCompanyLikeProfeesion(2, "VNM"));
            Assert.Equal(new[] { "VNM", "FPT" }, service.GetCompanyLikeProfeesion(2, "ACB").Select(x => x.Item1));
            Assert.Empty(service.GetCompanyLikeProfeesion(3, "VNM"));
        }

        [Fact]
        public void LoadInforPersonal_ListsTheLegalRepresentatives()
        {
            var data = service.LoadInforPersonal("VNM");

            Assert.True(data.IsSuccess);
            Assert.Equal("Nguyễn Văn A", data.DataObject.Single().Name);
            Assert.Equal("Chủ tịch HĐQT", data.DataObject.Single().Position);
        }

        [Fact]
        public void LoadCompanyChild_ListsTheActiveSubsidiaries()
        {
            var data = service.LoadCompanyChild("vnm");

            Assert.Equal("VNM-BD", data.DataObject.Single().CompanyChildCode);
            Assert.Equal(100, data.DataObject.Single().TiLeSoHuu);
        }

        [Fact]
        public void LoadCompanyOwner_ListsTheOwningCompanies()
        {
            var owner = service.LoadCompanyOwner("vnm").DataObject.Single();

            Assert.Equal("FPT", owner.UserOrCompanyOwner);
            Assert.Equal(25, owner.Percent);
        }

        [Fact]
        public void LoadCompanyShearHolder_ListsCompaniesThenPeopleWithTheirShare()
        {
            var data = service.LoadCompanyShearHolder("vnm").DataObject;

            // Companies come before people: ACB with 10, then NGUYEN-VAN-A with 5.
            Assert.Equal(new[] { "ACB", "NGUYEN-VAN-A" }, data.Select(x => x.UserOrCompanyOwner));
            Assert.Equal(new double?[] { 10, 5 }, data.Select(x => x.Percent));
            // An unknown code gives a null DataObject here, not an empty list.
            Assert.Null(service.LoadCompanyShearHolder("XYZ").DataObject);
        }

        [Fact]
        public void GetCompanyNews_PagesTheCompanyNews()
        {
            // Only CurrentPage is set, so the page size is BasePagingModel's default. The key is
            // "Code" with a capital C, unlike the grids' "code".
            var model = new BasePagingModel<CompanyNewsMdl> { CurrentPage = 1 };
            model.SearchParams = new Dictionary<string, object> { ["Code"] = "vnm" };

            var data = service.GetCompanyNews(model);

            Assert.Equal("Thông tin cơ bản", data.DataList.Single().Title);
            Assert.Equal(1, data.TotalItems);
        }

        [Fact]
        public void GetProfeesionLists_BuildsTheIndustryTree()
        {
            // One root, Tất cả, holds the top industries. A node without children has subs null
            // rather than empty, as Công nghệ shows.
            var root = service.GetProfeesionLists().DataObject.Single();

            Assert.Equal("Tất cả", root.title);
            Assert.Equal(new[] { "Tài chính", "Công nghệ" }, root.subs.Select(x => x.title));
            Assert.Equal("Ngân hàng", root.subs[0].subs.Single().title);
            Assert.Null(root.subs[1].subs);
        }

        [Fact]
        public async Task GetBctcNam_ShowsFourYearsAPage()
        {
            // Page 0 shows four years newest first, y1 2025 to y4 2022, as doubles, while MinYear
            // 2019 is an int. Finish is false with 2019 still before y4.
            var first = await service.GetBctcNam("vnm");
            Assert.Equal(2025.0, first.SearchParams["y1"]);
            Assert.Equal(2022.0, first.SearchParams["y4"]);
            Assert.Equal(2019, first.SearchParams["MinYear"]);
            Assert.False((bool)first.SearchParams["Finish"]);
            Assert.Equal(new[] { "Doanh thu thuần", "Lợi nhuận sau thuế", "Doanh thu bán hàng" }, first.DataList.Select(x => x.ColumName));
            Assert.Equal(1600e6, first.DataList[0].ValueYear1);

            // Page 1 moves back four years, so y1 is 2021 and y4 2018. Finish turns true as that
            // span reaches MinYear 2019.
            var second = await service.GetBctcNam("VNM", 1);
            Assert.Equal(2021.0, second.SearchParams["y1"]);
            Assert.True((bool)second.SearchParams["Finish"]);
        }

        [Fact]
        public async Task GetBctcQuy_LabelsTheFourQuartersBeforeTheLast()
        {
            var first = await service.GetBctcQuy("VNM");
            // Quarter labels run oldest first from y1 to y4, Q3-2025 to Q2-2026. The first row's
            // values rise with them, from 270e6 to 300e6.
            Assert.Equal(new object[] { "Q3-2025", "Q4-2025", "Q1-2026", "Q2-2026" }, new[] { "y1", "y2", "y3", "y4" }.Select(x => first.SearchParams[x]));
            Assert.Equal(new double?[] { 270e6, 280e6, 290e6, 300e6 }, new[] { first.DataList[0].ValueYear1, first.DataList[0].ValueYear2, first.DataList[0].ValueYear3, first.DataList[0].ValueYear4 });
            Assert.False((bool)first.SearchParams["Finish"]);

            // Page 1 moves back four quarters, ending at Q2-2025 just before Q3-2025, and Finish
            // becomes true.
            var second = await service.GetBctcQuy("VNM", 1);
            Assert.Equal("Q2-2025", second.SearchParams["y4"]);
            Assert.True((bool)second.SearchParams["Finish"]);
        }

        [Fact]
        public async Task LoadFinanceEPS_ReadsTheCurrentRatios()
        {
            var data = await service.LoadFinanceEPS("vnm");

            // LoadFinanceEPS gives VNM's EPS as 8000000, a different figure from the 8000 the
            // company grid shows; BVPS is 30000.
            Assert.Equal(8000000, data.EPS);
            Assert.Equal(30000, data.BVPS);
        }

        [Fact]
        public async Task LoadFinanceTopEPS_RanksTheIndustryByEPS()
        {
            var data = await service.LoadFinanceTopEPS("vnm");

            Assert.Equal(new[] { "VNM", "ACB" }, data.Select(x => x.Code));
            Assert.Equal(10, data[0].PE);
            Assert.Equal(TestDatabase.Day.ToString("dd/MM/yyyy"), data[0].TradingDate);

            // the other ranking, by the nearest EPS: FPT earns nothing, so it has no P/E
            using (var db = new DbEntities())
            {
                // A temporary ratios row gives FPT a value_for_eps of 0, so GetTopEPSAsync meets a
                // company with no earnings.
                db.cstc_hientai.Add(new cstc_hientai { code = "FPT", value_for_eps = 0 });
                db.SaveChanges();
                try
                {
                    var nearest = await service.GetTopEPSAsync("VNM", 10);
                    // FPT is kept with PE 0.0. ACB's PE is 12.5, and VNM, the code asked about, is
                    // not listed.
                    Assert.Equal(new[] { (12.5, "ACB"), (0.0, "FPT") }, nearest.Select(x => (x.PE, x.Code)));
                }
                finally
                {
                    db.cstc_hientai.Remove(db.cstc_hientai.Single(x => x.code == "FPT"));
                    db.SaveChanges();
                }
            }
        }

        [Fact]
        public async Task GetNewsByApi_ReadsTheCompanyNewsOfTheNewsSite()
        {
            var data = await service.GetNewsByApi("VNM", 1);

            Assert.Equal(3, data.Count);
            Assert.Equal("10:15", data[0].Time);
            Assert.Empty(await service.GetNewsByApi("VNM", 2));
        }

        [Fact]
        public async Task GetCompanyPersonalGroupSpecial_GroupsTheInsidersByPosition()
        {
            // One group for VNM: Lê Văn C is both CEO, with 6, and owner, and Nguyễn Văn A is
            // chairman. TotalPercent is 8.5.
            var data = (await service.GetCompanyPersonalGroupSpecial("vnm")).Single();

            Assert.Equal("Lê Văn C", data.CeoName);
            Assert.Equal(6, data.CeoPercent);
            Assert.Equal("Nguyễn Văn A", data.ChairmanName);
            Assert.Equal("Lê Văn C", data.OwnerName);
            Assert.Equal(8.5, data.TotalPercent);
            Assert.Empty(await service.GetCompanyPersonalGroupSpecial("XYZ"));
        }

        [Fact]
        public async Task GetCompanyCountPercentStockCeo_GivesTheCeoShareNotTheGroupsCache()
        {
            // The group call runs first. The CEO share read afterwards must still be the CEO's own
            // 6, not the group's 8.5.
            await service.GetCompanyPersonalGroupSpecial("VNM");

            Assert.Equal(6, await service.GetCompanyCountPercentStockCeo("vnm"));
        }

        [Fact]
        public async Task GetCountCompanyAndMarketCap_CountsTheCompaniesOfAnExchange()
        {
            // Exchange "1" with no industry gives two companies and a market cap of 180000000.
            // Industry 1 alone counts four, the same as the finance grid's TotalItems.
            var data = await service.GetCountCompanyAndMarketCap("1", "", 0);

            Assert.Equal(2, data.TotalRow);
            Assert.Equal(180000000, data.MarketCap);
            Assert.Equal(4, (await service.GetCountCompanyAndMarketCap("", "", 1)).TotalRow);
        }

        [Fact]
        public async Task GetNewsById_FindsOneNewsOrNothing()
        {
            // With 1 as the second argument, news id 7 finds the item, and id 8 gives null.
            var data = await service.GetNewsById("vnm", 1, 7);

            Assert.Equal("Thông tin cơ bản", data.Title);
            Assert.Null(await service.GetNewsById("VNM", 1, 8));
        }

        [Fact]
        public async Task LoadFinaceCSTCQuy_ShowsTheRatiosOfTheLastFourQuarters()
        {
            // Labels run oldest first, Q4-2025 to Q3-2026, and the EPS row rises by 100 a quarter
            // from 1100. An unknown code gives null.
            var data = await service.LoadFinaceCSTCQuy("VNM");

            Assert.Equal("Q4-2025", data.SearchParams["y1"]);
            Assert.Equal("Q3-2026", data.SearchParams["y4"]);
            var eps = data.DataList.Single(x => x.ColumName == "EPS");
            Assert.Equal(new double?[] { 1100, 1200, 1300, 1400 }, new[] { eps.ValueYear1, eps.ValueYear2, eps.ValueYear3, eps.ValueYear4 });
            Assert.Null(await service.LoadFinaceCSTCQuy("XYZ"));
        }

        [Fact]
        public async Task LoadFinacialListFileReport_ListsTheDownloadedFiles()
        {
            var data = await service.LoadFinacialListFileReport("VNM");

            Assert.Equal(new[] { "BCTC 2025", "BCTC Q1 2026" }, data.Select(x => x.FileName));
        }

        [Fact]
        public async Task LoadFinancialCompareProfession_SetsTheRatiosBesideTheIndustry()
        {
            // Ratios come in a fixed order. VNM's EPS of 1400 equals its latest quarterly EPS
            // above and is set against 950 for industry 1.
            var data = await service.LoadFinancialCompareProfession("vnm", 1);

            Assert.Equal(new[] { "EPS", "PE", "PB", "ROA", "ROE" }, data.Select(x => x.ColumName));
            Assert.Equal(1400, data[0].ValueCompany);
            Assert.Equal(950, data[0].ValueProfession);
        }

        [Fact]
        public async Task LoadCompanyDebtBank_LabelsQuartersOrYears()
        {
            // With false, the first row labels quarters newest first, "Q3 - 2026" in Value1 to "Q4
            // - 2025" in Value4, spaced around the dash. Later rows hold debt categories and their
            // amounts.
            var quarters = await service.LoadCompanyDebtBank("vnm", 1, false);
            Assert.Equal("Q3 - 2026", quarters[0].Value1);
            Assert.Equal("Q4 - 2025", quarters[0].Value4);
            Assert.Equal("Nợ ngắn hạn", quarters[1].ColumName);
            Assert.Equal(14.0, quarters[1].Value1);
            Assert.Equal(21.0, quarters[2].Value4);
            // a category without a row in some of the periods
            Assert.Equal(new object[] { "Trái phiếu", 0.0, 60.0, 50.0, 0.0 }, new[] { quarters[3].ColumName, quarters[3].Value1, quarters[3].Value2, quarters[3].Value3, quarters[3].Value4 });

            // With true, the first row labels years, each with a leading space, " 2024" in Value1;
            // row 1's first amount is 104.
            var years = await service.LoadCompanyDebtBank("VNM", 1, true);
            Assert.Equal(" 2024", years[0].Value1);
            Assert.Equal(104.0, years[1].Value1);
        }
    }
}
