using System;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Zentenor.Models.Helpers
{
    public static class DbSetExtensions
    {
        /// <summary>
        /// EF6's DbSet.SqlQuery: the set's rows that a raw command returns (on SQLite, the SELECT of a procedure's stand-in file),
        /// its parameters made anew for the active provider.
        /// </summary>
        public static IQueryable<T> SqlQuery<T>(this DbSet<T> set, string sql, params object[] parameters) where T : class
        {
            var dbContext = set.GetService<ICurrentDbContext>().Context;
            // The command only creates parameters of the connection's provider type. It is
            // disposed when the method returns, before the returned query runs.
            using var command = dbContext.Database.GetDbConnection().CreateCommand();
            // Cast throws InvalidCastException if any argument is not a DbParameter. No parameters
            // give an empty array.
            var providerParameters = parameters.Cast<DbParameter>().Select(x =>
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = x.ParameterName;
                // ADO.NET does not send a parameter whose Value is null, so null goes as
                // DBNull.Value.
                parameter.Value = x.Value ?? DBNull.Value;
                return parameter;
            }).ToArray();
            return set.FromSqlRaw(DbCommandHelper.ForProvider(dbContext, sql), providerParameters);
        }
    }
}
