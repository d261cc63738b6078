/*
 * Shapes for time-series charts of economic figures split by category, with export and import
 * values. GdpModel is one category's value at one time part. GdpChartData holds four series side
 * by side. GdpAllChartModel gathers time labels, headers and series, and nests four more
 * GdpAllChartModel instances.
 */
using Zentenor.Models.FormModel.Common;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.ViMo
{
    public class GdpChartData
    {
        /// <summary>
        /// Value1 and Value2 take double?, so a missing point can stay null in its slot and keep
        /// later points aligned; Value3 and Value4 take plain double and have no such slot.
        /// </summary>
        public List<double?> Value1 = new List<double?>();
        public List<double?> Value2 = new List<double?>();
        public List<double> Value3 = new List<double>();
        public List<double> Value4 = new List<double>();
    }
    public class GdpModel
    {
        public int CateId { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public int CateParentId { get; set; }
        public string TimePart { get; set; }
        public string SortedTimePart { get; set; }
        public string SortedTimePartFull { get; set; }
        public double? Value { get; set; }
        public double? ExportValue { get; set; }
        public double? ImportValue { get; set; }
        public string Note { get; set; }
        public List<ItemValue> ListByCate = new List<ItemValue>();
    }
    public class ItemValue
    {
        public string Value { get; set; }
    }
    public class GdpAllChartModel : BaseListModel<GdpModel>
    {
        public List<string> Time = new List<string>();
        public GdpChartData Value = new GdpChartData();
        public List<string> Header = new List<string>();
        public List<GdpModel> ListXuatKhau = new List<GdpModel>();
        public List<GdpModel> ListNhapKhau = new List<GdpModel>();
        public string ChartType { get; set; }
        /// <summary>
        /// These members are properties left null until set, unlike the list fields above, which
        /// start empty. The nesting has no depth limit, so a serializer follows whatever chain a
        /// caller builds.
        /// </summary>
        public List<string> TimeParts { get; set; }
        public List<GdpModel> Categories { get; set; }
        public GdpAllChartModel TongXuat { get; set; }
        public GdpAllChartModel TongNhap { get; set; }
        public GdpAllChartModel TongXuatCap { get; set; }
        public GdpAllChartModel Yoy { get; set; }
    }
    public class XNKAllChartModel : GdpAllChartModel
    {
        public List<string> CategoriesString { get; set; }
    }
}
