/*
 * Reads banktype and branchcode rows for the firm and financial year held on the shared Velmera
 * object into a DataTable. The caller must open Velmera.gcConn first. Status and errors come back
 * through Velmera.gcErrormessage, and every failure returns null.
 */
using System;
using System.Data;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;


namespace AldeRia
{
   public partial class branomex
    {

        /// <summary>
        /// Only a tnAngleselection of 1 builds a query; any other value leaves the SQL text empty
        /// and binds no parameters.
        /// </summary>
        public DataTable getBranchlimit(int tnAngleselection, int tnDatasessionid, String tcDbfalias, String tcMainstring, String tcSubstring, Velmera.branomex Velmera)
        {

            DataTable loBranchlimit = new  DataTable ();      
            String lcStrsql = string.Empty;
            int lnErrorlinenumber;
                                    
            try
            {

                // Returns before any query when the connection is not open, and leaves the
                // connection as it is.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Connection is not open,Check network";
                    return null;                    
                }              

                // A 32-bit process on a 64-bit system is refused, and the connection is closed
                // before null is returned.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        Velmera.gcErrormessage = "OPERATION REQUIRES 64 BIT PROCESS,Restart system";

                        if (Velmera.gcConn.State == ConnectionState.Open)
                        {
                            Velmera.gcConn.Close();
                        }

                        return null;                        
                    }
                }

                switch (tnAngleselection)
                {
                  case 001:
 	                   lcStrsql = lcStrsql + "SELECT banktype,";
	                    lcStrsql = lcStrsql + "branchcode ";
	                    lcStrsql = lcStrsql + "FROM BANKBRANCH ";
	                    lcStrsql = lcStrsql + "WHERE branchname BETWEEN ";
	                    // The subqueries give the lowest and highest branchname for the same firm
	                    // and year, so the BETWEEN bounds come from the rows the outer filter also
	                    // keeps.
	                    lcStrsql = lcStrsql + "(SELECT MIN(branchname) FROM BANKBRANCH WHERE  priorityserialnum = :firmnumber and  finyear = :finyear) AND ";
	                    lcStrsql = lcStrsql + "(SELECT MAX(branchname) FROM BANKBRANCH WHERE  priorityserialnum = :firmnumber and  finyear = :finyear) AND ";
	                    lcStrsql = lcStrsql + "priorityserialnum = :firmnumber and ";
                        lcStrsql = lcStrsql + "finyear = :finyear ";
				                   break ;
                    }

                  

                 Velmera.moDataadapter = new OracleDataAdapter(lcStrsql, Velmera.gcConn);
                 if (tnAngleselection == 1)
                 {
                     // Named binding lets one firmnumber and one finyear parameter fill all three
                     // places each name appears in the statement.
                     Velmera.moDataadapter.SelectCommand.BindByName = true;
                     Velmera.moDataadapter.SelectCommand.Parameters.Add("firmnumber", Velmera.gcFirmnumber);
                     Velmera.moDataadapter.SelectCommand.Parameters.Add("finyear", Velmera.gnFinancialyear);
                 }
                  Velmera.moDataadapter.Fill(loBranchlimit);           

                  // On success the connection stays open, and a table of 12 rows gives a message
                  // ending in 12.
                  Velmera.gcErrormessage = "Total Records Selected------" + loBranchlimit.Rows.Count.ToString();
                     
                	return loBranchlimit;           

               }

             catch (Exception e)
                {

                    lnErrorlinenumber = 0;


                    if (Regex.IsMatch(e.StackTrace, @":line\s+\d+"))
                    {
                        if (Regex.Match(e.StackTrace, @":line\s+\d+").Index > 0)
                        {
                            lnErrorlinenumber = Convert.ToInt32(Regex.Match(e.StackTrace, @":line\s+(\d+)").Groups[1].Value);
                        }
                    }

                    Velmera.gcErrormessage = "ERROR MESSAGE       :" + e.Message + Environment.NewLine +
                                                    "PROCEDURE NAME  :" + System.Reflection.MethodBase.GetCurrentMethod().Name +
                                                    "ERROR AT LINE # :" + lnErrorlinenumber.ToString();

                    // The caller must reopen the connection after an error.
                    if (Velmera.gcConn.State == ConnectionState.Open)
                    {
                        Velmera.gcConn.Close();
                    }                  
                    // The user id is joined directly to the login IP address, and the logged SQL
                    // may be empty.
                    Velmera.WriteToErrorLog("branomex", e.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcStrsql);   
                    return null;
                }        

        }
    }
}
