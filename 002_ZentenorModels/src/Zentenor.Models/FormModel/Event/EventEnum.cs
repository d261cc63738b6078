
namespace Zentenor.Models.FormModel.Event
{
    /// <summary>
    /// Members take 0, 1, 2 in order; inserting one shifts later values.
    /// </summary>
    public enum EventEnum
    {
        /// <summary>
        /// Niêm yết mới
        /// </summary>
        NIEM_YET,

        /// <summary>
        /// Trả cổ tức
        /// </summary>
        CO_TUC,

        /// <summary>
        /// Dai hoi co dong
        /// </summary>
        DAI_HOI_CO_DONG
    }
}
