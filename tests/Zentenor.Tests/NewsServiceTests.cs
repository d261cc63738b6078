using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.News;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class NewsServiceTests
    {
        public NewsServiceTests()
        {
            TestDatabase.Ensure();
            NewsStandIn.Ensure();
        }

        private static BasePagingModel<BcptModel> Bcpt(string code, int source, int page = 1, int perPage = 15, string fromDate = "")
        {
            var model = new BasePagingModel<BcptModel> { CurrentPage = page, ItemPerPage = perPage };
            model.SearchParams = new Dictionary<string, object> { ["code"] = code, ["fromDate"] = fromDate, ["toDate"] = "", ["source"] = source };
            return model;
        }

        [Fact]
        public async Task GetNews_ReadsTheNewsApiByTypeAndCode()
        {
            var service = new NewsService();

            // Type 0 gives five market items, the first timed 14:45. Type 1 with VNM gives that
            // stock's news, checked by URL in order.
            var market = await service.GetNews(0);
            Assert.Equal(5, market.DataList.Count);
            Assert.Equal("VN-Index vượt mốc 1.300 điểm", market.DataList[0].Title);
            Assert.Equal("14:45", market.DataList[0].Time);

            var stock = await service.GetNews(1, "VNM");
            Assert.Equal(new[] { "https://news.example/vinamilk-tra-co-tuc", "https://news.example/vinamilk-san-pham-moi" }, stock.DataList.Select(x => x.Url));
        }

        [Fact]
        public async Task GetNews_OfAnotherTypeIsEmpty()
        {
            // Another type gives an empty list with no ErrCode.
            var data = await new NewsService().GetNews(2);

            Assert.Empty(data.DataList);
            Assert.Null(data.ErrCode);
        }

        [Fact]
        public void GetAllBcpt_FiltersBySourceAndCodeAndPages()
        {
            var service = new NewsService();

            // Source 1 gives OP3 then OP1, and a report with no stock has a null StockCode.
            // FileUrl is compared after turning backslashes into slashes.
            var ssi = service.GetAllBcpt(Bcpt("", 1));
            Assert.Equal(new[] { "OP3", "OP1" }, ssi.DataList.Select(x => x.Id));
            Assert.Equal("VNM", ssi.DataList[1].StockCode);
            Assert.Null(ssi.DataList[0].StockCode);
            Assert.Equal("https://static.zentenor.example/bcpt/vnm.pdf", ssi.DataList[1].FileUrl.Replace("\\", "/"));

            // VNM across all sources matches OP2, whose StockCode lists VNM,FPT, so one of several
            // codes is enough.
            var vnm = service.GetAllBcpt(Bcpt("VNM", 0));
            Assert.Equal(new[] { "OP2", "OP1" }, vnm.DataList.Select(x => x.Id));
            Assert.Equal("VNM,FPT", vnm.DataList[0].StockCode);

            // One per page, page 2: three reports in all, and the shown one is OP2 with RowIndex
            // 2, so the full order is OP3, OP2, OP1.
            var secondPage = service.GetAllBcpt(Bcpt("", 0, page: 2, perPage: 1));
            Assert.Equal(3, secondPage.TotalItems);
            Assert.Equal(2, secondPage.DataList.Single().RowIndex);
            Assert.Equal("OP2", secondPage.DataList.Single().Id);
        }

        [Fact]
        public void GetAllBcpt_WithAnInvalidDateReturnsNothing()
        {
            // 31 February doesn't exist, and the list comes back empty.
            var data = new NewsService().GetAllBcpt(Bcpt("", 0, fromDate: "31/02/2026"));

            Assert.Empty(data.DataList);
        }

        [Fact]
        public void GetBcptDetail_ReadsOneReport()
        {
            var data = new NewsService().GetBcptDetail("OP1");

            Assert.Equal("VNM: Khuyến nghị mua", data.Title);
            Assert.Equal("Tăng trưởng ổn định", data.Content);
            Assert.Equal("SSI", data.Source);
            Assert.Null(data.ErrorCode);
        }

        [Fact]
        public void GetBcptDetail_OfAnUnknownReportGivesTheError()
        {
            // An unknown id gives ErrorCode "01" and a message instead of throwing.
            var data = new NewsService().GetBcptDetail("NOPE");

            Assert.Equal("01", data.ErrorCode);
            Assert.Equal("Báo cáo không tồn tại", data.Message);
        }
    }
}
