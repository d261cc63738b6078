
namespace Zentenor.Models.FormModel.Stock
{
    /// <summary>
    /// Nhom co phieu (thuong, blue chip)
    /// </summary>
    public enum BlueChipEnum
    {
        /// <summary>
        /// NORMAL = 0
        /// </summary>
        NORMAL,

        /// <summary>
        /// VN30 = 1
        /// </summary>
        VN30,

        /// <summary>
        /// HNX30 = 2
        /// </summary>
        HNX30
    }
}
