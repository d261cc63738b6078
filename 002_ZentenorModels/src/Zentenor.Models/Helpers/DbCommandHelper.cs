/*
 * Runs one SQL text with named parameters on an EF Core DbContext's own connection and returns
 * typed objects, ExpandoObject rows or an affected-row count. Every public method ends in
 * QueryAllAsync or ExecuteQueryAsync, which open the connection, build a fresh command through
 * CreateCommand, and close the connection in a finally block. The synchronous forms block on these
 * with GetAwaiter().GetResult().
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Zentenor.Models.Helpers
{
    /// <summary>
    /// Runs a raw command (most often a stored procedure call "name @p1, @p2") and maps the columns of its rows
    /// to the properties of the same name, as EF6's Database.SqlQuery did. On SQLite, which has no procedures,
    /// a call of a procedure that has a stand-in file Sql/&lt;name&gt;.sql runs that file's SELECT with the same parameters.
    /// </summary>
    public class DbCommandHelper
    {
        private string SqlCommand { get; set; }
        private Dictionary<string, object> parameters { get; set; }
        public DbCommandHelper(string sqlCommand, Dictionary<string, object> param)
        {
            this.SqlCommand = sqlCommand;
            this.parameters = param;
        }

        public List<T> QueryAll<T>(DbContext dbContext)
        {
            return QueryAllAsync<T>(dbContext).GetAwaiter().GetResult();
        }

        public Array QueryAll(DbContext dbContext)
        {
            return QueryAll<object>(dbContext).ToArray();
        }

        public T QueryOne<T>(DbContext dbContext)
        {
            return QueryAll<T>(dbContext).FirstOrDefault();
        }

        public int ExecuteQuery(DbContext dbContext)
        {
            return ExecuteQueryAsync(dbContext).GetAwaiter().GetResult();
        }

        public async Task<List<T>> QueryAllAsync<T>(DbContext dbContext)
        {
            var list = new List<T>();
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            var scalar = type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
            await dbContext.Database.OpenConnectionAsync();
            try
            {
                using (var command = CreateCommand(dbContext))
                using (var reader = await command.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        // A scalar T reads only column 0 of each row. A NULL gives default(T), so
                        // for int a NULL row adds 0, and for int? or string it adds null.
                        if (scalar)
                        {
                            list.Add((T)(ToType(reader.GetValue(0), typeof(T)) ?? default(T)));
                            continue;
                        }
                        if (type == typeof(object))
                        {
                            // no type to map to: the row's columns by name
                            IDictionary<string, object> row = new ExpandoObject();
                            for (var i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            }
                            list.Add((T)row);
                            continue;
                        }
                        var item = Activator.CreateInstance<T>();
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            // Columns match properties by name, ignoring case, so a column named
                            // code fills Code. Columns with no writable property of that name are
                            // skipped, and so are public fields such as ChartModel's DataIndex.
                            // Two properties that differ only in case make GetProperty throw an
                            // AmbiguousMatchException.
                            var property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                            if (property != null && property.CanWrite)
                            {
                                property.SetValue(item, ToType(reader.GetValue(i), property.PropertyType));
                            }
                        }
                        list.Add(item);
                    }
                }
            }
            finally
            {
                await dbContext.Database.CloseConnectionAsync();
            }
            return list;
        }

        public Task<List<T>> QueryAllAsync<T, TContext>(TContext dbContext) where TContext : DbContext
        {
            return QueryAllAsync<T>(dbContext);
        }

        public async Task<Array> QueryAllAsync(DbContext dbContext)
        {
            return (await QueryAllAsync<object>(dbContext)).ToArray();
        }

        public async Task<T> QueryOneAsync<T>(DbContext dbContext)
        {
            return (await QueryAllAsync<T>(dbContext)).FirstOrDefault();
        }

        public async Task<int> ExecuteQueryAsync(DbContext dbContext)
        {
            await dbContext.Database.OpenConnectionAsync();
            try
            {
                using (var command = CreateCommand(dbContext))
                {
                    return await command.ExecuteNonQueryAsync();
                }
            }
            finally
            {
                await dbContext.Database.CloseConnectionAsync();
            }
        }

        private DbCommand CreateCommand(DbContext dbContext)
        {
            var command = dbContext.Database.GetDbConnection().CreateCommand();
            command.CommandText = ForProvider(dbContext, this.SqlCommand);
            foreach (var key in this.parameters.Keys)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = key;
                // A null value goes out as DBNull.Value, which ADO.NET uses for SQL NULL. Keys are
                // used as given, so they must carry the prefix the command text uses, such as @.
                parameter.Value = this.parameters[key] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// The command to run on the active provider: on SQLite, the SELECT of the called procedure's stand-in file when it
        /// has one, and GetMergeCommand's MERGE as SQLite's upsert.
        /// </summary>
        public static string ForProvider(DbContext dbContext, string sqlCommand)
        {
            if (dbContext.Database.IsSqlite())
            {
                // Matches only the layout GetMergeCommand builds when its update part begins with
                // UPDATE SET and its insert part is INSERT (columns) VALUES (values). Group 1 is
                // the table without a dbo. prefix, 2 the SELECT list, 3 the SET list, 4 the column
                // list and 5 the value list. Singleline lets .*? cross the template's line breaks,
                // and any other text falls through.
                var merge = Regex.Match(sqlCommand, @"^\s*MERGE INTO (?:dbo\.)?(\S+) AS t1\s+USING\s*\(\s*SELECT (.*?)\s*\) AS t2\s+ON .*?\s+WHEN MATCHED THEN UPDATE SET (.*?)\s+WHEN NOT MATCHED THEN INSERT (\(.*?\)) VALUES \((.*?)\);\s*$", RegexOptions.Singleline);
                if (merge.Success)
                {
                    // Example: table dbo.Stock, select @c AS code, update UPDATE SET t1.price =
                    // t2.price and insert INSERT (code, price) VALUES (t2.code, t2.price). These
                    // become INSERT INTO Stock (code, price) SELECT t2.code, t2.price FROM (SELECT
                    // @c AS code) AS t2 WHERE true ON CONFLICT DO UPDATE SET price =
                    // excluded.price. The ON key is dropped, so any unique constraint the insert
                    // hits triggers the update. WHERE true keeps SQLite from parsing ON CONFLICT
                    // as a join clause.
                    return $"INSERT INTO {merge.Groups[1].Value} {merge.Groups[4].Value} SELECT {merge.Groups[5].Value} FROM (SELECT {merge.Groups[2].Value}) AS t2 WHERE true "
                        + $"ON CONFLICT DO UPDATE SET {merge.Groups[3].Value.Replace("t1.", "").Replace("t2.", "excluded.")};";
                }
                // The first word of the text names the file: GetPrices @code yields
                // Sql/GetPrices.sql under the app's base directory, read again on every call. With
                // no such file, the text runs unchanged.
                var file = Path.Combine(AppContext.BaseDirectory, "Sql", Regex.Match(sqlCommand, @"^\s*(\w+)").Groups[1].Value + ".sql");
                if (File.Exists(file))
                {
                    return File.ReadAllText(file);
                }
            }
            return sqlCommand;
        }

        private static object ToType(object value, Type type)
        {
            // NULL becomes the zero value for a non-nullable value type (0, false) and null
            // otherwise. Other values go through Convert.ChangeType to the underlying type with
            // the invariant culture, so the string 1.5 fills a double as 1.5 under any culture. A
            // value that is out of range or not convertible throws and ends the whole query.
            if (value == DBNull.Value)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only formats text: each argument is placed into the template as given, so it must
        /// already be valid SQL for its slot. updateCommand and insertCommand must carry their own
        /// UPDATE SET and INSERT keywords. The template lists update before insert, the reverse of
        /// the parameter order.
        /// </summary>
        public static string GetMergeCommand(string table, string selectedField, string key, string insertCommand, string updateCommand)
        {
            return string.Format(@"MERGE INTO {0} AS t1
                            USING 
                            (
	                            SELECT {1}
                            ) AS t2
                            ON {2}
                            WHEN MATCHED THEN {3}
                            WHEN NOT MATCHED THEN {4};", table, selectedField, key, updateCommand, insertCommand);
        }
    }
}
