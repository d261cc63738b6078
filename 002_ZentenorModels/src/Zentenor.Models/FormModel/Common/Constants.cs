namespace Zentenor.Models.FormModel.Common
{
    public class Constants
    {
        /// <summary>seconds a stock figure stays in the cache</summary>
        public const int TimeToCacheStock = 30;

        public const string FormatDateView = "dd/MM/yyyy";
    }
}
