/*
 * Loads client sub-information into a DataTable for a financestmt report by building a query from
 * resource-table fragments and filling it through an OracleDataAdapter on the shared loVelmera
 * connection. The method first checks that the connection is open and that a 64-bit OS is not
 * running a 32-bit process. It then builds up to two branch-filter fragments from loVelmera's
 * branch id, sub-branch arrays and filter flags, and appends them to the statement. The connection
 * is closed on every exit after the first check, so callers must reopen gcConn before each call.
 * Any failure returns null, with loVelmera.gcErrormessage explaining why.
 */
using System;
using Velmera;
using System.Data;
using Oracle.DataAccess;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Diagnostics;
using System.Security.Cryptography;
using Brokerage;

namespace financialstatement
{
    public partial class financestmt
    {
        public System.Data.DataTable getClientsubInformation(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            System.Data.DataTable loDatatable = new System.Data.DataTable();
            string lcSqlstmt = string.Empty;

            try
            {

                // The connection is required open on entry; here it is left untouched, unlike
                // every later exit, which closes it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is refused before any query is built; the
                // connection is closed so it is not left open after the null return.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                string lcWhere = "";
                string lcWhere2 = "";
                // Branch filtering applies only when the branch id's first character matches
                // resource 326 and the id is not exactly resource 329; otherwise both fragments
                // stay empty and the query is unfiltered by branch.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {

                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {

                        if (loVelmera.gnSubho == 1)
                        {
                            int x = 0;
                            lcWhere = ResourceStringTable.ReadString(403);
                            // Joins each sub-branch entry, wrapped between resources 92134 and
                            // 386, with resource 391 while the next entry is non-blank. The first
                            // blank entry ends the list: resource 400 is appended and the loop
                            // stops. Example: {"A","B"," "} gives 403, seg(A), 391, seg(B), 400.
                            // If no blank entry follows the last element, resource 400 is not
                            // added.
                            for (x = 0; x <= loVelmera.gaSubbranchho.Length - 1; x++)
                            {
                                lcWhere = lcWhere + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[x] + ResourceStringTable.ReadString(386);
                                if (x + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[x + 1].Trim() != string.Empty)
                                    {

                                        lcWhere = lcWhere + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {

                                        lcWhere = lcWhere + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }


                            // The second fragment is built only if at least one filter flag is 1.
                            // The same flags decide the prefix for every element, because none of
                            // them changes inside the loop.
                            if (loVelmera.gnFamilyfilter == 1 ||
                                loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 ||
                                loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 ||
                                loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 ||
                                loVelmera.gnCrossdealerfilter == 1)
                            {
                                x = 0;
                                lcWhere2 += ResourceStringTable.ReadString(403);
                                for (x = 0; x <= loVelmera.gaSubbranchcode.Length - 1; x++)
                                {
                                    // The first set flag wins in this order: family, sub-family,
                                    // dealer, current dealer, cross dealer, team leader,
                                    // introducer. This differs from the order tested above. The
                                    // final else is reached only when the relationship flag alone
                                    // is set.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + (ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386));
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {

                                        // The cross-dealer form puts the same sub-branch code in
                                        // twice, on either side of resource 174760.
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[x] + ResourceStringTable.ReadString(386);
                                    }
                                    // Same joining rule as the first loop: resource 391 between
                                    // non-blank neighbours, resource 400 and stop at the first
                                    // blank entry.
                                    if (x + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[x + 1].Trim() != string.Empty)
                                        {

                                            lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {

                                            lcWhere2 = lcWhere2 + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {

                            // Without sub-branch head-office mode, a single fragment around
                            // gcBranchcode is used and lcWhere2 stays empty.
                            lcWhere = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813);
                        }
                    }
                }
                int lnAngleselection = tnAngleselection;
                // Only angle selection 6 builds a statement; for any other value lcSqlstmt is
                // still empty when it reaches the adapter.
                if (lnAngleselection == 6)
                {
                    lcSqlstmt += ResourceStringTable.ReadString(771798);
                    lcSqlstmt += ResourceStringTable.ReadString(771885);
                    lcSqlstmt += ResourceStringTable.ReadString(771980);
                    lcSqlstmt += ResourceStringTable.ReadString(772065);
                    // The firm number and the financial year are joined straight into the SQL
                    // text, not bound as parameters, so their values become part of the statement.
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(772160) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcSqlstmt += ResourceStringTable.ReadString(772235);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(772338) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcSqlstmt = lcSqlstmt + ResourceStringTable.ReadString(772399) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);

                    lcSqlstmt += ResourceStringTable.ReadString(772480);
                    // Caller text comes first, then the branch fragment and then the filter
                    // fragment. Each fragment must begin with its own connective for the result to
                    // be valid.
                    lcSqlstmt = lcSqlstmt + tcMainstring + lcWhere + lcWhere2;


                }


                // The adapter is stored on loVelmera and replaces any adapter left by an earlier
                // call, so it stays reachable after this method returns.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstmt, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // On success gcErrormessage holds resource 16686 followed by the row count, so the
                // field carries a status message even when the call succeeds.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception ex)
            {

                string lcLinenumber = string.Empty;
                // Tries to recover a line number from the stack trace. Only when pattern 16693
                // matches after position 0 does it take the text starting 6 characters past the
                // first occurrence of resource 16704; otherwise lcLinenumber stays empty.
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }

                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodInfo.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log gets the method name, stack trace, composed message, firm number and
                // whatever SQL text was built before the failure, which may be partial or empty.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(753499) + MethodInfo.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcSqlstmt);
                return null;
            }

        }

    }


}
