/*
 * Runs a query assembled from resource strings against an open Oracle connection held by the
 * passed branomex object and returns the filled DataTable. Status and failures are reported
 * through that object's gcErrormessage instead of exceptions, and a null return means failure. The
 * connection must already be open. On an exception the method closes the connection and writes an
 * error log entry that includes the SQL text.
 */
using System;
using System.Linq;
using System.Data;

using Oracle.DataAccess.Client;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using Brokerage;

namespace Velrevel
{
   public partial class  Brisalioexternal
   {
       public DataTable getExchdetails(int tnAngleselection, Velmera.branomex loVelmera)
        {

            DataTable loTable = new DataTable();
            string lcSql = string.Empty;
            string lcStrippedtext;

            try
            {
                // Checking the state first means a closed connection yields null with a message,
                // and no query is attempted.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open )
                {
                    loVelmera.gcErrormessage = ("Database Connection is not available ");
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected and the connection is closed before
                // any SQL is built.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = ("The installation should be 64bit");
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                
                // The SQL is the concatenation of seven resource strings in this order, so
                // reordering them changes the statement.
                lcSql = ResourceStringTable.ReadString(2358489);
                lcSql += ResourceStringTable.ReadString(2358524);
                lcSql += ResourceStringTable.ReadString(2358595);
                lcSql += ResourceStringTable.ReadString(2358708);
                lcSql += ResourceStringTable.ReadString(2358789);
                lcSql += ResourceStringTable.ReadString(990196);
                lcSql += ResourceStringTable.ReadString(2358838);

                // The adapter is stored on the shared object and replaces any previous one.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loTable);
                // On success gcErrormessage carries the row count, for example "DataTable Row
                // Count :0" for an empty result.
                loVelmera.gcErrormessage = ("DataTable Row Count :") + Convert.ToString(loTable.Rows.Count);
                return loTable;

            }
            catch (Exception Excep)
            {
                lcStrippedtext = string.Empty;
                // Keeps the stack trace text from six characters after the first "Datum", past
                // that word and one more character. A match at index 0 leaves the text empty.
                if (Regex.IsMatch(Excep.StackTrace, "Datum"))
                {
                    if (Regex.Match(Excep.StackTrace, "Datum").Index > 0)
                    {
                        lcStrippedtext = (Excep.StackTrace.Substring(Regex.Match(Excep.StackTrace, "Datum").Index + 6));
                    }
                }
                loVelmera.gcErrormessage = ("Could not add  to list with following errors ") + Excep.Message + Environment.NewLine + ("From ") + System.Reflection.MethodBase.GetCurrentMethod().Name + (" in ") + lcStrippedtext;

                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }



                // The user id and login IP address are joined into one argument.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, Excep.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);
                return null;

            }

        }
       
    }

}
