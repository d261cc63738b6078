/*
 * Data shapes for index charts, quotes, company lists, watch entries, a home page and a treemap.
 * The chart and list types create their collections up front as public fields, so a builder can
 * add to them at once and a serializer never meets a null list there. Plain properties stay null
 * or zero until set. TreeMapModel is the one type with logic: its children list nests it into a
 * tree, and its fill getter turns a Color keyword into a CSS hex color.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Home;
using Zentenor.Models.FormModel.News;
using System;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Stock
{
    public class ChartModel : BaseModel
    {
        public double BasePrice { get; set; }
        public double MinPrice { get; set; }
        public double MaxPrice { get; set; }
        /// <summary>
        /// Each inner list holds one row of mixed-type values, hence object. Nothing here fixes the
        /// length or order of a row or of the outer list, so whoever fills DataIndex and DataVolume
        /// must keep the layout the reader expects.
        /// </summary>
        public List<List<object>> DataIndex = new List<List<object>>();
        public List<List<object>> DataVolume = new List<List<object>>();
    }

    public class ChartListModel : BaseModel
    {
        /// <summary>
        /// Five named ChartModel fields are each created empty, so any subset can be filled and the
        /// rest still serialize as empty charts. Adding another index means adding a field, not a
        /// key.
        /// </summary>
        public ChartModel VNINDEX = new ChartModel();
        public ChartModel VN30INDEX = new ChartModel();
        public ChartModel UPCOM = new ChartModel();
        public ChartModel HNX = new ChartModel();
        public ChartModel HNX30 = new ChartModel();
    }

    public class CurrentStockIndex
    {
        public string code { get; set; }
        /// <summary>
        /// Convert.ChangeType cannot build a TimeSpan from another type, so through
        /// DbCommandHelper's mapping this column must already arrive as a TimeSpan.
        /// </summary>
        public TimeSpan time { get; set; }
        public string exchange_code { get; set; }
        public double index_price { get; set; }
        public double change { get; set; }
        public double change_percent { get; set; }
        public double total_vol { get; set; }
        public double total_val { get; set; }
        public double vol_value { get; set; }
        public double highest { get; set; }
        public double lowest { get; set; }
        public DateTime date { get; set; }
        public double basic_price { get; set; }
        public double celling { get; set; }
        public double flooring { get; set; }
        /// <summary>
        /// total_volume and total_value are members separate from total_vol and total_val above.
        /// Each is set on its own, and nothing here copies one into the other.
        /// </summary>
        public double total_volume { get; set; }
        public double total_value { get; set; }
        public double buy_foreign_quantity { get; set; }
        public double buy_foreign_value { get; set; }
        public double sell_foreign_quantity { get; set; }
        public double sell_foreign_value { get; set; }
        public double heighest52T { get; set; }
        public double lowest52T { get; set; }

    }

    public class SPDataMapModel
    {
        public string name { get; set; }
        public string code { get; set; }
        public string exchange_code { get; set; }
        public double index_price { get; set; }
        public double change { get; set; }
        public double change_percent { get; set; }
        public double total_vol { get; set; }
        public double total_val { get; set; }
        public double basicPrice { get; set; }
        public double buy_foreign_quantity { get; set; }
        public double sell_foreign_quantity { get; set; }
        public double price7Day { get; set; }
        public double change7Day { get; set; }
        public double perChange7Day { get; set; }
        public double marketCap { get; set; }
    }

    public class CompanyModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string ExCode { get; set; }
        /// <summary>
        /// blc and SearchType are bytes, so an integer column mapped into them must lie in 0 to
        /// 255, or Convert.ChangeType throws an OverflowException.
        /// </summary>
        public byte blc { get; set; }
        public byte SearchType { get; set; }
        public int displayOrder { get; set; }
    }

    public class CompanyModelGrid : CompanyModel
    {
        public int RowIndex { get; set; }
        public string ExchangeCode { get; set; }
        public string ProfessionName { get; set; }
        public long KLCPNY { get; set; }
        public double MarketCap { get; set; }
        public double EPS { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// TotalRow sits on every item, so one result set can carry each row's RowIndex and a count
        /// repeated on every row.
        /// </summary>
        public int TotalRow { get; set; }

    }
    public class Data
    {
        /// <summary>
        /// time is a plain long, so its unit and epoch are set by whatever fills it, not by this
        /// type.
        /// </summary>
        public long time { get; set; }
        public double close { get; set; }
        public double high { get; set; }
        public double low { get; set; }
        public double open { get; set; }
        public double volume { get; set; }
    }

    public class CurrentIndex
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public double Price { get; set; }
        public double Change { get; set; }
        public double PerChange { get; set; }
        public double Klgd { get; set; }
        public double Gtgd { get; set; }
        public double NNmua { get; set; }
        public double NNban { get; set; }
        public string LastUpdate { get; set; }
        public double Highest { get; set; }
        /// <summary>
        /// The color fields and LastUpdate are strings, so any formatting or color choice is made
        /// before this object is filled; nothing here derives them from the numbers.
        /// </summary>
        public string HighestColor { get; set; }
        public double Lowest { get; set; }
        public string LowestColor { get; set; }
        public double Highest52T { get; set; }
        public double Lowest52T { get; set; }
        public double MarketCap { get; set; }
    }

    public class WatchModel : BaseModel
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public double Price { get; set; }
        public double Change { get; set; }
        public double PerChange { get; set; }
        public byte Type { get; set; }
        public string Color { get; set; }
    }

    public class ListCurrentIndex : BaseListModel<CurrentIndex>
    {
        public List<CurrentIndex> ListIndex = new List<CurrentIndex>();
    }

    public class CpAnhHuongModel
    {
        public string Code { get; set; }
        public double Point { get; set; }
    }

    public class CpAnhHuongListModel
    {
        /// <summary>
        /// Labels and Data are separate lists, and nothing keeps their lengths equal, so code that
        /// pairs a label with a value by index must add to both together.
        /// </summary>
        public List<string> Labels = new List<string>();
        public List<double> Data = new List<double>();
    }

    public class HomePageModel
    {
        /// <summary>
        /// ExchangeData and IndexWorldModel are properties left null until set, while ListNganh and
        /// NewsList are fields created empty.
        /// </summary>
        public Dictionary<string, List<ExchangeRateModel>> ExchangeData { get; set; }
        public IndexWorldModel IndexWorldModel { get; set; }
        public List<SelectItemModel> ListNganh = new List<SelectItemModel>();
        public BaseListModel<NewsModel> NewsList = new BaseListModel<NewsModel>();
    }

    public class IndexWorldModel : BaseModel
    {
        public List<CurrentIndex> ChauMy = new List<CurrentIndex>();
        public List<CurrentIndex> ChauAu = new List<CurrentIndex>();
        public List<CurrentIndex> ChauA = new List<CurrentIndex>();
    }

    public class TreeMapModel
    {
        public string CompanyName { get; set; }
        public string name { get; set; }
        public double value { get; set; }
        public double Price { get; set; }
        public double Change { get; set; }
        public double Perchange { get; set; }
        public double Price7Day { get; set; }
        public double Change7Day { get; set; }
        public double Perchange7Day { get; set; }
        public double TotalVolume { get; set; }
        public double TotalValue { get; set; }
        public double NnMua { get; set; }
        public double NnBan { get; set; }

        /// <summary>
        /// Each instance creates its own list, so a leaf has an empty children list, never null.
        /// </summary>
        public List<TreeMapModel> children = new List<TreeMapModel>();
        public string Color { get; set; }
        /// <summary>
        /// fill is computed on each read through separate ifs. green, yellow, red, celling and
        /// flooring each give one hex color. Any other value gives an empty string, including null
        /// and a different case such as Green.
        /// </summary>
        public string fill {
            get {
                var cssColor = "";
                if (this.Color == "green")
                {
                    cssColor = "#33A42E";
                }

                if (this.Color == "yellow")
                {
                    cssColor = "#FFB800";
                }

                if (this.Color == "red")
                {
                    cssColor = "#D23133";
                }
                if (this.Color == "celling")
                {
                    cssColor = "#c735eb";
                }

                if (this.Color == "flooring")
                {
                    cssColor = "#6982ad";
                }
                return cssColor;
            }
        }
    }
}
