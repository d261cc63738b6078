/*
 * Collects Redis key names as constants. Keys containing {0}, {1} or {2} are composite format
 * patterns that need one argument per placeholder before use. The rest are used exactly as
 * written.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class RedisKeys
    {
        /// <summary>
        /// For example, string.Format(CHART_DATA_BY_DAY, "X") yields "CHART_DATA_BY_DAY_X".
        /// </summary>
        public const string CHART_DATA_BY_DAY = "CHART_DATA_BY_DAY_{0}";
        /// <summary>
        /// No underscore comes before {0}, so the first value is appended straight onto the prefix:
        /// arguments "A" and "B" give "CHART_DATA_BY_DATEA_B".
        /// </summary>
        public const string CHART_DATA_BY_DATE = "CHART_DATA_BY_DATE{0}_{1}";
        /// <summary>
        /// Needs three arguments; passing fewer to string.Format throws FormatException.
        /// </summary>
        public const string CHART_DATA_MAP = "CHART_DATA_MAP{0}_{1}_{2}";

        public const string HOME_DATA_TOP = "HOME_DATA_TOP_{0}_{1}";
        /// <summary>
        /// Like HOME_WORLD_CHART_DATA, this key has no separator before {0}. Keep it exactly as
        /// written, because a changed key no longer matches entries already cached under the old
        /// text.
        /// </summary>
        public const string HOME_NN_CHART_DATA = "HOME_NN_CHART_DATA{0}";
        public const string HOME_WORLD_CHART_DATA = "HOME_WORLD_CHART_DATA{0}";
        public const string NEWS = "NEWS_{0}";
        public const string HOME_TOP10CP_ANHHUONG_CHART = "HOME_TOP10CP_ANHHUONG_CHART{0}";

        public const string HOME_DONGTIEN_CHART_DATA = "HOME_DONGTIEN_CHART_DATA_{0}";
        
        // header
        public const string HOME_HEADER_INDEX = "HOME_HEADER_INDEX";

        public const string COMMON_COMPANY = "COMMON_COMPANY";
        public const string COMMON_EXCHANGE_RATE = "COMMON_EXCHANGE_RATE";
        public const string COMMON_EXCHANGE_RATE_HEADER = "COMMON_EXCHANGE_RATE_HEADER";
        //header
        public const string HOME_EXCHANGE_INDEX = "HOME_EXCHANGE_INDEX";
        // list dữ liệ dùng cho home filter
        public const string DATA_FOR_FILTER = "DATA_FOR_FILTER_{0}";
        public const string HOME_THONG_KE_SLCP = "HOME_THONG_KE_SLCP_{0}";
        // Redis top của home ngân hàng investor
        public const string HOME_TOP5 = "HOME_TOP5";
        /// <summary>
        /// List searchbox
        /// </summary>
        public const string ALL_SEARCHBOX = "ALL_SEARCHBOX";
        /// <summary>
        /// List searchterm
        /// </summary>
        public const string ALL_SEARCHTERM = "ALL_SEARCHTERM";
        /// <summary>
        /// box by code khi vào trang Investor-Data
        /// </summary>
        public const string BOX_BY_CODE = "BOX_BY_CODE_{0}";

    }
}
