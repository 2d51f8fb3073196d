// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// OracleConnection, OracleTransaction.
// Connection string, as the code builds it:
//   "Data Source=host:port/database; User ID=user; Password=pw[; more key=value pieces]"
// Data Source may be host:port/database, host/database (port 5432), //host:port/database, or host[:port]
// (database = the user name). Pooling, Min Pool Size, Max Pool Size and Connection Timeout are passed
// on; every other key (Oracle's pool tuning, Persist Security Info, ...) is ignored.
// orafce's varchar2 / nvarchar2 columns are read as strings.
// Each session's search_path gets the schema "oracle" (orafce) appended if the database does not
// already have it there.
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Npgsql;
using Npgsql.TypeHandlers;
using Npgsql.TypeMapping;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        // npgsql connection string -> does a new session still need "oracle" appended to its search_path?
        static readonly ConcurrentDictionary<string, bool> s_needsOracleSchema = new ConcurrentDictionary<string, bool>();

        string _connectionString = "";
        string _npgsqlConnectionString;
        string _dataSource = "";
        NpgsqlConnection _inner;

        static OracleConnection()
        {
            // orafce's varchar2 / nvarchar2 columns (same wire format as text) are read as strings
            foreach (string type in new[] { "varchar2", "nvarchar2" })
                NpgsqlConnection.GlobalTypeMapper.AddMapping(new NpgsqlTypeMappingBuilder
                {
                    PgTypeName = type,
                    TypeHandlerFactory = new TextHandlerFactory()
                }.Build());
        }

        public OracleConnection() { }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                if (_inner != null && _inner.State != ConnectionState.Closed)
                    throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                _connectionString = value ?? "";
                _npgsqlConnectionString = null;
                _inner?.Dispose();
                _inner = null;
            }
        }

        public override string Database => _inner?.Database ?? "";
        public override string DataSource => _dataSource;
        public override string ServerVersion => State == ConnectionState.Open ? _inner.ServerVersion : "";

        public override ConnectionState State
        {
            get
            {
                if (_inner == null) return ConnectionState.Closed;
                ConnectionState s = _inner.State;
                if ((s & ConnectionState.Broken) != 0) return ConnectionState.Broken;
                if ((s & ConnectionState.Open) != 0) return ConnectionState.Open;
                return ConnectionState.Closed;
            }
        }

        internal NpgsqlConnection Inner => _inner;

        public override void Open()
        {
            if (string.IsNullOrWhiteSpace(_connectionString))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            if (_npgsqlConnectionString == null) _npgsqlConnectionString = ToNpgsql(_connectionString, out _dataSource);
            if (_inner == null) _inner = new NpgsqlConnection(_npgsqlConnectionString);
            if (_inner.State == ConnectionState.Open)
                throw new InvalidOperationException("Connection is already open");
            try
            {
                if (_inner.State != ConnectionState.Closed) _inner.Close();
                _inner.Open();
                AddOracleSchema();
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        /// <summary>
        /// ODP.NET does nothing like this. The check runs once per translated connection string per
        /// process, and later sessions reuse the cached answer without querying search_path again.
        /// </summary>
        void AddOracleSchema()
        {
            if (!s_needsOracleSchema.TryGetValue(_npgsqlConnectionString, out bool needed))
            {
                using (var cmd = new NpgsqlCommand("select current_setting('search_path')", _inner))
                {
                    string path = Convert.ToString(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
                    needed = !Regex.IsMatch(path, @"(^|,)\s*""?oracle""?\s*(,|$)", RegexOptions.IgnoreCase);
                }
                s_needsOracleSchema[_npgsqlConnectionString] = needed;
            }
            if (needed)
            {
                using (var cmd = new NpgsqlCommand(
                    "select set_config('search_path', current_setting('search_path') || ', oracle', false)", _inner))
                    cmd.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            _inner?.Close();
        }

        public new OracleCommand CreateCommand() => new OracleCommand { Connection = this };

        protected override DbCommand CreateDbCommand() => CreateCommand();

        public new OracleTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);

        public new OracleTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation");
            try
            {
                return new OracleTransaction(this, _inner.BeginTransaction(isolationLevel));
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => BeginTransaction(isolationLevel);

        public override void ChangeDatabase(string databaseName) =>
            throw new NotSupportedException("ChangeDatabase is not supported by Oracle");

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner?.Dispose();
                _inner = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>Translates the Oracle connection string (see the top of this file) to Npgsql's.</summary>
        internal static string ToNpgsql(string oracle, out string dataSource)
        {
            var b = new NpgsqlConnectionStringBuilder();
            dataSource = "";
            foreach (string piece in SplitPieces(oracle ?? ""))
            {
                int eq = piece.IndexOf('=');
                if (eq <= 0) continue;
                string key = Regex.Replace(piece.Substring(0, eq), @"\s+", " ").Trim().ToUpperInvariant();
                string value = piece.Substring(eq + 1).Trim();
                if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    value = value.Substring(1, value.Length - 2);
                switch (key)
                {
                    case "DATA SOURCE":
                        dataSource = value;
                        SetDataSource(b, value);
                        break;
                    case "USER ID":
                    case "USER":
                    case "UID":
                        b.Username = value;
                        break;
                    case "PASSWORD":
                    case "PWD":
                        b.Password = value;
                        break;
                    case "POOLING":
                        b.Pooling = !value.Equals("false", StringComparison.OrdinalIgnoreCase) && value != "0";
                        break;
                    case "MIN POOL SIZE":
                        if (int.TryParse(value, out int min)) b.MinPoolSize = min;
                        break;
                    case "MAX POOL SIZE":
                        if (int.TryParse(value, out int max) && max > 0) b.MaxPoolSize = max;
                        break;
                    case "CONNECTION TIMEOUT":
                        if (int.TryParse(value, out int timeout) && timeout > 0) b.Timeout = Math.Min(timeout, 1024);
                        break;
                }
            }
            if (b.MinPoolSize > b.MaxPoolSize) b.MinPoolSize = b.MaxPoolSize;
            return b.ConnectionString;
        }

        /// <summary>Splits at ';' outside single or double quotes.</summary>
        static System.Collections.Generic.IEnumerable<string> SplitPieces(string s)
        {
            var sb = new System.Text.StringBuilder();
            char quote = '\0';
            foreach (char c in s)
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '"' || c == '\'') quote = c;
                else if (c == ';') { yield return sb.ToString(); sb.Clear(); continue; }
                sb.Append(c);
            }
            yield return sb.ToString();
        }

        static void SetDataSource(NpgsqlConnectionStringBuilder b, string value)
        {
            string s = value.Trim();
            if (s.StartsWith("//", StringComparison.Ordinal)) s = s.Substring(2);
            string hostPort = s, database = null;
            int slash = s.IndexOf('/');
            if (slash >= 0)
            {
                hostPort = s.Substring(0, slash);
                database = s.Substring(slash + 1);
                int more = database.IndexOfAny(new[] { '/', ':' });
                if (more >= 0) database = database.Substring(0, more);
            }
            int colon = hostPort.LastIndexOf(':');
            if (colon >= 0 && int.TryParse(hostPort.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int port))
            {
                b.Port = port;
                hostPort = hostPort.Substring(0, colon);
            }
            else
            {
                // A Data Source without a port gets 5432, PostgreSQL's port. Oracle's EZConnect
                // naming defaults to the listener port 1521 instead. The text after the slash is
                // used here as a PostgreSQL database name, whereas Oracle reads it as a service
                // name.
                b.Port = 5432;
            }
            if (hostPort.Length > 0) b.Host = hostPort;
            if (!string.IsNullOrEmpty(database)) b.Database = database;
        }
    }

    public sealed class OracleTransaction : DbTransaction
    {
        readonly OracleConnection _connection;
        readonly NpgsqlTransaction _inner;
        bool _done;

        internal OracleTransaction(OracleConnection connection, NpgsqlTransaction inner)
        {
            _connection = connection;
            _inner = inner;
        }

        public new OracleConnection Connection => _done ? null : _connection;
        protected override DbConnection DbConnection => Connection;
        public override IsolationLevel IsolationLevel => _inner.IsolationLevel;

        public override void Commit()
        {
            Finish();
            try { _inner.Commit(); }
            catch (NpgsqlException e) { throw OracleException.From(e); }
        }

        public override void Rollback()
        {
            Finish();
            try { _inner.Rollback(); }
            catch (NpgsqlException e) { throw OracleException.From(e); }
        }

        void Finish()
        {
            if (_done) throw new InvalidOperationException("Transaction has already been committed or rolled back");
            _done = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _done = true;
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
