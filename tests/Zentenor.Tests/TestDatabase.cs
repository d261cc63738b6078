using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zentenor.Models.Entities;
using Zentenor.Services.Implements;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zentenor.Tests
{
    /// <summary>
    /// The SQLite file of App.config, made anew once a run and seeded through DbEntities.
    /// </summary>
    public static class TestDatabase
    {
        public static readonly DateTime Day;

        /// <summary>The ten trading days up to Day, newest first.</summary>
        public static readonly List<DateTime> Sessions;

        static TestDatabase()
        {
            using (var db = new DbEntities())
            {
                db.Database.EnsureDeleted();
                db.Database.EnsureCreated();
            }
            Day = CommonService.GetValidDayStock().Date;
            Sessions = Enumerable.Range(0, 20).Select(i => Day.AddDays(-i))
                .Where(x => x.DayOfWeek != DayOfWeek.Saturday && x.DayOfWeek != DayOfWeek.Sunday).Take(10).ToList();
            using (var db = new DbEntities())
            {
                Seed(db);
                db.SaveChanges();
            }
        }

        public static void Ensure()
        {
        }

        private static void Seed(DbEntities db)
        {
            db.exchanges.AddRange(new exchanx { vs_exchange_id = 1, code = "HOSE" }, new exchanx { vs_exchange_id = 2, code = "HNX" });
            foreach (var (code, exchange, blueChip) in new[] { ("VN-Index", 1, 0), ("HNX-Index", 2, 0), ("VNM", 1, 1), ("FPT", 1, 1), ("SHS", 2, 2), ("ACB", 2, 0), ("VNM11", 1, 0) })
            {
                db.stock_code.Add(new stock_code { code = code, vs_exchange_id = exchange, vs_exchange_code = exchange == 1 ? "HOSE" : "HNX", blue_chip = (byte)blueChip, is_in_market = true });
            }
            db.business_company.AddRange(
                new business_company { id = 1, code = "VNM", name = "Vinamilk", exchange_id = 1, is_active = 1 },
                new business_company { id = 2, code = "FPT", name = "FPT Corp", exchange_id = 1, is_active = 1 },
                new business_company { id = 3, code = "ACB", name = "Ngân hàng Á Châu", exchange_id = 2, is_active = 1, foreign_ownership = 0.3 });
            db.positions.Add(new position { id = 1, name = "Chủ tịch HĐQT", index_view = 1 });
            db.personals.AddRange(new personal { id = 1, personal_code = "NGUYEN-VAN-A", name = "Nguyễn Văn A", is_active = 1 },
                new personal { id = 2, personal_code = "TRAN-THI-B", name = "Trần Thị B", is_active = 1 });
            db.company_person_position_map.AddRange(
                new company_person_position_map { id = 1, id_company = 1, id_person = 1, id_position = 1, stock_code = "VNM", is_active = 1 },
                new company_person_position_map { id = 2, id_company = 2, id_person = 2, id_position = 1, stock_code = "FPT", is_active = 1 });

            // prices in thousands of VND: VNM rises 1 a session to 80, FPT falls 1 a session to 100, ACB stays at 25
            foreach (var (code, close, step, lot) in new[] { ("VNM", 80.0, 1.0, 1000), ("FPT", 100.0, -1.0, 2000), ("ACB", 25.0, 0.0, 500), ("VN-Index", 1300.0, 5.0, 100000), ("HNX-Index", 230.0, -1.0, 50000) })
            {
                for (var i = 0; i < Sessions.Count; i++)
                {
                    var price = close - step * i;
                    var volume = lot * (10.0 - i);
                    db.stock_data.Add(new stock_data
                    {
                        date = Sessions[i], code = code, close_price = price, basic_price = price - step, open_price = price - step, adj_price = price,
                        highest = price + 1, lowest = price - step - 1, change = step, per_change = step / (price - step),
                        total_volume = volume, deal_volume = volume - 100, put_through_volume = 100, total_value = price * 1000 * volume, put_through_value = price * 1000 * 100,
                        buy_count = 10, buy_quantity = volume / 2, sell_count = 8, sell_quantity = volume / 4,
                        buy_foreign_quantity = 300, sell_foreign_quantity = 100, buy_foreign_value = 3000000000, sell_foreign_value = 1000000000,
                        current_foreign_room = 40, market_cap = price * 1000000, listing_volume = 1000
                    });
                }
            }
            db.stock_index_minute.AddRange(
                new stock_index_minute { code = "VNM", date = Day, time = new TimeSpan(9, 15, 0), index_price = 79.5, highest = 79.6, lowest = 79.4, vol_value = 100, change = 0.5 },
                new stock_index_minute { code = "VNM", date = Day, time = new TimeSpan(14, 45, 0), index_price = 80, highest = 81, lowest = 79, vol_value = 300, change = 1 });
            db.stock_data_match_ndtnn_date.AddRange(
                new stock_data_match_ndtnn_date { date = Sessions[1], code = "VNM", buy_vol = 100, sell_vol = 50, total_room = 49, current_room = 30 },
                new stock_data_match_ndtnn_date { date = Sessions[3], code = "VNM", buy_vol = 70, sell_vol = 20, total_room = 49, current_room = 31 });
            db.current_index.Add(new current_index
            {
                vs_exchange_id = 1, vs_stock_id = 100, stock_code = "VNM", exchange_code = "HOSE", stock_name = "Vinamilk", basic_price = 79, index_price = 80,
                price_up = 84.5, price_down = 73.5, change = 1, change_percent = 1.27, heighest52T = 85, lowest52T = 60, total_volume = 10000
            });
            db.order_list.AddRange(new order_list { id = 1, stock_code = "VNM", status = 1, match_price = 80, match_volume = 300 },
                new order_list { id = 2, stock_code = "VNM", status = 2, match_price = 84.5, match_volume = 100 },
                new order_list { id = 3, stock_code = "VNM", status = 0, match_price = 90, match_volume = 1000 });
            db.stock_world.AddRange(new stock_world { id = 1, code = "DJI", name = "Dow Jones" }, new stock_world { id = 2, code = "N225", name = "Nikkei 225" });
            db.stock_world_current_index.AddRange(
                new stock_world_current_index { code = "DJI", price = 44000, change = 110, percent = 0.0025, previous_close = 43890, average_volume = 300, average_daily_volume_10_day = 280, last_update = Day },
                new stock_world_current_index { code = "N225", price = 39000, change = -195, percent = -0.005, previous_close = 39195, last_update = Day });
            for (var i = 0; i < 5; i++)
            {
                db.stock_world_data_date.Add(new stock_world_data_date { date = Sessions[i], code = "DJI", price = 44000 - 100 * i, change = 100, open_price = 43900 - 100 * i, highest = 44100 - 100 * i, lowest = 43800 - 100 * i, volume = 300 + i });
            }

            db.exchange_rate.AddRange(
                new exchange_rate { date = Day, code = "USD", name = "Đô la Mỹ", type = 1, sell_price = 25000, sell_change = 50 },
                new exchange_rate { date = Day, code = "EUR", name = "Euro", type = 1, sell_price = 27000, sell_change = -27 },
                new exchange_rate { date = Day, code = "SJC_HANOI", name = "SJC Hà Nội", type = 0, buy_price = 80, sell_price = 82 },
                new exchange_rate { date = Day, code = "DAU-THO-WTI", name = "Dầu WTI", type = 2, sell_price = 80, sell_change = 2 },
                new exchange_rate { date = Day, code = "BTC", name = "Bitcoin", type = 3, sell_price = 100000, sell_change = -5 },
                new exchange_rate { date = Day, code = "VCB", name = "Vietcombank", type = 4, buy_price = 4.5, sell_price = 5.5, sell_change = 6 },
                new exchange_rate { date = Day, code = "VRB", name = "VRB", type = 4, buy_price = 1, sell_price = 1, sell_change = 1 },
                new exchange_rate { date = Day.AddDays(-1), code = "JPY", name = "Yên", type = 1, sell_price = 170, sell_change = 1 });
            db.news.AddRange(new news { id = 1, ref_id = 7, date = Day.AddDays(-1), title = "Thông tin cơ bản", code = "VNM", files = "2024\\a.pdf|2024\\b.pdf" },
                new news { id = 2, ref_id = 8, date = Day.AddDays(-2), title = "Thông tin cũ", code = "FPT" });

            db.professions.AddRange(
                new profession { id = 1, name = "Tài chính", type = 2, is_active = 1 },
                new profession { id = 2, parent_id = 1, name = "Tài chính/Ngân hàng", type = 2, is_active = 1 },
                new profession { id = 3, name = "Công nghệ", type = 2, is_active = 1 },
                new profession { id = 4, name = "Ngành khác", type = 1, is_active = 1 });
            db.technical_terms.AddRange(
                new technical_terms { id = 1, title = "Cổ phiếu", content = "Chứng khoán vốn", stateId = 1, view = 10 },
                new technical_terms { id = 2, title = "Cổ tức", content = "Phần lợi nhuận chia", stateId = 0, view = 30 },
                new technical_terms { id = 3, title = "Cổ phiếu ẩn", content = "Đã ẩn", stateId = 2 });
            AddEvent(db, new _event { id = 1, code = "VNM", exchange_code = "HOSE", type = 1, cate_id = 0, title = "Trả cổ tức tiền mặt", date_th = Day.AddDays(-1), date_gd_khq = Day.AddDays(-2), file = "ev\\1.pdf" },
                new event_cotuc { event_id = 1, rate = 15 }, new event_hop_dhcd { event_id = 1 });
            AddEvent(db, new _event { id = 2, code = "VNM", exchange_code = "HOSE", type = 2, cate_id = 0, title = "Họp ĐHCĐ thường niên", date_th = Day.AddDays(-3), date_gd_khq = Day.AddDays(-3) },
                new event_cotuc { event_id = 2 }, new event_hop_dhcd { event_id = 2, place = "Hà Nội", time_hop = "08:30" });
            AddEvent(db, new _event { id = 3, code = "FPT", exchange_code = "HOSE", type = 1, cate_id = 3, title = "Phát hành thêm", date_th = Day.AddDays(-4), date_gd_khq = Day.AddDays(-4) },
                new event_cotuc { event_id = 3, cp_per_receive = 10, cp_receive = 1, kl_dukien_ph = 5000, gia_ph = 10000, dang_ky_date_from = new DateTime(2026, 1, 5) }, new event_hop_dhcd { event_id = 3 });
            AddEvent(db, new _event { id = 4, code = "FPT", exchange_code = "HOSE", type = 1, cate_id = 0, title = "Cổ tức năm trước", date_th = Day.AddDays(-60), date_gd_khq = Day.AddDays(-60) },
                new event_cotuc { event_id = 4, rate = 20 }, new event_hop_dhcd { event_id = 4 });
            db.bcpt_data.AddRange(
                new bcpt_data { id = 1, operator_id = "OP1", code = "vnm", title = "VNM: Khuyến nghị mua", source_id = 1, source_name = "SSI", url = "bcpt\\vnm.pdf", content = "Tăng trưởng ổn định", release_date = Day.AddDays(-2), created_date = Day.AddDays(-2) },
                new bcpt_data { id = 2, operator_id = "OP2", code = "VNM-FPT", title = "Ngành tiêu dùng", source_id = 2, source_name = "BSC", url = "bcpt\\nganh.pdf", release_date = Day.AddDays(-1), created_date = Day.AddDays(-1) },
                new bcpt_data { id = 3, operator_id = "OP3", code = "VIMO", title = "Vĩ mô tháng 11", source_id = 1, source_name = "SSI", url = "bcpt\\vimo.pdf", release_date = Day, created_date = Day });
            db.bcpt_source.AddRange(new bcpt_source { id = 1, vs_id = 10, name = "SSI", vs_name = "Chứng khoán SSI" },
                new bcpt_source { id = 2, vs_id = 11, name = "BSC", vs_name = "Chứng khoán BIDV" });
        }

        /// <summary>An event with its detail rows (events.id refers to each of them, as DbEntities maps it).</summary>
        private static void AddEvent(DbEntities db, _event item, event_cotuc cotuc, event_hop_dhcd dhcd)
        {
            db.events.Add(item);
            db.event_cotuc.Add(cotuc);
            db.event_hop_dhcd.Add(dhcd);
            db.event_ny_canhbao.Add(new event_ny_canhbao { event_id = item.id });
            db.event_ny_gdld.Add(new event_ny_gdld { event_id = item.id });
        }
    }
}
