using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;
using Zentenor.Models.Entities;

namespace Zentenor.MySqlTests
{
    /// <summary>
    /// A MariaDB server of the tests' own (Debian's mariadb-server): a new data folder in a temporary folder, mariadbd on the
    /// loopback port of App.config's DbEntities connection, the database built from DbEntities and the report tables' schema file;
    /// stopped and removed at the end.
    /// </summary>
    public sealed class MariaDbServer : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps overlapping runs from sharing a data folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zentenor-mariadb-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public MariaDbServer()
        {
            var connection = new MySqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["DbEntities"].ConnectionString);
            var data = Path.Combine(folder, "data");
            // The system tables must exist before mariadbd starts, so this waits for the install
            // to finish.
            Process.Start("mariadb-install-db", $"--no-defaults --datadir={data} --user=root --skip-test-db").WaitForExit();
            // --no-defaults keeps the machine's option files out; --skip-grant-tables lets the
            // connection string's user in with no accounts set up.
            server = Process.Start("mariadbd", $"--no-defaults --datadir={data} --socket={folder}/mariadb.sock --pid-file={folder}/mariadb.pid " +
                $"--log-error={folder}/mariadb.err --bind-address={connection.Server} --port={connection.Port} --user=root --skip-grant-tables " +
                // MySQL's connector reads every collation's id: MariaDB leaves those of its newer collations NULL unless told not to
                "--character-set-server=utf8mb4 --collation-server=utf8mb4_unicode_ci --old-mode=UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS");
            // A constructor that throws gives xUnit no instance to dispose, so a failed start
            // stops the server and removes the folder here.
            try
            {
                Prepare(connection);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private static void Prepare(MySqlConnectionStringBuilder connection)
        {
            // The database does not exist yet, so the probe connects without one.
            var noDatabase = new MySqlConnectionStringBuilder(connection.ConnectionString) { Database = "" }.ConnectionString;
            // Up to 121 tries 500 ms apart, about a minute; at i = 120 the filter no longer
            // matches and the last MySqlException is thrown.
            for (var i = 0; ; i++)
            {
                try
                {
                    using (var ready = new MySqlConnection(noDatabase))
                    {
                        ready.Open();
                    }
                    break;
                }
                catch (MySqlException) when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
            using (var db = new DbEntities())
            {
                // EnsureCreated makes no tables in a database that already has some, so the
                // model's tables come first and the report tables' script after.
                db.Database.EnsureCreated();
                db.Database.ExecuteSqlRaw(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Sql", "MySql", "balance_sheet.sql")));
            }
        }

        public void Dispose()
        {
            // The server is waited for before the delete, so its files are no longer in use.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }
    }
}
