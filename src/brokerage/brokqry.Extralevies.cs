/*
 * Builds one Oracle query from numbered resource texts and caller filters, runs it through an
 * OracleDataAdapter on the connection held by the branomex object, and returns the rows as a
 * DataTable. getExtralevies first checks the connection and the process bitness. It then derives
 * filter fragments from the branch settings on loVelmera and from the exchange, book type,
 * settlement, firm, zone, region and branch arguments. Finally it stitches them into one of two
 * statement layouts chosen by tnAngleselection (1–2 or 3–4), using AppendText to concatenate runs
 * of resource texts by id. Results and errors are reported through loVelmera.gcErrormessage, and
 * every return after the first check leaves the connection closed, so the caller must open it
 * before each call.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using Oracle.DataAccess.Client;
using Velmera;
using Brokerage;

namespace brokerage
{
    public partial class brokqry
    {
        /// <summary>
        /// Returns the fetched rows, or null when the connection is not open on entry, when a
        /// 32-bit process runs on a 64-bit OS, or when anything throws; each null case leaves its
        /// reason in loVelmera.gcErrormessage. tnAngleselection picks the layout: 1 and 2 share
        /// one, 3 and 4 share another, and the higher value of each pair adds extra fragments. For
        /// the tnEntire* flags, 0 means the matching filter argument is applied and any other value
        /// leaves it out.
        /// </summary>
        public DataTable getExtralevies(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype,
            string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate,
            int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, 
            string tcDbfalias, string tcMainstring, string tcSubstring, int tnEntireZone, string tcZonefilter,
            int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter, 
            branomex loVelmera, int tnEntireproduct, int tnProductcode)
        {
            // Initialised because the catch block passes lcQuery to WriteToErrorLog. If the
            // failure comes before assembly starts, the log receives an empty string; otherwise it
            // receives the text built so far, including the full statement when Fill itself fails.
            string lcQuery = string.Empty;
            string lcwhere_clause1;
            string lcwhere_clause2;
            string lcsubbranchfilter;
            int i;
            string lcwhere_clause3;
            string lcwhere_clause4;
            string lcwhere_clause5;
            string lcwhere_clause6;
            string lcwhere_clause;
            string lcsubquery2;
            string lcsubquery3;
            string lcsubquery4;
            string lcsubquery5;
            string lcsubquery6;
            string lcsubquery9;
            string lcsubquery10;
            DataTable loDatatable;
                        
            // Holds the number parsed from the exception's stack trace in the catch block, and
            // stays 0 when no number can be parsed.
            int lnLinenumber = 0;

            try
            {
                // The method never opens the connection itself. If the caller hands over a gcConn
                // that is not open, it returns null with message 294235 and leaves the connection
                // untouched.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(294235);
                    
                    return null;
                }
                

                // Only a 32-bit process on a 64-bit OS is turned away; on a 32-bit OS, or in a
                // 64-bit process, execution continues. Unlike the check above, this exit closes
                // the connection before returning null.
                if ((Environment.Is64BitOperatingSystem))
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }
                }

                // Both branch clauses start empty. A session whose gcBranchid does not start with
                // text 326, or whose gcBranchid equals text 329, therefore gets no branch
                // restriction from this block.
                lcwhere_clause1 = ""; lcwhere_clause2 = "";
                lcsubbranchfilter = String.Empty;

                // An empty gcBranchid makes Substring(0, 1) throw. The exception lands in the
                // catch block, which logs it and returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // A gnSubho of 1 builds list-style clauses from the gaSubbranchho array.
                        // Any other value falls through to single-branch clauses built from
                        // gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            i = 1;

                            // Both clauses open with text 403. With an empty gaSubbranchho the
                            // loop never runs, and each clause is just that text.
                            lcwhere_clause1 = ResourceStringTable.ReadString(403);
                            lcwhere_clause2 = ResourceStringTable.ReadString(403);

                            // Each element adds a prefix, the element and text 386 to both
                            // clauses. A following non-blank element adds separator text 391; a
                            // following blank element adds text 400 and stops the loop, so a blank
                            // entry acts as an end marker. Example with ["A", "B", ""]: 403,
                            // prefix A 386, 391, prefix B 386, 400. With ["A", "B"], B has no
                            // successor, so nothing is appended after its 386.
                            for (i = 0; i <= (loVelmera.gaSubbranchho.Length) - 1; i++)
                            {
                                // clause1 ends up in the later section of the statement, and its
                                // prefix depends on the layout: 294387 for selections 1 and 2,
                                // 294430 otherwise. clause2 feeds the earlier section and always
                                // uses 294491.
                                if (tnAngleselection == 1 || tnAngleselection == 2)
                                {
                                    lcwhere_clause1 = lcwhere_clause1 + ResourceStringTable.ReadString(294387) +
                                        loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                }
                                else
                                {
                                    lcwhere_clause1 = lcwhere_clause1 + ResourceStringTable.ReadString(294430) +
                                        loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                }
                                lcwhere_clause2 = lcwhere_clause2 + ResourceStringTable.ReadString(294491) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);

                                if (i + 1 <= (loVelmera.gaSubbranchho.Length) - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcwhere_clause1 = lcwhere_clause1 + ResourceStringTable.ReadString(391);
                                        lcwhere_clause2 = lcwhere_clause2 + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcwhere_clause1 = lcwhere_clause1 + ResourceStringTable.ReadString(400);
                                        lcwhere_clause2 = lcwhere_clause2 + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            // The sub-branch filter is built only when at least one of these eight
                            // flags is 1. It is appended to both sections of the statement, next
                            // to clause2 in the earlier one and clause1 in the later one.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                                loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                i = 0;
                                lcsubbranchfilter += ResourceStringTable.ReadString(403);
                                // One prefix is used for every element, picked by the first flag
                                // set in this order: family, sub-family, dealer, current dealer,
                                // cross-dealer, team leader, introducer. The final else is reached
                                // only when the relationship flag is the one set. Elements are
                                // terminated by the same blank-as-end-marker rule as the loop
                                // above.
                                for (i = 0; i <= (loVelmera.gaSubbranchcode.Length) - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Cross-dealer reuses the dealer prefix 488 and writes the
                                        // same code twice, joined by text 174760.
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }

                                    if (i + 1 <= (loVelmera.gaSubbranchcode.Length) - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcsubbranchfilter = lcsubbranchfilter + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-branches, each clause is one prefix plus gcBranchcode
                            // plus text 386. clause1's prefix again depends on the layout pair,
                            // and clause2's does not.
                            if (tnAngleselection == 1 || tnAngleselection == 2)
                            {
                                lcwhere_clause1 = ResourceStringTable.ReadString(294552) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            }
                            else
                            {
                                lcwhere_clause1 = ResourceStringTable.ReadString(294603) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            }
                            lcwhere_clause2 = ResourceStringTable.ReadString(294672) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                // These four stay empty unless the matching argument is supplied, so an unused one
                // adds nothing to the concatenations below.
                lcwhere_clause3 = string.Empty;
                lcwhere_clause4 = string.Empty;
                lcwhere_clause5 = string.Empty;
                lcwhere_clause6 = string.Empty;

                // A null or whitespace-only exchange code skips both exchange fragments. Otherwise
                // the code goes through EscapeSqlText, then each occurrence of text 809 in it is
                // replaced by a clause-specific text and the fragment is closed by text 1158.
                // clause3 goes to the later section and clause5 to the earlier one.
                if ((string.IsNullOrWhiteSpace(tcExchangecode)) == false)
                {
                    tcExchangecode = EscapeSqlText(tcExchangecode);
                    if (tnAngleselection == 1 || tnAngleselection == 2)
                    {
                        lcwhere_clause3 = ResourceStringTable.ReadString(294741) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(294798)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcwhere_clause3 = ResourceStringTable.ReadString(294853) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(294928)) + ResourceStringTable.ReadString(1158);
                    }

                    lcwhere_clause5 = ResourceStringTable.ReadString(295001) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295076)) + ResourceStringTable.ReadString(1158);
                }

                // Book-type fragments follow the exchange pattern, but they are kept only when
                // both tnEntireexchange and tnEntirebooktype are 0. In any other case they stay
                // empty even when a code is supplied.
                if ((string.IsNullOrWhiteSpace(tcBooktypecode)) == false)
                {
                    tcBooktypecode = EscapeSqlText(tcBooktypecode);
                    if (tnAngleselection == 1 || tnAngleselection == 2)
                    {
                        lcwhere_clause4 = (tnEntireexchange == 0 && tnEntirebooktype == 0) ? ResourceStringTable.ReadString(295149) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295202)) + ResourceStringTable.ReadString(1158) : "";
                    }
                    else
                    {
                        lcwhere_clause4 = (tnEntireexchange == 0 && tnEntirebooktype == 0) ? ResourceStringTable.ReadString(295253) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295324)) + ResourceStringTable.ReadString(1158) : "";
                    }

                    lcwhere_clause6 = (tnEntireexchange == 0 && tnEntirebooktype == 0) ? ResourceStringTable.ReadString(295393) + tcBooktypecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(295476)) + ResourceStringTable.ReadString(1158) : "";
                }

                lcwhere_clause = "";
                lcsubquery4 = "";

                // Settlement numbers are used only when tnEntireexchange is 0. A single settlement
                // goes into lcwhere_clause for the later section and is also appended to
                // lcwhere_clause5 for the earlier one. A range goes into lcwhere_clause and
                // lcsubquery4 instead, and lcsubquery4 is joined in the same concatenation as
                // clause5. Example: start 7, end 7 under selection 1 gives text 295557 + "7" +
                // text 13298.
                if (tnEntireexchange == 0)
                {
                    if (tnStartsettlement == tnEndSettlement)
                    {
                        if (tnAngleselection == 1 || tnAngleselection == 2)
                        {
                            lcwhere_clause = ResourceStringTable.ReadString(295557) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                        }
                        else
                        {
                            lcwhere_clause = ResourceStringTable.ReadString(295606) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                        }
                        lcwhere_clause5 = lcwhere_clause5 + ResourceStringTable.ReadString(295673) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        if (tnAngleselection == 1 || tnAngleselection == 2)
                        {
                            lcwhere_clause = ResourceStringTable.ReadString(295740)
                                + tnStartsettlement + ResourceStringTable.ReadString(295791) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                        }
                        else
                        {
                            lcwhere_clause = ResourceStringTable.ReadString(295842)
                                + tnStartsettlement + ResourceStringTable.ReadString(295911) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                        }
                        lcsubquery4 = ResourceStringTable.ReadString(295980)
                            + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }

                lcsubquery3 = string.Empty;
                // tcFirmFilter is escaped whatever tnIgnorefirmnumber is, but it reaches the query
                // only when that flag is non-zero.
                tcFirmFilter = EscapeSqlText(tcFirmFilter);

                // With tnIgnorefirmnumber 0, the firm restriction uses the session's gcFirmnumber
                // closed by text 386. Any other value uses the caller's delimited tcFirmFilter,
                // rewritten through the text 809 replacement. lcsubquery3 serves the later section
                // and varies with the layout pair; lcsubquery2 serves the earlier section and does
                // not.
                if (tnAngleselection == 1 || tnAngleselection == 2)
                {
                    lcsubquery3 = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296238) +
                        loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(296118) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(296179)) + ResourceStringTable.ReadString(1158);
                }
                else
                {
                    lcsubquery3 = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296453) +
                        loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) :
                        ResourceStringTable.ReadString(296297) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(296376)) + ResourceStringTable.ReadString(1158);
                }

                lcsubquery2 = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296686) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) :
                    ResourceStringTable.ReadString(296530) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(296609)) + ResourceStringTable.ReadString(1158);

                lcsubquery5 = string.Empty;
                lcsubquery6 = string.Empty;
                lcsubquery9 = string.Empty;
                lcsubquery10 = string.Empty;

                // lcsubquery9 is one fixed text. lcsubquery10 is a layout-specific head followed
                // by three fixed texts. Neither depends on the filter arguments.
                lcsubquery9 += ResourceStringTable.ReadString(296763);

                if (tnAngleselection == 1 || tnAngleselection == 2)
                {
                    lcsubquery10 += ResourceStringTable.ReadString(296919);
                }
                else
                {
                    lcsubquery10 += ResourceStringTable.ReadString(297095);
                }

                lcsubquery10 += ResourceStringTable.ReadString(297307);
                lcsubquery10 += ResourceStringTable.ReadString(297497);
                lcsubquery10 += ResourceStringTable.ReadString(297618);

                // Zone and region filters apply only when their entire flags are 0, and they are
                // built like the exchange list.
                if (tnEntireZone == 0)
                {
                    tcZonefilter = EscapeSqlText(tcZonefilter);
                    lcsubquery5 = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    tcRegionfilter = EscapeSqlText(tcRegionfilter);
                    lcsubquery6 = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                // The branch argument filter is appended to lcwhere_clause1, after any sub-branch
                // or gcBranchcode clause already there, so it narrows only the later section.
                if (tnEntirebranch == 0)
                {
                    tcBranchfilter = EscapeSqlText(tcBranchfilter);
                    lcwhere_clause1 = lcwhere_clause1 + ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }

                // Created before the switch so that Fill can load into it; on failure the method
                // returns null, not this table.
                loDatatable = new DataTable();
                // Both cases follow the same skeleton. First comes a head and a long run of
                // resource texts. Then an earlier section is filtered by financial year, product,
                // clause5, clause6, lcsubquery4, lcsubquery2, clause2 and the sub-branch filter. A
                // later section follows, filtered by financial year, clause3, clause4,
                // lcwhere_clause, lcsubquery3, clause1, the sub-branch filter, lcsubquery10, zone,
                // region and the date range. A tail repeats the financial year.
                switch (tnAngleselection)
                {
                    case 1:
                    case 2:
                        lcQuery = ResourceStringTable.ReadString(150949);
                        lcQuery += ResourceStringTable.ReadString(298049);
                        // tnEntireproduct 0 adds product texts at six places in this case: here,
                        // in the earlier head, beside the product code, in the earlier closing
                        // run, and in two places in the tail. They are toggled by one flag, so the
                        // six places go together.
                        if (tnEntireproduct == 0)
                        {
                            lcQuery += ResourceStringTable.ReadString(298132);
                        }
                        lcQuery = AppendText(lcQuery, 298223, 298306, 298385, 298464, 298549, 298638, 298721, 298808,
                            298905, 299010, 299123, 299210, 299301, 299392, 299481, 299570);
                        // Selection 2 adds texts at six places in this case, here and further
                        // down, and selection 1 takes none of them. The same pairing holds between
                        // selections 4 and 3 in the other case.
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(299667);
                        }
                        // The run is made of six-id groups that all share 299740 and 299997, and
                        // in most groups also 299876 and 166694, with the second and sixth ids
                        // varying. Single id 309933 and the closing 312462, 312636 and 312757
                        // break the pattern. Case 3/4 reuses the same sixth ids, so editing one of
                        // those texts changes both layouts.
                        lcQuery = AppendText(lcQuery,
                            299740, 299767, 299876, 299997, 166694, 300030,
                            299740, 300077, 299876, 299997, 166694, 300188,
                            299740, 300235, 299876, 299997, 166694, 300340,
                            299740, 300389, 299876, 299997, 166694, 300494,
                            299740, 300543, 299876, 299997, 166694, 300650,
                            299740, 300705, 299876, 299997, 166694, 300810,
                            299740, 300877, 299876, 299997, 166694, 300984,
                            299740, 301053, 299876, 299997, 166694, 301164,
                            299740, 301227, 299876, 299997, 166694, 301334,
                            299740, 301409, 299876, 299997, 166694, 301516,
                            299740, 301599, 299876, 299997, 166694, 301708,
                            299740, 301797, 299876, 299997, 166694, 301904,
                            299740, 301963, 299876, 299997, 166694, 302074,
                            299740, 302125, 299876, 299997, 166694, 302232,
                            299740, 302291, 299876, 299997, 166694, 302400,
                            299740, 302459, 299876, 299997, 166694, 302568,
                            299740, 302631, 299876, 299997, 166694, 302742,
                            299740, 302803, 299876, 299997, 166694, 302916,
                            299740, 302975, 299876, 299997, 166694, 303084,
                            299740, 303145, 299876, 299997, 166694, 303254,
                            299740, 303315, 299876, 299997, 166694, 303424,
                            299740, 303483, 299876, 299997, 166694, 303592,
                            299740, 303667, 299876, 299997, 166694, 303776,
                            299740, 303833, 299876, 299997, 166694, 303944,
                            299740, 304001, 299876, 299997, 166694, 304110,
                            299740, 304171, 299876, 299997, 166694, 304280,
                            299740, 304353, 299876, 299997, 166694, 304464,
                            299740, 304533, 299876, 299997, 166694, 304640,
                            299740, 304699, 299876, 299997, 166694, 304810,
                            299740, 304873, 299876, 299997, 166694, 304984,
                            299740, 305051, 299876, 299997, 166694, 305162,
                            299740, 305239, 299876, 299997, 166694, 305350,
                            299740, 305411, 299876, 299997, 166694, 305520,
                            299740, 305595, 299876, 299997, 166694, 305706,
                            299740, 305773, 299876, 299997, 166694, 305884,
                            299740, 305951, 299876, 299997, 166694, 306060,
                            299740, 306117, 299876, 299997, 166694, 306228,
                            299740, 306305, 299876, 299997, 166694, 306414,
                            299740, 306479, 299876, 299997, 166694, 306590,
                            299740, 306657, 299876, 299997, 166694, 306768,
                            299740, 306837, 299876, 299997, 166694, 306946,
                            299740, 307005, 299876, 299997, 166694, 307116,
                            299740, 307177, 299876, 299997, 166694, 307286,
                            299740, 307351, 299876, 299997, 166694, 307460,
                            299740, 307513, 299876, 299997, 166694, 307620,
                            299740, 307679, 299876, 299997, 166694, 307790,
                            299740, 307847, 299876, 299997, 166694, 307958,
                            299740, 308025, 299876, 299997, 166694, 308134,
                            299740, 308189, 299876, 299997, 166694, 308298,
                            299740, 308361, 299876, 299997, 166694, 308472,
                            299740, 308535, 299876, 299997, 166694, 308646,
                            299740, 308709, 299876, 299997, 166694, 308822,
                            299740, 308899, 299876, 299997, 166694, 309010,
                            299740, 309077, 299876, 299997, 166694, 309188,
                            299740, 309257, 299876, 299997, 166694, 309368,
                            299740, 309427, 299876, 299997, 166694, 309536,
                            299740, 309597, 299876, 299997, 166694, 309704,
                            299740, 309763, 299876, 299997, 166694, 309870,
                            309933,
                            299740, 310077, 310211, 299997, 33035, 310298,
                            299740, 310353, 310211, 299997, 33035, 310489,
                            299740, 310544, 310211, 299997, 33035, 310674,
                            299740, 310731, 310211, 299997, 33035, 310865,
                            299740, 310918, 299876, 299997, 166694, 311029,
                            299740, 311086, 299876, 299997, 166694, 311197,
                            299740, 311260, 299876, 299997, 166694, 311371,
                            299740, 311432, 299876, 299997, 166694, 311543,
                            299740, 311604, 299876, 299997, 166694, 311711,
                            299740, 311780, 299876, 299997, 166694, 311887,
                            299740, 311956, 299876, 299997, 166694, 312065,
                            299740, 312120, 299876, 299997, 166694, 312229,
                            299740, 312292, 299876, 299997, 166694, 312401,
                            312462, 312636, 312757);
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(312878);
                        }
                        if (tnEntireproduct == 0)
                        {
                            lcQuery += ResourceStringTable.ReadString(312983);
                        }
                        lcQuery = AppendText(lcQuery, 313090, 313209, 313343, 313464, 313587);
                        // The session's gnFinancialyear is inserted as a number between text
                        // 313706 and text 13298. The same pair is reused at the start of the later
                        // section.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(313706) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        if (tnEntireproduct == 0)
                        {
                            // tnProductcode is embedded only when the product filter is on; with
                            // tnEntireproduct non-zero it is ignored.
                            lcQuery = lcQuery + ResourceStringTable.ReadString(313777) + tnProductcode + ResourceStringTable.ReadString(13298);
                        }
                        // A text 13298 follows each of clause5 and clause6, so an empty clause
                        // still leaves its 13298 in the statement.
                        lcQuery = lcQuery + lcwhere_clause5 + ResourceStringTable.ReadString(13298) + lcwhere_clause6 +
                            ResourceStringTable.ReadString(13298) + lcsubquery4 + lcsubquery2;
                        // clause2 and the sub-branch filter close the earlier section. Both come
                        // from loVelmera's branch settings, not from the arguments.
                        lcQuery = lcQuery + lcwhere_clause2 + lcsubbranchfilter + ResourceStringTable.ReadString(13298);
                        lcQuery = AppendText(lcQuery, 313858, 313877, 313954);
                        if (tnEntireproduct == 0)
                        {
                            lcQuery += ResourceStringTable.ReadString(314031);
                        }
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(314106);
                        }
                        // The later section starts here with lcsubquery9 and repeats the
                        // financial-year texts. Its filters mirror the earlier section, but it
                        // uses the layout-dependent variants clause3, clause4, lcwhere_clause and
                        // lcsubquery3.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(314171) + lcsubquery9;
                        lcQuery = AppendText(lcQuery, 314276, 314381);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(313706) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcQuery = lcQuery + lcwhere_clause3 + ResourceStringTable.ReadString(13298) + lcwhere_clause4 +
                            ResourceStringTable.ReadString(13298) + lcwhere_clause + lcsubquery3;
                        // The branch argument reaches the query only through clause1 here. It is
                        // followed by lcsubquery10 and the zone and region filters, which appear
                        // in this section only.
                        lcQuery = lcQuery + lcwhere_clause1 + lcsubbranchfilter + lcsubquery10 + lcsubquery5 + lcsubquery6;
                        // Dates are written with format text 6135 and the invariant culture, so
                        // the text does not change with the thread's regional settings. Only the
                        // later section receives the date range.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(314478) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(314596) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        lcQuery = AppendText(lcQuery, 314716, 314843, 314966, 315087);
                        // The financial year appears a third time, after text 315221, in the tail.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(315221) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcQuery += ResourceStringTable.ReadString(315320);
                        if (tnEntireproduct == 0)
                        {
                            lcQuery += ResourceStringTable.ReadString(315445);
                            lcQuery = lcQuery + ResourceStringTable.ReadString(315568) + tnProductcode + ResourceStringTable.ReadString(13298);
                        }
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(315633);
                        }
                        // Text 313858 also opens the earlier section's closing run, and the same
                        // fragment is reused here.
                        lcQuery += ResourceStringTable.ReadString(313858);
                        lcQuery += ResourceStringTable.ReadString(315744);
                        if (tnEntireproduct == 0)
                        {
                            lcQuery += ResourceStringTable.ReadString(315799);
                        }
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(315858);
                        }
                        // Selection 2 appends text 315858 twice, once before and once after texts
                        // 96987 and 315905.
                        lcQuery += ResourceStringTable.ReadString(96987);
                        lcQuery += ResourceStringTable.ReadString(315905);
                        if (tnAngleselection == 2)
                        {
                            lcQuery += ResourceStringTable.ReadString(315858);
                        }
                        break;

                    // Case 3/4 mirrors case 1/2 step for step but swaps most fixed texts for its
                    // own ids. The filter fragments, financial year, product code and dates are
                    // inserted at the same points, and selection 4 plays the role of selection 2.
                    case 3:
                    case 4:
                        {
                            lcQuery = ResourceStringTable.ReadString(150949);
                            // Three extra head texts come before the product check here, with no
                            // counterpart in case 1/2.
                            lcQuery = AppendText(lcQuery, 315960, 316061, 316160);
                            if (tnEntireproduct == 0)
                            {
                                lcQuery += ResourceStringTable.ReadString(316233);
                            }
                            lcQuery = AppendText(lcQuery, 298223, 298306, 298385, 298464, 298549, 298638, 298721, 298808,
                                298905, 299010, 299123, 299210, 299301, 299392, 299481, 299570);
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(316342);
                            }
                            // Same group layout as case 1/2, with 316567 in the third position
                            // where case 1/2 uses 299876. The tail gains 326203, 326328 and 326458
                            // around the shared 312636 and 312757.
                            lcQuery = AppendText(lcQuery,
                                299740, 316433, 316567, 299997, 166694, 300030,
                                299740, 316668, 316567, 299997, 166694, 300188,
                                299740, 316804, 316567, 299997, 166694, 300340,
                                299740, 316934, 316567, 299997, 166694, 300494,
                                299740, 317064, 316567, 299997, 166694, 300650,
                                299740, 317196, 316567, 299997, 166694, 300810,
                                299740, 317326, 316567, 299997, 166694, 300984,
                                299740, 317458, 316567, 299997, 166694, 301164,
                                299740, 317594, 316567, 299997, 166694, 301334,
                                299740, 317726, 316567, 299997, 166694, 301516,
                                299740, 317858, 316567, 299997, 166694, 301708,
                                299740, 317992, 316567, 299997, 166694, 301904,
                                299740, 318124, 316567, 299997, 166694, 302074,
                                299740, 318260, 316567, 299997, 166694, 302232,
                                299740, 318392, 316567, 299997, 166694, 302400,
                                299740, 318526, 316567, 299997, 166694, 302568,
                                299740, 318660, 316567, 299997, 166694, 302742,
                                299740, 318796, 316567, 299997, 166694, 302916,
                                299740, 318934, 316567, 299997, 166694, 303084,
                                299740, 319068, 316567, 299997, 166694, 303254,
                                299740, 319202, 316567, 299997, 166694, 303424,
                                299740, 319336, 316567, 299997, 166694, 303592,
                                299740, 319470, 316567, 299997, 166694, 303776,
                                299740, 319604, 316567, 299997, 166694, 303944,
                                299740, 319740, 316567, 299997, 166694, 304110,
                                299740, 319874, 316567, 299997, 166694, 304280,
                                299740, 320008, 316567, 299997, 166694, 304464,
                                299740, 320144, 316567, 299997, 166694, 304640,
                                299740, 320276, 316567, 299997, 166694, 304810,
                                299740, 320412, 316567, 299997, 166694, 304984,
                                299740, 320548, 316567, 299997, 166694, 305162,
                                299740, 320684, 316567, 299997, 166694, 305350,
                                299740, 320820, 316567, 299997, 166694, 305520,
                                299740, 320954, 316567, 299997, 166694, 305706,
                                299740, 321090, 316567, 299997, 166694, 305884,
                                299740, 321226, 316567, 299997, 166694, 306060,
                                299740, 321360, 316567, 299997, 166694, 306228,
                                299740, 321496, 316567, 299997, 166694, 306414,
                                299740, 321630, 316567, 299997, 166694, 306590,
                                299740, 321766, 316567, 299997, 166694, 306768,
                                299740, 321902, 316567, 299997, 166694, 306946,
                                299740, 322036, 316567, 299997, 166694, 307116,
                                299740, 322172, 316567, 299997, 166694, 307286,
                                299740, 322306, 316567, 299997, 166694, 307460,
                                299740, 322440, 316567, 299997, 166694, 307620,
                                299740, 322572, 316567, 299997, 166694, 307790,
                                299740, 322708, 316567, 299997, 166694, 307958,
                                299740, 322844, 316567, 299997, 166694, 308134,
                                299740, 322978, 316567, 299997, 166694, 308298,
                                299740, 323112, 316567, 299997, 166694, 308472,
                                299740, 323248, 316567, 299997, 166694, 308646,
                                299740, 323384, 316567, 299997, 166694, 308822,
                                299740, 323522, 316567, 299997, 166694, 309010,
                                299740, 323658, 316567, 299997, 166694, 309188,
                                299740, 323794, 316567, 299997, 166694, 309368,
                                299740, 323930, 316567, 299997, 166694, 309536,
                                299740, 324064, 316567, 299997, 166694, 309704,
                                299740, 324196, 316567, 299997, 166694, 309870,
                                324328,
                                299740, 324451, 310211, 299997, 33035, 310298,
                                299740, 324587, 310211, 299997, 33035, 310489,
                                299740, 324725, 310211, 299997, 33035, 310674,
                                299740, 324857, 310211, 299997, 33035, 310865,
                                299740, 324993, 316567, 299997, 166694, 311029,
                                299740, 325129, 316567, 299997, 166694, 311197,
                                299740, 325265, 316567, 299997, 166694, 311371,
                                299740, 325401, 316567, 299997, 166694, 311543,
                                299740, 325537, 316567, 299997, 166694, 311711,
                                299740, 325669, 316567, 299997, 166694, 311887,
                                299740, 325801, 316567, 299997, 166694, 312065,
                                299740, 325935, 316567, 299997, 166694, 312229,
                                299740, 326069, 316567, 299997, 166694, 312401,
                                326203, 326328, 312636, 312757, 326458);
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(312878);
                            }
                            if (tnEntireproduct == 0)
                            {
                                lcQuery += ResourceStringTable.ReadString(326575);
                            }
                            lcQuery = AppendText(lcQuery, 326692, 313209, 313343, 313464, 313587);
                            lcQuery = lcQuery + ResourceStringTable.ReadString(313706) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            if (tnEntireproduct == 0)
                            {
                                lcQuery = lcQuery + ResourceStringTable.ReadString(313777) + tnProductcode + ResourceStringTable.ReadString(13298);
                            }
                            lcQuery = lcQuery + lcwhere_clause5 + ResourceStringTable.ReadString(13298) + lcwhere_clause6 +
                                ResourceStringTable.ReadString(13298) + lcsubquery4 + lcsubquery2;
                            lcQuery = lcQuery + lcwhere_clause2 + lcsubbranchfilter + ResourceStringTable.ReadString(13298);
                            // Unlike case 1/2, text 326813 follows the shared closing run of the
                            // earlier section.
                            lcQuery = AppendText(lcQuery, 313858, 313877, 313954, 326813);
                            if (tnEntireproduct == 0)
                            {
                                lcQuery += ResourceStringTable.ReadString(314031);
                            }
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(314106);
                            }
                            lcQuery = lcQuery + ResourceStringTable.ReadString(326888) + lcsubquery9;
                            lcQuery = AppendText(lcQuery, 326991, 327114, 327229, 327354);
                            lcQuery = lcQuery + ResourceStringTable.ReadString(313706) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery = lcQuery + lcwhere_clause3 + ResourceStringTable.ReadString(13298) + lcwhere_clause4 +
                                ResourceStringTable.ReadString(13298) + lcwhere_clause + lcsubquery3;
                            lcQuery = lcQuery + lcwhere_clause1 + lcsubbranchfilter + lcsubquery10 + lcsubquery5 + lcsubquery6;
                            lcQuery = lcQuery + ResourceStringTable.ReadString(327471) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                            lcQuery = lcQuery + ResourceStringTable.ReadString(327574) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                            // This tail has five texts against four in case 1/2, followed as there
                            // by the financial year after text 315221.
                            lcQuery = AppendText(lcQuery, 327677, 327823, 327965, 328105, 328253);
                            lcQuery = lcQuery + ResourceStringTable.ReadString(315221) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                            lcQuery += ResourceStringTable.ReadString(328405);
                            if (tnEntireproduct == 0)
                            {
                                lcQuery += ResourceStringTable.ReadString(328549);
                                lcQuery = lcQuery + ResourceStringTable.ReadString(328691) + tnProductcode + ResourceStringTable.ReadString(13298);
                            }
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(328774);
                            }
                            // Here the product and selection-4 inserts fall between 313858 and a
                            // second 329054 run, where case 1/2 has 313858 and 315744.
                            lcQuery = AppendText(lcQuery, 313858, 328904, 328979, 329054);
                            if (tnEntireproduct == 0)
                            {
                                lcQuery += ResourceStringTable.ReadString(329101);
                            }
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(329178);
                            }
                            // Selection 4 appends text 329178 twice, once before and once after
                            // texts 96987, 329243 and 329054, as selection 2 does with 315858.
                            lcQuery = AppendText(lcQuery, 96987, 329243, 329054);
                            if (tnAngleselection == 4)
                            {
                                lcQuery += ResourceStringTable.ReadString(329178);
                            }
                            break;
                        }
                }

                // The adapter is stored on loVelmera.moDataadapter, overwriting any earlier
                // reference, so the latest query's adapter stays reachable from the session object
                // after this call.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // On success gcErrormessage also carries text: 16686 followed by the row count, so
                // 12 rows gives text 16686 + "12". A non-empty message alone therefore does not
                // signal failure; the null return does.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();
                // Closing here means each call uses up the open connection. The next call needs it
                // reopened, or it stops at the first check.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return loDatatable;
            }
            catch (Exception loError)
            {
                lnLinenumber = 0;
                if ((Regex.IsMatch(loError.StackTrace, ResourceStringTable.ReadString(16693))))
                {
                    if ((Regex.Match(loError.StackTrace, ResourceStringTable.ReadString(16693)).Index) > 0)
                    {
                        // Regex.Match takes the first "line" plus digits in the trace text. That
                        // is the innermost frame carrying position information, which need not be
                        // a frame of this method. TryParse leaves 0 if the digits do not fit an
                        // int.
                        int.TryParse(Regex.Match(loError.StackTrace, @"line\s+(\d+)").Groups[1].Value, out lnLinenumber);
                    }
                }
                // The message is built from text 16717, the exception message, a newline, text
                // 16764, the method name taken through reflection, text 16783 and the parsed
                // number.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loError.Message + System.Environment.NewLine +
                    ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name +
                    ResourceStringTable.ReadString(16783) + lnLinenumber;

                // The connection is closed on failure as well, so every exit after the opening
                // check leaves it closed.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The log receives the stack trace, the composed message and the firm number. It
                // also receives the user id joined directly to the login IP address, and lcQuery
                // with whatever statement text was built before the failure.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(329300), loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber,
                    loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcQuery);

                return null;
            }
        }

        /// <summary>
        /// Appends the texts of the given ids to tcText in argument order and returns the result;
        /// with no ids it returns tcText unchanged. It keeps no state, so the call sites above
        /// chain it with plain concatenation without changing the order of fragments.
        /// </summary>
        private static string AppendText(string tcText, params int[] taTextIds)
        {
            StringBuilder loText = new StringBuilder(tcText);
            foreach (int lnTextId in taTextIds)
            {
                loText.Append(ResourceStringTable.ReadString(lnTextId));
            }
            return loText.ToString();
        }

    }

}
