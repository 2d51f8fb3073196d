/*
 * Loads zonal, distributor, region and branch master lists from an Oracle database into
 * DataTables. Each method builds one SELECT by string concatenation and fills it through an
 * OracleDataAdapter kept on the shared branomex object. Every method expects branomex.gcConn to be
 * open already and reports its outcome through gcErrormessage. Early exits and exceptions return
 * null, and so does an empty result in every method except getBranchmaster. The zonal, region and
 * distributor queries narrow rows by the login branch's filter arrays or codes and leave the
 * connection open after returning rows. The branch query takes its restriction from
 * Loginoperatorfilter and closes the connection after every fill.
 */
using System;
using System.Data;
using Velmera;
namespace Velrevel
{
    public partial class Brisalioexternal
    {

        #region Zonalmaster
        /// <summary>
        /// Returns zones as REF_CODE, REF_DESC, E_ACTIVE, MAPCODE and SAPCODE plus the raw code,
        /// sorted by description. On success gcErrormessage holds the row count.
        /// </summary>
        public DataTable getZonalmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, branomex loVelmera)
        {
            DataTable loData = new DataTable();
            string lcSqlcmd = string.Empty;
            try
            {
                // Opening the connection is the caller's job. A closed connection yields null with
                // a message and is not reopened or closed here.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection state is close, pls try again";
                    goto goFunction;
                }

                // A 32-bit process on a 64-bit OS is refused and the connection is closed, so the
                // caller must reopen it before retrying.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "App is open is 32 bit environment, pls open in 64 bit mode";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        goto goFunction;
                    }
                }
                string lcGetZonalCondition = "";
                // Filtering applies only to login branches whose id starts with O, other than
                // OZNMBR. Every other branch, OZNMBR included, gets all zones.
                if (loVelmera.gcBranchid.Substring(0, 1) == "O")
                {
                    if (loVelmera.gcBranchid != "OZNMBR")
                    {
                        // With gnSubho equal to 1 the filter array becomes an IN list. The first
                        // element is always added, and each later one is added until the first
                        // blank entry, which closes the list. Example: {"Z1","Z2"," ","Z9"} gives
                        // IN ('Z1','Z2').
                        if (loVelmera.gnSubho == 1)
                        {
                            int k = 0; lcGetZonalCondition = " IN (";
                            for (k = 0; k <= loVelmera.gaZonalfilter.Length - 1; k++)
                            {
                                lcGetZonalCondition = lcGetZonalCondition + "'" + QuoteSqlText(loVelmera.gaZonalfilter[k]) + "'";
                                if (k + 1 <= loVelmera.gaZonalfilter.Length - 1)
                                {
                                    if (loVelmera.gaZonalfilter[k + 1].Trim() != string.Empty)
                                    {
                                        lcGetZonalCondition += ",";
                                    }
                                    else
                                    {
                                        lcGetZonalCondition += ")";
                                        break;
                                    }
                                }
                            }
                            // If no blank entry stopped the loop, the list is still open, so the
                            // closing parenthesis is added here. For a one-element array {"Z1"}
                            // the result is IN ('Z1').
                            if (!lcGetZonalCondition.EndsWith(")")) lcGetZonalCondition += ")";
                        }
                        else if (!string.IsNullOrWhiteSpace(loVelmera.gcZonalcode))
                        {
                            // Outside sub-HO mode a non-blank gcZonalcode gives an equality test.
                            // A blank one leaves the condition empty, so the query is unfiltered.
                            lcGetZonalCondition = "='" + QuoteSqlText(loVelmera.gcZonalcode) + "'";
                        }
                    }
                }

                // Only selection 1 builds SQL. Any other value leaves lcSqlcmd empty when it
                // reaches the adapter.
                switch (tnAngleselection)
                {
                    case 1:



                        lcSqlcmd = "SELECT  ";

                        lcSqlcmd += "ACODE as REF_CODE";
                        lcSqlcmd += ", ANAME as REF_DESC";
                        lcSqlcmd += ", CACTIVE as E_ACTIVE";
                        // MAPCODE and SAPCODE are empty placeholders, so the columns match the
                        // reference layout that getRegionmaster also returns.
                        lcSqlcmd += ", '' as MAPCODE";
                        lcSqlcmd += ", '' as SAPCODE ";
                        lcSqlcmd += "  , Acode  ";

                        lcSqlcmd += "FROM    ";

                        lcSqlcmd += " ZONALMASTER  ";
                        // tcMainstring is inserted as-is inside upper(), so it must name a column
                        // or expression. The filter values are compared as given, not upper-cased,
                        // so only upper-case codes can match. No WHERE clause is added when the
                        // condition is empty.
                        lcSqlcmd += lcGetZonalCondition == "" ? "" : " WHERE upper(" + tcMainstring + ") " + lcGetZonalCondition;

                        lcSqlcmd += " ORDER BY  ";

                        // Orders by the second selected column, REF_DESC.
                        lcSqlcmd += " 2 ";



                        break;
                }

                // The adapter is stored on loVelmera and replaced on each call, so it always holds
                // the last query run by any of these methods.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loData);
                // No rows counts as a failure here: the connection is closed and null is returned
                // instead of the empty table.
                if (loData.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Data not found";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    goto goFunction;
                }
                // On success the message carries the row count and the connection stays open for
                // the caller.
                loVelmera.gcErrormessage = "Record count = " + loData.Rows.Count.ToString();
                return loData;
            }
            catch (Exception ex)
            {
                int lnlineno = 0;
                // Without the Multiline option the pattern matches only a line number at the very
                // end of the trace. That is this method's own frame, so the number points at the
                // statement here that threw or called the throwing code. Without file info
                // lnlineno stays 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line \d+$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line \d+$").Index > 0)
                    {
                        lnlineno = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)$").Groups[1].Value);
                    }
                }
                // The function name comes from reflection, so it is this method's own name, such
                // as getZonalmaster.
                loVelmera.gcErrormessage = @"Error Message  : " + ex.Message + System.Environment.NewLine + @"Function Name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + @"
