namespace Zentenor.Models.Constants
{
    /// <summary>
    /// profession.type (the industry tree is type 2, as the other services read it)
    /// </summary>
    public enum ProfessionType
    {
        NganhHang = 2
    }

    /// <summary>
    /// Stock is 0, so an unset value means Stock.
    /// </summary>
    public enum SearchBoxType
    {
        Stock = 0,
        Persion = 1
    }
}
