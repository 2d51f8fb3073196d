/*
 * Runs an Oracle lookup query against the itemtable of a caller-named schema, using the connection
 * held on the passed Velmera object, and returns distinct record types with their description,
 * book range and cost. Checks run in order: the connection must already be open, a 64-bit OS needs
 * a 64-bit process, and the schema name must pass a character filter. Both outcomes are reported
 * through Velmera.gcErrormessage, as a row count on success or an error text. On an exception the
 * connection is closed, the error is logged and null is returned.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Linq;
using Oracle.DataAccess.Client;
using Chilkat;
using System.Net.Mail;
using System.Reflection;

namespace AldeRia
{
    public partial class branomex
    {
        public branomex()
        {


        }
        /// <summary>
        /// Returns the filled table, or null when a check fails or an exception occurs, with the
        /// reason left in Velmera.gcErrormessage.
        /// </summary>
        public DataTable getbooktypelookup(int tnAngleselection, int tnDatasessionid, string tcDbfalias,string tcMainstring,string tcSubstring,string tcBackend, int tnOrder, Velmera.branomex Velmera)
        {
            DataTable loTable = new DataTable();
            string lcSql = string.Empty;
            DataTable loReturnTable;


            try
            {
                // The connection is never opened here, so the caller must open it first; otherwise
                // no query runs.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = Ldconstants.ConnectionOpenError;
                    loReturnTable = null;
                    return (loReturnTable);
                }

                if (Environment.Is64BitOperatingSystem && (Environment.Is64BitProcess == false))                      
                {
                    Velmera.gcErrormessage = Ldconstants.Applicationisnotinthe64bitmode;                   
                    if (Velmera.gcConn.State == ConnectionState.Open)
                    {
                        Velmera.gcConn.Close();
                    }
                    loReturnTable = null;
                    return (loReturnTable);
                }

                // The schema name is concatenated straight into the SQL, so only letters, digits,
                // underscore, $ and # are accepted; an empty name also matches.
                if (tcMainstring != null && !System.Text.RegularExpressions.Regex.IsMatch(tcMainstring, @"^[A-Za-z0-9_$#]*$"))
                {
                    Velmera.gcErrormessage = "Invalid schema name.";
                    loReturnTable = null;
                    return (loReturnTable);
                }

                lcSql = "SELECT distinct rverscd verscd, irecctyp irecctyp,";
                lcSql += Environment.NewLine + "sil_ir_recd_code(nvl(irecctyp,0)) description";
                lcSql += Environment.NewLine + ",br1 to_book, br2 from_book, cost membership ";
                lcSql = lcSql + Environment.NewLine + " from " + tcMainstring + ".itemtable ";
                lcSql += Environment.NewLine + "where rverscd = cstandardversclaimitems ";
                lcSql += Environment.NewLine + "and rlookupty = 'RVERSCD_IRECCTYP' ";
                // Keeps rows whose dunit lies within br1..br2, with nulls read as 0; for example,
                // br1 null, br2 5 and dunit 3 qualifies.
                lcSql += Environment.NewLine + "and nvl(br1,0)<=dunit ";
                lcSql += Environment.NewLine + "and nvl(br2,0)>=dunit ";
                lcSql += Environment.NewLine + "and nvl(irecctyp,0) > 0 ";
                // Sorts by the second selected column, irecctyp.
                lcSql += Environment.NewLine + "order by 2";
             

                Velmera.moDataadapter = new OracleDataAdapter(lcSql, Velmera.gcConn);
                Velmera.moDataadapter.Fill(loTable);
                // DISTINCT applies to whole rows, so an irecctyp can repeat; the key is set only
                // when the distinct irecctyp count equals the row count, so 4 rows with 3 distinct
                // values get no key.
                if (loTable.DefaultView.ToTable(true, "irecctyp").Rows.Count == loTable.Rows.Count)
                {
                    loTable.PrimaryKey = new DataColumn[] { loTable.Columns["irecctyp"] };
                }

                Velmera.gcErrormessage = "Rows returned: " + loTable.Rows.Count.ToString();
                loReturnTable = loTable;
            }
            catch (Exception loError)
            {
                string lcLinenumber = string.Empty;

                var match = System.Text.RegularExpressions.Regex.Match(loError.StackTrace, @"Line:\s*([0-9]+)");
                if (System.Text.RegularExpressions.Regex.IsMatch(loError.StackTrace, @"Line:\s*([0-9]+)"))
                {
                    if (match.Index > 0)
                    {
                        // Index + 6 skips "Line:" and one following character, and Substring keeps
                        // the rest of the trace; "Line: 42" yields "42" plus any trailing trace
                        // text. A match at index 0 is ignored.
                        lcLinenumber = loError.StackTrace.Substring(match.Index + 6);
                    }
                }

                Velmera.gcErrormessage = "Error: " + loError.Message + Environment.NewLine +
                    "Function: " + MethodBase.GetCurrentMethod().Name + " Line:" + lcLinenumber;

                //close any open connection
                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                // lcSql is still empty if the failure came before the query text was built.
                Velmera.WriteToErrorLog("branomex.getbooktypelookup", loError.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress,lcSql);
                loReturnTable = null;
            }

            return (loReturnTable);
        }

    }


}
