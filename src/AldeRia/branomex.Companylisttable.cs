/*
 * Builds and runs an Oracle query that returns a two-column table of company codes and names for
 * the firm in loVelmera.gcFirmnumber, choosing the lookup business classes by the absolute value
 * of tnAngleselection. Before querying, it requires an open loVelmera.gcConn and a process whose
 * bitness matches the operating system; if either check fails, it sets loVelmera.gcErrormessage
 * and returns null. The chosen SQL text, with tcMainstring and tcSubstring appended in most cases,
 * is filled into a new DataTable through an adapter stored on loVelmera.moDataadapter. Every
 * outcome reports through loVelmera.gcErrormessage, and exceptions also close the connection and
 * go to the error log with the SQL text.
 */
#pragma warning disable RCS1036, RCS1007, RCS1057, CS8019, CS8361
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Linq;
using Microsoft.VisualBasic;

using IndexOutOfRangeException = System.IndexOutOfRangeException;
using vbCrLf = Microsoft.VisualBasic.Constants;
using OdbcException = System.Data.Odbc.OdbcException;
using OdbcConnection = System.Data.Odbc.OdbcConnection;
using OdbcCommand = System.Data.Odbc.OdbcCommand;
using Oracle.DataAccess.Client;
namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Returns the filled table on success and null (the DataTable default) on every failure
        /// path, so callers must check for null and read loVelmera.gcErrormessage for the reason.
        /// </summary>
        public DataTable getcompanylisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            // Initialised to empty so the catch block can still log it when the failure happens
            // before any SQL is built.
            string lcSqlstring = string.Empty;
            DataTable loDbfCursor;
            try
            {
                // The method only uses a connection that is already open; it never opens one
                // itself.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "DATABASE ERROR: DATABASECONNECTIONERROR ON ALDERIA.getcompanylisttable";
                    return default;
                }

                // A 32-bit process on a 64-bit OS is rejected, and the connection is closed before
                // returning, whereas the success path leaves it open.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "PROCESS ERROR: INCOMPATIBLE X86 RESTRICTION - Re-Enable .32Bit Support for App Pools via IIS";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return default;
                }

                loDbfCursor = new DataTable();
                // The sign is ignored, so -7 and 7 build the same query; int.MinValue has no
                // positive counterpart, so Math.Abs throws OverflowException, which the catch
                // below handles. A value matching no case leaves lcSqlstring empty when the
                // command is created.
                int lnAngleselection = Math.Abs(tnAngleselection);
                switch (lnAngleselection)
                {
                    // Each case selects distinct STR_LookupValue and trimmed STR_Description as
                    // CompanyCode and CompanyName from structureversionlookup, restricted to the
                    // firm through :pFirmnumber, and differs only in which
                    // STR_AttributeBusinessClass values it admits. Selections 1 and 2 share one
                    // filter.
                    case 1: // SERVICE ORDERS (01,02 service order only)
                    case 2: // CUSTOMER COMPLAINTS (02 only) 
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e011' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            // tcMainstring and tcSubstring are appended verbatim right after the
                            // placeholder, so each must begin with its own space and connector,
                            // such as " AND ..." or " ORDER BY ...", to form valid SQL.
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 3: // INQUIRY OTHER (Any business class) 
                    case 9: // INQUIRY OTHER (Any business class) 
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            // '1'='1' is always true, so selections 3 and 9 apply no
                            // business-class restriction and only the firm condition narrows the
                            // rows.
                            lcSqlstring += " FROM structureversionlookup WHERE '1'='1'";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 4:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName  ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e012' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 5:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE (STR_AttributeBusinessClass='e011' OR STR_AttributeBusinessClass='e012') ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 6:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e015' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 7:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName  ";
                            // Selection 7 widens selection 5 with e015, e027 and e154; the
                            // parentheses matter because AND binds tighter than OR, and without
                            // them the firm condition would apply only to the last class.
                            lcSqlstring += " FROM structureversionlookup WHERE (STR_AttributeBusinessClass='e011' OR STR_AttributeBusinessClass='e012' OR ";
                            lcSqlstring += "  STR_AttributeBusinessClass='e015' OR STR_AttributeBusinessClass='e027' OR STR_AttributeBusinessClass='e154') ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 8:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " from structureversionlookup WHERE STR_AttributeBusinessClass IN ('e084','e022','e049','e050','e051','e159','e155','e247') ";
                            lcSqlstring += " AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 10:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e018' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            break;
                        }

                    case 11:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e037' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    case 12:
                        {
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode,";
                            lcSqlstring += " trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass='e061' ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber";
                            lcSqlstring = lcSqlstring + tcMainstring + tcSubstring;
                            break;
                        }

                    // Add company descriptions (should be tables in website)
                    case 13:
                        {
                            // Selection 13 admits the union of the classes from selections 7, 8,
                            // 11 and 12, which already cover those of 1, 2, 4, 5 and 6; e018 from
                            // selection 10 is not included.
                            lcSqlstring = "SELECT DISTINCT STR_LookupValue AS CompanyCode, trim(STR_Description) AS CompanyName ";
                            lcSqlstring += " FROM structureversionlookup WHERE STR_AttributeBusinessClass IN ('e011',";
                            lcSqlstring += "'e012',";
                            lcSqlstring += "'e015',";
                            lcSqlstring += "'e027',";
                            lcSqlstring += "'e154',";
                            lcSqlstring += "'e037',";
                            lcSqlstring += "'e061',";
                            lcSqlstring += "'e084',";
                            lcSqlstring += "'e022',";
                            lcSqlstring += "'e049',";
                            lcSqlstring += "'e050',";
                            lcSqlstring += "'e051',";
                            lcSqlstring += "'e159',";
                            lcSqlstring += "'e155',";
                            lcSqlstring += "'e247') ";
                            lcSqlstring = lcSqlstring + "AND STR_GroupCode=:pFirmnumber" + tcMainstring + tcSubstring;
                            break;
                        }

                    case 99:
                        {
                            // Selection 99 reads st01_LMHasExplanation instead, taking trimmed
                            // Legacyid and Descrshort as code and name for rows whose IsDeleted is
                            // null and whose trimmed Descrlong equals the firm. It keeps only
                            // codes that also appear as STR_LookupValue for that firm in
                            // structureversionlookup.
                            lcSqlstring = "SELECT DISTINCT trim(Legacyid) AS CompanyCode,";
                            lcSqlstring += " trim(Descrshort) AS CompanyName ";
                            lcSqlstring += " FROM st01_LMHasExplanation WHERE IsDeleted IS NULL ";
                            lcSqlstring = lcSqlstring + " AND trim(Descrlong)=:pFirmnumber";
                            lcSqlstring += " AND trim(Legacyid) IN (SELECT STR_LookupValue FROM structureversionlookup";
                            lcSqlstring = lcSqlstring + " WHERE STR_GroupCode=:pFirmnumber";
                            lcSqlstring += ")";
                            // Here the caller strings are joined with separating spaces, so unlike
                            // the other cases they need no leading space of their own.
                            lcSqlstring = lcSqlstring + " " + tcMainstring + " " + tcSubstring;
                            break;
                        }
                }

                // The command runs on the shared connection held by loVelmera.
                var loCommand = new OracleCommand(lcSqlstring, loVelmera.gcConn);
                // Binding by name lets the single pFirmnumber parameter fill every :pFirmnumber
                // placeholder, including both occurrences in selection 99; ODP.NET otherwise binds
                // parameters by position.
                loCommand.BindByName = true;
                loCommand.Parameters.Add("pFirmnumber", loVelmera.gcFirmnumber);
                loVelmera.moDataadapter = new OracleDataAdapter(loCommand);
                // Because gcConn is already open, Fill uses it as is and leaves it open
                // afterwards.
                loVelmera.moDataadapter.Fill(loDbfCursor);
                // On success the message carries the row count, such as "ROWS RETURNED: 0" for an
                // empty result, so callers can tell an empty table from a failure, which returns
                // null.
                loVelmera.gcErrormessage = ("ROWS RETURNED: ") + loDbfCursor.Rows.Count;
                return loDbfCursor;
            }

            catch (Exception loError)
            {
                int lnLineNumber = 0;
                // A stack trace carries ":line N" only when debug symbols are available; without
                // them lnLineNumber stays 0 in the message.
                if (Regex.IsMatch(loError.StackTrace, @":line (\d+)"))
                {
                    var loMatch = Regex.Match(loError.StackTrace, @":line (\d+)");
                    if (Conversion.Val(loMatch.Index) > 0)
                    {
                        lnLineNumber = Convert.ToInt32(loMatch.Groups[1].Value);
                    }
                }

                // MethodBase.GetCurrentMethod().Name puts this method's own name into the message.
                loVelmera.gcErrormessage = "CATCH ERROR: " + loError.Message + Environment.NewLine + "GETTING A PROBLEM ON PROCEDURE " + MethodBase.GetCurrentMethod().Name + " APPLICATION LINE " + lnLineNumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The user id and login IP address are joined into one logging argument, and
                // lcSqlstring is empty if the exception was thrown before the switch assigned it.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstring);
                return default;
            }
        }
    }
}
