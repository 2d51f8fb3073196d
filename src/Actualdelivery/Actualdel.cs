/*
 * Fetches actual-delivery detail rows for a transaction date, optionally limited to one client and
 * one exchange. getActualdel first checks the shared connection on loVelmera and the process
 * bitness. It then confirms the client through loAldeRia.getClientlisttable and loads the
 * settlement master for the date. Those settlement rows become an OR-joined SQL filter, which is
 * passed to loAldeRia.getActualdeliverydetails. Status travels through loVelmera.gcErrormessage;
 * each failure path leaves its reason there and returns null, and all but the first also close the
 * open connection.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Data.Odbc;
using System.Reflection;
using Velmera;
using AldeRia;
using Cytarel;
using Actualdelivery;

namespace Actualdelivery
{
    public class Actualdel
    {
        /// <summary>
        /// A blank or whitespace tcClientcode means no client condition. tnEntireExchange 1 takes
        /// every settlement row, and 0 keeps only rows whose GcExch equals tcExchange. Returns a
        /// new table, or null with the reason in loVelmera.gcErrormessage.
        /// </summary>
        public System.Data.DataTable getActualdel(System.DateTime tdTransactiondate, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia,
           int tnEntireclient, string tcClientcode, int tnEntireExchange, string tcExchange)
        {
            string lcErrorpath = null;
            if (loVelmera.gcConn.State != ConnectionState.Open)
            {
                loVelmera.gcErrormessage = "Database connection has been closed.";
                return null;
            }
            // On a 64-bit OS the method refuses to run in a 32-bit process.
            if (Environment.Is64BitOperatingSystem == true)
            {
                if (Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Detected 64 Bit Operating System and Application is running on 32 Bit Process, please run this application in 64 Bit Process.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
            }
            try
            {
                System.Data.DataTable ldtClientmastnew;
                if (!string.IsNullOrWhiteSpace(tcClientcode))
                {
                    ldtClientmastnew = new System.Data.DataTable();
                    // Quotes in the client code are doubled so the value stays inside the SQL
                    // string literal.
                    ldtClientmastnew = loAldeRia.getClientlisttable(17, 1, "16885", "16885", " And Dpmdpcltcode.Accno = '" + tcClientcode.Replace("'", "''") + "'", "16885", "0", loVelmera);
                    // The helpers report through gcErrormessage, and a message starting with 'No'
                    // is taken as success; anything else keeps the helper's message and aborts. A
                    // message shorter than two characters makes Substring throw, which lands in
                    // the catch block.
                    if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                    {
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                    if (ldtClientmastnew.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = "Client " + tcClientcode + " is not available.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                    string storeby = Convert.ToString(ldtClientmastnew.Rows[0]["GcClient"]);
                }
                System.Data.DataTable loSettmasterdt;
                loSettmasterdt = new System.Data.DataTable();
                // Each settlement row supplies the GcExch, GcSetmid and GcDrcr values used by the
                // filter loop below.
                loSettmasterdt = loAldeRia.getSettlementmaster(1, 9, "", "", 0, tdTransactiondate, loVelmera);

                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (loSettmasterdt.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Settlement Master is not available for current financial year.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                string lcSql;
                lcSql = string.Empty;
                bool llFirst;
                llFirst = false;
                int lnCount;
                lnCount = 0;
                // Builds one bracketed group per chosen row, OR-ed together after an opening ' And
                // ( '. Example: rows (A, S1, 7) and (B, S2, 8) with tnEntireExchange 1 give ' And
                // (  ( Settid = 'A'  And Setmid = 'S1'  And Drcr = 7 )  Or  ( Settid = 'B' ...
                // Drcr = 8 )  ) '.
                while (lnCount <= loSettmasterdt.Rows.Count - 1)
                {
                    // With tnEntireExchange 0 the GcExch match is exact and case-sensitive, and a
                    // null tcExchange matches nothing.
                    if ((tnEntireExchange == 0 && Convert.ToString(loSettmasterdt.Rows[lnCount]["GcExch"]).Equals(tcExchange)) || tnEntireExchange == 1)
                    {
                        if (llFirst == true)
                        {
                            lcSql = lcSql + " Or ";
                        }
                        else
                        {
                            lcSql = lcSql + " And ( ";
                        }
                        lcSql = lcSql + " ( Settid = '" + Convert.ToString(loSettmasterdt.Rows[lnCount]["GcExch"]) + "' ";
                        lcSql = lcSql + " And Setmid = '" + Convert.ToString(loSettmasterdt.Rows[lnCount]["GcSetmid"]) + "' ";
                        lcSql = lcSql + " And Drcr = " + Convert.ToString(Convert.ToDouble(loSettmasterdt.Rows[lnCount]["GcDrcr"])) + " ) ";
                        llFirst = true;
                    }
                    lnCount++;
                }
                // The closing bracket is added only if a group was opened; with no matching row
                // the filter has no settlement condition.
                if (llFirst == true)
                {
                    lcSql = lcSql + " ) ";
                }
                // The client condition sits outside the OR groups, so it applies to every group.
                if (!string.IsNullOrWhiteSpace(tcClientcode))
                {
                    lcSql = lcSql + " And Acctrno = '" + tcClientcode.Replace("'", "''") + "'";
                }
                loSettmasterdt.Clear();
                int lnDelbasis;
                lnDelbasis = 1001;
                System.Data.DataTable loDelholdNewDT;
                loDelholdNewDT = new System.Data.DataTable();
                loDelholdNewDT = loAldeRia.getActualdeliverydetails(tnEntireExchange, tcExchange, 0, "", 0, 0, lnDelbasis, 0, "0", "", lcSql, loVelmera);
                // This check expects gcErrormessage to start with 'RE' rather than 'No'.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "RE")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // On this success path the connection is left open.
                return loDelholdNewDT.DefaultView.ToTable();
            }
            catch (Exception pme)
            {
                string ls_lineno = string.Empty;
                // A stack trace ending in '.frm:' plus letters or digits, not at position 0,
                // yields the text starting six characters past the first '.frm:'. Otherwise the
                // line marker stays empty.
                if (System.Text.RegularExpressions.Regex.IsMatch(pme.StackTrace, @"\.frm:[a-zA-Z0-9]*$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(pme.StackTrace, @"\.frm:[a-zA-Z0-9]*$").Index > 0)
                    {
                        ls_lineno = pme.StackTrace.Substring(pme.StackTrace.IndexOf(".frm:", 0) + 6);
                    }
                }
                // The message is logged with the stack trace and a null path, and the connection
                // is closed before returning null.
                loVelmera.gcErrormessage = "Error at line number : " + pme.Message + System.Environment.NewLine + " @ Method : " + MethodInfo.GetCurrentMethod().Name + " :LineNo : " + ls_lineno;
                loVelmera.WriteToErrorLog(MethodInfo.GetCurrentMethod().Name, pme.StackTrace, loVelmera.gcErrormessage, "", "16885", lcErrorpath);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }
}
