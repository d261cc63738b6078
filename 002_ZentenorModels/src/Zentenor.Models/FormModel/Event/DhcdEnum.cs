
namespace Zentenor.Models.FormModel.Event
{

    /// <summary>
    /// loai hop Dai hoi co dong
    /// </summary>
    public enum DhcdEnum
    {
        /// <summary>
        /// Implicit values 0, 1, 2 follow member order; do not reorder.
        /// </summary>
        THUONG_NIEN,

        BAT_THUONG,

        LAY_YK_CD
    }
}
