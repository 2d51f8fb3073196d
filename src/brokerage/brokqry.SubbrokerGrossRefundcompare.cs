/*
 * Builds one large Oracle query out of four filtered sub-queries and an enclosing query, runs it
 * on the session connection held by loVelmera and returns the rows as a DataTable. Each sub-query
 * gets its own exchange, book type, settlement, date, firm, branch, client, product and
 * transaction-type fragments, rebuilt before that part is appended to lcSQL. The enclosing query
 * then adds zone, region, branch and client-name limits. loVelmera supplies the open connection,
 * firm number, branch and client-filter settings and financial year, and it gets back the data
 * adapter and a status or error message. The connection must already be open; on any failure the
 * method writes gcErrormessage and returns null.
 */
using Velmera;
using AldeRia;
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;
using Brokerage;

namespace brokerage
{
    public partial class brokqry
    {
        //---------Exchange or Entire exchnage false---------

        public DataTable getSubbrokerGrossRefundcompare(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement,
        DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend,
        string tcDbfalias, string tcMainstring, string tcSubstring, string tcTransactiontype, int tnEntireZone, string tcZonefilter, int tnEntireregion,
        string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, int tnEntireproduct, string tcProductfilter, string tcStartclientname, string tcEndclientname)
        {
            // Collects the whole statement in order: part one, part two, part three, part four,
            // then the enclosing query. Because it starts empty and only grows, the catch block
            // can log exactly how much of the statement was built before an exception.
            string lcSQL = string.Empty;
            string lcExchangecondition = "";
            string lcBooktypecondition = "";
            string lcSettlementcondition = "";
            string lcDatecondition = "";
            string lcFamilycondition = "";
            // Each part gets its own branch fragment: part one uses lcSubbranchcondition, part two
            // lcSubbranchcondition1, and parts three and four both use lcSubbranchcondition2,
            // which is rebuilt for part four after part three's copy is already in lcSQL.
            string lcSubbranchcondition = "";
            string lcSubbranchcondition1 = "";
            string lcSubbranchcondition2 = "";
            // Once any branch section below sets this to true, it stays true for the rest of the
            // method. It then controls the extra join text, the extra primary field and the
            // financial-year client block in every later part.
            bool llClientfilter = false;
            string lcIntermediaryFilter = "";
            string lcYearcondition = "";
            string lcTransactionsfield = string.Empty;
            // Rebuilt for each part with that part's own prefix. If the transaction type matches
            // none of the four known values, no part gets a transaction condition.
            string lcTransactions = string.Empty;
            // Set only when the transaction type equals the fourth value (resource 167919). That
            // case builds its condition around this net-amount field instead of
            // lcTransactionsfield.
            string lcNetamount = string.Empty;
            string lcProductcondition = string.Empty;
            string lcClientcondition = "";
            // The adapter fills this table, taking its columns from the query result. It is
            // returned only on success; every failure path returns null instead.
            DataTable loDatatable = new DataTable();
            string lcPrimaryfieldname = string.Empty;
            string lccodefieldname = string.Empty;
            string lcnamefieldname = string.Empty;
            // One counter shared by every branch-list and client-list loop. Each for statement
            // resets it to zero, so no value carries over between loops.
            int lnCounter;

            // Every exception raised while building or running the query goes to the catch block,
            // which records the message, closes the connection and returns null.
            try
            {
                //This check is for connection
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 64-bit operating system running this code as a 32-bit process is refused.
                // Unlike the check above, this one closes the still-open connection before
                // returning null with the message from resource 205.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // The code and name field names come from the resource table. They are spliced
                // only into the first two parts, each wrapped in that part's own surrounding text.
                lccodefieldname = ResourceStringTable.ReadString(387830);
                lcnamefieldname = ResourceStringTable.ReadString(387835);
                llClientfilter = false;
                // The zone, region and branch filters are overwritten with their EscapeSqlText
                // results here, once. Every later use takes the escaped copy: zone and region
                // appear only in the enclosing query, and branch appears in parts one to three and
                // in the enclosing query.
                tcZonefilter = EscapeSqlText(tcZonefilter);
                tcRegionfilter = EscapeSqlText(tcRegionfilter);
                tcBranchfilter = EscapeSqlText(tcBranchfilter);

                //-- Prepare condition for Exchanges
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    // An exchange condition is made only when the code list is not blank and
                    // tnEntireexchange is 0. Any other flag value, or a blank list, leaves it
                    // empty, so all exchanges are included.
                    switch (tnEntireexchange)
                    {
                        case 0:
                            // Every occurrence of the resource 809 text in the caller's list is
                            // replaced by the part-one text (resource 461446). The result is
                            // wrapped between prefix 329475 and closing 1158.
                            lcExchangecondition = ResourceStringTable.ReadString(329475) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(461446)) + ResourceStringTable.ReadString(1158);
                            break;
                        default:
                            lcExchangecondition = "";
                            break;
                    }
                }
                //-- Prepare condition for Booktype 
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    // The book type condition depends on both flags. With tnEntireexchange 1,
                    // tnEntirebooktype 0 and a non-blank code, the outer switch takes its default
                    // branch and no book type condition is produced.
                    switch (tnEntireexchange)
                    {
                        case 0:
                            switch (tnEntirebooktype)
                            {
                                case 0:
                                    lcBooktypecondition = ResourceStringTable.ReadString(329848) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(329889)) + ResourceStringTable.ReadString(1158);
                                    break;
                                default:
                                    lcBooktypecondition = "";
                                    break;
                            }
                            break;
                        default:
                            lcBooktypecondition = "";
                            break;
                    }
                }
                //-- Prepare condition for settlement
                lcSettlementcondition = "";
                // Settlement is limited only when neither exchange nor book type is "entire". A
                // start and end of 0 and 0 adds nothing; 5 and 5 uses the single-value form
                // (331015) with 5; 3 and 7 uses the range form with 3 and then 7 between resources
                // 331219, 331258 and 13298.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                    {
                        lcSettlementcondition = "";
                    }
                    else if (tnStartsettlement == tnEndSettlement)
                    {
                        lcSettlementcondition = ResourceStringTable.ReadString(331015) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcSettlementcondition = ResourceStringTable.ReadString(331219) + tnStartsettlement + ResourceStringTable.ReadString(331258) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }
                //-- Prepare condition for Date Variation
                lcDatecondition = "";
                if (Convert.ToString(tdStartdate) != string.Empty && Convert.ToString(tdEnddate) != string.Empty)
                {
                    // Equal start and end dates use the single-date form; otherwise both dates are
                    // written into the range form. Every date is formatted with the resource 6135
                    // pattern under InvariantCulture, so the text the query receives does not
                    // depend on the machine's culture settings.
                    if (tdStartdate == tdEnddate)
                    {
                        lcDatecondition = ResourceStringTable.ReadString(330205) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    }
                    else
                    {
                        lcDatecondition = ResourceStringTable.ReadString(330459) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(461489) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    }
                }
                //-- Prepare condition for Firm / Entire Firm Variation
                lcFamilycondition = (tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331658) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331562) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158));
                //-- Prepare condition for Branch / Subbranch Variation
                lcSubbranchcondition = "";
                // The firm condition above follows one rule in all four parts: with
                // tnIgnorefirmnumber 0 it uses the session's gcFirmnumber; with any other value it
                // uses the caller's tcFirmFilter list, with resource 809 occurrences replaced.
                // Only the prefixes differ between parts.
                lcClientcondition = "";
                // Branch and client limits apply only when gcBranchid starts with the resource 326
                // text and the whole id differs from the resource 329 text. Any other id leaves
                // both fragments empty, and llClientfilter stays false for this part.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    // Inside that case, gnSubho 1 builds an OR-style list from gaSubbranchho
                    // (resource 403 opens it). Any other value limits the query to the single
                    // gcBranchcode.
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        //-- Changes for Personal branch
                        if (loVelmera.gnSubho == 1)
                        {
                            lcSubbranchcondition = ResourceStringTable.ReadString(403);
                            // Walks gaSubbranchho and stops at the first blank entry. For entries
                            // "A", "B", "": A is added, then resource 391 because B follows; B is
                            // added, then resource 400 because the next entry is blank, and the
                            // loop breaks.
                            for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchho.Length - 1); lnCounter++)
                            {
                                lcSubbranchcondition = lcSubbranchcondition + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnCounter] + ResourceStringTable.ReadString(386);
                                // Looks ahead one entry to decide what follows the current code.
                                // On the last index this test fails, so nothing is appended after
                                // the final code.
                                if ((lnCounter + 1) <= (loVelmera.gaSubbranchho.Length - 1))  // Else we don't need to check
                                {
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchcondition += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbranchcondition += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            //-- Client variations are applied with Branch / Subbranch
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)   // Any of filter Family, Subfamily etc in Client Filter
                            {
                                // The client condition is built only under the gnSubho 1 branch.
                                // Setting the flag here also makes every later part add the client
                                // join, the primary field and the financial-year block.
                                llClientfilter = true;
                                lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(403);
                                // One client condition per sub-branch code, opened by resource 403
                                // and ended the same way as the branch list: resource 391 between
                                // codes, and resource 400 plus a stop at the first blank code.
                                for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchcode.Length - 1); lnCounter++)
                                {
                                    // Only one kind of client condition is used for all codes,
                                    // chosen by the first flag that is set in this order: family,
                                    // subfamily, dealer, current dealer, cross dealer, team
                                    // leader, introducer. A session with both family and dealer
                                    // set therefore gets only family conditions.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form uses each code twice: once after
                                        // the dealer prefix (resource 488) and once after resource
                                        // 174760, inside the same closing text.
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        // Reached only when the relationship flag is the single
                                        // flag from the enabling test above that is set, because
                                        // every other flag is tested earlier in this chain.
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    // Same look-ahead as the branch list: resource 391 goes
                                    // between non-blank codes, and resource 400 ends the list when
                                    // the next code is blank.
                                    if ((lnCounter + 1) <= (loVelmera.gaSubbranchcode.Length - 1))  // Else we don't need to check
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Used when gnSubho is not 1: a single equality on the session branch
                            // code between resource 332894 and closing 386. No client condition is
                            // built in this case.
                            lcSubbranchcondition = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                lcProductcondition = string.Empty;
                // A product condition is added only when tnEntireproduct is 0. It closes with
                // resource 17334, not 1158. In later parts a non-zero flag leaves the empty value
                // from here unchanged.
                if (tnEntireproduct == 0)
                {
                    lcProductcondition = ResourceStringTable.ReadString(332291) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
                }
                // Each part uses its own fixed year text. Part two replaces it (resource 332164);
                // parts three and four do not add a year condition through this variable.
                lcYearcondition = ResourceStringTable.ReadString(461752);
                lcTransactionsfield = string.Empty;
                lcTransactions = string.Empty;

                var lcTransactions_switch = tcTransactiontype;
                // The caller's transaction type is compared for exact equality with four resource
                // texts. The first three choose a transaction field and share prefix 533343; the
                // fourth uses the net-amount field with prefix 533396.
                if (lcTransactions_switch == ResourceStringTable.ReadString(533299))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(533338);
                    lcTransactions = ResourceStringTable.ReadString(533343) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533312))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(171951);
                    lcTransactions = ResourceStringTable.ReadString(533343) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533319))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(533388);
                    lcTransactions = ResourceStringTable.ReadString(533343) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(167919))
                {
                    lcNetamount = ResourceStringTable.ReadString(533393);
                    lcTransactions = ResourceStringTable.ReadString(533396) + lcNetamount + ResourceStringTable.ReadString(386);
                }

                // The extra primary field is added to part one's select list only when a client
                // filter was set up above; otherwise an empty string is appended.
                if (llClientfilter)
                {
                    lcPrimaryfieldname = ResourceStringTable.ReadString(533443);
                }
                lcIntermediaryFilter = string.Empty;

                // Part one starts here. Its select list, its fixed column expressions and then its
                // where fragments are appended in a fixed order that the text of each resource
                // piece depends on.
                lcSQL += ResourceStringTable.ReadString(461871);
                lcSQL = lcSQL + ResourceStringTable.ReadString(461912) + lcPrimaryfieldname;
                // Only selections above 1000 add this extra column piece. Parts two, three and
                // four and the enclosing query have matching pieces under the same test, so their
                // column lists stay aligned.
                if (tnAngleselection > 1000)   //Grossbrok  ---Gross brok and Grossrefund include brokerage adjustment
                {
                    lcSQL += ResourceStringTable.ReadString(533504);
                }
                // The column text from here on is assembled from reused pieces, for example
                // 533725, 451423 and 451848. Changing one resource entry changes every place it is
                // used, including the other parts.
                lcSQL += ResourceStringTable.ReadString(462269);
                lcSQL += ResourceStringTable.ReadString(462020);
                lcSQL += ResourceStringTable.ReadString(533725);
                lcSQL += ResourceStringTable.ReadString(533752);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(533841);
                lcSQL += ResourceStringTable.ReadString(533987);
                lcSQL += ResourceStringTable.ReadString(534139);
                lcSQL += ResourceStringTable.ReadString(534234);
                lcSQL += ResourceStringTable.ReadString(534384);
                lcSQL += ResourceStringTable.ReadString(534530);
                lcSQL += ResourceStringTable.ReadString(534682);
                lcSQL += ResourceStringTable.ReadString(534777);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(299997);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(533841);
                lcSQL += ResourceStringTable.ReadString(534927);
                lcSQL += ResourceStringTable.ReadString(534139);
                lcSQL += ResourceStringTable.ReadString(535073);
                lcSQL += ResourceStringTable.ReadString(534384);
                lcSQL += ResourceStringTable.ReadString(535217);
                lcSQL += ResourceStringTable.ReadString(534682);
                lcSQL += ResourceStringTable.ReadString(535363);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(535507);
                lcSQL += ResourceStringTable.ReadString(533725);
                lcSQL += ResourceStringTable.ReadString(533752);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(535608);
                lcSQL += ResourceStringTable.ReadString(534234);
                lcSQL += ResourceStringTable.ReadString(535778);
                lcSQL += ResourceStringTable.ReadString(534777);
                lcSQL += ResourceStringTable.ReadString(451680);
                lcSQL += ResourceStringTable.ReadString(535948);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(299997);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(535608);
                lcSQL += ResourceStringTable.ReadString(535073);
                lcSQL += ResourceStringTable.ReadString(535778);
                lcSQL += ResourceStringTable.ReadString(535363);
                lcSQL += ResourceStringTable.ReadString(451680);
                lcSQL += ResourceStringTable.ReadString(535948);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(536001);
                lcSQL += ResourceStringTable.ReadString(533725);
                lcSQL += ResourceStringTable.ReadString(533752);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(536217);
                lcSQL += ResourceStringTable.ReadString(534234);
                lcSQL += ResourceStringTable.ReadString(536369);
                lcSQL += ResourceStringTable.ReadString(534777);
                lcSQL += ResourceStringTable.ReadString(451680);
                lcSQL += ResourceStringTable.ReadString(535948);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(299997);
                lcSQL += ResourceStringTable.ReadString(451423);
                lcSQL += ResourceStringTable.ReadString(536521);
                lcSQL += ResourceStringTable.ReadString(536735);
                lcSQL += ResourceStringTable.ReadString(536889);
                lcSQL += ResourceStringTable.ReadString(537103);
                lcSQL += ResourceStringTable.ReadString(536217);
                lcSQL += ResourceStringTable.ReadString(535073);
                lcSQL += ResourceStringTable.ReadString(536369);
                lcSQL += ResourceStringTable.ReadString(535363);
                lcSQL += ResourceStringTable.ReadString(451680);
                lcSQL += ResourceStringTable.ReadString(535948);
                lcSQL += ResourceStringTable.ReadString(451848);
                lcSQL += ResourceStringTable.ReadString(537257);
                // The client join text (resource 537453) is the same in all four parts and is
                // added only when llClientfilter is true. Without it, the client-only conditions
                // later in the part would have nothing to refer to.
                lcSQL = lcSQL + ResourceStringTable.ReadString(393431) + (llClientfilter ? ResourceStringTable.ReadString(537453) : "");
                // The where fragments follow resource 343292 in this order: date, exchange,
                // caller's main string, caller's sub string. Each non-empty fragment begins with
                // its own resource prefix, and an empty one adds nothing.
                lcSQL = lcSQL + ResourceStringTable.ReadString(343292) + lcDatecondition + lcExchangecondition + tcMainstring + tcSubstring;
                // The branch-list fragment for part one and the transaction fragment close this
                // group. Both are empty when their settings did not apply above.
                lcSQL = lcSQL + lcBooktypecondition + lcSettlementcondition + lcFamilycondition + lcSubbranchcondition + lcTransactions;
                // Part one places the branch filter here and again after the year and client
                // section below, both times with the same prefix and replacement texts.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(467403) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }
                lcSQL += ResourceStringTable.ReadString(467669);
                // The code and name field names read at the start are wrapped between part-one
                // texts here. Their position between the fixed pieces must stay as it is for the
                // statement to hold together.
                lcSQL = lcSQL + ResourceStringTable.ReadString(467825) + lccodefieldname + ResourceStringTable.ReadString(386);
                lcSQL += ResourceStringTable.ReadString(467932);
                lcSQL = lcSQL + ResourceStringTable.ReadString(414011) + lcnamefieldname + ResourceStringTable.ReadString(401367);
                // The year condition is closed with resource 13298 and followed directly by the
                // product fragment, which adds nothing when all products are selected.
                lcSQL = lcSQL + ResourceStringTable.ReadString(414261) + lcYearcondition + ResourceStringTable.ReadString(13298) + lcProductcondition;
                // The client section adds two fixed texts, the client condition built above and
                // the session financial year, closed by resource 13298.
                if (llClientfilter)
                {
                    lcSQL += ResourceStringTable.ReadString(414324);
                    lcSQL = lcSQL + ResourceStringTable.ReadString(414419) + lcClientcondition;
                    lcSQL = lcSQL + ResourceStringTable.ReadString(351799) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // The second placement of the branch filter in part one, appended after the client
                // section.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(467403) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }
                lcSQL += ResourceStringTable.ReadString(343987);
                lcSQL += ResourceStringTable.ReadString(344008);
                // Selection 1001 adds this further text. Other values above 1000 get only the
                // extra columns.
                if (tnAngleselection == 1001)
                {
                    lcSQL += ResourceStringTable.ReadString(344055);
                }
                lcSQL += ResourceStringTable.ReadString(537484);
                // Resource 468292 is appended after each of the first three parts and links each
                // one to the part that follows.
                lcSQL += ResourceStringTable.ReadString(468292);

                //-- Prepare conditions for second part
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    // Part two's exchange condition uses its own prefix and replacement. When the
                    // code list is blank this line is skipped, and the value left from part one is
                    // already empty because part one skipped the same case.
                    lcExchangecondition = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329563) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(468299)) + ResourceStringTable.ReadString(1158) : "";
                }
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    // Part two folds both flags into one expression: a condition is made only when
                    // exchange and book type are both 0.
                    lcBooktypecondition = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(329928) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(329973)) + ResourceStringTable.ReadString(1158) : "";
                }
                lcSettlementcondition = "";
                // Part two also skips settlement for selection 11, for 6 and -6 (via Math.Abs),
                // for 9, for 5009, and for 206 and -206. For example -206 gives Math.Abs 206, so
                // no settlement condition is added to this part.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
                {
                    if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && tnAngleselection != 5009)
                    {
                        if (Math.Abs(tnAngleselection) != 206)
                        {
                            if (tnStartsettlement == 0 && tnEndSettlement == 0)
                            {
                                lcSettlementcondition = "";
                            }
                            else if (tnStartsettlement == tnEndSettlement)
                            {
                                lcSettlementcondition = ResourceStringTable.ReadString(331052) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                            }
                            else
                            {
                                lcSettlementcondition = ResourceStringTable.ReadString(331297) + tnStartsettlement + ResourceStringTable.ReadString(331340) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                            }
                        }
                    }
                }
                lcDatecondition = "";
                // Part two ends both date forms with resource 314681, where part one used 314563.
                // Apart from the prefixes, the choice between the single-date and range forms is
                // the same as before.
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {
                        if (tdStartdate == tdEnddate)
                        {
                            lcDatecondition = ResourceStringTable.ReadString(330256) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        }
                        else
                        {
                            lcDatecondition = ResourceStringTable.ReadString(330573) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(468346) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        }
                    }
                }
                // Part two's firm condition follows the rule described above, using its own
                // prefixes (331809 for the session firm, 331705 for the caller's list).
                lcFamilycondition = (tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331809) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331705) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158));
                lcYearcondition = ResourceStringTable.ReadString(332164);
                // Both fragments are cleared before they are rebuilt, so part two never takes
                // branch or client text left over from part one.
                lcSubbranchcondition1 = "";
                lcClientcondition = string.Empty;
                // Same branch and client logic as part one. Only the branch prefix (332806)
                // differs; the client pieces are identical. If part one already set
                // llClientfilter, it stays true here.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lcSubbranchcondition1 = ResourceStringTable.ReadString(403);
                            // Same walk as part one: resource 391 between non-blank entries, and
                            // resource 400 plus a break at the first blank entry.
                            for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchho.Length - 1); lnCounter++)
                            {
                                lcSubbranchcondition1 = lcSubbranchcondition1 + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnCounter] + ResourceStringTable.ReadString(386);
                                if ((lnCounter + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchcondition1 += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbranchcondition1 += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // Sets the same flag again; it cannot change a true value back to
                                // false.
                                llClientfilter = true;
                                lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(403);
                                for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchcode.Length - 1); lnCounter++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    if ((lnCounter + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Part two's single-branch form, used when gnSubho is not 1.
                            lcSubbranchcondition1 = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                // Rebuilt with part two's own prefix and replacement. When tnEntireproduct is not
                // 0, the empty value from part one is used.
                if (tnEntireproduct == 0)
                {
                    lcProductcondition = ResourceStringTable.ReadString(332389) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332444)) + ResourceStringTable.ReadString(17334);
                }
                // Same four-way choice as part one, with part two's prefixes (537852, and 537901
                // for the net-amount case).
                if (lcTransactions_switch == ResourceStringTable.ReadString(533299))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(533338);
                    lcTransactions = ResourceStringTable.ReadString(537852) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533312))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(171951);
                    lcTransactions = ResourceStringTable.ReadString(537852) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533319))
                {
                    lcTransactionsfield = ResourceStringTable.ReadString(533388);
                    lcTransactions = ResourceStringTable.ReadString(537852) + lcTransactionsfield + ResourceStringTable.ReadString(386);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(167919))
                {
                    lcNetamount = ResourceStringTable.ReadString(533393);
                    lcTransactions = ResourceStringTable.ReadString(537901) + lcNetamount + ResourceStringTable.ReadString(386);
                }
                // Part two's extra primary field (resource 537952), added only under the client
                // filter.
                if (llClientfilter)
                {
                    lcPrimaryfieldname = ResourceStringTable.ReadString(537952);
                }

                // Part two starts here, appended directly after the linking text from part one.
                lcSQL += ResourceStringTable.ReadString(468619);
                lcSQL = lcSQL + ResourceStringTable.ReadString(468646) + lcPrimaryfieldname;
                // Same rule as part one: selections above 1000 add the extra column piece, so part
                // two's column list matches part one's.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(538017);
                }
                lcSQL += ResourceStringTable.ReadString(469001);
                lcSQL += ResourceStringTable.ReadString(468752);
                lcSQL += ResourceStringTable.ReadString(533725);
                lcSQL += ResourceStringTable.ReadString(538317);
                lcSQL += ResourceStringTable.ReadString(474569);
                lcSQL += ResourceStringTable.ReadString(424671);
                lcSQL += ResourceStringTable.ReadString(424875);
                lcSQL += ResourceStringTable.ReadString(538410);
                lcSQL += ResourceStringTable.ReadString(425202);
                lcSQL += ResourceStringTable.ReadString(538580);
                lcSQL += ResourceStringTable.ReadString(425626);
                lcSQL += ResourceStringTable.ReadString(424875);
                lcSQL += ResourceStringTable.ReadString(538410);
                lcSQL += ResourceStringTable.ReadString(426042);
                lcSQL += ResourceStringTable.ReadString(538580);
                lcSQL += ResourceStringTable.ReadString(69306);
                lcSQL += ResourceStringTable.ReadString(69357);
                lcSQL += ResourceStringTable.ReadString(538748);
                lcSQL += ResourceStringTable.ReadString(299997);
                lcSQL += ResourceStringTable.ReadString(474569);
                lcSQL += ResourceStringTable.ReadString(424671);
                lcSQL += ResourceStringTable.ReadString(424875);
                lcSQL += ResourceStringTable.ReadString(424990);
                lcSQL += ResourceStringTable.ReadString(425202);
                lcSQL += ResourceStringTable.ReadString(425416);
                lcSQL += ResourceStringTable.ReadString(425626);
                lcSQL += ResourceStringTable.ReadString(424875);
                lcSQL += ResourceStringTable.ReadString(425830);
                lcSQL += ResourceStringTable.ReadString(426042);
                lcSQL += ResourceStringTable.ReadString(426256);
                lcSQL += ResourceStringTable.ReadString(69306);
                lcSQL += ResourceStringTable.ReadString(69357);
                lcSQL += ResourceStringTable.ReadString(538851);
                lcSQL += ResourceStringTable.ReadString(538942);
                lcSQL += ResourceStringTable.ReadString(533725);
                lcSQL += ResourceStringTable.ReadString(538317);
                lcSQL += ResourceStringTable.ReadString(474569);
                lcSQL += ResourceStringTable.ReadString(424671);
                lcSQL += ResourceStringTable.ReadString(538999);
                lcSQL += ResourceStringTable.ReadString(538410);
                lcSQL += ResourceStringTable.ReadString(424671);
                lcSQL += ResourceStringTable.ReadString(539167);
                lcSQL += ResourceStringTable.ReadString(538580);
                lcSQL += ResourceStringTable.ReadString(425626);
                lcSQL += ResourceStringTable.ReadString(538999);
                lcSQL += ResourceStringTable.ReadString(538410);
                lcSQL += ResourceStringTable.ReadString(425626);
                lcSQL += ResourceStringTable.ReadString(539167);
                lcSQL += ResourceStringTable.ReadString(538580);
                lcSQL += ResourceStringTable.ReadString(69306);
                lcSQL += ResourceStringTable.ReadString(69357);
                lcSQL += ResourceStringTable.ReadString(539280);
                lcSQL += ResourceStringTable.ReadString(299997);
                lcSQL += ResourceStringTable.ReadString(424628);
                lcSQL += ResourceStringTable.ReadString(539480);
                lcSQL += ResourceStringTable.ReadString(539682);
                lcSQL += ResourceStringTable.ReadString(539848);
                lcSQL += ResourceStringTable.ReadString(539480);
                lcSQL += ResourceStringTable.ReadString(540058);
                lcSQL += ResourceStringTable.ReadString(540169);
                lcSQL += ResourceStringTable.ReadString(540377);
                lcSQL += ResourceStringTable.ReadString(539682);
                lcSQL += ResourceStringTable.ReadString(540579);
                lcSQL += ResourceStringTable.ReadString(540377);
                lcSQL += ResourceStringTable.ReadString(540058);
                lcSQL += ResourceStringTable.ReadString(540789);
                lcSQL += ResourceStringTable.ReadString(451680);
                lcSQL += ResourceStringTable.ReadString(535948);
                lcSQL += ResourceStringTable.ReadString(540997);
                lcSQL += ResourceStringTable.ReadString(541183);
                lcSQL += ResourceStringTable.ReadString(541234);
                lcSQL += ResourceStringTable.ReadString(541263);
                lcSQL += ResourceStringTable.ReadString(541358);
                lcSQL += ResourceStringTable.ReadString(541405);
                lcSQL += ResourceStringTable.ReadString(541611);
                lcSQL += ResourceStringTable.ReadString(541783);
                lcSQL += ResourceStringTable.ReadString(541405);
                lcSQL += ResourceStringTable.ReadString(541955);
                lcSQL += ResourceStringTable.ReadString(542072);
                lcSQL += ResourceStringTable.ReadString(542242);
                lcSQL += ResourceStringTable.ReadString(541611);
                lcSQL += ResourceStringTable.ReadString(541783);
                lcSQL += ResourceStringTable.ReadString(542242);
                lcSQL += ResourceStringTable.ReadString(541955);
                lcSQL += ResourceStringTable.ReadString(542072);
                lcSQL += ResourceStringTable.ReadString(542448);
                lcSQL += ResourceStringTable.ReadString(282405);
                lcSQL += ResourceStringTable.ReadString(542501);
                lcSQL += ResourceStringTable.ReadString(422294);
                lcSQL += ResourceStringTable.ReadString(541358);
                lcSQL += ResourceStringTable.ReadString(541405);
                lcSQL += ResourceStringTable.ReadString(541611);
                lcSQL += ResourceStringTable.ReadString(542705);
                lcSQL += ResourceStringTable.ReadString(541405);
                lcSQL += ResourceStringTable.ReadString(541955);
                lcSQL += ResourceStringTable.ReadString(542919);
                lcSQL += ResourceStringTable.ReadString(542242);
                lcSQL += ResourceStringTable.ReadString(541611);
                lcSQL += ResourceStringTable.ReadString(543131);
                lcSQL += ResourceStringTable.ReadString(542242);
                lcSQL += ResourceStringTable.ReadString(541955);
                lcSQL += ResourceStringTable.ReadString(543345);
                lcSQL += ResourceStringTable.ReadString(542448);
                lcSQL += ResourceStringTable.ReadString(282405);
                lcSQL += ResourceStringTable.ReadString(543557);
                lcSQL += ResourceStringTable.ReadString(543749);
                lcSQL = lcSQL + ResourceStringTable.ReadString(426978) + (llClientfilter ? ResourceStringTable.ReadString(537453) : "");
                // The caller's main string is adapted for part two by replacing every occurrence
                // of the resource 353032 text with the resource 353045 text. The sub string is
                // used unchanged.
                lcSQL = lcSQL + ResourceStringTable.ReadString(343292) + lcDatecondition + lcExchangecondition + tcMainstring.Replace(ResourceStringTable.ReadString(353032), ResourceStringTable.ReadString(353045)) + tcSubstring;
                // Uses lcSubbranchcondition1 and then the intermediary fragment, which stays empty
                // throughout this method, followed by the transaction fragment.
                lcSQL = lcSQL + lcBooktypecondition + lcSettlementcondition + lcFamilycondition + lcSubbranchcondition1 + lcIntermediaryFilter + lcTransactions;
                lcSQL = lcSQL + ResourceStringTable.ReadString(477228) + lccodefieldname + ResourceStringTable.ReadString(386);
                lcSQL = lcSQL + ResourceStringTable.ReadString(448965) + lcnamefieldname + ResourceStringTable.ReadString(386);
                lcSQL = lcSQL + ResourceStringTable.ReadString(477343) + lcYearcondition + ResourceStringTable.ReadString(13298);
                // The product fragment is wrapped between part-two texts (477634 and 543800), so
                // those wrapper texts are added even when the product fragment is empty.
                lcSQL = lcSQL + ResourceStringTable.ReadString(477634) + lcProductcondition + ResourceStringTable.ReadString(543800);
                // Part two's client section adds the financial year without the closing resource
                // 13298 that part one adds.
                if (llClientfilter)
                {
                    lcSQL += ResourceStringTable.ReadString(543851);
                    lcSQL = lcSQL + ResourceStringTable.ReadString(543950) + lcClientcondition;
                    lcSQL = lcSQL + ResourceStringTable.ReadString(351799) + loVelmera.gnFinancialyear;
                }
                // Part two's branch filter uses its own prefix (344299) and replacement (344342),
                // and it appears only once in this part.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(344299) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(344342)) + ResourceStringTable.ReadString(1158);
                }
                lcSQL += ResourceStringTable.ReadString(348722);
                lcSQL += ResourceStringTable.ReadString(348741);
                // Part two's extra text for selection 1001.
                if (tnAngleselection == 1001)
                {
                    lcSQL += ResourceStringTable.ReadString(348790);
                }
                lcSQL += ResourceStringTable.ReadString(544041);
                // Links part two to part three.
                lcSQL += ResourceStringTable.ReadString(468292);

                //-- Prepare conditions for third part
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    // Part three's exchange condition, with its own prefix (329659) and
                    // replacement (373287).
                    lcExchangecondition = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329659) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(373287)) + ResourceStringTable.ReadString(1158) : "";
                }
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    lcBooktypecondition = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(330016) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(330071)) + ResourceStringTable.ReadString(1158) : "";
                }
                lcSettlementcondition = "";
                // Part three skips settlement for 11, for 6 and -6, for 9, and for 206 and -206,
                // but not for 5009. A selection of 5009 therefore has a settlement condition in
                // part three but not in part two.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
                {
                    if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && Math.Abs(tnAngleselection) != 206)
                    {
                        if (tnStartsettlement == 0 && tnEndSettlement == 0)
                        {
                            lcSettlementcondition = "";
                        }
                        else if (tnStartsettlement == tnEndSettlement)
                        {
                            lcSettlementcondition = ResourceStringTable.ReadString(373344) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                        }
                        else
                        {
                            lcSettlementcondition = ResourceStringTable.ReadString(331383) + tnStartsettlement + ResourceStringTable.ReadString(331436) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                        }
                    }
                }
                lcDatecondition = "";
                // Part three's single-date form closes with 314563, and its range form closes with
                // 314681.
                if (Convert.ToString(tdStartdate) != string.Empty && Convert.ToString(tdEnddate) != string.Empty)
                {
                    if (tdStartdate == tdEnddate)
                    {
                        lcDatecondition = ResourceStringTable.ReadString(330311) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    }
                    else
                    {
                        lcDatecondition = ResourceStringTable.ReadString(330695) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(373395) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                    }
                }
                lcFamilycondition = (tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331984) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331860) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331923)) + ResourceStringTable.ReadString(1158));
                // In part three each transaction type maps to one fixed condition text; no field
                // variable is used. With no match, the value left from part two is kept, which is
                // empty only if it was also empty there.
                if (lcTransactions_switch == ResourceStringTable.ReadString(533299))
                {
                    lcTransactions = ResourceStringTable.ReadString(544533);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533312))
                {
                    lcTransactions = ResourceStringTable.ReadString(544598);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(533319))
                {
                    lcTransactions = ResourceStringTable.ReadString(544663);
                }
                else if (lcTransactions_switch == ResourceStringTable.ReadString(167919))
                {
                    lcTransactions = ResourceStringTable.ReadString(544728);
                }
                // These are cleared before part three's branch and client fragments are built, so
                // none of part two's text carries over.
                lcIntermediaryFilter = string.Empty;
                lcSubbranchcondition2 = string.Empty;
                lcClientcondition = string.Empty;
                // Same branch and client logic again, with part three's branch prefixes (332841
                // for the list, 332976 for the single branch).
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lcSubbranchcondition2 = ResourceStringTable.ReadString(403);
                            // Same list walk: resource 391 between non-blank entries, and resource
                            // 400 plus a break at the first blank entry.
                            for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchho.Length - 1); lnCounter++)
                            {
                                lcSubbranchcondition2 = lcSubbranchcondition2 + ResourceStringTable.ReadString(332841) + loVelmera.gaSubbranchho[lnCounter] + ResourceStringTable.ReadString(386);
                                if ((lnCounter + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchcondition2 += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbranchcondition2 += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // Sets the same flag again, with the same effect as in the earlier
                                // parts.
                                llClientfilter = true;
                                lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(403);
                                for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchcode.Length - 1); lnCounter++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    if ((lnCounter + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            lcSubbranchcondition2 = ResourceStringTable.ReadString(332976) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                // Part three's product condition, with prefix 332495 and replacement 332560.
                if (tnEntireproduct == 0)
                {
                    lcProductcondition = ResourceStringTable.ReadString(332495) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332560)) + ResourceStringTable.ReadString(17334);
                }

                // Part three starts here. Its fixed head text (478426) is also used by part four.
                lcSQL += ResourceStringTable.ReadString(478393);
                lcSQL += ResourceStringTable.ReadString(478426);
                // Extra column piece for selections above 1000, matching the other parts.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(544793);
                }
                lcSQL += ResourceStringTable.ReadString(479005);
                lcSQL += ResourceStringTable.ReadString(733690);
                lcSQL += ResourceStringTable.ReadString(478548);
                lcSQL += ResourceStringTable.ReadString(545131);
                // Resources 71987, 72388 and 72431 repeat through part three's column block, so
                // editing one of them changes several columns at once.
                lcSQL += ResourceStringTable.ReadString(71987);
                lcSQL += ResourceStringTable.ReadString(545252);
                lcSQL += ResourceStringTable.ReadString(545470);
                lcSQL += ResourceStringTable.ReadString(545577);
                lcSQL += ResourceStringTable.ReadString(72388);
                lcSQL += ResourceStringTable.ReadString(72431);
                lcSQL += ResourceStringTable.ReadString(545682);
                lcSQL += ResourceStringTable.ReadString(71987);
                lcSQL += ResourceStringTable.ReadString(545252);
                lcSQL += ResourceStringTable.ReadString(545749);
                lcSQL += ResourceStringTable.ReadString(545577);
                lcSQL += ResourceStringTable.ReadString(72388);
                lcSQL += ResourceStringTable.ReadString(72431);
                lcSQL += ResourceStringTable.ReadString(545856);
                lcSQL += ResourceStringTable.ReadString(71987);
                lcSQL += ResourceStringTable.ReadString(545923);
                lcSQL += ResourceStringTable.ReadString(546151);
                lcSQL += ResourceStringTable.ReadString(545577);
                lcSQL += ResourceStringTable.ReadString(72388);
                lcSQL += ResourceStringTable.ReadString(72431);
                lcSQL += ResourceStringTable.ReadString(546278);
                lcSQL += ResourceStringTable.ReadString(71987);
                lcSQL += ResourceStringTable.ReadString(545923);
                lcSQL += ResourceStringTable.ReadString(546345);
                lcSQL += ResourceStringTable.ReadString(545577);
                lcSQL += ResourceStringTable.ReadString(72388);
                lcSQL += ResourceStringTable.ReadString(72431);
                lcSQL += ResourceStringTable.ReadString(546472);
                // The same client join text as the other parts, added only under the client
                // filter.
                lcSQL = lcSQL + ResourceStringTable.ReadString(546537) + (llClientfilter ? ResourceStringTable.ReadString(537453) : "");
                // Part three puts book type and settlement directly after date and exchange,
                // before firm, which is a different order from the first two parts.
                lcSQL = lcSQL + ResourceStringTable.ReadString(482186) + lcDatecondition + lcExchangecondition + lcBooktypecondition + lcSettlementcondition;
                // The caller's main string is adapted here with a different replacement (353032 to
                // 353198), followed by the sub string and part three's branch fragment.
                lcSQL = lcSQL + lcFamilycondition + tcMainstring.Replace(ResourceStringTable.ReadString(353032), ResourceStringTable.ReadString(353198)) + tcSubstring + lcSubbranchcondition2;
                // Unlike parts one and two, part three places the product fragment directly in its
                // where text, with no wrapper texts.
                lcSQL = lcSQL + lcProductcondition + lcIntermediaryFilter + lcTransactions;
                // Part three's branch filter, with prefix 482470 and replacement 349127.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(482470) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(349127)) + ResourceStringTable.ReadString(1158);
                }
                // Part three's client section: two fixed texts, the client condition, and the
                // financial year closed by 13298.
                if (llClientfilter)
                {
                    lcSQL += ResourceStringTable.ReadString(546604);
                    lcSQL = lcSQL + ResourceStringTable.ReadString(546717) + lcClientcondition;
                    lcSQL = lcSQL + ResourceStringTable.ReadString(546822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSQL += ResourceStringTable.ReadString(358726);
                lcSQL += ResourceStringTable.ReadString(350403);
                lcSQL += ResourceStringTable.ReadString(733783);
                // Part three's extra text for selection 1001.
                if (tnAngleselection == 1001)
                {
                    lcSQL += ResourceStringTable.ReadString(350464);
                }
                lcSQL += ResourceStringTable.ReadString(546895);
                // Links part three to part four.
                lcSQL += ResourceStringTable.ReadString(468292);
                // Cleared again before part four; this method never gives it any other value.
                lcIntermediaryFilter = string.Empty;

                //-- Prepare conditions for fourth part
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    // Part four's exchange condition, with prefix 295001 and replacement 295076.
                    lcExchangecondition = tnEntireexchange == 0 ? ResourceStringTable.ReadString(295001) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295076)) + ResourceStringTable.ReadString(1158) : "";
                }
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    lcBooktypecondition = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(295393) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295476)) + ResourceStringTable.ReadString(1158) : "";
                }
                lcSettlementcondition = "";
                // Part four applies settlement limits regardless of the selection value. For
                // example, selection 11 has no settlement limit in parts two and three but does
                // have one here.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                    {
                        lcSettlementcondition = "";
                    }
                    else if (tnStartsettlement == tnEndSettlement)
                    {
                        lcSettlementcondition = ResourceStringTable.ReadString(295673) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcSettlementcondition = ResourceStringTable.ReadString(295980) + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }
                // Part four's firm condition, using prefixes 296686 and 296530 under the same rule
                // as the other parts.
                lcFamilycondition = (tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296686) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(296530) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(296609)) + ResourceStringTable.ReadString(1158));
                // Rebuilt for part four. Part three's version is already in lcSQL, so overwriting
                // it here does not change part three.
                lcSubbranchcondition2 = string.Empty;
                lcClientcondition = string.Empty;
                // Same branch and client logic, with part four's branch prefixes (294491 for the
                // list, 294672 for the single branch).
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lcSubbranchcondition2 = ResourceStringTable.ReadString(403);
                            // Same list walk as in the earlier parts.
                            for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchho.Length - 1); lnCounter++)
                            {
                                lcSubbranchcondition2 = lcSubbranchcondition2 + ResourceStringTable.ReadString(294491) + loVelmera.gaSubbranchho[lnCounter] + ResourceStringTable.ReadString(386);
                                if ((lnCounter + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchcondition2 += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbranchcondition2 += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // Sets the same flag again.
                                llClientfilter = true;
                                lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(403);
                                for (lnCounter = 0; lnCounter <= (loVelmera.gaSubbranchcode.Length - 1); lnCounter++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcClientcondition = lcClientcondition + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + ResourceStringTable.ReadString(386);
                                    }
                                    if ((lnCounter + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcClientcondition += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            lcSubbranchcondition2 = ResourceStringTable.ReadString(294672) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                // Part four's product condition, with prefix 332621 and replacement 332700.
                if (tnEntireproduct == 0)
                {
                    lcProductcondition = ResourceStringTable.ReadString(332621) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332700)) + ResourceStringTable.ReadString(17334);
                }

                // Part four starts here. Note that it reuses part three's head text (478426).
                lcSQL += ResourceStringTable.ReadString(483265);
                lcSQL += ResourceStringTable.ReadString(478426);
                // Extra column piece for selections above 1000.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(547383);
                }
                lcSQL += ResourceStringTable.ReadString(483696);
                lcSQL += ResourceStringTable.ReadString(483403);
                lcSQL += ResourceStringTable.ReadString(484665);
                // The same client join text as the other parts.
                lcSQL = lcSQL + ResourceStringTable.ReadString(547902) + (llClientfilter ? ResourceStringTable.ReadString(537453) : "");
                // Part four does not use lcDatecondition. The start and end dates are always
                // written as two separate bounds, even when they are equal, with different closing
                // texts (314681 after the start, 314563 after the end).
                lcSQL = lcSQL + ResourceStringTable.ReadString(548001) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                lcSQL = lcSQL + ResourceStringTable.ReadString(548114) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                // Exchange, book type, settlement and firm follow the date bounds, in that order.
                lcSQL = lcSQL + lcExchangecondition + lcBooktypecondition + lcSettlementcondition + lcFamilycondition;
                // Selections 5 and 1005 adapt the caller's main string with the 548227 to 548256
                // replacement; every other selection uses 548317 to 548346.
                if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    // In this part the client condition is appended directly after the product
                    // fragment. In parts one to three it sits inside the client section, after
                    // that section's own text.
                    lcSQL = lcSQL + tcMainstring.Replace(ResourceStringTable.ReadString(548227), ResourceStringTable.ReadString(548256)) + tcSubstring + lcSubbranchcondition2 + lcProductcondition + lcClientcondition;
                }
                else
                {
                    lcSQL = lcSQL + tcMainstring.Replace(ResourceStringTable.ReadString(548317), ResourceStringTable.ReadString(548346)) + tcSubstring + lcSubbranchcondition2 + lcProductcondition + lcClientcondition;
                }
                // Part four's branch filter, with prefix 485429 and replacement 350857.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(485429) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(350857)) + ResourceStringTable.ReadString(1158);
                }
                // Part four's client section adds two fixed texts and the financial year. The
                // client condition itself is already in place above.
                if (llClientfilter)
                {
                    lcSQL += ResourceStringTable.ReadString(548409);
                    lcSQL += ResourceStringTable.ReadString(548541);
                    lcSQL = lcSQL + ResourceStringTable.ReadString(548668) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSQL += ResourceStringTable.ReadString(358726);
                lcSQL += ResourceStringTable.ReadString(358747);
                // Part four's extra text for selection 1001.
                if (tnAngleselection == 1001)
                {
                    lcSQL += ResourceStringTable.ReadString(548743);
                }
                // This closes part four, and resource 17334 closes the combined four parts. The
                // texts that follow build the enclosing query around them.
                lcSQL += ResourceStringTable.ReadString(486118);
                lcSQL += ResourceStringTable.ReadString(17334);
                lcSQL += ResourceStringTable.ReadString(550463);
                lcSQL += ResourceStringTable.ReadString(733842);
                lcSQL += ResourceStringTable.ReadString(733967);
                lcSQL += ResourceStringTable.ReadString(490355);
                lcSQL += ResourceStringTable.ReadString(490468);
                lcSQL += ResourceStringTable.ReadString(490581);
                lcSQL += ResourceStringTable.ReadString(490690);
                lcSQL += ResourceStringTable.ReadString(490799);
                lcSQL += ResourceStringTable.ReadString(550707);
                lcSQL += ResourceStringTable.ReadString(491007);
                lcSQL += ResourceStringTable.ReadString(491100);
                lcSQL += ResourceStringTable.ReadString(491193);
                lcSQL += ResourceStringTable.ReadString(491292);
                lcSQL += ResourceStringTable.ReadString(491395);
                lcSQL += ResourceStringTable.ReadString(491492);
                lcSQL += ResourceStringTable.ReadString(491593);
                lcSQL += ResourceStringTable.ReadString(491704);
                lcSQL += ResourceStringTable.ReadString(491823);
                // The enclosing query adds its extra column pieces at four points for selections
                // above 1000. They must match the extra columns added to each part, or the outer
                // column list will not fit the inner one.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(734090);
                }
                lcSQL += ResourceStringTable.ReadString(734320);
                lcSQL += ResourceStringTable.ReadString(734494);
                lcSQL += ResourceStringTable.ReadString(734605);
                lcSQL += ResourceStringTable.ReadString(734716);
                lcSQL += ResourceStringTable.ReadString(734823);
                lcSQL += ResourceStringTable.ReadString(734930);
                lcSQL += ResourceStringTable.ReadString(735049);
                lcSQL += ResourceStringTable.ReadString(735355);
                lcSQL += ResourceStringTable.ReadString(735478);
                lcSQL += ResourceStringTable.ReadString(735603);
                lcSQL += ResourceStringTable.ReadString(735728);
                lcSQL += ResourceStringTable.ReadString(735853);
                lcSQL += ResourceStringTable.ReadString(518497);
                lcSQL += ResourceStringTable.ReadString(518544);
                lcSQL += ResourceStringTable.ReadString(523685);
                lcSQL += ResourceStringTable.ReadString(518751);
                // Second extra piece in the enclosing query for selections above 1000.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(552835);
                }
                lcSQL += ResourceStringTable.ReadString(518995);
                lcSQL += ResourceStringTable.ReadString(523915);
                lcSQL += ResourceStringTable.ReadString(519278);
                // Third extra piece for selections above 1000.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(553308);
                }
                lcSQL += ResourceStringTable.ReadString(519656);
                lcSQL += ResourceStringTable.ReadString(524275);
                lcSQL += ResourceStringTable.ReadString(519985);
                // Fourth extra piece for selections above 1000.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(553928);
                }
                lcSQL += ResourceStringTable.ReadString(525553);
                lcSQL += ResourceStringTable.ReadString(525636);
                lcSQL += ResourceStringTable.ReadString(525916);
                lcSQL += ResourceStringTable.ReadString(735976);
                lcSQL += ResourceStringTable.ReadString(736065);
                lcSQL += ResourceStringTable.ReadString(736195);
                // The enclosing query uses the session financial year, whether or not a client
                // filter is set.
                lcSQL = lcSQL + ResourceStringTable.ReadString(736322) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSQL += ResourceStringTable.ReadString(520455);
                lcSQL += ResourceStringTable.ReadString(14700);
                lcSQL += ResourceStringTable.ReadString(14811);
                lcSQL += ResourceStringTable.ReadString(521104);
                lcSQL += ResourceStringTable.ReadString(15033);
                lcSQL += ResourceStringTable.ReadString(15165);
                lcSQL += ResourceStringTable.ReadString(521223);
                lcSQL += ResourceStringTable.ReadString(15397);
                lcSQL += ResourceStringTable.ReadString(15547);
                // The financial year is added a second time, after another series of fixed pieces.
                lcSQL = lcSQL + ResourceStringTable.ReadString(526681) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // A client-name range is added only when both names are given; one name alone adds
                // nothing. Each single quote is doubled, so a name such as O'Neil is written as
                // O''Neil inside its SQL string literal.
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(736415) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    lcSQL = lcSQL + ResourceStringTable.ReadString(736470) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                }
                // Zone limits exist only here in the enclosing query, using the escaped zone list
                // with resource 809 occurrences replaced.
                if (tnEntireZone == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                // Region limits also exist only in the enclosing query, built the same way from
                // the escaped region list.
                if (tnEntireregion == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                // The enclosing query adds its own branch filter, with prefix 526746 and
                // replacement 298008, in addition to the ones inside the parts.
                if (tnEntirebranch == 0)
                {
                    lcSQL = lcSQL + ResourceStringTable.ReadString(526746) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }
                lcSQL += ResourceStringTable.ReadString(343987);
                lcSQL += ResourceStringTable.ReadString(736525);
                lcSQL += ResourceStringTable.ReadString(736729);
                // Selections above 1000 add resource 556190 here and again a few pieces later.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(556190);
                }
                lcSQL += ResourceStringTable.ReadString(736812);
                lcSQL += ResourceStringTable.ReadString(736829);
                lcSQL += ResourceStringTable.ReadString(290793);
                lcSQL += ResourceStringTable.ReadString(736918);
                lcSQL += ResourceStringTable.ReadString(533199);
                // Second use of resource 556190 for selections above 1000, after the final fixed
                // pieces.
                if (tnAngleselection > 1000)
                {
                    lcSQL += ResourceStringTable.ReadString(556190);
                }

                //--Generated Query Fetch for Report Data
                loVelmera.moDataadapter = new OracleDataAdapter(lcSQL, loVelmera.gcConn);
                // The adapter is stored on loVelmera, so it stays reachable after this method
                // returns. Fill runs the finished statement on the already open connection, which
                // stays open, and builds the table's columns from the result.
                loVelmera.moDataadapter.Fill(loDatatable);
                // Even on success, gcErrormessage is overwritten with a status text: resource
                // 16686 followed by the row count. For 42 rows, that is the resource text followed
                // by "42".
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();

                // The connection is left open on success. Only the failure paths close it.
                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 when no line number can be found in the stack trace.
                int linenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // If parsing fails, TryParse leaves linenumber at 0, so the message below
                        // still gets a number.
                        int.TryParse(Regex.Match(ex.StackTrace, @"line\s+(\d+)").Groups[1].Value, out linenumber);
                    }
                }

                // Combines a resource prefix, the exception text, a new line, the name of this
                // method from reflection and the line number found above. Callers read the result
                // from gcErrormessage after a null return.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + linenumber;
                // Closes the session connection on failure, so callers must reopen it before the
                // next query.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                // Logs the stack trace, the message, the firm, the user id joined to the login
                // address as one argument, and the SQL built up to the failure.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(737001), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSQL);
                // Null tells the caller that the query failed; the reason is in gcErrormessage.
                return null;
            }
        }
    }
}
