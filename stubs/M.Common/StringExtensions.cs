// Stand-in for the string extensions of the maker's M.Common.Extensions.
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace M.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Vietnamese text without its marks, words joined by '-' (for URLs).</summary>
        public static string TiengVietKDau(this string text)
        {
            var plain = new string(text.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            return Regex.Replace(plain.Trim(), @"\s+", "-");
        }
    }
}
