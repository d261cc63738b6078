/*
 * Serves glossary terms, with their categories and links, plus related news taken from an external
 * portal. The term, term-category and term-link tables are each loaded whole into the cache behind
 * RedisHelper for ten minutes. The public methods then filter, join, shuffle and page these lists
 * in memory. Apart from the cache loaders, the by-id lookup is the one place that reads and writes
 * the database directly, to raise a view counter. Failures are reported through IsSuccess and
 * Message, or as an empty list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.TechnicalTerms;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using M.Common.Helpers;
using Zentenor.Models.Helpers;

namespace Zentenor.Services.Implements
{
    /// <summary>
    /// Holds no fields, so instances keep no data between calls; each method opens its own
    /// DbEntities context and shared data lives only in the cache.
    /// </summary>
    public class TechnicalTermsService : ITechnicalTermsService
    {
        /// <summary>
        /// Returns the cached term list as it is; these entries carry only id, title and view
        /// count, not content.
        /// </summary>
        public BaseModels<List<TechnicalTermsMdl>> GetAllTechnicalTerms()
        {
            var result = new BaseModels<List<TechnicalTermsMdl>>();
            try
            {
                result.DataObject = GetAllTerms();
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Message = e.Message;
            }

            return result;
        }

        /// <summary>
        /// SearchType 1 matches on the title's first letter and 2 matches on a substring; any other
        /// value leaves the list empty. Type filters by category, with 0 meaning every category. A
        /// blank number parameter counts as 0, and a non-numeric one makes int.Parse throw into the
        /// catch. A term survives only if it has at least one category row left after the filter,
        /// so a term with no category rows never appears.
        /// </summary>
        public BasePagingModel<TechnicalTermsMdl> GetTechnicalTermsByCondition(BasePagingModel<TechnicalTermsMdl> pagingModel)
        {
            try
            {
                // Appending string.Empty turns a null value into "", so the comparisons below
                // never see null.
                var strValue = pagingModel.SearchParams["StrValue"]?.ToString() + string.Empty;
                var type = string.IsNullOrEmpty(pagingModel.SearchParams["SearchType"]?.ToString() + string.Empty) ? 0 :
                    int.Parse(pagingModel.SearchParams["SearchType"].ToString());
                var category = string.IsNullOrEmpty(pagingModel.SearchParams["Type"]?.ToString() + string.Empty) ? 0 :
                    int.Parse(pagingModel.SearchParams["Type"].ToString());

                using (var db = new DbEntities())
                {
                    var technicalTerms = GetAllTerms();
                    var technicalTermsCategory = GetAllTermsCategory();
                    if (category != 0)
                    {
                        technicalTermsCategory =
                            technicalTermsCategory.Where(x => x.Category == category || category == 0).ToList();
                    }

                    var technicalTermsMdls = new List<TechnicalTermsMdl>();
                    switch (type)
                    {
                        case 1:
                            // Compares the whole search text with the title's first character,
                            // case-insensitively: "a" matches "API" and "agile", while "ab" can
                            // never equal one character and matches nothing. Titles reaching here
                            // are non-empty, because the cache loader throws on an empty title.
                            technicalTermsMdls = technicalTerms.Where(x =>
                                     strValue.ToLower() == x.Title.Substring(0, 1).ToLower() || string.IsNullOrEmpty(strValue))
                                .Where(x => technicalTermsCategory.Any(y => y.TermId == x.TermId)).ToList();
                            break;
                        case 2:
                            // Case-insensitive substring test: "net" matches "Internet". An empty
                            // search text keeps every term in the surviving categories.
                            technicalTermsMdls = technicalTerms.Where(x =>
                                (x.Title.ToLower().Contains(strValue.ToLower()) || string.IsNullOrEmpty(strValue)) && technicalTermsCategory.Any(y => y.TermId == x.TermId)).ToList();
                            break;
                    }

                    // Sorts by title before paging, and counts the whole filtered set. With 23
                    // matches, Offset 20 and ItemPerPage 10, DataList gets 3 items and TotalItems
                    // is 23.
                    pagingModel.DataList = technicalTermsMdls.OrderBy(x => x.Title).Skip(pagingModel.Offset)
                        .Take(pagingModel.ItemPerPage).ToList();
                    pagingModel.TotalItems = technicalTermsMdls.Count();
                }
            }
            catch (Exception e)
            {
                pagingModel.IsSuccess = false;
                pagingModel.Message = e.Message;
            }

            return pagingModel;
        }

        /// <summary>
        /// Reads the term from the database rather than the cache so the view counter can be
        /// raised, then assembles its categories and outgoing links from the cached lists.
        /// </summary>
        public async Task<BaseModels<TechnicalTermsGetByIdMdl>> GetTechnicalTermsById(int TermsId)
        {
            var result = new BaseModels<TechnicalTermsGetByIdMdl>();
            try
            {
                using (var db = new DbEntities())
                {
                    var data = await db.technical_terms.FirstOrDefaultAsync(x => x.id == TermsId);
                    if (data == null)
                    {
                        result.IsSuccess = false;
                        result.Message = "Data not found!";
                        return result;
                    }

                    // A null counter is treated as 0. The cached list's View values can lag this
                    // by up to ten minutes.
                    data.view = (data.view ?? 0) + 1;
                    // If saving the counter fails, the error is ignored and the term is still
                    // returned.
                    try
                    {
                        await db.SaveChangesAsync();
                    }
                    catch
                    {
                    }
                    var technicalTermLinked = GetAllTermsLinked();
                    var technicalTermsCategory = GetAllTermsCategory();
                    // Links are one-way: this picks terms named as LinkedId in rows whose TermId
                    // is this term. A link to an id missing from the cached list, such as a term
                    // in another state, drops out.
                    var termLinkedList = GetAllTerms().Where(x => technicalTermLinked.Where(y => y.TermId == data.id).Any(y => y.LinkedId == x.TermId)).ToList();
                    var termsCategory =
                        technicalTermsCategory.Where(x => x.TermId == data.id).ToList();

                    result.DataObject = new TechnicalTermsGetByIdMdl()
                    {
                        TermsId = data.id,
                        Title = data.title,
                        Content = data.content,
                        TermsCategory = termsCategory,
                        TermsLinked = termLinkedList
                    };
                    result.IsSuccess = true;
                    return result;
                }
            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Message = e.Message;
            }
            return result;

        }

        /// <summary>
        /// Returns up to 10 related terms: a random sample of direct links, topped up with random
        /// terms that share a category when there are fewer than 10 links.
        /// </summary>
        public BaseModels<List<TechnicalTermsMdl>> GetTechnicalTermsLikeById(int TermsId)
        {
            var result = new BaseModels<List<TechnicalTermsMdl>>();
            try
            {
                // Ordering by a fresh Guid shuffles the rows, so repeated calls can return
                // different sets.
                var  technicalTermLinked = GetAllTermsLinked().Where(x => x.TermId == TermsId).OrderBy(r => Guid.NewGuid()).Take(10).ToList();
                if (technicalTermLinked.Count() < 10)
                {
                    var allTerm = GetAllTerms();
                    var termLinkedList = allTerm.Where(x => technicalTermLinked.Any(y => x.TermId == y.LinkedId)).ToList();

                    var technicalTermsCategory = GetAllTermsCategory();
                    var category = technicalTermsCategory.Where(x => x.TermId == TermsId);
                    // Ids of other terms sharing at least one category with this term. Distinct
                    // keeps a term that shares two categories from being counted twice.
                    var termsCategoryList = technicalTermsCategory.Where(x => category.Any(y => y.Category == x.Category) && x.TermId != TermsId).Select(x => x.TermId).Distinct();
                    // Fills only the remaining slots: with 3 links, up to 7 category terms are
                    // taken.
                    var termsCategory = allTerm.Join(termsCategoryList, t => t.TermId, c => c, (t, c) => t).OrderBy(r => Guid.NewGuid()).Take(10 - technicalTermLinked.Count()).ToList();

                    // Both lists hold objects taken from the same allTerm list, so a term that is
                    // both linked and in a shared category appears once. The result can therefore
                    // hold fewer than 10 terms.
                    termLinkedList = termLinkedList.Union(termsCategory).ToList();
                    result.IsSuccess = true;
                    result.DataObject = termLinkedList;
                }
                else
                {
                    // Exactly 10 sampled links; these only need resolving to terms.
                    var allTerm = GetAllTerms();

                    var termLinkedList = allTerm.Where(x => technicalTermLinked.Any(y => x.TermId == y.LinkedId)).ToList();
                    result.IsSuccess = true;
                    result.DataObject = termLinkedList;
                }
              
            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Message = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Ranks the cached list by view count, so the top ten reflect counters up to ten minutes
        /// old.
        /// </summary>
        public BaseModels<List<TechnicalTermsMdl>> GetTechnicalTermsTop()
        {
            var result = new BaseModels<List<TechnicalTermsMdl>>();
            try
            {
                var allTerm = GetAllTerms();
                var topTerms = allTerm.OrderByDescending(x => x.View).Take(10).ToList();
                result.IsSuccess = true;
                result.DataObject = topTerms;

            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Message = e.Message;
            }
            return result;
        }

        /// <summary>
        /// On a cache miss the factory runs and its result is stored for ten minutes. Only rows
        /// with stateId 0 or 1 are kept.
        /// </summary>
        private List<TechnicalTermsMdl> GetAllTerms()
        {
            return RedisHelper.Instance.Get<List<TechnicalTermsMdl>>(GenerateKeyRedis.TechnicalTerms.GetAllTerms,  () =>
            {
                using (var db = new DbEntities())
                {
                    var terms = db.technical_terms.Where(x => x.stateId == 0 || x.stateId == 1).Select(x => new TechnicalTermsMdl
                    {
                        TermId = x.id,
                        Title = x.title,
                        View = x.view ?? 0
                    }).ToList();
                    terms.ForEach(item => {
                        // A null or empty title throws here, which fails the whole load and
                        // therefore every public method that calls GetAllTerms.
                        item.Title = FirstLetterToUpperCase(item.Title);
                    });
                    return terms;
                }
            },TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// Any exception yields an empty list. A condition search then returns nothing, and a by-id
        /// lookup shows no categories.
        /// </summary>
        private List<TechnicalTermsCategoryMdl> GetAllTermsCategory()
        {
            try
            {
                using (var db = new DbEntities())
                {
                    // The context is opened before the cache call so the factory can query it on a
                    // miss; on a cache hit it goes unused.
                    return RedisHelper.Instance.Get<List<TechnicalTermsCategoryMdl>>(GenerateKeyRedis.TechnicalTerms.GetAllTermsCategory,
                        ()=> db.technical_terms_category.Select(x => new TechnicalTermsCategoryMdl
                        {
                            TermId = x.terms_id,
                            Category = x.category
                        }).ToList(),TimeSpan.FromMinutes(10));

                  
                }
            }
            catch (Exception e)
            {
                return new List<TechnicalTermsCategoryMdl>();
            }
        }

        /// <summary>
        /// Same cached pattern for link rows; on failure an empty list means no linked terms and no
        /// category top-up source for GetTechnicalTermsLikeById beyond categories.
        /// </summary>
        private List<TechnicalTermsLinkedMdl> GetAllTermsLinked()
        {
            try
            {
                using (var db = new DbEntities())
                {
                    return RedisHelper.Instance.Get<List<TechnicalTermsLinkedMdl>>(GenerateKeyRedis.TechnicalTerms.GetAllTermsLinked,
                        ()=> db.technical_terms_linked.Select(x => new TechnicalTermsLinkedMdl
                        {
                            TermId = x.terms_id,
                            LinkedId = x.terms_linked_id
                        }).ToList(),TimeSpan.FromMinutes(10));
                }
            }
            catch (Exception e)
            {
                return new List<TechnicalTermsLinkedMdl>();
            }
        }

        /// <summary>
        /// Upper-cases only the first character with the current culture and leaves the rest
        /// unchanged: "api key" becomes "Api key".
        /// </summary>
        private string FirstLetterToUpperCase(string s)
        {
            if (string.IsNullOrEmpty(s))
                throw new ArgumentException("There is no first letter");

            char[] a = s.ToCharArray();
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }

        /// <summary>
        /// Cached per combination of keyword, limit and page for one hour. Any exception, including
        /// a failed request, returns an empty list.
        /// </summary>
        public async Task<List<CompanyGetNewsMdl>> GetNewsByKeyword(string keyword, int limit = 5, int page = 1)
        {
            try
            {
                return await RedisHelper.Instance.GetAsync<List<CompanyGetNewsMdl>>(string.Format(GenerateKeyRedis.TechnicalTerms.GetNewsByKeyword, keyword, limit, page), async () =>
                {
                    var listNews = new List<CompanyGetNewsMdl>();
                    // The host comes from the NewsPortalHost app setting, and the keyword is
                    // escaped so spaces and symbols survive in the query string.
                    var link = $"{System.Configuration.ConfigurationManager.AppSettings["NewsPortalHost"]}/api/getNewsThuatNgu/{limit}/{page}?q={Uri.EscapeDataString(keyword)}";
                    using (HttpClient client = new HttpClient())
                    {
                        client.BaseAddress = new Uri(link);
                        client.DefaultRequestHeaders.Accept.Add(
                            new MediaTypeWithQualityHeaderValue("application/json"));
                        var result = await client.GetAsync(link);
                        // Any HTTP status other than OK skips parsing, and the empty listNews is
                        // returned.
                        if (result.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var objResult =
                                (JObject)JsonConvert.DeserializeObject(await result.Content.ReadAsStringAsync(),
                                    new JsonSerializerSettings()
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                                    });
                            if (objResult == null)
                            {
                                return new List<CompanyGetNewsMdl>();
                            }

                            // The body carries its own status field, which must be 200; the
                            // articles are read from its description array.
                            if (objResult.Value<int>("status") != 200)
                            {
                                return new List<CompanyGetNewsMdl>();
                            }

                            foreach (var item in (JArray)objResult.GetValue("description"))
                            {
                                var title = item.Value<string>("title");
                                var thumbnai = item.Value<string>("thumbnail");
                                var url = item.Value<string>("url");
                                var time = item.Value<string>("time");
                                var shortContent = item.Value<string>("shortContent");
                                var cate = item.Value<string>("category");
                                var newTimeStr = "";
                                // Only times matching dd/MM/yyyy HH:mm:ss under vi-VN rules are
                                // kept, and then only as hour and minute. A time of 14:07:09
                                // becomes "14:07", the date part is dropped, and an unparseable
                                // time leaves an empty string.
                                var isParsed = DateTime.TryParseExact(time,
                                    "dd/MM/yyyy HH:mm:ss",
                                    new CultureInfo("vi-VN"),
                                    DateTimeStyles.None,
                                    out DateTime convertDate);

                                if (isParsed)
                                {
                                    newTimeStr = convertDate.ToString("HH:mm");
                                }

                                listNews.Add(new CompanyGetNewsMdl
                                {
                                    Title = title,
                                    Thumbnai = thumbnai,
                                    Url = url,
                                    Time = newTimeStr,
                                    ShortContent = shortContent,
                                    Category = cate
                                });
                            }
                        }

                        return listNews;
                    }
                }, TimeSpan.FromHours(1));
            }
            catch (Exception e)
            {
                return new List<CompanyGetNewsMdl>();
            }
        }
    }
}
