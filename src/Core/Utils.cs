/*
 * Runs queries against the current environment's database. RunProbeScript finds a script class by
 * its attribute name and runs it over a LINQ to SQL DataContext. ExecuteSQLQueryIntoTable returns
 * a raw query's rows as a DataTable. Both open their connection through OpenConnection, which
 * reads Settings.Current, so Settings.Load or an assignment to Settings.Current must come first.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using Brironix.ERPAnalyser.Probe.Scripts;

namespace Brironix.ERPAnalyser.Core
{
    public static class Utils
    {
        /// <summary>
        /// Runs the script marked [ProbeScript(name)] whose result is T against the current
        /// environment's database.
        /// </summary>
        public static T RunProbeScript<T>(string name)
        {
            // Single throws unless exactly one type derives directly from ProbeScript<T> and
            // carries this name; a subclass of such a script does not match.
            var scriptType = typeof(ProbeScript<T>).Assembly.GetTypes()
                .Single(t => t.BaseType == typeof(ProbeScript<T>) && t.GetCustomAttributes(typeof(ProbeScriptAttribute), false).Cast<ProbeScriptAttribute>().Any(a => a.Name == name));
            var script = (ProbeScript<T>)Activator.CreateInstance(scriptType);
            using (var connection = OpenConnection(Settings.Current.CurrentEnvironment.SQLDefaultConnectionString))
            using (script.Db = new DataContext(connection))
            {
                // Db and the connection are disposed as soon as Run returns, so Run must have read
                // all its rows by then.
                return script.Run();
            }
        }

        public static DataTable ExecuteSQLQueryIntoTable(string connectionString, string sql)
        {
            using (var connection = OpenConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    // Every row is loaded before the connection closes, so the returned table
                    // outlives it.
                    table.Load(reader);
                }
                return table;
            }
        }

        private static DbConnection OpenConnection(string connectionString)
        {
            var factoryName = Settings.Current.CurrentEnvironment.DbProviderFactory;
            // Type.GetType with true throws when the name cannot be resolved, and the type must
            // expose Instance as a public static field, not a property.
            var factory = string.IsNullOrEmpty(factoryName)
                ? SqlClientFactory.Instance
                : (DbProviderFactory)Type.GetType(factoryName, true).GetField("Instance").GetValue(null);
            var connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }
    }
}
