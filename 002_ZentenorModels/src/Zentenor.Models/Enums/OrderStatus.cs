/*
 * Names only the matched states of order_list.status; any other status value has no member here.
 */
namespace Zentenor.Models.Enums
{
    /// <summary>
    /// order_list.status
    /// </summary>
    public enum OrderStatus
    {
        Matched = 1,
        MatchedPartial = 2
    }
}
