// A stand-in for SQL Server, not a SQL Server client: an ADO.NET provider that rewrites the
// T-SQL the probe sends into SQLite's dialect and runs it on a SQLite file (Mono.Data.Sqlite).
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Named in the environment's DbProviderFactory setting: "SqlServerStandIn.StandInFactory, SqlServerStandIn".
    /// </summary>
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }
    }

    /// <summary>
    /// A connection to a SQLite file ("Data Source=erp.db") that also answers to the schema
    /// names Erp and Ice.
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        private readonly SqliteConnection inner = new SqliteConnection();

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return inner.DataSource; }
        }

        /// <summary>
        /// SQL Server 2008 R2, so LINQ to SQL writes CONVERT(DATE, x) for a date's Date.
        /// </summary>
        public override string ServerVersion
        {
            get { return "10.50.1600"; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        public override void Open()
        {
            inner.Open();
            using (var command = inner.CreateCommand())
            {
                command.CommandText = "ATTACH DATABASE (SELECT file FROM pragma_database_list WHERE name = 'main') AS Erp; " +
                                      "ATTACH DATABASE (SELECT file FROM pragma_database_list WHERE name = 'main') AS Ice;";
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand(inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Rewrites its T-SQL for SQLite when it runs, and reports results as SQL Server types them.
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand inner;

        public StandInCommand(SqliteCommand inner)
        {
            this.inner = inner;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return inner.Connection; }
            set { inner.Connection = (SqliteConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (SqliteTransaction)value; }
        }

        /// <summary>
        /// The T-SQL that LINQ to SQL and the probe's own query use, in SQLite's words. Dates are
        /// text ("yyyy-MM-dd HH:mm:ss"), as Mono.Data.Sqlite binds a DateTime.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"^\s*SELECT TOP \((\d+)\)(.*)$", "SELECT$2 LIMIT $1", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"CONVERT\(DATE, *([^()]*)\)", "datetime(date($1))", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"with\(nolock\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"DATEADD\(month, *DATEDIFF\(month, *0, *GETDATE\(\)\) *- *(\d+), *0\)", "datetime('now','localtime','start of month','-$1 months')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"GETDATE\(\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bYEAR\(([^()]*)\)", "CAST(strftime('%Y', $1) AS integer)", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bMONTH\(([^()]*)\)", "CAST(strftime('%m', $1) AS integer)", RegexOptions.IgnoreCase);
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            inner.CommandText = ToSqlite(CommandText);
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            inner.CommandText = ToSqlite(CommandText);
            return inner.ExecuteScalar();
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        /// <summary>
        /// Reads the whole result, typing untyped integer columns (COUNT(*), CAST(... as
        /// integer)) as Int32, as SQL Server does, where SQLite gives Int64.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            inner.CommandText = ToSqlite(CommandText);
            var table = new DataTable();
            using (var reader = inner.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    var untypedInteger = reader.GetFieldType(i) == typeof(long) && reader.GetDataTypeName(i) == string.Empty;
                    table.Columns.Add(reader.GetName(i), untypedInteger ? typeof(int) : reader.GetFieldType(i));
                }
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table.CreateDataReader();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
