/*
 * Checks the stock service against TestDatabase's ten seeded sessions: index lists, price charts,
 * paged price, order and foreign histories, top movers, each exchange's price band, foreign room,
 * world indexes, watch lists, the treemap and the matched-order box. Closes in stock_data are in
 * thousands of VND and linear in the session index. Most expected numbers are therefore close -
 * step * i for one i, with i = 0 being Day. The History helper is also used by the world-index
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class StockServiceTests
    {
        public StockServiceTests()
        {
            TestDatabase.Ensure();
        }

        /// <summary>
        /// Builds a paging model whose SearchParams hold empty date and industry filters. The code
        /// and exchangeId arguments choose the rows, and page and perPage pick the slice.
        /// </summary>
        public static BasePagingModel<T> History<T>(string code, string exchangeId = "", int page = 1, int perPage = 15)
        {
            var model = new BasePagingModel<T> { CurrentPage = page, ItemPerPage = perPage };
            model.SearchParams = new Dictionary<string, object> { ["fromDate"] = "", ["toDate"] = "", ["code"] = code, ["idNganh"] = "", ["exchangeId"] = exchangeId };
            return model;
        }

        [Fact]
        public async Task GetExchangeIndex_ListsTheIndexesWithTheir52WeekRange()
        {
            var data = await new StockService().GetExchangeIndex("");

            Assert.Equal(new[] { "HNX-Index", "VN-Index" }, data.ListIndex.Select(x => x.Code));
            var vnIndex = data.ListIndex[1];
            Assert.Equal(1300, vnIndex.Price);
            // A change of 5 over the previous close of 1295 is 0.386%, rounded to 0.39.
            Assert.Equal(0.39, vnIndex.PerChange);
            Assert.Equal(1301, vnIndex.Highest52T);
            // Over the ten sessions the high is Day's 1300 + 1. The low is at i = 9: 1255 - 5 - 1
            // = 1249.
            Assert.Equal(1249, vnIndex.Lowest52T);
            // Seeded dates carry no time of day, so the time part prints as 00:00.
            Assert.Equal("00:00 " + TestDatabase.Day.ToString("dd/MM/yyyy"), vnIndex.LastUpdate);
        }

        [Fact]
        public async Task GetChartData_DayIsIntradayAndOtherTypesAreDaily()
        {
            var service = new StockService();

            var day = await service.GetChartData("DAY", "VNM");
            // DAY reads VNM's two minute rows on Day. The second row is at 14:45, priced 80000 VND
            // with a highest of 81000.
            Assert.Equal(2, day.DataIndex.Count);
            Assert.Equal(80000.0, day.DataIndex[1][1]);
            Assert.Equal(81000, day.MaxPrice);
            Assert.Equal(1000, day.BasePrice);

            var month = await service.GetChartData("1MONTH", "VNM");
            Assert.Equal(10, month.DataIndex.Count);
            // The last point is Day as open, high, low and close: 79, 80 + 1, 80 - 1 - 1 and 80.
            Assert.Equal(new object[] { 79.0, 81.0, 78.0, 80.0 }, month.DataIndex.Last().Skip(1));
            Assert.Equal(80, month.MaxPrice);
            Assert.Equal(1, month.BasePrice);

            // a flat stock with a suspended day in the window: its colour stays up (1)
            var acb = await service.GetChartData("1MONTH", "ACB");
            // ACB has eleven stock_data rows, but the extra zero-close row a week before the
            // oldest session adds no point.
            Assert.Equal(10, acb.DataIndex.Count);
            Assert.Equal(1, acb.BasePrice);
        }

        [Fact]
        public async Task GetPriceHistory_FiltersByCodeOrExchangeAndPages()
        {
            var service = new StockService();

            var vnm = await service.GetPriceHistory(History<PriceHistory>("VNM"));
            Assert.Equal(10, vnm.TotalItems);
            Assert.Equal(TestDatabase.Day.ToString("dd/MM/yyyy"), vnm.DataList[0].Date);
            Assert.Equal(80, vnm.DataList[0].ClosePrice);
            // MatchVol equals deal_volume, 10000 - 100 put-through. MatchVal is (800e6 - 8e6) /
            // 1e9 = 0.792, shown as 0.79.
            Assert.Equal(9900, vnm.DataList[0].MatchVol);
            Assert.Equal(0.79, vnm.DataList[0].MatchVal);

            var page2 = await service.GetPriceHistory(History<PriceHistory>("VNM", page: 2, perPage: 3));
            // Page 2 of size 3 holds rows 4 to 6, which are i = 3..5 with closes 80 - 3 down to 80
            // - 5.
            Assert.Equal(new[] { 77.0, 76.0, 75.0 }, page2.DataList.Select(x => x.ClosePrice));
            Assert.Equal(new[] { 4, 5, 6 }, page2.DataList.Select(x => x.RowIndex));
            var row = page2.DataList[0];
            // At i = 3, open and previous are 77 - 1 = 76, the high is 78 and the low 75. The
            // change is 1, and 1 / 76 = 1.32%.
            Assert.Equal(new[] { 76.0, 78, 75, 76, 77, 1, 1.32 }, new[] { row.OpenPrice, row.HighestPrice, row.LowestPrice, row.PrePrice, row.AdjPrice, row.Change, row.PerChange });
            // no page asked: the first, and the pager's first links
            var unset = History<PriceHistory>("VNM", perPage: 1);
            unset.CurrentPage = null;
            // With CurrentPage null the first page is served. Ten rows at one per page give a
            // pager running from 1 to 5.
            var first = await service.GetPriceHistory(unset);
            Assert.Equal((80.0, 1, 5), (first.DataList.Single().ClosePrice, first.FromPage, first.ToPage));

            var vn30 = await service.GetPriceHistory(History<PriceHistory>("", "VN30"));
            // Only VNM and FPT have blue_chip 1. The HNX list includes the index row next to ACB,
            // while SHS has no prices.
            Assert.Equal(new[] { "FPT", "VNM" }, vn30.DataList.Select(x => x.Code).Distinct().OrderBy(x => x));
            var hnx = await service.GetPriceHistory(History<PriceHistory>("", "HNX"));
            Assert.Equal(new[] { "ACB", "HNX-Index" }, hnx.DataList.Select(x => x.Code).Distinct().OrderBy(x => x));
        }

        [Fact]
        public void GetOrderHistory_NumbersTheRows()
        {
            var data = new StockService().GetOrderHistory(History<OrderHistory>("FPT", page: 2, perPage: 4));

            // Page 2 of size four holds rows 5 to 8. The first is i = 4, where FPT closes at 100 +
            // 4, and TotalOrderBuy equals the seeded buy_count of 10.
            Assert.Equal(new[] { 5, 6, 7, 8 }, data.DataList.Select(x => x.RowIndex));
            Assert.Equal(104, data.DataList[0].ClosePrice);
            Assert.Equal(10, data.DataList[0].TotalOrderBuy);
        }

        [Fact]
        public void GetKLNDTNNHistory_ShowsForeignTradingAndOwnership()
        {
            var row = new StockService().GetKLNDTNNHistory(History<KLNDTNNHistory>("ACB")).DataList[0];

            // OwnerRatio is ACB's foreign_ownership of 0.3 as a percent. The differences are buy
            // minus sell: 300 - 100 shares and (3e9 - 1e9) / 1e6 in value.
            Assert.Equal(30, row.OwnerRatio);
            Assert.Equal(40, row.CurrentRoom);
            Assert.Equal(200, row.ChenhLechVol);
            Assert.Equal(2000, row.ChenhLechVal);

            var invalid = History<KLNDTNNHistory>("ACB");
            // Month 13 cannot be parsed, so the call fails with code 01 and the message asserted
            // below.
            invalid.SearchParams["fromDate"] = "2026/13/45";
            invalid.SearchParams["toDate"] = "01/01/2026";
            var failed = new StockService().GetKLNDTNNHistory(invalid);
            Assert.Equal(("01", "Date invalid"), (failed.ErrCode, failed.Message));
        }

        [Fact]
        public async Task GetTopIndex_RanksOverTheSessionsAsked()
        {
            var service = new StockService();

            var risers = await service.GetTopIndex("HOSE", "1", 0);
            Assert.Equal(new[] { "VNM", "FPT" }, risers.DataList.Select(x => x.Code));
            Assert.Equal(1, risers.DataList[0].Change);
            Assert.Equal("green", risers.DataList[0].Color);
            Assert.Equal("red", risers.DataList[1].Color);
            Assert.Equal(74, risers.DataList[0].Tooltip7DayPrice);
            // Over one session VNM rose 1 and FPT fell 1. The tooltip price is the close at i = 6,
            // 80 - 6 = 74, and s7DayChange is 80 - 74.
            Assert.Equal(6, risers.DataList[0].s7DayChange);

            var fiveSessions = await service.GetTopIndex("HOSE", "3", 5);
            Assert.Equal("FPT", fiveSessions.DataList[0].Code);
            // Over five sessions FPT's volume sums to 2000 * (10 + 9 + 8 + 7 + 6) = 80000. VNM's
            // change is 5 * 1.
            Assert.Equal(80000, fiveSessions.DataList[0].TotalVolume);
            Assert.Equal(5, fiveSessions.DataList[1].Change);
        }

        [Fact]
        public async Task GetCompanyStockInfo_TakesTheDayAndTheBandOfTheExchange()
        {
            var service = new StockService();

            var vnm = await service.GetCompanyStockInfo("VNM", "HOSE");
            Assert.Equal(80, vnm.ClosePrice);
            // VNM's row is drawn from its previous close of 79. The expected band is 84.5 to 73.5,
            // the same values as its current_index price_up and price_down.
            Assert.Equal(84.5, vnm.Top);
            Assert.Equal(73.5, vnm.Bottom);
            Assert.Equal(81, vnm.Max52T);
            // The 52-week range covers the seeded sessions: Day's high of 81 and the low at i = 9
            // of 71 - 1 - 1 = 69.
            Assert.Equal(69, vnm.Min52T);
            Assert.Equal(73, vnm.ClosePriceBefor7Day);
            // The week-back close here is at i = 7, 80 - 7 = 73, one session further back than
            // GetTopIndex's tooltip.
            Assert.Equal(7, vnm.ChangeBefor7Day);

            var acb = await service.GetCompanyStockInfo("ACB", "HNX");
            Assert.Equal(27.5, acb.Top);
            // From ACB's previous close of 25, ± 10% gives 27.5 and 22.5.
            Assert.Equal(22.5, acb.Bottom);

            // UPCoM: 15% on a 100 VND step
            var acv = await service.GetCompanyStockInfo("ACV", "UPCOM");
            // From ACV's previous close of 7.6: 7.6 * 1.15 = 8.74 and 7.6 * 0.85 = 6.46, each
            // rounded to a 0.1 step, which is 100 VND in thousands.
            Assert.Equal((8.7, 6.5), (acv.Top, acv.Bottom));
        }

        [Fact]
        public async Task GetCompanyStockNNInfo_TakesTheLastForeignRoom()
        {
            var data = await new StockService().GetCompanyStockNNInfo("VNM");

            Assert.Equal(100, data.BuyVol);
            Assert.Equal(49, data.TotalRoom);
            // VNM has no foreign row on Day. Its newest is Sessions[1], which carries buy 100,
            // room 49 and current 30.
            Assert.Equal(30, data.CurrentRoom);
            // the newest of the rows since the day before
            Assert.Equal(17, (await new StockService().GetCompanyStockNNInfo("FPT")).OverRatios);
        }

        [Fact]
        public async Task GetChartWorldData_ReadsTheWorldIndexDays()
        {
            var data = await new StockService().GetChartWorldData("1MONTH", "DJI");

            // There are five DJI days. The low at i = 4 is 43800 - 400 = 43400, and the high at i
            // = 0 is 44100. 110 equals the change in DJI's current-index row.
            Assert.Equal(5, data.DataIndex.Count);
            Assert.Equal(43400, data.MinPrice);
            Assert.Equal(44100, data.MaxPrice);
            Assert.Equal(110, data.BasePrice);
        }

        [Fact]
        public async Task GetWorldIndex_GroupsByContinent()
        {
            var data = await new StockService().GetWorldIndex();

            var dji = data.ChauMy.Single();
            Assert.Equal("Dow Jones", dji.Name);
            // A price of 44000 shows as 44, and a percent of 0.0025 shows as 0.25. N225 lands in
            // ChauA, and no seeded index falls in ChauAu.
            Assert.Equal(44, dji.Price);
            Assert.Equal(0.25, dji.PerChange);
            Assert.Equal("N225", data.ChauA.Single().Code);
            Assert.Empty(data.ChauAu);
        }

        [Fact]
        public async Task GetNNChartData_GivesForeignTradingByDay()
        {
            var data = await new StockService().GetNNChartData("VNM");

            Assert.Equal(10, data.Time.Count);
            Assert.Equal(TestDatabase.Day.ToString("dd.MM"), data.Time.Last());
            // Each day 300 bought minus 100 sold gives 200 shares, with sells shown as negative.
            // In value, (3e9 - 1e9) / 1e9 = 2.
            Assert.Equal(200, data.Volume.RongData[0]);
            Assert.Equal(-100, data.Volume.SellData[0]);
            Assert.Equal(2, data.Value.RongData[0]);
        }

        [Fact]
        public async Task GetWatchList_GivesTheDefaultCodesAndTheCallersWithPriceAndColour()
        {
            var data = await new StockService().GetWatchList("ACB,XYZ");

            // The default codes VNM and FPT come from sys_config_common. The caller's ACB is
            // added, and XYZ, which has no stock row, is dropped.
            Assert.Equal(new[] { "ACB", "FPT", "VNM" }, data.Select(x => x.Code).OrderBy(x => x));
            var vnm = data.Single(x => x.Code == "VNM");
            Assert.Equal((80.0, 1.0, 1.27, (byte)1, "green"), (vnm.Price, vnm.Change, vnm.PerChange, vnm.Type, vnm.Color));
            Assert.Equal("red", data.Single(x => x.Code == "FPT").Color);
            var acb = data.Single(x => x.Code == "ACB");
            // Colour follows the change: VNM rising is green, FPT falling is red, and flat ACB is
            // yellow. Type matches each code's exchange id, 1 for HOSE and 2 for HNX.
            Assert.Equal((25.0, (byte)2, "yellow"), (acb.Price, acb.Type, acb.Color));
            Assert.Equal(new[] { "FPT", "VNM" }, (await new StockService().GetWatchList(null)).Select(x => x.Code).OrderBy(x => x));
        }

        [Fact]
        public async Task GetHeaderIndex_ListsTheIndicesThenTheWorlds()
        {
            var service = new StockService();

            var data = await service.GetHeaderIndex();
            // The two domestic indices come first, then the two world rows.
            Assert.Equal(new[] { "VN-Index", "HNX-Index", "DJI", "N225" }, data.Select(x => x.Code));
            Assert.Equal((1300.0, 5.0, 0.39), (data[0].Price, data[0].Change, data[0].PerChange));
            Assert.Equal("Dow Jones", data[2].Name);
            Assert.Equal(0.25, data[2].PerChange, 6);
            // A second call returns the same four rows.
            Assert.Equal(4, (await service.GetHeaderIndex()).Count);
        }

        [Fact]
        public async Task GetDataMap_SizesTheStocksOfAnExchange()
        {
            var data = await new StockService().GetDataMap("HOSE", 0, null);

            Assert.Equal(new[] { "FPT", "VNM" }, data.children.Select(x => x.name));
            var vnm = data.children[1];
            // A value of 10000 is VNM's volume on Day. Price7Day is the close at i = 7, which is
            // 73, and 7 / 73 = 9.59%.
            Assert.Equal(10000, vnm.value);
            Assert.Equal("Vinamilk", vnm.CompanyName);
            Assert.Equal(73, vnm.Price7Day);
            Assert.Equal(9.59, vnm.Perchange7Day);
            Assert.Equal("green", vnm.Color);
        }

        [Fact]
        public async Task GetTopCpAnhHuong_GivesTheIndexPointsOfEachStock()
        {
            var data = await new StockService().GetTopCpAnhHuong("HOSE");

            Assert.Equal(new[] { "VNM", "FPT" }, data.Labels);
            // VNM rose 1 and FPT fell 1 with the same listing volume, so their points come out
            // equal and opposite.
            Assert.Equal(1295.0 / 180, data.Data[0], 6);
            Assert.Equal(-1295.0 / 180, data.Data[1], 6);
        }

        [Fact]
        public async Task GetStockInfoBox_AveragesTheMatchedOrders()
        {
            var data = await new StockService().GetStockInfoBox("VNM");

            Assert.Equal("Vinamilk", data.StockName);
            Assert.Equal(84.53, data.HighestAvg);
            // IndexAvg is the volume-weighted match price of the two counted orders: (80 * 300 +
            // 84.5 * 100) / 400 = 81.125. The status 0 order at 90 for 1000 shares is left out,
            // because including it would give 87.5.
            Assert.Equal(81.125, data.IndexAvg);
            Assert.Equal(8450, data.BuyAvg);
            Assert.Equal(2, data.ListGdEntering.Count);
            // AnnualHighest equals heighest52T in VNM's current_index row.
            Assert.Equal(85, data.AnnualHighest);
        }
    }
}
