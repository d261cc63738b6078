namespace Zentenor.Models.FormModel.ViMo
{
    // The series of the customs (XNK) API that GetXuatNhapKhauData (type 4) keeps, by period kind: their names are the
    // series' time parts. None is known here.
    public enum CheckYearXNKApiEnum
    {
    }

    public enum CheckQuarterXNKApiEnum
    {
    }

    public enum CheckMonthXNKApiEnum
    {
    }

    public enum CheckMonthYoyXNKApiEnum
    {
    }
}
