/*
 * Runs the personal-information service over the rows seeded by TestDatabase. It covers one
 * person's profile, positions, holdings, relatives and career lines, the people of that person's
 * company grouped by board, and two news lookups. Each expectation comes from a specific seed row,
 * so an edit to those rows has to be matched here.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class PersonalServicesTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// service object while the database underneath stays shared.
        /// </summary>
        private readonly PersonalServices service = new PersonalServices();

        public PersonalServicesTests()
        {
            TestDatabase.Ensure();
            // Calling the empty Ensure triggers TestDatabase's static constructor, so the seeded
            // database exists before the first query runs.
            NewsStandIn.Ensure();
        }

        [Fact]
        public async Task GetPersionalInforByCode_GathersPositionsHoldingsAndHistory()
        {
            var data = (await service.GetPersionalInforByCode("NGUYEN-VAN-A")).DataObject;

            Assert.Equal("Thạc sĩ", data.TrinhDo);
            Assert.Equal("VNM", data.PositionPersonals.Single().CompanyCode);
            var holding = data.PersonalStocks.Single();
            Assert.Equal(4000, holding.CountValue);
            Assert.Equal(5, holding.Percent);
            var relative = data.PersonalStockRelationships.Single();
            Assert.Equal("TRAN-THI-B", relative.PersonalCode);
            Assert.Equal(2000, relative.CountValue);
            // The career rows are inserted with the later line first, as id 1 with index_history
            // 2. This order therefore holds only if the service sorts by index_history or by text,
            // not by insert order or id.
            Assert.Equal(new[] { "2005: Kế toán trưởng", "2010: Tổng giám đốc" }, data.PersonalHistorys.Select(x => x.History));
        }

        [Fact]
        public async Task GetPersionalInforByCode_OfAnUnknownPersonIsEmpty()
        {
            var data = await service.GetPersionalInforByCode("NOBODY");

            Assert.False(data.IsSuccess);
            Assert.Null(data.DataObject);
        }

        [Fact]
        public async Task GetPersionalGroupInforByCode_GroupsThePeopleOfTheCompanies()
        {
            var company = (await service.GetPersionalGroupInforByCode("NGUYEN-VAN-A")).DataObject.Single();

            Assert.Equal("VNM", company.CompanyCode);
            Assert.Equal(80, company.Price);
            // Both people come from the personal_group rows for VNM. The second has group 2 and
            // position 2, whose seeded names are asserted next. Price 80 is VNM's close on Day.
            Assert.Equal(new[] { "Nguyễn Văn A", "Lê Văn C" }, company.PersonalGroup.Select(x => x.Name));
            Assert.Equal("Ban điều hành", company.PersonalGroup[1].GroupName);
            Assert.Equal("Tổng giám đốc", company.PersonalGroup[1].PositionName);
        }

        [Fact]
        public async Task GetNewsPersonal_SearchesTheNewsSite()
        {
            var data = await service.GetNewsPersonal("Nguyễn Văn A");

            Assert.Equal("Vinamilk chốt quyền trả cổ tức", data.Single().Title);
            Assert.Equal("Doanh nghiệp", data.Single().Category);
        }

        [Fact]
        public async Task GetNewsByGoogleSearch_ReadsTheSearchResults()
        {
            var data = await service.GetNewsByGoogleSearch("FPT");

            Assert.Equal(2, data.DataSearchs.Count);
            Assert.Equal("https://news.example/khoi-ngoai-ban-rong", data.DataSearchs[0].Link);
            Assert.Equal("https://news.example/img/2.jpg", data.DataSearchs[0].Pagemaps.CseImages[0].SrcImage);
        }
    }
}
