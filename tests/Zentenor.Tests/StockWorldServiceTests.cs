/*
 * Checks the world-index service: the current list of the two seeded indexes, and DJI's five
 * seeded days paged two at a time.
 */
using System.Linq;
using Xunit;
using Zentenor.Models.FormModel.Stock.World;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class StockWorldServiceTests
    {
        public StockWorldServiceTests()
        {
            TestDatabase.Ensure();
        }

        [Fact]
        public void GetCurrentStockWorld_ListsTheCurrentIndexes()
        {
            var data = new StockWorldService().GetCurrentStockWorld();

            Assert.Equal(new[] { "DJI", "N225" }, data.DataList.Select(x => x.Code));
            Assert.Equal(0.25, data.DataList[0].Percent);
            // A percent of 0.0025 reads as 0.25. AvgVolume takes average_volume rather than the
            // ten-day 280.
            Assert.Equal(300, data.DataList[0].AvgVolume);
            Assert.Equal(2, data.DataList[1].RowIndex);
        }

        [Fact]
        public void GetHistory_PagesTheDaysOfAnIndex()
        {
            var model = StockServiceTests.History<StockWorldDate>("DJI", page: 2, perPage: 2);

            var data = new StockWorldService().GetHistory(model);

            Assert.Equal(5, data.TotalItems);
            Assert.Equal(new[] { 3, 4 }, data.DataList.Select(x => x.RowIndex));
            // Page 2 holds rows 3 and 4, which are i = 2 and 3. Row 3's previous close is the i =
            // 3 price of 43700, and 100 / 43700 = 0.23%.
            Assert.Equal(43700, data.DataList[0].PreviousClose);
            Assert.Equal(0.23, data.DataList[0].Percent);
        }
    }
}
