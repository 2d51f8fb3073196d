/*
 * Reads branch master rows from the RB_LD_BranchMaster table through the Oracle connection held by
 * the shared Velmera.branomex object and returns them as a DataTable, or null on any failure. The
 * selection number picks one of several query shapes that differ only in whether soft-deleted rows
 * are left out and whether rows are sorted by branch code. Every query is limited to the current
 * firm and to the operator filter supplied by the same shared object. Status and error text come
 * back through that object's gcErrormessage rather than as exceptions, and the connection is
 * closed before each return except the first check.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Data.SqlClient;              
using System.Data.SqlTypes;               
using System.Security.Cryptography;
using Oracle.DataAccess.Client;
using Velmera;

namespace AldeRia
{
   /// <summary>
   /// LD Branch Master Class Library 
   /// </summary>
    public partial class branomex
    {
        /// <summary>
        /// Expects loVelmera.gcConn to be already open on entry; because the method closes it on
        /// success and on most failures, a caller has to reopen it before the next call.
        /// </summary>
        public System.Data.DataTable getBranchmaster(int tnAngleselection,int tnDatasessionid, string tcDbfalias,string tcMainstring,string tcSubstring,string tcBackend,Velmera.branomex loVelmera)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            /// <summary>
            ////// LD Branch Master retrieval routine based on Angle and Firm number , return Datatable
            /// </summary>
            string cQuery = string.Empty;
            try
            { 
                // A closed or broken connection is reported only through gcErrormessage and a null
                // result, and the connection is left as it is.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "No Connection with database : Datum";
                    return null;
                }
                //check for 64 bit operating system
                if (Environment.Is64BitOperatingSystem == true)
                {
                    // A 64-bit OS running this in a 32-bit process is refused before any query
                    // runs, and the open connection is closed so the caller starts again from a
                    // clean state.
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Database Connection Issue.Restart application and try again!";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                string lcOperatorfilter = string.Empty;
                // The returned string is appended verbatim after the firm and deletion conditions,
                // so an empty result adds no condition and a non-empty one has to carry its own
                // leading space and connector.
                lcOperatorfilter = loVelmera.Loginoperatorfilter("RB_LD_Branchmaster", "Branchcode",0, true);

                // Cases 1 to 3 exclude rows whose isdeleted is set and sort by branchcode; cases
                // 4, 5 and 7 include deleted rows and sort; cases 6 and 8 include deleted rows and
                // do not sort. Any other value leaves cQuery empty.
                switch (tnAngleselection)
                    {
                        case 1:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10, CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster"; 
                            // The firm number is concatenated straight into the SQL text, so its
                            // string form must be a valid literal for the FIRM_ID column.
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery += " and isdeleted IS NULL";
                            cQuery = cQuery + lcOperatorfilter + "";
                            cQuery += " ORDER BY branchcode";
                            break;
                        case 2:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery += " and isdeleted IS NULL";
                            cQuery +=lcOperatorfilter;
                            cQuery += " ORDER BY branchcode";

                            break;
                        case 3:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery += " and isdeleted IS NULL";
                            cQuery +=lcOperatorfilter;
                            cQuery += " ORDER BY branchcode";

                            break;
                        case 4:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery +=lcOperatorfilter;
                            cQuery += " ORDER BY branchcode";
                            break;
                        case 5:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery +=lcOperatorfilter;
                            cQuery += " ORDER BY branchcode";
                            break;
                        case 6:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery +=lcOperatorfilter;
                            break;
                        case 7:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery +=lcOperatorfilter;
                            cQuery += " ORDER BY branchcode";
                            break;
                        case 8:
                            cQuery = " Select Day_id,Firm_id,Branchcode,Description,Locationtype,BranchExternalCode,ExtField01,ExtField02,ExtField03,ExtField04,ExtField05,ExtField06,ExtField07,ExtField08,ExtField09,ExtField10,CreatedBy,CreatedDate,CreatedTime,IpAddress,ModifiedBy,ModifiedDate,ModifiedTime,EditStatus,SyncRowID,SyncCreatedOn,SyncLastPushedOn,SyncPulledOn,SyncJobId From RB_LD_BranchMaster";
                            cQuery += " Where FIRM_ID = " + loVelmera.gcFirmnumber;
                            cQuery +=lcOperatorfilter;
                            break;
                    }
                 
                // The adapter is stored on the shared object, replacing any adapter from an
                // earlier call.
                loVelmera.moDataadapter = new OracleDataAdapter(cQuery, loVelmera.gcConn  );
                loVelmera.moDataadapter.Fill(dt);
             
                // Closing here after Fill is what forces the caller to reopen the connection for
                // the next call.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // On success the row count is reported through the error-message field, for
                // example 12 rows gives "datarows12", so callers reading that field must not treat
                // every non-empty value as an error.
                loVelmera.gcErrormessage = "datarows" + dt.Rows.Count;

                return dt;
            }
            catch (Exception oException)
            {

                string lcErrorlocation = string.Empty;

                // Regex.IsMatch and Regex.Match with the plain pattern "in" find the same first
                // position as IndexOf("in"), since the pattern has no special characters. A match
                // at position 0 is skipped and leaves the location empty.
                if (System.Text.RegularExpressions.Regex.IsMatch(oException.StackTrace, "in"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(oException.StackTrace, "in").Index > 0)
                    {
                        // The text kept starts six characters after the first "in"; for example,
                        // if "in" sits at index 10, the location is everything from index 16 to
                        // the end of the stack trace.
                        lcErrorlocation = oException.StackTrace.Substring(oException.StackTrace.IndexOf("in", 0) + 6);
                    }
                }

                // GetCurrentMethod inside this catch gives the name of this method, so the message
                // records which routine failed along with the exception text and the extracted
                // location.
                loVelmera.gcErrormessage = "Exception Message:" + oException.Message + System.Environment.NewLine + "Method Name: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " :Num" + lcErrorlocation;
                //Write Stack Trace.
                
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, oException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", cQuery);
                // The connection is closed after logging so that a failure partway through, such
                // as during Fill, does not leave it open; the null return tells the caller to read
                // gcErrormessage.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;
            }
        }
    }
}
