// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// OracleDataAdapter: Fill(DataTable), Fill(DataSet) (into a table named "Table", as ADO.NET does) and
// Fill(DataSet, name). Like ADO.NET's adapters it opens a closed connection for the Fill and closes it
// again. Rows come back as ODP.NET gives them: column names upper case (a name repeated in one result
// becomes NAME1, NAME2, ...), every number (int2/int4/int8/float/numeric) as System.Decimal, date and
// timestamp as DateTime, text as string, NULL as DBNull. Fill returns the number of rows added.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleDataAdapter : Component
    {
        public OracleDataAdapter() { }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public OracleDataAdapter(string selectCommandText, string selectConnectionString)
        {
            SelectCommand = new OracleCommand(selectCommandText, new OracleConnection(selectConnectionString));
        }

        public OracleCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            if (dataTable == null) throw new ArgumentNullException(nameof(dataTable));
            return Run(reader => FillTable(dataTable, reader));
        }

        public int Fill(DataSet dataSet) => Fill(dataSet, "Table");

        public int Fill(DataSet dataSet, string srcTable)
        {
            if (dataSet == null) throw new ArgumentNullException(nameof(dataSet));
            if (string.IsNullOrEmpty(srcTable)) srcTable = "Table";
            return Run(reader =>
            {
                DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
                return FillTable(table, reader);
            });
        }

        int Run(Func<NpgsqlDataReader, int> fill)
        {
            OracleCommand cmd = SelectCommand ?? throw new InvalidOperationException("SelectCommand property has not been initialized");
            OracleConnection conn = cmd.Connection ?? throw new InvalidOperationException("Connection property has not been initialized");
            bool opened = false;
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
                opened = true;
            }
            try
            {
                return cmd.ExecuteForFill(fill);
            }
            finally
            {
                if (opened) conn.Close();
            }
        }

        static int FillTable(DataTable table, NpgsqlDataReader reader)
        {
            int n = reader.FieldCount;
            var columns = new DataColumn[n];
            var taken = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < n; i++)
            {
                string name = reader.GetName(i);
                if (string.IsNullOrEmpty(name) || name == "?column?") name = "COLUMN";
                name = name.ToUpperInvariant();
                string unique = name;
                for (int k = 1; taken.Contains(unique); k++) unique = name + k.ToString(CultureInfo.InvariantCulture);
                taken.Add(unique);
                columns[i] = table.Columns.Contains(unique)
                    ? table.Columns[unique]
                    : table.Columns.Add(unique, ColumnType(reader, i));
            }

            int rows = 0;
            var values = new object[n];
            table.BeginLoadData();
            try
            {
                while (reader.Read())
                {
                    reader.GetValues(values);
                    DataRow row = table.NewRow();
                    for (int i = 0; i < n; i++) row[columns[i]] = ConvertValue(values[i]);
                    table.Rows.Add(row);
                    row.AcceptChanges();
                    rows++;
                }
            }
            finally
            {
                table.EndLoadData();
            }
            return rows;
        }

        static Type ColumnType(NpgsqlDataReader reader, int i)
        {
            Type t;
            try { t = reader.GetFieldType(i); }
            catch (Exception) { return typeof(string); }
            return IsNumericType(t) ? typeof(decimal) : t ?? typeof(string);
        }

        static bool IsNumericType(Type t) =>
            t == typeof(short) || t == typeof(int) || t == typeof(long) || t == typeof(float)
            || t == typeof(double) || t == typeof(decimal) || t == typeof(byte) || t == typeof(sbyte)
            || t == typeof(ushort) || t == typeof(uint) || t == typeof(ulong);

        /// <summary>A value from PostgreSQL as ODP.NET would give it (numbers as decimal, NULL as DBNull).</summary>
        internal static object ConvertValue(object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is double d && (double.IsNaN(d) || double.IsInfinity(d))) return v;
            if (v is float f && (float.IsNaN(f) || float.IsInfinity(f))) return v;
            if (IsNumericType(v.GetType())) return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
            return v;
        }
    }
}