Line No :" + lnlineno;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // All four methods log under the same fixed tag, so the method name inside
                // gcErrormessage is what tells them apart. User id and IP are joined into one
                // argument, and the SQL text built so far is logged too.
                loVelmera.WriteToErrorLog("Brisalioexternalgetrefmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);
            }
        // Every early exit and the catch path end here and return null, with gcErrormessage giving
        // the reason.
        goFunction:
            return null;
        }
        #endregion


        #region Dealermaster
        /// <summary>
        /// Returns distributors linked to branches of the current firm and financial year, one row
        /// per distributor, branch id and mapping flags, sorted by distributor name. Unlike the
        /// zonal and region methods it keeps the source column names.
        /// </summary>
        public DataTable getDealermaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring,
               string tcSubstring, branomex loVelmera)
        {
            DataTable loData = new DataTable();
            string lcSqlcmd = string.Empty;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection state is close, pls try again";
                    goto goFunction;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "App is open is 32 bit environment, pls open in 64 bit mode";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        goto goFunction;
                    }
                }
                // The condition text starts with AND because it is appended after the firm and
                // year tests in the query below.
                string lcGetSubhoCondition = "";
                if (loVelmera.gcBranchid.Substring(0, 1) == "O")
                {
                    if (loVelmera.gcBranchid != "OZNMBR")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            // The IN list follows the same rule as the zonal filter but reads
                            // gaSubbranchho. The first element is always taken, and later ones are
                            // taken up to the first blank entry, where the list is closed.
                            int k = 0; lcGetSubhoCondition = "  AND DISTRIBUTORMASTER.DISTCODE IN (";
                            for (k = 0; k <= loVelmera.gaSubbranchho.Length - 1; k++)
                            {
                                lcGetSubhoCondition = lcGetSubhoCondition + "'" + QuoteSqlText(loVelmera.gaSubbranchho[k]) + "'";
                                if (k + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[k + 1].Trim() != string.Empty)
                                    {
                                        lcGetSubhoCondition += ",";
                                    }
                                    else
                                    {
                                        lcGetSubhoCondition += ")";
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside sub-HO mode the result narrows to the single distributor
                            // whose code equals gcBranchcode.
                            lcGetSubhoCondition = "  AND DISTRIBUTORMASTER.DISTCODE='" + QuoteSqlText(loVelmera.gcBranchcode) + "'";
                        }
                    }
                }
                switch (tnAngleselection)
                {

                    case 1:
                        lcSqlcmd = "SELECT /* REPORTMENU / MASTERREPORTS / Brisalio / ZONALMASTER */ ";
                        lcSqlcmd += "  * ";
                        lcSqlcmd += "FROM    ";
                        lcSqlcmd += "  ( ";
                        lcSqlcmd += " SELECT  ";
                        lcSqlcmd += "  DISTRIBUTORMASTER.DISTCODE   ";
                        lcSqlcmd += " , DISTRIBUTORMASTER.DISTNAME   ";
                        lcSqlcmd += " , DISTRIBUTORMASTER.ACTIVE as distactive";
                        // Columns outside the GROUP BY are wrapped in Max. When a distributor maps
                        // to several SAP or branch codes, only the largest value appears.
                        lcSqlcmd += "  ,Max(branchdistmap.SAPCODE) SAPCODE   ";
                        lcSqlcmd += " , branchdistmap.BRNID  ";
                        lcSqlcmd += " , Max( branchdistmap.branchcode ) branchcode   ";
                        lcSqlcmd += " , '',''   ";
                        lcSqlcmd += " , BRANCHDISTMAP.DUMMY_BRANCHCODE   ";
                        lcSqlcmd += " , BRANCHDISTMAP.ACTIVE   ";
                        lcSqlcmd += " , Max(branchmaster.cpbasic) CPBASIC   ";
                        lcSqlcmd += " FROM    ";
                        lcSqlcmd += "  branchdistmap  ";
                        lcSqlcmd += " INNER JOIN   ";
                        lcSqlcmd += "  DISTRIBUTORMASTER   ";
                        lcSqlcmd += "  ON    ";
                        // Distributors are matched to the mapping table by name rather than code,
                        // so a name that differs on either side drops the row.
                        lcSqlcmd += "  DISTRIBUTORMASTER.DISTNAME=branchdistmap.branchname   ";
                        lcSqlcmd += " INNER JOIN   ";
                        lcSqlcmd += "  BRANCHMASTER   ";
                        lcSqlcmd += "  ON    ";
                        lcSqlcmd += "  branchmaster.BRNID=branchdistmap.BRNID   ";
                        // The firm number is quoted through QuoteSqlText, so a quote inside it
                        // cannot end the literal early.
                        lcSqlcmd = lcSqlcmd + " WHERE branchmaster.Fmcode='" + QuoteSqlText(loVelmera.gcFirmnumber) + "'";
                        // gnFinancialyear is appended without quotes, as a number.
                        // lcGetSubhoCondition follows directly and is empty for branches outside
                        // the O rule.
                        lcSqlcmd = lcSqlcmd + " AND branchmaster.yearcode=" + loVelmera.gnFinancialyear + lcGetSubhoCondition;
                        lcSqlcmd += " Group by DISTRIBUTORMASTER.DISTCODE, DISTRIBUTORMASTER.DISTNAME, DISTRIBUTORMASTER.ACTIVE, BRANCHDISTMAP.BRNID, BRANCHDISTMAP.DUMMY_BRANCHCODE, BRANCHDISTMAP.ACTIVE  ";
                        lcSqlcmd += " ) ";
                        lcSqlcmd += " ORDER BY  ";
                        // Sorts by the second column of the outer select, DISTNAME.
                        lcSqlcmd += " 2   ";
                        break;
                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loData);
                // As with zones, an empty result closes the connection and returns null rather
                // than an empty table.
                if (loData.Rows.Count == 0)
                {
                    
                    loVelmera.gcErrormessage = "Data not found";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    goto goFunction;
                }
                loVelmera.gcErrormessage = "Record count = " + loData.Rows.Count.ToString();
                return loData;
            }
            catch (Exception ex)
            {
                int lnlineno = 0;
                // Line number extraction, message format, connection close and logging follow the
                // same rules as in getZonalmaster.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line \d+$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line \d+$").Index > 0)
                    {
                        lnlineno = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)$").Groups[1].Value);
                    }
                }
                loVelmera.gcErrormessage = @"Error Message  : " + ex.Message + System.Environment.NewLine + @"Function Name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + @"
