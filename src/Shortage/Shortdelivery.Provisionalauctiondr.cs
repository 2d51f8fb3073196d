/*
 * Builds and runs the provisional auction delivery report query for the logged-in firm. It first
 * checks the shared connection on loVelmera, the process bitness and the two settlement filters.
 * It then derives branch and sub-branch filter fragments from the branch rights held on loVelmera.
 * The SQL text is assembled from numbered fragments read through ResourceStringTable, joined by
 * Sqlparts and interleaved with caller values, then filled into a DataTable through an Oracle
 * adapter. Failures and empty results return null and leave a message in loVelmera.gcErrormessage,
 * and every exit after the first check closes the connection if it is still open.
 */
using System;
using System.Data;
using System.Text;
using Brokerage;

namespace Shortage
{
    public partial class Shortdelivery
    {


        //*********************** Provisional Auction delivery report / Settlement Shortages*******************//


        /// <summary>
        /// This function produces Provisional Auction delivery report details
        /// </summary>
        /// <param name="tnAngleselection">auction settlement selection(1-Un-Confirmed,2-Confirmed,3-Both)</param>
        /// <param name="tnDatasessionid">database ID</param>
        /// <param name="tcBackend">type of backend(Oracle or MSSQL)</param>    
        /// <param name="tcMainstring">main table</param>
        /// <param name="tcSubstring">sub table</param>
        /// <param name="tnDratleastavg">Dratleastavg</param>
        /// <param name="tcInternalsettlementfilter">internal settlement filters</param>
        /// <param name="tcCashsettlementfilter">cash settlement filters</param>
        /// <param name="loVelmera">branomex</param>
        /// <param name="loAldeRia">aldeRiaclasslibrary</param>
        /// <param name="tnMarkuppercentage">Markuppercentage</param>
        /// <param name="tdTransactiondate">transaction date</param>
        /// <param name="tnApplystdrate">std.rate</param>
        /// <returns>datatable- Provisional Auction delivery report details</returns>

