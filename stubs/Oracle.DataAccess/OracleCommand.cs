// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// OracleCommand.
// CommandType.Text: the SQL goes through OracleSqlRewriter (sysdate, seq.NEXTVAL, (+), rownum), then each
//   :name / :1 placeholder becomes an Npgsql parameter. BindByName = false (the default) binds the
//   parameters by position, in the order they were added, to the placeholders in order of appearance
//   (ORA-01008 when there are fewer parameters, ORA-01036 when there are more); BindByName = true binds by
//   name (a leading ':' on ParameterName is ignored; case-insensitive).
// ArrayBindCount = n > 0: the statement runs n times, once per element of the array values (a non-array
//   value is used every time), inside whatever transaction is open; ExecuteNonQuery returns the total rows.
// CommandType.StoredProcedure -- the convention for PostgreSQL:
//   CommandText "pkg_name.proc_name" calls the PostgreSQL FUNCTION proc_name in schema pkg_name as
//       select * from pkg_name.proc_name(<inputs>)
//   <inputs> are the Input and InputOutput parameters in the order they were added (by position; with
//   BindByName = true in named notation, name => value). The Output, InputOutput and ReturnValue
//   parameters, in the order they were added, get the columns of the first row returned, in order: write
//   the function with OUT / INOUT parameters (or "returns <type>" for a single ReturnValue). Inputs go
//   as untyped literals, so the function's declared parameter types decide.
// An error from PostgreSQL comes back as OracleException. Note: unlike Oracle, an error inside a
// transaction aborts the whole PostgreSQL transaction; the caller has to roll it back.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        readonly OracleParameterCollection _parameters = new OracleParameterCollection();
        string _commandText = "";

        public OracleCommand() { }

        public OracleCommand(string cmdText)
        {
            CommandText = cmdText;
        }

        public OracleCommand(string cmdText, OracleConnection conn)
        {
            CommandText = cmdText;
            Connection = conn;
        }

        public override string CommandText
        {
            get => _commandText;
            set => _commandText = value ?? "";
        }

        /// <summary>Seconds; 0 (the ODP.NET default) waits without limit.</summary>
        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public bool BindByName { get; set; }

        public int ArrayBindCount { get; set; }

        public new OracleConnection Connection { get; set; }

        public new OracleTransaction Transaction { get; set; }

        public new OracleParameterCollection Parameters => _parameters;

        protected override DbConnection DbConnection
        {
            get => Connection;
            set => Connection = (OracleConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        protected override DbTransaction DbTransaction
        {
            get => Transaction;
            set => Transaction = (OracleTransaction)value;
        }

        public override bool DesignTimeVisible { get; set; } = true;
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

        public override void Cancel() { }
        public override void Prepare() { }

        public new OracleParameter CreateParameter() => new OracleParameter();
        protected override DbParameter CreateDbParameter() => CreateParameter();

        public override int ExecuteNonQuery()
        {
            NpgsqlConnection conn = OpenInner();
            try
            {
                if (CommandType == CommandType.StoredProcedure) return ExecuteProcedure(conn);
                BoundSql bound = Bind();
                if (ArrayBindCount > 0)
                {
                    int total = 0;
                    for (int i = 0; i < ArrayBindCount; i++)
                        using (NpgsqlCommand cmd = bound.Create(conn, i, CommandTimeout, false))
                            total += Math.Max(0, cmd.ExecuteNonQuery());
                    return total;
                }
                using (NpgsqlCommand cmd = bound.Create(conn, -1, CommandTimeout, false))
                    return cmd.ExecuteNonQuery();
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        /// <summary>First column of the first row (numbers as decimal); null when there is no row.</summary>
        public override object ExecuteScalar()
        {
            NpgsqlConnection conn = OpenInner();
            try
            {
                if (CommandType == CommandType.StoredProcedure)
                {
                    ExecuteProcedure(conn);
                    return null;
                }
                using (NpgsqlCommand cmd = Bind().Create(conn, -1, CommandTimeout, false))
                {
                    object v = cmd.ExecuteScalar();
                    return v == null ? null : OracleDataAdapter.ConvertValue(v);
                }
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        /// <summary>Npgsql's own reader over the rewritten statement (values as Npgsql gives them).</summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            NpgsqlConnection conn = OpenInner();
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("ExecuteReader is supported for CommandType.Text only");
            try
            {
                return Bind().Create(conn, -1, CommandTimeout, false).ExecuteReader(behavior);
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        /// <summary>Runs the (Text) command and hands its reader to fill; used by OracleDataAdapter.</summary>
        internal int ExecuteForFill(Func<NpgsqlDataReader, int> fill)
        {
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("OracleDataAdapter.Fill supports CommandType.Text only");
            NpgsqlConnection conn = OpenInner();
            try
            {
                using (NpgsqlCommand cmd = Bind().Create(conn, -1, CommandTimeout, false))
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    return fill(reader);
            }
            catch (NpgsqlException e)
            {
                throw OracleException.From(e);
            }
        }

        NpgsqlConnection OpenInner()
        {
            if (Connection == null)
                throw new InvalidOperationException("Connection property has not been initialized");
            if (Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open for this operation");
            return Connection.Inner;
        }

        sealed class BoundSql
        {
            public string Sql;
            public readonly List<OracleParameter> Parameters = new List<OracleParameter>();

            public NpgsqlCommand Create(NpgsqlConnection conn, int arrayIndex, int timeout, bool untyped)
            {
                var cmd = new NpgsqlCommand(Sql, conn) { CommandTimeout = timeout };
                for (int k = 0; k < Parameters.Count; k++)
                    cmd.Parameters.Add(Parameters[k].ToNpgsql("p" + (k + 1), arrayIndex, untyped));
                return cmd;
            }
        }

        BoundSql Bind()
        {
            string sql = OracleSqlRewriter.Rewrite(CommandText);
            var bound = new BoundSql();
            if (BindByName)
            {
                var slots = new Dictionary<string, int>();
                bound.Sql = OracleSqlRewriter.ReplaceBinds(sql, (name, occurrence) =>
                {
                    string key = name.ToUpperInvariant();
                    if (!slots.TryGetValue(key, out int slot))
                    {
                        int index = _parameters.IndexOf(name);
                        if (index < 0) throw new OracleException(1008, "not all variables bound");
                        slot = bound.Parameters.Count;
                        bound.Parameters.Add(_parameters[index]);
                        slots[key] = slot;
                    }
                    return "@p" + (slot + 1);
                });
            }
            else
            {
                bound.Sql = OracleSqlRewriter.ReplaceBinds(sql, (name, occurrence) =>
                {
                    if (occurrence >= _parameters.Count) throw new OracleException(1008, "not all variables bound");
                    bound.Parameters.Add(_parameters[occurrence]);
                    return "@p" + (occurrence + 1);
                });
                if (_parameters.Count > bound.Parameters.Count)
                    throw new OracleException(1036, "illegal variable name/number");
            }
            return bound;
        }

        int ExecuteProcedure(NpgsqlConnection conn)
        {
            List<OracleParameter> inputs = _parameters.Cast<OracleParameter>().Where(p => p.IsInput).ToList();
            List<OracleParameter> outputs = _parameters.Cast<OracleParameter>().Where(p => p.IsOutput).ToList();
            var bound = new BoundSql();
            bound.Parameters.AddRange(inputs);
            bound.Sql = "select * from " + CommandText.Trim() + "("
                + string.Join(", ", inputs.Select((p, k) =>
                    (BindByName && p.BindKey.Length > 0 ? p.BindKey.ToLowerInvariant() + " => " : "") + "@p" + (k + 1)))
                + ")";
            int runs = ArrayBindCount > 0 ? ArrayBindCount : 1;
            for (int i = 0; i < runs; i++)
            {
                using (NpgsqlCommand cmd = bound.Create(conn, ArrayBindCount > 0 ? i : -1, CommandTimeout, true))
                {
                    if (outputs.Count == 0)
                    {
                        cmd.ExecuteNonQuery();
                        continue;
                    }
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        bool row = reader.Read();
                        for (int k = 0; k < outputs.Count; k++)
                            outputs[k].Value = row && k < reader.FieldCount
                                ? outputs[k].OutputValue(reader.GetValue(k))
                                : DBNull.Value;
                    }
                }
            }
            return -1;
        }
    }
}
