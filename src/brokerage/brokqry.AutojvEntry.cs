/*
 * Builds an Oracle query from resource text fragments, splicing in the firm number, the financial
 * year and the start and end dates. It runs the query through an OracleDataAdapter on the caller's
 * connection and returns the filled table. Outcomes are reported through the gcErrormessage field
 * of the passed object instead of thrown exceptions. Failure, no rows and a process/OS bitness
 * mismatch all return null. After the open-connection check, every exit closes the connection, so
 * callers must reopen it before the next query.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Reflection;
using Brokerage;

namespace brokerage 
{
    public partial class brokqry
    {
        /// <summary>
        /// Requires a non-null loVelmera whose gcConn is already open. Returns a table with at
        /// least one row, or null with gcErrormessage explaining why.
        /// </summary>
        public DataTable getAutojvEntry(Velmera.branomex loVelmera, DateTime tdStartdate, DateTime tdEnddate) 
        {
            // Declared outside the try so the catch block can log whatever query text had been
            // built before the failure.
            string lcSql = string.Empty; 
            DataTable loTable = new DataTable();
            string lcCallStack;
            try
            {
                // A closed connection is rejected at once, and there is nothing to close on this
                // path.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "[ Error ] Low disk space or Low Memory or Database Error Restart the System and try again later. or Session Expired";
                    return null;
                }
                // check for 64bit 32bit
                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    // A 32-bit process on a 64-bit operating system is refused before any query is
                    // built, and the connection is closed first.
                    loVelmera.gcErrormessage = "Platform Error - Initializing the Platform Please do not close this window. Data Lodaing in progress";
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                lcSql = "";
                lcSql += ResourceStringTable.ReadString(624922);
                lcSql += ResourceStringTable.ReadString(625043);
                lcSql += ResourceStringTable.ReadString(625122);
                lcSql += ResourceStringTable.ReadString(625205);
                lcSql += ResourceStringTable.ReadString(625288);
                lcSql += ResourceStringTable.ReadString(625359);
                lcSql += ResourceStringTable.ReadString(625444);
                lcSql += ResourceStringTable.ReadString(625527);
                // The firm number is placed after the fragment text, followed by a literal single
                // quote and a space.
                lcSql += ResourceStringTable.ReadString(625580) + loVelmera.gcFirmnumber + "' ";
                // This uses the numeric gnFinancialyear field, while the later firm and year pair
                // uses gcFinancialyear.
                lcSql += ResourceStringTable.ReadString(625655) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // Invariant culture keeps the three-letter month abbreviation in English whatever
                // the thread culture is. The literal text that follows supplies the Oracle mask
                // 'dd/MON/yyyy' to match.
                lcSql += ResourceStringTable.ReadString(625736) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/MON/yyyy') ";
                // The end date uses the same invariant dd/MMM/yyyy formatting as the start date.
                // Its closing text comes from a resource fragment instead of a literal.
                lcSql += ResourceStringTable.ReadString(625862) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(625953);
                lcSql += ResourceStringTable.ReadString(625994);
                lcSql += ResourceStringTable.ReadString(626117);
                lcSql += ResourceStringTable.ReadString(626238);
                lcSql += ResourceStringTable.ReadString(626351);
                lcSql += ResourceStringTable.ReadString(626464);
                lcSql += ResourceStringTable.ReadString(626577);
                lcSql += ResourceStringTable.ReadString(626733);
                lcSql += ResourceStringTable.ReadString(626909);
                lcSql += ResourceStringTable.ReadString(627000) + loVelmera.gcFirmnumber + "' ";
                lcSql += ResourceStringTable.ReadString(627101);
                lcSql += ResourceStringTable.ReadString(627208);
                lcSql += ResourceStringTable.ReadString(627311);
                lcSql += ResourceStringTable.ReadString(627410);
                lcSql += ResourceStringTable.ReadString(627509);
                lcSql += ResourceStringTable.ReadString(627608);
                // These two fragments were already appended earlier, so their text appears twice
                // in the final query.
                lcSql += ResourceStringTable.ReadString(627208);
                lcSql += ResourceStringTable.ReadString(627311);
                lcSql += ResourceStringTable.ReadString(627715);
                lcSql += ResourceStringTable.ReadString(627814);
                lcSql += ResourceStringTable.ReadString(627905);
                lcSql += ResourceStringTable.ReadString(627988);
                lcSql += ResourceStringTable.ReadString(628081);
                lcSql += ResourceStringTable.ReadString(628166);
                lcSql += ResourceStringTable.ReadString(628241);
                lcSql += ResourceStringTable.ReadString(628338);
                lcSql += ResourceStringTable.ReadString(628435);
                lcSql += ResourceStringTable.ReadString(628462);
                lcSql += ResourceStringTable.ReadString(119143);
                lcSql += ResourceStringTable.ReadString(299997);
                // The firm number and the string field gcFinancialyear are separated and closed by
                // resource fragments, not literals.
                lcSql += ResourceStringTable.ReadString(628569) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(628660) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(628667);
                lcSql += ResourceStringTable.ReadString(628722);
                lcSql += ResourceStringTable.ReadString(628773);
                lcSql += ResourceStringTable.ReadString(628872);
                lcSql += ResourceStringTable.ReadString(629062);
                lcSql += ResourceStringTable.ReadString(629159);
                lcSql += ResourceStringTable.ReadString(629278);
                lcSql += ResourceStringTable.ReadString(629387);
                lcSql += ResourceStringTable.ReadString(629494);
                lcSql += ResourceStringTable.ReadString(629595);
                lcSql += ResourceStringTable.ReadString(629664);
                lcSql += ResourceStringTable.ReadString(629729);
                lcSql += ResourceStringTable.ReadString(629796);
                //fill the dataset 
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                // Fill runs the whole concatenated statement. The adapter is kept on loVelmera, so
                // it stays reachable after this method returns.
                loVelmera.moDataadapter.Fill(loTable);
                // An empty result counts as a failure, so callers get null rather than an empty
                // table.
                if (loTable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "[ Error ] No Records Found in ..";
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // On success the message ends with the row count.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loTable.Rows.Count;
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                return loTable;
            }
            catch (Exception e)
            {
                // Stays empty unless the stack trace matches the resource pattern at a position
                // after its start.
                lcCallStack = string.Empty;
                if (Regex.IsMatch(e.StackTrace.ToString(), ResourceStringTable.ReadString(16693)))
                {
                    // The call stack starts 6 characters past the first occurrence of the marker
                    // text. For example, a marker at index 40 gives a substring from index 46.
                    if (Regex.Match(e.StackTrace.ToString(), ResourceStringTable.ReadString(16693)).Index > 0)
                        lcCallStack = e.StackTrace.Substring(e.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                }

                // MethodBase.GetCurrentMethod().Name resolves to getAutojvEntry here, so the
                // message names this method.
                loVelmera.gcErrormessage = "[ Error line number ] :" + e.Message + Environment.NewLine + " Error Function : " + MethodBase.GetCurrentMethod().Name + " CallStack " + lcCallStack;
                {
                    // The SQL text is logged with the error. If the exception came during
                    // concatenation, it holds only the fragments appended so far.
                    loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, e.StackTrace.ToString(), loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcSql);
                }
                // Closes the connection on the error path too, matching the other exits.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                return null;
            }
        }

    }
}
