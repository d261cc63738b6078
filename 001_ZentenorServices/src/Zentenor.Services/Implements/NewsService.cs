/*
 * Serves market news headlines and report listings to callers. Headlines come from an HTTP API
 * whose host is read from app settings, and GetNews puts a Redis cache in front of GetNewsFromApi
 * for each type. Reports are read from the bcpt_data table through the entity context and turned
 * into view models, with file links built on the static_domain setting. Each public method catches
 * its own exceptions and reports them with an error code of "01" on the returned model instead of
 * rethrowing.
 */
using M.Common.Extensions;
using M.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.News;
using Zentenor.Services.Interfaces;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public class NewsService : INewsService
    {
        /// <summary>
        /// Returns cached headlines for a type, or fetches and caches them on a miss. When a code
        /// is given, the cache is neither read nor written.
        /// </summary>
        public async Task<BaseListModel<NewsModel>> GetNews(int type, string code = "")
        {
            var dataReturn = new BaseListModel<NewsModel>();

            try
            {
                if (!string.IsNullOrEmpty(code))
                {
                    // Any non-empty code forces type 1, whatever the type argument says, and that
                    // request uses a page size of 10.
                    dataReturn = await GetNewsFromApi(1, code);
                    return dataReturn;
                }

                string key = string.Format(RedisKeys.NEWS, type);

                var cached = await RedisHelper.Instance.Get<BaseListModel<NewsModel>>(key);
                if (cached == null)
                {
                    dataReturn = await GetNewsFromApi(type, "");
                    // Whatever the API call returned is stored, even an empty list from a non-OK
                    // response, and is served for later calls until it expires. The value 120 is
                    // passed through as RedisHelper's expiry argument.
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 120);
                }
                else
                {
                    dataReturn = cached;
                }
            }
            catch (Exception ex)
            {
                // The model returned here is the one that existed when the exception was thrown,
                // with ErrCode set to "01".
                LogHelper.WriteLog(ex.Message + "|" + ex.StackTrace, "News");
                dataReturn.ErrCode = "01";
            }

            return dataReturn;
        }


        /// <summary>
        /// Only types 0 and 1 produce a request; any other type returns an empty list at once. Page
        /// size is 10 for type 0, 5 for type 1 without a code, and 10 for type 1 with a code.
        /// </summary>
        private async Task<BaseListModel<NewsModel>> GetNewsFromApi(int type, string code)
        {
            var dataReturn = new BaseListModel<NewsModel>();

            if (type != 0 && type != 1)
            {
                return dataReturn;
            }
            int pageSize = 10;
            string strCode = "";
            if (type == 1)
            {
                pageSize = 5;
                if (!string.IsNullOrEmpty(code))
                {
                    strCode = "/" + code;
                    pageSize = 10;
                }
            }
            // For example, type 1 with code "X" requests {NewsApiHost}/api/getnews/1/X/10/
            // followed by the current local time formatted as a string. Type 0 requests
            // {NewsApiHost}/api/getnews/0/10/ followed by that time string.
            string url = $"{ConfigurationManager.AppSettings["NewsApiHost"]}/api/getnews/{type}{strCode}/{pageSize}/" + DateTime.Now.ToString("yyyymmddhhmms");

            using HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(url),
                DefaultRequestHeaders = { Accept = { new MediaTypeWithQualityHeaderValue("application/json") } }
            };

            using HttpResponseMessage response = await client.GetAsync(url);
            // Any status other than 200 OK gives an empty list, not an exception.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var content = response.Content.ReadAsStringAsync().Result;
                JObject jsonObject = (JObject)JsonConvert.DeserializeObject(content, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local });

                if (jsonObject == null)
                {
                    return dataReturn;
                }

                // The body must carry its own "status" field equal to 200. The items are read from
                // the "description" array.
                if (jsonObject.Value<int>("status") != 200)
                {
                    return dataReturn;
                }
                var listData = (JArray)jsonObject.GetValue("description");

                foreach (var item in listData)
                {
                    var title = item.Value<string>("title");
                    var thumbnail = item.Value<string>("thumbnail");
                    var newsUrl = item.Value<string>("url");
                    string time = item.Value<string>("time");
                    string timePost = "";
                    // Only hour and minute are kept, so a time of 14:07:30 on any day becomes
                    // "14:07". A value that does not parse leaves Time empty.
                    if (DateTime.TryParseExact(time, "dd/MM/yyyy HH:mm:ss", new CultureInfo("vi-VN"), DateTimeStyles.None, out var date))
                    {
                        timePost = date.ToString("HH:mm");
                    }
                    var dataModel = new NewsModel()
                    {
                        Title = title,
                        Thumbnai = thumbnail,
                        Url = newsUrl,
                        Time = timePost
                    };
                    dataReturn.DataList.Add(dataModel);
                }
            }

            return dataReturn;
        }

        /// <summary>
        /// Filters reports by the source, code, fromDate and toDate search parameters, then fills
        /// one page into the model passed in and returns that same instance. Rows are sorted by
        /// created date and then release date, newest first, and paged with Offset and ItemPerPage.
        /// </summary>
        public BasePagingModel<BcptModel> GetAllBcpt(BasePagingModel<BcptModel> listModel)
        {
            try
            {
                string staticDomain = ConfigurationManager.AppSettings["static_domain"];
                string code = listModel.SearchParams["code"]?.ToString() ?? "";
                string fromDate = listModel.SearchParams["fromDate"]?.ToString() ?? "";
                string toDate = listModel.SearchParams["toDate"]?.ToString() ?? "";
                // If the source is missing or not a number, it stays 0, and 0 means no source
                // filter.
                int.TryParse(listModel.SearchParams["source"]?.ToString(), out int source);
                using (var db = new DbEntities())
                {
                    var dataQuery = db.bcpt_data.AsQueryable();
                    if (source != 0)
                    {
                        dataQuery = dataQuery.Where(x => x.source_id == source);
                    }

                    if (!string.IsNullOrEmpty(code))
                    {
                        // The code filter is a case-insensitive substring match, so "ab" matches
                        // "XAB-CD".
                        dataQuery = dataQuery.Where(x => x.code.ToLower().Contains(code.ToLower()));
                    }

                    if (!string.IsNullOrEmpty(fromDate))
                    {
                        DateTime? fDate = null;
                        var check = DateTimeHelper.GetDateTimeCommonByMask(fromDate, out fDate);
                        // A date that fails to parse returns the model with no rows and no error
                        // code.
                        if (!check)
                            return listModel;
                        dataQuery = dataQuery.Where(x => x.created_date.Value >= fDate);
                    }

                    if (!string.IsNullOrEmpty(toDate))
                    {
                        DateTime? tDate = null;
                        var check = DateTimeHelper.GetDateTimeCommonByMask(toDate, out tDate);
                        if (!check)
                            return listModel;
                        dataQuery = dataQuery.Where(x => x.created_date.Value <= tDate);
                    }
                    var listData = dataQuery.OrderByDescending(x => x.created_date).ThenByDescending(x => x.release_date).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();
                    // TotalItems counts every row that passes the filters, not only the current
                    // page.
                    listModel.TotalItems = dataQuery.Count();
                    // Row numbers continue from Offset, so with an Offset of 20 the first row on
                    // the page gets RowIndex 21.
                    int count = listModel.Offset;
                    foreach (var item in listData)
                    {
                        count++;
                        var data = new BcptModel()
                        {
                            RowIndex = count,
                            Id = item.operator_id,
                            Title = item.title,
                            FileUrl = staticDomain + "/" + item.url.Replace("\\", "/"),
                            Date = item.release_date.Value.ToString("dd/MM/yyyy"),
                            Source = item.source_name
                        };
                        // A stock code is set only for codes of exactly three characters or codes
                        // that contain a hyphen. For example, "abc-def" becomes "ABC,DEF". Any
                        // other code leaves StockCode unset.
                        if (item.code.Length == 3 || item.code.Contains("-"))
                        {
                            data.StockCode = item.code.Replace("-", ",").ToUpper();
                        }
                        listModel.DataList.Add(data);
                    }
                }

                return listModel;
            }
            catch (Exception ex)
            {
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
                return listModel;
            }
        }

        /// <summary>
        /// Loads the first report whose operator_id matches. When no row is found, a BaseException
        /// is thrown and then caught below, so the caller gets its message in Message together with
        /// ErrorCode "01". This model uses ErrorCode, while the list method uses ErrCode.
        /// </summary>
        public BcptModel GetBcptDetail(string operatorId)
        {
            var dataReturn = new BcptModel();

            try
            {
                string staticDomain = ConfigurationManager.AppSettings["static_domain"];

                using (var db = new DbEntities())
                {
                    var data = db.bcpt_data.Where(x => x.operator_id == operatorId).FirstOrDefault();
                    if (data == null)
                    {
                        throw new BaseException("Báo cáo không tồn tại");
                    }
                    dataReturn.Title = data.title;
                    // Backslashes in the stored path become slashes, so "a\b.pdf" becomes
                    // "{static_domain}/a/b.pdf".
                    dataReturn.FileUrl = staticDomain + "/" + data.url.Replace("\\", "/");
                    dataReturn.Date = data.release_date.Value.ToString("dd/MM/yyyy");
                    dataReturn.Source = data.source_name;
                    dataReturn.Content = data.content;
                    if (data.code.Length == 3 || data.code.Contains("-"))
                    {
                        dataReturn.StockCode = data.code.Replace("-", ",").ToUpper();
                    }
                }
            }
            catch (Exception ex)
            {
                dataReturn.ErrorCode = "01";
                dataReturn.Message = ex.Message;
            }

            return dataReturn;
        }
    }
}
