/*
 * Exercises the statistics service: market breadth by price change, the foreign top list,
 * five-period income and balance sheets, the stock screener, the day's top lists, the money-flow
 * chart and per-code request counting. Most expectations are traced from TestDatabase's seeds. The
 * screener test first writes its own list to the cache through RedisHelper. The request-count test
 * adds rows to the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Helpers;
using Newtonsoft.Json;
using Xunit;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Statistic;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class StatisticServiceTests
    {
        private readonly StatisticService service = new StatisticService();

        public StatisticServiceTests()
        {
            TestDatabase.Ensure();
        }

        [Fact]
        public async Task GetStatisticKLGD_CountsTheStocksAndValuesByChange()
        {
            var data = await service.GetStatisticKLGD("HOSE");

            // On Day the HOSE codes with prices are VNM, up 1 from 79, and FPT, down 1. So each of
            // the two middle buckets holds one stock, and each holds 50% of the count.
            Assert.Equal(new[] { 0, 1, 0, 1, 0 }, data.Data1);
            Assert.Equal(new[] { 0.0, 50, 0, 50, 0 }, data.DataPercent);
            // These values are in billions of VND. FPT trades 100 * 1000 * 20000 = 2e9 and VNM
            // trades 80 * 1000 * 10000 = 0.8e9, which gives {2, 0, 0.8}. The first share is 2 /
            // 2.8 = 71.43%.
            Assert.Equal(new[] { 2, 0, 0.8 }, data.Data3);
            Assert.Equal(71.43, data.DataPercent1[0]);

            // UPCoM: one stock at its ceiling, one at its floor, each off the 100 VND step
            Assert.Equal(new[] { 1, 0, 0, 0, 1 }, (await service.GetStatisticKLGD("UPCOM")).Data1);
        }

        [Fact]
        public async Task GetTopNN_SetsTheAskedStockApartAndMarksTheOthers()
        {
            var data = await service.GetTopNN("hose", "VNM");

            // nnVon 49 is VNM's total_room in its foreign rows. VNM itself is kept out of
            // DataList, so among HOSE codes with prices only FPT is left.
            Assert.Equal("49", data.SearchParams["nnVon"]);
            Assert.Equal("UpTrend", data.SearchParams["utd"]);
            var fpt = data.DataList.Single();
            Assert.Equal("FPT Corp", fpt.Title1);
            // 17 is FPT's owner_ratio on Sessions[0] (17 + 0), and -1 is its step per session.
            // Red1 follows from that fall.
            Assert.Equal("17", fpt.Title4);
            Assert.Equal("-1", fpt.Title3);
            Assert.Equal("HOSE", fpt.Title6);
            Assert.True(fpt.Red1);
        }

        [Fact]
        public async Task GetBctcKqkdNam_NestsTheItemsOverTheFiveYearsBefore()
        {
            var data = await service.GetBctcKqkdNam("VNM", 2026);

            Assert.Equal("2021", data.SearchParams["y1"]);
            // Category 3 has type_view 2 and is left out. Child category 4, whose parent is 1, is
            // placed right after its parent.
            Assert.Equal(new[] { 1, 4, 2 }, data.DataList.Select(x => x.Id));
            Assert.Equal(1, data.DataList[1].ParentId);
            Assert.Equal(1600, data.DataList[0].V5);
            // V1 is the 2021 row: (1000 + 100 * 2) million shown in millions = 1200. V5 is 2025:
            // 1000 + 100 * 6 = 1600.
            Assert.Equal(1200, data.DataList[0].V1);
        }

        [Fact]
        public async Task GetBctcNam_WithoutAYearOrInTheFutureIsEmpty()
        {
            var noYear = await service.GetBctcKqkdNam("VNM", null);
            Assert.Empty(noYear.DataList);
            Assert.Equal("", noYear.SearchParams["y1"]);

            Assert.Empty((await service.GetBctcCdktNam("VNM", DateTime.Now.Year + 1)).DataList);
        }

        [Fact]
        public async Task GetBctcKqkdQuy_TakesTheFiveQuartersUpToTheOneAsked()
        {
            var data = await service.GetBctcKqkdQuy("VNM", 2026, 2);

            // Seed index i maps to year 2025 + i / 4 and quarter i % 4 + 1. So Q2 2025 is i = 1
            // (250 + 10 = 260) and Q2 2026 is i = 5 (300).
            Assert.Equal(new[] { "Q 2 2025", "Q 3 2025", "Q 4 2025", "Q 1 2026", "Q 2 2026" }, new[] { "y1", "y2", "y3", "y4", "y5" }.Select(x => data.SearchParams[x]));
            var revenue = data.DataList[0];
            Assert.Equal(new double?[] { 260, 270, 280, 290, 300 }, new[] { revenue.V1, revenue.V2, revenue.V3, revenue.V4, revenue.V5 });
            // Category 4 at i = 5 is 200 + 5 = 205.
            Assert.Equal(205, data.DataList.Single(x => x.Id == 4).V5);

            // With no quarter the window ends at Q4 of the year asked. Q4 2024 has no seeded row,
            // so V1 is null. V5 is Q4 2025, which is i = 3: 250 + 30 = 280.
            var wholeYear = await service.GetBctcKqkdQuy("VNM", 2025, null);
            Assert.Equal("Q 4 2024", wholeYear.SearchParams["y1"]);
            Assert.Null(wholeYear.DataList[0].V1);
            Assert.Equal(280, wholeYear.DataList[0].V5);
        }

        [Fact]
        public async Task GetBctcCdktNam_NestsTheBalanceSheet()
        {
            var data = await service.GetBctcCdktNam("VNM", 2026);

            Assert.Equal(new[] { "Tổng tài sản", "Tài sản ngắn hạn" }, data.DataList.Select(x => x.Name));
            // Balance-sheet seeds add the year itself to the value, so this result is only
            // possible if V5 is the 2025 row.
            Assert.Equal((5000e6 + 2025) / 1e6, data.DataList[0].V5);
        }

        [Fact]
        public async Task GetBctcCdktQuy_TakesTheFiveQuartersUpToTheOneAsked()
        {
            var data = await service.GetBctcCdktQuy("VNM", 2026, 1);

            Assert.Equal("Q 1 2025", data.SearchParams["y1"]);
            // i = 0..4 runs from Q1 2025 to Q1 2026 with values of 4000 + i million.
            Assert.Equal(new double?[] { 4000, 4001, 4002, 4003, 4004 }, new[] { data.DataList[0].V1, data.DataList[0].V2, data.DataList[0].V3, data.DataList[0].V4, data.DataList[0].V5 });
        }

        /// <summary>
        /// Sets every screener key to an empty string first, then sets soPhien to 5. That 5 matches
        /// the cache key written in the screener test. Finally the caller's pairs override their
        /// keys, and any key not passed keeps its empty value.
        /// </summary>
        private static BaseListModel<BoLocCoPhieu> Filter(params (string key, object value)[] values)
        {
            var model = new BaseListModel<BoLocCoPhieu>();
            foreach (var key in new[] { "soPhien", "exCode", "idNganh", "thayDoiGiaTu", "thayDoiGiaDen", "loaiTangGiam", "kltbTu", "kltbDen", "klgdVuotKltb", "rongTu", "rongDen", "rongType",
                "fromPrice", "toPrice", "epsTu", "epsDen", "peTu", "peDen", "vonHoaTu", "vonHoaDen", "doanhThu4QuyTu", "doanhThu4QuyDen", "doanhThuType", "loiNhuan4QuyTu", "loiNhuan4QuyDen", "loiNhuanType", "hasChiaCoTuc" })
            {
                model.SearchParams[key] = "";
            }
            model.SearchParams["soPhien"] = 5;
            foreach (var (key, value) in values)
            {
                model.SearchParams[key] = value;
            }
            return model;
        }

        [Fact]
        public async Task BoLocCoPhieu_FiltersTheDataServersList()
        {
            // the screener reads the list the data server keeps in the cache
            await RedisHelper.Instance.Set(string.Format(RedisKeys.DATA_FOR_FILTER, 5), JsonConvert.SerializeObject(new List<BoLocCoPhieuStore>
            {
                new BoLocCoPhieuStore { code = "VNM", exCode = "HOSE", giaHienTai = 80000, giaXDay = 75000, tongKl = 10000, kltbxPhien = 8000, klLuuHanh = 1000, value_for_eps = 8000000, slPhienTang = 5, slPhienGiam = 0, vonHoa = 80000000, rong = -5e9 },
                new BoLocCoPhieuStore { code = "FPT", exCode = "HOSE", giaHienTai = 100000, giaXDay = 105000, tongKl = 20000, kltbxPhien = 25000, klLuuHanh = 1000, value_for_eps = 5000000, slPhienTang = 0, slPhienGiam = 5, rong = -20e9 },
                new BoLocCoPhieuStore { code = "ACB", exCode = "HNX", giaHienTai = 25000, giaXDay = 25000, tongKl = 5000, kltbxPhien = 5000, klLuuHanh = 0, slPhienTang = 2, slPhienGiam = 2, rong = 3e9 }
            }), 60);

            // The cached list holds two HOSE rows and one HNX row, so the exchange filter keeps
            // VNM and FPT.
            var hose = await service.BoLocCoPhieu(Filter(("exCode", "HOSE")));
            Assert.Equal(new[] { "VNM", "FPT" }, hose.DataList.Select(x => x.Code));
            // PerChangexDay is (80000 - 75000) / 80000 = 6.25%. EPS is value_for_eps / klLuuHanh =
            // 8000000 / 1000 = 8000, and PE is 80000 / 8000 = 10.
            Assert.Equal("6.25", hose.DataList[0].PerChangexDay);
            Assert.Equal("8,000.00", hose.DataList[0].EPS);
            Assert.Equal("10.00", hose.DataList[0].PE);

            var rising = await service.BoLocCoPhieu(Filter(("loaiTangGiam", 0), ("epsTu", 6000)));
            // FPT's EPS is 5000000 / 1000 = 5000, and ACB has klLuuHanh 0. That leaves VNM as the
            // only row at or above 6000.
            Assert.Equal("VNM", rising.DataList.Single().Code);
            Assert.True(rising.Data.ShowThayDoiGia);
            Assert.True(rising.Data.ShowCstc);

            // net sold for 1 to 10 billion
            var netSold = await service.BoLocCoPhieu(Filter(("rongType", 1), ("rongTu", 1), ("rongDen", 10)));
            // VNM's rong of -5e9 lies within 1 to 10 billion sold. FPT's -20e9 is outside the
            // range, and ACB's +3e9 is a net buy.
            Assert.Equal("VNM", netSold.DataList.Single().Code);

            var dividend = await service.BoLocCoPhieu(Filter(("hasChiaCoTuc", 1800)));
            // FPT's dividend event pays 2000 VND, which is at or above 1800. VNM's pays 1500 and
            // is dropped.
            Assert.Equal("FPT", dividend.DataList.Single().Code);
            Assert.Equal("2,000", dividend.DataList.Single().PriceVnd);
        }

        [Fact]
        public async Task GetTop5_ComputesTheDayTopsWhenNotCached()
        {
            var data = await service.GetTop5();

            // These come from Day's minute rows. FPT's total_vol of 12000 ranks above VNM's 5000,
            // and FPT's total_val of 1.2e9 shows as 1.2 billion.
            Assert.Equal(new[] { "FPT", "VNM" }, data.Klgd.Select(x => x.Code));
            Assert.Equal(12000, data.Klgd[0].Value);
            Assert.Equal(1.2, data.Gtgd[0].Value);
            Assert.Null(data.ErrorCode);
        }

        [Fact]
        public async Task GetDongTienChartData_GivesTheLastFiveDaysAndTheIndustries()
        {
            var data = await service.GetDongTienChartData("VN-Index");

            // The five newest Sessions, oldest first.
            Assert.Equal(TestDatabase.Sessions.Take(5).Reverse().Select(x => x.ToString("dd/MM")), data.Date);
            Assert.Equal(new[] { "09:15", "10:00" }, data.Time);
            // Day1 is Sessions[4], whose seeded minute totals are 4e9 and 8e9. Day5 is Day's own
            // VN-Index rows, 0.5e9 and 0.9e9. All are in billions.
            Assert.Equal(new[] { 4.0, 8 }, data.Day1);
            Assert.Equal(new[] { 0.5, 0.9 }, data.Day5);
            Assert.Equal(new[] { "", "Ngân hàng" }, data.Nganh);
            Assert.Equal(new[] { 2, 0.8 }, data.NganhValue);
        }

        [Fact]
        public void SaveStatsRequestCode_CountsTheRequestsOfAKnownCode()
        {
            // VNM is counted twice. XYZ is not in stock_code, so only one row exists, dated today
            // with a count of 2.
            Assert.Null(service.SaveStatsRequestCode("VNM").ErrCode);
            service.SaveStatsRequestCode("VNM");
            service.SaveStatsRequestCode("XYZ");

            using (var db = new DbEntities())
            {
                var row = db.stats_request_code.Single();
                Assert.Equal("VNM", row.code);
                Assert.Equal(DateTime.Today, row.date);
                Assert.Equal(2, row.total_count);
            }
        }
    }
}
