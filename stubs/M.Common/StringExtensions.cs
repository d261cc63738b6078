// Stand-in for the string extensions of the maker's M.Common.Extensions.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using M.Common.Helpers;

namespace M.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Vietnamese text without its marks, words joined by '-' (for URLs).</summary>
        /// <summary>The date a text writes (dd/MM/yyyy, dd-MM-yyyy or yyyy-MM-dd, maybe with a time); DateTime.MinValue when it writes none.</summary>
        public static DateTime ToDateTime(this string text)
        {
            return DateTimeHelper.GetDateTimeCommonByMask(text, out var date) ? date.Value : DateTime.MinValue;
        }

        public static string TiengVietKDau(this string text)
        {
            var plain = new string(text.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            return Regex.Replace(plain.Trim(), @"\s+", "-");
        }
    }
}
