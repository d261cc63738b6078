namespace Zentenor.Models.Constant
{
    /// <summary>
    /// is_active of the tables
    /// </summary>
    public enum ActiveStatus
    {
        /// <summary>
        /// A row is active when is_active holds 1. No other value is named.
        /// </summary>
        Actived = 1
    }

    /// <summary>
    /// business_company.bctc_type: whether the company's financial reports are synchronized
    /// </summary>
    public enum BCTCTypeConstant
    {
        /// <summary>
        /// Also the default of bctc_type on a new business_company.
        /// </summary>
        ChuaDongBo = 0
    }
}
