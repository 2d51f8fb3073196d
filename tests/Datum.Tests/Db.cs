using System;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Datum.Tests
{
    // The local database (db/start) and a logged-in session for the tests. One setting,
    // DATUM_DB, names the data source; the user and password are the ones db/start makes.
    public static class Db
    {
        /// <summary>
        /// Read once when the class is first used, so changing DATUM_DB during a run has no effect;
        /// unset, the tests use the local default source.
        /// </summary>
        public static readonly string Source = Environment.GetEnvironmentVariable("DATUM_DB") ?? "127.0.0.1:5432/datum";
        public const string User = "datum";
        public const string Password = "datum";
        public const string Firm = "0001";
        public const string Year = "20242025";

        // Runs plain SQL statements (separated by ';' at line ends) on a connection of its own.
        public static void Exec(string tcSql)
        {
            // A connection of its own, never the session's gcConn, so setup SQL works whether or
            // not a job has closed the session's connection.
            using (OracleConnection loConn = new OracleConnection("Data Source=" + Source + "; User ID=" + User + "; Password=" + Password))
            {
                loConn.Open();
                OracleCommand loCmd = loConn.CreateCommand();
                loCmd.CommandText = tcSql;
                loCmd.ExecuteNonQuery();
            }
        }

        public static DataTable Query(string tcSql)
        {
            using (OracleConnection loConn = new OracleConnection("Data Source=" + Source + "; User ID=" + User + "; Password=" + Password))
            {
                DataTable loTable = new DataTable();
                // Fill opens the closed connection itself and closes it again, so no Open is
                // needed here.
                new OracleDataAdapter(tcSql, loConn).Fill(loTable);
                return loTable;
            }
        }

        // Writes the login rows (Login.sql) and logs in through Initconnection as a head-office user.
        // A front end keeps one session; the tests log in again and again, so the session before is closed
        // (its connection goes back to the pool) when the next one starts.
        private static Velmera.branomex goLast;

        public static Velmera.branomex Login(string tcBranchid = "", bool tlOleclass = false)
        {
            // Only an open previous session is closed; one a job has already closed is left as it
            // is.
            if (goLast != null && goLast.gcConn.State != System.Data.ConnectionState.Closed)
            {
                goLast.gcConn.Close();
            }
            // Rewriting the login rows before every login means each session starts from the same
            // user and firm options, whatever an earlier test deleted or changed.
            Exec(Login_Sql);
            Velmera.branomex loVelmera = goLast = new Velmera.branomex();
            // The tests' rows are written against these values: firm 0001, year 20242025 and the
            // business date 28 June 2024.
            string lcResult = loVelmera.Initconnection(Source, User, Password, Firm, Year, "", "", 1, new DateTime(2024, 6, 28), tcBranchid, tlOleclass, "127.0.0.1", 0);
            // A refused login fails the test here, with the session's own error text, rather than
            // later inside the job under test.
            Assert.True(lcResult == "LOGIN", "Initconnection: " + lcResult + " " + loVelmera.gcErrormessage);
            return loVelmera;
        }

        // A branch login of user "datum" on branch tcBranch, a sub-HO login when tnSubho is 1: branches 01 and its
        // sub-branch 02 under head office 00, and 03. The branch row is only read by the login, so it is deleted after it.
        public static Velmera.branomex BranchLogin(string tcBranchid, string tcBranch, int tnSubho)
        {
            // All branch tables are cleared first so that rows left by an earlier test don't widen
            // or narrow this login's branches.
            Exec("delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_branchmaster; delete from dt_regionmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '" + tcBranch + "', " + tnSubho + ", 0, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST'), ('0001', '03', '00', 'SOUTH');\n" +
                "insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1'), ('0001', 'WEST', 'Z2'), ('0001', 'SOUTH', 'Z3');\n");
            Velmera.branomex loVelmera = Login(tcBranchid, true);
            Exec("delete from dt_branchlogin");
            return loVelmera;
        }

        // The head-office user "datum" of firm 0001 and the firm's options (no branch login, no filters).
        public static string Login_Sql =
            "delete from dt_loginusers where firmnumber = '0001';\n" +
            "delete from dt_firmoptions where firmnumber = '0001';\n" +
            "insert into dt_loginusers (firmnumber, userkey, username, active) values ('0001', 'datum', 'Datum head office', 1);\n" +
            "insert into dt_firmoptions (firmnumber, reportorder, ignoredecimal, runningbalance, globalonmarket, globalosonly, financialsorting) values ('0001', 'C', 'N', 'Y', 'N', 'N', 'Y');\n";

        // The values of one column, as text (Column: trimmed of the padding of char columns).
        public static string[] Col(DataTable toTable, string tcColumn)
        {
            return toTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn])).ToArray();
        }

        public static string[] Column(DataTable toTable, string tcColumn)
        {
            return toTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn]).Trim()).ToArray();
        }

        // Some columns of one row as text, "|" between them (decimals without trailing zeros, text trimmed).
        public static string Row(DataRow toRow, params string[] taColumns)
        {
            string[] laValues = new string[taColumns.Length];
            for (int lnI = 0; lnI < taColumns.Length; lnI++)
            {
                object loValue = toRow[taColumns[lnI]];
                // Decimals keep up to four places and drop trailing zeros: 40.0000 gives "40",
                // 83.25 gives "83.25", and 1.23456 rounds to "1.2346". A DBNull gives "".
                laValues[lnI] = loValue is decimal ? ((decimal)loValue).ToString("0.####") : Convert.ToString(loValue).Trim();
            }
            return string.Join("|", laValues);
        }

        // A logged-in session whose connection is closed again (the jobs' closed-connection checks).
        public static Velmera.branomex Closed()
        {
            Velmera.branomex loVelmera = Login();
            // For jobs that must refuse a session whose connection is closed.
            loVelmera.gcConn.Close();
            return loVelmera;
        }
    }
}
