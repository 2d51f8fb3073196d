// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// OracleException: every PostgreSQL / Npgsql error comes back as one, with an Oracle error number
// (Number) and the message "ORA-nnnnn: " + PostgreSQL's own message text.
using System;
using System.Data.Common;
using System.Globalization;
using System.Net.Sockets;
using Npgsql;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleException : DbException
    {
        readonly int _number;

        /// <summary>ODP.NET has no public constructor here; this stand-in's is harmless.</summary>
        public OracleException(int number, string message, Exception innerException = null)
            : base(Format(number, message), innerException)
        {
            _number = number;
        }

        /// <summary>The Oracle error number (1017 for ORA-01017, ...).</summary>
        public int Number => _number;

        public override int ErrorCode => _number;

        static string Format(int number, string message) =>
            "ORA-" + number.ToString("00000", CultureInfo.InvariantCulture) + ": " + message;

        /// <summary>Oracle's error number for a PostgreSQL SQLSTATE; 604 (error at recursive SQL level) when none fits.</summary>
        internal static int NumberFor(string sqlState)
        {
            switch (sqlState)
            {
                case "23505": return 1;       // unique constraint violated
                case "42P01": return 942;     // table or view does not exist
                case "42703": return 904;     // invalid identifier
                case "42883": return 904;     // (function) invalid identifier
                case "42702": return 918;     // column ambiguously defined
                case "P0002": return 1403;    // no data found
                case "P0003": return 1422;    // exact fetch returns more than requested number of rows
                case "21000": return 1427;    // single-row subquery returns more than one row
                case "28P01":
                case "28000": return 1017;    // invalid username/password; logon denied
                case "3D000": return 12514;   // listener does not currently know of service
                case "42601": return 900;     // invalid SQL statement
                case "23502": return 1400;    // cannot insert NULL
                case "23503": return 2291;    // integrity constraint violated - parent key not found
                case "22001": return 12899;   // value too large for column
                case "22003": return 1438;    // value larger than specified precision
                case "22012": return 1476;    // divisor is equal to zero
                case "22P02": return 1722;    // invalid number
                case "22007":
                case "22008": return 1861;    // literal does not match format string
                case "42P07": return 955;     // name is already used by an existing object
                case "40P01": return 60;      // deadlock detected
                case "57014": return 1013;    // user requested cancel of current operation
                case "P0001": return 20000;   // raise_application_error
                default: return 604;
            }
        }

        internal static OracleException From(NpgsqlException e)
        {
            if (e is PostgresException pg)
                return new OracleException(NumberFor(pg.SqlState), pg.MessageText, e);
            for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            {
                if (inner is SocketException) return new OracleException(12541, "TNS:no listener (" + inner.Message + ")", e);
                if (inner is TimeoutException) return new OracleException(12170, "TNS:Connect timeout occurred (" + inner.Message + ")", e);
            }
            return new OracleException(3113, "end-of-file on communication channel (" + e.Message + ")", e);
        }
    }
}