        public DataTable Provisionalauctiondr(int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnDratleastavg, string tcInternalsettlementfilter, string tcCashsettlementfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, double tnMarkuppercentage, DateTime tdTransactiondate, int tnApplystdrate, int tnInternalshortage)
        {
            // Declared outside the try so the catch block can log whatever SQL was built before a
            // failure. It starts as null, and C# string concatenation treats null as empty, so the
            // first += works.
            string lcSql = null;
            string lcBranchnew, lcSubbranchnew, lcSubbranchcodenew;
            int lncond = 0;
            DataTable loDatatable;
            string lcLinenumber;
            try
            {
                // The connection must already be open on entry, because the method never opens it.
                // A connection that is not open returns null at once and is left untouched.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection is empty, Re-login.";
                    return null;
                }
                // Rejects a 32-bit process running on a 64-bit OS. On a 32-bit OS this check
                // passes.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "This is 32-bit program, Please run as a 64-bit processes.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // Both settlement filters are required because each is spliced directly into the
                // query text. A null or empty filter ends the call with a message.
                if (string.IsNullOrEmpty(tcInternalsettlementfilter))
                {
                    loVelmera.gcErrormessage = "Internal settlement can not pass empty.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (string.IsNullOrEmpty(tcCashsettlementfilter))
                {
                    loVelmera.gcErrormessage = "Cash settlement can not pass empty.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // All three filter fragments default to empty. When the user has no branch
                // restriction (the branch id does not start with '^', or is exactly '^^'), they
                // add nothing to the query.
                lcBranchnew = string.Empty;
                lcSubbranchnew = string.Empty;
                lcSubbranchcodenew = string.Empty;
                // An empty gcBranchid makes Substring throw, which the catch block handles by
                // returning null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "^")
                {
                    // you have rights to access only few branches
                    // now fetch those branch values
                    if (loVelmera.gcBranchid != "^^")
                    {
                        // With gnSubho equal to 1, the filters list every sub-branch in
                        // gaSubbranchho; otherwise only the single gcBranchcode is used.
                        if (loVelmera.gnSubho == 1)
                        {
                            lcBranchnew = ResourceStringTable.ReadString(403);
                            lcSubbranchnew = ResourceStringTable.ReadString(403);
                            // Each entry is wrapped in its own opening and closing fragments, and
                            // the separator depends on the next entry. For example, with
                            // gaSubbranchho = {"A", "B", ""}, A is added and fragment 391 follows
                            // because B is non-blank. Then B is added, fragment 400 follows
                            // because the next entry is blank, and the loop stops, so a blank
                            // entry marks the end of the list.
                            for (lncond = 0; lncond <= loVelmera.gaSubbranchho.Length - 1; lncond++)
                            {
                                lcBranchnew = lcBranchnew + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lncond] + ResourceStringTable.ReadString(386);
                                lcSubbranchnew = lcSubbranchnew + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lncond] + ResourceStringTable.ReadString(386);

                                // The bounds check keeps the look-ahead from indexing past the
                                // array. On the last element nothing is appended after the entry.
                                if (lncond + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lncond + 1].Trim() != string.Empty)
                                    {
                                        lcBranchnew += ResourceStringTable.ReadString(391);
                                        lcSubbranchnew += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcBranchnew += ResourceStringTable.ReadString(400);
                                        lcSubbranchnew += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            // The sub-branch code filter is built only when at least one of these
                            // eight flags equals 1.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcSubbranchcodenew += ResourceStringTable.ReadString(403);
                                for (lncond = 0; lncond <= loVelmera.gaSubbranchcode.Length - 1; lncond++)
                                {
                                    // The first flag set in this chain decides the fragment for
                                    // every code, so when several flags are 1 only the earliest
                                    // one here counts; this order differs from the condition
                                    // above. The final else is reached only when
                                    // gnRelationshipfilter is the flag that is set.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer variant inserts the same code twice,
                                        // once before fragment 174760 and once after it.
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcSubbranchcodenew = lcSubbranchcodenew + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lncond] + ResourceStringTable.ReadString(386);
                                    }

                                    // Same look-ahead rule as the branch loop: 391 goes between
                                    // non-blank codes, while 400 is appended at the first blank
                                    // one and the loop stops.
                                    if (lncond + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lncond + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchcodenew += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbranchcodenew += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-branch rights, both branch filters hold the user's own
                            // gcBranchcode, and lcSubbranchcodenew stays empty.
                            lcBranchnew = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcSubbranchnew = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                loDatatable = new System.Data.DataTable();
                // From here the query is concatenated in a fixed order, with stored fragments from
                // Sqlparts alternating with inline values such as the firm number, filters, flags
                // and rates. Each inserted value must stay between the same pair of fragments it
                // sits between now, or the SQL text no longer lines up.
                lcSql += Sqlparts(2023184, 656471, 870351, 2023231, 656560, 656734, 656645, 1876644, 2023330, 837478, 837868, 68987, 2023415, 870596, 69306, 69357, 871424, 911251, 2023516, 2023619, 542448, 282405, 2023740, 68987, 2023870, 1071825, 542448, 2023973, 2024066, 2024135, 2024200, 2024269, 2024340);
                lcSql += ResourceStringTable.ReadString(2024407) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql += Sqlparts(974237, 974346, 2024480, 2024591, 2024686, 2024795, 2024888);
                // lcBranchnew is appended right after the cash settlement filter and its closing
                // fragment. It is empty when no branch restriction applies.
                lcSql += ResourceStringTable.ReadString(2024987) + tcCashsettlementfilter + ResourceStringTable.ReadString(13298) + lcBranchnew;
                lcSql += Sqlparts(2025060, 2025131, 2025202, 2025281, 2025352, 2025427, 2025494, 2025561, 2025632, 2025711, 2025784, 695079, 2023870, 1071825, 542448, 2023973, 2025825, 2025882, 1928690, 1928779, 2025927, 2026010, 1928963, 2026099, 470412);
                // Numeric arguments are inlined through their default ToString, so the query
                // carries their literal text.
                lcSql += ResourceStringTable.ReadString(2026192) + tnInternalshortage + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2026252, 2026339, 2026378, 2026514, 2026581, 2026686);
                lcSql += ResourceStringTable.ReadString(2026789) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcInternalsettlementfilter;
                lcSql += Sqlparts(2026872, 2026993, 2027098);
                // The internal-shortage flag chooses one of two query fragments, and any nonzero
                // value takes the auction fragment.
                if (tnInternalshortage == 0)
                {
                    lcSql += ResourceStringTable.ReadString(2027209); //settlement
                }
                else
                {
                    lcSql += ResourceStringTable.ReadString(2027294);    //auction

                }
                lcSql += Sqlparts(2027446, 2027543, 2027640, 2027755, 2027860, 1112201, 46987, 1792081, 1792158, 1792225, 1792300, 1792379, 1129991, 1129890, 1792462, 2027965, 46908, 2028066, 2028175, 2028288, 2028466, 2028541, 898388);
                // tnApplystdrate recurs at several points below, and tnMarkuppercentage at four.
                // Each occurrence sits in its own fragment pair, so changing how one of them is
                // passed means changing every occurrence.
                lcSql += ResourceStringTable.ReadString(2028624) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2028671, 898877, 2028744);
                lcSql += ResourceStringTable.ReadString(2028823) + tnMarkuppercentage + ResourceStringTable.ReadString(2028858);
                lcSql += Sqlparts(1318758);
                lcSql += ResourceStringTable.ReadString(2028624) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2028671, 898877, 2028744, 2028877, 2028944);
                // tnDratleastavg is inserted only once, here.
                lcSql += ResourceStringTable.ReadString(2028971) + tnDratleastavg + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(139128, 2029006);
                lcSql += ResourceStringTable.ReadString(2029077) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2029156, 687693, 2029259);
                lcSql += ResourceStringTable.ReadString(2029368) + tnMarkuppercentage + ResourceStringTable.ReadString(2028858);
                lcSql += Sqlparts(2029433);
                lcSql += ResourceStringTable.ReadString(2029492) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2029559, 29365, 2029652, 2029751, 2029957, 262234, 2030137);
                lcSql += ResourceStringTable.ReadString(2030206) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2030283, 2030388, 2030465);
                lcSql += ResourceStringTable.ReadString(2030576) + tnMarkuppercentage + ResourceStringTable.ReadString(2030643);
                lcSql += Sqlparts(2030664);
                lcSql += ResourceStringTable.ReadString(2030721) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2030786, 696357, 2030877, 827322, 2030974, 2031013, 2031046);
                lcSql += ResourceStringTable.ReadString(2031099) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2031160, 2031247, 2031306);
                lcSql += ResourceStringTable.ReadString(2031399) + tnMarkuppercentage + ResourceStringTable.ReadString(2030643);
                lcSql += Sqlparts(62586);
                lcSql += ResourceStringTable.ReadString(2031099) + tnApplystdrate + ResourceStringTable.ReadString(2026237);
                lcSql += Sqlparts(2031160, 2031247, 2031306, 392179, 2031448, 2031503, 2031558, 2031639, 2031773, 2031923, 2032055, 2032197, 2032335, 2032481);
                lcSql += ResourceStringTable.ReadString(2032548) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql += Sqlparts(2032615, 2032732, 2032857, 2032972, 2033089);
                lcSql += ResourceStringTable.ReadString(2033160) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                // Besides the firm number, the financial year from loVelmera and the sub-branch
                // code filter built above narrow this part of the query.
                lcSql += ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSql += ResourceStringTable.ReadString(2033227) + lcSubbranchcodenew;
                lcSql += Sqlparts(2033346);
                lcSql += ResourceStringTable.ReadString(2033423) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql += Sqlparts(2033494, 2033605);
                lcSql += ResourceStringTable.ReadString(2033680) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql += Sqlparts(2033749, 2033870);
                lcSql += ResourceStringTable.ReadString(2033937) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql += Sqlparts(2034004, 2034115, 2034152, 2034239, 2034326, 2034417, 2034482);

                // The adapter is stored on loVelmera.moDataadapter, so it stays reachable from
                // that object after the call. Fill runs on the already open connection and leaves
                // it open until the explicit close below.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // An empty result is reported as null with a message rather than as an empty
                // table, so callers check for null and then read gcErrormessage.
                if (loDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No record found ";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // ToTable on the default view returns a new DataTable. No sort or row filter is
                // set here, so it holds the same rows as loDatatable.
                return loDatatable.DefaultView.ToTable();
            }
            catch (Exception loerr)
            {
                // Builds a readable error message. When the stack trace contains "line" after its
                // first character, the text from a fixed offset past the first occurrence is taken
                // as the line information, and it runs to the end of the trace.
                lcLinenumber = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(loerr.StackTrace, "line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(loerr.StackTrace, "line").Index > 0)
                    {
                        lcLinenumber = loerr.StackTrace.Substring(loerr.StackTrace.IndexOf("line", 0) + 6);
                    }
                }
                // GetCurrentMethod yields this method's name, so the message identifies
                // Provisionalauctiondr as the source.
                loVelmera.gcErrormessage = "Error Desc :" + loerr.Message + System.Environment.NewLine + "Function Name :" + System.Reflection.MethodBase.GetCurrentMethod().Name + " line :" + lcLinenumber;




                // The log entry also carries the SQL built so far, which shows how far the
                // assembly got before the failure.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loerr.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), lcSql);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

        /// <summary>
        /// Joins the stored query fragments in the given order
        /// </summary>
        /// <param name="taParts">fragment ids</param>
        /// <returns>the joined query text</returns>
        private static string Sqlparts(params int[] taParts)
        {
            // Appends the fragments in argument order, and a call with no arguments returns an
            // empty string. The StringBuilder avoids creating an intermediate string for each
            // piece.
            StringBuilder loParts = new StringBuilder();
            foreach (int lnPart in taParts)
            {
                loParts.Append(ResourceStringTable.ReadString(lnPart));
            }
            return loParts.ToString();
        }
    }
}
