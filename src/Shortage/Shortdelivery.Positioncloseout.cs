/*
 * Builds one large Oracle query, runs it and returns its rows as a DataTable, or returns null with
 * loVelmera.gcErrormessage set. Positioncloseout first checks the connection, the process bitness
 * and both filter arguments. For qualifying branch logins it then builds branch condition text
 * from the sub-branch arrays and filter flags on loVelmera. It assembles the statement from
 * numbered resource text read through Querytext, splicing in firm number, financial year, date,
 * markup and average values, and fills a table through loVelmera.moDataadapter. The caller must
 * open loVelmera.gcConn first, and every return after that check closes it.
 */
using System;
using System.Data;
using Oracle.DataAccess;
using Oracle.DataAccess.Client;
using Brokerage;

namespace Shortage // Set the namespace
{
    public partial class Shortdelivery
    { 
        /// <summary>
        /// Returns a new table of the query's rows, or null when a precondition fails, the query
        /// finds no rows or anything throws; in each null case gcErrormessage holds the reason.
        /// tcInternalfilter and tcCashsettlementfilter are appended to the statement as raw text,
        /// so they must already be valid query text.
        /// </summary>
        public DataTable Positioncloseout(int tnAngleselection,int tnDatasessionid,string tcBackend,string tcMainstring, string tcSubstring, Int32 tnDratleastavg, string tcInternalfilter, string tcCashsettlementfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, double tnMarkuppercentage, DateTime tdTransactiondate)
        {
            // Starts null so the catch block can log whatever part of the statement was built
            // before a failure; a failure before assembly logs null.
            string sqlStmt = null;
            DataTable loDatatable;
            string lcSubbranchhocode, lcSubbranchcode;
            Int32 lnCtr;

            try
            {
                // The method never opens the connection itself and only uses one the caller
                // opened; this is the one exit that leaves the connection untouched.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
               
                // On a 64-bit OS a 32-bit process is refused; on a 32-bit OS the check is skipped
                // entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                        return null;
                    }
                }


                // Both filters are spliced into the statement verbatim, so an empty one is
                // rejected before any query work starts.
                if(string.IsNullOrEmpty(tcInternalfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1928465);
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }

                if (string.IsNullOrEmpty(tcCashsettlementfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1928546);
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }

                // lcBranchcondition receives the per-sub-branch filter text, while
                // lcBranchcondition1 and lcBranchcondition2 receive sub-branch or single-branch
                // text built with two different prefixes. For logins that fail the tests below all
                // three stay empty, so nothing branch-specific reaches the statement.
                string lcBranchcondition = string.Empty;
                string lcBranchcondition1 = string.Empty;
                string lcBranchcondition2 = string.Empty;
                

                // Branch restrictions apply only when the first character of gcBranchid equals
                // resource 326 and the whole id differs from resource 329. An empty gcBranchid
                // makes Substring throw, which ends in the catch block and returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if(loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        #region Sub Ho
                        // gnSubho == 1 lists every sub-branch head office code; otherwise the else
                        // branch below matches only the login's own gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCtr = 1;
                            lcBranchcondition1 = ResourceStringTable.ReadString(403);
                            lcBranchcondition2 = ResourceStringTable.ReadString(403);

                            // Each code is wrapped in prefix and suffix pieces, and fragment 391
                            // separates it from a following non-blank code. A blank entry ends the
                            // list: fragment 400 is appended, the loop stops and later entries are
                            // ignored. For {"A","B",""} the text is fragment 403, the A part, 391,
                            // the B part, then 400.
                            for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                            {
                                lcSubbranchhocode = loVelmera.gaSubbranchho[lnCtr];

                                lcBranchcondition1 = lcBranchcondition1 + ResourceStringTable.ReadString(332775) + lcSubbranchhocode + ResourceStringTable.ReadString(386);

                                lcBranchcondition2 = lcBranchcondition2 + ResourceStringTable.ReadString(92134) + lcSubbranchhocode + ResourceStringTable.ReadString(386);

                                if (lnCtr + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                    {
                                        lcBranchcondition1 = lcBranchcondition1 + ResourceStringTable.ReadString(391);
                                        lcBranchcondition2 = lcBranchcondition2 + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcBranchcondition1 = lcBranchcondition1 + ResourceStringTable.ReadString(400);
                                        lcBranchcondition2 = lcBranchcondition2 + ResourceStringTable.ReadString(400);
                                        break;
                                    } 
                                }
                            }

                            // Per-sub-branch text is added only when at least one of these eight
                            // flags is set.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(403);

                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    lcSubbranchcode = loVelmera.gaSubbranchcode[lnCtr];

