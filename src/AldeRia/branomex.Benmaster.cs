/*
 * Runs read-only queries against Oracle views and returns the rows as a DataTable, or null on any
 * failure. Both methods follow the same path: they check that the process bitness matches the
 * operating system and that the caller's shared connection is already open, build the SELECT text,
 * and fill a table through an adapter stored on the shared Velmera object. Status and errors both
 * go to Velmera.gcErrormessage, so callers read that field after each call. The connection must be
 * opened by the caller beforehand, and it is closed here whenever an error path is taken.
 */
using System;
using System.Data;

using Oracle.DataAccess.Client;

using System.Text.RegularExpressions;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Builds one of three progressively narrower queries on the instruction master view,
        /// chosen by tnAngleselection, and keys the result by INSDATE and INSSNO. On success
        /// gcErrormessage holds the row count; on failure it holds the formatted error and null is
        /// returned.
        /// </summary>
        public DataTable getBenmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex Velmera)
        {
          
                DataTable loDatatable = new System.Data.DataTable();
                String lcSqlquery = string.Empty;
                int lnErrorLinenumber = 0;
                try
                {
                    // A 32-bit process on a 64-bit OS is rejected before any query; the connection
                    // is closed so the caller is not left holding an open one.
                    if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                    {
                        Velmera.gcErrormessage = "Program is made with 64 bit mode, But running in 32 bit mode,Please contact mitavia for your corrective action. Mail To : support@mitavia.example";
                        if (Velmera.gcConn.State == ConnectionState.Open) Velmera.gcConn.Close();
                        return null;
                    }

                // Nothing here opens the connection, so a closed one ends the call with null and a
                // message instead of an exception from Fill.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Can Not Open The Data Connection.Please Contact Your Network Administrator/ Mitavia Support";
                    return null;
                }
                 
                // Selection 1 returns every instruction for the firm, 2 keeps only rows whose
                // INSINAMOUNT exceeds INSDELQTY, and 3 additionally requires a non-null INSDELDATE
                // on or before the current date. tcMainstring is appended straight after the
                // FIRMNO condition, so it must begin with its own AND or be empty.
                switch (tnAngleselection)
                    {
                        case 1:
                            lcSqlquery = "SELECT VW_BENINSTRUCTIONMASTER.INSDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELID ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSLIPNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSORDBY ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINAMOUNT ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINRATE ";
                            lcSqlquery = lcSqlquery + "  FROM  VW_BENINSTRUCTIONMASTER  WHERE VW_BENINSTRUCTIONMASTER.FIRMNO = :FIRMNO " + tcMainstring;
                    break;

                        case 2:
                            // Appending to lcSqlquery gives the same text as assigning, since the
                            // variable starts empty.
                            lcSqlquery =lcSqlquery + "SELECT VW_BENINSTRUCTIONMASTER.INSDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELID ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSLIPNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSORDBY ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINAMOUNT ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINRATE ";
                            lcSqlquery = lcSqlquery + "  FROM  VW_BENINSTRUCTIONMASTER  WHERE VW_BENINSTRUCTIONMASTER.FIRMNO = :FIRMNO " + tcMainstring;
                            lcSqlquery = lcSqlquery + "	AND VW_BENINSTRUCTIONMASTER.INSINAMOUNT > VW_BENINSTRUCTIONMASTER.INSDELQTY";
                    break;
                    case 3:
                    lcSqlquery = "SELECT VW_BENINSTRUCTIONMASTER.INSDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELID ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSDELDATE ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSSLIPNO ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSORDBY ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINAMOUNT ";
                            lcSqlquery = lcSqlquery + ",  VW_BENINSTRUCTIONMASTER.INSINRATE ";
                            lcSqlquery = lcSqlquery + "  FROM  VW_BENINSTRUCTIONMASTER  WHERE VW_BENINSTRUCTIONMASTER.FIRMNO = :FIRMNO " + tcMainstring;
                            lcSqlquery = lcSqlquery + "	AND VW_BENINSTRUCTIONMASTER.INSINAMOUNT > VW_BENINSTRUCTIONMASTER.INSDELQTY";
                            lcSqlquery = lcSqlquery + "	AND ((VW_BENINSTRUCTIONMASTER.INSDELDATE IS NOT NULL) AND (VW_BENINSTRUCTIONMASTER.INSDELDATE <= getdate()))";
                    break;
                    default:
                    break;
                    }
                     // The adapter is kept on the shared object and replaced on every call, so it
                     // always reflects the most recent query.
                     Velmera.moDataadapter = new OracleDataAdapter(lcSqlquery, Velmera.gcConn);
                     // Only the FIRMNO placeholder is bound, from the shared firm number; any
                     // other placeholder inside tcMainstring would be left unbound.
                     Velmera.moDataadapter.SelectCommand.Parameters.Add("FIRMNO", Velmera.gcFirmnumber);
                Velmera.moDataadapter.Fill(loDatatable);
                // Setting the key enforces uniqueness on the date and serial pair; if two fetched
                // rows share both values the assignment throws and the catch block returns null.
                loDatatable.PrimaryKey = new DataColumn[] { loDatatable.Columns["INSDATE"], loDatatable.Columns["INSSNO"] };
                // gcErrormessage doubles as a status field, so a successful call leaves a row
                // count there, e.g. "No Of Rows Get Affected : 12".
                Velmera.gcErrormessage = "No Of Rows Get Affected : " + loDatatable.Rows.Count.ToString();
                     return loDatatable;
                }
                catch (Exception ex)
                {
                    lnErrorLinenumber = 0;
                    if (Regex.IsMatch(ex.StackTrace, @":line ([0-9]+)$"))
                    {
                        if (Regex.Match(ex.StackTrace, @":line ([0-9]+)$").Index > 0)
                        {
                            lnErrorLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(@":line") + 6)));
                        }
                    }

                    // The message combines a fixed prefix, the exception text, the current method
                    // name and the extracted line number.
                    Velmera.gcErrormessage = "Velmera.gcAppmode ." + ex.Message + System.Environment.NewLine + " At Method :" + System.Reflection.MethodBase.GetCurrentMethod().Name + "  JAVASHIP AT :" + lnErrorLinenumber;
                    if (Velmera.gcConn.State == ConnectionState.Open) Velmera.gcConn.Close();
                    // The failing SQL text is passed to the log together with the stack trace,
                    // firm number and the user id joined to the login address.
                    Velmera.WriteToErrorLog("AldeRia", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlquery );
                return null;
                }       
            
        }

        /// <summary>
        /// Returns pack-code change exception rows for the firm and financial period, with extra
        /// filters appended from tcMainstring and tcSubstring. Error handling and status reporting
        /// match getBenmaster, but the connection check runs before the bitness check here.
        /// </summary>
        public DataTable getScripchgexception(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex Velmera)
        {
            String lcSqlquery = string.Empty;

            try
            {
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Can Not Open The Data Connection.Please Contact Your Network Administrator/ Mitavia Support";
                    return null;
                }

                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    Velmera.gcErrormessage = "Program is made with 64 bit mode, But running in 32 bit mode,Please contact mitavia for your corrective action. Mail To : support@mitavia.example";
                    if (Velmera.gcConn.State == ConnectionState.Open) Velmera.gcConn.Close();
                    return null;
                }

             
                DataTable loDatatable = new System.Data.DataTable();
                   
                     // CTYPE is 'TRUE' when DELDATE plus INTERVIEW_IMOT_COMSTARTDT still falls on
                     // the same calendar date as DELDATE, otherwise 'FALSE'; DELTIME is the
                     // time-of-day part of DELDATE.
                     lcSqlquery = "SELECT case when CAST(VW_NCICPACKCODECHGEXCEPTION.DELDATE+INTERVIEW_IMOT_COMSTARTDT AS DATE)=CAST((VW_NCICPACKCODECHGEXCEPTION.DELDATE) AS DATE) then 'TRUE' else 'FALSE' end CTYPE, VW_NCICPACKCODECHGEXCEPTION.DELDATE DELDATE,CAST((VW_NCICPACKCODECHGEXCEPTION.DELDATE) AS TIME(6)) DELTIME,VW_NCICPACKCODECHGEXCEPTION.SLIPNO,VW_NCICPACKCODECHGEXCEPTION.SUBCODE SUBCODE,VW_NCICPACKCODECHGEXCEPTION.FROMPCODE FROMPCODE,VW_NCICPACKCODECHGEXCEPTION.TOPCODE TOPCODE";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.FROMQTY FROMQTY,VW_NCICPACKCODECHGEXCEPTION.TOQTY TOQTY";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.DELLEDGERCODE DELLEDGERCODE,VW_NCICPACKCODECHGEXCEPTION.DELVOUCHERCODE DELVOUCHERCODE,VW_NCICPACKCODECHGEXCEPTION.DELVOUCHERNO DELVOUCHERNO,VW_NCICPACKCODECHGEXCEPTION.DELVOUCHERLINENO DELVOUCHERLINENO";
                     // ACCNAME is built from the account name and its address parts, separated by
                     // two spaces each.
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.ACCNAME||'  '||VW_NCICPACKCODECHGEXCEPTION.ACCADD1||'  '||VW_NCICPACKCODECHGEXCEPTION.ACCADD2||'  '||VW_NCICPACKCODECHGEXCEPTION.ACCCITY||'  '||VW_NCICPACKCODECHGEXCEPTION.ACCDIST||'  '||VW_NCICPACKCODECHGEXCEPTION.ACCSTATE ACCNAME";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.DELVOUCHERLINENO DELVOUCHERLINENO";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.BILLQTY BILLQTY,VW_NCICPACKCODECHGEXCEPTION.BILLVOUCHERCODE BILLVOUCHERCODE ";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.EMPNAME EMPNAME,VW_NCICPACKCODECHGEXCEPTION.DELEDUID DELEDUID,VW_NCICPACKCODECHGEXCEPTION.DELCRTDT DELCRTDT ";
                     lcSqlquery =lcSqlquery + ",VW_NCICPACKCODECHGEXCEPTION.MODIEMPNAME MODIEMPNAME,VW_NCICPACKCODECHGEXCEPTION.DELMODEDUID DELMODEDUID,VW_NCICPACKCODECHGEXCEPTION.DELMODATE DELMODATE ";
                     lcSqlquery =lcSqlquery + "From VW_NCICPACKCODECHGEXCEPTION ";
                     lcSqlquery =lcSqlquery + "Where VW_NCICPACKCODECHGEXCEPTION.FIRMNO = :FIRMNO";

                // YEARMONTH is bound from gnFinancialyear, so the period filter follows the shared
                // financial year value.
                lcSqlquery = lcSqlquery + " And VW_NCICPACKCODECHGEXCEPTION.YEARMONTH  = :YEARMONTH ";

                // Both caller strings go after the YEARMONTH condition with a space between them,
                // so each non-empty one must start with its own AND or other clause keyword.
                lcSqlquery = lcSqlquery + tcMainstring + " " + tcSubstring;

                     Velmera.moDataadapter = new OracleDataAdapter(lcSqlquery, Velmera.gcConn);
                     // ODP.NET binds parameters by position by default, so these Add calls follow
                     // the order in which FIRMNO and YEARMONTH appear in the text.
                     Velmera.moDataadapter.SelectCommand.Parameters.Add("FIRMNO", Velmera.gcFirmnumber);
                     Velmera.moDataadapter.SelectCommand.Parameters.Add("YEARMONTH", Velmera.gnFinancialyear);
                Velmera.moDataadapter.Fill(loDatatable);
                Velmera.gcErrormessage = "No Of Rows Get Affected : " + loDatatable.Rows.Count.ToString();

                return loDatatable;

            }
            catch (Exception ex)
            {
                // Same line-number extraction as in getBenmaster, giving 0 when the trace does not
                // end with a ":line N" suffix.
                int lnErrorLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line ([0-9]+)$"))
                {
                    if (Regex.Match(ex.StackTrace, @":line ([0-9]+)$").Index > 0)
                    {
                        lnErrorLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(@":line") + 6)));
                    }
                }

                Velmera.gcErrormessage = "Velmera.gcAppmode ." + ex.Message + System.Environment.NewLine + " At Method :" + System.Reflection.MethodBase.GetCurrentMethod().Name + "  JAVASHIP AT :" + lnErrorLinenumber;
                if (Velmera.gcConn.State == ConnectionState.Open) Velmera.gcConn.Close();
                // The SQL text is logged as far as it was built, which is the full query whenever
                // the failure comes from Fill.
                Velmera.WriteToErrorLog("AldeRia", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlquery);
                return null;
            }

        }

    }
}
