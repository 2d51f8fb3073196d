/*
 * Builds a client-level brokerage table for a date range. It first checks the inputs against the
 * open connection held in loVelmera, then passes a client filter and an optional firm list to
 * brokerage.brokqry.Levelbrok. loVelmera carries both the connection and gcErrormessage, which
 * callers read to learn why null came back. Every exit after the first check closes that
 * connection if it is open, so a caller must reopen it before the next call. Exceptions are logged
 * through loVelmera.WriteToErrorLog and also yield null.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.DataAccess.Client;
using AldeRia;
using Velmera;
using Getfirm;



namespace getsubbrokerage
{
    public partial class getbrokerage
    {
        public getbrokerage()
        {
        }


        /// <summary>
        /// Returns the rows produced by Levelbrok, or null with the reason left in
        /// loVelmera.gcErrormessage.
        /// </summary>
        public DataTable getclientsubbrok(Velmera.branomex loVelmera, AldeRia.branomex loaldeRia, Int32 tnEntireclient, string tcClientcode,
       DateTime tdStartdate, DateTime tdEnddate, Int32 tnIgnorefirmnumber, string tcTransactiontype,
string tcFirmFilter, Int32 tnEntireExchange, string tcExchange)
        {
            string cFilterCondition = string.Empty;
            System.Data.DataTable loDatatable = new System.Data.DataTable();

            string lcFirmList = string.Empty;

            try
            {
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Please connect to DB";


                    return null;

                }

                // A 32-bit process on a 64-bit OS is rejected and the connection closed; on a
                // 32-bit OS the check is skipped entirely.
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Please Run in X64";
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;
                    }

                }

                string lcClientfilter = string.Empty;

                // A blank or whitespace client code leaves lcClientfilter empty, so no client
                // condition is passed on to Levelbrok.
                if (!String.IsNullOrWhiteSpace(tcClientcode))
                {
                    System.Data.DataTable loClienttable;
                    loClienttable = new System.Data.DataTable();

                    // Looks the client up by party_code; single quotes are doubled so a code such
                    // as AB'C stays inside the SQL literal as AB''C.
                    loClienttable = loaldeRia.getClientlisttable(17, (1), "", "", " AND party_code='" + tcClientcode.Replace("'", "''") + "' ", "", "", loVelmera);

                    // The lookup reports through gcErrormessage: only text starting with "No" lets
                    // processing continue, and anything else is kept as the error while the method
                    // returns null.
                    if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                    {
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;

                    }

                    // An empty result means the code matched no client, so the caller gets a
                    // specific message instead of an empty report.
                    if (loClienttable.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = "Provide Valid " + tcClientcode + " client as there is no other Client";

                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;

                    }

                    // Same quote doubling as the lookup, applied to the clientcode condition
                    // handed to Levelbrok.
                    lcClientfilter = " and cm.clientcode = '" + tcClientcode.Replace("'", "''") + "'";
                }


                // Only when tnIgnorefirmnumber is 1 is a firm list fetched; otherwise lcFirmList
                // stays empty and is passed as such.
                if (tnIgnorefirmnumber == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();


                    lcFirmList = loGetfirm.Getfirmlist(loVelmera);



                }


                brokerage.brokqry loBrokqry = new brokerage.brokqry();

                // Select type 1001 is passed unchanged to Levelbrok together with the date range,
                // exchange choice, client filter and firm list.
                int lnSelecttype = 1001;

                loDatatable = loBrokqry.Levelbrok(tnEntireExchange, tcExchange, 0, "", 0, 0, tdStartdate, tdEnddate, tnIgnorefirmnumber, lnSelecttype, 0, "", lcClientfilter, "", "N", 1, "", 1, "", 1, "", lcFirmList, loVelmera);

                // The connection is closed before the status check, so both the OK and the failure
                // path leave it closed.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Levelbrok signals success by leaving gcErrormessage starting with "OK"; any
                // other prefix returns null and keeps that message.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "OK")
                {
                    return null;
                }

                // DefaultView.ToTable builds a new DataTable from the rows visible in the view, so
                // the caller does not get the table object Levelbrok returned.
                return loDatatable.DefaultView.ToTable();
            }
            catch (Exception loerr)
            {

                string lcLinenoString = string.Empty;

                // Pulls the text after the first ":line " in the stack trace; a trace with no line
                // suffix, or whose match starts at position 0, leaves lcLinenoString empty.
                if (Regex.IsMatch(loerr.StackTrace, @":line \d+$", RegexOptions.Multiline))
                {
                    if (Regex.Match(loerr.StackTrace, @":line \d+$", RegexOptions.Multiline).Index > 0)
                    {
                        lcLinenoString = loerr.StackTrace.Substring(loerr.StackTrace.IndexOf(":line", 0) + 6);
                    }
                }


                loVelmera.gcErrormessage = "There is an error :" + loerr.Message + Environment.NewLine + "Problem Accoured in Method :" + MethodBase.GetCurrentMethod().Name + "<br> The error is a :" + lcLinenoString;
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loerr.StackTrace, loVelmera.gcErrormessage, "", "", cFilterCondition);

                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;

            }



        }
    }
}
