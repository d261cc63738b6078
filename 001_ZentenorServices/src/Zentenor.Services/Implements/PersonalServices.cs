/*
 * Builds a person's profile and related data from the database and from external news services.
 * Each public method opens its own DbEntities context or HttpClient and disposes it before
 * returning, so no state is shared between calls. The profile method loads the person first and
 * then runs several dependent queries: positions held at companies, the person's own stock
 * holdings, relatives' holdings and history entries. The holdings are valued at the most recent
 * trading date found in stock_data. The group method flattens stored-procedure rows into one entry
 * per company, and the two news methods read JSON from a configured news host or from Google
 * Custom Search, with the latter cached through Redis. Every method turns an exception into an
 * empty or null result instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using M.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Personal;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    /// <summary>
    /// Holds no fields, so a single instance can serve any number of callers.
    /// </summary>
    public class PersonalServices : IPersonalServices
    {
        /// <summary>
        /// Lấy thông tin chung của nhân sự
        /// </summary>
        /// <param name="ZentenorCode"></param>
        /// <returns></returns>
        public async Task<BaseModels<PersonalInforMdl>> GetPersionalInforByCode(string ZentenorCode)
        {
            // Any exception, including a database failure, ends in the catch and yields a
            // default-constructed model. Only the not-found path sets Message, so that is the one
            // way a caller can tell the two empty outcomes apart.
            try
            {
                var res = new BaseModels<PersonalInforMdl>();
                using (var _db = new DbEntities())
                {
                    // Only active persons match. An existing but inactive code gets the same
                    // no-data reply as an unknown code, and IsSuccess is left unset.
                    var persion = await _db.personals.FirstOrDefaultAsync(x => x.personal_code == ZentenorCode && x.is_active == 1);
                    if (persion == null) return new BaseModels<PersonalInforMdl> { Message = "Không có dữ liệu" };
                    // Active position mappings are inner-joined to positions, then to active
                    // companies. A mapping whose company is inactive or missing drops out. One
                    // person can yield several rows, one for each surviving mapping.
                    var positionPersonals = from cpp in (from cp in _db.company_person_position_map.Where(x => x.id_person == persion.id && x.is_active == 1)
                                                         join p in _db.positions on cp.id_position equals p.id
                                                         select new { CP = cp, P = p })
                                            join b in _db.business_company.Where(x => x.is_active == 1) on cpp.CP.id_company equals b.id
                                            select new PositionPersonalMdl
                                            {
                                                CompanyCode = b.code,
                                                CompanyName = b.name,
                                                PositonName = cpp.P.name,
                                            };
                    // These queries are composed lazily and executed one at a time on the same
                    // context, because EF6 rejects concurrent async operations on a single
                    // context.
                    var positionPersonalsList = await positionPersonals.ToListAsync();

                    // This newest row's date becomes the single trading day used to price both the
                    // person's own holdings and the relatives' holdings below.
                    var lastDate = await _db.stock_data.OrderByDescending(x => x.date).FirstOrDefaultAsync();

                    // Holdings are inner-joined to that day's price rows by stock code, so a
                    // holding with no row for that date is omitted rather than shown at zero. For
                    // example, 1,000 shares closing at 25.5 give a CountValue of 25,500. With
                    // 1,000,000 listed shares, Percent is 1000 × 100 / 1,000,000 = 0.1. A zero
                    // listing volume yields a Percent of 0.
                    var stocks = from ps in _db.person_stock.Where(x => x.person_id == persion.id && x.is_active == 1)
                                 join sd in _db.stock_data.Where(x => x.date == lastDate.date) on ps.code equals sd.code
                                 select new PersonalStockMdl
                                 {
                                     CountStock = ps.count_stock ?? 0,
                                     CountValue = (ps.count_stock ?? 0) * (sd.close_price ?? 0),
                                     StockCode = ps.code,
                                     Percent = (sd.listing_volume ?? 0) == 0 ? 0 : (double)((ps.count_stock ?? 0) * 100) / sd.listing_volume ?? 1,
                                     LastUpdate = ps.last_update,
                                     Type = ps.type.Value
                                 };
                    var stocksList = await stocks.ToListAsync();

                    // The person side of this join is the relative, matched through
                    // personal_relationship_id, so name, image and code describe the relative.
                    // personal_id still refers to the subject person.
                    var relationships = from p in _db.personals.Where(x => x.is_active == 1)
                                        join re in _db.personal_relationship on p.id equals re.personal_relationship_id
                                        select new
                                        {
                                            personal_id = re.personal_id,
                                            anh = p.anh,
                                            name = p.name,
                                            personal_code = p.personal_code,
                                            count_stock = re.count_stock,
                                            last_update = re.last_update,
                                            code = re.code,
                                            relationship = re.relationship,
                                        };
                    // The filter is applied after the projection but is still composed into the
                    // same SQL query, so only this person's relatives are fetched.
                    relationships = relationships.Where(x => x.personal_id == persion.id);

                    // Relatives' holdings are priced on the same latest date. A relative's holding
                    // whose code has no price row for that date drops out.
                    var stocks_sd = from ps in relationships
                                    join sd in _db.stock_data.Where(x => x.date == lastDate.date) on ps.code equals sd.code
                                    select new PersonalStockRelationshipMdl
                                    {
                                        CountStock = ps.count_stock ?? 0,
                                        CountValue = (ps.count_stock ?? 0) * (sd.close_price ?? 0),
                                        LastUpdateDate = ps.last_update.Value,
                                        Relationship = ps.relationship,
                                        StockCode = ps.code,
                                        PersonalCode = ps.personal_code,
                                        PersonalName = ps.name,
                                        PersonalImage = ps.anh,
                                    };
                    var stocklist = await stocks_sd.ToListAsync();
                    // Entries are ordered by type and then by index, so each type's entries come
                    // out in their stored sequence.
                    var sql_history = from x in _db.personal_history.Where(x => x.personalId == persion.id)
                                      orderby x.type, x.index_history
                                      select new PersonalHistory
                                      {
                                          History = x.history,
                                          IndexHistory = x.index_history,
                                          Type = x.type.Value
                                      };
                    var historys = await sql_history.ToListAsync();
                    // This model is built only after every query above has completed. IsSuccess is
                    // set right after it, so a partial profile is never returned.
                    res.DataObject = new PersonalInforMdl
                    {
                        CMTND = persion.cmt,
                        PersonalCode = persion.personal_code,
                        NoiCuTru = persion.noi_cu_tru,
                        NguyenQuan = persion.nguyen_quan,
                        Birthday = persion.birthday,
                        TrinhDo = persion.trinh_do,
                        Email = persion.email,
                        ImagePath = persion.anh,
                        Name = persion.name,
                        NoiSinh = persion.noi_sinh,
                        Phone = persion.dien_thoai,
                        PositionPersonals = positionPersonalsList,
                        PersonalStocks = stocksList,
                        PersonalStockRelationships = stocklist,
                        PersonalHistorys = historys,
                    };
                    res.IsSuccess = true;
                }
                return res;
            }
            catch (Exception)
            {
                return new BaseModels<PersonalInforMdl>();
            }
        }

        /// <summary>
        /// Lấy nhóm liên kết nhân sự cùng công ty
        /// </summary>
        /// <param name="personalCode"></param>
        /// <returns></returns>
        public async Task<BaseModels<List<PersonalGroupInforMdl>>> GetPersionalGroupInforByCode(string personalCode)
        {
            try
            {
                var res = new BaseModels<List<PersonalGroupInforMdl>>();
                using (var _db = new DbEntities())
                {
                    // The personal code is passed to the stored procedure as a named parameter.
                    // Each returned row repeats the company columns alongside one person's group
                    // and position columns.
                    string strSql = "sp_Personal_GetPersonalGroupRelationship @PersonalCode";
                    Dictionary<string, object> parram = new Dictionary<string, object>()
                    {
                        { "PersonalCode" , personalCode }
                    };
                    var sql = new DbCommandHelper(strSql, parram);
                    var data = await sql.QueryAllAsync<PersonalGroupData>(_db);

                    var groups = new List<PersonalGroupInforMdl>();

                    // Rows are grouped by CompanyCode in memory. The company-level fields are
                    // taken from the first row of each group, so if rows of one company disagree,
                    // only that first row counts.
                    var comGroupInfor = from pg in data
                                        group pg by pg.CompanyCode into x
                                        select x;

                    foreach (var comGroup in comGroupInfor)
                    {
                        // Member entries keep the procedure's row order, because no sorting is
                        // applied here.
                        groups.Add(new PersonalGroupInforMdl
                        {
                            CompanyCode = comGroup.First().CompanyCode,
                            CompanyName = comGroup.First().CompanyName,
                            CompanyImage = comGroup.First().CompanyImage,
                            Change = comGroup.First().Change,
                            PercentChange = comGroup.First().PercentChange,
                            Price = comGroup.First().Price,
                            PersonalGroup = comGroup.Select(x => new PersonCompanyMdl
                            {
                                GroupId = x.GroupId,
                                GroupName = x.GroupName,
                                ImagePath = x.PersonalImage,
                                Name = x.PersonalName,
                                PersonalCode = x.PersonalCode,
                                PositionId = x.PositionId,
                                PositionName = x.PositionName,
                                PositionIndex = x.PositionIndex,
                            }).ToList()
                        });
                    }
                    // An empty procedure result still produces an empty list with IsSuccess set to
                    // true.
                    res.DataObject = groups;
                    res.IsSuccess = true;
                }
                return res;
            }
            catch (Exception)
            {
                return new BaseModels<List<PersonalGroupInforMdl>>();
            }
        }

        /// <summary>
        /// Lấy tin tức liên quan đến nhân sự
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="limit"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public async Task<List<CompanyGetNewsMdl>> GetNewsPersonal(string keyword, int limit = 5, int page = 1)
        {
            try
            {
                var listRes = new List<CompanyGetNewsMdl>();
                // The limit and page go in as path segments and the escaped keyword goes in as q.
                // For example, limit 5, page 2 and keyword "Nguyen A" give the path
                // /api/getNewsPerson/5/2 with the query ?q=Nguyen%20A.
                var apiBaseAddress = $"{System.Configuration.ConfigurationManager.AppSettings["NewsHost"]}/api/getNewsPerson/{limit}/{page}?q={Uri.EscapeDataString(keyword)}";
                // GetAsync below receives the same absolute URL, so this BaseAddress has no effect
                // on the request.
                using (var httpClient = new HttpClient { BaseAddress = new Uri(apiBaseAddress) })
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    var http_res = await httpClient.GetAsync(apiBaseAddress);
                    // Any HTTP status other than 200 falls through and returns the still-empty
                    // list without raising an error.
                    if (http_res.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var content = await http_res.Content.ReadAsStringAsync();
                        // The cast requires a JSON object at the top level. Any other shape
                        // throws, and the outer catch then returns an empty list.
                        var jdata = (JObject)JsonConvert.DeserializeObject(content, new JsonSerializerSettings
                        {
                            DateTimeZoneHandling = DateTimeZoneHandling.Local
                        });
                        if (jdata == null)
                        {
                            return new List<CompanyGetNewsMdl>();
                        }
                        // The response body carries its own status field, separate from the HTTP
                        // status. The articles are read from the "description" array only when
                        // that field is 200.
                        if (jdata.Value<int>("status") == 200)
                        {
                            var data = jdata.GetValue("description") as JArray;
                            foreach (var x in data)
                            {
                                var title = x.Value<string>("title");
                                var img = x.Value<string>("thumbnail");
                                var url = x.Value<string>("url");
                                var date = x.Value<string>("time");
                                var short_content = x.Value<string>("shortContent");
                                var category = x.Value<string>("category");

                                string time = "";
                                // Only the hour and minute are kept, and the date part is dropped.
                                // For example, a time portion of 14:30:00 becomes "14:30". A value
                                // that does not match the exact pattern leaves Time empty.
                                if (DateTime.TryParseExact(date, "dd/MM/yyyy HH:mm:ss", new CultureInfo("vi-VN"), DateTimeStyles.None, out DateTime dt))
                                {
                                    time = dt.ToString("HH:mm");
                                }

                                listRes.Add(new CompanyGetNewsMdl
                                {
                                    Title = title,
                                    Thumbnai = img,
                                    Url = url,
                                    Time = time,
                                    ShortContent = short_content,
                                    Category = category
                                });
                            }
                        }
                    }
                    return listRes;
                }
            }
            catch (Exception)
            {
                return new List<CompanyGetNewsMdl>();
            }
        }

        /// <summary>
        /// Returns Google Custom Search results for the keyword. The fetch is handed to RedisHelper
        /// under a key built from the keyword, together with a one-hour lifetime.
        /// </summary>
        public async Task<GoogleCustomSearchMdl> GetNewsByGoogleSearch(string keyword)
        {
            try
            {
                // The fetch catches its own errors and returns null in every failure case: a
                // timeout, a non-200 status or a deserialization error.
                Func<Task<GoogleCustomSearchMdl>> getNewsPersonalGoogle = async () =>
                {
                    try
                    {
                        string APIkey = System.Configuration.ConfigurationManager.AppSettings["GoogleApiSearchKey"];
                        string Tool = System.Configuration.ConfigurationManager.AppSettings["GoogleApiSearchTool"];
                        // The API key and engine id come from app settings. The escaped keyword is
                        // wrapped in literal double quotes, which turns it into an exact-phrase
                        // query.
                        string url = System.Configuration.ConfigurationManager.AppSettings["GoogleApiHost"] + "/customsearch/v1?key=" + APIkey + "&cx=" + Tool + "&q=\"" + Uri.EscapeDataString(keyword) + "\"";

                        // The request is cancelled after three seconds, and the resulting
                        // exception is caught inside the fetch, which returns null.
                        using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3)))
                        {
                            using (var client = new HttpClient())
                            {
                                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                                // The cancellation token goes to GetAsync only, so the
                                // three-second limit does not cover reading the response body.
                                var http_res = await client.GetAsync(url, cts.Token);
                                if (http_res.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    var content = await http_res.Content.ReadAsStringAsync();
                                    var data = JsonConvert.DeserializeObject<GoogleCustomSearchMdl>(content, new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                                    });
                                    return data;
                                }
                                return null;
                            }
                        }
                    }
                    catch
                    {
                        return null;
                    }
                };
                // The key comes from formatting the keyword into the PersonalControl pattern, so
                // each distinct keyword gets its own cache entry.
                return await RedisHelper.Instance.GetAsync<GoogleCustomSearchMdl>(string.Format(GenerateKeyRedis.PersonalControl.GetNewsPersonalGoogle, keyword), getNewsPersonalGoogle, new TimeSpan(1, 0, 0));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Describes one flat row returned by the group stored procedure. It inherits the company
        /// columns from PersonalGroupInforMdl and adds the per-person group and position columns
        /// that GetPersionalGroupInforByCode copies into PersonCompanyMdl.
        /// </summary>
        public class PersonalGroupData : PersonalGroupInforMdl
        {
            public int GroupId { get; set; }
            public string GroupName { get; set; }
            public int PositionId { get; set; }
            public string PositionName { get; set; }
            public int PositionIndex { get; set; }
            public int PersonalId { get; set; }
            public string PersonalName { get; set; }
            public string PersonalCode { get; set; }
            public string PersonalImage { get; set; }
        }
    }
}
