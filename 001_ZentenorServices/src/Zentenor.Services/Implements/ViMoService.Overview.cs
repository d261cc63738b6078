using Newtonsoft.Json;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.News;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        public async Task<ViMoListModel> GetTongQuanViMoAsync()
        {
#if VIMO_OVERVIEW_NEWS_ONLY // only the news feed: the job answers through GetViMoOverview (the figures and the news)
            ViMoListModel dataReturn = new ViMoListModel();
            var data = await GetNewsVimo();

            dataReturn.NewsList = data.DataList;
            return dataReturn;
#else
            return await GetViMoOverview();
#endif
        }


        private async Task<BaseListModel<NewsModel>> GetNewsVimo()
        {
            var dataReturn = new BaseListModel<NewsModel>();

            var apiUrl = System.Configuration.ConfigurationManager.AppSettings["NewsHost"] + "/rss/vi-mo?" + DateTime.Now.ToString("yyyymmddhhmms");

            var client = new HttpClient();
            client.BaseAddress = new Uri(apiUrl);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));


            HttpResponseMessage response = await client.GetAsync(apiUrl);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {

                var apiResponse = await response.Content.ReadAsStreamAsync();

                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(rss));
                rss rssFeed = (rss)serializer.Deserialize(apiResponse);
                List<NewsModel> listNews = new List<NewsModel>();
                int numNews = 1;
                foreach (rssChannelItem item in rssFeed.channel.item)
                {
                    if (numNews > 8)
                        break;
                    var title = item.title;
                    var patternThumb = "(?<=\\<img src=\")(.*?)(?=\")";
                    var thumb = Regex.Match(item.description, patternThumb).Value;
                    var url = item.link;
                    var pubtime = item.pubDate;
                    var publicTime = "";
                    try
                    {
                        if (DateTime.TryParse(pubtime, out DateTime dPubDate))
                        {
                            publicTime = dPubDate.ToString("HH:mm");
                        }
                    }
                    catch
                    {
                    }

                    var itemNews = new NewsModel
                    {
                        Title = title,
                        Thumbnai = thumb,
                        Url = url,
                        Time = publicTime
                    };
                    listNews.Add(itemNews);
                    numNews++;
                }

                dataReturn.DataList = listNews;
            }


            return dataReturn;
        }
    }
}
