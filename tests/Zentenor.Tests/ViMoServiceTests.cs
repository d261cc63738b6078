/*
 * Tests of ViMoService run against the data that TestDatabase.Ensure and NewsStandIn.Ensure
 * prepare, and they check the exact figures, labels and series the service returns. xUnit builds a
 * new class instance for every test, so the constructor runs both Ensure calls before each one.
 * Each test calls one service method with a chart-type number and a period range. It then asserts
 * the time labels, the values in order, and how gaps, unknown values and invalid input come back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class ViMoServiceTests
    {
        /// <summary>
        /// A single service instance per test instance; nothing in this class is shared between
        /// tests.
        /// </summary>
        private readonly ViMoService service = new ViMoService();

        public ViMoServiceTests()
        {
            TestDatabase.Ensure();
            NewsStandIn.Ensure();
        }

        [Fact]
        public async Task GetTongQuanViMoAsync_GivesTheLatestFiguresAndTheMacroNewsFeed()
        {
            var data = await service.GetTongQuanViMoAsync();

            Assert.Equal(new[] { "GDP", "Tăng trưởng GDP" }, data.DataList.Select(x => x.name));
            Assert.Equal(new[] { 130, 6.0 }, data.DataList.Select(x => x.value));
            Assert.Equal("T2/2026", data.DataList[0].timePart);

            Assert.Equal(new[] { "Lạm phát tháng 11 ở mức 3,2%", "Xuất khẩu 11 tháng tăng 14%" }, data.NewsList.Select(x => x.Title));
            Assert.Equal("https://news.example/img/6.jpg", data.NewsList[0].Thumbnai);
            // DateTime.Parse turns the GMT feed time into local time, so the expected "HH:mm" is
            // built the same way and the check holds in any machine time zone.
            Assert.Equal(DateTime.Parse("Sun, 06 Dec 2026 07:30:00 GMT").ToString("HH:mm"), data.NewsList[0].Time);
        }

        [Fact]
        public void GetGdpData_TakesQuartersOrSumsYears()
        {
            // Only quarters that have data appear: 2025 T1 to 2026 T1 yields three points, not
            // five.
            var quarters = service.GetGdpData(0, 2025, 1, 2026, 1);
            Assert.Equal(new double?[] { 100, 110, 120 }, quarters.Value.Value1);
            Assert.Equal(new double?[] { 5, 5.5, 6 }, quarters.Value.Value2);
            Assert.Equal(new[] { "T1/2025", "T2/2025", "T1/2026" }, quarters.Header);
            // from a quarter of one year to one of a later year, or within a year
            Assert.Equal(new double?[] { 90, 100, 110, 120 }, service.GetGdpData(0, 2024, 4, 2026, 1).Value.Value1);
            // The same start and end quarter gives exactly one point.
            Assert.Equal(new double?[] { 110 }, service.GetGdpData(0, 2025, 2, 2025, 2).Value.Value1);

            // Type 1 ignores the quarter arguments, so they are passed as null and the header
            // holds plain years.
            var years = service.GetGdpData(1, 2024, null, 2025, null);
            Assert.Equal(new[] { "2024", "2025" }, years.Header);
            Assert.Equal(new double?[] { 300, 330 }, years.Value.Value1);
            // 900 has no 2023: its gap stays on that year
            var gap = service.GetGdpData(1, 2022, null, 2025, null);
            Assert.Equal(new[] { "2022", "2023", "2024", "2025" }, gap.Header);
            // The range 2022–2025 keeps a header for every year, including 2023, which has a null
            // value.
            Assert.Equal(new double?[] { 280, null, 300, 330 }, gap.Value.Value1);
        }

        [Fact]
        public async Task GetCpiData_TakesTheSeriesOfItsType()
        {
            var months = await service.GetCpiData(0, 2, 2026, 3, 2026);
            Assert.Equal("month", months.ChartType);
            Assert.Equal(new[] { "02/2026", "03/2026" }, months.TimeParts);
            Assert.Equal(3.2, months.DataList[0].Value);

            // Type 1 shows quarters, and only those with data; SortedTimePart shortens the year to
            // two digits.
            var quarters = await service.GetCpiData(1, 1, 2025, 12, 2026);
            Assert.Equal(new[] { "T4/2025", "T1/2026" }, quarters.TimeParts);
            Assert.Equal(new[] { "T4/25", "T1/26" }, quarters.DataList.Select(x => x.SortedTimePart));

            var years = await service.GetCpiData(3, 1, 2025, 12, 2026);
            Assert.Equal(new double?[] { 1.2, 1.3 }, years.DataList.Select(x => x.Value));

            var acrossTheYearEnd = await service.GetCpiData(7, 11, 2025, 2, 2026);
            Assert.Equal(new[] { "2025", "2026" }, acrossTheYearEnd.TimeParts);
            // The order of the points is not part of the contract, so the values are sorted before
            // they are compared.
            Assert.Equal(new double?[] { 1, 2, 11, 12 }, acrossTheYearEnd.DataList.Select(x => x.Value).OrderBy(x => x));

            // Type 5 splits the result into named series; in 2026 TongXuat has one quarterly point
            // and TongNhap has none.
            var parts = await service.GetCpiData(5, 1, 2026, 12, 2026);
            Assert.Equal("T3/2026", parts.TongXuat.DataList.Single().TimePart);
            Assert.Equal(12.5, parts.Yoy.DataList.Single().Value);
            Assert.Empty(parts.TongNhap.DataList);
            // a series named by its label
            Assert.Equal(("TongXuat", 35.0), (await service.GetCpiData(5, 1, 2025, 12, 2025)).TongXuat.DataList.Select(x => (x.Name, x.Value.Value)).Single());
        }

        [Fact]
        public async Task GetXuatNhapKhauData_ByProductOrByCountry()
        {
            var products = await service.GetXuatNhapKhauData(0, 2026, 1, 2026, 2);
            Assert.Equal(new[] { "Gạo" }, products.Categories.Select(x => x.Name));
            Assert.Equal(new double?[] { 100, 200 }, products.DataList.Select(x => x.Value));

            var countries = await service.GetXuatNhapKhauData(5, 2026, 4, 2026, 4);
            Assert.Equal(new[] { "Châu Á" }, countries.CategoriesString);
            Assert.Equal(54, countries.DataList.Single().ExportValue);

            Assert.NotNull((await service.GetXuatNhapKhauData(4, 2025, 1, 2025, 12)).TongXuat);
        }

        [Fact]
        public async Task MonthlyCharts_KeepAnUnknownValueAndReportAFailure()
        {
            // A monthly chart keeps an unknown value as a null entry instead of dropping the
            // month.
            Assert.Equal(new double?[] { null }, (await service.GetGdpChart(0, 2026, 1, 2026, 1)).Value.Value1);
            Assert.Equal(new double?[] { null }, (await service.GetXNKChart(0, 2026, 1, 2026, 1)).Value.Value1);

            // no 13th month
            Assert.Equal("01", (await service.GetXNKChart(0, 2026, 13, 2026, 1)).ErrCode);
            // The index GDP chart reports month 13 with the same "01" code as the XNK chart.
            Assert.Equal("01", (await service.GetIndexGdpChart(0, 2026, 13, 2026, 1)).ErrCode);
        }

        [Fact]
        public async Task GetFdiData_ByMonthOrByYear()
        {
            var months = await service.GetFdiData(0, 2026, 3, 2026, 4);
            Assert.Equal(new double?[] { 6, 8 }, months.DataList.Select(x => x.Value));

            var industries = await service.GetFdiData(3, 2026, 1, 2026, 1);
            // Type 3 yields a "YEAR" chart even though it is given months.
            Assert.Equal("YEAR", industries.ChartType);
            Assert.Equal(18, industries.DataList.Single().Value);
        }

        [Fact]
        public async Task GetTinDungData_KeepsTheTopLevelOfBadDebt()
        {
            var bad = await service.GetTinDungData(1, 2026, 1, 2026, 1);
            // The bad-debt series keeps only its top-level entry, so a single item remains.
            Assert.Equal("Nợ xấu", bad.DataList.Single().Name);

            var credit = await service.GetTinDungData(0, 2026, 1, 2026, 4);
            // Across January to April 2026, only February has credit data.
            Assert.Equal(new[] { "02/2026" }, credit.TimeParts);
        }

        [Fact]
        public async Task GetDsld_TakesTheYears()
        {
            var data = await service.GetDsld(2025, 2025);

            Assert.Equal(new[] { "2025" }, data.TimeParts);
            Assert.Equal(52.5, data.DataList.Single().Value);
        }

        [Fact]
        public async Task GetExchangeRate_FillsTheDaysWithoutRates()
        {
            // Dates go in as dd/MM/yyyy and come out as dd/MM/yy.
            var data = await service.GetExchangeRate("01/03/2026", "04/03/2026");

            Assert.Equal(new[] { "01/03/26", "02/03/26", "03/03/26", "04/03/26" }, data.DataList.Select(x => x.TimePart));
            // Every day in the range gets an entry; days without a rate carry null.
            Assert.Equal(new double?[] { null, 25100, null, 25150 }, data.DataList.Select(x => x.ExportValue));
            Assert.Equal(25450, data.DataList[3].ImportValue);
        }
    }
}
