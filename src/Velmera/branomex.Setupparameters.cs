/*
 * Reads the setup row of the registered clinic matching gcFirmnumber and gcFinancialyear from
 * REGISTEREDCLINIC into a DataTable over the shared connection gcConn. Both methods follow the
 * same path: check that gcConn is already open, refuse a 32-bit process on a 64-bit OS, fill the
 * table through the shared moDataadapter field, and write a status text into gcErrormessage. On an
 * exception they log the error, close gcConn and return null. They differ in the columns they
 * select, the log category they use, and whether gcConn is still open after a successful read, so
 * the caller must reopen the connection before the next call when it has been closed.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;

namespace Velmera
{
    public partial class branomex
    {
        #region get setup paramterts
        /// <summary>
        /// Returns the clinic rows, or null when gcConn is not open, the bitness check fails or the
        /// query throws, with gcErrormessage describing the outcome in each case; a successful call
        /// leaves gcConn open.
        /// </summary>
        public DataTable getsetupparameters(int tnDatasessionid, int tnAngleselection)
        {
            string lccommand = string.Empty;
            DataTable loDatatable;
            string lcquery;
            int lnLinenumber;
            try
            {
                // No code here opens the connection, so the caller must open gcConn first; a
                // closed connection returns null before any query runs.
                if (gcConn.State != ConnectionState.Open)
                {
                    gcErrormessage = "Connection doesn't exists .";
                    return null;
                }
                // On a 32-bit OS this check is skipped; only a 32-bit process on a 64-bit OS is
                // refused, and gcConn is closed on that path.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        gcErrormessage = "1.Program expects to be compiled with CPU Target='X64', but itis now running as a 32 bit process";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }
                }
                loDatatable = new DataTable();
                lcquery = string.Empty;
                //Query
                lcquery += " SELECT A.CCLINICCODE, ";
                lcquery += " A.CREGNUMBER, ";
                lcquery += " A.CCLINICNAME, ";
                lcquery += " A.CCLINICTYPE,";
                lcquery += " A.CVENDOR,";
                lcquery += " A.CSTREETADDRESS1,";
                lcquery += " A.CSTREETADDRESS2,";
                lcquery += " A.CADDRESS3,";
                lcquery += " A.CCOUNTY1,";
                lcquery += " A.CWEBSITE,";
                lcquery += " A.CCONTACTNAME,";
                lcquery += " A.CCONTACTTITLE,";
                lcquery += " A.CEMAILADDRESS,";
                lcquery += " A.CSTARTTIME,";
                lcquery += " A.CENDTIME,";
                lcquery += " A.CTIMEZONE,";
                lcquery += " A.CAUTOAPPOINTMENT,";
                lcquery += " A.CAPPOINTMENTTYPE,"; //CONFIRM OR AUTO
                lcquery += " A.CAPPOINTMENTBACKDATE,";
                lcquery += " A.CPRIMARYLANGUAGE,";
                lcquery += " A.CSECONDARYLANGUAGE,";
                lcquery += " A.CWORKSWITHOTHERLABRESULT,";
                lcquery += " A.CREPORTEDTOGOVT,";
                lcquery += " A.CREMARKSONSTICKER,";
                lcquery += " A.CBLOODRESULTINTERFACE,";
                lcquery += " A.CURINERESULTINTERFACE,";
                lcquery += " A.CSTOOLRESULTINTERFACE,";
                lcquery += " A.CASTHMAALGO,";
                lcquery += " A.CCADALGO";
                lcquery += " FROM REGISTEREDCLINIC A WHERE A.CCLINICCODE = :firmnumber";
                lcquery += " AND A.CCOMPCODE = :financialyear";

                moDataadapter = new OracleDataAdapter(lcquery, gcConn);
                // Parameters are added in the same order as :firmnumber and :financialyear appear
                // in the text, which keeps the values in place when the command binds by position.
                // A null value is sent as DBNull, and because an SQL comparison with NULL matches
                // nothing, the call then returns an empty table.
                moDataadapter.SelectCommand.Parameters.Add("firmnumber", (object)gcFirmnumber ?? DBNull.Value);
                moDataadapter.SelectCommand.Parameters.Add("financialyear", (object)gcFinancialyear ?? DBNull.Value);
                moDataadapter.Fill(loDatatable);
                // gcErrormessage is set on success too, e.g. one matching clinic gives "Total
                // Records Found: 1", so it reads as a status text rather than only an error.
                if (loDatatable.Rows.Count == 0)
                {
                    gcErrormessage = "No Records Found";
                }
                else
                {
                    gcErrormessage = "Total Records Found: " + loDatatable.Rows.Count;
                }
                return loDatatable;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        int.TryParse(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value, out lnLinenumber);
                    }
                }
                // GetCurrentMethod runs inside this method, so the text names this method, e.g.
                // "Error in :getsetupparameters, Line : 75".
                gcErrormessage = "WARNING! - " + ex.Message + Environment.NewLine + "Error in :" + System.Reflection.MethodBase.GetCurrentMethod().Name + ", Line : " + lnLinenumber;
                WriteToErrorLog("common", ex.StackTrace, gcErrormessage, gcFirmnumber, "No Module", lccommand);
                // Closing here means every failed call leaves gcConn closed, and the caller has to
                // reopen it before any further query.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return null;
            }
        }
        #endregion get setup paramterts

        #region get setup paramterts_chkrmkr
        /// <summary>
        /// Runs the same lookup as getsetupparameters, but closes gcConn after a successful fill as
        /// well as on failure, and logs failures under "Datum" with the query text.
        /// </summary>
        public DataTable GetSetupParametersCheckRemark(int tnDatasessionid, int tnAngleselection)
        {
            string lccommand = string.Empty;
            DataTable loDatatable;
            int lnLinenumber;
            try
            {
                //Check Database Status
                if (gcConn.State != ConnectionState.Open)
                {
                    gcErrormessage = "Connection doesn't exists .";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        gcErrormessage = "1.Program expects to be compiled with CPU Target='X64', but itis now running as a 32 bit process";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }
                }
                loDatatable = new DataTable();
                lccommand += " SELECT A.CCLINICCODE, ";
                lccommand += " A.CREGNUMBER, ";
                lccommand += " A.CCLINICNAME, ";
                lccommand += " A.CCLINICTYPE,";
                lccommand += " A.CVENDOR,";
                lccommand += " A.CSTREETADDRESS1,";
                lccommand += " A.CSTREETADDRESS2,";
                lccommand += " A.CADDRESS3,";
                lccommand += " A.CCOUNTY1,";
                // CWEBSITE is not selected here, so the returned table has no website column even
                // though it otherwise matches the other method's result.
                lccommand += " A.CCONTACTNAME,";
                lccommand += " A.CCONTACTTITLE,";
                lccommand += " A.CEMAILADDRESS,";
                lccommand += " A.CSTARTTIME,";
                lccommand += " A.CENDTIME,";
                lccommand += " A.CTIMEZONE,";
                lccommand += " A.CAUTOAPPOINTMENT,";
                lccommand += " A.CAPPOINTMENTTYPE,"; //CONFIRM OR AUTO
                lccommand += " A.CAPPOINTMENTBACKDATE,";
                lccommand += " A.CPRIMARYLANGUAGE,";
                lccommand += " A.CSECONDARYLANGUAGE,";
                lccommand += " A.CWORKSWITHOTHERLABRESULT,";
                lccommand += " A.CREPORTEDTOGOVT,";
                lccommand += " A.CREMARKSONSTICKER,";
                lccommand += " A.CBLOODRESULTINTERFACE,";
                lccommand += " A.CURINERESULTINTERFACE,";
                lccommand += " A.CSTOOLRESULTINTERFACE,";
                lccommand += " A.CASTHMAALGO,";
                lccommand += " A.CCADALGO";
                lccommand += " FROM REGISTEREDCLINIC A WHERE A.CCLINICCODE = :firmnumber";
                lccommand += " AND A.CCOMPCODE = :financialyear";
                moDataadapter = new OracleDataAdapter(lccommand, gcConn);
                moDataadapter.SelectCommand.Parameters.Add("firmnumber", (object)gcFirmnumber ?? DBNull.Value);
                moDataadapter.SelectCommand.Parameters.Add("financialyear", (object)gcFinancialyear ?? DBNull.Value);
                moDataadapter.Fill(loDatatable);
                if (loDatatable.Rows.Count == 0)
                {
                    gcErrormessage = "No Records Found";
                }
                else
                {
                    gcErrormessage = "Total Records Found: " + loDatatable.Rows.Count;
                }
                // The table is already filled, so closing here does not affect the returned data;
                // the next call of either method fails with "Connection doesn't exists ." until
                // gcConn is reopened.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        int.TryParse(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value, out lnLinenumber);
                    }
                }
                gcErrormessage = "WARNING! - " + ex.Message + Environment.NewLine + "Error in :" + System.Reflection.MethodBase.GetCurrentMethod().Name + ", Line : " + lnLinenumber;
                // lccommand holds the full SELECT text here, so the log records the query that
                // failed.
                WriteToErrorLog("Datum", ex.StackTrace, gcErrormessage, gcFirmnumber, "No Module", lccommand);
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return null;
            }
        }
        #endregion get setup paramterts_chkrmkr
    }
}
