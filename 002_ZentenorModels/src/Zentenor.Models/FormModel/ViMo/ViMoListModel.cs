/*
 * A list model of ViMoOverview rows that also carries a news list and exchange-rate data by key,
 * both created empty.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.News;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.ViMo
{
    public class ViMoListModel : BaseListModel<ViMoOverview>
    {
        public List<NewsModel> NewsList = new List<NewsModel>();
        public Dictionary<string, List<ExchangeRateModel>> ExchangeData = new Dictionary<string, List<ExchangeRateModel>>();
    }

    public class ViMoOverview
    {
        public int cate_id { get; set; }
        public string name { get; set; }
        public string unit { get; set; }
        public int year { get; set; }
        public double value { get; set; }
        public string timePart { get; set; }
        public int time_part { get; set; }
        /// <summary>
        /// strValue formats value with N2 in the current culture on each read: 1234.5 gives
        /// 1,234.50 under en-US but 1.234,50 under de-DE.
        /// </summary>
        public string strValue { get { return value.ToString("N2"); } }
    }
}
