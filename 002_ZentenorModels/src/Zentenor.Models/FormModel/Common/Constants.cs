namespace Zentenor.Models.FormModel.Common
{
    public class Constants
    {
        /// <summary>seconds a stock figure stays in the cache</summary>
        public const int TimeToCacheStock = 30;

        public const string FormatDateView = "dd/MM/yyyy";

        /// <summary>
        /// vimo_cate ids (type 5) of the GDP tabs' series
        /// </summary>
        public class Cate
        {
            public const int GdpTab_GdpTang = 391;
            public const int GdpTab_DichVu = 392;
            public const int GdpTab_TongVon = 393;
            public const int GdpTab_XuatKhau = 394;
            public const int GdpTab_Nghin_Value1 = 395;
            public const int GdpTab_Nghin_Value2 = 396;
            public const int GdpTab_Nghin_Value3 = 397;
            public const int GdpTab_Nghin_Value4 = 398;
        }
    }
}