Line No :" + lnlineno;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                loVelmera.WriteToErrorLog("Brisalioexternalgetrefmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);
            }
        goFunction:
            return null;
        }
        #endregion

        #region Regionmaster
        /// <summary>
        /// Does the same work as getZonalmaster against REGIONMASTER. It uses gaRegionfilter and
        /// gcRegioncode for the filter and returns the same reference columns.
        /// </summary>
        public DataTable getRegionmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring,
              string tcSubstring, branomex loVelmera)
        {
            DataTable loData = new DataTable();
            string lcSqlcmd = string.Empty;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection state is close, pls try again";
                    goto goFunction;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "App is open is 32 bit environment, pls open in 64 bit mode";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        goto goFunction;
                    }
                }
                string lcGetRegionCondition = "";
                if (loVelmera.gcBranchid.Substring(0, 1) == "O")
                {
                    if (loVelmera.gcBranchid != "OZNMBR")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            int k = 0; lcGetRegionCondition = " IN (";
                            // Example: {"R1"," "} gives IN ('R1'), because the blank second entry
                            // closes the list and breaks out.
                            for (k = 0; k <= loVelmera.gaRegionfilter.Length - 1; k++)
                            {
                                lcGetRegionCondition = lcGetRegionCondition + "'" + QuoteSqlText(loVelmera.gaRegionfilter[k]) + "'";
                                if (k + 1 <= loVelmera.gaRegionfilter.Length - 1)
                                {
                                    if (loVelmera.gaRegionfilter[k + 1].Trim() != string.Empty)
                                    {
                                        lcGetRegionCondition += ",";
                                    }
                                    else
                                    {
                                        lcGetRegionCondition += ")";
                                        break;
                                    }
                                }
                            }
                            // This covers arrays with no blank entry, where the loop ends without
                            // closing the list.
                            if (!lcGetRegionCondition.EndsWith(")")) lcGetRegionCondition += ")";
                        }
                        else if (!string.IsNullOrWhiteSpace(loVelmera.gcRegioncode))
                        {
                            // A blank gcRegioncode leaves the condition empty, so every region is
                            // returned.
                            lcGetRegionCondition = "='" + QuoteSqlText(loVelmera.gcRegioncode) + "'";
                        }
                    }
                }
                switch (tnAngleselection)
                {

                    case 1:

                        lcSqlcmd = "SELECT  ";
                        lcSqlcmd += "RCODE as REF_CODE";
                        lcSqlcmd += ", RNAME as REF_DESC";
                        lcSqlcmd += ", CACTIVE as E_ACTIVE";

                        lcSqlcmd += ", '' as MAPCODE";
                        lcSqlcmd += ", '' as SAPCODE ";

                        lcSqlcmd += "  , Rcode  ";

                        lcSqlcmd += "FROM  ";
                        lcSqlcmd += " REGIONMASTER  ";
                        // tcMainstring goes raw into upper(), and no WHERE clause is added when
                        // the condition is empty.
                        lcSqlcmd += lcGetRegionCondition == "" ? "" : " WHERE upper(" + tcMainstring + ") " + lcGetRegionCondition;


                        lcSqlcmd += " ORDER BY  ";
                        // Orders by REF_DESC, the second selected column.
                        lcSqlcmd += " 2 ";
                        break;
                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loData);
                // An empty result closes the connection and returns null, the same as the zonal
                // method.
                if (loData.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Data not found";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    goto goFunction;
                }
                loVelmera.gcErrormessage = "Record count = " + loData.Rows.Count.ToString();
                return loData;
            }
            catch (Exception ex)
            {
                int lnlineno = 0;
                // The trailing-line pattern picks this method's own frame, so lnlineno stays 0
                // when the trace has no file info.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line \d+$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line \d+$").Index > 0)
                    {
                        lnlineno = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)$").Groups[1].Value);
                    }
                }
                loVelmera.gcErrormessage = @"Error Message  : " + ex.Message + System.Environment.NewLine + @"Function Name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + @"
