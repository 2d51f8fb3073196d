/*
 * Builds one Oracle query for a turnover report from many caller flags and runs it on the session
 * connection held by loVelmera, which must already be open. The result goes into the class field
 * table4, or into table5 when tnPreviousyear is 1. Filter fragments for exchange, book type,
 * settlement, dates, firm, product, branch scope and client scope are prepared first. A first
 * switch on the absolute value of tnAngleselection then picks the column, group, table and join
 * pieces, and a second switch on the same value joins everything into a layout for that selection.
 * Every fixed piece of SQL comes from StringLookup.ReadString, and status, row-count or failure
 * text is returned through loVelmera.gcErrormessage.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Velmera;
using Oracle.DataAccess.Client;


namespace brokerage
{
    public partial class brokqry
    {

        
        /// <summary>
        /// Returns nothing. The query result is left in table4 or table5, and status text in
        /// loVelmera.gcErrormessage, which the caller must read after the call. Flags named
        /// tnEntire... restrict the query only when they are 0; any other value means no filter for
        /// that dimension. The tc...filter lists have their single quotes doubled before they are
        /// placed in the query. tcMainstring and tcSubstring are appended exactly as given, so the
        /// caller must pass them as finished clause text. loVelmera supplies the connection,
        /// session scope fields and financial year, and it receives the data adapter.
        /// </summary>
        public void getTurnoverrefund( int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode,
                                        int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate,
                                        int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend,
                                        string tcMainstring, string tcSubstring,
                                        int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, int tnPreviousyear,
                                        branomex loVelmera,string tcFirmFilter,
                                        int tnEntireZone ,string tcZonefilter , int tnEntireregion ,
                                       string tcRegionfilter ,int tnEntirebranch ,string tcBranchfilter ,
                                       int tnEntireproduct ,string tcProductfilter )

        {

            // lcSqlquery is declared outside the try so the catch block can send the text built so
            // far to the error log. If the failure happens before the second switch runs, that
            // text is still empty.
            string lcSqlquery = string.Empty;
            try
            {

                // The method never opens the connection itself. The catch block closes it on any
                // failure, so after a failed run every later call stops here until the caller
                // reopens the connection.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    // Returning here leaves table4 and table5 as they were before the call. A
                    // caller that reads those tables without first checking gcErrormessage would
                    // see results from an earlier run.
                    loVelmera.gcErrormessage = StringLookup.ReadString(294235);
                    return;
                }

                // Each filter starts empty so that an unused one adds nothing to the
                // concatenation. Filter 1 is exchange, 2 is book type, 3 is settlement, 4 is firm
                // and 5 is date. The join, table, column and group strings are filled only by the
                // first switch, and some selections leave them empty.
                string lcFilterstring1 = string.Empty;
                string lcFilterstring2 = string.Empty;
                string lcFilterstring3 = string.Empty;
                string lcFilterstring4 = string.Empty;
                string lcFilterstring5 = string.Empty;
                string lcJoinstring = string.Empty;
                string lcTablestring = string.Empty;
                string lcColumnstring = string.Empty;
                string lcGroupstring = string.Empty;
                // Only one of these two tables is filled, chosen by tnPreviousyear just before
                // Fill. The filled table is then assigned to table4 or table5.
                DataTable loDealerdetails = new DataTable();
                DataTable loTmpdatatable = new DataTable();

                // A null, empty or blank exchange code skips this filter even when
                // tnEntireexchange is 0. In that case the query is not restricted by exchange at
                // all.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    // Single quotes are doubled, which is the SQL way to write a quote inside a
                    // quoted literal. Every occurrence of the key 809 fragment is then rewritten
                    // to the key 373287 fragment, and the list is wrapped between the key 329659
                    // prefix and the key 1158 closer.
                    lcFilterstring1 = (tnEntireexchange == 0 ? StringLookup.ReadString(329659) + tcExchangecode.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(373287)) + StringLookup.ReadString(1158) : "");
                }
                // The same blank-code rule applies to book type, so a blank tcBooktypecode means
                // no book type restriction.
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    // The book type filter also needs tnEntireexchange to be 0. For example,
                    // tnEntireexchange 1, tnEntirebooktype 0 and a non-blank code still give an
                    // empty lcFilterstring2.
                    lcFilterstring2 = (tnEntireexchange == 0 && tnEntirebooktype == 0 ? StringLookup.ReadString(330016) + tcBooktypecode.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(330071)) + StringLookup.ReadString(1158) : "");
                }
                lcFilterstring3 = "";
                // The settlement filter is built only when both exchange and book type are
                // restricted. The comparison with 11 is signed, so a tnAngleselection of -11 still
                // passes this test while 11 does not.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
                {
                    // Math.Abs excludes 6, -6, 206 and -206, but 9 is compared signed, so -9 still
                    // gets a settlement filter. Selection 66 is not excluded even though it shares
                    // columns with 6 in the first switch.
                    if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && Math.Abs(tnAngleselection) != 206)
                    {
                        // A start and end of 0 together means no settlement restriction. A single
                        // zero paired with a non-zero value falls through to the range form below.
                        if ((tnStartsettlement == 0 && tnEndSettlement == 0))
                        {
                            lcFilterstring3 = "";
                        }
                        else if ((tnStartsettlement == tnEndSettlement))
                        {
                            // Equal bounds give the single-value form. For example, start 5 and
                            // end 5 produce the key 373344 prefix, then 5, then the key 13298
                            // closer.
                            lcFilterstring3 = StringLookup.ReadString(373344) + tnStartsettlement + StringLookup.ReadString(13298);
                        }
                        else
                        {
                            // Unequal bounds are inserted in the order given, with no check or
                            // swap. For example, 3 and 7 produce key 331383, 3, key 331436, 7, key
                            // 13298, and a reversed pair 7 and 3 is passed through the same way.
                            lcFilterstring3 = StringLookup.ReadString(331383) + tnStartsettlement + StringLookup.ReadString(331436) + tnEndSettlement + StringLookup.ReadString(13298);
                        }
                    }
                }
                lcFilterstring5 = "";
                if (Convert.ToString(tdStartdate) != string.Empty && Convert.ToString(tdEnddate) != string.Empty)
                {
                    // The == comparison on DateTime includes the time of day. Two dates on the
                    // same day with different times therefore take the range branch, not the
                    // single-date branch.
                    if ((tdStartdate == tdEnddate))
                    {
                        // The format pattern comes from key 6135 and uses InvariantCulture, so
                        // digits and any month text stay the same whatever the thread culture is.
                        lcFilterstring5 = StringLookup.ReadString(330311) + tdStartdate.ToString(StringLookup.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + StringLookup.ReadString(314563);
                    }
                    else
                    {
                        // The range form places the start date first and the end date second, each
                        // with the same format, between keys 330695, 373395 and 314681. Reversed
                        // dates are not swapped.
                        lcFilterstring5 = StringLookup.ReadString(330695) + tdStartdate.ToString(StringLookup.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + StringLookup.ReadString(373395) + tdEnddate.ToString(StringLookup.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + StringLookup.ReadString(314681);
                    }
                }

                // This filter is never empty. With tnIgnorefirmnumber 0 it uses the session firm
                // number gcFirmnumber, with no quote doubling. Any other value uses the caller's
                // tcFirmFilter after quote doubling; a null tcFirmFilter then throws
                // NullReferenceException, which the catch block below handles.
                lcFilterstring4 = (tnIgnorefirmnumber == 0 ? StringLookup.ReadString(331984) + loVelmera.gcFirmnumber + StringLookup.ReadString(386) : StringLookup.ReadString(331860) + tcFirmFilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(331923)) + StringLookup.ReadString(1158));

                // Zone, region and branch filters are set only inside first-switch cases that join
                // the branch hierarchy. Subbranch and client filters come from the session scope
                // fields on loVelmera in the block below.
                string lcZonefilter = string.Empty;
                string lcRegionfilter = string.Empty;
                string lcBranchfilter = string.Empty;
                string lcSubbranchfilter = string.Empty;
                string lcClientfilter = string.Empty;

                // Session scope depends on the first character of gcBranchid. An empty gcBranchid
                // makes Substring(0, 1) throw ArgumentOutOfRangeException, which ends in the catch
                // block. A null gcBranchid throws NullReferenceException instead.
                if (loVelmera.gcBranchid.Substring(0, 1) == StringLookup.ReadString(326))
                {
                    // A gcBranchid equal to the key 329 fragment gets no subbranch or client
                    // restriction, so lcSubbranchfilter and lcClientfilter both stay empty.
                    if (loVelmera.gcBranchid != StringLookup.ReadString(329))
                    {
                        // With gnSubho equal to 1 the restriction is a list built from the
                        // gaSubbranchho array. Otherwise it is the single gcBranchcode set in the
                        // else branch.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnCounter = 1;
                            // The list opens with key 403, and each code sits between keys 332841
                            // and 386. A non-blank next entry adds separator 391; the first blank
                            // next entry adds key 400 and stops. For example, {"A","B",""} gives
                            // 403, A clause, 391, B clause, 400. For {"A","B"} the loop ends after
                            // the B clause without key 400. Codes are inserted without quote
                            // doubling.
                            lcSubbranchfilter = StringLookup.ReadString(403);
                            // An empty gaSubbranchho array runs no iterations, so the filter is
                            // only the opening key 403 fragment.
                            for (lnCounter = 0; lnCounter <= loVelmera.gaSubbranchho.Length - 1; lnCounter++)
                            {
                                lcSubbranchfilter = lcSubbranchfilter + StringLookup.ReadString(332841) + loVelmera.gaSubbranchho[lnCounter] + StringLookup.ReadString(386);
                                if ((lnCounter + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    // Trim is called on the next entry, so a null entry throws
                                    // NullReferenceException. Whitespace-only entries count as
                                    // blank and end the list.
                                    if (loVelmera.gaSubbranchho[lnCounter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + StringLookup.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + StringLookup.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            // The client filter is built only when at least one of the eight
                            // session flags is 1. It is used only by the large query layout for
                            // the 12, 13, 32, 112 and 113 families in the second switch; every
                            // other layout ignores it.
                            if ((loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                 loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                 loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                 loVelmera.gnCurDealerfilter ==1 || loVelmera.gnCrossdealerfilter == 1))
                            {
                                lnCounter = 0;
                                // The filter opens with key 403 and walks gaSubbranchcode with the
                                // same separator and stop-at-blank rules as the subbranch loop
                                // above.
                                lcClientfilter = lcClientfilter + StringLookup.ReadString(403);
                                for (lnCounter = 0; lnCounter <= loVelmera.gaSubbranchcode.Length - 1; lnCounter++)
                                {
                                    // The first flag that is set decides the clause prefix for
                                    // every code. The order is family, sub-family, dealer, current
                                    // dealer, cross dealer, team leader, then introducer. The
                                    // order differs from the outer condition, so with both dealer
                                    // and team leader flags set only the dealer prefix (key 488)
                                    // is used.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(416) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(449) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(529) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Cross dealer reuses the dealer prefix and repeats the
                                        // same code around key 174760. For example, code A gives
                                        // 488, A, 174760, A, 386.
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(488) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(174760) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(578) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(621) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    else
                                    {
                                        // This branch runs only when gnRelationshipfilter is the
                                        // set flag. The outer condition needs one of eight flags,
                                        // and the seven branches above cover the other seven.
                                        lcClientfilter = lcClientfilter + StringLookup.ReadString(672) + loVelmera.gaSubbranchcode[lnCounter] + StringLookup.ReadString(386);
                                    }
                                    // Same rule as the subbranch list: key 391 between non-blank
                                    // codes, and key 400 followed by an exit at the first blank
                                    // next code.
                                    if ((lnCounter + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCounter + 1].Trim() != string.Empty)
                                        {
                                            lcClientfilter = lcClientfilter + StringLookup.ReadString(391);
                                        }
                                        else
                                        {
                                            lcClientfilter = lcClientfilter + StringLookup.ReadString(400);
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Without a sub-HO list, the subbranch restriction is just the single
                            // session gcBranchcode wrapped between keys 332976 and 386.
                            lcSubbranchfilter = StringLookup.ReadString(332976) + loVelmera.gcBranchcode + StringLookup.ReadString(386);
                        }
                    }
                }
                string lcFilterstring8 = string.Empty;

                // The product filter closes with key 17334 rather than the 1158 used by the other
                // list filters. Every layout in the second switch appends lcFilterstring8, so this
                // restriction applies whatever the selection. A null tcProductfilter throws when
                // tnEntireproduct is 0.
                if (tnEntireproduct == 0)
                {
                    lcFilterstring8 = StringLookup.ReadString(332495) + tcProductfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(332560)) + StringLookup.ReadString(17334);
                }
                string lcFilterstring9 = string.Empty;
                // This fragment is spliced into table fragment names. It must be set before the
                // first switch, because several cases there build lcTablestring from it, and the
                // second switch uses it again inside its fixed table pieces. With tnPreviousyear 0
                // it stays empty.
                if (tnPreviousyear == 1)
                {
                    lcFilterstring9 = StringLookup.ReadString(367776);
                }

                // Math.Abs lets a negative selection code share the shape of its positive
                // counterpart. Most families come as n, n+200, n+1000 and n+1200: n and n+200 are
                // built the same way, and the +1000 codes usually add column key 375625 and an
                // extra group piece. Codes not listed leave columns and group empty and use the
                // default layout.
                switch (Math.Abs(tnAngleselection))
                {
                    // Only columns and group are set here. The 5/205 layout in the second switch
                    // names its own fixed tables, so lcTablestring, lcJoinstring and the hierarchy
                    // filters are not needed.
                    case 5:
                    case 205:
                        lcColumnstring = StringLookup.ReadString(373500);
                        lcGroupstring = StringLookup.ReadString(373601);
                        break;
                    // These codes have no case of their own in the second switch, so they use the
                    // default layout with empty table and join strings and no zone, region or
                    // branch filter.
                    case 6:
                    case 66:
                    case 206:
                        lcColumnstring = StringLookup.ReadString(373666);
                        lcGroupstring = StringLookup.ReadString(373836);
                        break;
                    // 76 sets only columns and group, but the second switch sends it through the
                    // layout shared with the 22 family. There lcTablestring, lcJoinstring and the
                    // hierarchy filters are empty for 76, so only their separators reach the
                    // query.
                    case 76:
                        lcColumnstring = StringLookup.ReadString(373955);
                        lcGroupstring = StringLookup.ReadString(374193);
                        break;
                    // 77 and 78 each have their own layout in the second switch, which does not
                    // read lcTablestring or lcJoinstring.
                    case 77:
                        lcColumnstring = StringLookup.ReadString(374353);
                        lcGroupstring = StringLookup.ReadString(374527);
                        break;
                    case 78:
                        lcColumnstring = StringLookup.ReadString(374650);
                        lcGroupstring = StringLookup.ReadString(374822);
                        break;
                    // 79 and 179 share columns and group here but are assembled by different cases
                    // later: 79 with 80, and 179 on its own.
                    case 79:
                    case 179:
                        lcColumnstring = StringLookup.ReadString(374943);
                        lcGroupstring = StringLookup.ReadString(375105);
                        break;
                    case 80:
                        lcColumnstring = StringLookup.ReadString(375216);
                        lcGroupstring = StringLookup.ReadString(375370);
                        break;
                    // Shared setup for the 7, 12 and 32 families. In the second switch the 12 and
                    // 32 codes use the large layout, while the 7 codes fall to the default layout,
                    // so the same columns feed two different query shapes.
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
                        // The base column fragment is key 375473 for the 12 and 32 codes and key
                        // 375552 for the 7 codes. The fifteen fragments added next are the same
                        // list the 20 family uses.
                        if (Math.Abs(tnAngleselection) == 12 || Math.Abs(tnAngleselection) == 212 || Math.Abs(tnAngleselection) == 1012 || Math.Abs(tnAngleselection) == 1212 ||
                            Math.Abs(tnAngleselection) == 32 || Math.Abs(tnAngleselection) == 232 || Math.Abs(tnAngleselection) == 1032 || Math.Abs(tnAngleselection) == 1232)
                        {
                            lcColumnstring = StringLookup.ReadString(375473);
                        }
                        else
                        {
                            lcColumnstring = StringLookup.ReadString(375552);
                        }
                        // The six +1000 codes add column key 375625. The group step below uses the
                        // same six codes.
                        if (Math.Abs(tnAngleselection) == 1007 || Math.Abs(tnAngleselection) == 1207 || Math.Abs(tnAngleselection) == 1212 ||
                            Math.Abs(tnAngleselection) == 1012 || Math.Abs(tnAngleselection) == 1032 || Math.Abs(tnAngleselection) == 1232)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(357441);
                        lcColumnstring += StringLookup.ReadString(357534);
                        lcColumnstring += StringLookup.ReadString(357627);
                        lcColumnstring += StringLookup.ReadString(357716);
                        lcColumnstring += StringLookup.ReadString(357805);
                        lcColumnstring += StringLookup.ReadString(359803);
                        lcColumnstring += StringLookup.ReadString(357963);
                        lcColumnstring += StringLookup.ReadString(358036);
                        lcColumnstring += StringLookup.ReadString(358109);
                        lcColumnstring += StringLookup.ReadString(358188);
                        lcColumnstring += StringLookup.ReadString(358271);
                        lcColumnstring += StringLookup.ReadString(358348);
                        lcColumnstring += StringLookup.ReadString(358429);
                        lcColumnstring += StringLookup.ReadString(358520);
                        lcColumnstring += StringLookup.ReadString(358619);
                        // The +1000 codes replace the group with keys 375700 and 375747. The
                        // others use key 375794 alone, which keeps the group list in step with the
                        // extra column.
                        if (Math.Abs(tnAngleselection) == 1007 || Math.Abs(tnAngleselection) == 1207 || Math.Abs(tnAngleselection) == 1212 ||
                            Math.Abs(tnAngleselection) == 1012 || Math.Abs(tnAngleselection) == 1032 || Math.Abs(tnAngleselection) == 1232)
                        {
                            lcGroupstring = StringLookup.ReadString(375700);
                            lcGroupstring += StringLookup.ReadString(375747);
                        }
                        else
                        {
                            lcGroupstring = StringLookup.ReadString(375794);
                        }
                        // Table key 296763 and the four join pieces are always added here,
                        // whatever the zone flag, unlike the 8 and 13 families, which add them
                        // only when needed.
                        lcTablestring += StringLookup.ReadString(296763);
                        // Only the 32 codes add a second table and its join, key 375841 with key
                        // 375884.
                        if (Math.Abs(tnAngleselection) == 32 || Math.Abs(tnAngleselection) == 232 || Math.Abs(tnAngleselection) == 1032 || Math.Abs(tnAngleselection) == 1232)
                        {
                            lcTablestring += StringLookup.ReadString(375841);
                        }
                        lcJoinstring += StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(297497);
                        lcJoinstring += StringLookup.ReadString(297618);
                        if (Math.Abs(tnAngleselection) == 32 || Math.Abs(tnAngleselection) == 232 || Math.Abs(tnAngleselection) == 1032 || Math.Abs(tnAngleselection) == 1232)
                        {
                            lcJoinstring += StringLookup.ReadString(375884);
                            // The session financial year is inserted as a number between keys
                            // 376072 and 13298, so this join also depends on
                            // loVelmera.gnFinancialyear.
                            lcJoinstring = lcJoinstring + StringLookup.ReadString(376072) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298);
                        }
                        // Zone, region and branch filters are independent, so any combination can
                        // be active. Each one is quote-doubled and rewritten at key 809 like the
                        // exchange list. lcBranchfilter starts empty on every call, so appending
                        // to it here gives exactly one clause.
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 112/312 and their +1000 codes use table key 376297 and six join pieces
                    // ending with keys 376481 and 376572. The +1000 codes append key 375625 to the
                    // columns and key 376248 after group key 376195.
                    case 112:
                    case 312:
                    case 1112:
                    case 1312:
                        lcColumnstring = StringLookup.ReadString(361061);
                        if (Math.Abs(tnAngleselection) == 1112 || Math.Abs(tnAngleselection) == 1312)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(361231);
                        if (Math.Abs(tnAngleselection) == 1112 || Math.Abs(tnAngleselection) == 1312)
                        {
                            lcGroupstring = StringLookup.ReadString(376195);
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        else
                        {
                            lcGroupstring = StringLookup.ReadString(376195);
                        }
                        lcTablestring += StringLookup.ReadString(376297);
                        lcJoinstring += StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(297497);
                        lcJoinstring += StringLookup.ReadString(297618);
                        lcJoinstring += StringLookup.ReadString(376481);
                        lcJoinstring += StringLookup.ReadString(376572);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // The 113 family has the same structure as the 112 family with its own keys:
                    // table 376884, join tail 377080 and 377177, group 376825, and 376248 added
                    // for the +1000 codes.
                    case 113:
                    case 313:
                    case 1113:
                    case 1313:
                        lcColumnstring = StringLookup.ReadString(376651);
                        if (Math.Abs(tnAngleselection) == 1113 || Math.Abs(tnAngleselection) == 1313)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(376742);
                        if (Math.Abs(tnAngleselection) == 1113 || Math.Abs(tnAngleselection) == 1313)
                        {
                            lcGroupstring = StringLookup.ReadString(376825);
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        else
                        {
                            lcGroupstring = StringLookup.ReadString(376825);
                        }
                        lcTablestring += StringLookup.ReadString(376884);
                        lcJoinstring += StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(297497);
                        lcJoinstring += StringLookup.ReadString(297618);
                        lcJoinstring += StringLookup.ReadString(377080);
                        lcJoinstring += StringLookup.ReadString(377177);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // The +1000 codes take a completely different column and group pair (377268
                    // and 377416) rather than appending. In the second switch the 13 codes go to
                    // the large layout and the 8 codes to the default layout.
                    case 8:
                    case 13:
                    case 208:
                    case 213:
                    case 1008:
                    case 1013:
                    case 1208:
                    case 1213:
                        if (Math.Abs(tnAngleselection) == 1008 || Math.Abs(tnAngleselection) == 1208 || Math.Abs(tnAngleselection) == 1013 || Math.Abs(tnAngleselection) == 1213)
                        {
                            lcColumnstring = StringLookup.ReadString(377268);
                            lcGroupstring = StringLookup.ReadString(377416);
                        }
                        else
                        {
                            lcColumnstring = StringLookup.ReadString(377507);
                            lcGroupstring = StringLookup.ReadString(377584);
                        }
                        // Tables are joined only as far as the active filter needs. A zone filter
                        // adds table 296763 with four joins. A region filter without a zone filter
                        // adds the smaller table 360966 with two joins. With neither, lcJoinstring
                        // stays empty. For example, tnEntireZone 1 and tnEntireregion 0 give table
                        // 360966, joins 348878 and 297307, and the region filter.
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            // When the zone tables are already joined, the region filter can use
                            // them, so no second table is added.
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        // The branch filter is added whatever the zone and region flags, even when
                        // neither added a table.
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 17 and its variants replace lcTablestring instead of appending. The
                    // previous-year fragment appears in three table pieces, and the join is reset
                    // to three pieces ending with key 362899. The default layout assembles the
                    // query.
                    case 17:
                    case 217:
                    case 1017:
                    case 1217:
                        lcColumnstring = StringLookup.ReadString(377631);
                        if (Math.Abs(tnAngleselection) == 1017 || Math.Abs(tnAngleselection) == 1217)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(357805);
                        lcColumnstring += StringLookup.ReadString(362365);
                        lcColumnstring += StringLookup.ReadString(362450);
                        lcColumnstring += StringLookup.ReadString(362535);
                        lcColumnstring += StringLookup.ReadString(362618);
                        lcGroupstring = StringLookup.ReadString(377714);
                        if (Math.Abs(tnAngleselection) == 1017 || Math.Abs(tnAngleselection) == 1217)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        // The = assignment discards anything lcTablestring held before. It is
                        // empty on entry in every case, so this only matters if earlier code
                        // starts filling it.
                        lcTablestring = StringLookup.ReadString(377765) + lcFilterstring9 + StringLookup.ReadString(377780) + lcFilterstring9 + StringLookup.ReadString(377827) + lcFilterstring9 + StringLookup.ReadString(377890);
                        lcJoinstring = StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(362899);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // The 30 family uses the same three-table and three-join setup as 17. Its
                    // group is built from five pieces, with key 378177 inserted for the +1000
                    // codes before keys 378226 and 378277.
                    case 30:
                    case 230:
                    case 1030:
                    case 1230:
                        lcColumnstring = StringLookup.ReadString(363123);
                        lcColumnstring += StringLookup.ReadString(377923);
                        if (Math.Abs(tnAngleselection) == 1030 || Math.Abs(tnAngleselection) == 1230)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(363198);
                        lcColumnstring += StringLookup.ReadString(377998);
                        lcGroupstring = StringLookup.ReadString(378071);
                        lcGroupstring += StringLookup.ReadString(378124);
                        if (Math.Abs(tnAngleselection) == 1030 || Math.Abs(tnAngleselection) == 1230)
                        {
                            lcGroupstring += StringLookup.ReadString(378177);
                        }
                        lcGroupstring += StringLookup.ReadString(378226);
                        lcGroupstring += StringLookup.ReadString(378277);
                        lcTablestring = StringLookup.ReadString(377765) + lcFilterstring9 + StringLookup.ReadString(377780) + lcFilterstring9 + StringLookup.ReadString(377827) + lcFilterstring9 + StringLookup.ReadString(377890);
                        lcJoinstring = StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(362899);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 33 and 34 share the base of keys 363198 and 362618. The 34 codes add six
                    // column pieces (378326 to 378523) and six matching group pieces (378613 to
                    // 378628), so each extra column also appears in the group.
                    case 33:
                    case 34:
                    case 233:
                    case 234:
                    case 1033:
                    case 1034:
                    case 1233:
                    case 1234:
                        lcColumnstring = StringLookup.ReadString(363198);
                        lcColumnstring += StringLookup.ReadString(362618);
                        if (Math.Abs(tnAngleselection) == 34 || Math.Abs(tnAngleselection) == 234 || Math.Abs(tnAngleselection) == 1034 || Math.Abs(tnAngleselection) == 1234)
                        {
                            lcColumnstring += StringLookup.ReadString(378326);
                            lcColumnstring += StringLookup.ReadString(378339);
                            lcColumnstring += StringLookup.ReadString(378458);
                            lcColumnstring += StringLookup.ReadString(378481);
                            lcColumnstring += StringLookup.ReadString(378500);
                            lcColumnstring += StringLookup.ReadString(378523);
                        }
                        if (Math.Abs(tnAngleselection) == 1033 || Math.Abs(tnAngleselection) == 1233 || Math.Abs(tnAngleselection) == 1034 || Math.Abs(tnAngleselection) == 1234)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(378564);
                        if (Math.Abs(tnAngleselection) == 34 || Math.Abs(tnAngleselection) == 234 || Math.Abs(tnAngleselection) == 1034 || Math.Abs(tnAngleselection) == 1234)
                        {
                            lcGroupstring += StringLookup.ReadString(378613);
                            lcGroupstring += StringLookup.ReadString(378339);
                            lcGroupstring += StringLookup.ReadString(378458);
                            lcGroupstring += StringLookup.ReadString(378481);
                            lcGroupstring += StringLookup.ReadString(378500);
                            lcGroupstring += StringLookup.ReadString(378628);
                        }
                        if (Math.Abs(tnAngleselection) == 1033 || Math.Abs(tnAngleselection) == 1233 || Math.Abs(tnAngleselection) == 1034 || Math.Abs(tnAngleselection) == 1234)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        lcTablestring = StringLookup.ReadString(377765) + lcFilterstring9 + StringLookup.ReadString(377780) + lcFilterstring9 + StringLookup.ReadString(377827) + lcFilterstring9 + StringLookup.ReadString(377890);
                        lcJoinstring = StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(362899);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 31 always adds both six-piece sets, so it matches the 34 shape but starts
                    // from columns 363123 and 362450 and group key 378639.
                    case 31:
                    case 231:
                    case 1031:
                    case 1231:
                        lcColumnstring = StringLookup.ReadString(363123);
                        lcColumnstring += StringLookup.ReadString(362450);
                        lcColumnstring += StringLookup.ReadString(378326);
                        lcColumnstring += StringLookup.ReadString(378339);
                        lcColumnstring += StringLookup.ReadString(378458);
                        lcColumnstring += StringLookup.ReadString(378481);
                        lcColumnstring += StringLookup.ReadString(378500);
                        lcColumnstring += StringLookup.ReadString(378523);
                        if (Math.Abs(tnAngleselection) == 1031 || Math.Abs(tnAngleselection) == 1231)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(378639);
                        lcGroupstring += StringLookup.ReadString(378613);
                        lcGroupstring += StringLookup.ReadString(378339);
                        lcGroupstring += StringLookup.ReadString(378458);
                        lcGroupstring += StringLookup.ReadString(378481);
                        lcGroupstring += StringLookup.ReadString(378500);
                        lcGroupstring += StringLookup.ReadString(378628);
                        if (Math.Abs(tnAngleselection) == 1031 || Math.Abs(tnAngleselection) == 1231)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        lcTablestring = StringLookup.ReadString(377765) + lcFilterstring9 + StringLookup.ReadString(377780) + lcFilterstring9 + StringLookup.ReadString(377827) + lcFilterstring9 + StringLookup.ReadString(377890);
                        lcJoinstring = StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(362899);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 20 uses the 7-style column list plus the six-piece set. It always joins
                    // table 296763 with four join pieces, like the 7 family.
                    case 20:
                    case 220:
                    case 1020:
                    case 1220:
                        lcColumnstring = StringLookup.ReadString(375552);
                        if (Math.Abs(tnAngleselection) == 1020 || Math.Abs(tnAngleselection) == 1220)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(357441);
                        lcColumnstring += StringLookup.ReadString(357534);
                        lcColumnstring += StringLookup.ReadString(357627);
                        lcColumnstring += StringLookup.ReadString(357716);
                        lcColumnstring += StringLookup.ReadString(357805);
                        lcColumnstring += StringLookup.ReadString(359803);
                        lcColumnstring += StringLookup.ReadString(357963);
                        lcColumnstring += StringLookup.ReadString(358036);
                        lcColumnstring += StringLookup.ReadString(358109);
                        lcColumnstring += StringLookup.ReadString(358188);
                        lcColumnstring += StringLookup.ReadString(358271);
                        lcColumnstring += StringLookup.ReadString(358348);
                        lcColumnstring += StringLookup.ReadString(358429);
                        lcColumnstring += StringLookup.ReadString(358520);
                        lcColumnstring += StringLookup.ReadString(358619);
                        lcColumnstring += StringLookup.ReadString(378326);
                        lcColumnstring += StringLookup.ReadString(378339);
                        lcColumnstring += StringLookup.ReadString(378458);
                        lcColumnstring += StringLookup.ReadString(378481);
                        lcColumnstring += StringLookup.ReadString(378500);
                        lcColumnstring += StringLookup.ReadString(378523);
                        lcGroupstring = StringLookup.ReadString(378690);
                        if (Math.Abs(tnAngleselection) == 1020 || Math.Abs(tnAngleselection) == 1220)
                        {
                            lcGroupstring += StringLookup.ReadString(378177);
                        }
                        lcGroupstring += StringLookup.ReadString(378326);
                        lcGroupstring += StringLookup.ReadString(378339);
                        lcGroupstring += StringLookup.ReadString(378458);
                        lcGroupstring += StringLookup.ReadString(378481);
                        lcGroupstring += StringLookup.ReadString(378500);
                        lcGroupstring += StringLookup.ReadString(378628);
                        lcTablestring += StringLookup.ReadString(296763);
                        lcJoinstring += StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(297497);
                        lcJoinstring += StringLookup.ReadString(297618);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 26 joins table 379031 with seven join pieces in total. The session financial
                    // year sits between keys 379411 and 13298 before key 379470, so those join
                    // pieces depend on gnFinancialyear.
                    case 26:
                    case 226:
                    case 1026:
                    case 1226:
                        lcColumnstring = StringLookup.ReadString(378739);
                        if (Math.Abs(tnAngleselection) == 1026 || Math.Abs(tnAngleselection) == 1226)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(357441);
                        lcColumnstring += StringLookup.ReadString(357534);
                        lcColumnstring += StringLookup.ReadString(357627);
                        lcColumnstring += StringLookup.ReadString(357716);
                        lcColumnstring += StringLookup.ReadString(357805);
                        lcColumnstring += StringLookup.ReadString(378814);
                        lcColumnstring += StringLookup.ReadString(378889);
                        lcColumnstring += StringLookup.ReadString(378326);
                        lcColumnstring += StringLookup.ReadString(378339);
                        lcColumnstring += StringLookup.ReadString(378458);
                        lcColumnstring += StringLookup.ReadString(378481);
                        lcColumnstring += StringLookup.ReadString(378500);
                        lcColumnstring += StringLookup.ReadString(378523);
                        lcGroupstring = StringLookup.ReadString(378980);
                        if (Math.Abs(tnAngleselection) == 1026 || Math.Abs(tnAngleselection) == 1226)
                        {
                            lcGroupstring += StringLookup.ReadString(378177);
                        }
                        lcGroupstring += StringLookup.ReadString(378326);
                        lcGroupstring += StringLookup.ReadString(378339);
                        lcGroupstring += StringLookup.ReadString(378458);
                        lcGroupstring += StringLookup.ReadString(378481);
                        lcGroupstring += StringLookup.ReadString(378500);
                        lcGroupstring += StringLookup.ReadString(378628);
                        lcTablestring += StringLookup.ReadString(379031);
                        lcJoinstring += StringLookup.ReadString(348878);
                        lcJoinstring += StringLookup.ReadString(297307);
                        lcJoinstring += StringLookup.ReadString(297497);
                        lcJoinstring += StringLookup.ReadString(297618);
                        lcJoinstring += StringLookup.ReadString(379243);
                        lcJoinstring = lcJoinstring + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298);
                        lcJoinstring += StringLookup.ReadString(379470);
                        if (tnEntireZone == 0)
                        {
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 21 puts key 375625 after the six-piece set for the +1000 codes. It adds zone
                    // and region tables only as needed, in the same way as the 8 family.
                    case 21:
                    case 221:
                    case 1021:
                    case 1221:
                        lcColumnstring = StringLookup.ReadString(379650);
                        lcColumnstring += StringLookup.ReadString(378326);
                        lcColumnstring += StringLookup.ReadString(378339);
                        lcColumnstring += StringLookup.ReadString(378458);
                        lcColumnstring += StringLookup.ReadString(378481);
                        lcColumnstring += StringLookup.ReadString(378500);
                        lcColumnstring += StringLookup.ReadString(378523);
                        if (Math.Abs(tnAngleselection) == 1021 || Math.Abs(tnAngleselection) == 1221)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(379723);
                        lcGroupstring += StringLookup.ReadString(378326);
                        lcGroupstring += StringLookup.ReadString(378339);
                        lcGroupstring += StringLookup.ReadString(378458);
                        lcGroupstring += StringLookup.ReadString(378481);
                        lcGroupstring += StringLookup.ReadString(378500);
                        lcGroupstring += StringLookup.ReadString(378628);
                        if (Math.Abs(tnAngleselection) == 1021 || Math.Abs(tnAngleselection) == 1221)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 22 also joins tables only as needed, but it uses its own tables 362772 and
                    // 363816 and leaves out join key 348878. Unlike most families here it has a
                    // layout of its own in the second switch.
                    case 22:
                    case 222:
                    case 1022:
                    case 1222:
                        lcColumnstring = StringLookup.ReadString(379772);
                        if (Math.Abs(tnAngleselection) == 1022 || Math.Abs(tnAngleselection) == 1222)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(357805);
                        lcColumnstring += StringLookup.ReadString(378326);
                        lcColumnstring += StringLookup.ReadString(378339);
                        lcColumnstring += StringLookup.ReadString(378458);
                        lcColumnstring += StringLookup.ReadString(378481);
                        lcColumnstring += StringLookup.ReadString(378500);
                        lcColumnstring += StringLookup.ReadString(378523);
                        lcGroupstring = StringLookup.ReadString(379847);
                        if (Math.Abs(tnAngleselection) == 1022 || Math.Abs(tnAngleselection) == 1222)
                        {
                            lcGroupstring += StringLookup.ReadString(378177);
                        }
                        lcGroupstring += StringLookup.ReadString(378326);
                        lcGroupstring += StringLookup.ReadString(378339);
                        lcGroupstring += StringLookup.ReadString(378458);
                        lcGroupstring += StringLookup.ReadString(378481);
                        lcGroupstring += StringLookup.ReadString(378500);
                        lcGroupstring += StringLookup.ReadString(378628);
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(362772);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(363816);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 25 starts from table key 380179 with the previous-year fragment and join key
                    // 379243, and then adds zone and region tables only as needed.
                    case 25:
                    case 225:
                    case 1025:
                    case 1225:
                        lcColumnstring = StringLookup.ReadString(379900);
                        lcColumnstring += StringLookup.ReadString(379963);
                        lcColumnstring += StringLookup.ReadString(380038);
                        if (Math.Abs(tnAngleselection) == 1025 || Math.Abs(tnAngleselection) == 1225)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(380101);
                        if (Math.Abs(tnAngleselection) == 1025 || Math.Abs(tnAngleselection) == 1225)
                        {
                            lcGroupstring += StringLookup.ReadString(380132);
                        }
                        lcTablestring = StringLookup.ReadString(380179) + lcFilterstring9 + StringLookup.ReadString(368685);
                        lcJoinstring = StringLookup.ReadString(379243);
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 56 has its own base table 380419 and a two-piece join of keys 380479 and
                    // 380701 before any zone or region additions.
                    case 56:
                    case 256:
                    case 1056:
                    case 1256:
                        lcColumnstring = StringLookup.ReadString(380194);
                        lcColumnstring += StringLookup.ReadString(380267);
                        lcColumnstring += StringLookup.ReadString(380038);
                        if (Math.Abs(tnAngleselection) == 1056 || Math.Abs(tnAngleselection) == 1256)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(380378);
                        if (Math.Abs(tnAngleselection) == 1056 || Math.Abs(tnAngleselection) == 1256)
                        {
                            lcGroupstring += StringLookup.ReadString(380132);
                        }
                        lcTablestring = StringLookup.ReadString(380419) + lcFilterstring9 + StringLookup.ReadString(380448);
                        lcJoinstring = StringLookup.ReadString(380479);
                        lcJoinstring += StringLookup.ReadString(380701);
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 55 follows the 56 shape with base table 381071 and join keys 381131 and
                    // 381361.
                    case 55:
                    case 255:
                    case 1055:
                    case 1255:
                        lcColumnstring = StringLookup.ReadString(380822);
                        lcColumnstring += StringLookup.ReadString(380911);
                        lcColumnstring += StringLookup.ReadString(380038);
                        if (Math.Abs(tnAngleselection) == 1055 || Math.Abs(tnAngleselection) == 1255)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcGroupstring = StringLookup.ReadString(381022);
                        if (Math.Abs(tnAngleselection) == 1055 || Math.Abs(tnAngleselection) == 1255)
                        {
                            lcGroupstring += StringLookup.ReadString(380132);
                        }
                        lcTablestring = StringLookup.ReadString(381071) + lcFilterstring9 + StringLookup.ReadString(381100);
                        lcJoinstring = StringLookup.ReadString(381131);
                        lcJoinstring += StringLookup.ReadString(381361);
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 35 follows the same shape with base table 381614 and single join key 381646,
                    // and it puts key 375625 before its other columns for the +1000 codes.
                    case 35:
                    case 235:
                    case 1035:
                    case 1235:
                        lcColumnstring = StringLookup.ReadString(361984);
                        if (Math.Abs(tnAngleselection) == 1035 || Math.Abs(tnAngleselection) == 1235)
                        {
                            lcColumnstring += StringLookup.ReadString(375625);
                        }
                        lcColumnstring += StringLookup.ReadString(381482);
                        lcColumnstring += StringLookup.ReadString(380038);
                        lcGroupstring = StringLookup.ReadString(381575);
                        if (Math.Abs(tnAngleselection) == 1035 || Math.Abs(tnAngleselection) == 1235)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        lcTablestring = StringLookup.ReadString(381614) + lcFilterstring9 + StringLookup.ReadString(381629);
                        lcJoinstring = StringLookup.ReadString(381646);
                        if (tnEntireZone == 0)
                        {
                            lcTablestring += StringLookup.ReadString(296763);
                            lcJoinstring += StringLookup.ReadString(348878);
                            lcJoinstring += StringLookup.ReadString(297307);
                            lcJoinstring += StringLookup.ReadString(297497);
                            lcJoinstring += StringLookup.ReadString(297618);
                            lcZonefilter = StringLookup.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297784)) + StringLookup.ReadString(1158);
                        }
                        if (tnEntireregion == 0)
                        {
                            if (tnEntireZone == 0)
                            {
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                            else
                            {
                                lcTablestring += StringLookup.ReadString(360966);
                                lcJoinstring += StringLookup.ReadString(348878);
                                lcJoinstring += StringLookup.ReadString(297307);
                                lcRegionfilter = StringLookup.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(297906)) + StringLookup.ReadString(1158);
                            }
                        }
                        if (tnEntirebranch == 0)
                        {
                            lcBranchfilter = lcBranchfilter + StringLookup.ReadString(349066) + tcBranchfilter.Replace("'", "''").Replace(StringLookup.ReadString(809), StringLookup.ReadString(349127)) + StringLookup.ReadString(1158);
                        }
                        break;
                    // 28 sets only columns and group, so zone, region and branch filters stay
                    // empty even when the tnEntire... flags are 0. For example, selection 28 with
                    // tnEntireZone 0 runs with no zone restriction.
                    case 28:
                    case 228:
                    case 1028:
                    case 1228:
                        lcColumnstring = StringLookup.ReadString(381822);
                        if (Math.Abs(tnAngleselection) == 1028 || Math.Abs(tnAngleselection) == 1228)
                        {
                            lcColumnstring += StringLookup.ReadString(381899);
                        }
                        lcGroupstring = StringLookup.ReadString(381972);
                        if (Math.Abs(tnAngleselection) == 1028 || Math.Abs(tnAngleselection) == 1228)
                        {
                            lcGroupstring += StringLookup.ReadString(376248);
                        }
                        break;
                    // 29/229, 81 and 82 likewise set only columns and group and use the default
                    // layout with no table, join or hierarchy filters.
                    case 29:
                    case 229:
                        lcColumnstring = StringLookup.ReadString(382021);
                        lcGroupstring = StringLookup.ReadString(382163);
                        break;
                    case 81:
                        lcColumnstring = StringLookup.ReadString(382254);
                        lcGroupstring = StringLookup.ReadString(382398);
                        break;
                    case 82:
                        lcColumnstring = StringLookup.ReadString(382491);
                        lcGroupstring = StringLookup.ReadString(382627);
                        break;
                }

                // No separators are added in C#; each looked-up piece supplies its own surrounding
                // text. Every layout starts with key 150949 followed by the columns, and every
                // layout ends with the product filter and then the group. Changing the order of
                // pieces inside a case changes the query syntax.
                switch (Math.Abs(tnAngleselection))
                {
                    case 5:
                    case 205:
                        // 5/205 uses fixed table fragments with the previous-year text twice. It
                        // reads none of the table, join, zone, region, branch or client strings,
                        // but it does apply subbranch scope, the financial year and product.
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        lcSqlquery += StringLookup.ReadString(382712);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(382809) + lcFilterstring9 + StringLookup.ReadString(382834) + lcFilterstring9 + StringLookup.ReadString(382875) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery += StringLookup.ReadString(382904);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(382999) + lcSubbranchfilter;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(358726) + lcGroupstring;
                        break;
                    // In this layout the previous-year fragment appears three times in the fixed
                    // tables. Subbranch scope follows key 348878 and product follows key 297307.
                    case 77:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        lcSqlquery += StringLookup.ReadString(383086);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(382809) + lcFilterstring9 + StringLookup.ReadString(383185) + lcFilterstring9 + StringLookup.ReadString(383226);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383243) + lcFilterstring9 + StringLookup.ReadString(383274) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(348878) + lcSubbranchfilter;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(297307) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(358726) + lcGroupstring;
                        break;
                    // 78 places the previous-year fragment five times across its fixed table
                    // pieces. Join key 362899 comes just before the product filter.
                    case 78:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383321) + lcFilterstring9 + StringLookup.ReadString(383444);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383473) + lcFilterstring9 + StringLookup.ReadString(377780) + lcFilterstring9 + StringLookup.ReadString(383488);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383523) + lcFilterstring9 + StringLookup.ReadString(383552) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(348878) + lcSubbranchfilter;
                        lcSqlquery += StringLookup.ReadString(297307);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(362899) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(358726) + lcGroupstring;
                        break;
                    // 79 and 80 share this layout, so their different column sets from the first
                    // switch run against the same tables. The column list closes with key 383597
                    // instead of 13298, and the group follows key 313858.
                    case 79:
                    case 80:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(383597);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383686) + lcFilterstring9 + StringLookup.ReadString(382834) + lcFilterstring9 + StringLookup.ReadString(382875) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery += StringLookup.ReadString(383721);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(382999) + lcSubbranchfilter + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(313858) + lcGroupstring;
                        break;
                    // 179 reuses the 79 columns but wraps them in a longer layout. It adds three
                    // fixed pieces after the columns and key 384484 after the product filter.
                    case 179:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(383814);
                        lcSqlquery += StringLookup.ReadString(383948);
                        lcSqlquery += StringLookup.ReadString(384055);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(384172) + lcFilterstring9 + StringLookup.ReadString(382834) + lcFilterstring9 + StringLookup.ReadString(384207);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(384224) + lcFilterstring9 + StringLookup.ReadString(384257) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(384306) + lcSubbranchfilter;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298) + lcFilterstring8;
                        lcSqlquery += StringLookup.ReadString(384484);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(313858) + lcGroupstring;
                        break;
                    // Apart from the large and default layouts, this is the only one that uses
                    // lcTablestring and lcJoinstring. It puts key 13298 before each hierarchy
                    // filter and applies no subbranch or client filter.
                    case 22:
                    case 76:
                    case 222:
                    case 1022:
                    case 1222:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383321) + lcFilterstring9 + StringLookup.ReadString(384710) + lcTablestring + StringLookup.ReadString(347967) + lcFilterstring5;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring;
                        lcSqlquery = lcSqlquery + lcJoinstring + StringLookup.ReadString(13298) + lcZonefilter + StringLookup.ReadString(13298) + lcRegionfilter + StringLookup.ReadString(13298) + lcBranchfilter;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(348878) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(358726) + lcGroupstring;
                        break;
                    case 12:
                    case 13:
                    case 32:
                    case 112:
                    case 113:
                    case 212:
                    case 213:
                    case 232:
                    case 312:
                    case 313:
                    case 1012:
                    case 1013:
                    case 1032:
                    case 1112:
                    case 1113:
                    case 1212:
                    case 1213:
                    case 1232:
                    case 1312:
                    case 1313:
                        // The large layout for the 12, 13, 32, 112 and 113 families. It is the
                        // only one that adds lcClientfilter.
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        // Six blocks follow. Each opens with key 384765, has a distinct second
                        // piece, shares keys 385016, 385089 and 385114, and ends with a distinct
                        // closer; changing one block's shape means keeping the other five in step.
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(384784);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(385143);
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(385198);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(385428);
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(385483);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(385795);
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(385850);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(386164);
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(386219);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(386523);
                        lcSqlquery += StringLookup.ReadString(384765);
                        lcSqlquery += StringLookup.ReadString(386584);
                        lcSqlquery += StringLookup.ReadString(385016);
                        lcSqlquery += StringLookup.ReadString(385089);
                        lcSqlquery += StringLookup.ReadString(385114);
                        lcSqlquery += StringLookup.ReadString(386890);
                        // Key 386951 is also the first piece after the columns in the default
                        // layout, so the two layouts share the text that follows it.
                        lcSqlquery += StringLookup.ReadString(386951);
                        // The previous-year fragment is placed twice before lcTablestring. The
                        // date filter and the joins come right after, so joined tables are
                        // available to the filters that follow.
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383686) + lcFilterstring9 + StringLookup.ReadString(387038) + lcFilterstring9 + StringLookup.ReadString(387115) + lcTablestring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(387132) + lcFilterstring5 + lcJoinstring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring + lcSubbranchfilter;
                        // These filters are appended with no separator of their own, so each must
                        // carry its own leading text. Empty ones disappear.
                        lcSqlquery = lcSqlquery + lcZonefilter + lcRegionfilter + lcBranchfilter + lcClientfilter;
                        lcSqlquery += StringLookup.ReadString(379470);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(387145) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(313858) + lcGroupstring;
                        break;
                    // Used for every code not listed above, including the 6, 7, 8, 17, 20, 21, 26,
                    // 28 to 31, 33 to 35, 55, 56, 81 and 82 families, and any unknown code, for
                    // which the column and group strings are empty.
                    default:
                        lcSqlquery = StringLookup.ReadString(150949) + lcColumnstring + StringLookup.ReadString(13298);
                        lcSqlquery += StringLookup.ReadString(386951);
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(383686) + lcFilterstring9 + StringLookup.ReadString(382834) + lcFilterstring9 + StringLookup.ReadString(387115) + lcTablestring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(387132) + lcFilterstring5 + lcJoinstring;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(13298) + lcFilterstring1 + lcFilterstring2 + lcFilterstring3 + lcFilterstring4 + tcMainstring + tcSubstring + lcSubbranchfilter;
                        lcSqlquery = lcSqlquery + lcZonefilter + lcRegionfilter + lcBranchfilter;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(379411) + loVelmera.gnFinancialyear + StringLookup.ReadString(13298);
                        // Here the product filter follows key 382904, and the group follows key
                        // 387325 instead of the 313858 or 358726 used by other layouts.
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(382904) + lcFilterstring8;
                        lcSqlquery = lcSqlquery + StringLookup.ReadString(387325) + lcGroupstring;
                        break;
                }

                // The adapter is stored on loVelmera, replacing any earlier one. It uses the
                // already open connection, and the query text is sent only when Fill runs.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlquery, loVelmera.gcConn);

                // Only one result field is updated per call: table5 for previous-year requests,
                // table4 otherwise. The other keeps whatever an earlier call left in it.
                if ((tnPreviousyear == 1))
                {
                    loVelmera.moDataadapter.Fill(loTmpdatatable);
                    table5 = loTmpdatatable;
                    // The success message is the key 16686 fragment followed by the row count. For
                    // example, 42 rows give that fragment plus "42", and an empty result still
                    // gives a success message ending in "0".
                    loVelmera.gcErrormessage = StringLookup.ReadString(16686) + loTmpdatatable.Rows.Count.ToString();
                }
                else
                {
                    loVelmera.moDataadapter.Fill(loDealerdetails);
                    // The new DataTable is replaced at once by the filled table, so table4 ends up
                    // referring to loDealerdetails.
                    table4 = new DataTable();
                    table4 = loDealerdetails;
                    loVelmera.gcErrormessage = StringLookup.ReadString(16686) + loDealerdetails.Rows.Count.ToString();
                }

            }
            catch (Exception ex)
            {
                // lnErrorLine stays 0 unless the stack trace matches the key 16693 pattern at a
                // position after its start. A match at index 0 is treated like no match.
                int lnErrorLine = 0;
                if (Regex.IsMatch(ex.StackTrace, StringLookup.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, StringLookup.ReadString(16693)).Index > 0)
                    {
                        // The text is read from six characters past the key 16704 marker. Val
                        // reads its leading number and stops at the first non-numeric character,
                        // so "123 more" gives 123, and Convert.ToInt32 turns that double into the
                        // line value.
                        lnErrorLine = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(StringLookup.ReadString(16704), 0) + 6)));
                    }
                }
                // The message joins the exception text, a new line, the method name obtained
                // through reflection and the parsed line number. It overwrites any status message
                // set earlier in the call.
                loVelmera.gcErrormessage = StringLookup.ReadString(16717) + ex.Message + Environment.NewLine
                                                + StringLookup.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name
                                                + StringLookup.ReadString(16783) + lnErrorLine;
                
                // Closing the connection here makes every later call fail the open-connection
                // check at the top until the caller reopens it.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); }
                // The log entry holds the key 387430 tag, the stack trace, the message and the
                // firm number. The user id and login IP are joined with no separator, and
                // lcSqlquery is included as built when the failure happened.
                loVelmera.WriteToErrorLog(StringLookup.ReadString(387430), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlquery);
            }
        }
    }
}
