/*
 * Checks EventService's event lists against the test database: a company's latest events, events
 * filtered by type and category, dividend events with their rates, and shareholder meetings.
 * Filter fills the keys GetEventCoTuc and GetEventDhcd read, always with exchange HOSE and with
 * code and dates empty unless given. Bad input shows up as ErrCode "01" in the returned model
 * rather than as an exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Event;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class EventServiceTests
    {
        public EventServiceTests()
        {
            TestDatabase.Ensure();
        }

        private static BasePagingModel<EventModel> Filter(int type, int cateId, string code = "", string fromDate = "", string toDate = "")
        {
            var model = new BasePagingModel<EventModel> { CurrentPage = 1 };
            model.SearchParams = new Dictionary<string, object>
            {
                ["type"] = type, ["cateId"] = cateId, ["code"] = code, ["exchangeCode"] = "HOSE", ["fromDate"] = fromDate, ["toDate"] = toDate
            };
            return model;
        }

        [Fact]
        public async Task GetTop10Event_ListsTheCompanyEventsNewestFirst()
        {
            var data = await new EventService().GetTop10Event("VNM");

            Assert.Equal(new[] { "Trả cổ tức tiền mặt", "Họp ĐHCĐ thường niên" }, data.DataList.Select(x => x.Title));
            // File joins the host to a path with backslashes, so the expected URL mixes / and \.
            Assert.Equal("https://static.zentenor.example\\ev\\1.pdf", data.DataList[0].File);
        }

        [Fact]
        public void GetEvents_FiltersByTypeAndCategory()
        {
            var model = new BasePagingModel<EventMdl> { CurrentPage = 1 };
            // GetEvents reads "category" here, while Filter's models use "cateId".
            model.SearchParams = new Dictionary<string, object> { ["code"] = "FPT", ["type"] = 1, ["category"] = 3 };

            var data = new EventService().GetEvents(model);

            Assert.Equal("Phát hành thêm", data.DataList.Single().Title);
            Assert.Equal(1, data.TotalItems);

            // without a category
            var noCategory = new BasePagingModel<EventMdl> { CurrentPage = 1, SearchParams = new Dictionary<string, object> { ["code"] = "FPT", ["type"] = 1 } };
            // Without a category the call gives ErrCode "01" instead of listing all of FPT's type
            // 1 events.
            Assert.Equal("01", new EventService().GetEvents(noCategory).ErrCode);
        }

        [Fact]
        public async Task GetEventCoTuc_ShowsTheRateOfEachDividendKind()
        {
            var service = new EventService();

            // Category 0 gives a cash dividend rated as a percentage. Category 3 gives a rate as a
            // ratio, 10:1, with the price and registration start as strings, the date as
            // dd-MM-yyyy.
            var cash = await service.GetEventCoTuc(Filter(1, 0));
            Assert.Equal("15%", cash.DataList.Single().Rate);

            var issue = (await service.GetEventCoTuc(Filter(1, 3))).DataList.Single();
            Assert.Equal("10:1", issue.Rate);
            Assert.Equal("10000", issue.GiaPhatHanh);
            Assert.Equal("05-01-2026", issue.TimeDangKyFrom);

            var older = await service.GetEventCoTuc(Filter(1, 0, "FPT", "01/01/2000", "31/12/2099"));
            Assert.Equal("20%", older.DataList.Single().Rate);
        }

        [Fact]
        public async Task GetEventCoTuc_WithAnInvalidDateGivesTheError()
        {
            // Month 13 and day 45 can't be parsed, so the model carries ErrCode "01" and "Date
            // invalid".
            var data = await new EventService().GetEventCoTuc(Filter(1, 0, fromDate: "2026/13/45", toDate: "01/01/2026"));

            Assert.Equal("01", data.ErrCode);
            Assert.Equal("Date invalid", data.Message);
        }

        [Fact]
        public async Task GetEventDhcd_ShowsThePlaceAndTime()
        {
            // Type 2 gives one meeting, with its place in Note, its time as HH:mm and RowIndex
            // starting at 1.
            var data = await new EventService().GetEventDhcd(Filter(2, 0));

            var meeting = data.DataList.Single();
            Assert.Equal("Hà Nội", meeting.Note);
            Assert.Equal("08:30", meeting.GioHop);
            Assert.Equal(1, meeting.RowIndex);

            // any category: every event, those with no meeting row too
            var all = await new EventService().GetEventDhcd(Filter(1, 9));
            Assert.Null(all.DataList.Single(x => x.Title == "Niêm yết bổ sung").Note);
        }
    }
}
