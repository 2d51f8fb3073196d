/*
 * Looks up the CM_FIRM settings row(s) for one firm number and returns them as a DataTable named
 * "BranchRecords". It uses the connection, data adapter and message field held on the passed
 * Velmera.branomex object. The connection must already be open, and a 64-bit OS also requires a
 * 64-bit process. Failures return null and leave the reason in gcErrormessage. Every path except
 * the not-open check closes the shared connection, so a caller must reopen it before the next
 * query.
 */
using System;
using System.Data;
using AldeRia;
using Oracle.DataAccess.Client;
using System.Diagnostics;

namespace AldeRia
{
    public partial class branomex
    {
        public DataTable Branchsecurity(string tcfirmnumber, string tcUserId, Velmera.branomex loVelmera)
        {
            // Starts as null so the catch block can still pass it to the error log if an exception
            // happens before the query text is built.
            string lcsql = null;
            DataTable loTable;
            String lcLinenumber;
            try
            {
                loTable = new DataTable();
 
                //1.If opening connection was unsuccessful, quit the function
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Database access error";
                    // Nothing is closed here because the connection is not open; callers detect
                    // failure by the null result and read gcErrormessage.
                    return null;
                }

                //54615 - 64-bit
                //1.check process bitness is equal to OS bitness
                if (Environment.Is64BitOperatingSystem)
                {
                    // On a 64-bit OS, a 32-bit process is rejected. On a 32-bit OS this check is
                    // skipped entirely.
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Datazeus 64. process is not run in 64-bit process";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                //Declaring variables to be used
                lcsql = string.Empty;
 
                /***sql script for getting branch security records***/
                lcsql = " SELECT CM_FIRM.FIRM_ID,"; //1
                lcsql = lcsql + " CM_FIRM.FIRM_TYPECODE,";  //2
                lcsql = lcsql + " CM_FIRM.PHONE,"; //3
                lcsql = lcsql + " CM_FIRM.FAX,"; //4
                lcsql = lcsql + " CM_FIRM.DIRECTPHONE,"; //5
                lcsql = lcsql + " CM_FIRM.DIRECTFAX,"; //6
                lcsql = lcsql + " CM_FIRM.EMAILADDR,"; //7
                lcsql = lcsql + " CM_FIRM.COLLECTION,"; //8
                lcsql = lcsql + " CM_FIRM.SHOWONPORTAL,"; //9
                lcsql = lcsql + " CM_FIRM.LETTERHEAD,"; //10
                lcsql = lcsql + " CM_FIRM.TIMEZONE,"; //11
                lcsql = lcsql + " CM_FIRM.Tz_Standardname,"; //12
                lcsql = lcsql + " CM_FIRM.Tz_Daylightname,"; //13
                lcsql = lcsql + " CM_FIRM.Tz_Offsetminutes,"; //14
                lcsql = lcsql + " CM_FIRM.Tz_Offsethours,"; //15
                lcsql = lcsql + " CM_FIRM.Tz_Offsetmonths,"; //16
                lcsql = lcsql + " CM_FIRM.Tz_Offsetdays,"; //17
                lcsql = lcsql + " CM_FIRM.DefaultCity,"; //18
                lcsql = lcsql + " CM_FIRM.DefaultState,"; //19
                lcsql = lcsql + " CM_FIRM.DefaultCountry,"; //20
                lcsql = lcsql + " CM_FIRM.Active , ";//21
                lcsql = lcsql + "CM_Firm.Settingsoptions " ;//22

                // The firm number is bound through the :firmnumber parameter rather than
                // concatenated into the SQL text.
                lcsql = lcsql + " FROM cm_firm where firm_id = :firmnumber";
                lcsql = lcsql + " order by firm_id ";
 
                /***sql script for getting branch security records ends***/
 
                //Declaring dataadapter and executing query
                loVelmera.moDataadapter = new OracleDataAdapter(lcsql, loVelmera.gcConn);
                // A null firm number is bound as DBNull. In SQL, firm_id = NULL is never true, so
                // Fill returns zero rows rather than failing.
                loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firmnumber", (object)tcfirmnumber ?? DBNull.Value));

                //Filling the datatable and assigning table name for grids
                loVelmera.moDataadapter.Fill(loTable);
                loTable.TableName = "BranchRecords";

                //Storing result message in global variable
                loVelmera.gcErrormessage = "Successfully looked up" + loTable.Rows.Count.ToString();

                //closing Database connection
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Returns a copy built from the default view, which has no sort or filter set, so
                // it holds the same rows as loTable.
                return loTable.DefaultView.ToTable();
            }

            //Used to capture general exception
            catch (Exception ex)
            {
                lcLinenumber = string.Empty;
                // Line-number text is extracted only when the stack trace contains "line" followed
                // by digits, which requires debug symbols.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "line[ ]+[0-9]+"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line[ ]+[0-9]+").Index > 0)
                    {
                        // Takes everything after a fixed offset from the first "line" in the
                        // trace, so the text can run past the number itself.
                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf("line", 0) + 6);
                    }
                }
 
                loVelmera.gcErrormessage = "Error: " + ex.Message + System.Environment.NewLine + "Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + "- " + lcLinenumber;
									// The failing SQL text goes to the log alongside the stack
									// trace and the composed message.
									loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", "Lambda Function", lcsql);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Null signals failure, the same as the early exits; gcErrormessage holds the
                // details.
                return null;
            }
        }
    }
}
