using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;

namespace Zentenor.Models.Helpers
{
    public class DbCommandHelper
    {
        private string SqlCommand { get; set; }
        private object[] parameters { get; set; }
        public DbCommandHelper(string sqlCommand, Dictionary<string, object> param)
        {
            this.SqlCommand = sqlCommand;
            this.parameters = new object[param.Keys.Count];
            int count = 0;
            foreach (var key in param.Keys)
            {
                this.parameters[count] = new SqlParameter(key, param[key]);
                count++;
            }
        }

        public List<T> QueryAll<T>(DbContext dbContext)
        {
            return dbContext.Database.SqlQuery<T>(this.SqlCommand, this.parameters).ToList();
        }

        public Array QueryAll(DbContext dbContext)
        {
            return dbContext.Database.SqlQuery<object>(this.SqlCommand, this.parameters).ToArray();
        }

        public T QueryOne<T>(DbContext dbContext)
        {
            return dbContext.Database.SqlQuery<T>(this.SqlCommand, this.parameters).FirstOrDefault();
        }

        public int ExecuteQuery(DbContext dbContext)
        {
            return dbContext.Database.ExecuteSqlCommand(this.SqlCommand, this.parameters);
        }

        public async Task<List<T>> QueryAllAsync<T>(DbContext dbContext)
        {
            return await dbContext.Database.SqlQuery<T>(this.SqlCommand, this.parameters).ToListAsync();
        }

        public async Task<Array> QueryAllAsync(DbContext dbContext)
        {
            return await dbContext.Database.SqlQuery<object>(this.SqlCommand, this.parameters).ToArrayAsync();
        }

        public async Task<T> QueryOneAsync<T>(DbContext dbContext)
        {
            return await dbContext.Database.SqlQuery<T>(this.SqlCommand, this.parameters).FirstOrDefaultAsync();
        }

        public async Task<int> ExecuteQueryAsync(DbContext dbContext)
        {
            return await dbContext.Database.ExecuteSqlCommandAsync(this.SqlCommand, this.parameters);
        }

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
