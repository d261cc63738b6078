/*
 * Builds the single database every test class reads. The static constructor drops and recreates
 * the schema, derives Day and the ten weekday Sessions, then seeds all tables in one context with
 * a single SaveChanges. Test constructors call the empty Ensure only to run that constructor
 * before their first query. Almost every expected number in the test files is traced from these
 * rows, so changing a seed changes those assertions. Parallel runs are turned off because all
 * tests share this database and some write to it, such as the request counter and the term view
 * count.
 */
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
        /// <summary>
        /// The date part of CommonService.GetValidDayStock at start-up. Every price, minute,
        /// foreign, rate, news and event row is dated from it.
        /// </summary>
        public static readonly DateTime Day;

        /// <summary>The ten trading days up to Day, newest first.</summary>
        public static readonly List<DateTime> Sessions;

        /// <summary>
        /// Runs once, on the first use of any member. The schema is rebuilt in its own context
        /// before Day is read. Day and Sessions are set before Seed, because Seed dates its rows
        /// from them.
        /// </summary>
        static TestDatabase()
        {
            using (var db = new DbEntities())
            {
                // Deleting and then creating gives an empty schema on every run, so the fixed ids
                // seeded below cannot clash with an earlier run's rows.
                db.Database.EnsureDeleted();
                db.Database.EnsureCreated();
            }
            // Date drops any time part, so seeded rows dated Day carry midnight, which the 00:00
            // in index LastUpdate reflects.
            Day = CommonService.GetValidDayStock().Date;
            // Twenty calendar days hold at least fourteen weekdays, so Take(10) always finds ten.
            // Only weekends are skipped. For example, if Day is a Monday, Sessions[1] is the
            // Friday before it.
            Sessions = Enumerable.Range(0, 20).Select(i => Day.AddDays(-i))
                .Where(x => x.DayOfWeek != DayOfWeek.Saturday && x.DayOfWeek != DayOfWeek.Sunday).Take(10).ToList();
            using (var db = new DbEntities())
            {
                // Seed and SeedViMo only add to the context, and the single SaveChanges below
                // writes both sets together.
                Seed(db);
                SeedViMo(db);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Empty: calling any static member of a class that has a static constructor runs that
        /// constructor first, once per process, so each test constructor calls this to have the
        /// data in place.
        /// </summary>
        public static void Ensure()
        {
        }

        private static void Seed(DbEntities db)
        {
            // Ids 1, 2 and 5 are the vs_exchange_id values that the stock codes and companies
            // below refer to.
            db.exchanges.AddRange(new exchanx { vs_exchange_id = 1, code = "HOSE" }, new exchanx { vs_exchange_id = 2, code = "HNX" }, new exchanx { vs_exchange_id = 5, code = "UPCoM" });
            // Each tuple is code, exchange id and blue_chip. VNM and FPT are the only codes with
            // blue_chip 1, which the VN30 history expects. SHS and VNM11 get no price rows, and
            // BSR gets only one day.
            foreach (var (code, exchange, blueChip) in new[] { ("VN-Index", 1, 0), ("HNX-Index", 2, 0), ("VNM", 1, 1), ("FPT", 1, 1), ("SHS", 2, 2), ("ACB", 2, 0), ("VNM11", 1, 0), ("ACV", 5, 0), ("BSR", 5, 0) })
            {
                // vs_exchange_code is derived from the id, so the two columns always agree in
                // these rows.
                db.stock_code.Add(new stock_code { code = code, vs_exchange_id = exchange, vs_exchange_code = exchange == 1 ? "HOSE" : exchange == 2 ? "HNX" : "UPCoM", blue_chip = (byte)blueChip, is_in_market = true });
            }
            // profession_gics_id ties companies to the professions seeded below: VNM and ACB to
            // sub-industry 2, FPT to 1 and ACV to 5. ACB's foreign_ownership of 0.3 becomes
            // OwnerRatio 30 in the foreign history.
            db.business_company.AddRange(
                new business_company { id = 1, code = "VNM", name = "Vinamilk", exchange_id = 1, exchange_name = "HOSE", profession_gics_id = 2, loading_cp_ny = 2000, current_cp_ny = 2000, bctc_type = 1, is_active = 1 },
                new business_company { id = 2, code = "FPT", name = "FPT Corp", exchange_id = 1, exchange_name = "HOSE", profession_gics_id = 1, is_active = 1 },
                new business_company { id = 3, code = "ACB", name = "Ngân hàng Á Châu", exchange_id = 2, exchange_name = "HNX", profession_gics_id = 2, is_active = 1, foreign_ownership = 0.3 },
                new business_company { id = 4, code = "ACV", name = "Cảng hàng không", exchange_id = 5, exchange_name = "UPCoM", profession_gics_id = 5, is_active = 1 });
            db.positions.AddRange(new position { id = 1, name = "Chủ tịch HĐQT", index_view = 1 }, new position { id = 2, name = "Tổng giám đốc", index_view = 2 });
            // Person 1 carries the full profile. Persons 2 and 3 carry only a code, a name and the
            // active flag.
            db.personals.AddRange(new personal { id = 1, personal_code = "NGUYEN-VAN-A", name = "Nguyễn Văn A", birthday = new DateTime(1970, 5, 1), noi_sinh = "Hà Nội", trinh_do = "Thạc sĩ", is_active = 1 },
                new personal { id = 2, personal_code = "TRAN-THI-B", name = "Trần Thị B", is_active = 1 },
                new personal { id = 3, personal_code = "LE-VAN-C", name = "Lê Văn C", is_active = 1 });
            // Persons 1 and 3 both sit at company 1 (VNM), in positions 1 and 2. Person 2 sits at
            // company 2.
            db.company_person_position_map.AddRange(
                new company_person_position_map { id = 1, id_company = 1, id_person = 1, id_position = 1, stock_code = "VNM", is_active = 1 },
                new company_person_position_map { id = 2, id_company = 2, id_person = 2, id_position = 1, stock_code = "FPT", is_active = 1 },
                new company_person_position_map { id = 3, id_company = 1, id_person = 3, id_position = 2, stock_code = "VNM", is_active = 1 });
            db.person_stock.AddRange(new person_stock { id = 1, person_id = 1, code = "VNM", percent = 2.5, count_stock = 50, type = 1, last_update = "30/06/2026", is_active = 1 },
                new person_stock { id = 2, person_id = 3, code = "VNM", percent = 6, type = 1, is_active = 1 });
            db.personal_relationship.Add(new personal_relationship { id = 1, personal_id = 1, personal_relationship_id = 2, relationship = "Vợ", code = "FPT", count_stock = 20, last_update = new DateTime(2026, 6, 30) });
            // Inserted with the later line first, so only index_history 1 and 2 give the order the
            // personal test expects.
            db.personal_history.AddRange(new personal_history { id = 1, personalId = 1, history = "2010: Tổng giám đốc", type = 1, index_history = 2 },
                new personal_history { id = 2, personalId = 1, history = "2005: Kế toán trưởng", type = 1, index_history = 1 });
            db.company_group_personal.AddRange(new company_group_personal { id = 1, group_name = "Hội đồng quản trị" }, new company_group_personal { id = 2, group_name = "Ban điều hành" });
            // Both VNM members, with the position and group ids that the group test resolves to
            // names.
            db.personal_group.AddRange(new personal_group { id = 1, personal_id = 1, code = "VNM", position_id = 1, group_id = 1, is_active = 1 },
                new personal_group { id = 2, personal_id = 3, code = "VNM", position_id = 2, group_id = 2, is_active = 1 });
            // Terms 1 and 2 share category 3, and one link leads from term 1 to term 2.
            db.technical_terms_category.AddRange(new technical_terms_category { id = 1, terms_id = 1, category = 3 }, new technical_terms_category { id = 2, terms_id = 2, category = 3 });
            db.technical_terms_linked.Add(new technical_terms_linked { id = 1, terms_id = 1, terms_linked_id = 2 });
            // a term with twelve links
            db.technical_terms.Add(new technical_terms { id = 4, title = "Phái sinh", stateId = 1 });
            // Ids 5 to 16 make twelve terms, each linked from term 4, so term 4 has more links
            // than the ten the similar-terms call returns.
            for (var i = 5; i <= 16; i++)
            {
                db.technical_terms.Add(new technical_terms { id = i, title = "Hợp đồng " + i, stateId = 1 });
                db.technical_terms_linked.Add(new technical_terms_linked { id = i, terms_id = 4, terms_linked_id = i });
            }

            // VNM's profile, owners and finance
            db.company_management.Add(new company_management { id = 1, company_id = 1, person_type = 3, full_name = "Nguyễn Văn A", position = "Chủ tịch HĐQT", is_active = 1 });
            // The second child row is inactive and has no child code.
            db.company_child.AddRange(new company_child { id = 1, company_code = "VNM", company_child_code = "VNM-BD", name = "Vinamilk Bình Dương", ty_le_so_huu = 100, type = 1, is_active = 1 },
                new company_child { id = 2, company_code = "VNM", name = "Vinamilk cũ", is_active = 0 });
            db.shareholders.AddRange(
                new shareholder { id = 1, current_company_id = 1, company_code = "VNM", name = "FPT Corp", user_or_company_id = 2, type_data = 2, type = 1, count_stock = 500, percent = 25, is_active = 1 },
                new shareholder { id = 2, current_company_id = 1, company_code = "VNM", name = "Ngân hàng Á Châu", user_or_company_id = 3, type_data = 1, type = 0, count_stock = 200, is_active = 1 },
                new shareholder { id = 3, current_company_id = 1, company_code = "VNM", name = "Nguyễn Văn A", user_or_company_id = 1, type_data = 1, type = 1, count_stock = 100, is_active = 1 });
            // ACB has only value_for_eps set.
            db.cstc_hientai.AddRange(new cstc_hientai { code = "VNM", value_for_eps = 8000000, value_for_bvps = 30000, value_for_ps = 5000 },
                new cstc_hientai { code = "ACB", value_for_eps = 2000000 });
            // Category 3 has type_view 2, unlike the others, and 4 is a level-2 child of 1. The
            // yearly income test expects 3 to be absent and 4 to follow 1.
            db.bctc_kqkd_cate.AddRange(new bctc_kqkd_cate { id = 1, name = "Doanh thu thuần", cate_level = 1, type_view = 1 },
                new bctc_kqkd_cate { id = 2, name = "Lợi nhuận sau thuế", cate_level = 1, type_view = 1 },
                new bctc_kqkd_cate { id = 3, name = "Thu nhập lãi thuần", cate_level = 1, type_view = 2 },
                new bctc_kqkd_cate { id = 4, parent_id = 1, name = "Doanh thu bán hàng", cate_level = 2, type_view = 1 });
            // Balance-sheet categories: one total with a single level-2 child.
            db.bctc_cdkt_cate.AddRange(new bctc_cdkt_cate { id = 1, name = "Tổng tài sản", cate_level = 1, type_view = 1 },
                new bctc_cdkt_cate { id = 2, parent_id = 1, name = "Tài sản ngắn hạn", cate_level = 2, type_view = 1 });
            // values in VND: the reports show millions
            for (var year = 2019; year <= 2025; year++)
            {
                // Year 2019 + k gets (1000 + 100k) million for category 1, (100 + 10k) million for
                // 2 and (900 + 100k) million for 4; for example, 2025 is k = 6 and gives 1600
                // million. Balance-sheet values add the year, so each year stays distinct after
                // dividing by 1e6.
                db.AddRange(new bctc_kqkd_nam { code = "VNM", year = year, cate_id = 1, value = (1000 + 100 * (year - 2019)) * 1e6 },
                    new bctc_kqkd_nam { code = "VNM", year = year, cate_id = 2, value = (100 + 10 * (year - 2019)) * 1e6 },
                    new bctc_kqkd_nam { code = "VNM", year = year, cate_id = 4, value = (900 + 100 * (year - 2019)) * 1e6 },
                    new bctc_cdkt_nam { code = "VNM", year = year, cate_id = 1, value = 5000e6 + year },
                    new bctc_cdkt_nam { code = "VNM", year = year, cate_id = 2, value = 2000e6 + year });
            }
            // Index i maps to year 2025 + i / 4 and quarter i % 4 + 1, so i = 0..5 covers Q1 2025
            // to Q2 2026. For example, i = 4 is Q1 2026 with revenue 290 million.
            for (var i = 0; i < 6; i++)
            {
                db.AddRange(new bctc_kqkd_quy { code = "VNM", year = 2025 + i / 4, quarter = i % 4 + 1, cate_id = 1, value = (250 + 10 * i) * 1e6 },
                    new bctc_kqkd_quy { code = "VNM", year = 2025 + i / 4, quarter = i % 4 + 1, cate_id = 2, value = (25 + i) * 1e6 },
                    new bctc_kqkd_quy { code = "VNM", year = 2025 + i / 4, quarter = i % 4 + 1, cate_id = 4, value = (200 + i) * 1e6 },
                    new bctc_cdkt_quy { code = "VNM", year = 2025 + i / 4, quarter = i % 4 + 1, cate_id = 1, value = (4000 + i) * 1e6 });
            }
            for (var i = 0; i < 5; i++)
            {
                // Shifted by two quarters, i = 0..4 gives Q3 2025 to Q3 2026. At i = 4, (6 / 4) =
                // 1 adds a year, and 6 % 4 + 1 = 3 gives the quarter.
                db.cstc_quy.Add(new cstc_quy { code = "VNM", year = 2025 + (i + 2) / 4, quarter = (byte)((i + 2) % 4 + 1), eps = 1000 + 100 * i, pe = 10 + i, roe = 0.2 });
            }
            // ACB's single quarterly row falls in the same quarter as VNM's last.
            db.cstc_quy.Add(new cstc_quy { code = "ACB", year = 2026, quarter = 3, eps = 500, pe = 8, roe = 0.1 });
            // Three VNM files: one of type 1, two of type 2, and the third with download 0.
            db.financial_report_file.AddRange(
                new financial_report_file { id = 1, code = "VNM", name = "BCTC 2025", year = 2025, time = "Năm 2025", url_cafef = "u", path_local = "bctc/vnm-2025.pdf", download = 1, type = 1, index_file = 1 },
                new financial_report_file { id = 2, code = "VNM", name = "BCTC Q1 2026", year = 2026, time = "Quý 1", url_cafef = "u", path_local = "bctc/vnm-q1.pdf", download = 1, type = 2 },
                new financial_report_file { id = 3, code = "VNM", name = "Chưa tải", year = 2026, time = "Quý 2", url_cafef = "u", path_local = "x", download = 0, type = 2 });
            // Category 3 is the one used by the two bond rows below.
            db.debt_category.AddRange(new debt_category { category_id = 1, category_name = "Nợ ngắn hạn" }, new debt_category { category_id = 2, category_name = "Nợ dài hạn" }, new debt_category { category_id = 3, category_name = "Trái phiếu" });
            // bonds in two of the last four quarters only
            db.debt_bank.AddRange(new debt_bank { code = "VNM", type = 1, year = 2026, quarter = 1, category_id = 3, value = 50 }, new debt_bank { code = "VNM", type = 1, year = 2026, quarter = 2, category_id = 3, value = 60 });
            for (var i = 0; i < 5; i++)
            {
                // These use the same shifted quarter mapping as the ratios: Q3 2025 to Q3 2026 for
                // categories 1 and 2, with values 10 + i and 20 + i. The quarter 0 rows carry the
                // years 2020 to 2024.
                db.debt_bank.AddRange(new debt_bank { code = "VNM", type = 1, year = 2025 + (i + 2) / 4, quarter = (i + 2) % 4 + 1, category_id = 1, value = 10 + i },
                    new debt_bank { code = "VNM", type = 1, year = 2025 + (i + 2) / 4, quarter = (i + 2) % 4 + 1, category_id = 2, value = 20 + i },
                    new debt_bank { code = "VNM", type = 1, year = 2020 + i, quarter = 0, category_id = 1, value = 100 + i });
            }

            // prices in thousands of VND: VNM rises 1 a session to 80, FPT falls 1 a session to 100, ACB stays at 25
            foreach (var (code, close, step, lot) in new[] { ("VNM", 80.0, 1.0, 1000), ("FPT", 100.0, -1.0, 2000), ("ACB", 25.0, 0.0, 500), ("VN-Index", 1300.0, 5.0, 100000), ("HNX-Index", 230.0, -1.0, 50000) })
            {
                // i = 0 is Day, and each higher i is one session older.
                for (var i = 0; i < Sessions.Count; i++)
                {
                    // For example, VNM at i = 3 closes at 80 - 3 = 77, and FPT at i = 3 closes at
                    // 100 + 3 = 103.
                    var price = close - step * i;
                    // Volume falls from 10 lots on Day to 1 lot at i = 9. VNM on Day trades 1000 *
                    // 10 = 10000.
                    var volume = lot * (10.0 - i);
                    // basic_price and open equal the next older session's close, so change is step
                    // on every row, and per_change is a fraction, not a percent (VNM on Day is 1 /
                    // 79). total_value is in VND, price * 1000 * volume, so VNM on Day is 8e8.
                    // market_cap is price * 1e6. The foreign figures are the same every day: 300
                    // bought and 100 sold, worth 3e9 and 1e9.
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
            // a suspended day of ACB: no price
            db.stock_data.Add(new stock_data { date = Sessions[9].AddDays(-7), code = "ACB", close_price = 0, basic_price = 25 });
            // UPCoM (15%, 100 VND a step) at the ceiling (7.6 * 1.15 = 8.74 -> 8.7) and the floor (10.1 * 0.85 = 8.585 -> 8.6)
            db.stock_data.AddRange(new stock_data { date = Day, code = "ACV", basic_price = 7.6, close_price = 8.7, total_value = 1e9 },
                new stock_data { date = Day, code = "BSR", basic_price = 10.1, close_price = 8.6, total_value = 3e9 });
            // the day's minutes: stock prices in VND, indices in points
            db.stock_index_minute.AddRange(
                new stock_index_minute { code = "VNM", exchange_code = "HOSE", date = Day, time = new TimeSpan(9, 15, 0), index_price = 79500, highest = 79600, lowest = 79400, vol_value = 100, change = 500, change_percent = 0.63, total_vol = 1000 },
                new stock_index_minute { code = "VNM", exchange_code = "HOSE", date = Day, time = new TimeSpan(14, 45, 0), index_price = 80000, highest = 81000, lowest = 79000, vol_value = 300, change = 1000, change_percent = 1.27, total_vol = 5000, total_val = 400000000 },
                new stock_index_minute { code = "FPT", exchange_code = "HOSE", date = Day, time = new TimeSpan(14, 45, 0), index_price = 100000, change = -1000, change_percent = -0.99, total_vol = 12000, total_val = 1200000000 },
                new stock_index_minute { code = "VN-Index", date = Day, time = new TimeSpan(9, 15, 0), index_price = 1299, change = 4, change_percent = 0.31, total_val = 500000000 },
                new stock_index_minute { code = "VN-Index", date = Day, time = new TimeSpan(10, 0, 0), index_price = 1300, change = 5, change_percent = 0.39, total_val = 900000000 },
                new stock_index_minute { code = "HNX-Index", date = Day, time = new TimeSpan(10, 0, 0), index_price = 230, change = -1, change_percent = -0.43 });
            // The default codes that GetWatchList returns with, or without, the caller's codes.
            db.sys_config_common.Add(new sys_config_common { code = "DEFAULT_WATCH_LIST", data = "VNM,FPT" });
            for (var i = 1; i <= 4; i++)
            {
                // VN-Index minute totals for Sessions[1] to Sessions[4]: i billion at 09:15 and 2i
                // billion at 10:00. The money-flow chart reads Sessions[4], at 4 and 8 billion, as
                // its oldest day, next to Day's own minute rows.
                db.stock_index_minute_x_day.AddRange(new stock_index_minute_x_day { code = "VN-Index", date = Sessions[i], time = new TimeSpan(9, 15, 0), total_val = 1e9 * i },
                    new stock_index_minute_x_day { code = "VN-Index", date = Sessions[i], time = new TimeSpan(10, 0, 0), total_val = 2e9 * i });
            }
            // VNM's newest foreign row is Sessions[1], and it has none on Day.
            db.stock_data_match_ndtnn_date.AddRange(
                new stock_data_match_ndtnn_date { date = Sessions[1], code = "VNM", buy_vol = 100, sell_vol = 50, total_room = 49, current_room = 30 },
                new stock_data_match_ndtnn_date { date = Sessions[3], code = "VNM", buy_vol = 70, sell_vol = 20, total_room = 49, current_room = 31 });
            for (var i = 0; i < 4; i++)
            {
                // FPT rows for Sessions[0] to Sessions[3] have owner_ratio 17 + i, so the newest,
                // on Day, has 17.
                db.stock_data_match_ndtnn_date.Add(new stock_data_match_ndtnn_date { date = Sessions[i], code = "FPT", total_room = 49, owner_ratio = 17 + i, remain_room = 32 - i });
            }
            // The only current_index row. Its heighest52T of 85 is the info box's AnnualHighest.
            db.current_index.Add(new current_index
            {
                vs_exchange_id = 1, vs_stock_id = 100, stock_code = "VNM", exchange_code = "HOSE", stock_name = "Vinamilk", basic_price = 79, index_price = 80,
                price_up = 84.5, price_down = 73.5, change = 1, change_percent = 1.27, heighest52T = 85, lowest52T = 60, total_volume = 10000
            });
            // Orders with status 1 and 2 make up the matched-order average. The status 0 order at
            // 90 is not part of it.
            db.order_list.AddRange(new order_list { id = 1, stock_code = "VNM", status = 1, match_price = 80, match_volume = 300 },
                new order_list { id = 2, stock_code = "VNM", status = 2, match_price = 84.5, match_volume = 100 },
                new order_list { id = 3, stock_code = "VNM", status = 0, match_price = 90, match_volume = 1000 });
            db.stock_world.AddRange(new stock_world { id = 1, code = "DJI", name = "Dow Jones" }, new stock_world { id = 2, code = "N225", name = "Nikkei 225" });
            // percent is a fraction, so 0.0025 shows as 0.25%.
            db.stock_world_current_index.AddRange(
                new stock_world_current_index { code = "DJI", price = 44000, change = 110, percent = 0.0025, previous_close = 43890, average_volume = 300, average_daily_volume_10_day = 280, last_update = Day },
                new stock_world_current_index { code = "N225", price = 39000, change = -195, percent = -0.005, previous_close = 39195, last_update = Day });
            for (var i = 0; i < 5; i++)
            {
                // DJI over the five newest sessions: price 44000 - 100i, highest 44100 - 100i and
                // lowest 43800 - 100i. The oldest, i = 4, has the low of 43400.
                db.stock_world_data_date.Add(new stock_world_data_date { date = Sessions[i], code = "DJI", price = 44000 - 100 * i, change = 100, open_price = 43900 - 100 * i, highest = 44100 - 100 * i, lowest = 43800 - 100 * i, volume = 300 + i });
            }

            // Seven rates dated Day with types 0 to 4, plus a JPY row one day earlier.
            db.exchange_rate.AddRange(
                new exchange_rate { date = Day, code = "USD", name = "Đô la Mỹ", type = 1, sell_price = 25000, sell_change = 50 },
                new exchange_rate { date = Day, code = "EUR", name = "Euro", type = 1, sell_price = 27000, sell_change = -27 },
                new exchange_rate { date = Day, code = "SJC_HANOI", name = "SJC Hà Nội", type = 0, buy_price = 80, sell_price = 82 },
                new exchange_rate { date = Day, code = "DAU-THO-WTI", name = "Dầu WTI", type = 2, sell_price = 80, sell_change = 2 },
                new exchange_rate { date = Day, code = "BTC", name = "Bitcoin", type = 3, sell_price = 100000, sell_change = -5 },
                new exchange_rate { date = Day, code = "VCB", name = "Vietcombank", type = 4, buy_price = 4.5, sell_price = 5.5, sell_change = 6 },
                new exchange_rate { date = Day, code = "VRB", name = "VRB", type = 4, buy_price = 1, sell_price = 1, sell_change = 1 },
                new exchange_rate { date = Day.AddDays(-1), code = "JPY", name = "Yên", type = 1, sell_price = 170, sell_change = 1 });
            // Two news rows, one and two days before Day. The first lists two files separated by
            // |.
            db.news.AddRange(new news { id = 1, ref_id = 7, date = Day.AddDays(-1), title = "Thông tin cơ bản", code = "VNM", files = "2024\\a.pdf|2024\\b.pdf" },
                new news { id = 2, ref_id = 8, date = Day.AddDays(-2), title = "Thông tin cũ", code = "FPT" });

            // Profession 1 has child 2 and grandchild 5. Profession 3 has no companies, and 4 has
            // type 1. Id 5 is added before 4, so insert order does not follow id.
            db.professions.AddRange(
                new profession { id = 1, name = "Tài chính", type = 2, is_active = 1 },
                new profession { id = 2, parent_id = 1, name = "Tài chính/Ngân hàng", type = 2, is_active = 1 },
                new profession { id = 3, name = "Công nghệ", type = 2, is_active = 1 },
                new profession { id = 5, parent_id = 2, name = "Tài chính/Ngân hàng/Thương mại", type = 2, is_active = 1 },
                new profession { id = 4, name = "Ngành khác", type = 1, is_active = 1 });
            // Term 2 has stateId 0 and the most views, 30. Term 3, with stateId 2, is the one the
            // searches and lists leave out.
            db.technical_terms.AddRange(
                new technical_terms { id = 1, title = "Cổ phiếu", content = "Chứng khoán vốn", stateId = 1, view = 10 },
                new technical_terms { id = 2, title = "Cổ tức", content = "Phần lợi nhuận chia", stateId = 0, view = 30 },
                new technical_terms { id = 3, title = "Cổ phiếu ẩn", content = "Đã ẩn", stateId = 2 });
            // VNM's cash dividend of 1500 VND, one day before Day. Each AddEvent also adds a
            // dividend row and a meeting row under the same event id.
            AddEvent(db, new _event { id = 1, code = "VNM", exchange_code = "HOSE", type = 1, cate_id = 0, title = "Trả cổ tức tiền mặt", date_th = Day.AddDays(-1), date_gd_khq = Day.AddDays(-2), file = "ev\\1.pdf" },
                new event_cotuc { event_id = 1, rate = 15, price_vnd = 1500 }, new event_hop_dhcd { event_id = 1 });
            AddEvent(db, new _event { id = 2, code = "VNM", exchange_code = "HOSE", type = 2, cate_id = 0, title = "Họp ĐHCĐ thường niên", date_th = Day.AddDays(-3), date_gd_khq = Day.AddDays(-3) },
                new event_cotuc { event_id = 2 }, new event_hop_dhcd { event_id = 2, place = "Hà Nội", time_hop = "08:30" });
            // FPT's issue event has cate_id 3 and the issue fields set instead of a dividend rate.
            AddEvent(db, new _event { id = 3, code = "FPT", exchange_code = "HOSE", type = 1, cate_id = 3, title = "Phát hành thêm", date_th = Day.AddDays(-4), date_gd_khq = Day.AddDays(-4) },
                new event_cotuc { event_id = 3, cp_per_receive = 10, cp_receive = 1, kl_dukien_ph = 5000, gia_ph = 10000, dang_ky_date_from = new DateTime(2026, 1, 5) }, new event_hop_dhcd { event_id = 3 });
            // FPT's dividend of 2000 VND lies 60 days back. 2000 is the PriceVnd the screener's
            // dividend test expects for FPT.
            AddEvent(db, new _event { id = 4, code = "FPT", exchange_code = "HOSE", type = 1, cate_id = 0, title = "Cổ tức năm trước", date_th = Day.AddDays(-60), date_gd_khq = Day.AddDays(-60) },
                new event_cotuc { event_id = 4, rate = 20, price_vnd = 2000 }, new event_hop_dhcd { event_id = 4 });
            // an event of no dividend or meeting: no detail row
            db.events.Add(new _event { id = 5, code = "FPT", exchange_code = "HOSE", type = 1, cate_id = 4, title = "Niêm yết bổ sung", date_gd_khq = Day.AddDays(-5) });
            // Three reports: one for a lower-case single code, one for a combined code and one for
            // the VIMO code, dated Day.
            db.bcpt_data.AddRange(
                new bcpt_data { id = 1, operator_id = "OP1", code = "vnm", title = "VNM: Khuyến nghị mua", source_id = 1, source_name = "SSI", url = "bcpt\\vnm.pdf", content = "Tăng trưởng ổn định", release_date = Day.AddDays(-2), created_date = Day.AddDays(-2) },
                new bcpt_data { id = 2, operator_id = "OP2", code = "VNM-FPT", title = "Ngành tiêu dùng", source_id = 2, source_name = "BSC", url = "bcpt\\nganh.pdf", release_date = Day.AddDays(-1), created_date = Day.AddDays(-1) },
                new bcpt_data { id = 3, operator_id = "OP3", code = "VIMO", title = "Vĩ mô tháng 11", source_id = 1, source_name = "SSI", url = "bcpt\\vimo.pdf", release_date = Day, created_date = Day });
            db.bcpt_source.AddRange(new bcpt_source { id = 1, vs_id = 10, name = "SSI", vs_name = "Chứng khoán SSI" },
                new bcpt_source { id = 2, vs_id = 11, name = "BSC", vs_name = "Chứng khoán BIDV" });
        }

        /// <summary>Macro-economic series of 2025 and 2026</summary>
        private static void SeedViMo(DbEntities db)
        {
            // Only categories 233 and 237 get cate rows, while 900 has data rows without one.
            db.vimo_cate.AddRange(new vimo_cate { id = 233, name = "GDP", type = 0 }, new vimo_cate { id = 237, name = "Tăng trưởng GDP", type = 0 });
            // Tuples are cate, year, time_part and value. The year 2025 holds 900 at time_parts 4,
            // 9 and 1.
            foreach (var (cate, year, part, value) in new[] { (233, 2024, 3, 80.0), (233, 2024, 4, 90), (233, 2025, 1, 100), (233, 2025, 2, 110), (233, 2026, 1, 120), (233, 2026, 2, 130), (237, 2025, 1, 5), (237, 2025, 2, 5.5), (237, 2026, 1, 6),
                (900, 2024, 4, 300), (900, 2025, 4, 320), (900, 2025, 9, 10), (900, 2025, 1, 1000) })
            {
                // Rows of category 900 get type 1 and all others type 0.
                db.vimo_data.Add(new vimo_data { cate_id = cate, type = cate == 900 ? 1 : 0, year = year, time_part = part, value = value, unit = "%" });
            }
            // years with a gap of 900: 2023 has only 237
            db.vimo_data.AddRange(new vimo_data { cate_id = 237, type = 1, year = 2023, time_part = 9, value = 5, unit = "%" }, new vimo_data { cate_id = 900, type = 1, year = 2022, time_part = 4, value = 280, unit = "%" });
            // a month of exports (462) whose value is not known yet
            db.vimo_cate.Add(new vimo_cate { id = 462, name = "Xuất khẩu", type = 3, cate_level = 1 });
            // Two export rows for the same month, with no value set, at cate_level 1 and 0.
            db.vimo_data.AddRange(new vimo_data { cate_id = 462, type = 3, cate_level = 1, year = 2026, time_part = 1, unit = "tỷ USD" }, new vimo_data { cate_id = 462, type = 3, cate_level = 0, year = 2026, time_part = 1, unit = "tỷ USD" });
            for (var month = 1; month <= 4; month++)
            {
                var date = new DateTime(2026, month, 1);
                // Dividing by 10.0 keeps the fraction, so month 3 gives a CPI of 3.3 and 300 for
                // the parent product.
                db.AddRange(new vi_mo_cpi { date = date, cate_id = 1, name = "CPI", unit = "%", value = 3 + month / 10.0 },
                    new vi_mo_product { date = date, cate_id = 10, name = "Gạo", unit = "tấn", value = 100 * month },
                    new vi_mo_product { date = date, cate_id = 11, cate_parent_id = 10, name = "Gạo thơm", unit = "tấn", value = 10 * month },
                    new vi_mo_by_country { date = date, countries_parent_id = 0, countries_parent_name = "Châu Á", export = 50 + month, import = 40 + month },
                    new vi_mo_fdi { date = date, cate_id = 20, name = "Vốn đăng ký", unit = "tỷ USD", value = 2 * month },
                    new vi_mo_credit_bad { date = date, cate_id = 30, cate_level = 0, name = "Nợ xấu", unit = "%", value = 1.5 },
                    new vi_mo_credit_bad { date = date, cate_id = 31, cate_level = 1, name = "Nợ nhóm 3", unit = "%", value = 0.5 });
            }
            // Quarterly GDP rows. Category 41, under 40, exists only in Q1 2026.
            db.vi_mo_gdp.AddRange(new vi_mo_gdp { year = 2025, time_part = 4, cate_id = 40, name = "GDP quý", unit = "%", value = 7.1 },
                new vi_mo_gdp { year = 2026, time_part = 1, cate_id = 40, name = "GDP quý", unit = "%", value = 6.9 },
                new vi_mo_gdp { year = 2026, time_part = 1, cate_id = 41, cate_parent_id = 40, name = "Nông nghiệp", unit = "%", value = 3 });
            foreach (var (year, month) in new[] { (2025, 10), (2025, 11), (2025, 12), (2026, 1), (2026, 2), (2026, 3) })
            {
                // Six months of exports, each valued at its month number, so month 12 gives 12.
                db.vi_mo_api_sanluong_xnk.Add(new vi_mo_api_sanluong_xnk { year = year, time_part = month, cate_id = 0, name = "Xuất khẩu", unit = "tỷ USD", value = month });
            }
            db.vi_mo_population.AddRange(new vi_mo_population { year = 2025, name = "GTTTTB", value = 1.2 }, new vi_mo_population { year = 2026, name = "GTTTTB", value = 1.3 });
            // Two 2026 rows for time_part 3, with time_type 1 and 4, and one for 2025.
            db.vi_mo_api_xnk_part.AddRange(new vi_mo_api_xnk_part { year = 2026, time_part = 3, time_type = 1, UuTien = 1, name_tkhq = "101", unit = "tỷ USD", value = 40 },
                new vi_mo_api_xnk_part { year = 2026, time_part = 3, time_type = 4, UuTien = 1, name_tkhq = "104", unit = "%", value = 12.5 },
                new vi_mo_api_xnk_part { year = 2025, time_part = 12, time_type = 1, UuTien = 1, name_tkhq = "TongXuat", unit = "tỷ USD", value = 35 });
            db.vi_mo_fdi_nganh.AddRange(new vi_mo_fdi_nganh { year = 2025, cate_id = 50, name = "Chế biến", unit = "tỷ USD", value = 15 },
                new vi_mo_fdi_nganh { year = 2026, cate_id = 50, name = "Chế biến", unit = "tỷ USD", value = 18 });
            db.vi_mo_credit_increase.Add(new vi_mo_credit_increase { date = new DateTime(2026, 2, 1), cate_id = 60, name = "Tín dụng", unit = "%", value = 2.1 });
            // Two labour rows, one year apart.
            db.vi_mo_dsld.AddRange(new vi_mo_dsld { year = 2024, cate_id = 70, name = "Lao động", unit = "triệu người", value = 52 },
                new vi_mo_dsld { year = 2025, cate_id = 70, name = "Lao động", unit = "triệu người", value = 52.5 });
            // Two daily rates two days apart, with no row between them.
            db.vi_mo_exchange_rate_daily.AddRange(new vi_mo_exchange_rate_daily { date = new DateTime(2026, 3, 2), buy = 25100, selling = 25400 },
                new vi_mo_exchange_rate_daily { date = new DateTime(2026, 3, 4), buy = 25150, selling = 25450 });
        }

        /// <summary>An event with its dividend and meeting rows.</summary>
        private static void AddEvent(DbEntities db, _event item, event_cotuc cotuc, event_hop_dhcd dhcd)
        {
            // The three rows share the event id, and each goes into its own set. Event 5 is added
            // directly and has neither a dividend nor a meeting row.
            db.events.Add(item);
            db.event_cotuc.Add(cotuc);
            db.event_hop_dhcd.Add(dhcd);
        }
    }
}
