/*
 * Builds one large Oracle query for a portfolio position report, runs it over the connection held
 * by the loVelmera object and returns the rows as a DataTable. Every piece of SQL text comes from
 * ResourceStringTable by number. The method only chooses which pieces to join, in what order, and
 * splices in the firm number, the date range, branch clauses derived from the user's branch setup
 * on loVelmera, and filter strings built from the caller's arguments. Results and failures are
 * reported through loVelmera.gcErrormessage. Every path that finds gcConn open closes it before
 * returning, so the caller has to open the connection again before each call.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using Brokerage;

namespace globalreports
{
    public partial class globaldetails
    {
        #region  ***PortfolioPosition
        /// <summary>
        /// Returns the filled table, or null after setting loVelmera.gcErrormessage when the
        /// connection is not open, when a 32-bit process runs on a 64-bit system, or when anything
        /// throws. The two dates bound each dated block of the query. tnAngleselection picks
        /// between two query shapes, with 3 adding extra pieces to the shape used by 1.
        /// tnMarkethistory picks between two forms of a later block, and only the non-zero form
        /// reads tdMarketdate. The client, scrip and code-range arguments add restriction text, and
        /// a code range counts only when both of its ends are given.
        /// </summary>
        public DataTable Portfolioposition(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, string tcBackend,
string tcMainstring, string tcSubstring, string tcClientfilter, int tnMarkethistory, DateTime tdMarketdate, string tcFirmfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, string tcScripfilter, string tcStartclientcode, string tcEndclientcode, string tcStartscripcode, string tcEndscripcode)
        {
            // SQL is declared outside the try block so that the catch block can pass whatever text
            // has been built so far to the error log. That may be a partial query if the failure
            // happens before execution.
            string SQL = string.Empty;
            try
            {
                // The method never opens the connection itself, so an unopened gcConn is a
                // precondition failure. It returns null with resource message 1 and does not touch
                // the connection, because there is nothing to close.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                // On a 32-bit operating system this whole check is skipped. On a 64-bit system a
                // 32-bit process is rejected with message 205, and the connection is closed first
                // so it is not left open after the early return.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // The seven branch clauses start empty. A user who does not meet the branch
                // conditions below keeps them empty, and an empty clause adds nothing when it is
                // pasted into the query, so the report is then not narrowed by branch.
                SQL = string.Empty;
                string lcClientbranchcode = "";
                string lcClientsubbrokercode = "";
                string lcSrsubbrokercode = "";
                string lcClientparticipantcode = "";
                string lcSrbranchcode = "";
                string lcHobranchcode = "";
                string lcHoparticipantcode = "";
                // This compares only the first character of gcBranchid with resource string 326.
                // An empty gcBranchid makes Substring throw, and the catch block turns that into a
                // logged error and a null result rather than an unrestricted query.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    // A gcBranchid equal to resource string 329 is excluded from branch
                    // restriction even when its first character matched, so all clauses stay empty
                    // for it.
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // gnSubho equal to 1 builds the clauses from the list in gaSubbranchho.
                        // Any other value builds them from the single gcBranchcode in the else
                        // branch further down.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnI = 0;
                            // Each of the six list clauses opens with the same fragment 403. The
                            // loop then appends one code per entry, wrapped in a clause-specific
                            // prefix and the shared closing fragment 386.
                            lcClientbranchcode = ResourceStringTable.ReadString(403);
                            lcSrbranchcode = ResourceStringTable.ReadString(403);
                            lcClientsubbrokercode = ResourceStringTable.ReadString(403);
                            lcSrsubbrokercode = ResourceStringTable.ReadString(403);
                            lcClientparticipantcode = ResourceStringTable.ReadString(403);
                            lcHobranchcode = ResourceStringTable.ReadString(403);
                            // Worked example with gaSubbranchho = {"A","B",""}. At index 0, each
                            // clause gets its own prefix, then A, then fragment 386, and since
                            // entry 1 is not blank it also gets separator 391. At index 1 it gets
                            // its prefix, B and 386, and since entry 2 is blank it gets fragment
                            // 400 and the loop breaks. An empty array leaves each clause as just
                            // fragment 403.
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                // All six clauses receive the same code in the same pass, each
                                // with its own prefix number. This keeps the clauses parallel: the
                                // same number of codes, in the same order.
                                lcClientbranchcode += ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcClientsubbrokercode += ResourceStringTable.ReadString(174135) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcSrsubbrokercode += ResourceStringTable.ReadString(992957) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcClientparticipantcode += ResourceStringTable.ReadString(174166) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcHobranchcode += ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcSrbranchcode += ResourceStringTable.ReadString(294387) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                // The lookahead checks only that a next entry exists and whether
                                // it is blank after trimming. The current entry is appended as it
                                // is, even if blank. A blank entry acts as an end marker, and
                                // nothing after it is read.
                                if (lnI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnI + 1].Trim() != string.Empty)
                                    {
                                        // A non-blank next entry means another code will follow,
                                        // so separator fragment 391 goes between this code and the
                                        // next in every clause.
                                        lcClientbranchcode = lcClientbranchcode + ResourceStringTable.ReadString(391);
                                        lcClientsubbrokercode = lcClientsubbrokercode + ResourceStringTable.ReadString(391);
                                        lcSrsubbrokercode = lcSrsubbrokercode + ResourceStringTable.ReadString(391);
                                        lcClientparticipantcode = lcClientparticipantcode + ResourceStringTable.ReadString(391);
                                        lcHobranchcode = lcHobranchcode + ResourceStringTable.ReadString(391);
                                        lcSrbranchcode = lcSrbranchcode + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        // On reaching the first blank entry, fragment 400 is
                                        // appended to every clause, and the break stops the loop
                                        // so no later entries are added.
                                        lcClientbranchcode = lcClientbranchcode + ResourceStringTable.ReadString(400);
                                        lcClientsubbrokercode = lcClientsubbrokercode + ResourceStringTable.ReadString(400);
                                        lcSrsubbrokercode = lcSrsubbrokercode + ResourceStringTable.ReadString(400);
                                        lcClientparticipantcode = lcClientparticipantcode + ResourceStringTable.ReadString(400);
                                        lcHobranchcode = lcHobranchcode + ResourceStringTable.ReadString(400);
                                        lcSrbranchcode = lcSrbranchcode + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            // This list is built only when at least one of the eight filter flags
                            // equals 1. Otherwise lcHoparticipantcode keeps its empty initial
                            // value.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnI = 0;
                                // The string is still empty at this point, so += leaves it equal
                                // to fragment 403, matching how the six clauses above were
                                // started.
                                lcHoparticipantcode += ResourceStringTable.ReadString(403);
                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    // When several flags are 1, the first match in this chain
                                    // wins, and its order differs from the order of the condition
                                    // above: family, sub-family, dealer, current dealer, cross
                                    // dealer, team leader, introducer. For example, gnDealerfilter
                                    // = 1 together with gnTeamleaderfilter = 1 uses prefix 488 for
                                    // every code.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form writes each code twice, first
                                        // after prefix 488 (the same prefix the dealer form uses)
                                        // and again after fragment 174760, then closes with 386
                                        // like the other forms.
                                        lcHoparticipantcode += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcHoparticipantcode += ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    // Uses the same stop-at-first-blank lookahead as the branch
                                    // loop, but over gaSubbranchcode: separator 391 before a
                                    // non-blank next entry, fragment 400 and a break before a
                                    // blank one.
                                    if (lnI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != string.Empty)
                                            lcHoparticipantcode = lcHoparticipantcode + ResourceStringTable.ReadString(391);
                                        else
                                        {
                                            lcHoparticipantcode = lcHoparticipantcode + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the single-branch case, gcBranchcode is embedded once in each of
                            // the six clauses, with that clause's own prefix and closing fragment
                            // 386. Neither 403 nor the list separators are used, and
                            // lcHoparticipantcode stays empty.
                            lcClientbranchcode = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcClientsubbrokercode = ResourceStringTable.ReadString(174817) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcSrsubbrokercode = ResourceStringTable.ReadString(992992) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcClientparticipantcode = ResourceStringTable.ReadString(174856) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcHobranchcode = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcSrbranchcode = ResourceStringTable.ReadString(294552) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                // The table is created before any query text exists. It stays empty unless the
                // Fill call further down succeeds, and it is returned only on that path.
                DataTable loDatatable = new DataTable();

                // Seven filter strings, one for each part of the query that is restricted. Each
                // starts empty, so with no client filter, scrip filter or ranges, every one adds
                // nothing when pasted into the query.
                string lcPartyfilter = string.Empty;
                string lcSrpartyfilter = string.Empty;
                string lcValuefilter = string.Empty;
                string lcSrvaluefilter = string.Empty;
                string lcHovaluefilter = string.Empty;
                string lcScrip_codefilter = string.Empty;
                string lcHofilter = string.Empty;
                // A null or empty tcClientfilter skips the splitter entirely. Otherwise each call
                // asks loVelmera.Inputstringsplitter for a different variant of the same filter,
                // selected by the integer. What each variant contains is decided by that method.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcPartyfilter = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                    lcSrpartyfilter = loVelmera.Inputstringsplitter(tcClientfilter, 2);
                    lcValuefilter = loVelmera.Inputstringsplitter(tcClientfilter, 9);
                    lcSrvaluefilter = loVelmera.Inputstringsplitter(tcClientfilter, 10);
                    lcHovaluefilter = loVelmera.Inputstringsplitter(tcClientfilter, 11);
                    lcScrip_codefilter = loVelmera.Inputstringsplitter(tcClientfilter, 8);
                    lcHofilter = loVelmera.Inputstringsplitter(tcClientfilter, 21);
                }
                // A range is applied only when both ends are non-empty. A start code with no end
                // code, or an end code with no start code, is ignored without any message.
                if (!string.IsNullOrEmpty(tcStartclientcode))
                {
                    if (!string.IsNullOrEmpty(tcEndclientcode))
                    {
                        // Doubling each apostrophe is how Oracle writes one inside a quoted
                        // literal. For example, O'NEIL becomes O''NEIL. The reassignment changes
                        // only the local copies of the parameters.
                        tcStartclientcode = tcStartclientcode.Replace("'", "''");
                        tcEndclientcode = tcEndclientcode.Replace("'", "''");
                        // The same client range is appended to all seven filter strings. Each
                        // string gets its own pair of fragments around the start and end codes and
                        // the shared closing fragment 1158, so every restricted part of the query
                        // sees the same range.
                        lcPartyfilter = lcPartyfilter + ResourceStringTable.ReadString(993035) + tcStartclientcode + ResourceStringTable.ReadString(993082) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcSrpartyfilter = lcSrpartyfilter + ResourceStringTable.ReadString(993129) + tcStartclientcode + ResourceStringTable.ReadString(993180) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcValuefilter = lcValuefilter + ResourceStringTable.ReadString(993231) + tcStartclientcode + ResourceStringTable.ReadString(993278) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcSrvaluefilter = lcSrvaluefilter + ResourceStringTable.ReadString(993325) + tcStartclientcode + ResourceStringTable.ReadString(993372) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcHovaluefilter = lcHovaluefilter + ResourceStringTable.ReadString(993419) + tcStartclientcode + ResourceStringTable.ReadString(993470) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcScrip_codefilter = lcScrip_codefilter + ResourceStringTable.ReadString(993521) + tcStartclientcode + ResourceStringTable.ReadString(993580) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                        lcHofilter = lcHofilter + ResourceStringTable.ReadString(993639) + tcStartclientcode + ResourceStringTable.ReadString(993692) + tcEndclientcode + ResourceStringTable.ReadString(1158);
                    }
                }
                // The scrip filter is added after any client-filter variants and the client range,
                // so within each filter string the pieces appear in that order.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    // Apostrophes are doubled before the Replace calls below. That way only
                    // apostrophes that came from the caller's text are doubled, not any that the
                    // substituted fragments add.
                    tcScripfilter = tcScripfilter.Replace("'", "''");
                    // Within the scrip text, every occurrence of fragment 809 is replaced by a
                    // joiner chosen for this particular filter string. The result is wrapped in
                    // the string's own opening fragment and the shared closing fragment 1158.
                    lcPartyfilter = lcPartyfilter + ResourceStringTable.ReadString(776274) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776319)) + ResourceStringTable.ReadString(1158);
                    lcSrpartyfilter = lcSrpartyfilter + ResourceStringTable.ReadString(776362) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                    lcValuefilter = lcValuefilter + ResourceStringTable.ReadString(993745) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(993792)) + ResourceStringTable.ReadString(1158);
                    lcSrvaluefilter = lcSrvaluefilter + ResourceStringTable.ReadString(993835) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(993882)) + ResourceStringTable.ReadString(1158);
                    lcHovaluefilter = lcHovaluefilter + ResourceStringTable.ReadString(993925) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(993976)) + ResourceStringTable.ReadString(1158);
                    lcScrip_codefilter = lcScrip_codefilter + ResourceStringTable.ReadString(994023) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(994082)) + ResourceStringTable.ReadString(1158);
                    lcHofilter = lcHofilter + ResourceStringTable.ReadString(994137) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(994194)) + ResourceStringTable.ReadString(1158);
                }
                // The scrip-code range follows the same both-ends-required rule and the same
                // apostrophe doubling as the client range. It is appended after the scrip filter
                // in each of the seven strings.
                if (!string.IsNullOrEmpty(tcStartscripcode))
                {
                    if (!string.IsNullOrEmpty(tcEndscripcode))
                    {
                        tcStartscripcode = tcStartscripcode.Replace("'", "''");
                        tcEndscripcode = tcEndscripcode.Replace("'", "''");
                        lcPartyfilter = lcPartyfilter + ResourceStringTable.ReadString(994247) + tcStartscripcode + ResourceStringTable.ReadString(994294) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcSrpartyfilter = lcSrpartyfilter + ResourceStringTable.ReadString(994341) + tcStartscripcode + ResourceStringTable.ReadString(994392) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcValuefilter = lcValuefilter + ResourceStringTable.ReadString(994443) + tcStartscripcode + ResourceStringTable.ReadString(994490) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcSrvaluefilter = lcSrvaluefilter + ResourceStringTable.ReadString(994537) + tcStartscripcode + ResourceStringTable.ReadString(994584) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcHovaluefilter = lcHovaluefilter + ResourceStringTable.ReadString(994631) + tcStartscripcode + ResourceStringTable.ReadString(994682) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcScrip_codefilter = lcScrip_codefilter + ResourceStringTable.ReadString(994733) + tcStartscripcode + ResourceStringTable.ReadString(994792) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                        lcHofilter = lcHofilter + ResourceStringTable.ReadString(994851) + tcStartscripcode + ResourceStringTable.ReadString(994908) + tcEndscripcode + ResourceStringTable.ReadString(1158);
                    }
                }
                #region sql
                // From here the query is one long concatenation of numbered fragments. Their order
                // is the SQL text itself, so inserting, removing or reordering a call changes the
                // statement. A number used in several places yields the same text everywhere, so
                // editing that resource entry changes each of those places.
                SQL = SQL + ResourceStringTable.ReadString(994965);
                SQL = SQL + ResourceStringTable.ReadString(994992);
                SQL = SQL + ResourceStringTable.ReadString(995087);
                SQL = SQL + ResourceStringTable.ReadString(995186);
                SQL = SQL + ResourceStringTable.ReadString(995289);
                SQL = SQL + ResourceStringTable.ReadString(995394);
                // The firm number sits between a fragment and closing fragment 386, and lcHofilter
                // is pasted directly after it. Any joining text a filter needs therefore has to be
                // inside the filter string, and an empty filter adds nothing.
                SQL = SQL + ResourceStringTable.ReadString(995451) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcHofilter;
                // Dates are formatted with pattern 6135 under the invariant culture, so the digits
                // and separators do not depend on the machine's regional settings. Each formatted
                // date is followed by fragment 314563. Every dated block below repeats this
                // start-date then end-date pair.
                SQL = SQL + ResourceStringTable.ReadString(995530) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(995623) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(656101);
                SQL = SQL + ResourceStringTable.ReadString(995716);
                SQL = SQL + ResourceStringTable.ReadString(995779);
                SQL = SQL + ResourceStringTable.ReadString(995848);
                SQL = SQL + ResourceStringTable.ReadString(995873);
                SQL = SQL + ResourceStringTable.ReadString(995964);
                // The group that starts with 636058 and 996079 recurs a few calls later with a
                // different third fragment, 996186 here and 996342 there. The two near-identical
                // sub-blocks differ only in that piece.
                SQL = SQL + ResourceStringTable.ReadString(636058);
                SQL = SQL + ResourceStringTable.ReadString(996079);
                SQL = SQL + ResourceStringTable.ReadString(996186);
                SQL = SQL + ResourceStringTable.ReadString(542448);
                SQL = SQL + ResourceStringTable.ReadString(282405);
                SQL = SQL + ResourceStringTable.ReadString(996269);
                SQL = SQL + ResourceStringTable.ReadString(636058);
                SQL = SQL + ResourceStringTable.ReadString(996079);
                SQL = SQL + ResourceStringTable.ReadString(996342);
                SQL = SQL + ResourceStringTable.ReadString(542448);
                SQL = SQL + ResourceStringTable.ReadString(282405);
                SQL = SQL + ResourceStringTable.ReadString(996459);
                SQL = SQL + ResourceStringTable.ReadString(996532);
                // This block restricts by firm number, then the branch clause
                // lcClientsubbrokercode wrapped in fragment 13298 on both sides, then
                // lcValuefilter. When the branch clause is empty, the two 13298 fragments end up
                // adjacent.
                SQL = SQL + ResourceStringTable.ReadString(996581) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                SQL = SQL + ResourceStringTable.ReadString(13298) + lcClientsubbrokercode + ResourceStringTable.ReadString(13298) + lcValuefilter;
                SQL = SQL + ResourceStringTable.ReadString(996656);
                SQL = SQL + ResourceStringTable.ReadString(996735) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(996824) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(996913);
                SQL = SQL + ResourceStringTable.ReadString(996980);
                SQL = SQL + ResourceStringTable.ReadString(997077);
                SQL = SQL + ResourceStringTable.ReadString(997100);
                SQL = SQL + ResourceStringTable.ReadString(997189);
                // Four sub-blocks follow the same frame: 68987, then two varying fragments, then
                // 69306 and 69357. The varying pairs are 997304 and 997409, 997304 and 997563,
                // 997755 and 997409, and 997755 and 997563, so every combination of the two
                // choices appears once.
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(997304);
                SQL = SQL + ResourceStringTable.ReadString(997409);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(997490);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(997304);
                SQL = SQL + ResourceStringTable.ReadString(997563);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(997678);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(997755);
                SQL = SQL + ResourceStringTable.ReadString(997409);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(997862);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(997755);
                SQL = SQL + ResourceStringTable.ReadString(997563);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(997937);
                SQL = SQL + ResourceStringTable.ReadString(998016);
                // Here the value filter comes first and the same branch clause follows after
                // fragment 13298. This is the reverse of the order used in the earlier block,
                // although both blocks take the same two strings.
                SQL = SQL + ResourceStringTable.ReadString(998063) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcValuefilter + ResourceStringTable.ReadString(13298) + lcClientsubbrokercode;
                // The date pair is applied again inside this block, so each sub-query is limited
                // to the same start and end dates rather than relying on an outer limit.
                SQL = SQL + ResourceStringTable.ReadString(998136) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(998221) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(998306);
                SQL = SQL + ResourceStringTable.ReadString(998381);
                SQL = SQL + ResourceStringTable.ReadString(998458);
                SQL = SQL + ResourceStringTable.ReadString(998535);
                SQL = SQL + ResourceStringTable.ReadString(998612);
                SQL = SQL + ResourceStringTable.ReadString(998689);
                SQL = SQL + ResourceStringTable.ReadString(998768);
                SQL = SQL + ResourceStringTable.ReadString(998845);
                SQL = SQL + ResourceStringTable.ReadString(998922);
                SQL = SQL + ResourceStringTable.ReadString(998999);
                SQL = SQL + ResourceStringTable.ReadString(999076);
                SQL = SQL + ResourceStringTable.ReadString(998845);
                SQL = SQL + ResourceStringTable.ReadString(999153);
                SQL = SQL + ResourceStringTable.ReadString(999230);
                SQL = SQL + ResourceStringTable.ReadString(999261);
                SQL = SQL + ResourceStringTable.ReadString(999318);
                SQL = SQL + ResourceStringTable.ReadString(999403);
                SQL = SQL + ResourceStringTable.ReadString(999426);
                SQL = SQL + ResourceStringTable.ReadString(999515);
                // Another set of four sub-blocks with the 68987 … 69306, 69357 frame. Its varying
                // pairs combine 999630 or 1000085 with 999735 or 999891.
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(999630);
                SQL = SQL + ResourceStringTable.ReadString(999735);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(999816);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(999630);
                SQL = SQL + ResourceStringTable.ReadString(999891);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(1000006);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(1000085);
                SQL = SQL + ResourceStringTable.ReadString(999735);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(1000192);
                SQL = SQL + ResourceStringTable.ReadString(68987);
                SQL = SQL + ResourceStringTable.ReadString(1000085);
                SQL = SQL + ResourceStringTable.ReadString(999891);
                SQL = SQL + ResourceStringTable.ReadString(69306);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(1000269);
                SQL = SQL + ResourceStringTable.ReadString(1000350);
                // This block takes the firm number, lcSrvaluefilter and the participant branch
                // clause, so the client filter's variant 10 and the participant codes restrict it.
                SQL = SQL + ResourceStringTable.ReadString(1000397) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSrvaluefilter + ResourceStringTable.ReadString(13298) + lcClientparticipantcode;
                SQL = SQL + ResourceStringTable.ReadString(1000470) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1000555) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1000640);
                SQL = SQL + ResourceStringTable.ReadString(1000715);
                SQL = SQL + ResourceStringTable.ReadString(1000792);
                SQL = SQL + ResourceStringTable.ReadString(1000869);
                SQL = SQL + ResourceStringTable.ReadString(1000946);
                SQL = SQL + ResourceStringTable.ReadString(1001023);
                SQL = SQL + ResourceStringTable.ReadString(1001102);
                SQL = SQL + ResourceStringTable.ReadString(1001179);
                SQL = SQL + ResourceStringTable.ReadString(1001256);
                SQL = SQL + ResourceStringTable.ReadString(1001337);
                SQL = SQL + ResourceStringTable.ReadString(1001400);
                SQL = SQL + ResourceStringTable.ReadString(1001493);
                SQL = SQL + ResourceStringTable.ReadString(1001516);
                SQL = SQL + ResourceStringTable.ReadString(1001615);
                SQL = SQL + ResourceStringTable.ReadString(1001714);
                SQL = SQL + ResourceStringTable.ReadString(1001821);
                SQL = SQL + ResourceStringTable.ReadString(1001975);
                // After the firm clause come lcScrip_codefilter and lcSrbranchcode with no
                // fragment between them, so both are pasted back to back.
                SQL = SQL + ResourceStringTable.ReadString(1002048) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                SQL = SQL + lcScrip_codefilter + lcSrbranchcode;
                SQL = SQL + ResourceStringTable.ReadString(1002137) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1002234) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1002331);
                SQL = SQL + ResourceStringTable.ReadString(1002533);
                SQL = SQL + ResourceStringTable.ReadString(1002610);
                SQL = SQL + ResourceStringTable.ReadString(1002691);
                SQL = SQL + ResourceStringTable.ReadString(1002710);
                SQL = SQL + ResourceStringTable.ReadString(1002801);
                // Four more framed sub-blocks, each built from 631467, a varying pair taken from
                // 1002959 or 1003333 with 828655 or 1003133, and then 451680 and 535948.
                SQL = SQL + ResourceStringTable.ReadString(631467);
                SQL = SQL + ResourceStringTable.ReadString(1002959);
                SQL = SQL + ResourceStringTable.ReadString(828655);
                SQL = SQL + ResourceStringTable.ReadString(451680);
                SQL = SQL + ResourceStringTable.ReadString(535948);
                SQL = SQL + ResourceStringTable.ReadString(1003058);
                SQL = SQL + ResourceStringTable.ReadString(631467);
                SQL = SQL + ResourceStringTable.ReadString(1002959);
                SQL = SQL + ResourceStringTable.ReadString(1003133);
                SQL = SQL + ResourceStringTable.ReadString(451680);
                SQL = SQL + ResourceStringTable.ReadString(535948);
                SQL = SQL + ResourceStringTable.ReadString(1003254);
                SQL = SQL + ResourceStringTable.ReadString(631467);
                SQL = SQL + ResourceStringTable.ReadString(1003333);
                SQL = SQL + ResourceStringTable.ReadString(828655);
                SQL = SQL + ResourceStringTable.ReadString(451680);
                SQL = SQL + ResourceStringTable.ReadString(535948);
                SQL = SQL + ResourceStringTable.ReadString(1003432);
                SQL = SQL + ResourceStringTable.ReadString(631467);
                SQL = SQL + ResourceStringTable.ReadString(1003333);
                SQL = SQL + ResourceStringTable.ReadString(1003133);
                SQL = SQL + ResourceStringTable.ReadString(451680);
                SQL = SQL + ResourceStringTable.ReadString(535948);
                SQL = SQL + ResourceStringTable.ReadString(1003509);
                SQL = SQL + ResourceStringTable.ReadString(1003588);
                // The firm clause is followed by lcSrpartyfilter and, after fragment 13298, the
                // head-office branch clause. The same pair is used again in the larger block
                // further down.
                SQL = SQL + ResourceStringTable.ReadString(1003675) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSrpartyfilter + ResourceStringTable.ReadString(13298) + lcHobranchcode;
                SQL = SQL + ResourceStringTable.ReadString(1003752);
                SQL = SQL + ResourceStringTable.ReadString(1003831);
                SQL = SQL + ResourceStringTable.ReadString(1003954);
                SQL = SQL + ResourceStringTable.ReadString(1004031);
                SQL = SQL + ResourceStringTable.ReadString(1004150);
                // The dates are appended after five fixed fragments here, not right after the
                // filters. Their position in the text follows the fragment order, not a fixed
                // rule.
                SQL = SQL + ResourceStringTable.ReadString(1004263) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1004350) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1004437);
                SQL = SQL + ResourceStringTable.ReadString(1004466);
                SQL = SQL + ResourceStringTable.ReadString(1004525);
                SQL = SQL + ResourceStringTable.ReadString(1004655);
                SQL = SQL + ResourceStringTable.ReadString(1002710);
                SQL = SQL + ResourceStringTable.ReadString(1004676);
                SQL = SQL + ResourceStringTable.ReadString(63721);
                SQL = SQL + ResourceStringTable.ReadString(1004836);
                SQL = SQL + ResourceStringTable.ReadString(63869);
                SQL = SQL + ResourceStringTable.ReadString(1004943);
                SQL = SQL + ResourceStringTable.ReadString(1005068);
                SQL = SQL + ResourceStringTable.ReadString(1005145);
                SQL = SQL + ResourceStringTable.ReadString(1005291);
                SQL = SQL + ResourceStringTable.ReadString(1005382);
                SQL = SQL + ResourceStringTable.ReadString(1005534);
                SQL = SQL + ResourceStringTable.ReadString(1005670);
                SQL = SQL + ResourceStringTable.ReadString(1005852);
                SQL = SQL + ResourceStringTable.ReadString(1005965);
                SQL = SQL + ResourceStringTable.ReadString(1006145);
                SQL = SQL + ResourceStringTable.ReadString(1006293);
                SQL = SQL + ResourceStringTable.ReadString(929154);
                SQL = SQL + ResourceStringTable.ReadString(1006382);
                SQL = SQL + ResourceStringTable.ReadString(1006501);
                SQL = SQL + ResourceStringTable.ReadString(1006719);
                SQL = SQL + ResourceStringTable.ReadString(1006792);
                SQL = SQL + ResourceStringTable.ReadString(1005068);
                SQL = SQL + ResourceStringTable.ReadString(1005145);
                SQL = SQL + ResourceStringTable.ReadString(1006917);
                SQL = SQL + ResourceStringTable.ReadString(1005382);
                SQL = SQL + ResourceStringTable.ReadString(1005534);
                SQL = SQL + ResourceStringTable.ReadString(881260);
                SQL = SQL + ResourceStringTable.ReadString(918806);
                SQL = SQL + ResourceStringTable.ReadString(1005534);
                SQL = SQL + ResourceStringTable.ReadString(881551);
                SQL = SQL + ResourceStringTable.ReadString(1007010);
                SQL = SQL + ResourceStringTable.ReadString(929154);
                SQL = SQL + ResourceStringTable.ReadString(1006382);
                SQL = SQL + ResourceStringTable.ReadString(1006501);
                SQL = SQL + ResourceStringTable.ReadString(1006719);
                SQL = SQL + ResourceStringTable.ReadString(464999);
                SQL = SQL + ResourceStringTable.ReadString(898877);
                SQL = SQL + ResourceStringTable.ReadString(1007101);
                SQL = SQL + ResourceStringTable.ReadString(1007158);
                SQL = SQL + ResourceStringTable.ReadString(1007215);
                SQL = SQL + ResourceStringTable.ReadString(1007383);
                SQL = SQL + ResourceStringTable.ReadString(1007667);
                SQL = SQL + ResourceStringTable.ReadString(1007945);
                SQL = SQL + ResourceStringTable.ReadString(1008159);
                SQL = SQL + ResourceStringTable.ReadString(1008427);
                SQL = SQL + ResourceStringTable.ReadString(1008603);
                SQL = SQL + ResourceStringTable.ReadString(1008849);
                SQL = SQL + ResourceStringTable.ReadString(1009017);
                SQL = SQL + ResourceStringTable.ReadString(1009201);
                SQL = SQL + ResourceStringTable.ReadString(1009439);
                SQL = SQL + ResourceStringTable.ReadString(1009615);
                SQL = SQL + ResourceStringTable.ReadString(1009821);
                SQL = SQL + ResourceStringTable.ReadString(1010109);
                SQL = SQL + ResourceStringTable.ReadString(1010331);
                SQL = SQL + ResourceStringTable.ReadString(1010623);
                SQL = SQL + ResourceStringTable.ReadString(1010821);
                SQL = SQL + ResourceStringTable.ReadString(1011105);
                SQL = SQL + ResourceStringTable.ReadString(1011190);
                SQL = SQL + ResourceStringTable.ReadString(1011370);
                // This is the second use of lcSrpartyfilter with the head-office branch clause,
                // followed by its own start and end date pair.
                SQL = SQL + ResourceStringTable.ReadString(1011483) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSrpartyfilter + ResourceStringTable.ReadString(13298) + lcHobranchcode;
                SQL = SQL + ResourceStringTable.ReadString(1011550) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1011627) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1011704);
                SQL = SQL + ResourceStringTable.ReadString(1011807);
                // This condition uses only tdEnddate, not the start date. It is the one dated
                // condition in the query with a single bound.
                SQL = SQL + ResourceStringTable.ReadString(1011902) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1011983);
                SQL = SQL + ResourceStringTable.ReadString(1012046);
                SQL = SQL + ResourceStringTable.ReadString(1012180);
                SQL = SQL + ResourceStringTable.ReadString(1012201);
                SQL = SQL + ResourceStringTable.ReadString(1012286);
                SQL = SQL + ResourceStringTable.ReadString(272814);
                SQL = SQL + ResourceStringTable.ReadString(1012373);
                SQL = SQL + ResourceStringTable.ReadString(273078);
                SQL = SQL + ResourceStringTable.ReadString(1012464);
                SQL = SQL + ResourceStringTable.ReadString(240090);
                SQL = SQL + ResourceStringTable.ReadString(1012555);
                SQL = SQL + ResourceStringTable.ReadString(1012685);
                SQL = SQL + ResourceStringTable.ReadString(10278);
                SQL = SQL + ResourceStringTable.ReadString(1012833);
                SQL = SQL + ResourceStringTable.ReadString(240510);
                SQL = SQL + ResourceStringTable.ReadString(1012924);
                SQL = SQL + ResourceStringTable.ReadString(240090);
                SQL = SQL + ResourceStringTable.ReadString(1013015);
                SQL = SQL + ResourceStringTable.ReadString(1013169);
                SQL = SQL + ResourceStringTable.ReadString(240362);
                SQL = SQL + ResourceStringTable.ReadString(1013321);
                SQL = SQL + ResourceStringTable.ReadString(240510);
                SQL = SQL + ResourceStringTable.ReadString(1013424);
                SQL = SQL + ResourceStringTable.ReadString(1013499);
                SQL = SQL + ResourceStringTable.ReadString(1013548);
                SQL = SQL + ResourceStringTable.ReadString(69357);
                SQL = SQL + ResourceStringTable.ReadString(1013641);
                SQL = SQL + ResourceStringTable.ReadString(251708);
                SQL = SQL + ResourceStringTable.ReadString(1013734);
                SQL = SQL + ResourceStringTable.ReadString(1013868);
                SQL = SQL + ResourceStringTable.ReadString(251986);
                SQL = SQL + ResourceStringTable.ReadString(1014020);
                SQL = SQL + ResourceStringTable.ReadString(252138);
                SQL = SQL + ResourceStringTable.ReadString(1014115);
                SQL = SQL + ResourceStringTable.ReadString(251708);
                SQL = SQL + ResourceStringTable.ReadString(1014208);
                SQL = SQL + ResourceStringTable.ReadString(1014364);
                SQL = SQL + ResourceStringTable.ReadString(251986);
                SQL = SQL + ResourceStringTable.ReadString(1014518);
                SQL = SQL + ResourceStringTable.ReadString(658839);
                SQL = SQL + ResourceStringTable.ReadString(1014623);
                SQL = SQL + ResourceStringTable.ReadString(1014730);
                SQL = SQL + ResourceStringTable.ReadString(1014827);
                SQL = SQL + ResourceStringTable.ReadString(1014928);
                SQL = SQL + ResourceStringTable.ReadString(1015025);
                SQL = SQL + ResourceStringTable.ReadString(1015118);
                SQL = SQL + ResourceStringTable.ReadString(1015215);
                SQL = SQL + ResourceStringTable.ReadString(1015308);
                SQL = SQL + ResourceStringTable.ReadString(1015466);
                SQL = SQL + ResourceStringTable.ReadString(1015616);
                SQL = SQL + ResourceStringTable.ReadString(1015788);
                SQL = SQL + ResourceStringTable.ReadString(1015466);
                SQL = SQL + ResourceStringTable.ReadString(1015942);
                SQL = SQL + ResourceStringTable.ReadString(1016090);
                SQL = SQL + ResourceStringTable.ReadString(1016240);
                SQL = SQL + ResourceStringTable.ReadString(1016388);
                SQL = SQL + ResourceStringTable.ReadString(1016544);
                SQL = SQL + ResourceStringTable.ReadString(1016746);
                SQL = SQL + ResourceStringTable.ReadString(1015466);
                SQL = SQL + ResourceStringTable.ReadString(1015942);
                SQL = SQL + ResourceStringTable.ReadString(1016873);
                SQL = SQL + ResourceStringTable.ReadString(1017021);
                SQL = SQL + ResourceStringTable.ReadString(1017167);
                SQL = SQL + ResourceStringTable.ReadString(1017321);
                SQL = SQL + ResourceStringTable.ReadString(1017521);
                SQL = SQL + ResourceStringTable.ReadString(1015466);
                SQL = SQL + ResourceStringTable.ReadString(1015942);
                SQL = SQL + ResourceStringTable.ReadString(1016873);
                SQL = SQL + ResourceStringTable.ReadString(1017021);
                SQL = SQL + ResourceStringTable.ReadString(1017167);
                SQL = SQL + ResourceStringTable.ReadString(1017648);
                SQL = SQL + ResourceStringTable.ReadString(1016746);
                SQL = SQL + ResourceStringTable.ReadString(1015466);
                SQL = SQL + ResourceStringTable.ReadString(1017850);
                SQL = SQL + ResourceStringTable.ReadString(1017521);
                SQL = SQL + ResourceStringTable.ReadString(1018038);
                SQL = SQL + ResourceStringTable.ReadString(1018188);
                SQL = SQL + ResourceStringTable.ReadString(1018376);
                SQL = SQL + ResourceStringTable.ReadString(1018491);
                SQL = SQL + ResourceStringTable.ReadString(1018633);
                SQL = SQL + ResourceStringTable.ReadString(1018748);
                SQL = SQL + ResourceStringTable.ReadString(1018859);
                SQL = SQL + ResourceStringTable.ReadString(1018984);
                SQL = SQL + ResourceStringTable.ReadString(1019109);
                // The value filter and the sub-broker branch clause are pasted back to back here
                // with no 13298 fragment between them, unlike the earlier blocks that use the same
                // two strings.
                SQL = SQL + ResourceStringTable.ReadString(1019182) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcValuefilter + lcClientsubbrokercode;
                SQL = SQL + ResourceStringTable.ReadString(1019283);
                SQL = SQL + ResourceStringTable.ReadString(1019386);
                // This block appends two fixed fragments before its date pair, so the dates come
                // after them in the text.
                SQL = SQL + ResourceStringTable.ReadString(1019499) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1019610) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1019721);
                SQL = SQL + ResourceStringTable.ReadString(1019778);
                SQL = SQL + ResourceStringTable.ReadString(1019861);
                SQL = SQL + ResourceStringTable.ReadString(1019970);
                SQL = SQL + ResourceStringTable.ReadString(1020053);
                SQL = SQL + ResourceStringTable.ReadString(1020134);
                SQL = SQL + ResourceStringTable.ReadString(1020223);
                SQL = SQL + ResourceStringTable.ReadString(1020286);
                SQL = SQL + ResourceStringTable.ReadString(1020395);
                SQL = SQL + ResourceStringTable.ReadString(1020535);
                SQL = SQL + ResourceStringTable.ReadString(1020648);
                SQL = SQL + ResourceStringTable.ReadString(1020757);
                SQL = SQL + ResourceStringTable.ReadString(1020880);
                SQL = SQL + ResourceStringTable.ReadString(1020999);
                // This block uses the same filter pairing as the earlier participant block:
                // lcSrvaluefilter followed directly by the participant branch clause.
                SQL = SQL + ResourceStringTable.ReadString(1021072) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSrvaluefilter + lcClientparticipantcode;
                SQL = SQL + ResourceStringTable.ReadString(1021173);
                SQL = SQL + ResourceStringTable.ReadString(1021280);
                SQL = SQL + ResourceStringTable.ReadString(1021393) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1021504) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1021615);
                SQL = SQL + ResourceStringTable.ReadString(1021704);
                SQL = SQL + ResourceStringTable.ReadString(1021819);
                SQL = SQL + ResourceStringTable.ReadString(1021908);
                SQL = SQL + ResourceStringTable.ReadString(1021995);
                SQL = SQL + ResourceStringTable.ReadString(1022090);
                SQL = SQL + ResourceStringTable.ReadString(1022149);
                SQL = SQL + ResourceStringTable.ReadString(1022266);
                SQL = SQL + ResourceStringTable.ReadString(1022410);
                SQL = SQL + ResourceStringTable.ReadString(1022527);
                SQL = SQL + ResourceStringTable.ReadString(1022640);
                SQL = SQL + ResourceStringTable.ReadString(1022767);
                SQL = SQL + ResourceStringTable.ReadString(1022894);
                SQL = SQL + ResourceStringTable.ReadString(1022975) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                // Fragment 1023080 comes before lcHovaluefilter and the lcSrsubbrokercode clause.
                // This is the only place where the client filter's variant 11 and that branch
                // clause enter the query.
                SQL = SQL + ResourceStringTable.ReadString(1023080) + lcHovaluefilter + lcSrsubbrokercode;
                SQL = SQL + ResourceStringTable.ReadString(1023095);
                SQL = SQL + ResourceStringTable.ReadString(1023212) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1023327) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1023442);
                SQL = SQL + ResourceStringTable.ReadString(1023656);
                SQL = SQL + ResourceStringTable.ReadString(1019721);
                SQL = SQL + ResourceStringTable.ReadString(1023866);
                SQL = SQL + ResourceStringTable.ReadString(1023953);
                SQL = SQL + ResourceStringTable.ReadString(1024066);
                SQL = SQL + ResourceStringTable.ReadString(1024153);
                SQL = SQL + ResourceStringTable.ReadString(1024238);
                SQL = SQL + ResourceStringTable.ReadString(1022090);
                SQL = SQL + ResourceStringTable.ReadString(1024331);
                SQL = SQL + ResourceStringTable.ReadString(1024450);
                SQL = SQL + ResourceStringTable.ReadString(1024573);
                SQL = SQL + ResourceStringTable.ReadString(1024696);
                SQL = SQL + ResourceStringTable.ReadString(1024785);
                SQL = SQL + ResourceStringTable.ReadString(1024917);
                SQL = SQL + ResourceStringTable.ReadString(1025121);
                // lcHofilter is used a second time here, again right after the firm clause, and is
                // followed by this block's own start and end date pair.
                SQL = SQL + ResourceStringTable.ReadString(1025206) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcHofilter;
                SQL = SQL + ResourceStringTable.ReadString(1025313) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1025434) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                SQL = SQL + ResourceStringTable.ReadString(1025555);
                SQL = SQL + ResourceStringTable.ReadString(1025650);
                SQL = SQL + ResourceStringTable.ReadString(1025749);
                SQL = SQL + ResourceStringTable.ReadString(1025848);
                SQL = SQL + ResourceStringTable.ReadString(1025933);
                SQL = SQL + ResourceStringTable.ReadString(1026058);
                SQL = SQL + ResourceStringTable.ReadString(1026196);
                SQL = SQL + ResourceStringTable.ReadString(1026321);
                SQL = SQL + ResourceStringTable.ReadString(1026477);
                SQL = SQL + ResourceStringTable.ReadString(1026562);
                SQL = SQL + ResourceStringTable.ReadString(1026603);
                SQL = SQL + ResourceStringTable.ReadString(1026664);
                SQL = SQL + ResourceStringTable.ReadString(1026733);
                SQL = SQL + ResourceStringTable.ReadString(1026899);
                SQL = SQL + ResourceStringTable.ReadString(1027233);
                // Angle values 1 and 3 share this branch. Every other value, including 0 and 2,
                // takes the else branch. The same three-way split appears twice more further down,
                // and all three places must stay in step for the statement to hold together.
                if (tnAngleselection == 1 || tnAngleselection == 3)
                {
                    // Value 3 first inserts ten extra fragments and then continues with the same
                    // twelve fragments that value 1 uses.
                    if (tnAngleselection == 3)
                    {
                        SQL = SQL + ResourceStringTable.ReadString(1027549);
                        SQL = SQL + ResourceStringTable.ReadString(1027640);
                        SQL = SQL + ResourceStringTable.ReadString(1027711);
                        SQL = SQL + ResourceStringTable.ReadString(1027782);
                        SQL = SQL + ResourceStringTable.ReadString(1027865);
                        SQL = SQL + ResourceStringTable.ReadString(1027940);
                        SQL = SQL + ResourceStringTable.ReadString(1028023);
                        SQL = SQL + ResourceStringTable.ReadString(1028110);
                        SQL = SQL + ResourceStringTable.ReadString(1028217);
                        SQL = SQL + ResourceStringTable.ReadString(1028308);
                    }
                    SQL = SQL + ResourceStringTable.ReadString(139128);
                    SQL = SQL + ResourceStringTable.ReadString(1028423);
                    SQL = SQL + ResourceStringTable.ReadString(1028831);
                    SQL = SQL + ResourceStringTable.ReadString(1029025);
                    SQL = SQL + ResourceStringTable.ReadString(1029359);
                    SQL = SQL + ResourceStringTable.ReadString(1029501);
                    SQL = SQL + ResourceStringTable.ReadString(1029837);
                    SQL = SQL + ResourceStringTable.ReadString(1029987);
                    SQL = SQL + ResourceStringTable.ReadString(1030317);
                    SQL = SQL + ResourceStringTable.ReadString(1030449);
                    SQL = SQL + ResourceStringTable.ReadString(1030779);
                    SQL = SQL + ResourceStringTable.ReadString(1030911);
                }
                else
                {
                    // Any angle other than 1 or 3 gets this ten-fragment block instead of the
                    // twelve-fragment block used by 1 and 3.
                    SQL = SQL + ResourceStringTable.ReadString(1030980);
                    SQL = SQL + ResourceStringTable.ReadString(1031079);
                    SQL = SQL + ResourceStringTable.ReadString(1031158);
                    SQL = SQL + ResourceStringTable.ReadString(1031237);
                    SQL = SQL + ResourceStringTable.ReadString(1031328);
                    SQL = SQL + ResourceStringTable.ReadString(1031411);
                    SQL = SQL + ResourceStringTable.ReadString(1031502);
                    SQL = SQL + ResourceStringTable.ReadString(1031597);
                    SQL = SQL + ResourceStringTable.ReadString(1031712);
                    SQL = SQL + ResourceStringTable.ReadString(1031811);
                }
                // From here the text is the same for every angle value until the next angle check.
                // Groups that end with the fragment pair 634724 and 634789 repeat several times
                // with different leading fragments.
                SQL = SQL + ResourceStringTable.ReadString(1031934);
                SQL = SQL + ResourceStringTable.ReadString(1032078);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1032281);
                SQL = SQL + ResourceStringTable.ReadString(1032443);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1032669);
                SQL = SQL + ResourceStringTable.ReadString(1032758);
                SQL = SQL + ResourceStringTable.ReadString(1032910);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1033074);
                SQL = SQL + ResourceStringTable.ReadString(1033240);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1033482);
                SQL = SQL + ResourceStringTable.ReadString(1033575);
                SQL = SQL + ResourceStringTable.ReadString(1033688);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1033809);
                SQL = SQL + ResourceStringTable.ReadString(1033918);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1034043);
                SQL = SQL + ResourceStringTable.ReadString(1034140);
                SQL = SQL + ResourceStringTable.ReadString(1034253);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1034374);
                SQL = SQL + ResourceStringTable.ReadString(1034497);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1034651);
                SQL = SQL + ResourceStringTable.ReadString(1034746);
                SQL = SQL + ResourceStringTable.ReadString(1034863);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1034988);
                SQL = SQL + ResourceStringTable.ReadString(1035099);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1035229);
                SQL = SQL + ResourceStringTable.ReadString(1035334);
                SQL = SQL + ResourceStringTable.ReadString(1035451);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1035576);
                SQL = SQL + ResourceStringTable.ReadString(1035687);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1035817);
                SQL = SQL + ResourceStringTable.ReadString(1035912);
                SQL = SQL + ResourceStringTable.ReadString(1036033);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1036163);
                SQL = SQL + ResourceStringTable.ReadString(1036276);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1036410);
                SQL = SQL + ResourceStringTable.ReadString(1036515);
                SQL = SQL + ResourceStringTable.ReadString(1036624);
                SQL = SQL + ResourceStringTable.ReadString(1036721);
                SQL = SQL + ResourceStringTable.ReadString(1036830);
                SQL = SQL + ResourceStringTable.ReadString(1036927);
                SQL = SQL + ResourceStringTable.ReadString(1037061);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1037197);
                SQL = SQL + ResourceStringTable.ReadString(1037355);
                SQL = SQL + ResourceStringTable.ReadString(1037571);
                SQL = SQL + ResourceStringTable.ReadString(1037638);
                SQL = SQL + ResourceStringTable.ReadString(1037709);
                SQL = SQL + ResourceStringTable.ReadString(1037802);
                SQL = SQL + ResourceStringTable.ReadString(1037936);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1038072);
                SQL = SQL + ResourceStringTable.ReadString(1038226);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1038442);
                SQL = SQL + ResourceStringTable.ReadString(1038537);
                SQL = SQL + ResourceStringTable.ReadString(1038646);
                SQL = SQL + ResourceStringTable.ReadString(1032222);
                SQL = SQL + ResourceStringTable.ReadString(1038763);
                SQL = SQL + ResourceStringTable.ReadString(1038870);
                SQL = SQL + ResourceStringTable.ReadString(634724);
                SQL = SQL + ResourceStringTable.ReadString(634789);
                SQL = SQL + ResourceStringTable.ReadString(1038991);
                SQL = SQL + ResourceStringTable.ReadString(1039090);
                SQL = SQL + ResourceStringTable.ReadString(1039165);
                SQL = SQL + ResourceStringTable.ReadString(1039238);
                SQL = SQL + ResourceStringTable.ReadString(1039359);
                SQL = SQL + ResourceStringTable.ReadString(29083);
                SQL = SQL + ResourceStringTable.ReadString(920850);
                SQL = SQL + ResourceStringTable.ReadString(1039495);
                SQL = SQL + ResourceStringTable.ReadString(1039604);
                SQL = SQL + ResourceStringTable.ReadString(1039780);
                SQL = SQL + ResourceStringTable.ReadString(1039928);
                SQL = SQL + ResourceStringTable.ReadString(1040027);
                SQL = SQL + ResourceStringTable.ReadString(1040124);
                SQL = SQL + ResourceStringTable.ReadString(1040270);
                SQL = SQL + ResourceStringTable.ReadString(405454);
                SQL = SQL + ResourceStringTable.ReadString(1040430);
                SQL = SQL + ResourceStringTable.ReadString(1040537);
                SQL = SQL + ResourceStringTable.ReadString(1040638);
                SQL = SQL + ResourceStringTable.ReadString(1040759);
                SQL = SQL + ResourceStringTable.ReadString(1040911);
                SQL = SQL + ResourceStringTable.ReadString(1041195);
                SQL = SQL + ResourceStringTable.ReadString(1041389);
                SQL = SQL + ResourceStringTable.ReadString(1041643);
                SQL = SQL + ResourceStringTable.ReadString(1041797);
                SQL = SQL + ResourceStringTable.ReadString(1042035);
                SQL = SQL + ResourceStringTable.ReadString(1042179);
                SQL = SQL + ResourceStringTable.ReadString(1042417);
                SQL = SQL + ResourceStringTable.ReadString(1042458);
                SQL = SQL + ResourceStringTable.ReadString(1042527);
                SQL = SQL + ResourceStringTable.ReadString(1042638);
                SQL = SQL + ResourceStringTable.ReadString(1042745);
                SQL = SQL + ResourceStringTable.ReadString(1042814);
                SQL = SQL + ResourceStringTable.ReadString(1042976);
                SQL = SQL + ResourceStringTable.ReadString(1043136);
                SQL = SQL + ResourceStringTable.ReadString(1043205);
                SQL = SQL + ResourceStringTable.ReadString(1043397);
                SQL = SQL + ResourceStringTable.ReadString(1043581);
                SQL = SQL + ResourceStringTable.ReadString(1043650);
                SQL = SQL + ResourceStringTable.ReadString(1043876);
                SQL = SQL + ResourceStringTable.ReadString(1044092);
                SQL = SQL + ResourceStringTable.ReadString(1044161);
                SQL = SQL + ResourceStringTable.ReadString(1044417);
                SQL = SQL + ResourceStringTable.ReadString(1044657);
                SQL = SQL + ResourceStringTable.ReadString(1044726);
                SQL = SQL + ResourceStringTable.ReadString(1045008);
                SQL = SQL + ResourceStringTable.ReadString(1045280);
                SQL = SQL + ResourceStringTable.ReadString(1045349);
                SQL = SQL + ResourceStringTable.ReadString(1045661);
                // Worked example for angle 3: it appends 1045961, the firm clause and 1046127,
                // then the same four fragments that other angle values get in the else branch,
                // including the firm clause and the financial year. Angle 1 stops after the first
                // three fragments. Angle 2 gets only the four else-branch fragments.
                if (tnAngleselection == 1 || tnAngleselection == 3)
                {
                    SQL = SQL + ResourceStringTable.ReadString(1045961);
                    SQL = SQL + ResourceStringTable.ReadString(1046040) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    SQL = SQL + ResourceStringTable.ReadString(1046127);
                    if (tnAngleselection == 3)
                    {
                        SQL = SQL + ResourceStringTable.ReadString(1046479);
                        SQL = SQL + ResourceStringTable.ReadString(1046546) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        // The numeric gnFinancialyear is followed by fragment 13298, while the
                        // later clause uses the string gcFinancialyear followed by 386. The two
                        // year fields are spliced with different closing fragments.
                        SQL = SQL + ResourceStringTable.ReadString(1046631) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        SQL = SQL + ResourceStringTable.ReadString(1046724);
                    }
                }
                else
                {
                    SQL = SQL + ResourceStringTable.ReadString(1046479);
                    SQL = SQL + ResourceStringTable.ReadString(1046546) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    SQL = SQL + ResourceStringTable.ReadString(1046631) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    SQL = SQL + ResourceStringTable.ReadString(1046724);
                }
                SQL = SQL + ResourceStringTable.ReadString(1047064);
                SQL = SQL + ResourceStringTable.ReadString(1047212);
                SQL = SQL + ResourceStringTable.ReadString(1047598);
                SQL = SQL + ResourceStringTable.ReadString(1047723);
                SQL = SQL + ResourceStringTable.ReadString(1047786);
                SQL = SQL + ResourceStringTable.ReadString(1047946);
                SQL = SQL + ResourceStringTable.ReadString(1048130);
                SQL = SQL + ResourceStringTable.ReadString(1048294);
                SQL = SQL + ResourceStringTable.ReadString(1048458);
                SQL = SQL + ResourceStringTable.ReadString(1048656);
                // The firm and financial-year clauses in this block apply to every angle value,
                // because this block comes after the angle check.
                SQL = SQL + ResourceStringTable.ReadString(1048804) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                SQL = SQL + ResourceStringTable.ReadString(268346) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                SQL = SQL + ResourceStringTable.ReadString(1048946);
                SQL = SQL + ResourceStringTable.ReadString(1049080);
                // tnMarkethistory equal to 0 selects opening fragment 957104. Any other value
                // selects 1049546 and also adds a condition on tdMarketdate. Both forms share the
                // firm clause and fragment 1049226.
                if (tnMarkethistory == 0)
                {
                    SQL = SQL + ResourceStringTable.ReadString(957104);
                    SQL = SQL + ResourceStringTable.ReadString(1049135) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    SQL = SQL + ResourceStringTable.ReadString(1049226);
                }
                else
                {
                    SQL = SQL + ResourceStringTable.ReadString(1049546);
                    SQL = SQL + ResourceStringTable.ReadString(1049135) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    SQL = SQL + ResourceStringTable.ReadString(1049226);
                    // This is the only place tdMarketdate is used. When tnMarkethistory is 0 its
                    // value has no effect on the query. It is formatted the same way as the other
                    // dates.
                    SQL = SQL + ResourceStringTable.ReadString(1049651) + tdMarketdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                }
                // Fragment 290793 is appended for both market-history choices, before the final
                // angle-dependent ending.
                SQL = SQL + ResourceStringTable.ReadString(290793);
                // The closing part depends on the angle again. Value 1 appends 1049748 and value 3
                // appends 1050026, and both then add the same twelve fragments. Every other value
                // ends with just 1052443 and 97215.
                if (tnAngleselection == 1 || tnAngleselection == 3)
                {
                    if (tnAngleselection == 1)
                    {
                        SQL = SQL + ResourceStringTable.ReadString(1049748);
                    }
                    else
                    {
                        SQL = SQL + ResourceStringTable.ReadString(1050026);
                    }
                    SQL = SQL + ResourceStringTable.ReadString(24933);
                    SQL = SQL + ResourceStringTable.ReadString(1050075);
                    SQL = SQL + ResourceStringTable.ReadString(1050469);
                    SQL = SQL + ResourceStringTable.ReadString(1050649);
                    SQL = SQL + ResourceStringTable.ReadString(1050969);
                    SQL = SQL + ResourceStringTable.ReadString(1051096);
                    SQL = SQL + ResourceStringTable.ReadString(1051418);
                    SQL = SQL + ResourceStringTable.ReadString(1051554);
                    SQL = SQL + ResourceStringTable.ReadString(1051870);
                    SQL = SQL + ResourceStringTable.ReadString(1051987);
                    SQL = SQL + ResourceStringTable.ReadString(1052303);
                    SQL = SQL + ResourceStringTable.ReadString(1052420);
                }
                else
                {
                    SQL = SQL + ResourceStringTable.ReadString(1052443);
                    SQL = SQL + ResourceStringTable.ReadString(97215);
                }
                #endregion sql

                // The adapter is stored on loVelmera.moDataadapter. Each call replaces whatever
                // adapter the previous call left there, and the finished SQL text becomes its
                // select command.
                loVelmera.moDataadapter = new OracleDataAdapter(SQL, loVelmera.gcConn);
                // Any database error raised while filling, such as invalid SQL text, jumps to the
                // catch block. The table is then not returned, and the failing SQL goes to the
                // error log.
                loVelmera.moDataadapter.Fill(loDatatable);
                // gcErrormessage also carries the success status: fragment 16686 followed by the
                // row count. For example, 42 rows gives that prefix followed by "42". Callers read
                // it after a successful call as well.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count.ToString();

                // The connection is closed after a successful fill, so a following report call on
                // the same loVelmera object fails the open-connection check unless the caller
                // reopens gcConn.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loException)
            {
                // lnLinenumber stays 0 unless the stack trace matches pattern 16693 at a position
                // after its first character and a run of digits can be parsed from the text that
                // follows.
                int lnLinenumber = 0;
                if (Regex.IsMatch(loException.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(loException.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Reads from six characters past the first occurrence of fragment 16704 in
                        // the stack trace, takes the first run of decimal digits and parses it.
                        // TryParse leaves 0 when there are no digits or the number is too large
                        // for an int.
                        int.TryParse(Regex.Match(loException.StackTrace.Substring(loException.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), "\\d+").Value, out lnLinenumber);
                    }
                }
                // The message combines fragment 16717, the exception text, a new line, the method
                // name obtained through reflection and the parsed number. A failure with no number
                // found ends in 0.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loException.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;
                // The log entry receives the stack trace, the composed message, the firm number
                // and the SQL text as it stood when the exception was thrown. That text may be
                // complete or only partly built.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1052709), loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), SQL);
                // The connection is closed on the failure path too, so after any exception gcConn
                // is not left open by this method.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Null tells the caller that the query failed. The reason is in gcErrormessage,
                // and the details are in the error log entry written just before.
                return null;
            }
        }
        #endregion ***PortfolioPosition

    }
}
