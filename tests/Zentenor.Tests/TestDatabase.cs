using System;
using System.Collections.Generic;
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

        static TestDatabase()
        {
            using (var db = new DbEntities())
            {
                db.Database.EnsureDeleted();
                db.Database.EnsureCreated();
            }
            Day = CommonService.GetValidDayStock().Date;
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
                new business_company { id = 3, code = "ACB", name = "Ngân hàng Á Châu", exchange_id = 2, is_active = 1 });
            db.positions.Add(new position { id = 1, name = "Chủ tịch HĐQT", index_view = 1 });
            db.personals.AddRange(new personal { id = 1, personal_code = "NGUYEN-VAN-A", name = "Nguyễn Văn A", is_active = 1 },
                new personal { id = 2, personal_code = "TRAN-THI-B", name = "Trần Thị B", is_active = 1 });
            db.company_person_position_map.AddRange(
                new company_person_position_map { id = 1, id_company = 1, id_person = 1, id_position = 1, stock_code = "VNM", is_active = 1 },
                new company_person_position_map { id = 2, id_company = 2, id_person = 2, id_position = 1, stock_code = "FPT", is_active = 1 });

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
