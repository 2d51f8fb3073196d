/*
 * Builds and runs one Oracle SELECT that lists contract-memo turnover rows with a charge or tax
 * amount per party, and stores the rows in a DataTable field of the partial class. getTurninclbrok
 * first turns its filter arguments into SQL fragments. A switch on the absolute angle-selection
 * code then picks the select list, ORDER BY, and extra tables and joins, and a second switch on
 * the same code assembles FROM and WHERE from those fragments. Session state comes from the
 * branomex argument: its open connection, firm number, financial year, branch id and sub-branch
 * arrays. The method reports back only through that object's gcErrormessage and through
 * previousPeriodTable or currentPeriodTable, and since a failure closes the connection, callers
 * must reconnect before calling again.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;
using Velmera;

namespace brokerage
{
    public partial class brokqry
    {
        /// <summary>
        /// Runs synchronously and returns nothing; callers read the outcome from
        /// loVelmera.gcErrormessage ('No of records:N' on success, 'Error Message: ...' on failure)
        /// and from the period table field. Each tnEntire* flag set to 0 means "restrict to the
        /// matching list", and any other value means no restriction. List arguments such as
        /// tcExchangecode, tcFirmFilter or tcZonefilter are placed inside IN ( ) exactly as given,
        /// so they must already be comma-separated SQL literals, e.g. 1,2. tcMainstring and
        /// tcSubstring are appended as raw WHERE text, so each must be empty or start with a
        /// connector such as " and ".
        /// </summary>
        public void getTurninclbrok(int tnEntireexchange, String tcExchangecode,int tnEntirebooktype,String tcBooktypecode,
            int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber,int tnAngleselection,
            int tnDatasessionid, String tcBackend, String tcMainstring, String tcSubstring, int tnIgnoreexchange, int tnSebiturnover, 
            int tnAdjustrefund, int tnPreviousyear, branomex loVelmera, String tcFirmFilter,int tnEntireZone,String tcZonefilter,
            int tnEntireregion,String tcRegionfilter, int tnEntirebranch, String tcBranchfilter,int tnEntireproduct,String tcProductfilter )
        {
            // Declared before the try so the catch block can hand the SQL text built so far to the
            // error log; it is still empty when the failure happens before the final switch.
            string lcSqlstring = string.Empty;
            try
            {
                // Refuses to run on a connection that is not open. The message names ldConnect and
                // the method returns before any field is touched, so the period tables keep
                // whatever an earlier call left in them.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "getTurninclbrok; Connection is not open; Please call ldConnect;";
                    return;
                }
                // Every fragment below is either empty or starts with a space and a SQL keyword or
                // comma. This lets the final switch concatenate them without adding separators,
                // and an empty fragment simply drops that condition.
                string lcExchangeSql = string.Empty;
                string lcBooktypeSql = string.Empty;
                string lcSettlementSql = string.Empty;
                string lcSelectSql = string.Empty;
                string lcOrderSql = string.Empty;
                string lcFilterSubTree = string.Empty;
                string lcFilterFirm = string.Empty;
                string lcFilterBack = string.Empty;
                string lcTableSql = string.Empty;
                string lcJoinSql = string.Empty;

                // A fresh table per call that is handed over whole to a period field only after
                // Fill succeeds, so an exception never leaves partly filled rows in those fields.
                DataTable loDatatable = new DataTable();

                // The exchange filter applies only when a code list is given and tnEntireexchange
                // is 0; tcExchangecode "1,2" becomes " and tm.excode in (1,2) ". A blank list with
                // the flag at 0 adds no condition, so every exchange is returned.
                if (!string.IsNullOrWhiteSpace(tcExchangecode))
                {
                    if (tnEntireexchange == 0)
                    {
                        lcExchangeSql = " and tm.excode in (" + tcExchangecode + ") ";
                    }
                }

                // Book-type filtering also needs tnEntireexchange to be 0. Choosing every exchange
                // switches book-type filtering off even when tnEntirebooktype is 0 and a list is
                // supplied.
                if (!string.IsNullOrWhiteSpace(tcBooktypecode))
                {
                    if (tnEntireexchange == 0 && tnEntirebooktype==0)
                    {
                        lcBooktypeSql = " and TM.BOOKTYPE IN (" + tcBooktypecode + ") ";
                    }
                }

                lcSettlementSql = "";
                // Settlement numbers are filtered under the same two flags as the book type, and
                // neither list argument is consulted here.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    // Equal bounds give an equality test: 5 and 5 produce " and tm.Settno=5 ".
                    // Bounds 5 and 9 produce " and tm.Settno between 5 and 9 ", which includes
                    // both ends, while reversed bounds such as 9 and 5 are passed through
                    // unchanged and BETWEEN then matches nothing.
                    if (tnStartsettlement == tnEndSettlement)
                    {
                        lcSettlementSql = " and tm.Settno=" + tnStartsettlement.ToString() +" ";
                    }
                    else
                    {
                        lcSettlementSql = " and tm.Settno between " + tnStartsettlement.ToString() + " and " + tnEndSettlement.ToString() +" ";
                    }
                }

                // With tnIgnorefirmnumber at 0, the query is limited to the session's own firm,
                // quoted after EscapeSqlText. Any other value uses tcFirmFilter as an IN list
                // instead, so that list must then carry at least one value.
                lcFilterFirm = tnIgnorefirmnumber == 0 ?
                    " and TM.FIRMNUMBER ='" + EscapeSqlText(loVelmera.gcFirmnumber) + "' " :
                    " and TM.FIRMNUMBER in (" + tcFirmFilter + ") ";

                // Rewrites the schema prefix nob0. to nob_ptl. in the caller's extra WHERE text.
                // Only one spelling is handled per call: the lowercase form wins when present, and
                // the uppercase form is replaced only when no lowercase one is found. The > 0 test
                // ignores a match at index 0, so a prefix at the very start of tcMainstring stays
                // as it is. A null tcMainstring throws here and is reported through the catch
                // block.
                if (tcMainstring.IndexOf("nob0.") > 0)
                {
                    tcMainstring = tcMainstring.Replace("nob0.", "nob_ptl.");
                }
                else if(tcMainstring.IndexOf("NOB0.") > 0)
                {
                    tcMainstring = tcMainstring.Replace("NOB0.", "nob_ptl.");
                }

                // These clauses are declared together because the first switch fills most of them
                // per report shape. The product clause is set here because every final query joins
                // PRODUCTS as TP; with tnEntireproduct 0 and tcProductfilter "2", it becomes " and
                // tp.productcode in (2) ".
                string lcZoneSql = string.Empty, lcRegionSql = string.Empty, lcBranchSql = string.Empty, lcProductQry = string.Empty;
                if (tnEntireproduct == 0)
                {
                    lcProductQry = " and tp.productcode in (" + tcProductfilter + ") ";
                }

                // Case labels are matched on the absolute value, so -1007 and 1007 reach the same
                // case. Several inner tests compare the signed tnAngleselection rather than
                // lnAngleselection. For those tests, a negative code gets the base columns of its
                // case but not the extra CHARGE or BROKERAGE_HEAD column that the positive code
                // adds.
                int lnAngleselection = Math.Abs(tnAngleselection);
                // Sets up each report shape: lcSelectSql (the column list) and lcOrderSql, plus
                // lcTableSql, lcJoinSql and the zone, region and branch clauses for shapes that
                // need branch data. A code matching no label leaves all of these empty. The final
                // switch below decides which fragments actually enter the query, so a new code
                // needs handling in both switches.
                switch (lnAngleselection)
                {
                    // Shapes with endorsement, SEBI and tax-breakdown columns. All twelve codes
                    // fall to the default branch of the final switch, which reads
                    // ENDORSE_BROKREPORT as CB and appends lcTableSql, lcJoinSql and the employee
                    // filter after its fixed text.
                    case 7:
                    case 12:
                    case 32:
                    case 207:
                    case 212:
                    case 232:
                    case 1007:
                    case 1012:
                    case 1032:
                    case 1207:
                    case 1212:
                    case 1232:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE";
                        // Only the six codes in the thousands add CHARGE, and because the test
                        // uses the signed code, their negatives do not.
                        if (tnAngleselection == 1007 || tnAngleselection == 1207 || tnAngleselection == 1012 || tnAngleselection == 1212
                            || tnAngleselection == 1032 || tnAngleselection == 1232)
                        {
                            // The CASE has no ELSE, so a row whose product FRONTOFFICETAG is not
                            // 'BROK' gets a null CHARGE. These same codes sort by CHARGE first.
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS CHARGE ";
                        }
                        // T.PARTY_CODE comes from the memo detail and CLIENTID from the client
                        // master; the join TM.PARTY_CODE = CM.PARTY_CODE in the final query ties
                        // them together.
                        lcSelectSql += "  , T.PARTY_CODE, cm.Party_code AS CLIENTID, CM.PARTY_NAME ";
                        lcSelectSql += "  , TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        lcSelectSql += "  , amt as SERVICE_CHARGE ";
                        // NVL turns a missing endorsement row, left null by the outer join to CB,
                        // into 'Tag Missing' and a missing broker report code into 'NOT MAPPED',
                        // so such rows still appear with a readable marker.
                        lcSelectSql += "  , NVL(CB.ENDORSEMENTNUMBER,'Tag Missing') AS ENDORSEMENT_NUMBER, NVL(BROKCODE,'NOT MAPPED') AS BROKERREPORTCODE ";
                        // Product code 2 takes the investor type from COMMODITY_INVSTYPE, and
                        // every other product uses INVSTMENT_PRIORITY.
                        lcSelectSql += "  , DECODE(TP.PRODUCTCODE, 2, CM.COMMODITY_INVSTYPE, CM.INVSTMENT_PRIORITY) AS INVESTORTYPE ";
                        // A branch row coded 'ALL' reports the client's BRANCH_CODE in place of
                        // its own code; other branch rows report br.branchcode directly.
                        lcSelectSql += "  , NVL(CM.SEBIREGN, '-') AS SEBIREG, TO_CHAR(NVL(CSD.SEBIREGNDATE,''),'DD-MM-YYYY') as SEBIDATE, case when br.branchcode='ALL' then CM.BRANCH_CODE else br.branchcode end as branchcode, br.branchdesc ";
                        lcSelectSql += "  , TO_CHAR(NVL(CSD.REGCLOSEDTON,''),'DD-MM-YYYY') AS CLOSINGDATE, br.gstin as BRANCHGSTIN ";
                        lcSelectSql += "  , tm.exchange, TP.DISPITEM ";
                        // Each tax and cess component is wrapped in NVL(...,0), so a memo without
                        // that component shows 0 rather than null.
                        lcSelectSql += "  , NVL(TM.ST1SAMT,0) ST1SAMT, NVL(TM.ST1AMT,0) ST1AMT ";
                        lcSelectSql += "  , NVL(TM.ST2AMTSB,0) ST2AMTSB, NVL(TM.ST1AMTSB,0) ST1AMTSB ";
                        lcSelectSql += "  , Nvl(TM.SBCESS,0) SBCESS, Nvl(TM.SBCESSSB,0) SBCESSSB ";
                        lcSelectSql += "  , Nvl(TM.IPFTAMT,0) IPFTAMT, Nvl(TM.IPFTAMTSB,0) IPFTAMTSB ";
                        lcSelectSql += "  , Nvl(TM.CDAMT,0) CDAMT, Nvl(TM.CDAMTSB,0) CDAMTSB, Nvl(TM.MCSAMT,0) MCSAMT ";
                        lcSelectSql += "  , Nvl(TM.TPAMT,0) TPAMT, Nvl(TM.EPAMT,0) EPAMT, Nvl(TM.OCAMT,0) OCAMT, Nvl(TM.TURNOVERTAX,0) TURNOVERTAX ";
                        lcSelectSql += "  , Nvl(TM.swach,0) swach, Nvl(TM.krishna,0) krishna, Nvl(TM.pc,0) pc, Nvl(TM.iir,0) iir ";
                        // Codes in the thousands sort by CHARGE before party, and the others sort
                        // by branch first. Both orders end on transaction value and endorsement
                        // number, so rows for one party come back in a repeatable order.
                        if (tnAngleselection == 1007 || tnAngleselection == 1207 || tnAngleselection == 1012 || tnAngleselection == 1212
                            || tnAngleselection == 1232 || tnAngleselection == 1032)
                        {
                            lcOrderSql = "  order by ";
                            lcOrderSql += "charge, ";
                            lcOrderSql += "party_code, transaction_value,endorsement_number ";
                        }
                        else
                        {
                            lcOrderSql = "  order by ";
                            lcOrderSql += "br.branchcode,party_code, transaction_value,endorsement_number ";
                        }
                        // Adds branch and zone to the FROM list. The leading comma is needed
                        // because the final default branch places lcTableSql straight after its
                        // fixed table list.
                        lcTableSql += ", BRANCH br, ZONE zn ";
                        // Only the codes ending in 32 (32, 232, 1032, 1232) bring in the
                        // product-to-broker mapping table.
                        if (tnAngleselection == 32 || tnAngleselection == 232 || tnAngleselection == 1032 || tnAngleselection == 1232)
                        {
                            lcTableSql += ", BROKPRODMAPPING BP ";
                        }
                        // Links the client to its branch and the branch to its zone. GU is
                        // outer-joined twice: once on the branch code as jvmacname and once on the
                        // memo's branchcode as parentcode.
                        lcJoinSql += " and br.branchcode = cm.branch_code ";
                        lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                        lcJoinSql += " and tm.branchcode = Gu.parentcode(+) ";
                        lcJoinSql += " and br.zonecode = zn.zonecode ";
                        if (tnAngleselection == 32 || tnAngleselection == 232 || tnAngleselection == 1032 || tnAngleselection == 1232)
                        {
                            // Keeps mapping rows that carry no party code and picks the client
                            // type from DISPATCH_MODE, where 'Y' or 'E' selects '2' and anything
                            // else selects '1'. The session financial year restriction on GU is
                            // added here too.
                            lcJoinSql += " and TP.ProductCode = BP.ProductCode(+) and BP.PartyCode is null ";
                            lcJoinSql = lcJoinSql + " and GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                            lcJoinSql += " AND BP.CLIENTTYPE = CASE WHEN CM.DISPATCH_MODE IN ('Y', 'E') THEN '2' ELSE '1' END ";
                        }
                        // Zone and region filters test the joined BRANCH row, while the branch
                        // filter tests the client's BRANCH_CODE. Each filter is added only when
                        // its tnEntire* flag is 0, and each list is inserted as given.
                        if (tnEntireZone == 0)
                        {
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // A shape with a fixed 'Brokerage' label. It adds no tables, so its column
                    // list must not reference br or zn, and it runs through the final default
                    // branch.
                    case 66:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Brokerage' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    // Service-tax shapes: codes ending in 21 label rows 'Service Tax', and codes
                    // ending in 20 carry no fixed label. All eight run through the final default
                    // branch with branch and zone tables.
                    case 21:
                    case 221:
                    case 1021:
                    case 1221:
                    case 20:
                    case 220:
                    case 1020:
                    case 1220:
                        // These tests use the absolute code, so a negative code gets the same
                        // label as its positive form.
                        if (lnAngleselection == 21 || lnAngleselection == 221 || lnAngleselection == 1021 || lnAngleselection == 1221)
                        {
                            lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Service Tax' as CHARGE";
                        }
                        else
                        {
                            lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE";
                        }
                        if (tnAngleselection == 1021 || tnAngleselection == 1221 || tnAngleselection == 1020 || tnAngleselection == 1220)
                        {
                            // For 1020 and 1220 the brokerage CASE is named CHARGE, supplying the
                            // label those codes otherwise lack. For 1021 and 1221 it is named
                            // BROKERAGE_HEAD, because CHARGE already exists in their list.
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS " + (tnAngleselection == 1020 || tnAngleselection == 1220 ? "CHARGE " : "BROKERAGE_HEAD ");
                        }
                        lcSelectSql += "  , T.PARTY_CODE, cm.Party_code AS CLIENTID, CM.PARTY_NAME ";
                        lcSelectSql += "  , TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        lcSelectSql += "  , amt as SERVICE_CHARGE ";
                        lcSelectSql += "  , NVL(CB.ENDORSEMENTNUMBER,'Tag Missing') AS ENDORSEMENT_NUMBER, NVL(BROKCODE,'NOT MAPPED') AS BROKERREPORTCODE ";
                        lcSelectSql += "  , DECODE(TP.PRODUCTCODE, 2, CM.COMMODITY_INVSTYPE, CM.INVSTMENT_PRIORITY) AS INVESTORTYPE ";
                        lcSelectSql += "  , NVL(CM.SEBIREGN, '-') AS SEBIREG, TO_CHAR(NVL(CSD.SEBIREGNDATE,''),'DD-MM-YYYY') as SEBIDATE, br.branchcode, br.branchdesc ";
                        lcSelectSql += "  , TO_CHAR(NVL(CSD.REGCLOSEDTON,''),'DD-MM-YYYY') AS CLOSINGDATE, br.gstin as BRANCHGSTIN ";
                        lcSelectSql += "  , tm.exchange, TP.DISPITEM ";
                        lcSelectSql += "  , NVL(TM.ST1SAMT,0) ST1SAMT, NVL(TM.ST1AMT,0) ST1AMT ";
                        lcSelectSql += "  , NVL(TM.ST2AMTSB,0) ST2AMTSB, NVL(TM.ST1AMTSB,0) ST1AMTSB ";
                        lcSelectSql += "  , Nvl(TM.SBCESS,0) SBCESS, Nvl(TM.SBCESSSB,0) SBCESSSB ";
                        lcSelectSql += "  , Nvl(TM.IPFTAMT,0) IPFTAMT, Nvl(TM.IPFTAMTSB,0) IPFTAMTSB ";
                        lcSelectSql += "  , Nvl(TM.CDAMT,0) CDAMT, Nvl(TM.CDAMTSB,0) CDAMTSB, Nvl(TM.MCSAMT,0) MCSAMT ";
                        lcSelectSql += "  , Nvl(TM.TPAMT,0) TPAMT, Nvl(TM.EPAMT,0) EPAMT, Nvl(TM.OCAMT,0) OCAMT, Nvl(TM.TURNOVERTAX,0) TURNOVERTAX ";
                        lcSelectSql += "  , Nvl(TM.swach,0) swach, Nvl(TM.krishna,0) krishna, Nvl(TM.pc,0) pc, Nvl(TM.iir,0) iir ";
                        // Adds the raw servicetax column as SERVICETAX, a separate name from the
                        // SERVICE_CHARGE built from amt.
                        lcSelectSql += "  , servicetax as SERVICETAX ";
                        if (lnAngleselection == 21 || lnAngleselection == 221 || lnAngleselection == 1021 || lnAngleselection == 1221)
                        {
                            // Trace for 1021: " order by br.branchcode,party_code, charge", then
                            // ", investortype", then ", transaction_value,endorsement_number ".
                            // For 20 the result is " order by br.branchcode,party_code,
                            // transaction_value,endorsement_number ".
                            lcOrderSql = "  order by br.branchcode,party_code, charge";
                        }
                        else
                        {
                            lcOrderSql = "  order by br.branchcode,party_code";
                        }
                        if (tnAngleselection == 1021 || tnAngleselection == 1221 || tnAngleselection == 1020 || tnAngleselection == 1220)
                        {
                            lcOrderSql += ", investortype";
                        }
                        lcOrderSql += ", transaction_value,endorsement_number ";
                        // Uses the same branch, zone and GU joins as the first group, but selects
                        // br.branchcode as it is, without the 'ALL' substitution.
                        lcTableSql += ", BRANCH br, ZONE zn ";
                        lcJoinSql += " and br.branchcode = cm.branch_code ";
                        lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                        lcJoinSql += " and tm.branchcode = Gu.parentcode(+) ";
                        lcJoinSql += " and br.zonecode = zn.zonecode ";
                        if (tnEntireZone == 0)
                        {
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // Shapes whose final queries use their own fixed FROM lists. An inner switch
                    // chooses the columns and sort for each family (8/13, 25/112, 56, 113, 35),
                    // and the zone, region and branch handling after it is shared by all of them.
                    case 8:
                    case 13:
                    case 208:
                    case 213:
                    case 1008:
                    case 1013:
                    case 1208:
                    case 1213:
                    case 25:
                    case 112:
                    case 225:
                    case 312:
                    case 1025:
                    case 1112:
                    case 1225:
                    case 1312:
                    case 56:
                    case 256:
                    case 1056:
                    case 1256:
                    case 113:
                    case 313:
                    case 1113:
                    case 1313:
                    case 35:
                    case 235:
                    case 1035:
                    case 1235:
                        switch (lnAngleselection)
                        {
                            case 8:
                            case 13:
                            case 208:
                            case 213:
                            case 1008:
                            case 1013:
                            case 1208:
                            case 1213:
                                // Codes in the thousands label rows by whether the stt column is
                                // null. The rest compare SUBBROKER with BROKER and SHARESUBBROK.
                                // All eight reach the final switch's first case, which reads
                                // neither CB nor BRANCH.
                                if (tnAngleselection == 1008 || tnAngleselection == 1208 || tnAngleselection == 1013 || tnAngleselection == 1213)
                                {
                                    lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, CASE WHEN stt is null then 'STT (Impartial)' else 'STT (Partial)' end as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE";
                                    lcOrderSql = "  order by party_code, charge, transaction_value ";
                                }
                                else
                                {
                                    // The CASE stops at its first true branch, so a row whose
                                    // SUBBROKER equals BROKER is 'STT (Partial)' even when
                                    // SUBBROKER also equals SHARESUBBROK.
                                    lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, CASE WHEN SUBBROKER=BROKER THEN 'STT (Partial)' WHEN SUBBROKER=SHARESUBBROK THEN 'STT (Business Sharing)' ELSE 'STT (Sub Broker)' END as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE";
                                    lcOrderSql = "  order by party_code, charge, transaction_value ";
                                }
                                break;
                            case 25:
                            case 112:
                            case 225:
                            case 312:
                            case 1025:
                            case 1112:
                            case 1225:
                            case 1312:
                                // Codes ending in 112 or 312 take the label from the product's
                                // billing head and fall back to 'Brokerage' when it is null; codes
                                // ending in 25 use a fixed cess label.
                                if (tnAngleselection == 112 || tnAngleselection == 312 || tnAngleselection == 1112 || tnAngleselection == 1312)
                                {
                                    lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, NVL(TP.FRONTOFFICE_BILLINGHEAD,'Brokerage') as CHARGE";
                                }
                                else
                                {
                                    lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Education Cess' as CHARGE";
                                }
                                lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                                lcSelectSql += "  , TO_CHAR(NVL(CSD.REGCLOSEDTON,''),'DD-MM-YYYY') AS CLOSINGDATE, br.gstin as BRANCHGSTIN ";
                                // Uses the absolute code, so -1025 also gets BROKERAGE_HEAD. The
                                // ORDER BY below adds brokerage_head under the same test, which
                                // keeps the sort column present whenever it is named.
                                if (lnAngleselection == 1025 || lnAngleselection == 1225 || lnAngleselection == 1112 || lnAngleselection == 1312)
                                {
                                    lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                                }
                                lcOrderSql = "  order by br.branchcode,party_code, transaction_value";
                                if (lnAngleselection == 1025 || lnAngleselection == 1225 || lnAngleselection == 1112 || lnAngleselection == 1312)
                                {
                                    lcOrderSql += ", brokerage_head ";
                                }
                                break;
                            // The STT amount is TURNOVERTAX, shown as SERVICE_CHARGE. In the final
                            // switch these codes share the 35/47 case and take the STTFLAG
                            // exclusion for clients whose flag is not '0'.
                            case 56:
                            case 256:
                            case 1056:
                            case 1256:
                                lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'STT- Tax' as CHARGE";
                                lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, TM.TURNOVERTAX as SERVICE_CHARGE ";
                                lcSelectSql += "  , TO_CHAR(NVL(CSD.REGCLOSEDTON,''),'DD-MM-YYYY') AS CLOSINGDATE, br.gstin as BRANCHGSTIN ";
                                if (lnAngleselection == 1056 || lnAngleselection == 1256)
                                {
                                    lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                                }
                                lcOrderSql = "  order by party_code, transaction_value";
                                if (lnAngleselection == 1056 || lnAngleselection == 1256)
                                {
                                    lcOrderSql += ", brokerage_head ";
                                }
                                break;
                            // Labels rows by whether stt is null, takes STT as SERVICE_CHARGE and
                            // sorts by branch first; the final query filters on the session
                            // financial year.
                            case 113:
                            case 313:
                            case 1113:
                            case 1313:
                                lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, CASE WHEN stt is null then 'STT (Impartial)' else 'STT (Partial)' end as CHARGE";
                                lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, TM.STT as SERVICE_CHARGE ";
                                lcSelectSql += "  , TO_CHAR(NVL(CSD.REGCLOSEDTON,''),'DD-MM-YYYY') AS CLOSINGDATE, br.gstin as BRANCHGSTIN ";
                                if (lnAngleselection == 1113 || lnAngleselection == 1313)
                                {
                                    lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                                }
                                lcOrderSql = "  order by br.branchcode, party_code, transaction_value";
                                if (lnAngleselection == 1113 || lnAngleselection == 1313)
                                {
                                    lcOrderSql += ", brokerage_head ";
                                }
                                break;
                            // Only 35, 235, 1035 and 1235 reach this default, because every other
                            // code of the outer group has a label above. It reports the swachh
                            // column, with a null shown as 0.
                            default:
                                lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Swach Bharat Cess' as CHARGE";
                                if (lnAngleselection == 1035 || lnAngleselection == 1235)
                                {
                                    lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                                }
                                lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                                lcSelectSql += "  , NVL(TM.swachh,0) as SERVICE_CHARGE ";
                                lcOrderSql = "  order by party_code, charge, transaction_value";
                                if (lnAngleselection == 1035 || lnAngleselection == 1235)
                                {
                                    lcOrderSql += ", brokerage_head ";
                                }
                                break;
                        }
                        // When zone filtering is on, BRANCH and ZONE are added with their joins
                        // and the zone clause. When only region filtering is on, BRANCH alone is
                        // added with the client and GU joins. When both are off and only a branch
                        // list is given, no table is added, because the branch clause tests
                        // cm.branch_code.
                        if (tnEntireZone == 0)
                        {
                            lcTableSql += ", BRANCH br, ZONE zn ";
                            lcJoinSql += " and br.branchcode = cm.branch_code ";
                            lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                            lcJoinSql += " and tm.branchcode = Gu.parentcode(+) ";
                            lcJoinSql += " and br.zonecode = zn.zonecode ";
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                            }
                            else
                            {
                                lcTableSql += ", BRANCH br ";
                                lcJoinSql += " and br.branchcode = cm.branch_code ";
                                lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                                lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // Service-tax shapes that also select branch code and description. The 17
                    // family adds INVESTORTYPE and sorts by party, the 30 family sorts by branch,
                    // and the 33 family sorts by party. All twelve codes reach the final 17/22/30
                    // case, which appends the lcTableSql and lcJoinSql built below.
                    case 17:
                    case 217:
                    case 1017:
                    case 1217:
                    case 30:
                    case 230:
                    case 1030:
                    case 1230:
                    case 33:
                    case 233:
                    case 1033:
                    case 1233:
                        if (lnAngleselection == 17 || lnAngleselection == 217 || lnAngleselection == 1017 || lnAngleselection == 1217)
                        {
                            lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, ' ' as CHARGE";
                            if (tnAngleselection == 1017 || tnAngleselection == 1217)
                            {
                                lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                            }
                            lcSelectSql += "  , DECODE(TP.PRODUCTCODE, 2, CM.COMMODITY_INVSTYPE, CM.INVSTMENT_PRIORITY) AS INVESTORTYPE ";
                            lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME ";
                            lcSelectSql += "  , TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                            lcSelectSql += "  , servicetax as SERVICE_CHARGE ";
                            lcSelectSql += "  , br.branchcode, br.branchdesc ";
                            // Appending works here as an assignment because lcOrderSql is still
                            // empty at this point on every call.
                            lcOrderSql += "  order by ";
                            lcOrderSql += "party_code, transaction_value";
                            if (tnAngleselection == 1017 || tnAngleselection == 1217)
                            {
                                lcOrderSql += ", brokerage_head ";
                            }
                        }
                        else if (lnAngleselection == 30 || lnAngleselection == 230 || lnAngleselection == 1030 || lnAngleselection == 1230)
                        {
                            // The 30 family's sort starts with br.branchcode, which relies on
                            // BRANCH being added as br further down this case.
                            lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, ' ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME";
                            lcSelectSql += "  , TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                            if (tnAngleselection == 1030 || tnAngleselection == 1230)
                            {
                                lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                            }
                            lcSelectSql += "  , TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Service Tax' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, servicetax as SERVICE_CHARGE";
                            lcSelectSql += "  , br.branchcode, br.branchdesc ";
                            lcOrderSql += "  order by ";
                            lcOrderSql += "br.branchcode, ";
                            if (tnAngleselection == 1030 || tnAngleselection == 1230)
                            {
                                lcOrderSql += "brokerage_head, ";
                            }
                            lcOrderSql += "party_code, transaction_value ";
                        }
                        else
                        {
                            // The 33 family takes a fixed 'Service Tax' label; only 1033 and 1233
                            // add BROKERAGE_HEAD and sort on it last.
                            lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Service Tax' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, servicetax as SERVICE_CHARGE";
                            lcSelectSql += "  , br.branchcode, br.branchdesc ";
                            if (tnAngleselection == 1033 || tnAngleselection == 1233)
                            {
                                lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                            }
                            lcOrderSql += "  order by ";
                            lcOrderSql += "party_code, transaction_value ";
                            if (tnAngleselection == 1033 || tnAngleselection == 1233)
                            {
                                lcOrderSql += ", brokerage_head ";
                            }
                        }
                        // Plain assignment replaces any earlier table or join text, which is still
                        // empty here. The GU parent join uses the client's partyfirmcode instead
                        // of the memo's branchcode used by other groups.
                        lcTableSql = ", BRANCH br ";
                        lcJoinSql = " and br.branchcode = cm.branch_code ";
                        lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                        lcJoinSql += " and cm.partyfirmcode = gu.parentcode(+) ";
                        if (tnEntireZone == 0)
                        {
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // SB Cess shapes with SBCESS as SERVICE_CHARGE. These codes reach the final
                    // 17/22 case, which appends the table and join fragments built below.
                    case 22:
                    case 222:
                    case 1022:
                    case 1222:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Cess' as CHARGE";
                        lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        lcSelectSql += "  , NVL(TM.SBCESS,0) as SERVICE_CHARGE ";
                        if (lnAngleselection == 1022 || lnAngleselection == 1222)
                        {
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                        }
                        lcOrderSql = "  order by ";
                        lcOrderSql += "br.branchcode, party_code";
                        lcOrderSql += ", transaction_value";
                        if (lnAngleselection == 1022 || lnAngleselection == 1222)
                        {
                            lcOrderSql += ", brokerage_head ";
                        }
                        // BRANCH ends up in FROM exactly once for every flag combination: with
                        // ZONE when zone filtering is on, and alone when zone filtering is off,
                        // whether or not region filtering is on.
                        if (tnEntireZone == 0)
                        {
                            lcTableSql += ", BRANCH br, ZONE zn ";
                            lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                            lcJoinSql += " and tm.branchcode = Gu.parentcode(+) ";
                            lcJoinSql += " and br.zonecode = zn.zonecode ";
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                            }
                            else
                            {
                                lcTableSql += ", BRANCH br ";
                                lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                                lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                            }
                        }
                        else if (tnEntireZone != 0)
                        {
                            lcTableSql += ", BRANCH br ";
                            lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // Single-code shapes with a fixed label and one cess column as SERVICE_CHARGE.
                    // Each goes to a different final case: 42 joins the 17/22 group, 43 has its
                    // own, and 44 shares the 34 case.
                    case 42:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Swach Bharat Cess (Tax)' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.swachh,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    case 43:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Education Cess (Tax)' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.SBCESS,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    case 44:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Education Cess (Sub.Broker) ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.SBCESSSB,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    // The final 34/44 case supplies BRANCH and its client and GU joins itself, so
                    // only the filter clauses are set here.
                    case 34:
                    case 234:
                    case 1034:
                    case 1234:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Service Tax' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, servicetax as SERVICE_CHARGE";
                        lcSelectSql += "  , br.branchcode, br.branchdesc ";
                        if (lnAngleselection == 1034 || lnAngleselection == 1234)
                        {
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                        }
                        lcSelectSql += "  , NVL(TM.SBCESS,0) as SBCESS ";
                        lcOrderSql = "  order by br.branchcode";
                        lcOrderSql += ", party_code, transaction_value";
                        if (lnAngleselection == 1034 || lnAngleselection == 1234)
                        {
                            lcOrderSql += ", brokerage_head ";
                        }
                        if (tnEntireZone == 0)
                        {
                            lcZoneSql = " and br.zonecode in (" + tcZonefilter + ") ";
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionSql = " and br.regioncode in (" + tcRegionfilter + ") ";
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchSql = lcBranchSql + " and cm.branch_code in (" + tcBranchfilter + ") ";
                        }
                        break;

                    // Adds only BRANCH with the GU join, which the final 17/22 case appends after
                    // its fixed text.
                    case 31:
                    case 231:
                    case 1031:
                    case 1231:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, ' ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME";
                        lcSelectSql += "  , TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        if (lnAngleselection == 1031 || lnAngleselection == 1231)
                        {
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                        }
                        lcSelectSql += "  , NVL(TM.SBCESS,0) as SBCESS ";
                        lcOrderSql = "  order by party_code";
                        lcOrderSql += ", party_code, transaction_value";
                        lcTableSql += ", BRANCH br ";
                        lcJoinSql += " and br.branchcode = gu.jvmacname(+) ";
                        if (lnAngleselection == 1031 || lnAngleselection == 1231)
                        {
                            lcOrderSql += ", brokerage_head ";
                        }
                        break;

                    // 45 runs through the final 35 case; 445 gets its own final case, which writes
                    // its column list directly.
                    case 45:
                    case 445:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Swach Bharat Cess (Sub.Broker) ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.swachh,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    case 46:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Swach Bharat Cess (Sub.Broker) ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.swachh,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    // SB Education Cess shapes. The final 25/26 case adds TM.SERVICETAX as
                    // SERVICE_CHARGE to the columns built here.
                    case 26:
                    case 226:
                    case 1026:
                    case 1226:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Education Cess' as CHARGE";
                        lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        if (lnAngleselection == 1026 || lnAngleselection == 1226)
                        {
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                        }
                        lcSelectSql += "  , servicetax as SERVICETAX ";
                        lcOrderSql = "  order by party_code";
                        lcOrderSql += ", transaction_value";
                        if (lnAngleselection == 1026 || lnAngleselection == 1226)
                        {
                            lcOrderSql += ", brokerage_head ";
                        }
                        break;

                    // A single-code SB Education Cess shape with its own final case, which filters
                    // on the session financial year.
                    case 51:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'SB Education Cess (Tax)' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.SBCESS,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    // Brokerage taken from ST1AMT, null shown as 0. Both codes reach the final
                    // default branch, and no extra tables are added.
                    case 5:
                    case 205:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Brokerage (Partial)' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.ST1AMT,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;

                    // STT shapes. 47 and 55 share the ENDORSE_BROKREPORT source in the final
                    // switch and its exclusion of rows where the client's STTFLAG is '0' while
                    // turnover tax is positive and service tax is zero.
                    case 47:
                    case 55:
                    case 255:
                    case 1055:
                    case 1255:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'STT' as CHARGE";
                        lcSelectSql += "  , T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE ";
                        // For 1055 and 1255 TURNOVERTAX is not selected, but the final case still
                        // appends servicetax as SERVICE_CHARGE. These codes sort by brokerage head
                        // first, and the others sort by charge and then branch.
                        if (tnAngleselection == 1055 || tnAngleselection == 1255)
                        {
                            lcSelectSql += "  , CASE WHEN TP.FRONTOFFICETAG= 'BROK' THEN '1.BROKERAGE ' END AS BROKERAGE_HEAD ";
                            lcOrderSql = "  order by ";
                            lcOrderSql += "brokerage_head, ";
                            lcOrderSql += "party_code, transaction_value ";
                        }
                        else
                        {
                            lcSelectSql += "  , TM.TURNOVERTAX as SERVICE_CHARGE ";
                            lcOrderSql = "  order by ";
                            lcOrderSql += "charge, ";
                            lcOrderSql += "br.branchcode, party_code, transaction_value ";
                        }
                        break;

                    // Krishi Kalyan cess taken from TM.KRISHNA. In the final switch, 48 gets the
                    // exclusion for clients whose STTFLAG is not '0'.
                    case 48:
                        lcSelectSql = "TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Krishi Kalyan Cess (Sub.Broker) ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, TM.SALES_TURNOVER AS TRANSACTION_VALUE, NVL(TM.KRISHNA,0) as SERVICE_CHARGE";
                        lcOrderSql = "  order by party_code, charge ";
                        break;
                }

                // Built only for branch logins and applied only in the final default branch; it
                // narrows rows to the employee codes held in the session.
                string lcFilterEmployee = string.Empty;
                // gcBranchid must be non-empty, because Substring(0, 1) throws on an empty string
                // and the call then ends in the catch block. Ids not starting with 'B', and the id
                // 'BROM', skip all sub-tree and employee filtering.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if (loVelmera.gcBranchid != "BROM")
                    {
                        // gnSubho 1 means the login covers the branches listed in gaSubbranchho.
                        // Any other value allows only the login's own gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnI;
                            // The closing "'')" is written only when a blank entry follows a code,
                            // so gaSubbranchho is expected to end with a blank. Trace:
                            // {"A","B",""} gives " and CM.BRANCH_CODE in ('A','B','')", and the
                            // trailing '' matches no branch.
                            lcFilterSubTree = " and CM.BRANCH_CODE in (";
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                // Each branch code is escaped before quoting, so a code containing
                                // a quote stays inside its literal.
                                lcFilterSubTree = lcFilterSubTree + "'" + EscapeSqlText(loVelmera.gaSubbranchho[lnI]) + "',";
                                if (lnI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                    {
                                        lcFilterSubTree = lcFilterSubTree;
                                    }
                                    else
                                    {
                                        lcFilterSubTree = lcFilterSubTree + "'')";
                                        break;
                                    }
                                }
                            }

                            // Employee filtering runs only when at least one of the eight session
                            // flags is 1. The codes come from gaSubbranchcode, which is separate
                            // from the branch list above.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1
                                   || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1
                                   || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // Starting with "1=0" lets every code add an "or" term without a
                                // special first case, and the group as a whole is ANDed into the
                                // query. Trace with the dealer flag and {"D1","D2",""}: " and (1=0
                                // or cm.subbroker='D1' or cm.subbroker='D2')", where the blank
                                // entry only closes the parenthesis.
                                lcFilterEmployee = " and (1=0";
                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    string lcSubbranchcode = EscapeSqlText(loVelmera.gaSubbranchcode[lnI]);
                                    // The else-if chain applies one column to all codes, chosen by
                                    // the first flag set in this order: family, sub-family,
                                    // dealer, current dealer, cross dealer, team leader,
                                    // introducer. A login with only the relationship flag set has
                                    // no branch of its own and falls to the last branch, matching
                                    // tM.subbroker.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or nvl(CM.FAMILYCODE,cm.subbroker)='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or nvl(cm.SUBFAMILYCODE,cm.subbroker) ='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or cm.subbroker='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        // decode yields tm.sharesubbrok when the memo's BROKER
                                        // equals the client's subbroker, and the client's
                                        // subbroker otherwise; the code is compared to that
                                        // result.
                                        lcFilterEmployee = lcFilterEmployee + " or decode(tm.BROKER,cm.subbroker,tm.sharesubbrok,cm.subbroker) ='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Matches the client's own subbroker, or the memo's
                                        // sharesubbrok when BROKER differs from the client's
                                        // subbroker. When they are equal, the decode yields an
                                        // empty value that matches no code.
                                        lcFilterEmployee = lcFilterEmployee + " or cm.subbroker='" + lcSubbranchcode + "' or decode(tm.BROKER,cm.subbroker,'',tm.sharesubbrok) ='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or cm.CNTLANCIALLEAD='" + lcSubbranchcode + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or cm.introducer='" + lcSubbranchcode + "'";
                                    }
                                    else
                                    {
                                        lcFilterEmployee = lcFilterEmployee + " or tM.subbroker='" + lcSubbranchcode + "'";
                                    }

                                    // The parenthesis is closed, and the loop stopped, at the
                                    // first blank entry following a code. Entries after that blank
                                    // are never read.
                                    if (lnI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                        {
                                            lcFilterEmployee = lcFilterEmployee;
                                        }
                                        else
                                        {
                                            lcFilterEmployee = lcFilterEmployee + ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch login: only clients of gcBranchcode, escaped before
                            // quoting.
                            lcFilterSubTree = " and CM.BRANCH_CODE = '" + EscapeSqlText(loVelmera.gcBranchcode) + "' ";
                        }
                    }
                }

                // A previous-year run reads the _PREVYEAR copies of the memo, memo-detail and
                // endorsement tables, while the client, product, branch and mapping tables stay
                // the same.
                string lcYearSuffix = string.Empty;
                if (tnPreviousyear == 1)
                {
                    lcYearSuffix = "_PREVYEAR";
                }

                // Both dates are sent as day-first text and parsed by TO_DATE with the matching
                // mask. Any time of day in the arguments is dropped, so the bounds are midnight of
                // tdStartdate and midnight of tdEnddate, both included.
                string lcStartdate = tdStartdate.ToString("dd/MM/yyyy");
                string lcEnddate = tdEnddate.ToString("dd/MM/yyyy");

                // Assembles the full statement for each code family. Each case picks its FROM
                // list, fixed joins and the prepared fragments it appends, so a filter built above
                // reaches the query only if the case for that code concatenates it. Where CB is
                // present, it is outer-joined on both DOCNO and DOCTYPE, which keeps memos that
                // have no endorsement row.
                switch (lnAngleselection)
                {
                    case 8:
                    case 13:
                    case 208:
                    case 213:
                    case 1008:
                    case 1013:
                    case 1208:
                    case 1213:
                        // The 8/13 family reads no endorsement, branch or mapping table and
                        // appends none of the zone, region, branch or employee clauses;
                        // tcMainstring and tcSubstring follow the product clause here.
                        lcSqlstring = "selECT " + lcSelectSql + "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, CLIENT2 CM, PRODUCTS TP, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND NVL(TM.DELETED,0) = 0 ";
                        // CLIENTS_SEBIDETAIL is outer-joined, so clients without SEBI details are
                        // kept and their SEBI columns are null.
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE AND CM.PARTY_CODE=CSD.PARTY_CODE(+) " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + lcFilterSubTree + lcProductQry + tcMainstring + tcSubstring + " " + lcOrderSql;
                        break;

                    case 25:
                    case 26:
                    case 46:
                    case 112:
                    case 225:
                    case 226:
                    case 312:
                    case 1025:
                    case 1026:
                    case 1112:
                    case 1225:
                    case 1226:
                    case 1312:
                        // With tcBackend "4", rows must have back equal to '4' or null. Any other
                        // value adds no condition.
                        lcFilterBack = tcBackend == "4" ? " and nvl(back,'4') ='4' " : "";
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , TM.SERVICETAX as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM ";
                        lcSqlstring += ", CONTRACTEXCDETAIL" + lcYearSuffix + " T ";
                        // CB, BRANCH and GU appear directly in FROM. br is tied to the client's
                        // branch, and GU is tied to the branch and limited to the session
                        // financial year.
                        lcSqlstring += ", telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and br.branchcode = cm.branch_code ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        // Requiring GU.JVMACCODE to be non-null keeps only rows whose branch found
                        // a GU mapping row for that year.
                        lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null " + lcFilterBack;
                        // nvl(cb.refund,0)=0 drops refunded endorsements but keeps memos with no
                        // CB row, whose refund reads as null.
                        lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack;
                        lcSqlstring += lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + lcProductQry + lcZoneSql + lcRegionSql + lcBranchSql;
                        lcSqlstring += tcSubstring + lcFilterSubTree + " " + lcOrderSql;
                        break;

                    case 113:
                    case 313:
                    case 1113:
                    case 1313:
                        // Same sources as the 25/26 case; memos flagged DELETED are excluded.
                        lcFilterBack = tcBackend == "4" ? " and nvl(back,'4') ='4' " : "";
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and NVL(TM.DELETED,0) = 0 ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null " + lcFilterBack;
                        lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + lcProductQry + lcZoneSql + lcRegionSql + lcBranchSql + tcSubstring + lcFilterSubTree + " " + lcOrderSql;
                        break;

                    case 35:
                    case 45:
                    case 235:
                    case 1035:
                    case 1235:
                    case 47:
                    case 55:
                    case 255:
                    case 1055:
                    case 1255:
                    case 48:
                    case 56:
                    case 256:
                    case 1056:
                    case 1256:
                        // One case serves the 35, 45, 47/55 and 48/56 families. They share the
                        // WHERE spine and differ only in the endorsement table and an STTFLAG
                        // condition chosen below.
                        lcFilterBack = tcBackend == "4" ? " and nvl(back,'4') ='4' " : "";
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        // The 47/55 family reads ENDORSE_BROKREPORT and all others here read
                        // PRODENDORSE_BROKREPORT. Both are aliased CB, so the rest of the text is
                        // the same.
                        if (lnAngleselection == 47 || lnAngleselection == 55 || lnAngleselection == 255 || lnAngleselection == 1055 || lnAngleselection == 1255)
                        {
                            lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.ENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        }
                        else
                        {
                            lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        }
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and NVL(TM.DELETED,0) = 0 ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        if (lnAngleselection == 35 || lnAngleselection == 45 || lnAngleselection == 235 || lnAngleselection == 1035 || lnAngleselection == 1235)
                        {
                            lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null " + lcFilterBack;
                            lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack + lcExchangeSql + lcBooktypeSql;
                            lcSqlstring += lcSettlementSql + lcFilterFirm + lcProductQry + lcZoneSql + lcRegionSql + lcBranchSql + tcMainstring + tcSubstring + lcFilterSubTree + " " + lcOrderSql;
                        }
                        else if (lnAngleselection == 47 || lnAngleselection == 55 || lnAngleselection == 255 || lnAngleselection == 1055 || lnAngleselection == 1255)
                        {
                            // Drops rows where the client's STTFLAG is '0' while the memo has
                            // positive turnover tax and zero service tax.
                            lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null and NOT (CM.STTFLAG ='0' AND TM.TURNOVERTAX>0 AND TM.SERVICETAX=0) " + lcFilterBack;
                            lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack + lcExchangeSql + lcBooktypeSql;
                            lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + lcProductQry + lcZoneSql + lcRegionSql + lcBranchSql + tcSubstring + lcFilterSubTree + " " + lcOrderSql;
                        }
                        else
                        {
                            // The mirror test for 48 and the 56 family drops the same
                            // turnover-tax-without-service-tax rows when STTFLAG is anything but
                            // '0'. A null STTFLAG leaves the condition unknown when the other two
                            // parts hold, so such rows are dropped in both branches.
                            lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null and NOT (CM.STTFLAG<>'0' AND TM.TURNOVERTAX > 0 AND TM.SERVICETAX=0) " + lcFilterBack;
                            lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack + lcExchangeSql + lcBooktypeSql;
                            lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + lcProductQry + lcZoneSql + lcRegionSql + lcBranchSql + tcSubstring + lcFilterSubTree + " " + lcOrderSql;
                        }
                        break;

                    // 445 writes its own columns instead of lcSelectSql and joins EXDOCDATE on
                    // docno, requiring sbaceumn_tag 'R'. The zone, region and branch clauses are
                    // not appended here.
                    case 445:
                        lcFilterBack = tcBackend == "4" ? " and nvl(back,'4') ='4' " : "";
                        lcSqlstring = "selECT TP.PRODUCTDESCRIPTION AS CONTRACTTYPE, NVL(PROFESSIONALTAG,'') AS GROUPTYPE, 'Swach Bharat Cess (Sub.Broker) ' as CHARGE, T.PARTY_CODE, CM.PARTY_NAME, ";
                        lcSqlstring += "  TM.SALES_TURNOVER AS TRANSACTION_VALUE, servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, EXDOCDATE exd ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and NVL(TM.DELETED,0) = 0 ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null " + lcFilterBack;
                        lcSqlstring += " and nvl(cb.refund,0)=0 " + lcFilterBack + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcFilterSubTree + lcProductQry + " ";
                        lcSqlstring += " and (exd.sbaceumn_tag='R') ";
                        lcSqlstring += " and exd.docno = tm.docno " + lcOrderSql;
                        break;

                    // Besides the default, this is the only case that appends lcTableSql and
                    // lcJoinSql. That is why the 17, 22, 30, 31 and 33 families build BRANCH and
                    // its joins in the first switch.
                    case 17:
                    case 22:
                    case 30:
                    case 31:
                    case 33:
                    case 42:
                    case 217:
                    case 222:
                    case 230:
                    case 231:
                    case 233:
                    case 1017:
                    case 1022:
                    case 1030:
                    case 1031:
                    case 1033:
                    case 1217:
                    case 1222:
                    case 1230:
                    case 1231:
                    case 1233:
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        // lcTableSql follows the fixed list and begins with a comma, so it extends
                        // FROM; when it is empty, as for 42, no branch table is read.
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD " + lcTableSql;
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and CM.PARTY_CODE=CSD.PARTY_CODE(+) ";
                        lcSqlstring += " AND GU.JVMACCODE is not null and NVL(TM.DELETED,0) = 0 " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcFilterSubTree + " ";
                        lcSqlstring += lcZoneSql + lcRegionSql + lcBranchSql + lcProductQry;
                        lcSqlstring += lcJoinSql + lcOrderSql;
                        break;

                    // 43 lists BRANCH directly and keeps only memos whose SBCESS is nonzero.
                    case 43:
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and CM.PARTY_CODE=CSD.PARTY_CODE(+) ";
                        lcSqlstring += " AND GU.JVMACCODE is not null and NVL(TM.DELETED,0) = 0 " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcFilterSubTree + " ";
                        lcSqlstring += " and br.branchcode = cm.branch_code and br.branchcode = gu.jvmacname(+) " + lcProductQry;
                        lcSqlstring += " and NVL(TM.SBCESS,0) <> 0 " + lcOrderSql;
                        break;

                    // Shared by 34 and 44. BRANCH and its joins are fixed here, and GU's parent is
                    // matched on the client's partyfirmcode.
                    case 34:
                    case 44:
                    case 234:
                    case 1034:
                    case 1234:
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and CM.PARTY_CODE=CSD.PARTY_CODE(+) ";
                        lcSqlstring += " AND GU.JVMACCODE is not null and br.branchcode = cm.branch_code and NVL(TM.DELETED,0) = 0 " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcFilterSubTree + lcProductQry + " ";
                        lcSqlstring += lcZoneSql + lcRegionSql + lcBranchSql;
                        lcSqlstring += " and br.branchcode = gu.jvmacname(+) ";
                        lcSqlstring += " and cm.partyfirmcode = gu.parentcode(+) " + lcOrderSql;
                        break;

                    // 51 filters on the session financial year like the 25 family but appends no
                    // zone, region or branch clause.
                    case 51:
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.PRODENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, BRANCH br, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD ";
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and NVL(TM.DELETED,0) = 0 ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        lcSqlstring += " AND NVL(TM.DELETED,0) = 0 ";
                        lcSqlstring += " and br.branchcode = gu.jvmacname(+) AND GU.JVMACCODE is not null " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcProductQry + lcFilterSubTree + " " + lcOrderSql;
                        break;

                    // Reached by the 7/12/32, 20/21, 66 and 5/205 shapes and by any code without a
                    // label above. It reads ENDORSE_BROKREPORT and appends the first switch's
                    // table and join fragments after its fixed text. With an unknown code
                    // lcSelectSql is empty, the statement starts "selECT   , servicetax", and
                    // Oracle rejects it, ending in the catch block.
                    default:
                        lcSqlstring = "selECT " + lcSelectSql;
                        lcSqlstring += "  , servicetax as SERVICE_CHARGE ";
                        lcSqlstring += " FROM CONTRACTMEMO" + lcYearSuffix + " TM, CONTRACTEXCDETAIL" + lcYearSuffix + " T, telraria.ENDORSE_BROKREPORT" + lcYearSuffix + " CB, CLIENT2 CM, PRODUCTS TP, gl_updownmacmapping GU, CLIENTS_SEBIDETAIL CSD " + lcTableSql;
                        lcSqlstring += " WHERE TM.VDT BETWEEN To_DATE('" + lcStartdate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND To_DATE('" + lcEnddate + "','DD/MM/YYYY') ";
                        lcSqlstring += " AND GU.FINANCIALYEAR = " + loVelmera.gnFinancialyear + " ";
                        lcSqlstring += " AND TM.DOCNO=T.DOCNO AND TM.DOCTYPE=T.DOCTYPE AND T.PRODUCT=TP.PRODUCTCODE AND TM.PARTY_CODE = CM.PARTY_CODE ";
                        lcSqlstring += " AND TM.DOCNO = cb.endorsementnumber(+) and TM.DOCTYPE = CB.DOCTYPE(+) and NVL(TM.DELETED,0) = 0 " + lcExchangeSql + lcBooktypeSql;
                        lcSqlstring += lcSettlementSql + lcFilterFirm + tcMainstring + tcSubstring + lcFilterSubTree + " ";
                        // The only place lcFilterEmployee enters a query.
                        lcSqlstring += lcZoneSql + lcRegionSql + lcBranchSql + lcFilterEmployee + lcProductQry;
                        lcSqlstring += lcJoinSql + lcOrderSql;
                        break;
                }

                // The adapter is kept on loVelmera, so the session object holds the last command
                // built. Fill runs on the connection that is already open and leaves it open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // tnPreviousyear alone decides which field receives the rows. The other period
                // field keeps its earlier contents, so two calls can hold both periods side by
                // side.
                if (tnPreviousyear == 1)
                {
                    this.previousPeriodTable = loDatatable;
                }
                else
                {
                    this.currentPeriodTable = new DataTable();
                    this.currentPeriodTable = loDatatable;
                }
                // On success the message carries the row count; an empty result gives "No of
                // records:0" and is not treated as an error.
                loVelmera.gcErrormessage = "No of records:" + loDatatable.Rows.Count;
            }
            catch (Exception loError)
            {
                // lnErrorLine stays 0 unless the stack trace carries file and line information in
                // the form ".cs:line" followed by digits. The first frame that has it supplies the
                // number.
                int lnErrorLine = 0;
                // As a regex, ".cs" matches any character followed by "cs", so these two checks
                // are loose; the specific pattern inside decides.
                if (Regex.IsMatch(loError.StackTrace, ".cs"))
                {
                    if (Regex.Match(loError.StackTrace, ".cs").Index > 0)
                    {
                        Match loLineMatch = Regex.Match(loError.StackTrace, @"\.cs:line (\d+)");
                        if (loLineMatch.Success)
                        {
                            int.TryParse(loLineMatch.Groups[1].Value, out lnErrorLine);
                        }
                    }
                }
                // The method name comes from reflection, so the message reads "...; Method
                // Name:getTurninclbrok; lnErrorLine  = ...".
                loVelmera.gcErrormessage = "Error Message: " + loError.Message + "; Method Name:" + MethodBase.GetCurrentMethod().Name + "; lnErrorLine  = " + lnErrorLine;

                // Closing the connection here means the next call fails the open-connection check
                // until the caller reconnects.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs under "Finance" with the stack trace, the message, the firm, the user id
                // joined to the login IP, and the SQL text. The exception is not rethrown, so
                // callers see failures only through gcErrormessage.
                loVelmera.WriteToErrorLog("Finance", loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstring);
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a SQL string literal: A'B becomes
        /// A''B. Null passes through as null, and string concatenation then treats it as empty
        /// text, giving ''.
        /// </summary>
        private static string EscapeSqlText(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
