namespace Zentenor.Models.FormModel.Event
{

    /// <summary>
    /// loai Co tuc
    /// </summary>
    public enum CoTucEnum
    {
        /// <summary>
        /// No explicit values: members are 0 to 3 in order, so reordering changes them.
        /// </summary>
        TRA_CO_TUC_BANG_TIEN_MAT,

        THUONG_CO_PHIEU,

        TRA_CO_TUC_BANG_CO_PHIEU,

        PHAT_HANH_THEM
    }

}
