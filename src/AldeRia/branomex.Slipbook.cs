/*
 * Loads slipbook rows from Oracle into a DataTable, using the connection held on the supplied
 * loVelmera object and reporting its status through loVelmera.gcErrormessage. It first checks that
 * the connection is open and, on a 64-bit OS, that the process is 64-bit. It then builds a SELECT
 * from resource-string fragments, the firm number and the caller's condition text, fills the table
 * and sets a four-column primary key. Any failure returns null with gcErrormessage set, and the
 * catch path also writes to the error log.
 */
namespace AldeRia
{
    using System;
    using System.Text.RegularExpressions;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.OleDb;
    using Oracle.DataAccess.Client;

    using Brokerage;
    using Velmera;
    using Chilkat;
    using System.Collections.Concurrent;
  
    
    public partial class branomex
    {
        /// <summary>
        /// Get slipbook records
        /// </summary> 
        public DataTable getslipbook(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            DataTable loSlipbook = new DataTable();
            string strSQL, lcStacktrace;
           
            try
            {
                // The connection is never opened here, so the caller must open it first; in this
                // case the connection is left untouched.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected and the connection is closed, so a
                // later call needs it reopened.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!System.Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                       
                        if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }    
                        return null;
                    }
                }
             
                    strSQL = string.Empty;
                    strSQL = "Select ";
                   
                    // =============================================
                    strSQL += ResourceStringTable.ReadString(1611110);
                    strSQL += ResourceStringTable.ReadString(1611193);
                    strSQL += ResourceStringTable.ReadString(1611284);
                    strSQL += ResourceStringTable.ReadString(1611397);
                    strSQL += ResourceStringTable.ReadString(1611502);
                    strSQL += ResourceStringTable.ReadString(1611611);
                    strSQL += ResourceStringTable.ReadString(1611680);
                    strSQL += ResourceStringTable.ReadString(1611773);
                    strSQL += ResourceStringTable.ReadString(1611858);
                    strSQL += ResourceStringTable.ReadString(1611909);
                    strSQL += ResourceStringTable.ReadString(1611984);
                    
                    // Base
                    strSQL += ResourceStringTable.ReadString(1612043);
                    // The firm number is concatenated onto the preceding fragment with no
                    // separator, so that fragment's text must end exactly where the number
                    // belongs.
                    strSQL += loVelmera.gcFirmnumber;
                    // tcMainstring and tcSubstring are joined as given, so the caller supplies the
                    // whole condition, including spacing and any connectives.
                    strSQL += " WHERE " + tcMainstring + tcSubstring;
                    strSQL += ResourceStringTable.ReadString(96987);
                    strSQL += ResourceStringTable.ReadString(1612116);
                    strSQL += ResourceStringTable.ReadString(1612175);
                    strSQL += ResourceStringTable.ReadString(1612234);
                    strSQL += ResourceStringTable.ReadString(1612293);
                    // =============================================

                  
                    loVelmera.moDataadapter = new OracleDataAdapter(strSQL, loVelmera.gcConn);
                    // The adapter is kept on loVelmera and replaces any adapter stored there
                    // before.
                    loVelmera.moDataadapter.Fill(loSlipbook);

                    // If the filled rows repeat a combination of these four columns, this
                    // assignment throws and the catch path returns null.
                    loSlipbook.PrimaryKey = new DataColumn[] { loSlipbook.Columns["CUNICODENUMBER"], loSlipbook.Columns["CPEILLNUMBER"], loSlipbook.Columns["CDEDUCTIBLEEXPLANATION"], loSlipbook.Columns["CRECORDTYPE"] };

                    // On success gcErrormessage carries a status text ending in the row count, for
                    // example the text followed by 12 for twelve rows.
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loSlipbook.Rows.Count.ToString();

                    return loSlipbook;
         
            }
            catch (Exception loe)
            {
                lcStacktrace = string.Empty;
                // lcStacktrace keeps the stack trace text from a fixed offset past the first
                // whitespace-"in"-whitespace match. When there is no match, or the match starts at
                // index 0, it stays empty.
                if (Regex.IsMatch(loe.StackTrace, @"\s+in\s+(?<file>.*)"))
                {
                    if (Regex.Match(loe.StackTrace, @"\s+in\s+(?<file>.*)").Index > 0)
                    {
                        lcStacktrace = loe.StackTrace.Substring(Regex.Match(loe.StackTrace, @"\s+in\s+(?<file>.*)").Index + 6);   
                    }
                }

                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loe.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcStacktrace;

                // The connection is closed on any exception, so the caller must reopen it before
                // the next query.
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                
                // The user id and login IP address are passed to the log as one concatenated
                // argument.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1612396), loe.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, "");
                return null;
            }
        }
    }
}
