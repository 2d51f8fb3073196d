/*
 * Builds and runs an Oracle report query for the session held in loVelmera, then returns its rows
 * with one text column filled in for each qualifying row. It first checks that the shared
 * connection is open, that a 64-bit OS is running a 64-bit process and that a bill filter was
 * given. It then turns the session's branch, sub-branch and grouping flags into SQL filter
 * fragments. A company-details lookup supplies a cell-tag choice and an optional text template.
 * The main query, picked by the selection and journal flags, is filled into a table, and each
 * row's text is built either from that template or from the row's own fields. Status and errors go
 * back through loVelmera.gcErrormessage, and every exit after the first check closes the
 * connection if it is open.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Brokerage;

using Microsoft.VisualBasic;


namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Outstanding Report
        /// </summary>
        /// <param name="tcBillsumfilter">outstanding filter</param>
        /// <param name="tcLedgersumfilter">ledger filter</param>
        /// <param name="tdLedgerdate">Outstanding Date</param>
        /// <param name="loVelmera">Shared Velmera Class Object</param>
        /// <returns>Outstanding summary datatable</returns>
        public DataTable Billsummary(string tcBackend, int tnDatasessionid, string tcDbfalias, int tnIncludejv, int tnAngleselection, string tcBillsumfilter, string tcLedgersumfilter, DateTime tdLedgerdate, Velmera.branomex loVelmera)
        {
            // Result table; its columns come entirely from whichever main query is run below.
            DataTable loTable = new DataTable();
            // Starts empty so the catch block always has some query text to log, even when a
            // failure happens before any query is built.
            string lcQuery = string.Empty;
            // SubBranchFilter goes into the bill-side clauses, Controlfilter into the ledger-side
            // clauses and Dfilter into the grouping clause. All three stay empty when the branch
            // rules below don't apply, so they then add nothing to the query.
            string SubBranchFilter, Dfilter, Controlfilter;
            int SubBranchCount;
            DataTable loCompanydetails;
            string lcCellTag;
            int i;
            string lcMailtemplate, lcExceptionsource;
            try
            {
                // Validate Connection
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    // A connection that isn't open ends the call at once with null. It is not
                    // closed here because it was never open, and the caller reads the reason from
                    // gcErrormessage.
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is refused. Unlike the first check, this exit
                // and every later one close the shared connection, so the caller must reopen it
                // before the next call.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // tcBillsumfilter is spliced into the query text in several places, so a null or
                // empty value stops the call here with null after the connection is closed.
                if (string.IsNullOrEmpty(tcBillsumfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1546979);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                SubBranchFilter = "";
                Dfilter = string.Empty;
                Controlfilter = string.Empty;

                // Only a branch id whose first character matches one configured value, and which
                // is not one specific configured id, gets branch filtering. An empty gcBranchid
                // makes Substring throw, and the catch block then returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // With gnSubho equal to 1, the filters are built from the gaSubbranchho
                        // list; any other value filters on the single gcBranchcode instead.
                        if (loVelmera.gnSubho == 1)
                        {
                            SubBranchCount = 0;

                            // Lists of up to 75 entries, or lists of any length under individual
                            // login, are written inline into the SQL. Longer lists use a subquery
                            // keyed on firm number and user id, whose text does not grow with the
                            // list.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            {
                                SubBranchFilter = ResourceStringTable.ReadString(340);
                                Controlfilter = ResourceStringTable.ReadString(340);
                                // Each entry adds one fragment to both filters. Building them in
                                // step means the bill and ledger sides name the same sub-branches.
                                // Example: {"A","B",""} gives the opening fragment, A, separator,
                                // B, then the closing fragment, and the loop stops.
                                for (SubBranchCount = 0; SubBranchCount <= loVelmera.gaSubbranchho.Length - 1; SubBranchCount++)
                                {
                                    SubBranchFilter = SubBranchFilter + ResourceStringTable.ReadString(286626) + loVelmera.gaSubbranchho[SubBranchCount] + ResourceStringTable.ReadString(386);

                                    Controlfilter = Controlfilter + ResourceStringTable.ReadString(682450) + loVelmera.gaSubbranchho[SubBranchCount] + ResourceStringTable.ReadString(386);

                                    // The bounds check keeps the lookahead inside the array; on
                                    // the last entry nothing is appended after its fragment.
                                    if ((SubBranchCount + 1 <= loVelmera.gaSubbranchho.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchho[SubBranchCount + 1].Trim() != string.Empty)
                                        {
                                            // A separator is added only when the next entry is
                                            // non-blank, so a blank entry marks the end of the
                                            // list.
                                            SubBranchFilter += ResourceStringTable.ReadString(391);

                                            Controlfilter += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            // A blank next entry closes both filters and stops the
                                            // loop, so any entries after the first blank are never
                                            // read.
                                            SubBranchFilter += ResourceStringTable.ReadString(400);
                                            Controlfilter += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                                // Dfilter is built only when at least one grouping flag equals 1,
                                // and it walks gaSubbranchcode rather than gaSubbranchho.
                                if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                                {
                                    // Dfilter gets its own opening fragment, separate from the two
                                    // branch filters.
                                    Dfilter += ResourceStringTable.ReadString(403);
                                    for (SubBranchCount = 0; SubBranchCount <= loVelmera.gaSubbranchcode.Length - 1; SubBranchCount++)
                                    {

                                        // Only one flag shapes each entry, checked in this order:
                                        // gnFamilyfilter, gnSubFamilyfilter, gnDealerfilter,
                                        // gnCurDealerfilter, gnCrossdealerfilter,
                                        // gnTeamleaderfilter, gnIntroducerfilter. The final else
                                        // is reached only when gnRelationshipfilter is the flag
                                        // set.
                                        if (loVelmera.gnFamilyfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnSubFamilyfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnDealerfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnCurDealerfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnCrossdealerfilter == 1)
                                        {
                                            // The gnCrossdealerfilter case writes the same code
                                            // twice, with its own middle fragment between the two
                                            // copies.
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnTeamleaderfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else if (loVelmera.gnIntroducerfilter == 1)
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        else
                                        {
                                            Dfilter = Dfilter + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[SubBranchCount] + ResourceStringTable.ReadString(386);
                                        }
                                        // Same separator rule as the sub-branch loop: a blank next
                                        // code appends the closing fragment and stops.
                                        if ((SubBranchCount + 1 <= loVelmera.gaSubbranchcode.Length - 1))
                                        {
                                            if (loVelmera.gaSubbranchcode[SubBranchCount + 1].Trim() != string.Empty)
                                            {
                                                Dfilter = Dfilter + ResourceStringTable.ReadString(391);
                                            }
                                            else
                                            {
                                                Dfilter += ResourceStringTable.ReadString(400);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For longer lists, both filters become a subquery on gcFirmnumber
                                // and gcUserid instead of literal codes. Controlfilter has its own
                                // opening fragment, and Dfilter stays empty on this path.
                                SubBranchFilter = ResourceStringTable.ReadString(1547064);
                                SubBranchFilter += ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                SubBranchFilter += ResourceStringTable.ReadString(174503);

                                Controlfilter = ResourceStringTable.ReadString(1547240);
                                Controlfilter += ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                Controlfilter += ResourceStringTable.ReadString(174503);
                            }
                        }
                        else
                        {
                            // Sessions with gnSubho other than 1 filter the bill and ledger sides
                            // on gcBranchcode alone; Dfilter stays empty here too.
                            SubBranchFilter = ResourceStringTable.ReadString(286661) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);

                            Controlfilter = ResourceStringTable.ReadString(682491) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                // Company settings for the firm and the string financial year are read first. The
                // first row supplies both the cell-tag code and the optional text template used
                // after the main query, and an empty result falls back to defaults.
                loCompanydetails = new DataTable();
                lcQuery = ResourceStringTable.ReadString(1547422);
                lcQuery += ResourceStringTable.ReadString(1547533) + ResourceStringTable.ReadString(1547656) + ResourceStringTable.ReadString(1547759);
                lcQuery += ResourceStringTable.ReadString(1547891) + ResourceStringTable.ReadString(1547936);
                lcQuery += ResourceStringTable.ReadString(1548017) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcQuery += ResourceStringTable.ReadString(1548094) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                // The adapter is stored on the shared loVelmera object and is replaced again when
                // the main query runs.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loCompanydetails);

                lcCellTag = string.Empty;
                // With no company row, the code counts as 0 and takes the default tag. A code of 5
                // picks one tag, 2, 6 or 7 pick another, and any other code gets the default.
                // Convert.ToUInt32 throws on a DBNull or negative value, and the catch block then
                // handles it.
                switch (loCompanydetails.Rows.Count > 0 ? Convert.ToUInt32(loCompanydetails.Rows[0][ResourceStringTable.ReadString(1548163)]) : 0u)
                {
                    case 5:
                        lcCellTag = ResourceStringTable.ReadString(1548188);
                        break;
                    case 6:
                    case 2:
                    case 7:
                        lcCellTag = ResourceStringTable.ReadString(1548191);
                        break;
                    default:
                        lcCellTag = ResourceStringTable.ReadString(1548198);
                        break;
                }

                // Math.Abs makes a negative selection behave like its positive value, so -1 and -3
                // build the same queries as 1 and 3.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                    case 3:
                        // tnIncludejv equal to 0 builds the shorter query. Any nonzero value
                        // builds the longer one, which is the only one that uses
                        // tcLedgersumfilter.
                        if (tnIncludejv == 0)
                        {
                            lcQuery = ResourceStringTable.ReadString(1548207);
                            lcQuery += ResourceStringTable.ReadString(1548246) + ResourceStringTable.ReadString(1548289) + ResourceStringTable.ReadString(1548370);
                            lcQuery += ResourceStringTable.ReadString(1441869) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // The bill-side clause takes SubBranchFilter and then tcBillsumfilter,
                            // in that order, right after the firm-number condition.
                            lcQuery += ResourceStringTable.ReadString(13298) + SubBranchFilter + tcBillsumfilter + ResourceStringTable.ReadString(468292);
                            lcQuery += ResourceStringTable.ReadString(1548427) + ResourceStringTable.ReadString(1336934);
                            lcQuery += ResourceStringTable.ReadString(1548462) + ResourceStringTable.ReadString(1548589);
                            lcQuery += ResourceStringTable.ReadString(1548684) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // The ledger date is formatted with a configured pattern under the
                            // invariant culture, so the SQL text does not change with the
                            // machine's regional settings.
                            lcQuery += ResourceStringTable.ReadString(1548757) + tdLedgerdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            // The ledger-side part is restricted by Controlfilter, while Dfilter
                            // and SubBranchFilter restrict a later bill-side part.
                            lcQuery += ResourceStringTable.ReadString(1548844) + Controlfilter;
                            lcQuery += ResourceStringTable.ReadString(872558) + ResourceStringTable.ReadString(1548957) + ResourceStringTable.ReadString(1549014);
                            lcQuery += ResourceStringTable.ReadString(291128) + ResourceStringTable.ReadString(291282) + ResourceStringTable.ReadString(291203);
                            lcQuery += ResourceStringTable.ReadString(291357) + ResourceStringTable.ReadString(287919) + ResourceStringTable.ReadString(1549081);
                            lcQuery += ResourceStringTable.ReadString(757358) + ResourceStringTable.ReadString(1549152) + ResourceStringTable.ReadString(757510);
                            lcQuery += ResourceStringTable.ReadString(1549227) + ResourceStringTable.ReadString(288424) + ResourceStringTable.ReadString(288606);
                            lcQuery += ResourceStringTable.ReadString(767080) + ResourceStringTable.ReadString(1549308) + ResourceStringTable.ReadString(1549389);
                            lcQuery += ResourceStringTable.ReadString(1549474) + ResourceStringTable.ReadString(1549559) + ResourceStringTable.ReadString(1549632);
                            lcQuery += ResourceStringTable.ReadString(1441672) + ResourceStringTable.ReadString(1549705) + ResourceStringTable.ReadString(1549770);
                            lcQuery += ResourceStringTable.ReadString(1549885) + ResourceStringTable.ReadString(1550008) + ResourceStringTable.ReadString(1444583);
                            lcQuery += ResourceStringTable.ReadString(1550111) + ResourceStringTable.ReadString(1550222) + ResourceStringTable.ReadString(1550335);
                            lcQuery += ResourceStringTable.ReadString(1550444) + ResourceStringTable.ReadString(1550559) + ResourceStringTable.ReadString(1550674);
                            lcQuery += ResourceStringTable.ReadString(1550789) + ResourceStringTable.ReadString(1550888) + ResourceStringTable.ReadString(1550977);
                            lcQuery += ResourceStringTable.ReadString(1551048) + ResourceStringTable.ReadString(1551220) + ResourceStringTable.ReadString(1551347);
                            lcQuery += ResourceStringTable.ReadString(1551436) + ResourceStringTable.ReadString(1551626);
                            lcQuery += ResourceStringTable.ReadString(1441869) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // Dfilter comes before SubBranchFilter here; when no grouping flag is
                            // set, Dfilter is empty and adds nothing.
                            lcQuery += ResourceStringTable.ReadString(1445245) + Dfilter + SubBranchFilter;
                            lcQuery += ResourceStringTable.ReadString(1551786) + tcBillsumfilter;
                            // The numeric gnFinancialyear is used in several subclauses, whereas
                            // the company lookup used the string gcFinancialyear.
                            lcQuery += ResourceStringTable.ReadString(752879) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1551869) + ResourceStringTable.ReadString(1552003);
                            lcQuery += ResourceStringTable.ReadString(1552120) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1444974) + ResourceStringTable.ReadString(1445073) + ResourceStringTable.ReadString(1445156);
                            lcQuery += ResourceStringTable.ReadString(1552225) + ResourceStringTable.ReadString(1552318) + ResourceStringTable.ReadString(1552439);
                            lcQuery += ResourceStringTable.ReadString(1552575) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1552676) + ResourceStringTable.ReadString(1445659);
                            lcQuery += ResourceStringTable.ReadString(1446013) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1445756) + ResourceStringTable.ReadString(1445845) + ResourceStringTable.ReadString(1445932);
                            lcQuery += ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(1552781) + ResourceStringTable.ReadString(783499);
                            lcQuery += ResourceStringTable.ReadString(1552830);
                            // The trimmed gcReportorder chooses between two closing clauses; any
                            // value other than the configured one gets the second.
                            if (loVelmera.gcReportorder.Trim() == ResourceStringTable.ReadString(1552875))
                            {
                                lcQuery += ResourceStringTable.ReadString(1552892);
                            }
                            else
                            {
                                lcQuery += ResourceStringTable.ReadString(1552931);
                            }
                        }
                        else
                        {
                            // The nonzero-tnIncludejv query is built the same way but repeats the
                            // firm, branch and bill filters across several subqueries. Changing
                            // the shape of one filter therefore affects every place it is spliced
                            // in.
                            lcQuery = ResourceStringTable.ReadString(1552970);
                            lcQuery += ResourceStringTable.ReadString(1553051) + ResourceStringTable.ReadString(1553128) + ResourceStringTable.ReadString(1553211);
                            lcQuery += ResourceStringTable.ReadString(1553310) + ResourceStringTable.ReadString(1553401) + ResourceStringTable.ReadString(1553480);
                            lcQuery += ResourceStringTable.ReadString(1553569) + ResourceStringTable.ReadString(1553652) + ResourceStringTable.ReadString(1553737);
                            lcQuery += ResourceStringTable.ReadString(1553828) + ResourceStringTable.ReadString(1553917) + ResourceStringTable.ReadString(1554024);
                            lcQuery += ResourceStringTable.ReadString(1554139) + ResourceStringTable.ReadString(1554242) + ResourceStringTable.ReadString(777809);
                            lcQuery += ResourceStringTable.ReadString(1554327) + ResourceStringTable.ReadString(1554563) + ResourceStringTable.ReadString(1055853);
                            lcQuery += ResourceStringTable.ReadString(119143) + ResourceStringTable.ReadString(1554785) + ResourceStringTable.ReadString(777809);
                            lcQuery += ResourceStringTable.ReadString(1554838) + ResourceStringTable.ReadString(1555074) + ResourceStringTable.ReadString(1055853);
                            lcQuery += ResourceStringTable.ReadString(119143) + ResourceStringTable.ReadString(1555296) + ResourceStringTable.ReadString(1555349);
                            lcQuery += ResourceStringTable.ReadString(1555428) + ResourceStringTable.ReadString(1555507) + ResourceStringTable.ReadString(1555586);
                            lcQuery += ResourceStringTable.ReadString(1555657) + ResourceStringTable.ReadString(1555752) + ResourceStringTable.ReadString(1555827);
                            lcQuery += ResourceStringTable.ReadString(1555898) + ResourceStringTable.ReadString(1549770) + ResourceStringTable.ReadString(1549885);
                            lcQuery += ResourceStringTable.ReadString(1550008) + ResourceStringTable.ReadString(1555969) + ResourceStringTable.ReadString(1556060);
                            lcQuery += ResourceStringTable.ReadString(1556151) + ResourceStringTable.ReadString(1550888) + ResourceStringTable.ReadString(1556242);
                            lcQuery += ResourceStringTable.ReadString(1550977) + ResourceStringTable.ReadString(1556345) + ResourceStringTable.ReadString(1556641);
                            lcQuery += ResourceStringTable.ReadString(1556783) + ResourceStringTable.ReadString(1556854) + ResourceStringTable.ReadString(1556923);
                            lcQuery += ResourceStringTable.ReadString(1556996) + ResourceStringTable.ReadString(1557075) + ResourceStringTable.ReadString(1557158);
                            lcQuery += ResourceStringTable.ReadString(1557237) + ResourceStringTable.ReadString(1557312) + ResourceStringTable.ReadString(1557389);
                            lcQuery += ResourceStringTable.ReadString(1557464) + ResourceStringTable.ReadString(1557543) + ResourceStringTable.ReadString(1557622);
                            lcQuery += ResourceStringTable.ReadString(1557707) + ResourceStringTable.ReadString(1557792) + ResourceStringTable.ReadString(1557895);
                            lcQuery += ResourceStringTable.ReadString(1558006) + ResourceStringTable.ReadString(1558105) + ResourceStringTable.ReadString(1558190);
                            lcQuery += ResourceStringTable.ReadString(1558279) + ResourceStringTable.ReadString(1558368) + ResourceStringTable.ReadString(1558445);
                            lcQuery += ResourceStringTable.ReadString(1558522) + ResourceStringTable.ReadString(1558599) + ResourceStringTable.ReadString(1558668);
                            lcQuery += ResourceStringTable.ReadString(1558761) + ResourceStringTable.ReadString(1558876) + ResourceStringTable.ReadString(1558993);
                            lcQuery += ResourceStringTable.ReadString(1559106) + ResourceStringTable.ReadString(1559225) + ResourceStringTable.ReadString(1559344);
                            lcQuery += ResourceStringTable.ReadString(1559463) + ResourceStringTable.ReadString(1559566) + ResourceStringTable.ReadString(1559659);
                            lcQuery += ResourceStringTable.ReadString(1441869) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // Here the firm number appears twice, and Dfilter plus SubBranchFilter
                            // follow the second mention.
                            lcQuery += ResourceStringTable.ReadString(1559875) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + Dfilter + SubBranchFilter + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1559936) + ResourceStringTable.ReadString(1560068) + ResourceStringTable.ReadString(1444974);
                            lcQuery += ResourceStringTable.ReadString(1445073) + ResourceStringTable.ReadString(1445156) + ResourceStringTable.ReadString(1445659);
                            lcQuery += ResourceStringTable.ReadString(1446013) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1445756) + ResourceStringTable.ReadString(1445845) + ResourceStringTable.ReadString(1445932);
                            lcQuery += ResourceStringTable.ReadString(1560183) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1445342) + tcBillsumfilter + ResourceStringTable.ReadString(1560284);
                            lcQuery += ResourceStringTable.ReadString(1560313) + ResourceStringTable.ReadString(1560388) + ResourceStringTable.ReadString(1560465);
                            lcQuery += ResourceStringTable.ReadString(1560550) + ResourceStringTable.ReadString(749000) + ResourceStringTable.ReadString(1560627);
                            lcQuery += ResourceStringTable.ReadString(1560708) + ResourceStringTable.ReadString(1560787) + ResourceStringTable.ReadString(1560917);
                            lcQuery += ResourceStringTable.ReadString(343292);
                            lcQuery += ResourceStringTable.ReadString(1561014) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + SubBranchFilter + tcBillsumfilter + ResourceStringTable.ReadString(1561073);
                            lcQuery += ResourceStringTable.ReadString(1561100) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // tcLedgersumfilter appears only in this query. It is followed by
                            // Controlfilter, which is added again at the start of the next part.
                            lcQuery += ResourceStringTable.ReadString(1561161) + tcLedgersumfilter + ResourceStringTable.ReadString(13298) + Controlfilter;
                            lcQuery += ResourceStringTable.ReadString(1561222);
                            lcQuery += Controlfilter + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(1561323) + ResourceStringTable.ReadString(1561372);
                            lcQuery += ResourceStringTable.ReadString(1561421) + ResourceStringTable.ReadString(1561470) + ResourceStringTable.ReadString(1561515);
                            lcQuery += ResourceStringTable.ReadString(1561594) + ResourceStringTable.ReadString(1561675) + ResourceStringTable.ReadString(1561792);
                            lcQuery += ResourceStringTable.ReadString(1560917);
                            lcQuery += ResourceStringTable.ReadString(1441869) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + SubBranchFilter + tcBillsumfilter + ResourceStringTable.ReadString(1561073);
                            lcQuery += ResourceStringTable.ReadString(1561100) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            // Same invariant-culture date formatting as the shorter query.
                            lcQuery += ResourceStringTable.ReadString(1561930) + tdLedgerdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcQuery += ResourceStringTable.ReadString(1562005) + Controlfilter;
                            lcQuery += ResourceStringTable.ReadString(635659) + ResourceStringTable.ReadString(1562108) + ResourceStringTable.ReadString(1562187);
                            lcQuery += ResourceStringTable.ReadString(1562302) + ResourceStringTable.ReadString(1562401) + ResourceStringTable.ReadString(1562516);
                            lcQuery += ResourceStringTable.ReadString(1562617) + ResourceStringTable.ReadString(1562734) + ResourceStringTable.ReadString(1562843);
                            lcQuery += ResourceStringTable.ReadString(1562940);
                            lcQuery += ResourceStringTable.ReadString(1563065) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            lcQuery += ResourceStringTable.ReadString(1563154) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1563245);
                            lcQuery += ResourceStringTable.ReadString(1563340) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                            lcQuery += ResourceStringTable.ReadString(1563391) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(1563448) + ResourceStringTable.ReadString(1563535) + ResourceStringTable.ReadString(1563632);
                            lcQuery += ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(1563719) + ResourceStringTable.ReadString(1563776);
                            lcQuery += ResourceStringTable.ReadString(1563833);
                            // Same gcReportorder choice as the shorter query, with its own pair of
                            // closing clauses.
                            if (loVelmera.gcReportorder.Trim() == ResourceStringTable.ReadString(1552875))
                            {
                                lcQuery += ResourceStringTable.ReadString(1563894);
                            }
                            else
                            {
                                lcQuery += ResourceStringTable.ReadString(1563941);
                            }
                        }
                        break;
                }

                // The main query replaces the company adapter on loVelmera. The loop below indexes
                // columns by configured names, so if the query doesn't return one of them, the
                // indexer throws and the catch block handles it.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loTable);

                i = 0;
                // Rows are walked by index and edited in place; a row whose key column is null or
                // empty is left unchanged.
                while (i <= loTable.Rows.Count - 1)
                {
                    DataRow loRow = loTable.Rows[i];
                    if (!string.IsNullOrEmpty(Convert.ToString(loRow[ResourceStringTable.ReadString(294159)])))
                    {
                        string lcOpeningBalance = Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564218)]) > 0d
                            ? Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564218)])) + ResourceStringTable.ReadString(1564273)
                            : Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564241)])) + ResourceStringTable.ReadString(1564264);

                        // Without a company row, or with a blank template column, the text is
                        // built from the row's own fields, each followed by lcCellTag; otherwise
                        // the company template's placeholders are filled in.
                        if (loCompanydetails.Rows.Count == 0 || string.IsNullOrWhiteSpace(Convert.ToString(loCompanydetails.Rows[0][ResourceStringTable.ReadString(1563988)])))
                        {
                            // The lcDebit text follows the same positive-else-other rule as the
                            // opening balance, applied to its own pair of columns.
                            string lcDebit = Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564311)]) > 0d
                                ? Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564311)])) + ResourceStringTable.ReadString(1564273)
                                : Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564328)])) + ResourceStringTable.ReadString(1564264);

                            // Fields are joined in a fixed order of configured labels and row
                            // values, each ending with lcCellTag, so the chosen tag separates
                            // every field including the last.
                            string lcHeader = ResourceStringTable.ReadString(1564011) + Convert.ToString(loRow[ResourceStringTable.ReadString(171086)]) + ResourceStringTable.ReadString(13298) + lcCellTag
                                        + ResourceStringTable.ReadString(1564022) + Convert.ToString(loRow[ResourceStringTable.ReadString(1564073)]) + lcCellTag
                                        + ResourceStringTable.ReadString(1564102) + Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim() + ResourceStringTable.ReadString(13298) + lcCellTag
                                        + ResourceStringTable.ReadString(1564131) + Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim() + ResourceStringTable.ReadString(13298) + lcCellTag
                                        + ResourceStringTable.ReadString(1564160) + Convert.ToString(loRow[ResourceStringTable.ReadString(169611)]).Trim() + ResourceStringTable.ReadString(13298) + lcCellTag
                                        + ResourceStringTable.ReadString(1564189) + lcOpeningBalance + ResourceStringTable.ReadString(13298) + lcCellTag
                                        + ResourceStringTable.ReadString(1564282) + lcDebit + ResourceStringTable.ReadString(13298) + lcCellTag;

                            // The built text is written back under the same column name the
                            // template is read from, after one last substitution over the whole
                            // string.
                            loRow[ResourceStringTable.ReadString(1563988)] = lcHeader.Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                        }
                        else
                        {
                            // Each Replace swaps one placeholder for a row value, in the order
                            // shown. A placeholder missing from the template leaves the text
                            // unchanged.
                            lcMailtemplate = Convert.ToString(loCompanydetails.Rows[0][ResourceStringTable.ReadString(1563988)]).Replace(ResourceStringTable.ReadString(1564357), Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim());
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564362), Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim());
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564367), Convert.ToString(loRow[ResourceStringTable.ReadString(169611)]).Trim());
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564372), lcOpeningBalance);
                            // Here the row's date is reformatted with the invariant culture, while
                            // the header path above writes it with Convert.ToString.
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564377), Convert.ToDateTime(loRow[ResourceStringTable.ReadString(1564073)]).ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture));
                            // Unlike the header path, each of these two amount placeholders is
                            // filled only when its own column is positive and is emptied
                            // otherwise, so zero in both columns leaves both placeholders blank.
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564382), Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564311)]) > 0d ? Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564311)])) + ResourceStringTable.ReadString(1564273) : "");
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564387), Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564328)]) > 0d ? Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1564328)])) + ResourceStringTable.ReadString(1564264) : "");
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564392), Convert.ToString(loRow[ResourceStringTable.ReadString(171086)]).Trim());
                            lcMailtemplate = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564397), Convert.ToString(loRow[ResourceStringTable.ReadString(1564402)]).Trim());
                            // Same final substitution as the header path before the text is
                            // stored.
                            loRow[ResourceStringTable.ReadString(1563988)] = lcMailtemplate.Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                        }
                    }
                    i++;
                }
                // On success, gcErrormessage also carries a status: a configured prefix followed
                // by the row count, so 12 rows gives the prefix plus "12".
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loTable.Rows.Count.ToString();
                // Closing here means the shared connection is closed after a successful call as
                // well, not only after a failure.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return loTable;
            }

            catch (Exception ex)
            {
                // The exception source is the part of the stack trace after a configured pattern;
                // it stays empty when the pattern is missing or matches at the very start.
                lcExceptionsource = string.Empty;

                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Keeps the trace from six characters after the first match's start
                        // through to the end.
                        lcExceptionsource = ex.StackTrace.Substring(Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index + 6);
                    }
                }
                // The message joins configured labels, the exception text, this method's name and
                // the extracted source.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine
                                        + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcExceptionsource;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // lcQuery holds the last query text assigned before the failure, either the
                // company lookup or a main query. The user id and login IP address are joined into
                // one argument.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcQuery);
                // Every failure returns null, so callers must read gcErrormessage for the reason.
                return null;
            }
        }
    }

}
