/*
 * Checks the industry report for Day with exchange 0, which gives both HOSE and HNX stocks, and
 * again with exchange id 2, against the seeded professions and prices.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class ProfessionServiceTests
    {
        public ProfessionServiceTests()
        {
            TestDatabase.Ensure();
        }

        [Fact]
        public async Task LoadProfessionReport_RanksIndustriesWithTheirSubIndustries()
        {
            var data = (await new ProfessionService().LoadProfessionReport(TestDatabase.Day, 0)).DataObject;

            // Only top-level professions of type 2 and their direct children appear. Profession 4,
            // of type 1, and the grandchild 5 are absent.
            Assert.Equal(new[] { "1", "1.1", "2" }, data.Select(x => x.Index));
            var finance = data[0];
            Assert.Equal("Tài chính", finance.ProfessionName);
            Assert.Equal("VNM", finance.CodeTopUp);
            Assert.Equal("ACB", finance.CodeTopDown);
            // VNM and ACB both sit in sub-industry 2, and market_cap is seeded as close * 1e6.
            // That gives 80e6 + 25e6 = 105e6.
            Assert.Equal(105000000, finance.MaketCap);
            Assert.Equal(2, finance.CountUp);
        }

        [Fact]
        public async Task LoadProfessionReport_KeepsTheCompaniesOfTheExchange()
        {
            var finance = (await new ProfessionService().LoadProfessionReport(TestDatabase.Day, 2)).DataObject[0];

            Assert.Equal("ACB", finance.CodeTopUp);
            // With exchange 2 only ACB is left in the industry, so its 25e6 market cap stands
            // alone.
            Assert.Equal(25000000, finance.MaketCap);
        }
    }
}
