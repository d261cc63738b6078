/*
 * Pulls company financial report tables, EPS figures, insider shareholdings, company counts with
 * market cap, and news for one stock code. The data comes from stored procedures, Entity Framework
 * entity sets and an external HTTP news API. Each method opens and disposes its own DbEntities or
 * HttpClient, so the methods share no state and can be called in any order. Several methods wrap
 * their database loader in RedisHelper.Instance.GetAsync, with a key formatted from the code and a
 * lifetime of 10 or 60 seconds. Most methods turn an exception into an empty, zero or null result;
 * the two report methods set ErrCode "01" and IsSuccess false instead.
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        /// <summary>
        /// Returns yearly report rows plus column metadata. The procedure mixes data rows with one
        /// header row whose ColumName is empty. The header's ValueYear1..4 become the column
        /// labels, ColumIndex becomes MaxYear and ColumnType becomes MinYear.
        /// </summary>
        public async Task<BaseListModel<CompanyFinanceReport>> GetBctcNam(string code, int pageIndex = 0,
            int type = 1, int typeView = 1)
        {
            var dataReturn = new BaseListModel<CompanyFinanceReport>();
            // The four labels are seeded with empty strings so the keys exist even when the query
            // throws and only the error fields get set.
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            try
            {
                using (var db = new DbEntities())
                {
                    // The placeholders are positional, so their order must match the procedure's
                    // parameter list; the dictionary keys supply the values for the matching
                    // names.
                    var sql = "bctc_year_getbycondition @Code, @Typebc, @Type_view,@PageIndex";
                    var p = new Dictionary<string, dynamic>();
                    p["Code"] = code;
                    p["Typebc"] = type;
                    p["Type_view"] = typeView;
                    p["PageIndex"] = pageIndex;
                    var data = await new DbCommandHelper(sql, p).QueryAllAsync<CompanyFinanceReport>(db);
                    // The header row is the only row with an empty ColumName. If none comes back,
                    // record is null, the next line throws, and the catch reports ErrCode "01".
                    var record = data.FirstOrDefault(x => string.IsNullOrEmpty(x.ColumName));
                    dataReturn.SearchParams["y1"] = record.ValueYear1;
                    dataReturn.SearchParams["y2"] = record.ValueYear2;
                    dataReturn.SearchParams["y3"] = record.ValueYear3;
                    dataReturn.SearchParams["y4"] = record.ValueYear4;
                    dataReturn.SearchParams["MaxYear"] = record.ColumIndex;
                    dataReturn.SearchParams["MinYear"] = record.ColumnType;
                    // Finish becomes true when the fourth label equals MinYear or any row has a
                    // zero in any year column. For example, with y4 = 2015 and MinYear = 2015,
                    // Finish is true whatever the data rows hold.
                    dataReturn.SearchParams["Finish"] = record.ValueYear4 == record.ColumnType || data.Any(x => x.ValueYear1 == 0 || x.ValueYear2 == 0 || x.ValueYear3 == 0 || x.ValueYear4 == 0);
                    // The header row is left out, so DataList holds only rows that have a
                    // ColumName, in the order the procedure returned them.
                    dataReturn.DataList = data.Where(x => !string.IsNullOrEmpty(x.ColumName)).ToList();
                    dataReturn.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                dataReturn.ErrCode = "01";
                dataReturn.IsSuccess = false;
                dataReturn.Message = ex.Message;
            }
            return dataReturn;
        }

        /// <summary>
        /// Quarterly version of GetBctcNam. The header row here carries the latest year in
        /// ColumIndex, the latest quarter in ColumnType, and the earliest available year and
        /// quarter in ValueYear1 and ValueYear2.
        /// </summary>
        public async Task<BaseListModel<CompanyFinanceReport>> GetBctcQuy(string code, int pageIndex = 0,
            int type = 1, int typeView = 1)
        {
            var dataReturn = new BaseListModel<CompanyFinanceReport>();
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            try
            {
                // y1/q1 to y4/q4 describe four consecutive quarters, walking backward from the
                // latest one. If ColumnType is not 1 to 4, none of the branches below runs and
                // every label becomes "Q0-0".
                var y1 = 0;
                var y2 = 0;
                var y3 = 0;
                var y4 = 0;
                var q1 = 0;
                var q2 = 0;
                var q3 = 0;
                var q4 = 0;
                using (var db = new DbEntities())
                {
                    var sql = "bctc_quarter_getbycondition @code, @Typebc, @Type_view, @PageIndex";
                    var p = new Dictionary<string, dynamic>();
                    p["Code"] = code;
                    p["Typebc"] = type;
                    p["Type_view"] = typeView;
                    p["PageIndex"] = pageIndex;
                    var res = await new DbCommandHelper(sql, p).QueryAllAsync<CompanyFinanceReport>(db);
                    var record = res.FirstOrDefault(x => string.IsNullOrEmpty(x.ColumName));

                    var maxYear = record.ColumIndex;
                    var maxQuarter = record.ColumnType;
                    var firstYear = record.ValueYear1;
                    var firstQuarter = record.ValueYear2;

                    // Each branch fills the four quarters that end at maxQuarter and rolls into
                    // the previous year after quarter 1. For maxQuarter = 2 and maxYear = 2023,
                    // the pairs are (2,2023), (1,2023), (4,2022) and (3,2022).
                    if (maxQuarter == 4)
                    {
                        y4 = y3 = y2 = y1 = maxYear;
                        q1 = 4;
                        q2 = 3;
                        q3 = 2;
                        q4 = 1;
                    }

                    if (maxQuarter == 3)
                    {
                        y3 = y2 = y1 = maxYear;
                        y4 = maxYear - 1;
                        q1 = 3;
                        q2 = 2;
                        q3 = 1;
                        q4 = 4;
                    }

                    if (maxQuarter == 2)
                    {
                        y2 = y1 = maxYear;
                        y4 = y3 = maxYear - 1;
                        q1 = 2;
                        q2 = 1;
                        q3 = 4;
                        q4 = 3;
                    }

                    if (maxQuarter == 1)
                    {
                        y1 = maxYear;
                        y4 = y3 = y2 = maxYear - 1;
                        q1 = 1;
                        q2 = 4;
                        q3 = 3;
                        q4 = 2;
                    }

                    // The labels are assigned in reverse, so key y1 holds the oldest quarter and
                    // y4 the newest. With the example above, y4 = "Q2-2023" and y1 = "Q3-2022".
                    dataReturn.SearchParams["y4"] = $"Q{q1}-{y1}";
                    dataReturn.SearchParams["y3"] = $"Q{q2}-{y2}";
                    dataReturn.SearchParams["y2"] = $"Q{q3}-{y3}";
                    dataReturn.SearchParams["y1"] = $"Q{q4}-{y4}";
                    // Finish is true when the oldest shown quarter (q4, y4) equals the earliest
                    // available quarter, or when any row has a zero in a value column. Because &&
                    // binds tighter than ||, the year and quarter checks are tested together.
                    dataReturn.SearchParams["Finish"] =
                        firstYear == y4 && firstQuarter == q4 || res.Any(x => x.ValueYear1 == 0 || x.ValueYear2 == 0 ||
                                                               x.ValueYear3 == 0 || x.ValueYear4 == 0);
                    // Data rows are sorted by ColumIndex here, unlike the yearly method, which
                    // keeps the procedure's order.
                    dataReturn.DataList = res.Where(x => !string.IsNullOrEmpty(x.ColumName)).OrderBy(x => x.ColumIndex)
                        .ToList();
                    dataReturn.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                dataReturn.ErrCode = "01";
                dataReturn.IsSuccess = false;
                dataReturn.Message = ex.Message;
            }
            return dataReturn;
        }

        /// <summary>
        /// Returns the current BVPS, EPS and PS for a code. It yields an empty model when the code
        /// has no row or when any step throws.
        /// </summary>
        public async Task<CompanyFinanceMdl> LoadFinanceEPS(string code)
        {
            try
            {
                Func<Task<CompanyFinanceMdl>> func = async () =>
                {
                    using (var db = new DbEntities())
                    {
                        // The code is matched case-insensitively by lowering both sides. Null
                        // valuation columns become the default value through GetValueOrDefault.
                        var data = await db.cstc_hientai.FirstOrDefaultAsync(x =>
                            x.code.ToLower() == code.ToLower());
                        if (data == null)
                        {
                            return new CompanyFinanceMdl();
                        }

                        return new CompanyFinanceMdl
                        {
                            Code = data.code,
                            BVPS = data.value_for_bvps.GetValueOrDefault(),
                            EPS = data.value_for_eps.GetValueOrDefault(),
                            PS = data.value_for_ps.GetValueOrDefault()
                        };
                    }
                };
                // The key is formatted from the code, and the loader func is passed to RedisHelper
                // with a 10 second lifetime; func only touches the database when RedisHelper
                // invokes it.
                var key = string.Format(GenerateKeyRedis.KeyCompanyControl.LoadFinanceEPS, code);
                return await RedisHelper.Instance.GetAsync(key, func, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                return new CompanyFinanceMdl();
            }
        }

        /// <summary>
        /// Returns the rows from the top-EPS procedure for a code, mapped to view models. The local
        /// loader is handed to RedisHelper with a 60 second lifetime.
        /// </summary>
        public async Task<List<CompanyTopEPSMdl>> LoadFinanceTopEPS(string code)
        {
            async Task<List<CompanyTopEPSMdl>> LoadTopEps()
            {
                var result = new List<CompanyTopEPSMdl>();
                using (var db = new DbEntities())
                {
                    // The code is sent as a named SqlParameter rather than concatenated into the
                    // SQL text.
                    var data = await db.zentenor_Company_LoadFinanceTopEPS.SqlQuery("zentenor_Company_LoadFinanceTopEPS @code",
                        new SqlParameter("code", code)).ToListAsync();
                    if (data == null || data.Count == 0)
                    {
                        return result;
                    }

                    // trading_date goes through Convert.ToDateTime and is formatted with
                    // Constants.FormatDateView, so TradingDate is a display string, not a date.
                    result = data.Select(x => new CompanyTopEPSMdl
                    {
                        Code = x.code,
                        EPS = x.EPS,
                        PE = x.PE,
                        ClosePrice = x.close_price,
                        TradingDate = Convert.ToDateTime(x.trading_date).ToString(Constants.FormatDateView)
                    }).ToList();
                }
                return result;
            }
            try
            {
                var key = string.Format(GenerateKeyRedis.KeyCompanyControl.LoadFinanceTopEPS, code);
                return await RedisHelper.Instance.GetAsync(key, LoadTopEps, TimeSpan.FromSeconds(60));
            }
            catch (Exception ex)
            {
                return new List<CompanyTopEPSMdl>();
            }
        }

        /// <summary>
        /// Fetches one page of news for a code from the service configured in the NewsHost app
        /// setting. It returns an empty list on any non-200 HTTP status, non-object JSON, envelope
        /// status other than 200, or exception.
        /// </summary>
        public async Task<List<CompanyGetNewsMdl>> GetNewsByApi(string code, int page)
        {
            try
            {
                var result = new List<CompanyGetNewsMdl>();
                // The URL path is built from the code, the fixed segment 8 and the page number, in
                // that order.
                string url = $"{ConfigurationManager.AppSettings["NewsHost"]}/api/getNewsStock/{code}/8/{page}";
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.GetAsync(url);
                    // Only exactly 200 is processed; any other status falls through and returns
                    // the still-empty result.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var resultString = await response.Content.ReadAsStringAsync();
                        // The body is parsed untyped, so the envelope shape is checked by hand
                        // below rather than bound to a class.
                        var o = Newtonsoft.Json.JsonConvert.DeserializeObject(resultString, new Newtonsoft.Json.JsonSerializerSettings
                        {
                            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local
                        });
                        if (o is Newtonsoft.Json.Linq.JObject)
                        {
                            var jo = o as Newtonsoft.Json.Linq.JObject;
                            if (jo == null)
                            {
                                return new List<CompanyGetNewsMdl>();
                            }
                            // The JSON carries its own status field, which must also be 200,
                            // separately from the HTTP status.
                            var status = jo.Value<int>("status");
                            if (status != 200)
                            {
                                return new List<CompanyGetNewsMdl>();
                            }
                            // The items are read from the "description" array. If that property is
                            // missing or not an array, datas is null, the foreach throws, and the
                            // catch returns an empty list.
                            var datas = jo.GetValue("description") as Newtonsoft.Json.Linq.JArray;
                            foreach (var item in datas)
                            {
                                var title = item.Value<string>("title");
                                var thumbnail = item.Value<string>("thumbnail");
                                var urlNews = item.Value<string>("url");
                                var time = item.Value<string>("time");
                                var shortContent = item.Value<string>("shortContent");
                                var category = item.Value<string>("category");
                                var stringTime = "";
                                DateTime resultDate;
                                // The time is parsed with the exact pattern "dd/MM/yyyy HH:mm:ss"
                                // under vi-VN culture, and only hour and minute are kept. For
                                // example, "05/03/2024 14:07:33" becomes "14:07", while a value
                                // that does not match leaves Time empty.
                                if (DateTime.TryParseExact(time, "dd/MM/yyyy HH:mm:ss",
                                    new CultureInfo("vi-VN"), DateTimeStyles.None, out resultDate))
                                {
                                    stringTime = resultDate.ToString("HH:mm");
                                }

                                result.Add(new CompanyGetNewsMdl
                                {
                                    Title = title,
                                    Thumbnai = thumbnail,
                                    Url = urlNews,
                                    Time = stringTime,
                                    ShortContent = shortContent,
                                    Category = category
                                });
                            }
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                return new List<CompanyGetNewsMdl>();
            }
        }

        /// <summary>
        /// Returns the insider and special-group shareholding rows for a code, mapping each
        /// procedure column to a named title and its percentage. The result is held for 10 seconds
        /// through RedisHelper.
        /// </summary>
        public async Task<List<CompanyPersonalGroupSpecialMdl>> GetCompanyPersonalGroupSpecial(string code)
        {
            async Task<List<CompanyPersonalGroupSpecialMdl>> LoadPersonalGroupSpecial()
            {
                var result = new List<CompanyPersonalGroupSpecialMdl>();
                using (var db = new DbEntities())
                {
                    var data = await db.zentenor_LoadStockHolderPersonalSpecial.SqlQuery("zentenor_LoadStockHolderPersonalSpecial @code",
                        new SqlParameter("code", code)).ToListAsync();
                    if (data == null || data.Count == 0)
                    {
                        return result;
                    }
                    result = data.Select(x => new CompanyPersonalGroupSpecialMdl
                    {
                        Code = x.code,
                        CeoName = x.NoiBo_Ceo,
                        CeoPercent = x.tycb_Ceo,
                        ManagerName = x.NoiBo_Thanh_vien_hoi_dong_quan_tri,
                        ManagerPercent = x.tycb_Thanh_vien_hoi_dong_quan_tri,
                        ChairmanName = x.Noibo_Chu_tich_HDQT,
                        ChairmanPercent = x.tycb_Chu_tich_HDQT,
                        BoardCounselorName = x.Thanh_vien_BKS_noi_bo,
                        BoardCounselorPercent = x.tycb_Thanh_vien_BKS_noi_bo,
                        BoardName = x.NoiBo_Thanh_vien_BKS,
                        BoardPercent = x.tycb_Thanh_vien_BKS,
                        ChiefSupervisorName = x.Noibo_Truong_ban_kiem_soat,
                        ChiefSupervisorPercent = x.tycb_Truong_ban_kiem_soat,
                        AccountantName = x.NoiBo_Ke_toan_truong,
                        AccountantPercent = x.tycb_Ke_toan_truong,
                        OwnerName = x.ThanhVienSoHuu,
                        OwnerPercent = x.tyle_ThanhVienSoHuu,
                        OthersName = x.CoDongNoiBo,
                        OthersPercent = x.tyle_CoDongNoiBo,
                        SupportName = x.ChucDanh_htro,
                        SupportPercent = x.tyle_htro,
                        ViceChairmanName = x.chucdanh_pct_hdqt,
                        ViceChairmanPercent = x.tyle_pct_hdqt,
                        TotalPercent = x.TongTyle,
                        PercentAddBlock = x.TulePercentAddBlock.HasValue ? x.TulePercentAddBlock.GetValueOrDefault() : -1
                    }).ToList();
                }
                return result;
            }
            try
            {
                var key = string.Format(GenerateKeyRedis.KeyCompanyControl.GetCompanyPersonalGroupSpecial, code);
                return await RedisHelper.Instance.GetAsync(key, LoadPersonalGroupSpecial, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                return new List<CompanyPersonalGroupSpecialMdl>();
            }
        }

        /// <summary>
        /// Returns the percentage from the first row of the CEO percentage procedure. It gives 0
        /// when no rows come back or when anything throws, so callers cannot tell 0 percent apart
        /// from no data.
        /// </summary>
        public async Task<double> GetCompanyCountPercentStockCeo(string code)
        {
            async Task<double> LoadPercentStockCeo()
            {
                using (var db = new DbEntities())
                {
                    var sp = new Dictionary<string, dynamic>();
                    // Unlike the other calls in this class, this parameter key includes the "@"
                    // prefix.
                    sp["@code"] = code;
                    var db_command = new DbCommandHelper("zentenor_CompanyControl_GetCountPercentStockCeo @code", sp);
                    var tyletrennamgiu = new List<ZENTENOR_CompanyControl_GetCountPercentStockCeo>();
                    // QueryAll is synchronous, so it is run on the thread pool via Task.Run and
                    // awaited. The list is replaced inside the lambda, and the empty list created
                    // above is only the starting value.
                    await Task.Run(() => tyletrennamgiu = db_command.QueryAll<ZENTENOR_CompanyControl_GetCountPercentStockCeo>(db));
                    if (tyletrennamgiu == null || tyletrennamgiu.Count == 0) { return 0; }
                    var row = tyletrennamgiu.First();
                    return row.Tyle;
                }
            }
            try
            {
                var key = string.Format(GenerateKeyRedis.KeyCompanyControl.GetCompanyCountPercentStockCeo, code);
                return await RedisHelper.Instance.GetAsync(key, LoadPercentStockCeo, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the count and market-cap procedure for an exchange, a code and a profession id, and
        /// returns its single mapped row. This result is not cached; on exception it returns an
        /// empty model.
        /// </summary>
        public async Task<GetCountCompanyAndMarketCapMdl> GetCountCompanyAndMarketCap(string exId, string code, int profes)
        {
            try
            {
                using (var db = new DbEntities())
                {
                    var sp = new Dictionary<string, dynamic>();
                    sp["Code"] = code;
                    sp["ExChangeId"] = exId;
                    sp["ProfessId"] = profes;
                    var db_command = new DbCommandHelper("sp_CompanyGerCountReport @Code, @ExChangeId, @ProfessId", sp);
                    var data = await db_command.QueryOneAsync<GetCountCompanyAndMarketCapMdl>(db);
                    return data;
                }
            }
            catch (Exception ex)
            {
                return new GetCountCompanyAndMarketCapMdl();
            }
        }

        /// <summary>
        /// Loads one news item that matches the code (case-insensitive), the news id and the ref
        /// id. It returns null both when no item matches and when anything throws, so callers must
        /// check for null.
        /// </summary>
        public async Task<CompanyNewsMdl> GetNewsById(string code, int newsId, int refId)
        {
            try
            {
                string staticDomain = ConfigurationManager.AppSettings["static_domain"];
                using (var db = new DbEntities())
                {
                    var data = await db.news.FirstOrDefaultAsync(x =>
                        x.code.ToLower() == code.ToLower() && x.id == newsId &&
                        x.ref_id == refId);
                    if (data == null)
                    {
                        return null;
                    }

                    // date.Value throws when the stored date is null; the catch then makes the
                    // method return null.
                    return new CompanyNewsMdl
                    {
                        Content = data.content,
                        Date = data.date.Value,
                        Title = data.title,
                        File = string.IsNullOrEmpty(data.files)?"": (staticDomain + @"\" + data.files).Replace("\\", "/")
                    };
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
