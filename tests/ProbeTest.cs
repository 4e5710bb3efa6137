/*
 * Gives each test instance its own SQLite file, built from tables.sql, and points Settings.Current
 * at it through StandInFactory, so the program's code runs unchanged against it. Rows are written
 * through plain Mono.Data.Sqlite connections that bypass the provider. RunProbe reads through the
 * provider, as Main does.
 */
using System;
using System.IO;
using System.Linq;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Probe;
using Brironix.ERPAnalyser.Schema;
using Mono.Data.Sqlite;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brironix.ERPAnalyser.Tests
{
    /// <summary>
    /// Each test gets a fresh SQLite database made from stubs/tables.sql, and settings that point
    /// the program at it through the SQL Server stand-in.
    /// </summary>
    public abstract class ProbeTest
    {
        /// <summary>
        /// Read once, so every date a test inserts and every date it expects fall on the same day.
        /// </summary>
        protected static readonly DateTime Today = DateTime.Today;
        private readonly string connectionString;

        protected ProbeTest()
        {
            // GetTempFileName creates an empty file, which SQLite opens as a new database.
            connectionString = "Data Source=" + Path.GetTempFileName();
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tables.sql")));
            // Settings.Current is static and replaced by every test's constructor, which is why
            // test parallelization is turned off for the assembly.
            Settings.Current = new Settings
            {
                CurrentEnvironment = new ERPEnvironment
                {
                    DBType = AppServerDBType.SQLServer,
                    IsE10 = true,
                    SQLDefaultConnectionString = connectionString,
                    DbProviderFactory = typeof(StandInFactory).AssemblyQualifiedName
                }
            };
        }

        protected void Insert(string table, params object[] values)
        {
            // Values bind by position, so they must follow the table's column order; for example,
            // Insert("Part", "C1", false) runs INSERT INTO Part VALUES (@p0, @p1).
            Execute(string.Format("INSERT INTO {0} VALUES ({1})", table, string.Join(", ", values.Select((v, i) => "@p" + i))), values);
        }

        protected void InsertCompany(string companyId)
        {
            Insert("Company", companyId, "MAIN", companyId + " Ltd", "1 High Street", "", "", "Leeds", "", "LS1", "UK");
        }

        protected static DateTime MonthStart(int monthsBack)
        {
            // Counts back whole months from the first of the current month: 0 gives this month's
            // first day, 1 last month's and -1 next month's.
            return new DateTime(Today.Year, Today.Month, 1).AddMonths(-monthsBack);
        }

        protected Schema.Company RunProbe(string companyId)
        {
            var reportAnalysis = new ReportAnalysis();
            new CompanyProbe().Run(reportAnalysis);
            // Single throws unless exactly one company in the report has this id.
            return reportAnalysis.Companies.Single(c => c.CompanyID == companyId);
        }

        private void Execute(string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
                command.ExecuteNonQuery();
            }
        }
    }
}