                                    // Only the first set flag in this order picks the prefix:
                                    // family, sub-family, dealer, current dealer, cross dealer,
                                    // team leader, introducer. The final else runs only when the
                                    // relationship flag is the one set, because the outer test
                                    // requires one of the eight.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(416) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(449) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(488) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(738069) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form inserts the same code twice,
                                        // joined by fragment 174760.
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(488) + lcSubbranchcode + ResourceStringTable.ReadString(174760) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(578) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(621) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(672) + lcSubbranchcode + ResourceStringTable.ReadString(386);
                                    }

                                    // Same separator and blank-entry stop rule as the sub-branch
                                    // head office loop above.
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                        {
                                            lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchcondition = lcBranchcondition + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        
                        #endregion
                        else
                        {
                            // Without the sub head office setting, both conditions name just
                            // gcBranchcode and lcBranchcondition stays empty.
                            lcBranchcondition1 = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcBranchcondition2 = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                loDatatable = new DataTable();

                // The statement is the in-order concatenation of these pieces, so reordering calls
                // or ids changes the query. Caller values are inserted as text rather than bound
                // parameters. gcFirmnumber appears between pieces in several places, and
                // tnMarkuppercentage and tnDratleastavg are converted by string concatenation with
                // their default formatting.
                sqlStmt = sqlStmt + Querytext(1928641, 1928690, 1928779, 1928872, 1928963, 1929056, 1929151, 1929256, 1929361, 1929521, 1929677, 1929833, 1929995, 1930147, 1930295, 1930443, 1930593, 1930789);
                sqlStmt = sqlStmt + Querytext(1930854) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1930933) + tcInternalfilter;
                sqlStmt = sqlStmt + Querytext(1931018, 1931091, 1931160, 1931229, 1931306, 1928690, 1928779, 1928872, 1928963, 1931345, 1931436, 1929256, 1931537, 1931695, 1931849, 1932003, 1932163, 1932313, 1932459, 1932605, 1932753, 1932945);
                sqlStmt = sqlStmt + Querytext(1930854) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1933010, 1933093, 1933168, 1933239, 1933310, 1933389, 1933422, 1933503, 1933588, 1933669, 1933754, 1933837, 1933882);
                // The next block repeats this exact fragment sequence, differing only in its
                // leading piece, 416778 instead of 416139.
                sqlStmt = sqlStmt + Querytext(416139, 1933949, 472337, 472410, 1934052, 1934133, 416139, 1934200, 472337, 472410, 1934330, 1934133, 416139, 1933949, 472337, 472410, 1934403);
                sqlStmt = sqlStmt + Querytext(451680, 535948, 1934474, 1933837, 1933882);
                sqlStmt = sqlStmt + Querytext(416778, 1933949, 472337, 472410, 1934052, 1934133, 416778, 1934200, 472337, 472410, 1934330, 1934133, 416778, 1933949, 472337, 472410, 1934403);
                sqlStmt = sqlStmt + Querytext(1934541, 1934592, 1934647, 1934726);
                sqlStmt = sqlStmt + Querytext(1934771) + loVelmera.gcFirmnumber + Querytext(386);
                // The cash settlement filter follows the firm-number piece directly, with nothing
                // added between them.
                sqlStmt = sqlStmt + tcCashsettlementfilter;
                sqlStmt = sqlStmt + Querytext(1934840, 1934875, 1934934, 1934989, 1935044, 1935103, 1935162, 1935259, 1782054, 1935372, 1935475, 1935584, 1935685, 1935768, 1935877, 1935976, 1936057, 1859785, 1936158, 1936386, 1936612, 1936711, 1936843, 1936956, 1937069, 1937253);
                sqlStmt = sqlStmt + Querytext(1937348) + tnMarkuppercentage + Querytext(1937463);
                sqlStmt = sqlStmt + Querytext(1937524);
                sqlStmt = sqlStmt + Querytext(1937555) + tnDratleastavg + Querytext(1937594);
                sqlStmt = sqlStmt + Querytext(1937675);
                sqlStmt = sqlStmt + Querytext(1937722) + tnMarkuppercentage + Querytext(1937872);
                sqlStmt = sqlStmt + Querytext(1937891, 1938087, 1938271);
                sqlStmt = sqlStmt + Querytext(1938324) + tnMarkuppercentage + Querytext(1938474);
                sqlStmt = sqlStmt + Querytext(1938495, 1938572);
                sqlStmt = sqlStmt + Querytext(1938609) + tnMarkuppercentage + Querytext(1938741);
                sqlStmt = sqlStmt + Querytext(1938762);
                sqlStmt = sqlStmt + Querytext(1938831) + loVelmera.gcFirmnumber + Querytext(1187657);
                sqlStmt = sqlStmt + Querytext(1938908) + loVelmera.gcFinancialyear + Querytext(1187657);
                sqlStmt = sqlStmt + Querytext(1938985, 1939110, 1939244, 1939376, 1939506, 1939609, 1939736);
                // The date format comes from resource 6135 and uses the invariant culture, so the
                // text does not vary with the machine's regional settings.
                sqlStmt = sqlStmt + Querytext(1939843) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + Querytext(1939936);
                sqlStmt = sqlStmt + Querytext(1234174, 1939973);
                sqlStmt = sqlStmt + Querytext(1940060) + tnDratleastavg + Querytext(1937594);
                sqlStmt = sqlStmt + Querytext(1940155);
                sqlStmt = sqlStmt + Querytext(1940258) + tnMarkuppercentage + Querytext(1937872);
                sqlStmt = sqlStmt + Querytext(1940464, 1940716, 1940956);
                sqlStmt = sqlStmt + Querytext(1941065) + tnMarkuppercentage + Querytext(1938474);
                sqlStmt = sqlStmt + Querytext(881743, 1941271);
                sqlStmt = sqlStmt + Querytext(1941364) + tnMarkuppercentage + Querytext(1938741);
                sqlStmt = sqlStmt + Querytext(1941552, 1941673, 1941732, 1941803, 1941949, 1942109, 1942261, 1942411);
                sqlStmt = sqlStmt + Querytext(1942476) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1942559, 1942680);
                sqlStmt = sqlStmt + Querytext(1942745) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1942830, 1942949, 1943087);
                // This is the only place the branch texts enter the statement: lcBranchcondition2
                // followed by lcBranchcondition. Both are empty for logins without branch
                // restrictions.
                sqlStmt = sqlStmt + Querytext(1943140) + loVelmera.gcFirmnumber + Querytext(386) + lcBranchcondition2 + lcBranchcondition;
                sqlStmt = sqlStmt + Querytext(1943223);
                // This uses the numeric gnFinancialyear, whereas an earlier piece uses the string
                // gcFinancialyear.
                sqlStmt = sqlStmt + Querytext(1943353) + loVelmera.gnFinancialyear + Querytext(13298);
                sqlStmt = sqlStmt + Querytext(1943446);
                sqlStmt = sqlStmt + Querytext(1943515) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1943600);
                sqlStmt = sqlStmt + Querytext(1943732) + loVelmera.gnFinancialyear + Querytext(13298);
                sqlStmt = sqlStmt + Querytext(1943827);
                sqlStmt = sqlStmt + Querytext(1943898) + loVelmera.gcFirmnumber + Querytext(386);
                sqlStmt = sqlStmt + Querytext(1943983, 1944113, 1944208, 1944356, 1944520, 1944674, 1944828, 1944980, 1945073, 1945219, 1945379, 1945531, 1945685, 1945841, 1946067, 1946287, 1946376, 1946473, 1946566);

                // The adapter is stored on loVelmera, replacing any adapter left there by an
                // earlier call; Fill runs the query on the already open connection.
                loVelmera.moDataadapter = new OracleDataAdapter(sqlStmt, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty result is reported with message 773082 and null, so a null return alone
                // does not tell "no data" from a failure; the caller must read gcErrormessage.
                if (loDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(773082);
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }
                else
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    // DefaultView.ToTable returns a new DataTable built from the view rather than
                    // loDatatable itself.
                    return loDatatable.DefaultView.ToTable();
                }
            }
            catch (Exception exc)
            {
                string lcLinenumber = string.Empty;
                // A line-number suffix is taken only when the stack trace matches pattern 16693
                // somewhere after its start. It is the rest of the trace from six characters past
                // the start of marker 16704.
                if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        lcLinenumber = exc.StackTrace.Substring((exc.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6));
                    }
                }


                // The message joins the exception text, the method name obtained by reflection and
                // the extracted line text. It is logged together with sqlStmt so the statement
                // built so far is recorded.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + exc.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber ;

                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, exc.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), sqlStmt);
                // Closing here keeps the connection closed on every exit once the open check has
                // passed.
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                return null;
            }
        }

        /// <summary>
        /// Concatenates the resource strings for the given ids in argument order. Querytext(a, b)
        /// equals ReadString(a) + ReadString(b), and a call with no ids returns an empty string.
        /// </summary>
        private static string Querytext(params int[] tnStringids)
        {
            string lcText = string.Empty;
            foreach (int lnStringid in tnStringids)
            {
                lcText = lcText + ResourceStringTable.ReadString(lnStringid);
            }
            return lcText;
        }

    }

}
