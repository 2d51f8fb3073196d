/*
 * Loads the exchange code, rate and last-update fields of every Exchangemaster row for the firm
 * number held on lobranomex into a DataTable named Exchangemaster. The lobranomex object supplies
 * the open connection and firm number, and it receives the adapter and a status or error text in
 * gcErrormessage. Callers get null on any failure and should read that message.
 */
using System;
using System.Linq;
using Velmera;
using System.Data;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Reflection;
namespace Billdetails
{
    public partial class clientbill
    {
        public DataTable getExchangemaster(int tnDatasessionid, string tcDbfalias, branomex lobranomex)
        {
            string lcSelstr = "";

            DataTable loTable;
            try
            {
                // The connection must already be open, because nothing here opens it.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "Error. No Connection Estabslished.";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is refused, and the connection is closed before
                // any query runs.
                if (Environment.Is64BitOperatingSystem) { if (Environment.Is64BitProcess == false) { lobranomex.gcErrormessage = "Please run OASIS Software using 64 Bit version"; if (lobranomex.gcConn.State == ConnectionState.Open) { lobranomex.gcConn.Close(); } return null; } }

                loTable = new DataTable();
                loTable.TableName = "Exchangemaster";
                lcSelstr = "";
                lcSelstr = lcSelstr + "Select ";
                lcSelstr = lcSelstr + "Exmcode, ";
                lcSelstr = lcSelstr + "Exrate, ";
                lcSelstr = lcSelstr + "Update_dat, ";
                lcSelstr = lcSelstr + "Update_usr ";
                lcSelstr = lcSelstr + "From Exchangemaster Where ";
                // Firm_nm is a bind parameter, filled from gcFirmnumber below, so the firm number
                // stays out of the SQL text.
                lcSelstr = lcSelstr + "Firm_nm=:Firm_nm" + " ";

                lobranomex.moDataadapter = new OracleDataAdapter(lcSelstr, lobranomex.gcConn);
                lobranomex.moDataadapter.SelectCommand.Parameters.Add("Firm_nm", lobranomex.gcFirmnumber);
                lobranomex.moDataadapter.Fill(loTable);
                
                // Success also writes gcErrormessage, so three rows gives "... Returned Rows : 3".
                lobranomex.gcErrormessage = "No Errors. The SQL Table `Exchangemaster` Returned Rows : " + loTable.Rows.Count.ToString();

                return loTable;
            }
            catch (System.Exception loerr)
            {
                int lnerrorlinenumber = 0;
                if (Regex.IsMatch(loerr.StackTrace, "Line\\s[0-9]"))
                {
                    if (Conversion.Val((System.Text.RegularExpressions.Regex.Match(loerr.StackTrace, "Line\\s[0-9]")).Index) > 0) { lnerrorlinenumber = Convert.ToInt32(Conversion.Val(loerr.StackTrace.Substring(loerr.StackTrace.IndexOf("Line", 0) + 5))); }
                }
                lobranomex.gcErrormessage = "Error : " + loerr.Message + Environment.NewLine + "Module : " + MethodBase.GetCurrentMethod().Name + " ; Line Number : " + lnerrorlinenumber;
                // The connection is closed here, so it must be reopened before the next call.
                if (lobranomex.gcConn.State == ConnectionState.Open) { lobranomex.gcConn.Close(); }
                lobranomex.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loerr.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSelstr);
                return null;
            }
        }



    }
}
