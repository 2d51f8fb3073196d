/*
 * Builds and runs one Oracle report query that returns a firm's trades and receipts as a single
 * DataTable, in five UNION ALL branches: pending, settled, direct payout, payout and receipts. It
 * first checks that the connection on lobranomex is already open and that a 64-bit OS is running a
 * 64-bit process. It then turns the caller's flags and comma-separated lists into SQL
 * AND-fragments and reuses the same fragments in each branch. Login-dependent sub-branch fragments
 * use bind parameters on one OracleCommand, while list filters, transaction type and dates are
 * written into the SQL text. The connection is closed before a table is returned and after a
 * failure, so callers must reopen it before the next call. Failures return null with the reason in
 * lobranomex.gcErrormessage.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;

namespace beneficiaryholding
{
    public partial class benholding
    {    
        /// <summary>
        /// Any tnEntire... flag other than 0 means no filter. With 0, the matching tc... string
        /// must be a comma-separated list such as "B1,B2". tcTransactiontype and tcDepository take
        /// "ALL" to skip their filters. On success the filled table is returned and gcErrormessage
        /// holds a row count; on any failure null is returned.
        /// </summary>
        public DataTable getPooltransaction(int tnAngleselection, int tnEntireexchange,  string tcExchangecode, string tcTransactiontype, DateTime tdStartdate, DateTime tdEnddate, Velmera.branomex lobranomex, string tcDepository, int tnIncludedirectpayout, string tcScripfilter, string tcClientfilter, int tnEntirebranch, string tcBranchfilter, int tnEntireregion, string tcRegionfilter, int tnEntirezone, string tcZonefilter) 
        {
            // Starts as an empty string rather than unassigned because the catch block passes it
            // to the error log. If building fails partway, the log receives the text built up to
            // that point.
            string lcSqlstatement = String.Empty;
            DataTable loDatatable;
            string lcSubbranchselection;
            string lcSubbranchfilter;
            int lnCnt;
            // Each of these strings holds either an SQL fragment starting with "and" or nothing,
            // and is spliced into WHERE clauses. An empty one simply drops out of the query.
            string lcBranchfilter;
            string lcRegionfilter;
            string lcZonefilter;
            string lcExchangeselection;
            string lcSecurityfilter;
            string lcAccountfilter;
            string lcTransactiontypefilter;
            // Paired codes set by the switch on tcTransactiontype; both stay 0 for any code the
            // switch does not list.
            int lnTransactiontype;
            int lnInternaltransfertype;
            string lcDepositoryfilter;
            string lcDirectpayoutfilter;
            // Line number recovered from the exception's stack trace and reported in
            // gcErrormessage.
            int lnErrorline;
            OracleCommand loCommand;

            try
            {
                // The connection is never opened here. The caller must pass lobranomex with gcConn
                // already open, and because this method closes it before returning, each call
                // needs the connection opened again first.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "Failed to establish Connection .  System will exit.";
                    return null;
                }
                // On a 64-bit OS a 32-bit process is refused: the connection is closed and null
                // returned before any query work starts. On a 32-bit OS this check is skipped.
                if (Environment .Is64BitOperatingSystem )
                {
                    if(!Environment .Is64BitProcess )
                    {
                        lobranomex.gcErrormessage = "Application has been compiled as 32 bit software.Please contact MireNix- Post release support team.System  will exit.";
                        if(lobranomex.gcConn.State ==ConnectionState .Open )

                        	lobranomex.gcConn.Close();
                   	    return null;

                    }
                }
                loDatatable = new System.Data.DataTable();
                loCommand = new OracleCommand();
                // Binding by name lets :firmnumber, which appears twice in each of the five SELECT
                // branches, be served by the single parameter added next. With positional binding
                // each occurrence would need its own parameter, in order.
                loCommand.BindByName = true;
                loCommand.Parameters.Add("firmnumber", lobranomex.gcFirmnumber);
                // Left empty so that logins outside the F-prefixed cases below add no sub-branch
                // restriction at all.
                lcSubbranchselection = "";
                lcSubbranchfilter = "";
                //'=============================================================
                //'= Subbroker filter in case of invalid subbroker login
                //'=============================================================
                if (lobranomex.gcBranchid.Substring(0, 1) == "F")
                {
                    if (lobranomex.gcBranchid != "F000")
                    {
                        // gnSubho equal to 1 restricts rows to the gaSubbranchho list. Any other
                        // value restricts them to the login's own gcBranchcode in the else branch.
                        if (lobranomex.gnSubho == 1)
                        {
                            //'=============================================================
                            //'= If subho login create subho and subbranch selection text
                            //'=============================================================
                            lnCnt = 0;

                            lcSubbranchselection = "and (";
                            // Builds an OR group over gaSubbranchho, with one bind parameter per
                            // entry, and stops at the first blank entry. For {"B1","B2",""}: pass
                            // 0 adds "ldmaster.branchcode = :subbranchho0 or ". Pass 1 adds
                            // "ldmaster.branchcode = :subbranchho1 ", sees the blank next entry,
                            // appends ")" and breaks. The result is "and (ldmaster.branchcode =
                            // :subbranchho0 or ldmaster.branchcode = :subbranchho1 )". The blank
                            // entry gets no parameter.
                            for (lnCnt = 0; lnCnt <= lobranomex.gaSubbranchho.Length - 1; lnCnt++)
                            {
                                lcSubbranchselection = lcSubbranchselection + "ldmaster.branchcode = :subbranchho" + lnCnt + " ";
                                loCommand.Parameters.Add("subbranchho" + lnCnt, lobranomex.gaSubbranchho[lnCnt]);

                                if (lnCnt + 1 <= lobranomex.gaSubbranchho.Length - 1)
                                {
                                    // Trim makes an entry of only spaces count as the end of the
                                    // list too.
                                    if (lobranomex.gaSubbranchho[lnCnt + 1].Trim() != "")
                                    {
                                        lcSubbranchselection = lcSubbranchselection + "or ";
                                    }
                                    else
                                    {
                                        lcSubbranchselection = lcSubbranchselection + ")";
                                        break;
                                    }

                                }
                            }

                            // A second, independent group is added only when one of these flags is
                            // 1. It is ANDed with the sub-branch selection above, so a row must
                            // satisfy both groups.
                            if ((lobranomex.gnFamilyfilter == 1 || lobranomex.gnSubFamilyfilter == 1 || lobranomex.gnDealerfilter == 1 || lobranomex.gnTeamleaderfilter == 1 || lobranomex.gnIntroducerfilter == 1 || lobranomex.gnRelationshipfilter == 1 || lobranomex.gnCurDealerfilter == 1))
                            {

                                lnCnt = 0;
                                lcSubbranchfilter = lcSubbranchfilter + "and (";
                                // Walks gaSubbranchcode with parameters subbranchcode0,
                                // subbranchcode1 and so on. Entries are joined with "or" and the
                                // group is closed at the first blank next entry, as in the loop
                                // above. The ldmaster column compared is chosen per entry by the
                                // flag chain below.
                                for (lnCnt = 0; lnCnt <= lobranomex.gaSubbranchcode.Length - 1; lnCnt++)
                                {
                                    loCommand.Parameters.Add("subbranchcode" + lnCnt, lobranomex.gaSubbranchcode[lnCnt]);
                                    // Flags are tested in a fixed priority: gnFamilyfilter,
                                    // gnSubFamilyfilter, gnDealerfilter, gnCurDealerfilter,
                                    // gnTeamleaderfilter, gnIntroducerfilter. relationshipmanager
                                    // is used only when none of them is 1. So with both
                                    // gnDealerfilter and gnTeamleaderfilter at 1, only dealercode
                                    // is compared.
                                    if (lobranomex.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.familyid = :subbranchcode" + lnCnt + " ";
                                    }
                                    else if (lobranomex.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.subfamilyid = :subbranchcode" + lnCnt + " ";
                                    }
                                    else if (lobranomex.gnDealerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.dealercode = :subbranchcode" + lnCnt + " ";
                                    }
                                    else if (lobranomex.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.taxationdealercode = :subbranchcode" + lnCnt + " ";
                                    }
                                    else if (lobranomex.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.teamleader = :subbranchcode" + lnCnt + " ";
                                    }
                                    else if (lobranomex.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.introducer = :subbranchcode" + lnCnt + " ";
                                    }
                                    else
                                        lcSubbranchfilter = lcSubbranchfilter + "ldmaster.relationshipmanager = :subbranchcode" + lnCnt + " ";
                                    if (lnCnt + 1 <= lobranomex.gaSubbranchcode.Length - 1)
                                    {
                                        if (lobranomex.gaSubbranchcode[lnCnt + 1].Trim() != "")
                                            lcSubbranchfilter = lcSubbranchfilter + "or ";
                                        else
                                        {
                                            lcSubbranchfilter = lcSubbranchfilter + ")";
                                            break;
                                        }
                                    }
                                }
                            }


                        }
                        else
                        {
                            // A non-subho F login is limited to its own branch through one bind
                            // parameter; no second filter group is built in this case.
                            lcSubbranchselection = "and ldmaster.branchcode= :branchcode ";
                            loCommand.Parameters.Add("branchcode", lobranomex.gcBranchcode);
                        }

                    }

                }
                //'=============================================================
                //'=Branch Filter
                //'=============================================================
                lcBranchfilter = "";

                // With 0, the comma list becomes a quoted IN list: "B1,B2" turns into "and
                // ldmaster.branchcode in ('B1','B2')". Single quotes are doubled first, so the
                // quotes inserted by the comma replace are not doubled as well; "O'K" becomes
                // 'O''K'. Spaces after commas stay inside the values.
                if (tnEntirebranch == 0)
                    lcBranchfilter = lcBranchfilter + "and ldmaster.branchcode in (" + "'" + tcBranchfilter.Replace("'", "''").Replace(",", "','") + "'" + ")";

                //'=============================================================
                //'=Region Filter
                //'=============================================================
                lcRegionfilter = "";

                // Same list conversion as the branch filter, on ldmaster.regioncode, applied only
                // when tnEntireregion is 0.
                if (tnEntireregion == 0)
                    lcRegionfilter = lcRegionfilter + "and ldmaster.regioncode in (" + "'" + tcRegionfilter.Replace("'", "''").Replace(",", "','") + "'" + ")";

                //'=============================================================
                //'=Zone Filter
                //'=============================================================
                lcZonefilter = "";

                // Same list conversion on ldmaster.zonecode, applied only when tnEntirezone is 0.
                if (tnEntirezone == 0)
                    lcZonefilter = lcZonefilter + "and ldmaster.zonecode in (" + "'" + tcZonefilter.Replace("'", "''").Replace(",", "','") + "'" + ")";

                //'=============================================================
                //'= Exchange filter
                //'=============================================================
                lcExchangeselection = "";

                if (tnEntireexchange == 0)
                {
                    // Compares trx.exchangecode, so this filter goes into the four transaction
                    // branches but not into the receipts branch.
                    lcExchangeselection = lcExchangeselection + "and trx.exchangecode in (" + "'" + tcExchangecode.Replace("'", "''").Replace(",", "','") + "'" + ")";
                }
                //'=============================================================
                //'= Security filter
                //'=============================================================
                lcSecurityfilter = "";
                // Unlike the tnEntire... flags, a null or empty tcScripfilter means no filter. Any
                // other text is treated as a comma list of scrip codes.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcSecurityfilter = lcSecurityfilter + "and trx.scripcode in (" + "'" + tcScripfilter.Replace("'", "''").Replace(",", "','") + "'" + ")";
                }
                //'=============================================================
                //'= Account filter
                //'=============================================================
                lcAccountfilter = "";
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    // tcClientfilter is matched against trx.accounttype; a null or empty value
                    // skips it.
                    lcAccountfilter = lcAccountfilter + "and trx.accounttype in (" + "'" + tcClientfilter.Replace("'", "''").Replace(",", "','") + "'" + ")";
                }
                //'=============================================================
                //'= Transaction type
                //'=============================================================
                lnTransactiontype = 0;
                lnInternaltransfertype = 0;
                // Maps each two-letter code to a positive and a negative value. Codes the switch
                // does not list, including "ALL" and null, leave both values at 0.
                switch (tcTransactiontype)
                {

                    case "ST":
                        lnTransactiontype = 2;
                        lnInternaltransfertype = -2;
                        break;
                    case "PT":
                        lnTransactiontype = 3;
                        lnInternaltransfertype = -3;
                        break;
                    case "MT":
                        lnTransactiontype = 4;
                        lnInternaltransfertype = -4;
                        break;
                    case "CR":
                        lnTransactiontype = 5;
                        lnInternaltransfertype = -5;
                        break;
                    case "IT":
                        lnTransactiontype = 1;
                        lnInternaltransfertype = -1;
                        break;
                    case "RC":
                        lnTransactiontype = 9;
                        lnInternaltransfertype = -9;
                        break;
                    case "RI":
                        lnTransactiontype = 10;
                        lnInternaltransfertype = -10;
                        break;
                    case "TO":
                        lnTransactiontype = 11;
                        lnInternaltransfertype = -11;
                        break;

                }

                lcTransactiontypefilter = "";
                // Only "ALL" skips this filter. Any other unlisted value, null included, still
                // adds a filter that compares both columns with 0.
                if (tcTransactiontype != "ALL")
                {
                    // Either column may match. For example, "ST" keeps rows whose transactiontype
                    // is 2 or whose internaltransfertype is -2.
                    lcTransactiontypefilter = "and (trx.transactiontype =" + lnTransactiontype + " OR trx.internaltransfertype=" + lnInternaltransfertype + ")";
                }

                lcDepositoryfilter = "";
                // "NSDL" and "CDSL" keep rows whose matching depository date is set; any value
                // other than these and "ALL" adds nothing. The pending and direct payout branches
                // require both dates to be null, so choosing NSDL or CDSL leaves those two
                // branches empty.
                if (tcDepository != "ALL")
                {
                    if (tcDepository == "NSDL")
                    {
                        lcDepositoryfilter = "and (trx.nsdldate is not null)";
                    }
                    else if (tcDepository == "CDSL")
                    {
                        lcDepositoryfilter = "and (trx.cdsldate is not null)";
                    }

                }

                lcDirectpayoutfilter = "";
                // With 0, rows with mode 'DP' are removed from the four transaction branches. Rows
                // whose mode is null are removed as well, since an SQL comparison with null is
                // never true. Any other value keeps all modes. The receipts branch never gets this
                // filter.
                if (tnIncludedirectpayout == 0)
                {
                    lcDirectpayoutfilter = "and trx.relationshipfeesmodeofpayment <> 'DP'";
                }
                //'=================================================================
                //'= Pending Trades
                //'=================================================================                
                lcSqlstatement = lcSqlstatement + " select 'Pending Trades' as ReportHeader,trx.transactiontype,trx.buysell,trx.tradedate, ";
                lcSqlstatement = lcSqlstatement + "  trx.transactionnumber as TransactionNumber,trx.scripcode,sec.securityname, ";
                lcSqlstatement = lcSqlstatement + "  trx.accounttype,trx.accounttype as AccountCode,acc.accounttypename, ";
                // nvl shows 'BB' when relationshipfeesmodeofpayment is null. The direct payout
                // filter tests the raw column, not this value.
                lcSqlstatement = lcSqlstatement + "  trx.clientname,trx.marketrate,trx.tradequantity,trx.brokeragerate,nvl(trx.relationshipfeesmodeofpayment,'BB') as branchbacktype,trx.settleddate,trx.settlednumber,brn.branchname, ";
                // bankcode repeats ldmaster.branchcode in the first three branches. The payout and
                // receipts branches fill it from payin.bankcode and rct.bankcode instead.
                lcSqlstatement = lcSqlstatement + "  trx.taxationclientcode,trx.depositoryid,trx.dpid,trx.clientid,ldmaster.branchcode,trx.introducerid as introducercode,intro.introducername,' ' as vdate,ldmaster.branchcode as bankcode,trx.settlementnumber, ";
                lcSqlstatement = lcSqlstatement + "  nvl(intro.emailid,' ') as emailid,' ' as bankaccountnumber,' ' as receiptnumber,trx.exchangecode,trx.segment,trx.depository,trx.dpinternalcode ";
                lcSqlstatement = lcSqlstatement + " from transactiondata trx  ";
                lcSqlstatement = lcSqlstatement + " inner join securitymaster sec ";
                lcSqlstatement = lcSqlstatement + "  on sec.firmnumber = trx.firmnumber and sec.exchangecode = trx.exchangecode and sec.scripcode = trx.scripcode";
                lcSqlstatement = lcSqlstatement + "  left outer join introducermaster intro";
                lcSqlstatement = lcSqlstatement + "  on (intro.firmnumber=trx.firmnumber and intro.introducercode=trx.introducerid) ";
                lcSqlstatement = lcSqlstatement + "  inner join accounttypemaster acc";
                lcSqlstatement = lcSqlstatement + "  on (acc.firmnumber=trx.firmnumber and acc.accounttype=trx.accounttype) ";
                lcSqlstatement = lcSqlstatement + "  inner join branchmaster brn";
                lcSqlstatement = lcSqlstatement + "  on (brn.firmnumber=trx.firmnumber and brn.branchcode=trx.branchcode) ";
                // These are inner joins, so a trade with no matching security, account type,
                // branch or ldmaster row is dropped from this branch.
                lcSqlstatement = lcSqlstatement + "  inner join ldmaster";
                // ldmaster is joined on taxationclientcode, so the login, zone, region and branch
                // filters test the client's ldmaster record. brn.branchname, by contrast, comes
                // from the trade's own branchcode.
                lcSqlstatement = lcSqlstatement + "  on trx.firmnumber = ldmaster.firmnumber and trx.taxationclientcode = ldmaster.clientcode";
                lcSqlstatement = lcSqlstatement + " where trx.firmnumber=:firmnumber ";
                lcSqlstatement = lcSqlstatement + " and (trx.nsdldate is null and trx.cdsldate is null) ";
                lcSqlstatement = lcSqlstatement + " and ldmaster.firmnumber=:firmnumber ";
                // The order of these fragments does not change the result, because each one is
                // either empty or a complete condition starting with "and". The sub-branch
                // fragments rely on bind parameters already added to loCommand; the rest are
                // literal text.
                lcSqlstatement = lcSqlstatement + lcSubbranchselection + lcSubbranchfilter + lcSecurityfilter + lcExchangeselection + lcZonefilter + lcAccountfilter + lcTransactiontypefilter + lcDepositoryfilter + lcBranchfilter + lcRegionfilter;
                // Dates go into the text formatted as dd/MMM/yyyy under InvariantCulture, which
                // gives English month abbreviations for Oracle's 'dd/mon/yyyy' mask to parse. Only
                // the day is kept, so both bounds are midnight, and a tradedate carrying a time of
                // day on the end date falls outside the range.
                lcSqlstatement = lcSqlstatement + " and trx.tradedate between " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + " and " + "to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                // Each branch except the payout branch ends with " union all", and every SELECT
                // string starts with a space, so the next branch follows with its tokens kept
                // apart.
                lcSqlstatement = lcSqlstatement + lcDirectpayoutfilter + " union all";
                //'=================================================================
                //'= Settlement
                //'=================================================================
                lcSqlstatement = lcSqlstatement + " select 'Settled Trades' as ReportHeader,trx.transactiontype,trx.buysell,trx.tradedate,";
                lcSqlstatement = lcSqlstatement + " trx.transactionnumber as TransactionNumber,trx.scripcode,sec.securityname,  ";
                lcSqlstatement = lcSqlstatement + " trx.accounttype,trx.accounttype as AccountCode,acc.accounttypename, ";
                lcSqlstatement = lcSqlstatement + "  trx.clientname,trx.marketrate,trx.tradequantity,trx.brokeragerate,nvl(trx.relationshipfeesmodeofpayment,'BB') as branchbacktype,trx.settleddate,trx.settlednumber,brn.branchname, ";
                lcSqlstatement = lcSqlstatement + "  trx.taxationclientcode,trx.depositoryid,trx.dpid,trx.clientid,ldmaster.branchcode,trx.introducerid as introducercode,intro.introducername,' ' as vdate,ldmaster.branchcode as bankcode,trx.settlementnumber, ";
                lcSqlstatement = lcSqlstatement + "  nvl(intro.emailid,' ') as emailid,' ' as bankaccountnumber,' ' as receiptnumber,trx.exchangecode,trx.segment,trx.depository,trx.dpinternalcode ";
                lcSqlstatement = lcSqlstatement + " from transactiondata trx";
                lcSqlstatement = lcSqlstatement + " inner join securitymaster sec ";
                lcSqlstatement = lcSqlstatement + "  on sec.firmnumber = trx.firmnumber and sec.exchangecode = trx.exchangecode and sec.scripcode = trx.scripcode";
                lcSqlstatement = lcSqlstatement + "  left outer join introducermaster intro";
                lcSqlstatement = lcSqlstatement + "  on (intro.firmnumber=trx.firmnumber and intro.introducercode=trx.introducerid) ";
                lcSqlstatement = lcSqlstatement + "  inner join accounttypemaster acc";
                lcSqlstatement = lcSqlstatement + "  on (acc.firmnumber=trx.firmnumber and acc.accounttype=trx.accounttype) ";
                lcSqlstatement = lcSqlstatement + "  inner join branchmaster brn";
                lcSqlstatement = lcSqlstatement + "  on (brn.firmnumber=trx.firmnumber and brn.branchcode=trx.branchcode) ";
                lcSqlstatement = lcSqlstatement + "  inner join ldmaster";
                lcSqlstatement = lcSqlstatement + "  on trx.firmnumber = ldmaster.firmnumber and trx.taxationclientcode = ldmaster.clientcode";
                lcSqlstatement = lcSqlstatement + " where trx.firmnumber = :firmnumber ";
                lcSqlstatement = lcSqlstatement + " and (trx.nsdldate is not null or trx.cdsldate is not null)";
                lcSqlstatement = lcSqlstatement + " and ldmaster.firmnumber=:firmnumber ";
                lcSqlstatement = lcSqlstatement + lcSubbranchselection + lcSubbranchfilter + lcSecurityfilter + lcExchangeselection + lcZonefilter + lcAccountfilter + lcTransactiontypefilter + lcDepositoryfilter + lcBranchfilter + lcRegionfilter;
                lcSqlstatement = lcSqlstatement + " and trx.tradedate between " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + " and " + "to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + lcDirectpayoutfilter + " union all";
                //'==================================================================
                //'= Direct Pay Out
                //'==================================================================
                lcSqlstatement = lcSqlstatement + " select 'Direct Payout Trades' as ReportHeader,trx.transactiontype,trx.buysell,trx.tradedate,";
                lcSqlstatement = lcSqlstatement + "   trx.transactionnumber as TransactionNumber,trx.scripcode,sec.securityname, ";
                lcSqlstatement = lcSqlstatement + "   trx.accounttype,trx.accounttype as AccountCode,acc.accounttypename,";
                lcSqlstatement = lcSqlstatement + "   trx.clientname,trx.marketrate,trx.tradequantity,trx.brokeragerate,nvl(trx.relationshipfeesmodeofpayment,'BB') as branchbacktype,trx.settleddate,trx.settlednumber,brn.branchname, ";
                lcSqlstatement = lcSqlstatement + "   trx.taxationclientcode,trx.depositoryid,trx.dpid,trx.clientid,ldmaster.branchcode,trx.introducerid as introducercode,intro.introducername,' ' as vdate,ldmaster.branchcode as bankcode,trx.settlementnumber,";
                lcSqlstatement = lcSqlstatement + "   nvl(intro.emailid,' ') as emailid,' ' as bankaccountnumber,' ' as receiptnumber,trx.exchangecode,trx.segment,trx.depository,trx.dpinternalcode  ";
                lcSqlstatement = lcSqlstatement + " from transactiondata trx";
                lcSqlstatement = lcSqlstatement + " inner join securitymaster sec ";
                lcSqlstatement = lcSqlstatement + "  on sec.firmnumber = trx.firmnumber and sec.exchangecode = trx.exchangecode and sec.scripcode = trx.scripcode";
                lcSqlstatement = lcSqlstatement + "   left outer join introducermaster intro";
                lcSqlstatement = lcSqlstatement + "   on (intro.firmnumber=trx.firmnumber and intro.introducercode=trx.introducerid) ";
                lcSqlstatement = lcSqlstatement + "   inner join accounttypemaster acc";
                lcSqlstatement = lcSqlstatement + "   on (acc.firmnumber=trx.firmnumber and acc.accounttype=trx.accounttype) ";
                lcSqlstatement = lcSqlstatement + "   inner join branchmaster brn";
                lcSqlstatement = lcSqlstatement + "   on (brn.firmnumber=trx.firmnumber and brn.branchcode=trx.branchcode) ";
                lcSqlstatement = lcSqlstatement + "   inner join ldmaster";
                lcSqlstatement = lcSqlstatement + "   on trx.firmnumber = ldmaster.firmnumber and trx.taxationclientcode = ldmaster.clientcode";
                lcSqlstatement = lcSqlstatement + "   inner join transpayinpayout payout";
                lcSqlstatement = lcSqlstatement + "   on (payout.firmnumber=trx.firmnumber and payout.transactionnumber=trx.transactionnumber and payout.transactiontype=trx.transactiontype)";
                lcSqlstatement = lcSqlstatement + " where trx.firmnumber = :firmnumber ";
                lcSqlstatement = lcSqlstatement + " and (trx.nsdldate is null and trx.cdsldate is null)";
                lcSqlstatement = lcSqlstatement + " and ldmaster.firmnumber=:firmnumber ";
                lcSqlstatement = lcSqlstatement + lcSubbranchselection + lcSubbranchfilter + lcSecurityfilter + lcExchangeselection + lcZonefilter + lcAccountfilter + lcTransactiontypefilter + lcDepositoryfilter + lcBranchfilter + lcRegionfilter;
                lcSqlstatement = lcSqlstatement + " and trx.tradedate between " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + " and " + "to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + lcDirectpayoutfilter + " union all";
                //'=================================================================
                //'= Payout
                //'=================================================================                
                lcSqlstatement = lcSqlstatement + " select 'Settled Trades' as ReportHeader,trx.transactiontype,trx.buysell,trx.tradedate,";
                lcSqlstatement = lcSqlstatement + " trx.transactionnumber as TransactionNumber,trx.scripcode,sec.securityname, ";
                // AccountCode falls back to trx.accounttype when no accountpayout row matched.
                lcSqlstatement = lcSqlstatement + " trx.accounttype,nvl(apo.clientcode,trx.accounttype) as AccountCode, ";
                // The name is picked by buysell and apo.clientcode. buysell -1 gives fixed text.
                // buysell 1 with no payout account, or with clientcode '1', uses the trade's own
                // account type. Clientcodes '18' and '17' use the acch and accm joins. There is no
                // ELSE, so any other combination yields null.
                lcSqlstatement = lcSqlstatement + " case when trx.buysell=-1 then 'Feess'";
                lcSqlstatement = lcSqlstatement + " when (trx.buysell=1 and nvl(apo.clientcode,'1')='1')  then acc.accounttypename ";
                lcSqlstatement = lcSqlstatement + " when (trx.buysell=1 and apo.clientcode='18') then acch.accounttypename";
                lcSqlstatement = lcSqlstatement + " when (trx.buysell=1 and apo.clientcode='17') then accm.accounttypename";
                lcSqlstatement = lcSqlstatement + "  end as accounttypename,";
                // Client name follows the same cases as accounttypename above, taking ldh for '18'
                // and ldm for '17'.
                lcSqlstatement = lcSqlstatement + " case when (trx.buysell=1 and nvl(apo.clientcode,'1')='1') then trx.clientname";
                lcSqlstatement = lcSqlstatement + " when (trx.buysell=1 and apo.clientcode='18')  then ldh.clientname";
                lcSqlstatement = lcSqlstatement + " when (trx.buysell=1 and apo.clientcode='17') then ldm.clientname";
                lcSqlstatement = lcSqlstatement + " when trx.buysell=-1 then 'Fees'";
                lcSqlstatement = lcSqlstatement + " end as clientname,";
                // coalesce puts the trade date into settleddate when the trade has none, unlike
                // the earlier branches, which can return null there.
                lcSqlstatement = lcSqlstatement + "  trx.marketrate,trx.tradequantity,trx.brokeragerate,nvl(trx.relationshipfeesmodeofpayment,'BB')  as branchbacktype,coalesce(trx.settleddate,trx.tradedate) as settleddate,trx.settlednumber,brn.branchname, ";
                // vdate is text: for transactiontype -2 it shows payin.nsdldate, otherwise
                // payin.payindate, both formatted as dd/Mon/yyyy. The other branches return ' ' or
                // a formatted receipt date, so readers of the table must treat vdate as a string.
                lcSqlstatement = lcSqlstatement + "  trx.taxationclientcode,trx.depositoryid,trx.dpid,trx.clientid,ldmaster.branchcode,trx.introducerid as introducercode,intro.introducername,case when trx.transactiontype=-2 then to_char(payin.nsdldate,'dd/Mon/yyyy') else to_char(payin.payindate,'dd/Mon/yyyy') end as vdate,payin.bankcode,trx.settlementnumber,";
                lcSqlstatement = lcSqlstatement + "  nvl(intro.emailid,' ') as emailid,' ' as bankaccountnumber,' ' as receiptnumber,trx.exchangecode,trx.segment,trx.depository,trx.dpinternalcode  ";
                lcSqlstatement = lcSqlstatement + " from transactiondata trx";
                lcSqlstatement = lcSqlstatement + " inner join securitymaster sec ";
                lcSqlstatement = lcSqlstatement + " on sec.firmnumber = trx.firmnumber and sec.exchangecode = trx.exchangecode and sec.scripcode = trx.scripcode";
                lcSqlstatement = lcSqlstatement + " left outer join introducermaster intro";
                lcSqlstatement = lcSqlstatement + " on (intro.firmnumber=trx.firmnumber and intro.introducercode=trx.introducerid) ";
                lcSqlstatement = lcSqlstatement + " inner join accounttypemaster acc";
                lcSqlstatement = lcSqlstatement + " on (acc.firmnumber=trx.firmnumber and acc.accounttype=trx.accounttype) ";
                lcSqlstatement = lcSqlstatement + " inner join branchmaster brn";
                lcSqlstatement = lcSqlstatement + " on (brn.firmnumber=trx.firmnumber and brn.branchcode=trx.branchcode) ";
                lcSqlstatement = lcSqlstatement + " inner join ldmaster";
                lcSqlstatement = lcSqlstatement + " on trx.firmnumber=ldmaster.firmnumber and trx.taxationclientcode=ldmaster.clientcode ";
                // The payout chain uses only outer joins, so trades without payout rows still
                // appear with the trade's own names. Each matching transactionpayout or
                // transpayinpayout row repeats the trade.
                lcSqlstatement = lcSqlstatement + " left outer join transactionpayout payout";
                lcSqlstatement = lcSqlstatement + " on (payout.firmnumber=trx.firmnumber and payout.transactiontype=trx.transactiontype and payout.transactionnumber=trx.transactionnumber)";
                lcSqlstatement = lcSqlstatement + " left outer join accountpayout apo ";
                lcSqlstatement = lcSqlstatement + " on(apo.firmnumber=payout.firmnumber and apo.internalaccountnumber=payout.amountpayfrom) ";
                // ldm is matched on firm with branchcode 1 and subbranchcode 1. ldh is matched on
                // firm with branchcode 2, subbranchcode 2 and ciacode equal to apo.subclientcode.
                lcSqlstatement = lcSqlstatement + " left outer join ldmaster ldm";
                lcSqlstatement = lcSqlstatement + " on (ldm.firmnumber=apo.firmnumber and ldm.branchcode=1 and ldm.subbranchcode=1)";
                lcSqlstatement = lcSqlstatement + " left outer join ldmaster ldh";
                lcSqlstatement = lcSqlstatement + " on (ldh.firmnumber=apo.firmnumber and ldh.branchcode=2 and ldh.subbranchcode=2 and ldh.ciacode=apo.subclientcode)";
                lcSqlstatement = lcSqlstatement + " left outer join accounttypemaster acch";
                lcSqlstatement = lcSqlstatement + " on(acch.firmnumber=apo.firmnumber and acch.accounttype=apo.subclientcode)";
                lcSqlstatement = lcSqlstatement + " left outer join accounttypemaster accm";
                lcSqlstatement = lcSqlstatement + " on(accm.firmnumber=apo.firmnumber and accm.accounttype=apo.clientcode)";
                lcSqlstatement = lcSqlstatement + " left outer join transpayinpayout payin" ;
                lcSqlstatement = lcSqlstatement + " on(payin.firmnumber=trx.firmnumber and payin.transactionnumber=trx.transactionnumber and payin.transactiontype=trx.transactiontype)";
                lcSqlstatement = lcSqlstatement + " where trx.firmnumber=:firmnumber ";
                lcSqlstatement = lcSqlstatement + " and ( trx.nsdldate is not null or trx.cdsldate is not null)";
                lcSqlstatement = lcSqlstatement + " and ldmaster.firmnumber = :firmnumber ";
                lcSqlstatement = lcSqlstatement + lcSubbranchselection + lcSubbranchfilter + lcSecurityfilter + lcExchangeselection + lcZonefilter + lcAccountfilter + lcTransactiontypefilter + lcDepositoryfilter + lcBranchfilter + lcRegionfilter;
                lcSqlstatement = lcSqlstatement + " and trx.tradedate between " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + " and " + "to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                // The payout branch ends here without " union all"; the receipts block adds its
                // own separator next.
                lcSqlstatement = lcSqlstatement + lcDirectpayoutfilter;
                //'==================================================================
                //'= Receipts
                //'==================================================================
                lcSqlstatement = lcSqlstatement + " union all ";
                // Receipts branch: rows from transreceipts under the 'Settled Trades' header.
                // receipttype, receiptdate and receiptnumber fill the transaction columns, and
                // zeros or blanks stand where no trade values exist, keeping the first SELECT's
                // column layout.
                lcSqlstatement = lcSqlstatement + " select 'Settled Trades' as ReportHeader, rct.receipttype as transactiontype,0 as buysell,rct.receiptdate as tradedate, ";
                lcSqlstatement = lcSqlstatement + " rct.receiptnumber as TransactionNumber,' ' as scripcode,' ' as securityname,";
                lcSqlstatement = lcSqlstatement + " rct.clientcode as accounttype,rct.clientcode as accountcode, ";
                // For clientcode '0350' the name depends on posinstruction. 'C' uses the
                // customeraccountnumber joins. 'B' takes the type from billaccountcode and the
                // client from vaccountcode. Any other value uses accbro and the receipt's own
                // clientname. Other client codes take acc.accounttypename for both columns.
                lcSqlstatement = lcSqlstatement + " case when rct.clientcode='0350' and rct.posinstruction ='C' then accch.accounttypename ";
                lcSqlstatement = lcSqlstatement + " when rct.clientcode='0350' and rct.posinstruction ='B' then accmb.accounttypename";
                lcSqlstatement = lcSqlstatement + " when rct.clientcode='0350' then accbro.accounttypename";
                lcSqlstatement = lcSqlstatement + " else acc.accounttypename";
                lcSqlstatement = lcSqlstatement + " end as accounttypename,";
                lcSqlstatement = lcSqlstatement + " case";
                lcSqlstatement = lcSqlstatement + " when rct.clientcode='0350' and rct.posinstruction='C' then ldh.clientname";
                lcSqlstatement = lcSqlstatement + " when rct.clientcode='0350' and rct.posinstruction='B' then ldm.clientname";
                lcSqlstatement = lcSqlstatement + " when rct.clientcode='0350' then rct.clientname"; 
                lcSqlstatement = lcSqlstatement + " else acc.accounttypename";
                lcSqlstatement = lcSqlstatement + " end as clientname,";
                // Trade measures are zero and depository fields blank. chequenumber fills
                // settlementnumber and instrumentnumber fills receiptnumber, so these columns mean
                // different things in receipt rows.
                lcSqlstatement = lcSqlstatement + " 0 as marketrate,0 as tradequantity,0 as brokeragerate,nvl(rct.relationshipfeesmodeofpayment ,'BB') as branchbacktype,rct.receiptdate as settleddate,rct.receiptnumber as settlednumber,brn.branchname, ";
                lcSqlstatement = lcSqlstatement + " rct.clientcode as taxationclientcode,' ' as depositoryid,' ' as dpid,' ' as clientid,ldmaster.branchcode,rct.introducercode as introducercode,intro.introducername,nvl(to_char(rct.vdate,'dd/Mon/yyyy'),' ') as vdate,rct.bankcode,rct.chequenumber as settlementnumber,";
                lcSqlstatement = lcSqlstatement + "  nvl(intro.emailid,' ') as emailid,rct.CUSTOMERBANKACCOUNTNUMBER as bankaccountnumber,rct.instrumentnumber as receiptnumber,' ' as exchangecode,' ' as segment,' ' as depository,' ' as dpinternalcode  ";
                lcSqlstatement = lcSqlstatement + " from transreceipts rct ";
                lcSqlstatement = lcSqlstatement + " left outer join introducermaster intro";
                lcSqlstatement = lcSqlstatement + " on (intro.firmnumber=rct.firmnumber and intro.introducercode=rct.introducercode)";
                // acc and accbro join on the same key, rct.clientcode. acc is an inner join, so a
                // receipt with no account type row is dropped.
                lcSqlstatement = lcSqlstatement + " inner join accounttypemaster acc";
                lcSqlstatement = lcSqlstatement + " on (acc.firmnumber=rct.firmnumber and acc.accounttype=rct.clientcode)";
                lcSqlstatement = lcSqlstatement + " inner join branchmaster brn ";
                lcSqlstatement = lcSqlstatement + " on (brn.firmnumber=rct.firmnumber and brn.branchcode=rct.branchcode)";
                lcSqlstatement = lcSqlstatement + " inner join ldmaster";
                lcSqlstatement = lcSqlstatement + " on rct.firmnumber=ldmaster.firmnumber and rct.clientcode=ldmaster.clientcode ";
                lcSqlstatement = lcSqlstatement + " left outer join accounttypemaster accbro";
                lcSqlstatement = lcSqlstatement + " on(accbro.firmnumber=rct.firmnumber and accbro.accounttype=rct.clientcode)";
                lcSqlstatement = lcSqlstatement + " left outer join ldmaster ldm ";
                lcSqlstatement = lcSqlstatement + " on(ldm.firmnumber=rct.firmnumber and ldm.clientcode=rct.vaccountcode)";
                lcSqlstatement = lcSqlstatement + " left outer join accounttypemaster accmb";
                lcSqlstatement = lcSqlstatement + " on(accmb.firmnumber=rct.firmnumber and accmb.accounttype=rct.billaccountcode)";
                lcSqlstatement = lcSqlstatement + " left outer join accounttypemaster accch";
                lcSqlstatement = lcSqlstatement + " on(accch.firmnumber=rct.firmnumber and accch.accounttype=rct.customeraccountnumber)";
                lcSqlstatement = lcSqlstatement + " left outer join ldmaster ldh";
                lcSqlstatement = lcSqlstatement + " on (ldh.firmnumber=rct.firmnumber and ldh.clientcode=rct.customeraccountnumber)";
                // Receipts are filtered only by firm, the login sub-branch fragments, the receipt
                // date range and, after it, the zone, region and branch lists. Scrip, exchange,
                // account, transaction type, depository and direct payout settings do not apply
                // here.
                lcSqlstatement = lcSqlstatement + " where rct.firmnumber=:firmnumber "; 
                lcSqlstatement = lcSqlstatement + " and ldmaster.firmnumber=:firmnumber ";
                lcSqlstatement = lcSqlstatement + lcSubbranchselection + lcSubbranchfilter;
                lcSqlstatement = lcSqlstatement + " and rct.receiptdate between " + "to_date('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                lcSqlstatement = lcSqlstatement + " and " + "to_date('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/mon/yyyy') " + "";
                //'=============================================================
                //'= Exciute Query
                //'=============================================================
                lcSqlstatement = lcSqlstatement + lcZonefilter + lcRegionfilter + lcBranchfilter;
                // ORDER BY sorts the whole UNION ALL and uses the column names from the first
                // SELECT, which is why introducercode and TransactionNumber are aliased there.
                lcSqlstatement = lcSqlstatement + " order by introducercode,tradedate,TransactionNumber";
            
 
                loCommand.CommandText = lcSqlstatement;
                loCommand.Connection = lobranomex.gcConn;
                // The adapter is stored on lobranomex.moDataadapter, replacing any earlier one,
                // and Fill adds the result rows to loDatatable.
                lobranomex.moDataadapter = new OracleDataAdapter(loCommand);
                lobranomex.moDataadapter.Fill(loDatatable);  
                // gcErrormessage carries a status on success too; for example, "ROWS Selected: 12"
                // for twelve rows. Its content alone does not signal failure; a null return does.
                lobranomex.gcErrormessage = "ROWS Selected: " + Convert.ToString(loDatatable.Rows.Count);
                
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();
                
                return loDatatable;
            }
            catch (Exception loe)
            {
                lnErrorline = 0;
                if (Regex.IsMatch(loe.StackTrace, "line "))
                {
                    // Index > 0 ignores a match at the very start of the trace.
                    if (Regex.Match(loe.StackTrace, @"line ").Index > 0)
                    {
                        lnErrorline = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loe.StackTrace.Substring(loe.StackTrace.IndexOf("line ", 0) + 5)));
                    }
                }
                
                // GetCurrentMethod names this method, so the message reads "Error#: " plus the
                // exception message, a newline, then "Program Name: getPooltransaction Error @: "
                // plus the parsed line.
                lobranomex.gcErrormessage = "Error#: " + loe.Message  + System.Environment.NewLine + "Program Name: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error @: " + lnErrorline;
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();
                // Logs the stack trace, message, firm, user id joined directly to the login IP
                // address, and the SQL text built so far, which is empty or partial if the failure
                // came before the query was complete.
                lobranomex.WriteToErrorLog("Program: " + System.Reflection.MethodBase.GetCurrentMethod().Name, loe.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSqlstatement);
                // Callers see null here and on the early connection and process checks;
                // gcErrormessage tells these cases apart.
                return null;

            } 
        }
    }    
}
