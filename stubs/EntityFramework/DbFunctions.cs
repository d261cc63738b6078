// Stand-in for EF6's System.Data.Entity.DbFunctions (EntityFramework 6, which this build does not use):
// only the members the services call. DbEntities maps them to SQL for the active provider (HasDbFunction);
// outside a query they compute the same value in memory.
namespace System.Data.Entity
{
    public static class DbFunctions
    {
        public static DateTime? TruncateTime(DateTime? dateValue)
        {
            return dateValue?.Date;
        }

        public static DateTime? CreateDateTime(int? year, int? month, int? day, int? hour, int? minute, double? second)
        {
            return new DateTime(year.Value, month.Value, day.Value, hour.Value, minute.Value, 0).AddSeconds(second.Value);
        }
    }
}
