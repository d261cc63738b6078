// Stand-in for the number extensions of the maker's M.Common.Extensions: NumberHelper's formats as extensions.
using M.Common.Helpers;

namespace M.Common.Extensions
{
    public static class NumberExtensions
    {
        public static double? GetStockPrice(this double? price)
        {
            return NumberHelper.GetStockPrice(price);
        }

        public static double? GetStockValue(this double? value)
        {
            return NumberHelper.GetStockValue(value);
        }

        public static double? GetStockValue(this double value)
        {
            return NumberHelper.GetStockValue(value);
        }
    }
}
