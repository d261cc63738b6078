/*
 * Pairs a year with a quarter, both plain ints with no checks.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class LastYearQuarter
    {
        public int Year { get; set; }
        public int Quarter { get; set; }
    }
}