Line No :" + lnlineno;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                loVelmera.WriteToErrorLog("Brisalioexternalgetrefmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);
            }
        goFunction:
            return null;
        }
        #endregion

        #region Branchmaster

        /// <summary>
        /// Returns one row per branch with its subregion, region and zonal codes and names, mapped
        /// onto a wide reference layout. Unlike the other methods it closes the connection after
        /// the fill and returns an empty table rather than null when nothing matches.
        /// </summary>
        public DataTable getBranchmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring,
            string tcSubstring, string tcBackend, branomex loVelmera)
        {
            DataTable loData = new DataTable();
            string lcSqlcmd = string.Empty;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection state is close, pls try again";
                    goto goFunction;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "App is open is 32 bit environment, pls open in 64 bit mode";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        goto goFunction;
                    }
                }
                string lcOperatorfilter = string.Empty;
                // The operator filter comes from loVelmera with the table prefixes Branchmaster.
                // and Branchhiremap. Its text is appended after WHERE 1 = 1, so an empty filter
                // still leaves a valid clause.
                lcOperatorfilter = loVelmera.Loginoperatorfilter("Branchmaster.", "Branchhiremap.", 0, true);
                // Any other selection leaves lcSqlcmd empty when it reaches the adapter.
                if (tnAngleselection == 1)
                {
                    lcSqlcmd = "SELECT    ";
                    // Brnid becomes Ref_code, while the acronym is exposed separately as
                    // Branch_code.
                    lcSqlcmd += "Brnid  as Ref_code ";
                    lcSqlcmd += ", BRANCH_ACRONYM	as Branch_code ";
                    lcSqlcmd += ", BRANCH_NAME as Ref_desc ";
                    lcSqlcmd += ", SubRegion_Code as SubAccode";
                    lcSqlcmd += ", SubRegion_Name as SubAcname ";
                    lcSqlcmd += ", Region_Code as Accode";
                    lcSqlcmd += ", Region_Name as Acname ";
                    // Zonal, region and subregion values are renamed into the Dept, Ac and SubAc
                    // columns of the shared layout.
                    lcSqlcmd += ", Zonal_Code as Deptcode";
                    lcSqlcmd += ", Zonal_Name as Deptname ";
                    // BMBM carries the branch's jrcode, and BMBN is the fixed text JUNIOR_MANAGER
                    // rather than a name read from a table.
                    lcSqlcmd += ", BMBM as Regcode ";
                    lcSqlcmd += ", BMBN as Regname ";
                    // Account, map and SAP columns are single-space placeholders here, where the
                    // zonal and region queries use empty strings.
                    lcSqlcmd += ", ' ' as Branch_Ac_Code";
                    lcSqlcmd += ", ' ' as Branch_Ac_Name";
                    lcSqlcmd += ", Branchact as E_Active";
                    lcSqlcmd += ", ' ' as MapCode";
                    lcSqlcmd += ", ' ' as SapCode ";

                    lcSqlcmd += "FROM   ";
                    lcSqlcmd += "  ( ";
                    lcSqlcmd += "    SELECT  ";
                    lcSqlcmd += " Branchmaster.BRNID  ";
                    lcSqlcmd += " , Branchmaster.BRANCH_ACRONYM   ";
                    lcSqlcmd += " , Branchmaster.BRANCH_NAME   ";
                    // Only BRNID, name and acronym are grouped, so every other inner column uses
                    // Max to yield one row per branch.
                    lcSqlcmd += " , Max(Branchmaster.SubRegion_Code) SubRegion_Code , Max(Subregionmaster.SubRegion_Name) SubRegion_Name ";
                    lcSqlcmd += " , Max(Branchmaster.Region_Code) Region_Code, Max(Regionmaster.Region_Name) Region_Name ";
                    lcSqlcmd += " , Max(Branchmaster.Zonal_Code) Zonal_Code, Max(ZONALMASTER.Zonal_Name) Zonal_Name  ";
                    lcSqlcmd += " , Max(Branchmaster.jrcode) BMBM   ";
                    lcSqlcmd += " , 'JUNIOR_MANAGER' BMBN   ";
                    // These literal columns and the extra Max(region_code) are not picked up by
                    // the outer select.
                    lcSqlcmd += " , ' ',''";
                    lcSqlcmd += " , ' ',''";
                    lcSqlcmd += " , Max(Branchmaster.Branchact) Branchact ";
                    lcSqlcmd += " , Max(Branchmaster.region_code)";
                    lcSqlcmd += "  FROM   ";
                    lcSqlcmd += "    BRANCHMASTER   ";
                    lcSqlcmd += "   INNER JOIN   ";
                    // The inner join drops branches whose region code has no REGIONMASTER row.
                    lcSqlcmd += "    REGIONMASTER   ";
                    lcSqlcmd += "  ON   ";
                    lcSqlcmd += "    ( REGIONMASTER.REGION_CODE  =Branchmaster.REGION_CODE      ) ";


                    // The outer joins keep branches with no subregion or zone and leave those
                    // names null.
                    lcSqlcmd += "   LEFT OUTER JOIN   ";
                    lcSqlcmd += "   SUBREGIONMASTER   ";
                    lcSqlcmd += " ON   ";
                    lcSqlcmd += "    ( SUBREGIONMASTER.REGION_CODE   =   Branchmaster.REGION_CODE     AND  SUBREGIONMASTER.SubRegion_Code  =Branchmaster.SubRegion_Code)   ";

                    lcSqlcmd += "   LEFT OUTER JOIN   ";
                    lcSqlcmd += "    ZONALMASTER   ";
                    lcSqlcmd += "  ON   ";
                    lcSqlcmd += "    ( ZONALMASTER.Zonal_Code    =Branchmaster.Zonal_Code     ) ";
                    lcSqlcmd = lcSqlcmd + "  WHERE 1 = 1 " + lcOperatorfilter;
                    lcSqlcmd += "   GROUP BY   ";
                    lcSqlcmd += "    BRANCHMASTER.BRNID   ";
                    lcSqlcmd += "   , BRANCHMASTER.BRANCH_NAME   ";
                    lcSqlcmd += "   , BRANCHMASTER.BRANCH_ACRONYM  ) ";
                    // The outer filter drops rows without a branch id. There is no ORDER BY, so
                    // row order is whatever Oracle returns.
                    lcSqlcmd += "  WHERE BRNID IS NOT NULL ";

                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loData);
                // The connection is closed whether or not rows came back, so a caller that reuses
                // it must reopen it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Zero rows still return the empty table, with the message Record count = 0.
                loVelmera.gcErrormessage = "Record count = " + loData.Rows.Count.ToString();
                return loData;
            }
            catch (Exception ex)
            {
                string lcLineno = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line \d+$"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line \d+$").Index > 0)
                    {
                        // Takes everything after the first ':line ', which belongs to the
                        // innermost frame. With several frames lcLineno holds that number plus the
                        // rest of the trace rather than a single number.
                        lcLineno = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line") + 6);
                    }
                }
                loVelmera.gcErrormessage = "Error Message  : " + ex.Message + Environment.NewLine + @"Function Name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + @"
Line No :" + lcLineno;

                // The user argument is logged empty, and the connection is closed after logging
                // rather than before.
                loVelmera.WriteToErrorLog("Brisalioexternalgetrefmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcSqlcmd);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

            }
        // Reached only from the early exits and the catch block, returning null.
        goFunction:
            return null;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// AB'C becomes AB''C. Null stays null, and concatenating null adds nothing, giving ''.
        /// </summary>
        private static string QuoteSqlText(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
