/*
 * Builds one long Oracle SQL statement for a brokerage detail report, runs it through an
 * OracleDataAdapter on the connection held by loVelmera, and returns the rows as a DataTable. The
 * text is joined from numbered ResourceStringTable fragments and caller filters in four successive
 * segments. Before each segment, the clause strings that segment uses are rebuilt from other
 * fragment keys, and a closing section keyed on tnAngleselection follows the last one. loVelmera
 * supplies the session state and receives the outcome in gcErrormessage, either a row count or
 * error text, while every failure path returns null.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Security.Cryptography;

using Oracle.DataAccess.Client;
using Brokerage;

namespace brokerage
{
    public partial class brokqry
    {

        /// <summary>
        /// Returns the report rows, or null when the connection is not open, when a 64-bit
        /// operating system runs this code as a 32-bit process, or when any exception is thrown
        /// while the SQL is built or run. tnAngleselection sets the shape of every segment: 1 to 5
        /// and 1002 to 1005 have their own fragments, and a value above 1000 adds extra fragments
        /// to those of its base value. Each tnEntire flag set to 0 turns its filter on, and any
        /// other value leaves it out. List filters arrive as values joined by "~".
        /// </summary>
        public DataTable getBrokeragedetail(int tnEntireexchange, String tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, System.DateTime tdStartdate, System.DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, String tcMainstring, String tcSubstring, string tcTransactiontype, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, String tcFirmFilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, int tnEntireproduct, string tcProductfilter)
        {
            // Declared outside the try block so the catch handler can hand whatever SQL text had
            // been built so far to WriteToErrorLog; it stays empty if the failure comes before the
            // first append.
            string lcSQLString = string.Empty;
            try
            { //Starting of try
                // The caller must open the connection, since this method never opens it. When it
                // is not open, the method returns null and leaves the connection as it is, unlike
                // the platform and exception paths, which close it. The caller learns the reason
                // only from gcErrormessage.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection not open";

                    return null;
                } // connection is open

                // Only a 64-bit operating system running this code as a 32-bit process is
                // rejected. On a 32-bit operating system the inner test is never reached and the
                // method continues. A rejection closes the open connection before returning null,
                // so a caller that retries must reopen it.
                if (Environment.Is64BitOperatingSystem == true)
                { // check for 64 bit operating system

                    if (Environment.Is64BitProcess == false)
                    { // check for 64 bit process
                        loVelmera.gcErrormessage = "Incorrect Platform!!! Please request system support to change your application to x64 bit platform";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        { // connection open
                            loVelmera.gcConn.Close();
                        }// connection open

                        return null;
                    }// check for 64 bit process

                } // check for 64 bit operating system

                // clearing of string variables
                String lcExchangecodestring = String.Empty, lcBooktypecodestring = String.Empty, lcSettlementnostring = String.Empty, lcFirmstr = String.Empty, lcDaterangestring = String.Empty;
                // Receives the query result; it is returned only after Fill succeeds, and its row
                // count is then written to gcErrormessage.
                DataTable loBrokergedetail = new DataTable();

                String lcIntermediatedetailstring = String.Empty;
                // The group fragment and the filter fragment are read once here and reused
                // unchanged by the first two segments, each time inside that segment's own wrapper
                // fragments.
                String lcIntermediategroupstring = ResourceStringTable.ReadString(387830);
                String lcIntermediatefilterstring = ResourceStringTable.ReadString(387835);
                // Set to true when a branch-restricted login has any of the eight per-user filter
                // flags on loVelmera equal to 1. It is never reset, and while true it adds extra
                // fragments, the lcBranchstr3 list and a gnFinancialyear clause to every segment.
                bool lcDummy = false;
                // The zone, region, branch, exchange and book type filters pass through
                // EscapeSqlText once, before any of them is spliced into SQL text; every later
                // segment reuses these escaped values.
                tcZonefilter = EscapeSqlText(tcZonefilter);
                tcRegionfilter = EscapeSqlText(tcRegionfilter);
                tcBranchfilter = EscapeSqlText(tcBranchfilter);
                tcExchangecode = EscapeSqlText(tcExchangecode);
                tcBooktypecode = EscapeSqlText(tcBooktypecode);

                // The exchange clause exists only when tcExchangecode is non-blank and
                // tnEntireexchange is 0. Each "~" becomes a separator fragment between an opening
                // and a closing fragment, so "A~B" gives fragment 329475, then A, fragment 461446,
                // B, and fragment 1158. A null or blank code leaves the string empty, which adds
                // nothing to the query.
                if (!String.IsNullOrWhiteSpace(tcExchangecode))
                { //checking for exchange code
                    lcExchangecodestring = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329475) + tcExchangecode.Replace("~", ResourceStringTable.ReadString(461446)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for exchange code

                // The book type clause also needs tnEntirebooktype to be 0. Choosing all exchanges
                // therefore drops any book type restriction, even when book type codes are
                // supplied.
                if (!String.IsNullOrWhiteSpace(tcBooktypecode))
                { //checking for book type code
                    lcBooktypecodestring = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(329848) + tcBooktypecode.Replace("~", ResourceStringTable.ReadString(329889)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for book type code

                lcSettlementnostring = "";
                // Settlement numbers are filtered only when both exchange and book type are
                // restricted; choosing all of either leaves lcSettlementnostring empty.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                { // checkin for exchange and book type code
                    // Both bounds equal to 0 means no settlement limit.
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                    {
                        lcSettlementnostring = "";
                    }
                    else if (tnStartsettlement == tnEndSettlement)
                    {
                        // Equal bounds give a single-value clause: start 7 and end 7 produce
                        // fragment 331015, then 7, then fragment 13298.
                        lcSettlementnostring = ResourceStringTable.ReadString(331015) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        // Different bounds give a range written start first. For example, start 10
                        // and end 14 produce fragment 331219, 10, fragment 331258, 14, fragment
                        // 13298. The bounds are used in the order given, and a start of 0 with a
                        // non-zero end also takes this branch.
                        lcSettlementnostring = ResourceStringTable.ReadString(331219) + tnStartsettlement + ResourceStringTable.ReadString(331258) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }// checkin for exchange and book type code

                lcDaterangestring = "";
                if (Convert.ToString(tdStartdate) != String.Empty)
                { // checking for start date date
                    if (Convert.ToString(tdEnddate) != String.Empty)
                    { // ckecking for end date

                        // Equal dates give a single-date clause and different dates give a range
                        // clause with both bounds. The equality test includes the time part, so
                        // two values on the same day with different times take the range path. The
                        // format string comes from ResourceStringTable and is applied with
                        // InvariantCulture, so the date text does not change with the machine's
                        // regional settings.
                        if (tdStartdate == tdEnddate)
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330205) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        }
                        else
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330459) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(461489) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        }
                    }
                } // checking for start date date

                // With tnIgnorefirmnumber at 0, the query is tied to the session's single
                // gcFirmnumber. Any other value uses the caller's "~"-separated tcFirmFilter
                // instead, which must then be non-null, or Replace throws and the catch returns
                // null.
                lcFirmstr = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331658) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331562) + tcFirmFilter.Replace("~", ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);

                // lcBranchstr holds the branch restriction for the first segment, and lcBranchstr3
                // holds the per-user filter list that is written only while lcDummy is true.
                string lcBranchstr = "";
                string lcBranchstr3 = "";

                // A branch restriction applies only when the first character of gcBranchid equals
                // fragment 326 and the whole id is not fragment 329. Otherwise both branch strings
                // stay empty and no branch limit is added. An empty gcBranchid makes Substring
                // throw, which ends in the catch block and a null result.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                { // check for branchid
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {// check for branch id
                        // gnSubho of 1 restricts the query to the gaSubbranchho entries; any other
                        // value restricts it to the single gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {// check for all subho
                            int n = 1;

                            // Up to 75 entries, or any count for an individual login, are listed
                            // one by one; above that a fixed clause replaces the list.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            { // checking for sub ho length

                                // After the opening fragment 403, each entry is wrapped in
                                // fragment 332775 and fragment 386.
                                lcBranchstr = ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchho.Length - 1; n++)
                                {
                                    lcBranchstr = lcBranchstr + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[n] + ResourceStringTable.ReadString(386);
                                    // A joiner or closer is considered only when another entry
                                    // follows. A non-blank next entry adds joiner 391, while a
                                    // blank one adds closer 400 and ends the list, so anything
                                    // after the first blank is ignored. A non-blank last entry
                                    // gets no closer, so the list relies on a trailing blank
                                    // entry. Example: {"A","B",""} gives 403, 332775 A 386, 391,
                                    // 332775 B 386, 400.
                                    if (n + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // The clause is built from gcFirmnumber and gcUserid between
                                // fragments 461580, 174369, 174442 and 386, and is closed by
                                // 174503, so the SQL text no longer grows with the number of
                                // entries.
                                lcBranchstr = ResourceStringTable.ReadString(461580);
                                lcBranchstr = lcBranchstr + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcBranchstr += ResourceStringTable.ReadString(174503);
                            } // checking for sub ho length

                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            { //checking for filters
                                // Once set, lcDummy is never cleared, and every later segment
                                // tests it.
                                lcDummy = true;

                                // lcBranchstr3 is extended with +=, so it must be empty before
                                // each rebuild; the later segments clear it before their own
                                // rebuild.
                                lcBranchstr3 += ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchcode.Length - 1; n++)
                                { // checking brach filter
                                    // One prefix is used for every entry, chosen by fixed
                                    // priority: gnFamilyfilter, gnSubFamilyfilter, gnDealerfilter,
                                    // gnCurDealerfilter, gnCrossdealerfilter, gnTeamleaderfilter,
                                    // gnIntroducerfilter, and otherwise fragment 672, which is
                                    // also what gnRelationshipfilter alone reaches. With
                                    // gnDealerfilter and gnTeamleaderfilter both 1, for example,
                                    // every entry gets the dealer prefix 488.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross dealer form reuses the dealer prefix 488 and
                                        // repeats the same code after fragment 174760, so each
                                        // entry appears twice in the text.
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    // The same blank-terminated joining rule as the gaSubbranchho
                                    // list applies, here to gaSubbranchcode.
                                    if (n + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }// checking brach filter
                            }// checking for filters
                        }// check for all subho
                        else
                        {// branch filter
                            // Without gnSubho, the restriction is one clause on the session's
                            // gcBranchcode. The per-user filter flags are not checked on this
                            // path, so lcBranchstr3 stays empty and lcDummy stays false.
                            lcBranchstr = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }// branch filter
                    }// check for branchid
                }// check for branchid

                // The product restriction applies only when tnEntireproduct is 0. Otherwise
                // lcProductstr stays empty here and in every later segment, since each later block
                // assigns it only under the same condition.
                String lcProductstr = String.Empty;
                if (tnEntireproduct == 0)
                { // checking for product
                    // "~" in tcProductfilter becomes fragment 332342 between opener 332291 and
                    // closer 17334; a null filter with tnEntireproduct at 0 throws and the method
                    // returns null.
                    lcProductstr = ResourceStringTable.ReadString(332291) + tcProductfilter.Replace("~", ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
                } // checking for product

                // lcFilter holds this segment's fixed fragment and is replaced before the second
                // segment is built.
                String lcFilter = ResourceStringTable.ReadString(461752);

                // Each of the four recognised tcTransactiontype values maps to one instrument
                // fragment. The first three wrap it in fragment 533343 and 386, and the fourth
                // uses its own value and wrapper 533396. Any other value, including null, leaves
                // lcTransactiontypesanitystring empty, so no transaction type clause is added.
                String lcInstrumentsanitystring = String.Empty;
                String lcTransactiontypesanitystring = String.Empty;
                if (tcTransactiontype == ResourceStringTable.ReadString(533299))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(533338);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(533343) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533312))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(171951);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(533343) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533319))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(533388);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(533343) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(167919))
                {
                    String lcOthersanitystring = ResourceStringTable.ReadString(533393);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(533396) + lcOthersanitystring + ResourceStringTable.ReadString(386);
                }

                if (lcDummy)
                {
                    // With per-user filters active, this detail fragment is added to the head of
                    // the first segment.
                    lcIntermediatedetailstring = ResourceStringTable.ReadString(533443);
                }

                String lcExchangesanitystring = String.Empty;

                // Wrte string upto top
                lcSQLString += ResourceStringTable.ReadString(461871);
                // The first segment starts here. Its pieces are appended in a fixed order: head
                // fragments, the optional lcDummy detail, angle-dependent fragments, the shared
                // block from the switch, the body with every clause string built above, and the
                // angle-dependent tail. The result is one string, so an edit anywhere must keep
                // this order.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(461912) + lcIntermediatedetailstring;
                // Values above 1000 put fragment 533504 before the angle-specific fragments; 1002
                // to 1005 otherwise share the fragments of 2 to 5.
                if (tnAngleselection > 1000)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(533504);
                } // check for angle selection

                // Angle 4 writes a single fragment, while 5, 3 and 2 each write their own fragment
                // followed by the shared fragment 462427.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(462269);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(462107) + ResourceStringTable.ReadString(462427);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(462186) + ResourceStringTable.ReadString(462427);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(462348) + ResourceStringTable.ReadString(462427);
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 has no above-1000 form, yet it writes fragment 533504, the same one
                    // the above-1000 path adds, then two fragments of its own and the angle 2
                    // pair.
                    lcSQLString += ResourceStringTable.ReadString(533504) + ResourceStringTable.ReadString(533583) + ResourceStringTable.ReadString(533654);
                    lcSQLString += ResourceStringTable.ReadString(462348) + ResourceStringTable.ReadString(462427);
                }// check for angle selection
                // Appended for every angle, including values that none of the branches above
                // handle.
                lcSQLString += ResourceStringTable.ReadString(462020);

                // The shared block is written only for the nine handled angles; for any other
                // value this segment has no such block.
                switch (tnAngleselection)
                { // checkin for angleselection
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 1002:
                    case 1003:
                    case 1004:
                    case 1005:
                        // Several fragment keys recur inside this block and across the method, for
                        // example 451423, 451848 and 299997, so changing the text behind one key
                        // changes every place it appears.
                        lcSQLString += ResourceStringTable.ReadString(533725) + ResourceStringTable.ReadString(533752) + ResourceStringTable.ReadString(451423) + ResourceStringTable.ReadString(533841);
                        lcSQLString += ResourceStringTable.ReadString(533987) + ResourceStringTable.ReadString(534139) + ResourceStringTable.ReadString(534234) + ResourceStringTable.ReadString(534384);
                        lcSQLString += ResourceStringTable.ReadString(534530) + ResourceStringTable.ReadString(534682) + ResourceStringTable.ReadString(534777) + ResourceStringTable.ReadString(451848);
                        lcSQLString += ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(451423) + ResourceStringTable.ReadString(533841) + ResourceStringTable.ReadString(534927);
                        lcSQLString += ResourceStringTable.ReadString(534139) + ResourceStringTable.ReadString(535073) + ResourceStringTable.ReadString(534384) + ResourceStringTable.ReadString(535217);
                        lcSQLString += ResourceStringTable.ReadString(534682) + ResourceStringTable.ReadString(535363) + ResourceStringTable.ReadString(451848) + ResourceStringTable.ReadString(535507);
                        lcSQLString += ResourceStringTable.ReadString(533725) + ResourceStringTable.ReadString(533752) + ResourceStringTable.ReadString(451423) + ResourceStringTable.ReadString(535608);
                        lcSQLString += ResourceStringTable.ReadString(534234) + ResourceStringTable.ReadString(535778) + ResourceStringTable.ReadString(534777) + ResourceStringTable.ReadString(451680);
                        lcSQLString += ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(451848) + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(451423);
                        lcSQLString += ResourceStringTable.ReadString(535608) + ResourceStringTable.ReadString(535073) + ResourceStringTable.ReadString(535778) + ResourceStringTable.ReadString(535363);
                        lcSQLString += ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(451848) + ResourceStringTable.ReadString(536001);
                        lcSQLString += ResourceStringTable.ReadString(533725) + ResourceStringTable.ReadString(533752) + ResourceStringTable.ReadString(451423) + ResourceStringTable.ReadString(536217);
                        lcSQLString += ResourceStringTable.ReadString(534234) + ResourceStringTable.ReadString(536369) + ResourceStringTable.ReadString(534777) + ResourceStringTable.ReadString(451680);
                        lcSQLString += ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(451848) + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(451423);
                        lcSQLString += ResourceStringTable.ReadString(536521) + ResourceStringTable.ReadString(536735) + ResourceStringTable.ReadString(536889) + ResourceStringTable.ReadString(537103);
                        lcSQLString += ResourceStringTable.ReadString(536217) + ResourceStringTable.ReadString(535073) + ResourceStringTable.ReadString(536369) + ResourceStringTable.ReadString(535363);
                        lcSQLString += ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(451848) + ResourceStringTable.ReadString(537257);
                        break;
                }// checkin for angleselection

                // The body begins here. The lcDummy-only fragment 537453 comes right after the
                // opening fragment and before any filter clause.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(393431) + (lcDummy ? ResourceStringTable.ReadString(537453) : "");
                // The clauses follow in this order: date, exchange, tcMainstring and tcSubstring
                // verbatim, book type, settlement, firm, branch and transaction type. An empty
                // clause string adds nothing, so each filter that was not requested simply drops
                // out.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(343292) + lcDaterangestring + lcExchangecodestring + tcMainstring + tcSubstring;
                lcSQLString = lcSQLString + lcBooktypecodestring + lcSettlementnostring + lcFirmstr + lcBranchstr + lcTransactiontypesanitystring;
                // The "~"-separated tcBranchfilter list is added only when tnEntirebranch is 0,
                // with separator 333228 between opener 467403 and closer 1158.
                if (tnEntirebranch == 0)
                {
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(467403) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }
                lcSQLString += ResourceStringTable.ReadString(467669);
                // The group fragment read at the start sits between wrappers 467825 and 386, after
                // fixed fragment 467669; the filter fragment follows in wrappers 414011 and
                // 401367.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(467825) + lcIntermediategroupstring + ResourceStringTable.ReadString(386);
                lcSQLString += ResourceStringTable.ReadString(467932);
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(414011) + lcIntermediatefilterstring + ResourceStringTable.ReadString(401367);
                // lcFilter is closed by fragment 13298 and followed directly by the product
                // clause.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(414261) + lcFilter + ResourceStringTable.ReadString(13298) + lcProductstr;

                // In per-user filter mode, fixed fragments 414324 and 414419 are followed by the
                // lcBranchstr3 list and a clause on gnFinancialyear closed by 13298.
                if (lcDummy)
                {
                    lcSQLString += ResourceStringTable.ReadString(414324);
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(414419) + lcBranchstr3;
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(351799) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                if (tnEntirebranch == 0)
                {
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(467403) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }

                // The tail depends on the angle. Each handled base angle has its own middle
                // fragment, and the above-1000 form inserts fragment 344055 before the shared
                // closing pair 537484 and 468292. Any other angle adds no tail to this segment.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                {
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(344008);
                    if (tnAngleselection == 1004)
                    {
                        // Fragment 344055 is the only difference between an angle and its
                        // above-1000 form in this tail.
                        lcSQLString += ResourceStringTable.ReadString(344055);
                    }
                    lcSQLString += ResourceStringTable.ReadString(537484) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(537533) + ResourceStringTable.ReadString(537580);
                    if (tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(344055);
                    }
                    lcSQLString += ResourceStringTable.ReadString(537484) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(537623) + ResourceStringTable.ReadString(537580);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(344055);
                    }
                    lcSQLString += ResourceStringTable.ReadString(537484) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(537672) + ResourceStringTable.ReadString(537580);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(344055);
                    }
                    lcSQLString += ResourceStringTable.ReadString(537484) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 writes a fixed run of fragments here, including the angle 2 middle
                    // fragment 537672 and the shared closing pair.
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(537719) + ResourceStringTable.ReadString(537766) + ResourceStringTable.ReadString(537809);
                    lcSQLString += ResourceStringTable.ReadString(537580) + ResourceStringTable.ReadString(537672) + ResourceStringTable.ReadString(537484) + ResourceStringTable.ReadString(468292);
                }

                // The second segment's clause strings are rebuilt here from different fragment
                // keys. They reuse the escaped inputs from the start, and the exchange list now
                // uses opener 329563 and separator 468299.
                if (!String.IsNullOrWhiteSpace(tcExchangecode))
                { //checking for exchange code
                    lcExchangecodestring = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329563) + tcExchangecode.Replace("~", ResourceStringTable.ReadString(468299)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for exchange code

                if (!String.IsNullOrWhiteSpace(tcBooktypecode))
                { //checking for book type code
                    // The book type list uses opener 329928 and separator 329973, under the same
                    // two tnEntire conditions as before.
                    lcBooktypecodestring = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(329928) + tcBooktypecode.Replace("~", ResourceStringTable.ReadString(329973)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for book type code

                lcSettlementnostring = "";
                // Settlement filtering here excludes more angles. No clause is written for angle
                // 11, 6 or -6, 9, 5009, or 206 or -206, even when both exchange and book type are
                // restricted.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
                {
                    // Math.Abs lets one test cover both signs, so -6 is treated like 6 and -206
                    // like 206.
                    if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && tnAngleselection != 5009)
                    {
                        if (Math.Abs(tnAngleselection) != 206)
                        {
                            if (tnStartsettlement == 0 && tnEndSettlement == 0)
                            {
                                lcSettlementnostring = "";
                            }
                            else if (tnStartsettlement == tnEndSettlement)
                            {
                                // Example: start 5 and end 5 with angle 2 give fragment 331052, 5,
                                // fragment 13298.
                                lcSettlementnostring = ResourceStringTable.ReadString(331052) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                            }
                            else
                            {
                                // A range here uses fragments 331297 and 331340 around the two
                                // bounds, with start first as given.
                                lcSettlementnostring = ResourceStringTable.ReadString(331297) + tnStartsettlement + ResourceStringTable.ReadString(331340) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                            }
                        }
                    }
                }

                // The date rules are the same as in the first segment, but both forms here close
                // with fragment 314681 instead of 314563.
                lcDaterangestring = "";
                if (Convert.ToString(tdStartdate) != String.Empty)
                { // checking for start date date
                    if (Convert.ToString(tdEnddate) != String.Empty)
                    { // ckecking for end date

                        if (tdStartdate == tdEnddate)
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330256) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        }
                        else
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330573) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(468346) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        }
                    }
                } // checking for start date date

                // The firm clause is rebuilt with keys 331809, 331705 and 331758 under the same
                // tnIgnorefirmnumber rule.
                lcFirmstr = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331809) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331705) + tcFirmFilter.Replace("~", ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158);

                // lcFilter takes this segment's fragment; only the second segment's body uses this
                // value.
                lcFilter = ResourceStringTable.ReadString(332164);

                // lcSubbranchstr plays the part lcBranchstr had in the first segment. lcBranchstr3
                // is cleared so that the += rebuild below does not append a second copy of the
                // list to the first one.
                String lcSubbranchstr = "";
                lcBranchstr3 = String.Empty;

                // The branch decision tree is repeated with its own entry prefix and its own
                // large-list and single-branch fragments. The per-user filter prefixes stay
                // identical to the first segment's.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                { // check for branchid
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {// check for branch id
                        if (loVelmera.gnSubho == 1)
                        {// check for all subho
                            int n = 1;

                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            { // checking for sub ho length

                                // Entries use prefix 332806 and otherwise follow the same opening,
                                // joining and blank-terminated closing as before.
                                lcSubbranchstr = ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchho.Length - 1; n++)
                                {
                                    lcSubbranchstr = lcSubbranchstr + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[n] + ResourceStringTable.ReadString(386);
                                    if (n + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[n + 1].Trim() != String.Empty)
                                        {
                                            lcSubbranchstr += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbranchstr += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // The large-list clause opens with fragment 468443 but reuses the
                                // firm and user fragments 174369, 174442 and 174503.
                                lcSubbranchstr = ResourceStringTable.ReadString(468443);
                                lcSubbranchstr = lcSubbranchstr + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcSubbranchstr += ResourceStringTable.ReadString(174503);
                            } // checking for sub ho length

                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            { //checking for filters
                                // lcDummy is set again under the same condition, so its value
                                // agrees with what the first segment saw.
                                lcDummy = true;

                                lcBranchstr3 += ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchcode.Length - 1; n++)
                                { // checking brach filter
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    if (n + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }// checking brach filter
                            }// checking for filters
                        }// check for all subho
                        else
                        {// branch filter
                            // The single-branch clause uses opener 332933 around gcBranchcode.
                            lcSubbranchstr = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }// branch filter
                    }// check for branchid
                }// check for branchid

                // The product clause is rebuilt with opener 332389 and separator 332444; when
                // tnEntireproduct is not 0, lcProductstr keeps its empty value.
                if (tnEntireproduct == 0)
                { // checking for product
                    lcProductstr = ResourceStringTable.ReadString(332389) + tcProductfilter.Replace("~", ResourceStringTable.ReadString(332444)) + ResourceStringTable.ReadString(17334);
                } // checking for product

                // The transaction type mapping matches the first segment except for the wrapper
                // fragments 537852 and 537901. lcInstrumentsanitystring is recomputed, but it only
                // feeds this string.
                if (tcTransactiontype == ResourceStringTable.ReadString(533299))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(533338);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(537852) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533312))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(171951);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(537852) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533319))
                {
                    lcInstrumentsanitystring = ResourceStringTable.ReadString(533388);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(537852) + lcInstrumentsanitystring + ResourceStringTable.ReadString(386);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(167919))
                {
                    String lcOthersanitystring = ResourceStringTable.ReadString(533393);
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(537901) + lcOthersanitystring + ResourceStringTable.ReadString(386);
                }

                // The lcDummy detail fragment is replaced with this segment's version; with
                // lcDummy false it stays empty.
                if (lcDummy)
                {
                    lcIntermediatedetailstring = ResourceStringTable.ReadString(537952);
                }

                // The second segment starts here and follows the first segment's order of appends,
                // with its own keys and the same angle rules.
                lcSQLString += ResourceStringTable.ReadString(468619);
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(468646) + lcIntermediatedetailstring;
                // The above-1000 fragment for this segment is 538017, which angle 1 also writes at
                // the start of its own run.
                if (tnAngleselection > 1000)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(538017);
                } // check for angle selection

                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(469001);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(468839) + ResourceStringTable.ReadString(469159);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(468918) + ResourceStringTable.ReadString(469159);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(538096) + ResourceStringTable.ReadString(469159);
                }
                else if (tnAngleselection == 1)
                {
                    lcSQLString += ResourceStringTable.ReadString(538017) + ResourceStringTable.ReadString(538175) + ResourceStringTable.ReadString(538246);
                    lcSQLString += ResourceStringTable.ReadString(538096) + ResourceStringTable.ReadString(469159);
                }// check for angle selection
                // Appended for every angle, before the switch decides whether the shared block
                // follows.
                lcSQLString += ResourceStringTable.ReadString(468752);

                switch (tnAngleselection)
                { // checkin for angleselection
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 1002:
                    case 1003:
                    case 1004:
                    case 1005:
                        // Keys 533725, 299997, 451680 and 535948 here also occur in the first
                        // segment's shared block, so their text is common to both segments.
                        lcSQLString += ResourceStringTable.ReadString(533725) + ResourceStringTable.ReadString(538317) + ResourceStringTable.ReadString(474569) + ResourceStringTable.ReadString(424671);
                        lcSQLString += ResourceStringTable.ReadString(424875) + ResourceStringTable.ReadString(538410) + ResourceStringTable.ReadString(425202) + ResourceStringTable.ReadString(538580);
                        lcSQLString += ResourceStringTable.ReadString(425626) + ResourceStringTable.ReadString(424875) + ResourceStringTable.ReadString(538410) + ResourceStringTable.ReadString(426042);
                        lcSQLString += ResourceStringTable.ReadString(538580) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(538748);
                        lcSQLString += ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(474569) + ResourceStringTable.ReadString(424671) + ResourceStringTable.ReadString(424875);
                        lcSQLString += ResourceStringTable.ReadString(424990) + ResourceStringTable.ReadString(425202) + ResourceStringTable.ReadString(425416) + ResourceStringTable.ReadString(425626);
                        lcSQLString += ResourceStringTable.ReadString(424875) + ResourceStringTable.ReadString(425830) + ResourceStringTable.ReadString(426042) + ResourceStringTable.ReadString(426256);
                        lcSQLString += ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(538851) + ResourceStringTable.ReadString(538942);
                        lcSQLString += ResourceStringTable.ReadString(533725) + ResourceStringTable.ReadString(538317) + ResourceStringTable.ReadString(474569) + ResourceStringTable.ReadString(424671);
                        lcSQLString += ResourceStringTable.ReadString(538999) + ResourceStringTable.ReadString(538410) + ResourceStringTable.ReadString(424671) + ResourceStringTable.ReadString(539167);
                        lcSQLString += ResourceStringTable.ReadString(538580) + ResourceStringTable.ReadString(425626) + ResourceStringTable.ReadString(538999) + ResourceStringTable.ReadString(538410);
                        lcSQLString += ResourceStringTable.ReadString(425626) + ResourceStringTable.ReadString(539167) + ResourceStringTable.ReadString(538580) + ResourceStringTable.ReadString(69306);
                        lcSQLString += ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(539280) + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(424628);
                        lcSQLString += ResourceStringTable.ReadString(539480) + ResourceStringTable.ReadString(539682) + ResourceStringTable.ReadString(539848) + ResourceStringTable.ReadString(539480);
                        lcSQLString += ResourceStringTable.ReadString(540058) + ResourceStringTable.ReadString(540169) + ResourceStringTable.ReadString(540377) + ResourceStringTable.ReadString(539682);
                        lcSQLString += ResourceStringTable.ReadString(540579) + ResourceStringTable.ReadString(540377) + ResourceStringTable.ReadString(540058) + ResourceStringTable.ReadString(540789);
                        lcSQLString += ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(540997) + ResourceStringTable.ReadString(541183);
                        lcSQLString += ResourceStringTable.ReadString(541234) + ResourceStringTable.ReadString(541263) + ResourceStringTable.ReadString(541358) + ResourceStringTable.ReadString(541405);
                        lcSQLString += ResourceStringTable.ReadString(541611) + ResourceStringTable.ReadString(541783) + ResourceStringTable.ReadString(541405) + ResourceStringTable.ReadString(541955);
                        lcSQLString += ResourceStringTable.ReadString(542072) + ResourceStringTable.ReadString(542242) + ResourceStringTable.ReadString(541611) + ResourceStringTable.ReadString(541783);
                        lcSQLString += ResourceStringTable.ReadString(542242) + ResourceStringTable.ReadString(541955) + ResourceStringTable.ReadString(542072) + ResourceStringTable.ReadString(542448);
                        lcSQLString += ResourceStringTable.ReadString(282405) + ResourceStringTable.ReadString(542501) + ResourceStringTable.ReadString(422294) + ResourceStringTable.ReadString(541358);
                        lcSQLString += ResourceStringTable.ReadString(541405) + ResourceStringTable.ReadString(541611) + ResourceStringTable.ReadString(542705) + ResourceStringTable.ReadString(541405);
                        lcSQLString += ResourceStringTable.ReadString(541955) + ResourceStringTable.ReadString(542919) + ResourceStringTable.ReadString(542242) + ResourceStringTable.ReadString(541611);
                        lcSQLString += ResourceStringTable.ReadString(543131) + ResourceStringTable.ReadString(542242) + ResourceStringTable.ReadString(541955) + ResourceStringTable.ReadString(543345);
                        lcSQLString += ResourceStringTable.ReadString(542448) + ResourceStringTable.ReadString(282405) + ResourceStringTable.ReadString(543557) + ResourceStringTable.ReadString(543749);
                        break;
                }// checkin for angleselection

                // The second segment's body opens, with the same lcDummy fragment 537453 as the
                // first.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(426978) + (lcDummy ? ResourceStringTable.ReadString(537453) : "");
                // tcMainstring is not appended verbatim here. Fragment 353032 inside it is
                // replaced by fragment 353045 first, so tcMainstring must be non-null at this
                // point, or Replace throws and the method returns null.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(343292) + lcDaterangestring + lcExchangecodestring + tcMainstring.Replace(ResourceStringTable.ReadString(353032), ResourceStringTable.ReadString(353045)) + tcSubstring;
                // The order matches the first body, with lcSubbranchstr in place of lcBranchstr.
                lcSQLString = lcSQLString + lcBooktypecodestring + lcSettlementnostring + lcFirmstr + lcSubbranchstr + lcExchangesanitystring + lcTransactiontypesanitystring;
                // The group and filter fragments from the start are reused inside this segment's
                // wrappers 477228 and 448965, both closed by 386.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(477228) + lcIntermediategroupstring + ResourceStringTable.ReadString(386);
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(448965) + lcIntermediatefilterstring + ResourceStringTable.ReadString(386);
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(477343) + lcFilter + ResourceStringTable.ReadString(13298);
                // The product clause sits between fragments 477634 and 543800, which are appended
                // even when lcProductstr is empty.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(477634) + lcProductstr + ResourceStringTable.ReadString(543800);

                if (lcDummy)
                {
                    // In per-user mode, fragments 543851 and 543950 are followed by lcBranchstr3
                    // and the financial year clause.
                    lcSQLString += ResourceStringTable.ReadString(543851);
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(543950) + lcBranchstr3;
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(351799) + loVelmera.gnFinancialyear;
                }
                if (tnEntirebranch == 0)
                {
                    // The branch list filter here uses opener 344299 and separator 344342, again
                    // only when tnEntirebranch is 0.
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(344299) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(344342)) + ResourceStringTable.ReadString(1158);
                }

                // The tail is built like the first segment's, but with opening fragment 348722,
                // above-1000 fragment 348790 and closing fragment 544041 before 468292.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                {
                    lcSQLString += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(348741);
                    if (tnAngleselection == 1004)
                    {
                        lcSQLString += ResourceStringTable.ReadString(348790);
                    }
                    lcSQLString += ResourceStringTable.ReadString(544041) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(544092) + ResourceStringTable.ReadString(544141);
                    if (tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(348790);
                    }
                    lcSQLString += ResourceStringTable.ReadString(544041) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(544186) + ResourceStringTable.ReadString(544141);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(348790);
                    }
                    lcSQLString += ResourceStringTable.ReadString(544041) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(407883) + ResourceStringTable.ReadString(544141);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(348790);
                    }
                    lcSQLString += ResourceStringTable.ReadString(544041) + ResourceStringTable.ReadString(468292);
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 opens with fragment 343987, as the first segment's tails do, and
                    // then writes its own fixed run.
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(544237) + ResourceStringTable.ReadString(544288) + ResourceStringTable.ReadString(544335);
                    lcSQLString += ResourceStringTable.ReadString(544382) + ResourceStringTable.ReadString(544429) + ResourceStringTable.ReadString(544480) + ResourceStringTable.ReadString(468292);
                }

                // The third segment's clause strings are rebuilt once more from new keys, with
                // exchange opener 329659 and separator 373287.
                if (!String.IsNullOrWhiteSpace(tcExchangecode))
                { //checking for exchange code
                    lcExchangecodestring = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329659) + tcExchangecode.Replace("~", ResourceStringTable.ReadString(373287)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for exchange code

                if (!String.IsNullOrWhiteSpace(tcBooktypecode))
                { //checking for book type code
                    lcBooktypecodestring = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(330016) + tcBooktypecode.Replace("~", ResourceStringTable.ReadString(330071)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for book type code

                lcSettlementnostring = "";
                // The exclusions are the same as in the second segment, except that 5009 is not
                // excluded, so an angle of 5009 gets a settlement clause here.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
                {
                    if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9)
                    {
                        if (Math.Abs(tnAngleselection) != 206)
                        {
                            if (tnStartsettlement == 0 && tnEndSettlement == 0)
                            {
                                lcSettlementnostring = "";
                            }
                            else if (tnStartsettlement == tnEndSettlement)
                            {
                                // Example: start 3 and end 3 give fragment 373344, 3, fragment
                                // 13298.
                                lcSettlementnostring = ResourceStringTable.ReadString(373344) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                            }
                            else
                            {
                                lcSettlementnostring = ResourceStringTable.ReadString(331383) + tnStartsettlement + ResourceStringTable.ReadString(331436) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                            }
                        }
                    }
                }

                lcDaterangestring = "";
                if (Convert.ToString(tdStartdate) != String.Empty)
                { // checking for start date date
                    if (Convert.ToString(tdEnddate) != String.Empty)
                    { // ckecking for end date

                        // Here the single-date form closes with fragment 314563 while the range
                        // form closes with 314681.
                        if (tdStartdate == tdEnddate)
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330311) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        }
                        else
                        {
                            lcDaterangestring = ResourceStringTable.ReadString(330695) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(373395) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        }
                    }
                } // checking for start date date

                // The firm clause uses keys 331984, 331860 and 331923 under the same
                // tnIgnorefirmnumber rule.
                lcFirmstr = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331984) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331860) + tcFirmFilter.Replace("~", ResourceStringTable.ReadString(331923)) + ResourceStringTable.ReadString(1158);

                // In this segment each recognised transaction type maps straight to one complete
                // fragment with no instrument value inserted. Any other value leaves the string
                // empty, as in the earlier segments.
                if (tcTransactiontype == ResourceStringTable.ReadString(533299))
                {
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(544533);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533312))
                {
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(544598);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(533319))
                {
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(544663);
                }
                else if (tcTransactiontype == ResourceStringTable.ReadString(167919))
                {
                    lcTransactiontypesanitystring = ResourceStringTable.ReadString(544728);
                }

                // lcBranchstr2 carries the branch restriction for the third segment. lcBranchstr3
                // is cleared again so that the += rebuild starts fresh.
                lcExchangesanitystring = String.Empty;
                String lcBranchstr2 = String.Empty;
                lcBranchstr3 = String.Empty;

                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                { // check for branchid
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {// check for branch id
                        if (loVelmera.gnSubho == 1)
                        {// check for all subho
                            int n = 1;

                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            { // checking for sub ho length

                                lcBranchstr2 = ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchho.Length - 1; n++)
                                {
                                    // Entries here use prefix 332841, and the joiner and closer
                                    // rules are unchanged.
                                    lcBranchstr2 = lcBranchstr2 + ResourceStringTable.ReadString(332841) + loVelmera.gaSubbranchho[n] + ResourceStringTable.ReadString(386);
                                    if (n + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr2 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr2 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // The large-list form opens with fragment 478199 and reuses the
                                // firm and user fragments.
                                lcBranchstr2 = ResourceStringTable.ReadString(478199);
                                lcBranchstr2 = lcBranchstr2 + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcBranchstr2 += ResourceStringTable.ReadString(174503);
                            } // checking for sub ho length

                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            { //checking for filters
                                // The same condition as before, so lcDummy cannot change value
                                // here.
                                lcDummy = true;

                                lcBranchstr3 += ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchcode.Length - 1; n++)
                                { // checking brach filter
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    if (n + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }// checking brach filter
                            }// checking for filters
                        }// check for all subho
                        else
                        {// branch filter
                            // The single-branch clause uses opener 332976.
                            lcBranchstr2 = ResourceStringTable.ReadString(332976) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }// branch filter
                    }// check for branchid
                }// check for branchid

                if (tnEntireproduct == 0)
                { // checking for product
                    // The product clause for the third segment uses opener 332495 and separator
                    // 332560.
                    lcProductstr = ResourceStringTable.ReadString(332495) + tcProductfilter.Replace("~", ResourceStringTable.ReadString(332560)) + ResourceStringTable.ReadString(17334);
                } // checking for product

                // The third segment begins with its own head fragments. Its head has no lcDummy
                // detail fragment, so lcIntermediatedetailstring is not used after the second
                // segment.
                lcSQLString += ResourceStringTable.ReadString(478393) + ResourceStringTable.ReadString(478426);
                // Values above 1000 add fragment 544793 to this head.
                if (tnAngleselection > 1000)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(544793);
                } // check for angle selection

                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(479005);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(478645) + ResourceStringTable.ReadString(478827);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(478734) + ResourceStringTable.ReadString(478827);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(478916) + ResourceStringTable.ReadString(478827);
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 writes three fragments of its own and then the angle 2 pair 478916
                    // and 478827, as in the earlier segments.
                    lcSQLString += ResourceStringTable.ReadString(544880) + ResourceStringTable.ReadString(544969) + ResourceStringTable.ReadString(545050);
                    lcSQLString += ResourceStringTable.ReadString(478916) + ResourceStringTable.ReadString(478827);
                }// check for angle selection

                // This fixed block is appended for every angle. In the earlier segments the shared
                // block depended on the switch; here it does not. Keys 71987, 545577, 72388 and
                // 72431 recur within it.
                lcSQLString += ResourceStringTable.ReadString(478548) + ResourceStringTable.ReadString(545131) + ResourceStringTable.ReadString(71987) + ResourceStringTable.ReadString(545252);
                lcSQLString += ResourceStringTable.ReadString(545470) + ResourceStringTable.ReadString(545577) + ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(72431);
                lcSQLString += ResourceStringTable.ReadString(545682) + ResourceStringTable.ReadString(71987) + ResourceStringTable.ReadString(545252) + ResourceStringTable.ReadString(545749);
                lcSQLString += ResourceStringTable.ReadString(545577) + ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(72431) + ResourceStringTable.ReadString(545856);
                lcSQLString += ResourceStringTable.ReadString(71987) + ResourceStringTable.ReadString(545923) + ResourceStringTable.ReadString(546151) + ResourceStringTable.ReadString(545577);
                lcSQLString += ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(72431) + ResourceStringTable.ReadString(546278) + ResourceStringTable.ReadString(71987);
                lcSQLString += ResourceStringTable.ReadString(545923) + ResourceStringTable.ReadString(546345) + ResourceStringTable.ReadString(545577) + ResourceStringTable.ReadString(72388);
                lcSQLString += ResourceStringTable.ReadString(72431) + ResourceStringTable.ReadString(546472);
                // The third body opens with fragment 546537, followed by the lcDummy fragment
                // 537453 when per-user filters are active.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(546537) + (lcDummy ? ResourceStringTable.ReadString(537453) : "");
                // Clause order in this body: date, exchange, book type, settlement, firm, modified
                // tcMainstring, tcSubstring, lcBranchstr2, product and transaction type.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(482186) + lcDaterangestring + lcExchangecodestring + lcBooktypecodestring + lcSettlementnostring;
                // Fragment 353032 in tcMainstring becomes 353198 for this segment, so a null
                // tcMainstring throws here as well.
                lcSQLString = lcSQLString + lcFirmstr + tcMainstring.Replace(ResourceStringTable.ReadString(353032), ResourceStringTable.ReadString(353198)) + tcSubstring + lcBranchstr2;
                lcSQLString = lcSQLString + lcProductstr + lcExchangesanitystring + lcTransactiontypesanitystring;
                if (tnEntirebranch == 0)
                {
                    // The branch list filter uses opener 482470 and separator 349127.
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(482470) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(349127)) + ResourceStringTable.ReadString(1158);
                }
                if (lcDummy)
                {
                    // Per-user mode adds fragments 546604 and 546717, the lcBranchstr3 list, and
                    // gnFinancialyear between 546822 and 13298.
                    lcSQLString += ResourceStringTable.ReadString(546604);
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(546717) + lcBranchstr3;
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(546822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }

                // In the tail of the third segment, angles 5 and 3 write closing fragment 547019
                // after the optional above-1000 fragment 350464. Angle 2 writes it before that
                // fragment, and angle 4 omits it entirely.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(350403);
                    if (tnAngleselection == 1004)
                    {
                        lcSQLString += ResourceStringTable.ReadString(350464);
                    }
                    lcSQLString += ResourceStringTable.ReadString(546895);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(546958);
                    if (tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(350464);
                    }
                    lcSQLString += ResourceStringTable.ReadString(547019) + ResourceStringTable.ReadString(546895);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(547084);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(350464);
                    }
                    lcSQLString += ResourceStringTable.ReadString(547019) + ResourceStringTable.ReadString(546895);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(547147) + ResourceStringTable.ReadString(547019);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(350464);
                    }
                    lcSQLString += ResourceStringTable.ReadString(546895);
                }
                else if (tnAngleselection == 1)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(547208) + ResourceStringTable.ReadString(547269) + ResourceStringTable.ReadString(547326);
                    lcSQLString += ResourceStringTable.ReadString(547019) + ResourceStringTable.ReadString(547147) + ResourceStringTable.ReadString(546895);
                } // check for angle selection
                // Fragment 468292 ends this segment for every angle, including those that have no
                // tail.
                lcSQLString += ResourceStringTable.ReadString(468292);

                // The fourth segment's clause strings are rebuilt from yet another set of keys.
                // The date range is not rebuilt, because this segment writes explicit start and
                // end conditions instead.
                lcExchangesanitystring = String.Empty;

                if (!String.IsNullOrWhiteSpace(tcExchangecode))
                { //checking for exchange code
                    lcExchangecodestring = tnEntireexchange == 0 ? ResourceStringTable.ReadString(295001) + tcExchangecode.Replace("~", ResourceStringTable.ReadString(295076)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for exchange code

                if (!String.IsNullOrWhiteSpace(tcBooktypecode))
                { //checking for book type code
                    // Book type list for this segment, with opener 295393 and separator 295476.
                    lcBooktypecodestring = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(295393) + tcBooktypecode.Replace("~", ResourceStringTable.ReadString(295476)) + ResourceStringTable.ReadString(1158) : "";
                } //checking for book type code

                lcSettlementnostring = "";
                // The settlement rule here is the plain one from the first segment, with no angle
                // exclusions.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                { // checkin for exchange and book type code
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                    {
                        lcSettlementnostring = "";
                    }
                    else if (tnStartsettlement == tnEndSettlement)
                    {
                        lcSettlementnostring = ResourceStringTable.ReadString(295673) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        // A range uses fragments 295980 and 296049 around the bounds; start 1 and
                        // end 9 give 295980, 1, 296049, 9, 13298.
                        lcSettlementnostring = ResourceStringTable.ReadString(295980) + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }

                }// checkin for exchange and book type code

                // The firm clause uses keys 296686, 296530 and 296609.
                lcFirmstr = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296686) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(296530) + tcFirmFilter.Replace("~", ResourceStringTable.ReadString(296609)) + ResourceStringTable.ReadString(1158);

                // Both branch strings are cleared so the third segment's text does not carry into
                // this one; lcBranchstr3 in particular is extended with += below.
                lcBranchstr2 = String.Empty;
                lcBranchstr3 = String.Empty;

                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                { // check for branchid
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {// check for branch id
                        if (loVelmera.gnSubho == 1)
                        {// check for all subho
                            int n = 1;

                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            { // checking for sub ho length

                                lcBranchstr2 = ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchho.Length - 1; n++)
                                {
                                    // Entries here use prefix 294491, with the same
                                    // blank-terminated joining.
                                    lcBranchstr2 = lcBranchstr2 + ResourceStringTable.ReadString(294491) + loVelmera.gaSubbranchho[n] + ResourceStringTable.ReadString(386);
                                    if (n + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr2 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr2 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // The large-list form opens with fragment 483063.
                                lcBranchstr2 = ResourceStringTable.ReadString(483063);
                                lcBranchstr2 = lcBranchstr2 + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcBranchstr2 += ResourceStringTable.ReadString(174503);
                            } // checking for sub ho length

                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            { //checking for filters
                                lcDummy = true;

                                lcBranchstr3 += ResourceStringTable.ReadString(403);
                                for (n = 0; n <= loVelmera.gaSubbranchcode.Length - 1; n++)
                                { // checking brach filter
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcBranchstr3 = lcBranchstr3 + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[n] + ResourceStringTable.ReadString(386);
                                    }
                                    if (n + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[n + 1].Trim() != String.Empty)
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcBranchstr3 += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }// checking brach filter
                            }// checking for filters
                        }// check for all subho
                        else
                        {// branch filter
                            // The single-branch clause uses opener 294672.
                            lcBranchstr2 = ResourceStringTable.ReadString(294672) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }// branch filter
                    }// check for branchid
                }// check for branchid

                if (tnEntireproduct == 0)
                { // checking for product
                    // The product clause uses opener 332621 and separator 332700.
                    lcProductstr = ResourceStringTable.ReadString(332621) + tcProductfilter.Replace("~", ResourceStringTable.ReadString(332700)) + ResourceStringTable.ReadString(17334);
                } // checking for product

                // The fourth segment's head; the shared fragment 478426 also opens the third
                // segment.
                lcSQLString += ResourceStringTable.ReadString(483265) + ResourceStringTable.ReadString(478426);
                // Values above 1000 add fragment 547383 here.
                if (tnAngleselection > 1000)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(547383);
                } // check for angle selection

                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(483696);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(483518) + ResourceStringTable.ReadString(483916);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(483625) + ResourceStringTable.ReadString(483916);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(547484) + ResourceStringTable.ReadString(483916);
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 writes three of its own fragments and then the angle 2 pair 547484
                    // and 483916.
                    lcSQLString += ResourceStringTable.ReadString(547591) + ResourceStringTable.ReadString(547696) + ResourceStringTable.ReadString(547805);
                    lcSQLString += ResourceStringTable.ReadString(547484) + ResourceStringTable.ReadString(483916);
                }// check for angle selection

                lcSQLString += ResourceStringTable.ReadString(483403) + ResourceStringTable.ReadString(484665);
                // The body opens with fragment 547902, followed by the lcDummy fragment 537453
                // when per-user filters are active.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(547902) + (lcDummy ? ResourceStringTable.ReadString(537453) : "");
                // Start and end are written as two separate conditions rather than through
                // lcDaterangestring, so equal dates still produce both. A start and end on the
                // same day give fragment 548001, that day, 314681, then 548114, that day, 314563,
                // using the same format fragment and InvariantCulture.
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(548001) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                lcSQLString = lcSQLString + ResourceStringTable.ReadString(548114) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                // The exchange, book type, settlement and firm clauses follow the dates in that
                // order.
                lcSQLString = lcSQLString + lcExchangecodestring + lcBooktypecodestring + lcSettlementnostring + lcFirmstr;
                // Angles 5 and 1005 replace fragment 548227 inside tcMainstring with 548256, and
                // every other angle replaces 548317 with 548346. lcBranchstr3 is appended directly
                // in this body, and it is empty unless per-user filters are active.
                if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString = lcSQLString + tcMainstring.Replace(ResourceStringTable.ReadString(548227), ResourceStringTable.ReadString(548256)) + tcSubstring + lcBranchstr2 + lcProductstr + lcBranchstr3;
                }
                else
                {
                    lcSQLString = lcSQLString + tcMainstring.Replace(ResourceStringTable.ReadString(548317), ResourceStringTable.ReadString(548346)) + tcSubstring + lcBranchstr2 + lcProductstr + lcBranchstr3;
                }
                if (tnEntirebranch == 0)
                {
                    // The branch list filter uses opener 485429 and separator 350857.
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(485429) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(350857)) + ResourceStringTable.ReadString(1158);
                }
                // Per-user mode adds only its fixed fragments and the financial year here, since
                // lcBranchstr3 was already placed in the body.
                if (lcDummy)
                {
                    lcSQLString += ResourceStringTable.ReadString(548409) + ResourceStringTable.ReadString(548541);
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(548668) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }

                // In the tail of the fourth segment, every handled angle ends with fragments
                // 486118 and 17334, and fragment 548743 is inserted for values above 1000.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(358747);
                    if (tnAngleselection == 1004)
                    {
                        lcSQLString += ResourceStringTable.ReadString(548743);
                    }
                    lcSQLString += ResourceStringTable.ReadString(486118) + ResourceStringTable.ReadString(17334);
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(548810) + ResourceStringTable.ReadString(363664);
                    if (tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(548743);
                    }
                    lcSQLString += ResourceStringTable.ReadString(486118) + ResourceStringTable.ReadString(17334);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(548887) + ResourceStringTable.ReadString(363664);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(548743);
                    }
                    lcSQLString += ResourceStringTable.ReadString(486118) + ResourceStringTable.ReadString(17334);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(486041) + ResourceStringTable.ReadString(363664);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(548743);
                    }
                    lcSQLString += ResourceStringTable.ReadString(486118) + ResourceStringTable.ReadString(17334);
                }
                else if (tnAngleselection == 1)
                {
                    lcSQLString += ResourceStringTable.ReadString(358726) + ResourceStringTable.ReadString(548926) + ResourceStringTable.ReadString(549003) + ResourceStringTable.ReadString(549088);
                    lcSQLString += ResourceStringTable.ReadString(485579) + ResourceStringTable.ReadString(549161) + ResourceStringTable.ReadString(485808) + ResourceStringTable.ReadString(17334);
                }// check for angle selection

                // The closing section comes after all four segments. Angles 3, 2 and their
                // above-1000 forms, and angle 1, each add their own fragment, while every other
                // value takes the else branch.
                if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(486461);
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(549240);
                }
                else if (tnAngleselection == 1)
                {
                    lcSQLString += ResourceStringTable.ReadString(549476) + ResourceStringTable.ReadString(549712) + ResourceStringTable.ReadString(549928);
                    lcSQLString += ResourceStringTable.ReadString(550011) + ResourceStringTable.ReadString(550247);
                }
                else
                {
                    // Fragment 550463 starts the ending for every angle other than 1, 2, 3, 1002
                    // and 1003, including values not handled elsewhere. Angles 4 and 1004 then add
                    // a fixed run of fragments, and angles 5 and 1005 add one fragment.
                    lcSQLString += ResourceStringTable.ReadString(550463);
                    if (tnAngleselection == 4 || tnAngleselection == 1004)
                    {
                        lcSQLString += ResourceStringTable.ReadString(490355) + ResourceStringTable.ReadString(490468) + ResourceStringTable.ReadString(490581) + ResourceStringTable.ReadString(490690);
                        lcSQLString += ResourceStringTable.ReadString(490799) + ResourceStringTable.ReadString(550707) + ResourceStringTable.ReadString(491007) + ResourceStringTable.ReadString(491100);
                        lcSQLString += ResourceStringTable.ReadString(491193) + ResourceStringTable.ReadString(491292) + ResourceStringTable.ReadString(491395) + ResourceStringTable.ReadString(491492);
                        lcSQLString += ResourceStringTable.ReadString(491593) + ResourceStringTable.ReadString(491704) + ResourceStringTable.ReadString(491823);
                    }
                    else if (tnAngleselection == 5 || tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(550818);
                    }
                }

                // Values above 1000 add fragment 550919 before the shared closing block.
                if (tnAngleselection > 1000)
                {
                    lcSQLString += ResourceStringTable.ReadString(550919);
                }

                // The shared closing block is written for the nine handled angles; other values
                // skip it.
                switch (tnAngleselection)
                { // checkin for angleselection
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 1002:
                    case 1003:
                    case 1004:
                    case 1005:
                        lcSQLString += ResourceStringTable.ReadString(551137) + ResourceStringTable.ReadString(551295) + ResourceStringTable.ReadString(551390) + ResourceStringTable.ReadString(551485);
                        lcSQLString += ResourceStringTable.ReadString(551576) + ResourceStringTable.ReadString(551667) + ResourceStringTable.ReadString(551770) + ResourceStringTable.ReadString(552060);
                        lcSQLString += ResourceStringTable.ReadString(552167) + ResourceStringTable.ReadString(552276) + ResourceStringTable.ReadString(552385) + ResourceStringTable.ReadString(552494);
                        break;
                }// checkin for angleselection

                // Angle-specific fragment groups follow. Within each of the 3 and 2 groups, the
                // above-1000 form inserts fragments 552835, 553308 and 553928 at three fixed
                // positions between the base fragments.
                if (tnAngleselection == 3 || tnAngleselection == 1003)
                {
                    lcSQLString += ResourceStringTable.ReadString(518497) + ResourceStringTable.ReadString(518544) + ResourceStringTable.ReadString(552601) + ResourceStringTable.ReadString(518751) + ResourceStringTable.ReadString(552724);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(552835);
                    }
                    lcSQLString += ResourceStringTable.ReadString(518995) + ResourceStringTable.ReadString(552946) + ResourceStringTable.ReadString(519278) + ResourceStringTable.ReadString(553136);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553308);
                    }
                    lcSQLString += ResourceStringTable.ReadString(519656) + ResourceStringTable.ReadString(553484) + ResourceStringTable.ReadString(519985) + ResourceStringTable.ReadString(553718);
                    if (tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553928);
                    }
                }
                else if (tnAngleselection == 2 || tnAngleselection == 1002)
                {
                    lcSQLString += ResourceStringTable.ReadString(518497) + ResourceStringTable.ReadString(518544) + ResourceStringTable.ReadString(554146) + ResourceStringTable.ReadString(518751) + ResourceStringTable.ReadString(552724);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(552835);
                    }
                    lcSQLString += ResourceStringTable.ReadString(518995) + ResourceStringTable.ReadString(554265) + ResourceStringTable.ReadString(519278) + ResourceStringTable.ReadString(553136);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553308);
                    }
                    lcSQLString += ResourceStringTable.ReadString(519656) + ResourceStringTable.ReadString(554449) + ResourceStringTable.ReadString(519985) + ResourceStringTable.ReadString(553718);
                    if (tnAngleselection == 1002)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553928);
                    }
                }
                else if (tnAngleselection == 1)
                {
                    // Angle 1 writes its group in one piece with no optional fragments.
                    lcSQLString += ResourceStringTable.ReadString(518497) + ResourceStringTable.ReadString(518544) + ResourceStringTable.ReadString(554675) + ResourceStringTable.ReadString(554794);
                    lcSQLString += ResourceStringTable.ReadString(554905) + ResourceStringTable.ReadString(518751) + ResourceStringTable.ReadString(552724) + ResourceStringTable.ReadString(522954);
                    lcSQLString += ResourceStringTable.ReadString(518995) + ResourceStringTable.ReadString(555016) + ResourceStringTable.ReadString(555200) + ResourceStringTable.ReadString(555372);
                    lcSQLString += ResourceStringTable.ReadString(519278) + ResourceStringTable.ReadString(553136) + ResourceStringTable.ReadString(523073) + ResourceStringTable.ReadString(519656);
                    lcSQLString += ResourceStringTable.ReadString(555544) + ResourceStringTable.ReadString(555770) + ResourceStringTable.ReadString(555980) + ResourceStringTable.ReadString(519985);
                    lcSQLString += ResourceStringTable.ReadString(553718) + ResourceStringTable.ReadString(523257);
                }
                else
                {
                    // The remaining values share this group: 4, 5, 1004, 1005 and any unhandled
                    // value. Fragments 552724, 553136 and 553718 are added only for 5 and 1005,
                    // and the three above-1000 fragments for any value over 1000, so 1005 gets
                    // both kinds.
                    lcSQLString += ResourceStringTable.ReadString(518497) + ResourceStringTable.ReadString(518544) + ResourceStringTable.ReadString(523685) + ResourceStringTable.ReadString(518751);
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(552835);
                    }
                    if (tnAngleselection == 5 || tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(552724);
                    }
                    lcSQLString += ResourceStringTable.ReadString(518995) + ResourceStringTable.ReadString(523915) + ResourceStringTable.ReadString(519278);
                    if (tnAngleselection == 5 || tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553136);
                    }
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553308);
                    }
                    lcSQLString += ResourceStringTable.ReadString(519656) + ResourceStringTable.ReadString(524275) + ResourceStringTable.ReadString(519985);
                    if (tnAngleselection == 5 || tnAngleselection == 1005)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553718);
                    }
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(553928);
                    }
                }

                // The endings for 4 and 1004 add fixed fragments, the financial year and then
                // optional zone, region and branch lists. Each list is added only when its
                // tnEntire flag is 0.
                if (tnAngleselection == 4 || tnAngleselection == 1004)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(525553) + ResourceStringTable.ReadString(525636) + ResourceStringTable.ReadString(525916) + ResourceStringTable.ReadString(520455);
                    lcSQLString += ResourceStringTable.ReadString(14700) + ResourceStringTable.ReadString(14811) + ResourceStringTable.ReadString(521104) + ResourceStringTable.ReadString(15033);
                    lcSQLString += ResourceStringTable.ReadString(15165) + ResourceStringTable.ReadString(521223) + ResourceStringTable.ReadString(15397) + ResourceStringTable.ReadString(15547);
                    // Among the endings, only this one carries gnFinancialyear, closed by fragment
                    // 13298.
                    lcSQLString = lcSQLString + ResourceStringTable.ReadString(526681) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    if (tnEntireZone == 0)
                    {
                        // The zone list comes from the escaped tcZonefilter, so "A~B" becomes
                        // fragment 521367, A, 297784, B, 1158.
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("~", ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntireregion == 0)
                    {
                        // The region list comes from the escaped tcRegionfilter, with opener
                        // 521432 and separator 297906.
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("~", ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntirebranch == 0)
                    {
                        // The branch list in this ending uses opener 526746 and separator 298008;
                        // the other endings use 556719 and 556774.
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(526746) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                    }
                    // Values above 1000 get fragment 556190 after each of the two final pieces.
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(525292);
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(556190);
                    }
                    lcSQLString += ResourceStringTable.ReadString(290793) + ResourceStringTable.ReadString(533199);
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(556190);
                    }
                }
                else if (tnAngleselection == 5 || tnAngleselection == 1005)
                { // check for angle selection
                    // The endings for 5 and 1005 have the same zone, region and branch filter
                    // shape as angle 4, but without the financial year clause.
                    lcSQLString += ResourceStringTable.ReadString(556386) + ResourceStringTable.ReadString(524750) + ResourceStringTable.ReadString(525032) + ResourceStringTable.ReadString(520455);
                    lcSQLString += ResourceStringTable.ReadString(520538) + ResourceStringTable.ReadString(556473) + ResourceStringTable.ReadString(521104) + ResourceStringTable.ReadString(15033);
                    lcSQLString += ResourceStringTable.ReadString(15165) + ResourceStringTable.ReadString(521223) + ResourceStringTable.ReadString(15397) + ResourceStringTable.ReadString(15547);
                    if (tnEntireZone == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("~", ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntireregion == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("~", ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntirebranch == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(556719) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(556774)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(525292);
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(556190);
                    }
                    // The second closing piece here is 556823, where angle 4 uses 533199.
                    lcSQLString += ResourceStringTable.ReadString(290793) + ResourceStringTable.ReadString(556823);
                    if (tnAngleselection > 1000)
                    {
                        lcSQLString += ResourceStringTable.ReadString(556190);
                    }
                }
                else if (tnAngleselection == 1)
                { // check for angle selection
                    // Angle 1 has no above-1000 form in this ending, so only the three list
                    // filters vary.
                    lcSQLString += ResourceStringTable.ReadString(556894) + ResourceStringTable.ReadString(556981) + ResourceStringTable.ReadString(557263) + ResourceStringTable.ReadString(557515);
                    lcSQLString += ResourceStringTable.ReadString(520455) + ResourceStringTable.ReadString(520538) + ResourceStringTable.ReadString(556473) + ResourceStringTable.ReadString(521104);
                    lcSQLString += ResourceStringTable.ReadString(15033) + ResourceStringTable.ReadString(15165) + ResourceStringTable.ReadString(521223) + ResourceStringTable.ReadString(15397);
                    lcSQLString += ResourceStringTable.ReadString(15547);
                    if (tnEntireZone == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("~", ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntireregion == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("~", ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntirebranch == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(556719) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(556774)) + ResourceStringTable.ReadString(1158);
                    }
                    // After the list filters, angle 1 closes with a fixed run that includes
                    // 343987, 290793 and 523483.
                    lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(557761) + ResourceStringTable.ReadString(557965) + ResourceStringTable.ReadString(558153);
                    lcSQLString += ResourceStringTable.ReadString(558204) + ResourceStringTable.ReadString(558408) + ResourceStringTable.ReadString(290793) + ResourceStringTable.ReadString(557761);
                    lcSQLString += ResourceStringTable.ReadString(558153) + ResourceStringTable.ReadString(558594) + ResourceStringTable.ReadString(523483);
                }
                else if (tnAngleselection == 3 || tnAngleselection == 2 || tnAngleselection == 1003 || tnAngleselection == 1002)
                { // check for angle selection
                    lcSQLString += ResourceStringTable.ReadString(520455) + ResourceStringTable.ReadString(520538) + ResourceStringTable.ReadString(556473) + ResourceStringTable.ReadString(521104);
                    lcSQLString += ResourceStringTable.ReadString(15033) + ResourceStringTable.ReadString(15165) + ResourceStringTable.ReadString(521223) + ResourceStringTable.ReadString(15397);
                    lcSQLString += ResourceStringTable.ReadString(15547);
                    if (tnEntireZone == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("~", ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntireregion == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("~", ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnEntirebranch == 0)
                    {
                        lcSQLString = lcSQLString + ResourceStringTable.ReadString(556719) + tcBranchfilter.Replace("~", ResourceStringTable.ReadString(556774)) + ResourceStringTable.ReadString(1158);
                    }
                    if (tnAngleselection == 3 || tnAngleselection == 1003)
                    {
                        lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(522744);
                        if (tnAngleselection > 1000)
                        {
                            lcSQLString += ResourceStringTable.ReadString(556190);
                        }
                        lcSQLString += ResourceStringTable.ReadString(290793) + ResourceStringTable.ReadString(522744);
                        if (tnAngleselection > 1000)
                        {
                            lcSQLString += ResourceStringTable.ReadString(556190);
                        }
                    }
                    else
                    {
                        lcSQLString += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(523483);
                        if (tnAngleselection > 1000)
                        {
                            lcSQLString += ResourceStringTable.ReadString(556190);
                        }
                        lcSQLString += ResourceStringTable.ReadString(290793) + ResourceStringTable.ReadString(523483);
                        if (tnAngleselection > 1000)
                        {
                            lcSQLString += ResourceStringTable.ReadString(556190);
                        }
                    }
                } // check for angle selection

                // The finished text is handed to a new OracleDataAdapter stored in
                // loVelmera.moDataadapter, which replaces whatever adapter that field held before.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSQLString, loVelmera.gcConn);
                // The connection was already open, so Fill leaves it open afterwards. On success
                // the caller still holds an open connection, and any Oracle error is thrown into
                // the catch below.
                loVelmera.moDataadapter.Fill(loBrokergedetail);
                // Even on success, gcErrormessage is overwritten with the row count. An empty
                // result gives "Records fetched= 0" and is returned as an empty table, not null.
                loVelmera.gcErrormessage = "Records fetched= " + loBrokergedetail.Rows.Count;

                return loBrokergedetail;
            }//Enging of try
            catch (Exception loE)
            {
                // lnLinenumber stays 0 unless the stack trace contains "Line" after its first
                // character and also a lowercase "line" followed by digits; TryParse yields 0 when
                // nothing parses.
                int lnLinenumber = 0;
                if (Regex.IsMatch(loE.StackTrace, "Line"))
                {
                    if (Regex.Match(loE.StackTrace, "Line").Index > 0)
                    {
                        int.TryParse(Regex.Match(loE.StackTrace, @"line\s+(\d+)").Groups[1].Value, out lnLinenumber);
                    }
                } // error line no
                // The message joins the exception text, the method name found by reflection and
                // the parsed number, replacing any earlier gcErrormessage value.
                loVelmera.gcErrormessage = "Error is= " + loE.Message + Environment.NewLine + "Error in Method= " + MethodBase.GetCurrentMethod().Name + "Error on Line No=  " + lnLinenumber;
                // The connection is closed on failure, so, unlike after a success, the caller must
                // reopen it before the next query.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The error log receives the module label, the stack trace, the message, the firm
                // number, the user id joined directly to the login IP address, and the SQL text as
                // far as it had been built.
                loVelmera.WriteToErrorLog("Brokerage", loE.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSQLString);
                // Null signals failure; the details are only in gcErrormessage and the error log.
                return null;
            }// Enging of catch

        }

    }
}
