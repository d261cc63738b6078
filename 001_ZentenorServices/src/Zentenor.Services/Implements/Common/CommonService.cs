/*
 * Builds lookup data for pages and search boxes: market exchange-rate groups, the four-item header
 * ticker, the company/index list, industry lists, search-box and technical-term suggestions, and
 * report sources. Most public methods first read a Redis key. On a miss they query the database
 * through a short-lived DbEntities context and store the result as JSON with a time-to-live.
 * Request-specific filtering runs only after that, so the cache always holds the unfiltered set.
 * The exchange-rate methods share GetValidDayStock to pick which trading day's rows to read. Most
 * methods catch every exception and return whatever they have built so far.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using M.Common.Base;
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Constants;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.Personal;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using Newtonsoft.Json;

namespace Zentenor.Services.Implements
{
    public class CommonService : ICommonService
    {
        #region Home
        public async Task<Dictionary<string, List<ExchangeRateModel>>> GetExchangeRate()
        {
            // The six group keys are created up front, so callers can index any group even when
            // the cache read or a query fails and the group stays empty.
            var dataReturn = new Dictionary<string, List<ExchangeRateModel>>() {
                { "MoneyExchange", new List<ExchangeRateModel>() },
                { "GoldExchange", new List<ExchangeRateModel>() },
                { "HHExchange", new List<ExchangeRateModel>() },
                { "CoinExchange", new List<ExchangeRateModel>() },
                { "TTCB", new List<ExchangeRateModel>() },
                { "LAIXUAT", new List<ExchangeRateModel>() }
                };
            try
            {
                var key = RedisKeys.COMMON_EXCHANGE_RATE;
                // A null result means a cache miss; the whole dictionary is then rebuilt from the
                // database and cached for 300 seconds.
                var cached = await RedisHelper.Instance.Get<Dictionary<string, List<ExchangeRateModel>>>(key);

                if (cached == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var moneyCodes = new List<string>() { "USD", "JPY", "HKD", "GBP", "EUR", "SGD", "THB" };
                        var goldCodes = new List<string>() { "DOJI_HANOI", "DOJI_SAIGON", "PHUQUYSJC", "PNJ_HANOI", "PNJTPHCM", "SJC_DANANG", "SJC_HANOI", "SJCTPHCM", "VIETINBANKGOLD", "VANG", "BAC", "XAU/USD", "DONG", "PALADI", "PLATIN", "DAU-THO-WTI", "CA-PHE-LONDON", "HEO-NAC", "YEN-MACH", "BTC", "BNB", "ETH", "USDT", "USDC", "BUSD", "XRP", "ADA", "DOGE", "SOL" };

                        // Every exchange_rate query below compares against this date truncated to
                        // midnight, so a holiday maps to its configured earlier trading day.
                        var date = GetValidDayStock();

                        //MONEY EXCHANGE
                        foreach (var x in dbContext.exchange_rate.Where(x => x.date == DbFunctions.TruncateTime(date) && moneyCodes.Contains(x.code) && x.type == 1))
                        {
                            // Change is the sell change rounded to one decimal.
                            var item = new ExchangeRateModel
                            {
                                Code = x.code,
                                Name = x.name,
                                Value = x.sell_price.GetValueOrDefault(),
                                Change = Math.Round(x.sell_change.GetValueOrDefault(), 1)
                            };

                            if (x.type == 0)
                            {
                                item.Name = x.name;
                            }
                            // PerChange is the change as a percentage of the sell price, for
                            // example Change 50 on Value 25000 gives 0.2, and Status becomes 1; a
                            // negative percentage gives -1 and zero gives 0.
                            item.PerChange = Math.Round(item.Change / item.Value * 100, 2);
                            item.Status = item.PerChange > 0 ? 1 : item.PerChange < 0 ? -1 : 0;

                            dataReturn["MoneyExchange"].Add(item);
                        }

                        //GOLD EXCHANGE
                        var arrType = new List<int>() { 0, 2, 3 };
                        var excludeCodeLx = new List<string>() { "HONG-LEONG", "KIEN-LONG", "VRB" };
                        // One query feeds four groups: listed codes with type 0, 2 or 3, plus
                        // every type 4 row except the three excluded codes. Each row lands in
                        // exactly one group, chosen by its type in the branches below.
                        foreach (var x in dbContext.exchange_rate.Where(x => x.date == DbFunctions.TruncateTime(date) && ((goldCodes.Contains(x.code) && arrType.Contains(x.type)) || (x.type == 4 && !excludeCodeLx.Contains(x.code)))))
                        {
                            var item = new ExchangeRateModel
                            {
                                Code = x.code,
                                Name = x.name,
                                Value = x.sell_price.GetValueOrDefault()
                            };

                            // For type 0 rows Change carries the buy price rather than a
                            // difference, so Value and Change form a sell/buy pair; PerChange and
                            // Status stay at their defaults.
                            if (x.type == 0)
                            {
                                item.Change = x.buy_price.GetValueOrDefault();

                                dataReturn["GoldExchange"].Add(item);
                            }

                            if (x.type == 2)
                            {
                                item.Change = Math.Round(x.sell_change.GetValueOrDefault(), 2);
                                item.PerChange = Math.Round(item.Change / item.Value * 100, 2);
                                item.Status = item.PerChange > 0 ? 1 : item.PerChange < 0 ? -1 : 0;

                                dataReturn["HHExchange"].Add(item);
                            }

                            // For type 3 the stored sell_change is already a percentage, so the
                            // absolute change is derived from it: sell price 60000 with 2.5 gives
                            // Change 1500 and PerChange 2.5. A null sell_change gives Change 0.
                            if (x.type == 3)
                            {
                                item.PerChange = Math.Round(x.sell_change.GetValueOrDefault(), 2);
                                item.Change = x.sell_change.HasValue ? Math.Round(x.sell_price.GetValueOrDefault() * x.sell_change.GetValueOrDefault() / 100, 2) : 0;
                                item.Status = item.PerChange > 0 ? 1 : item.PerChange < 0 ? -1 : 0;

                                dataReturn["CoinExchange"].Add(item);
                            }

                            // For type 4 the fields are reused: Value holds the buy price, Change
                            // the sell price and PerChange the sell change, each rounded to two
                            // decimals, and Status is not set.
                            if (x.type == 4)
                            {
                                item.Value = Math.Round(x.buy_price.GetValueOrDefault(), 2);
                                item.Change = Math.Round(x.sell_price.GetValueOrDefault(), 2);
                                item.PerChange = Math.Round(x.sell_change.GetValueOrDefault(), 2);
                                dataReturn["LAIXUAT"].Add(item);
                            }
                        }

                        //TTCB
                        var strDomainStatic = ConfigurationManager.AppSettings["static_domain"];
                        // Takes the eight newest news rows dated up to today; ToList runs the
                        // query before the loop body builds file URLs in memory.
                        foreach (var x in dbContext.news.Where(x => x.date <= DbFunctions.TruncateTime(DateTime.Now)).OrderByDescending(x => x.date).Take(8).ToList())
                        {
                            var listFile = new List<string>();
                            // files is a '|'-separated list; each entry is prefixed with the
                            // static domain and every backslash becomes '/', so "img\a.png" turns
                            // into "<domain>/img/a.png".
                            if (!string.IsNullOrEmpty(x.files))
                            {
                                foreach (var file in x.files.Split('|').ToList())
                                {
                                    listFile.Add((strDomainStatic + "\\" + file).Replace("\\", "/"));
                                }
                            }

                            var item = new ExchangeRateModel
                            {
                                Code = x.code,
                                Title = x.title,
                                Id = x.id + "_" + x.ref_id,
                                Files = listFile,
                                Content = x.content
                            };
                            dataReturn["TTCB"].Add(item);
                        }

                        // Cached only after all groups are filled; if any query throws, the catch
                        // below skips this line and nothing is cached.
                        await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 60 * 5);
                    }
                }
                else
                {
                    dataReturn = cached;
                }
            }
            catch (Exception ex)
            {

            }

            return dataReturn;
        }

        /// <summary>
        /// Returns the four header quotes (USD, SJC_HANOI, BTC, DAU-THO-WTI) in a fixed order,
        /// cached for 300 seconds under their own key.
        /// </summary>
        public async Task<List<ExchangeRateModel>> GetHeaderExchangeRate()
        {
            var dataReturn = new List<ExchangeRateModel>();
            try
            {
                var key = RedisKeys.COMMON_EXCHANGE_RATE_HEADER;
                var cached = await RedisHelper.Instance.Get<List<ExchangeRateModel>>(key);

                if (cached == null)
                {
                    var headerCodes = new List<string>() { "USD", "SJC_HANOI", "BTC", "DAU-THO-WTI" };

                    var date = GetValidDayStock();

                    using (var dbContext = new DbEntities())
                    {
                        // Codes missing for the chosen day are simply absent from the result, so
                        // the list can hold fewer than four items.
                        foreach (var x in await (dbContext.exchange_rate.Where(x => x.date == DbFunctions.TruncateTime(date) && headerCodes.Contains(x.code))).ToListAsync())
                        {
                            var item = new ExchangeRateModel
                            {
                                Code = x.code,
                                Name = x.name,
                                Value = x.sell_price.GetValueOrDefault(),
                                Change = Math.Round(x.sell_change.GetValueOrDefault(), 1)
                            };

                            // Each code gets its DisplayOrder for the sort below; USD also has its
                            // name replaced by the code.
                            if (x.code == "USD")
                            {
                                item.DisplayOrder = 1;
                                item.Name = "USD";
                            }
                            if (x.code == "SJC_HANOI")
                            {
                                item.DisplayOrder = 2;
                            }
                            if (x.code == "BTC")
                            {
                                item.DisplayOrder = 3;
                                // BTC and DAU-THO-WTI keep two decimals of change instead of the
                                // one decimal set above.
                                item.Change = Math.Round(x.sell_change.GetValueOrDefault(), 2);
                            }
                            if (x.code == "DAU-THO-WTI")
                            {
                                item.DisplayOrder = 4;
                                item.Change = Math.Round(x.sell_change.GetValueOrDefault(), 2);
                            }
                            // Same percentage and sign rule as the money group: Change 0.5 on
                            // Value 50 gives PerChange 1 and Status 1.
                            item.PerChange = Math.Round(item.Change / item.Value * 100, 2);
                            item.Status = item.PerChange > 0 ? 1 : item.PerChange < 0 ? -1 : 0;

                            dataReturn.Add(item);
                        }

                        // Sorting by DisplayOrder makes the output order independent of the order
                        // the database returns rows.
                        dataReturn = dataReturn.OrderBy(x => x.DisplayOrder).ToList();
                    }
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 60 * 5);
                }
                else
                {
                    dataReturn = cached;
                }
            }
            catch (Exception ex)
            { }
            return dataReturn;
        }
        #endregion

        #region Common
        /// <summary>
        /// Returns stock codes and the five index codes as CompanyModel items, filtered by exchange
        /// or blue-chip group and sorted with indexes first. The full list is cached for 24 hours,
        /// and filters are applied to it on every call.
        /// </summary>
        public async Task<BaseListModel<CompanyModel>> GetCompany(string exCode = "", bool includeExCode = false, bool includePerson = false)
        {
            var modelReturn = new BaseListModel<CompanyModel>();
            try
            {
                var listExCodeInit = new List<string>()
                {
                    "VN-Index",
                    "HNX-Index",
                    "VN30-Index",
                    "HNX30-Index",
                    "UPCOM-Index",
                };

                var key = RedisKeys.COMMON_COMPANY;

                var cached = await RedisHelper.Instance.Get<BaseListModel<CompanyModel>>(key);

                if (cached == null)
                {
                    try
                    {
                        using (var dbContext = new DbEntities())
                        {
                            // The left join keeps stock codes that have no business_company row;
                            // their name becomes "" so Name ends with "-". Only three-character
                            // codes and the five index codes are selected.
                            modelReturn.DataList = await ((from c in dbContext.stock_code
                                                           where c.code.Length == 3 || listExCodeInit.Contains(c.code)
                                                           join b in dbContext.business_company on c.code equals b.code into j
                                                           from s in j.DefaultIfEmpty()
                                                           select new
                                                           {
                                                               blue_chip = c.blue_chip,
                                                               vs_exchange_code = c.vs_exchange_code,
                                                               code = c.code,
                                                               name = s.name != null ? s.name : ""
                                                           })
                                          .Select(x => new CompanyModel
                                          {
                                              Code = x.code,
                                              Name = listExCodeInit.Contains(x.code) ? x.code : (x.code + "-" + x.name),
                                              ExCode = x.vs_exchange_code,
                                              blc = x.blue_chip,
                                              SearchType = 0,
                                              displayOrder = listExCodeInit.Contains(x.code) ? 0 : 1
                                          })).ToListAsync();
                        }
                        await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(modelReturn), 60 * 60 * 24);
                    }
                    catch (Exception ex)
                    {
                        // A database failure returns ErrCode "01" immediately, with an empty list
                        // and nothing cached.
                        modelReturn.ErrCode = "01";
                        return modelReturn;
                    }
                }
                else
                {
                    modelReturn = cached;
                }

                if (!string.IsNullOrEmpty(exCode))
                {
                    // "VN30" and "HNX30" are group names rather than exchange codes, so they
                    // filter by the blue_chip value; any other code is compared with ExCode
                    // ignoring case.
                    if (exCode == "VN30" || exCode == "HNX30")
                    {
                        byte blueChip = 0;
                        if (exCode == "VN30")
                        {
                            blueChip = (byte)BlueChipEnum.VN30;
                        }
                        if (exCode == "HNX30")
                        {
                            blueChip = (byte)BlueChipEnum.HNX30;
                        }

                        modelReturn.DataList = modelReturn.DataList.Where(x => x.blc == blueChip).ToList();
                    }
                    else
                    {
                        modelReturn.DataList = modelReturn.DataList.Where(x => x.ExCode.ToUpper() == exCode.ToUpper()).ToList();
                    }
                }

                // When includeExCode is true the list is kept as is; otherwise the five index rows
                // are removed.
                if (includeExCode)
                {
                    modelReturn.DataList = modelReturn.DataList.Where(x => true).ToList();
                }
                else
                {
                    modelReturn.DataList = modelReturn.DataList.Where(x => !listExCodeInit.Contains(x.Code)).ToList();
                }

                // Every item built above has SearchType 0, so this keeps all rows, including those
                // read from the cache.
                modelReturn.DataList = modelReturn.DataList.Where(x => x.SearchType == 0).ToList();
                // Final order: displayOrder (indexes 0, companies 1), then code alphabetically.
                modelReturn.DataList = modelReturn.DataList.OrderBy(x => x.displayOrder).ThenBy(x => x.Code).ToList();
            }
            catch (Exception ex)
            {
                modelReturn.ErrCode = "01";
            }
            return modelReturn;
        }

        public List<SelectItemModel> GetListNganh()
        {
            var returnData = new List<SelectItemModel>();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // Only top-level professions (no parent_id) of the NganhHang type are
                    // returned, with the id as a string Value.
                    returnData = dbContext.professions.Where(x => x.parent_id == null && x.type == (byte)ProfessionType.NganhHang).Select(x => new SelectItemModel
                    {
                        Text = x.name,
                        Value = x.id + ""
                    }).ToList();
                }
            }
            catch (Exception ex)
            { }

            return returnData;
        }

        public List<SelectItemModel> GetListNganhWithChild()
        {
            var returnData = new List<SelectItemModel>();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    // Both levels are loaded in two queries and matched in memory, which avoids
                    // one query per parent.
                    var listDad = dbContext.professions.Where(x => x.parent_id == null && x.type == (byte)ProfessionType.NganhHang).ToList();
                    var listChild = dbContext.professions.Where(x => x.parent_id != null && x.type == (byte)ProfessionType.NganhHang).ToList();
                    foreach (var p in listDad)
                    {
                        var item = new SelectItemModel
                        {
                            Text = p.name,
                            Value = p.id + "",
                        };

                        // Only direct children of top-level rows are attached; rows whose parent
                        // is itself a child appear under no item.
                        foreach (var x in listChild.Where(x => x.parent_id == p.id))
                        {
                            item.Childs.Add(new SelectItemModel
                            {
                                Text = x.name.Split('/').Last(),
                                Value = x.id + ""
                            });
                        }

                        returnData.Add(item);
                    }
                }
            }
            catch (Exception ex)
            { }

            return returnData;
        }

        /// <summary>
        /// Picks the trading day for exchange-rate queries. If today's date (time stripped) is
        /// listed in the HOLIDAY_DATE config JSON, that entry's before_date is returned. Otherwise,
        /// or on any exception, including a missing config row making .data throw, the result of
        /// DateTimeHelper.GetValidDayStock is used.
        /// </summary>
        public static DateTime GetValidDayStock()
        {
            DateTime date;
            try
            {
                date = DateTime.Now;
                var currentDate = date.Date;
                using (var dbContext = new DbEntities())
                {
                    var configData = dbContext.sys_config_common.SingleOrDefault(x => x.code == "HOLIDAY_DATE").data;
                    if (!string.IsNullOrEmpty(configData))
                    {
                        // Matching uses exact equality with midnight today, so a configured date
                        // that carries a time part never matches.
                        var model = JsonConvert.DeserializeObject<List<HolidayConfig>>(configData).FirstOrDefault(x => x.date == currentDate);
                        if (model != null)
                        {
                            return model.before_date;
                        }
                    }
                }

            }
            catch
            {

            }

            return DateTimeHelper.GetValidDayStock();
        }

        /// <summary>
        /// Serves search-box suggestions that mix stock codes and persons from one cached list. An
        /// empty search returns an empty list before the cache is touched.
        /// </summary>
        public async Task<List<Select2Model>> GetAllCompanyPerson(string search)
        {
            var modelReturn = new List<Select2Model>();

            try
            {
                if (string.IsNullOrEmpty(search))
                {
                    return modelReturn;
                }

                var key = RedisKeys.ALL_SEARCHBOX;
                var cached = await RedisHelper.Instance.Get<List<Select2Model>>(key);

                if (cached == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        // Only three-character stock codes are included here; index codes are left
                        // out.
                        modelReturn = await ((from c in dbContext.stock_code
                                              where c.code.Length == 3
                                              join b in dbContext.business_company on c.code equals b.code into j
                                              from s in j.DefaultIfEmpty()
                                              select new
                                              {
                                                  blue_chip = c.blue_chip,
                                                  vs_exchange_code = c.vs_exchange_code,
                                                  code = c.code,
                                                  name = s.name != null ? s.name : ""
                                              })
                                          .Select(x => new Select2Model
                                          {
                                              id = x.code,
                                              text = x.code,
                                              name = x.name,
                                              type = (int)SearchBoxType.Stock
                                          })).ToListAsync();
                        // The stored procedure is called with an empty name so all persons are
                        // loaded once and filtered in memory with the stocks.
                        var modelPerson = await new DbCommandHelper(
                        @"Person_GetPersonSearchBox @name", new Dictionary<string, object>
                        {
                            { "name", "" }
                        }).QueryAllAsync<PersonCompanyStore>(dbContext);

                        var listPerson = new List<Select2Model>();
                        foreach (var x in modelPerson)
                        {
                            var item = new Select2Model();
                            item.id = x.personal_id + "";
                            item.text = x.personal_name;
                            // Each person entry shows the related code and name as "code - name"
                            // in its name field, with the person id as id.
                            item.name = x.code + " - " + x.name;
                            item.type = (int)SearchBoxType.Persion;
                            listPerson.Add(item);
                        }
                        modelReturn.AddRange(listPerson);
                        // Stocks and persons are cached together as one list for 24 hours.
                        await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(modelReturn), 60 * 60 * 24);
                    }
                }
                else
                {
                    modelReturn = cached;
                }

                // A one-character search returns only stocks whose code starts with that
                // character, ignoring case, for example "v" matches "VNM". Longer searches match
                // anywhere in "text - name" across both stocks and persons.
                if (search.Length == 1)
                {
                    modelReturn = modelReturn.Where(x => x.type == (byte)SearchBoxType.Stock && x.id.Substring(0, 1).ToLower() == search.ToLower()).ToList();
                }
                else
                {
                    modelReturn = modelReturn.Where(x => (x.text + " - " + x.name).ToLower().Contains(search.ToLower())).ToList();
                }
            }
            catch (Exception ex)
            {

            }

            return modelReturn;

        }

        /// <summary>
        /// Suggests technical terms whose title contains the search text, ignoring case, from a
        /// list cached for 24 hours.
        /// </summary>
        public async Task<List<Select2Model>> SearchTerms(string search)
        {
            var modelReturn = new List<Select2Model>();

            try
            {
                if (string.IsNullOrEmpty(search))
                {
                    return modelReturn;
                }

                var key = RedisKeys.ALL_SEARCHTERM;
                var cached = await RedisHelper.Instance.Get<List<Select2Model>>(key);

                if (cached == null)
                {
                    using (var db = new DbEntities())
                    {
                        // ToList runs the query first, so TiengVietKDau, which LINQ to Entities
                        // cannot translate to SQL, runs in memory when building each term's path
                        // "/thuat-ngu-<converted title>-technical-<id>". Only terms with stateId 0
                        // or 1 are included.
                        modelReturn = db.technical_terms.Where(x => x.stateId == 0 || x.stateId == 1).ToList().Select(x => new Select2Model
                        {
                            id = x.id + "",
                            text = x.title,
                            name = "/thuat-ngu-" + x.title.TiengVietKDau().ToLower() + "-technical-" + x.id
                        }).ToList();

                        await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(modelReturn), 60 * 60 * 24);
                    }
                }
                else
                {
                    modelReturn = cached;
                }

                // Only the title is searched; the generated path in name is not matched.
                modelReturn = modelReturn.Where(x => x.text.ToLower().Contains(search.ToLower())).ToList();
            }
            catch (Exception ex)
            {

            }

            return modelReturn;

        }

        /// <summary>
        /// Lists report sources as "name-vs_name" text with vs_id as the value, sorted by that
        /// text, read directly from the database on every call with no cache.
        /// </summary>
        public List<SelectItemModel> GetSourceBcpt()
        {
            var modelReturn = new List<SelectItemModel>();

            try
            {
                using (var db = new DbEntities())
                {
                    modelReturn = db.bcpt_source.Select(x => new SelectItemModel
                    {
                        Value = x.vs_id + "",
                        Text = x.name + "-" + x.vs_name
                    }).OrderBy(x => x.Text).ToList();
                }
            }
            catch (Exception ex)
            {

            }

            return modelReturn;

        }
        #endregion
    }
}
