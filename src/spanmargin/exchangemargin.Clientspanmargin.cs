/*
 * Builds one Oracle query from resource-table text fragments, the caller's filters and the session
 * state held on loVelmera. It runs the query on the shared connection and returns the rows as a
 * DataTable, or returns null after writing a message to gcErrormessage. The steps run in a fixed
 * order: it checks the connection and process bitness, then builds the branch and family
 * restriction fragments from loVelmera's code arrays, then the client and scrip LIKE filters. It
 * then assembles one of three query shapes chosen by tnAngleselection. The connection must already
 * be open on entry, and it is closed afterwards except when the calling method's name matches a
 * resource string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Resources;
using Oracle.DataAccess.Client;
using Brokerage;
namespace spanmargin
{
    public partial class exchangemargin
    {
        /// <summary>
        /// Returns null on every failure path, so callers read loVelmera.gcErrormessage to learn
        /// why; on success the same field holds a record count rather than an error.
        /// </summary>
        public DataTable getClientspanmargin(DateTime tdTransactiondate, int tnAngleselection, string tcClientfilter, string tcScripfilter, string tcMainstring, DateTime tdPreviousdate, Velmera.branomex loVelmera, String tcStartclientcode, String tcEndclientcode, String tcStartclientname, String tcEndclientname)
        {
            // Starts empty so the catch block can pass lcSql to the error log even when the
            // failure happens before any query text has been built.
            string lcSql = "";
            string lcBranchSql; string lcFamilySql;
            // The same counter drives both code-array loops below; each loop resets it to zero.
            int i;
            DataTable dt;
            string lcClientfilter;
            string lcScripfilter;
            try
            {
                // The method never opens the connection itself; a closed connection is a
                // precondition failure and returns null while leaving the connection as it is.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                // A 32-bit process on a 64-bit OS is rejected, and unlike the closed-connection
                // case this path also closes the connection before returning null.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }

                // Both fragments default to empty, so logins that are not restricted branches add
                // nothing to the query at the points where these are spliced in.
                lcBranchSql = "";
                lcFamilySql = "";
                // Only branch ids starting with "B", other than "B00001", are restricted. An empty
                // gcBranchid makes Substring throw, which lands in the catch block and returns
                // null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if (loVelmera.gcBranchid != "B00001")
                    {
                        // With gnSubho set, the restriction is an OR list over gaSubbranchho;
                        // otherwise it is a single join to Branchmaster for gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            // The opening parenthesis is closed inside the loop, at the point
                            // where the list of entries ends.
                            lcBranchSql = "And (";
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                // Each entry is appended after the resource fragment and followed
                                // by a closing single quote, with no quote doubling on the entry
                                // itself.
                                lcBranchSql = lcBranchSql + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[i] + "'";
                                // Looks ahead one slot: a non-blank next entry adds " Or", and a
                                // blank one closes the group and stops. For example, with
                                // {"X","Y",""} the result is "And (" + fragment + "X'" + " Or" +
                                // fragment + "Y'" + " )".
                                if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchSql = lcBranchSql + " Or";
                                    }
                                    else
                                    {
                                        lcBranchSql = lcBranchSql + " )";
                                        break;
                                    }
                                }
                            }

                            // Any one of the eight filter flags switches on a second OR group over
                            // gaSubbranchcode, which is appended after the branch group.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {

                                lcFamilySql = lcFamilySql + "And (";
                                // Every entry uses the same column, chosen by the first set flag
                                // in this order: family, subfamily, dealer, current dealer, cross
                                // dealer, team leader, introducer. Anything else falls to
                                // Branchcode, so a set gnRelationshipfilter alone yields
                                // Cm1.Branchcode comparisons.
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Familycode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.subfamilycode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Dealercode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Curdealercode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Each code contributes two comparisons joined by "or".
                                        // For example, code D1 gives "Cm1.Dealercode='D1' or
                                        // Cm1.Crossdealercode='D1'", which matches on either
                                        // column.
                                        lcFamilySql = lcFamilySql + " Cm1.Dealercode='" + loVelmera.gaSubbranchcode[i] + "' or Cm1.Crossdealercode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Teamcode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Introducercode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcFamilySql = lcFamilySql + " Cm1.Branchcode='" + loVelmera.gaSubbranchcode[i] + "'";
                                    }

                                    // Uses the same look-ahead as the branch loop: the first blank
                                    // entry after index i closes the parenthesis and ends the
                                    // list.
                                    if ((i + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcFamilySql = lcFamilySql + " Or";
                                        }
                                        else
                                        {
                                            lcFamilySql = lcFamilySql + " )";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Here lcBranchSql carries a join rather than an AND condition. It
                            // starts with a comma and its own Where, so it only fits a position
                            // where the FROM list is still open.
                            lcBranchSql = ",Branchmaster Bm1 Where Cm1.Branchcode=Bm1.Branchcode  And Bm1.Bhocode='" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                dt = new DataTable();
                lcClientfilter = string.Empty;
                lcScripfilter = string.Empty;
                // Single quotes are doubled so the value stays inside the SQL literal, and '*' is
                // swapped for a resource fragment. Escape '\\' makes a backslash the LIKE escape
                // character in the SQL text. For example, AB'C* becomes AB''C followed by that
                // fragment.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = " And Codeoriginalcode Like '" + tcClientfilter.Replace("'", "''").Replace("*", ResourceStringTable.ReadString(2128649)) + "' Escape '\\'";
                }
                // The scrip name filter is built the same way as the client filter but uses its
                // own wildcard fragment; the third query shape below never uses it.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcScripfilter = " And Scripname Like '" + tcScripfilter.Replace("'", "''").Replace("*", ResourceStringTable.ReadString(2128753)) + "' Escape '\\'";
                }

                // tnAngleselection picks the query shape: 1 and 2 share most of their text, and
                // every other value, including 0 or a negative number, builds an unrelated query.
                lcSql = "";
                if (tnAngleselection == 1)
                {
                    // The outer query reduces the inner rows to distinct client names, so the
                    // DataTable has a single Clientname column of unique values.
                    lcSql = lcSql + "Select Distinct  Clientname From ";
                    lcSql = lcSql + "(Select Cm.Custname ClientName,Cm.Dpacct From Dmat.CustPosition Cm ,Globalsharedb.Scripmaster Sm Where Cm.Seriescode=Sm.Seriescode ";
                    lcSql = lcSql + ResourceStringTable.ReadString(2128972);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129057);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129140);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    // Both dates are written as eight digits in yyyyMMdd order. The fragments
                    // alternate between the transaction date and tdPreviousdate, so their order in
                    // this block matters: moving a line changes which date lands in which
                    // condition.
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129349);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129456);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129559);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129674);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129785);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129937);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130148);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130211);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130290);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130413);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130211);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(2130474);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130507);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(62292) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130626);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130731);
                    lcSql = lcSql + ResourceStringTable.ReadString(62292) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130802);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130962);
                    // The firm number is inserted as it stands between two fragments.
                    lcSql = lcSql + ResourceStringTable.ReadString(2131077) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131148) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(664446);
                    // tcMainstring is appended verbatim with no quote handling, so the caller must
                    // pass SQL text that is valid at this point of the query.
                    lcSql = lcSql + ResourceStringTable.ReadString(2131233) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(664570) + tcMainstring;
                    lcSql = lcSql + ResourceStringTable.ReadString(2131318);
                    // The branch and family fragments built above are spliced in here and end up
                    // empty for unrestricted logins; the client and scrip filters follow two lines
                    // later.
                    lcSql = lcSql + ResourceStringTable.ReadString(2131435) + lcBranchSql + ResourceStringTable.ReadString(13298) + lcFamilySql;
                    lcSql = lcSql + ResourceStringTable.ReadString(2131544);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131659) + lcClientfilter + ResourceStringTable.ReadString(13298) + lcScripfilter;
                    // A client code range is applied only when both start and end are given; a
                    // start code without an end code is ignored. Quotes in both codes are doubled.
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            lcSql = lcSql + ResourceStringTable.ReadString(2131766) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(2131837) + tcEndclientcode.Replace("'", "''") + "'";
                        }
                    }
                    // The name range also needs both bounds. In this shape it inserts the
                    // financial year before the name comparison.
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            lcSql = lcSql + ResourceStringTable.ReadString(2131892) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcSql = lcSql + ResourceStringTable.ReadString(196868) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(286577) + tcEndclientname.Replace("'", "''") + "'";
                        }
                    }
                    // The closing fragments finish the inner query and the outer Select Distinct;
                    // they must stay after every optional clause above.
                    lcSql = lcSql + ResourceStringTable.ReadString(343987);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131967);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132022);
                    lcSql = lcSql + ResourceStringTable.ReadString(1050026);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132077);
                    lcSql = lcSql + ResourceStringTable.ReadString(1810033);
                    lcSql = lcSql + ResourceStringTable.ReadString(96987);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132132);
                    lcSql = lcSql + ResourceStringTable.ReadString(329054);
                }
                else if (tnAngleselection == 2)
                {
                    // Angle 2 repeats angle 1 with a few fragment ids changed. The two fragments
                    // after 2128972 are swapped, 2132179 replaces 2130962, the range clauses use
                    // other fragments, and the closing fragments differ.
                    lcSql = lcSql + "Select Distinct  Clientname From ";
                    lcSql = lcSql + "(Select Cm.Custname ClientName,Cm.Dpacct From Dmat.CustPosition Cm ,Globalsharedb.Scripmaster Sm Where Cm.Seriescode=Sm.Seriescode ";
                    lcSql = lcSql + ResourceStringTable.ReadString(2128972);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129140);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129057);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129349);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129456);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129559);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129674);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129785);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129302) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129937);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130148);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130211);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130290);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130413);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130211);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130097) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(2130474);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130507);
                    lcSql = lcSql + ResourceStringTable.ReadString(2129223);
                    lcSql = lcSql + ResourceStringTable.ReadString(62292) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130626);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130731);
                    lcSql = lcSql + ResourceStringTable.ReadString(62292) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(661048);
                    lcSql = lcSql + ResourceStringTable.ReadString(2130802);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132179);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131077) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131148) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(664446);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131233) + tdPreviousdate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(664570) + tcMainstring;
                    lcSql = lcSql + ResourceStringTable.ReadString(2131318);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131435) + lcBranchSql + ResourceStringTable.ReadString(13298) + lcFamilySql;
                    lcSql = lcSql + ResourceStringTable.ReadString(2131544);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131659) + lcClientfilter + ResourceStringTable.ReadString(13298) + lcScripfilter;
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            // Uses the same both-bounds rule as angle 1, but with different
                            // fragments around the client codes.
                            lcSql = lcSql + ResourceStringTable.ReadString(2132294) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(2132365) + tcEndclientcode.Replace("'", "''") + "'";
                        }
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            // Unlike angle 1, this name-range clause is built from three fragments
                            // and inserts no financial year.
                            lcSql = lcSql + ResourceStringTable.ReadString(2132420);
                            lcSql = lcSql + ResourceStringTable.ReadString(2132529);
                            lcSql = lcSql + ResourceStringTable.ReadString(2132630) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(1856448) + tcEndclientname.Replace("'", "''") + "'";
                        }
                    }
                    // The first three closing fragments match angle 1; the rest differ, so the
                    // tail of the query is not shared text.
                    lcSql = lcSql + ResourceStringTable.ReadString(343987);
                    lcSql = lcSql + ResourceStringTable.ReadString(2131967);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132022);
                    lcSql = lcSql + ResourceStringTable.ReadString(97164);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132077);
                    lcSql = lcSql + ResourceStringTable.ReadString(97215);
                    lcSql = lcSql + ResourceStringTable.ReadString(96987);
                    lcSql = lcSql + ResourceStringTable.ReadString(835604);
                    lcSql = lcSql + ResourceStringTable.ReadString(1461547);
                }
                else
                {
                    // This shape ignores tcMainstring, tdPreviousdate and the scrip filter. It
                    // uses only the transaction date, the firm number, the financial year and the
                    // branch, family and client filters.
                    lcSql = string.Empty;
                    lcSql = lcSql + ResourceStringTable.ReadString(2132697);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132798);
                    lcSql = lcSql + ResourceStringTable.ReadString(2132891);
                    lcSql = lcSql + ResourceStringTable.ReadString(2133002);
                    lcSql = lcSql + ResourceStringTable.ReadString(2133109);
                    lcSql = lcSql + ResourceStringTable.ReadString(2133281);
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            // When a full name range is given, an extra fragment is inserted
                            // before the date condition, in addition to the name-range clause
                            // added further down.
                            lcSql = lcSql + ResourceStringTable.ReadString(746800);
                        }
                    }
                    lcSql = lcSql + ResourceStringTable.ReadString(2133352) + tdTransactiondate.ToString("yyyyMMdd") + ResourceStringTable.ReadString(6156);
                    // The firm number is followed by a closing single quote, so the fragment
                    // before it must end with the opening quote.
                    lcSql = lcSql + ResourceStringTable.ReadString(2133445) + loVelmera.gcFirmnumber + "'";
                    lcSql = lcSql + ResourceStringTable.ReadString(2133528) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    // The three filters are concatenated with no separator fragment between them,
                    // relying on the leading "And" or comma that each one carries.
                    lcSql = lcSql + lcBranchSql + lcFamilySql + lcClientfilter;
                    if (!string.IsNullOrEmpty(tcStartclientcode))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientcode))
                        {
                            // Uses the same both-bounds rule for client codes as the other shapes,
                            // with this shape's own fragments.
                            lcSql = lcSql + ResourceStringTable.ReadString(2133615) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(2133688) + tcEndclientcode.Replace("'", "''") + "'";
                        }
                    }
                    if (!string.IsNullOrEmpty(tcStartclientname))
                    {
                        if (!string.IsNullOrEmpty(tcEndclientname))
                        {
                            // The name range here adds two fragments, the financial year, and then
                            // the quoted start and end names.
                            lcSql = lcSql + ResourceStringTable.ReadString(2133759);
                            lcSql = lcSql + ResourceStringTable.ReadString(2133864);
                            lcSql = lcSql + ResourceStringTable.ReadString(2133965) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcSql = lcSql + ResourceStringTable.ReadString(2134026) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(286577) + tcEndclientname.Replace("'", "''") + "'";
                        }
                    }
                    // The ending fragments close this shape's query and come after every optional
                    // clause.
                    lcSql = lcSql + ResourceStringTable.ReadString(348722);
                    lcSql = lcSql + ResourceStringTable.ReadString(2134077);
                    lcSql = lcSql + ResourceStringTable.ReadString(2134146);
                }
                // The adapter is stored on loVelmera and replaces any earlier one. Fill runs the
                // query on the already-open connection and adds the columns and rows to dt.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dt);
                // On success the message field carries the row count. For example, 25 rows gives
                // "No. of Records  :  25".
                loVelmera.gcErrormessage = "No. of Records  :  " + dt.Rows.Count;

                // Frame 1 of a fresh stack trace is the method that called this one; its name is
                // upper-cased and trimmed before the comparison.
                System.Diagnostics.StackTrace loStack = new System.Diagnostics.StackTrace();

                // When the caller's name matches the resource string, the connection is left open
                // so that caller can reuse it. Every other caller gets it closed after a
                // successful fill.
                if (loStack.GetFrame(1).GetMethod().Name.ToString().ToUpper().Trim() != ResourceStringTable.ReadString(992873))
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Stays 0 when the stack trace has no line information, and that 0 is what the
                // message reports.
                int lnErrorLine = 0;
                if (Regex.IsMatch(ex.StackTrace, "line"))
                {
                    // Regex "line" is case-sensitive, and a match at index 0 is skipped.
                    if (Regex.Match(ex.StackTrace, "line").Index > 0)
                    {
                        // Reads from 6 characters past the position of resource fragment 16704.
                        // Val parses the leading numeric part and stops at the first non-numeric
                        // character, so "123 at ..." gives 123.
                        lnErrorLine = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                // GetCurrentMethod inside the catch names this method. An example result is
                // "Error:- <message>", a newline, then "Method:- getClientspanmargin , At line:-
                // 0".
                loVelmera.gcErrormessage = "Error:- " + ex.Message + Environment.NewLine + "Method:- " + MethodBase.GetCurrentMethod().Name + " , At line:- " + lnErrorLine + "";
                // The log entry includes lcSql as it stood at the moment of failure, which is
                // empty if the error came before the query was built.
                loVelmera.WriteToErrorLog("LOG_USERTRANSACTION", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSql);
                // Every failure closes an open connection, whichever method called this one,
                // unlike the success path.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // A null return, rather than an empty table, tells the caller that the query
                // failed and that gcErrormessage holds the reason.
                return null;
            }
        }

    }
}
