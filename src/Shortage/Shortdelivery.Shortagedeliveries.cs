/*
 * Builds and runs one large Oracle query for a firm, shaped by a numeric mode, by SQL filter
 * fragments the caller passes in, and by the user's branch scope. For most modes it then folds the
 * result rows into grouped message text. Every SQL piece is read from ResourceStringTable and
 * joined to caller values by string concatenation, then run through loVelmera's shared connection
 * and data adapter. loVelmera also holds the shared state: firm number, financial year, branch and
 * sub-branch lists, and gcErrormessage, which is the only report of why a call returned null. The
 * connection must already be open, and it is closed on every exit except a success whose caller
 * has one particular method name.
 */
using Brokerage;
using Oracle.DataAccess.Client;
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;

namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// Returns the filled table, or null with loVelmera.gcErrormessage set. tnAngleselection
        /// picks the query layout: the switch below handles 1–10, 21–24, 31 and 32. Any other value
        /// gets no block from that switch but still gets every later section appended.
        /// tcNodelfilter, tcPhysicalfilter, tcDematfilter and tcSettlementfilter are pasted into
        /// the SQL exactly as given, so each must already be a complete fragment of SQL text.
        /// tnDatasessionid, tnStartsettlement, tcExchangecode and tcBooktypecode are only passed on
        /// to getSettlementmaster.
        /// </summary>
        public DataTable Shortagedeliveries(int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnOnlymismatch, string tcShortagecriteria, string tcExchangecode, string tcBooktypecode, int tnStartsettlement, string tcNodelfilter, string tcPhysicalfilter, string tcDematfilter, Velmera.branomex loVelmera, string tcSettlementfilter, string tcClientfilter, AldeRia.branomex loAldeRia, string tcScripfilter, string tcFirmfilter, string tcProductfilter, DateTime tdMarketdate)
        {
            // Declared outside the try so that the catch block can pass whatever SQL had been
            // built before the exception to the error log. That shows which section was being
            // assembled or run when the failure happened.
            string lcSqlstring = null;
            try
            {
                // The first guard opens nothing itself. A connection that is not open is reported
                // through gcErrormessage with resource message 1, and, unlike the later guards,
                // Close is not called because there is nothing open to close.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                // Rejects a 32-bit process running on a 64-bit operating system. A 64-bit process
                // passes, and so does any process on a 32-bit system. The connection is closed
                // before returning, so a rejected call does not leave the caller holding an open
                // session.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // The four filter guards share one pattern: a null or empty fragment sets its own
                // message, closes the connection and returns null. They run in a fixed order
                // (settlement, nodel, physical, demat), so when several are empty the caller sees
                // the message for the first one only.
                if (string.IsNullOrEmpty(tcSettlementfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1763547);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // tcNodelfilter is appended right after the gcFirmnumber clause in all four
                // opening layouts of the switch. It is never escaped or changed here.
                if (string.IsNullOrEmpty(tcNodelfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1763632);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // tcPhysicalfilter is appended twice further down, once in each of the two
                // sections that follow the mode-specific block. Each time it comes right after the
                // 1783882/1783949 choice.
                if (string.IsNullOrEmpty(tcPhysicalfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1763719);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // tcDematfilter is appended twice further down: in the fourth and fifth sections,
                // directly after their firm clause.
                if (string.IsNullOrEmpty(tcDematfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1763814);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }
                // The criteria must equal one of three resource strings, but only for modes below
                // 9. Modes 9 and above accept any value, because the criteria condition near the
                // end of the query is added only for modes below 9. Example: mode 5 with an
                // unlisted value fails here, while mode 21 with the same value goes on. The
                // comparison is exact and case-sensitive, so surrounding spaces fail even though
                // the text is trimmed later when written into the messages.
                if (tcShortagecriteria != ResourceStringTable.ReadString(1763889) && tcShortagecriteria != ResourceStringTable.ReadString(1763898) && tcShortagecriteria != ResourceStringTable.ReadString(1763915) && tnAngleselection < 9)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1763926);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // Modes 31 and 32 skip the settlement-master step. All other modes call it with
                // loVelmera and judge the outcome only by the first two characters of
                // gcErrormessage. If those do not match resource 167779, the connection is closed
                // and null is returned, and whatever message is in gcErrormessage at that point is
                // left for the caller.
                if ((tnAngleselection != 31 && tnAngleselection != 32))
                {
                    // DateTime.Now is passed rather than tdMarketdate, so this call uses the
                    // machine clock at call time and not the market date given by the caller.
                    loAldeRia.getSettlementmaster(tnDatasessionid, 5, tcExchangecode, tcBooktypecode, tnStartsettlement, DateTime.Now, loVelmera);
                    // Substring(0, 2) throws when gcErrormessage is null or shorter than two
                    // characters. That exception lands in the catch block, which replaces the
                    // message with its own, logs it and returns null.
                    if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                    {
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                        return null;
                    }
                }

                // The affix-format query is only checked for having rows. An empty result for
                // loVelmera.gcFirmnumber stops the method with message 1764290. The firm number is
                // inlined as text between two resource fragments.
                DataTable lotmpAffixformat = new DataTable();
                lcSqlstring = string.Empty;
                lcSqlstring += ResourceStringTable.ReadString(1764047);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1764227) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                // Every query in this method assigns a new OracleDataAdapter to
                // loVelmera.moDataadapter. After the method returns, that shared field holds the
                // adapter of the last query run.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(lotmpAffixformat);
                if (lotmpAffixformat.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1764290);
                    return null;
                }

                // The company-details row feeds two later steps: the line-break choice just below,
                // and the optional message template and trailer columns read by the row-merging
                // loop.
                DataTable lotmpCompanydetails = new DataTable();
                lcSqlstring = ResourceStringTable.ReadString(1547422);
                lcSqlstring += ResourceStringTable.ReadString(1764434);
                lcSqlstring += ResourceStringTable.ReadString(1764568);
                lcSqlstring += ResourceStringTable.ReadString(1547533);
                lcSqlstring += ResourceStringTable.ReadString(1547656);
                lcSqlstring += ResourceStringTable.ReadString(1547759);
                lcSqlstring += ResourceStringTable.ReadString(1547891);
                lcSqlstring += ResourceStringTable.ReadString(1764702);
                // Two values are inlined here: gcFirmnumber, and gcFinancialyear, which is the
                // string field, not the numeric gnFinancialyear that the main query uses.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1548017) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1548094) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(lotmpCompanydetails);
                string lcLinebreak = string.Empty;
                // Rows[0] is read without a count check, so an empty company-details result throws
                // here and is handled by the catch block. Convert.ToUInt32 also throws for DBNull
                // or negative values. Example: a value of 5 selects 1548188; 2, 6 or 7 select
                // 1548191; 0, 1, 3 or any other value selects 1548198. The chosen text ends every
                // line the merge loop writes.
                switch (Convert.ToUInt32(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1548163)]))
                {
                    case 5:
                        lcLinebreak = ResourceStringTable.ReadString(1548188);
                        break;
                    case 6:
                        lcLinebreak = ResourceStringTable.ReadString(1548191);
                        break;
                    case 2:
                        lcLinebreak = ResourceStringTable.ReadString(1548191);
                        break;
                    case 7:
                        lcLinebreak = ResourceStringTable.ReadString(1548191);
                        break;
                    default:
                        lcLinebreak = ResourceStringTable.ReadString(1548198);
                        break;
                }

                // Four branch clauses are built side by side because the same branch scope is
                // written with four different resource prefixes at different places in the query.
                // lcNodem goes into the first layout, lcNodecl into the 5/6 layout, lcNodef into
                // the fourth and fifth sections, and lcNodef1 in front of the rebuilt client
                // filters. All four stay empty when the user is not branch-scoped, so those places
                // get no branch restriction.
                string lcNodecl = string.Empty;
                string lcNodem = string.Empty;
                string lcNodef = string.Empty;
                string lcNodef1 = string.Empty;
                // lcSubbranchfilter is appended once, after a financial-year comparison near the
                // end of the query. It stays empty unless the sub-branch hierarchy flags below are
                // set.
                string lcSubbranchfilter = string.Empty;
                string lcClientfilter = string.Empty;

                // Branch scoping applies only when the first character of gcBranchid equals
                // resource 326 and the whole id differs from resource 329. Any other id leaves
                // every branch clause empty. Substring(0, 1) throws on an empty gcBranchid, which
                // sends control to the catch block.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // A gnSubho value of 1 scopes the user to the list in gaSubbranchho. Any
                        // other value scopes the user to the single gcBranchcode in the else
                        // branch below.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i;
                            // All four clauses start with the same opening fragment 403. The loop
                            // then adds items; which fragments close a clause depends on the
                            // look-ahead inside the loop.
                            lcNodecl = ResourceStringTable.ReadString(403);
                            lcNodem = ResourceStringTable.ReadString(403);
                            lcNodef = ResourceStringTable.ReadString(403);
                            lcNodef1 = ResourceStringTable.ReadString(403);
                            // An explicit list is written when there are at most 75 sub-branches,
                            // or for any count when gnIndividuallogin is 1. Past 75 entries for
                            // other logins, the list is replaced by subquery fragments keyed by
                            // firm number and user id, so the SQL length no longer grows with the
                            // list size.
                            if ((loVelmera.gaSubbranchho.Length <= 75) || loVelmera.gnIndividuallogin == 1)
                            {
                                // Each pass appends one entry to all four clauses and then looks
                                // ahead. A non-blank next entry adds separator 391. A blank next
                                // entry adds closing fragment 400 and ends the loop. Example with
                                // {"A", "B", ""}: each clause becomes 403, A, 391, B, 400, and the
                                // blank entry is never written. With {"A", "B"}, nothing follows
                                // B, because at the last index there is no next entry to look at.
                                for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                                {
                                    // Each entry is wrapped between a clause-specific prefix
                                    // (332806, 332775, 355 or 92134) and the shared closer 386.
                                    // The entry itself is inserted untrimmed and unescaped.
                                    lcNodecl = lcNodecl + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                    lcNodem = lcNodem + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                    lcNodef = lcNodef + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                    lcNodef1 = lcNodef1 + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                    // The bounds check guards the look-ahead. Only the next entry
                                    // is trimmed before testing, so an entry holding only spaces
                                    // counts as blank and ends the list. Entries after the first
                                    // blank are never reached.
                                    if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                        {
                                            // Separator 391 is added to all four clauses at once,
                                            // so the four lists always have the same number of
                                            // entries and the same shape.
                                            lcNodecl = lcNodecl + ResourceStringTable.ReadString(391);
                                            lcNodem = lcNodem + ResourceStringTable.ReadString(391);
                                            lcNodef = lcNodef + ResourceStringTable.ReadString(391);
                                            lcNodef1 = lcNodef1 + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            // Closing fragment 400 is written together with the
                                            // break, so it appears at most once and only when a
                                            // blank entry ends the list early.
                                            lcNodecl = lcNodecl + ResourceStringTable.ReadString(400);
                                            lcNodem = lcNodem + ResourceStringTable.ReadString(400);
                                            lcNodef = lcNodef + ResourceStringTable.ReadString(400);
                                            lcNodef1 = lcNodef1 + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Fallback for long lists. Each clause opens with its own prefix
                                // (468443, 461580, 1764785 or 572326), followed by a shared
                                // subquery pattern into which gcFirmnumber and gcUserid are
                                // inlined, and closes with 174503. The size of gaSubbranchho plays
                                // no further part in this case.
                                lcNodecl = ResourceStringTable.ReadString(468443) + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcNodecl += ResourceStringTable.ReadString(174503);
                                lcNodem = ResourceStringTable.ReadString(461580) + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcNodem += ResourceStringTable.ReadString(174503);
                                lcNodef = ResourceStringTable.ReadString(1764785) + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcNodef += ResourceStringTable.ReadString(174503);
                                lcNodef1 = ResourceStringTable.ReadString(572326) + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcNodef1 += ResourceStringTable.ReadString(174503);
                            }
                            // lcSubbranchfilter is built only when one of eight flags equals 1,
                            // and only for gnSubho users. In the loop, the first flag found in the
                            // if/else chain decides the fragment for every entry, and the chain
                            // tests flags in a different order from this condition:
                            // gnFamilyfilter, gnSubFamilyfilter, gnDealerfilter,
                            // gnCurDealerfilter, gnCrossdealerfilter, gnTeamleaderfilter,
                            // gnIntroducerfilter. The fallback 672 is reached when, of the eight,
                            // only gnRelationshipfilter is 1.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // The filter opens with the same fragment 403 as the branch lists
                                // above and is appended after the financial-year comparison near
                                // the end of the query.
                                lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(403);

                                // This loop walks gaSubbranchcode, not gaSubbranchho, with the
                                // same look-ahead rule: 391 between non-blank entries, and 400
                                // plus a stop at the first blank entry.
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        // Example: with gnDealerfilter and gnTeamleaderfilter both
                                        // 1, every entry uses 488, because the dealer test comes
                                        // earlier in the chain. The team-leader fragment 578 is
                                        // never used in that call.
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form writes each code twice, joined by
                                        // 174760. It starts with the same prefix 488 as the plain
                                        // dealer form, so each entry puts the code twice into its
                                        // piece.
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        // Fallback for the case where only gnRelationshipfilter is
                                        // set among the eight flags. The loop writes fragment 672
                                        // before each code.
                                        lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }

                                    // Same look-ahead as the sub-branch list: when the array has
                                    // no trailing blank entry, the last code is followed by
                                    // nothing, not by 400.
                                    if ((i + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch scope. Each clause compares against gcBranchcode using
                            // its own prefix (332933, 332894, 727 or 92167). lcSubbranchfilter
                            // stays empty on this path, so the hierarchy restriction exists only
                            // for gnSubho users.
                            lcNodecl = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcNodem = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcNodef = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcNodef1 = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                // This first client clause depends on the mode and is used only in the opening
                // section; the later sections rebuild their own clause from tcClientfilter. Modes
                // outside 21–24 and 31–32 get no client restriction in the opening section even
                // when a client filter is given, though the later sections still apply it.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    if (tnAngleselection == 21 || tnAngleselection == 22)
                    {
                        // Quotes are doubled on a copy before 809 is replaced with the 21/22
                        // joining fragment 1765002, and 1158 closes the list. Example: a value
                        // containing O'NEIL reaches the SQL as O''NEIL.
                        lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(1764957) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765002)) + ResourceStringTable.ReadString(1158);
                    }
                    else if (tnAngleselection == 31 || tnAngleselection == 32)
                    {
                        if (!string.IsNullOrEmpty(tcClientfilter))
                        {
                            // For 31 and 32, the raw, unescaped filter goes to
                            // loVelmera.Inputstringsplitter with argument 1, and its return value
                            // becomes the whole clause for the opening section.
                            lcClientfilter = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                        }
                    }
                    else if (tnAngleselection == 23 || tnAngleselection == 24)
                    {
                        // Modes 23/24 use their own prefix 775814 and joining fragment 775863, so
                        // the list is written differently from the 21/22 form even though the
                        // input is the same.
                        lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(775814) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(775863)) + ResourceStringTable.ReadString(1158);
                    }
                    // The parameter itself is escaped only after the first clause is built, so
                    // every later use sees doubled quotes. The 21–24 branches above escaped their
                    // own copy, so the same text is never doubled twice.
                    tcClientfilter = tcClientfilter.Replace("'", "''");
                }
                // The scrip filter is escaped first and then appended to the same lcClientfilter.
                // In modes 21–24 the opening section therefore restricts by both client and scrip.
                // Modes 23/24 use the pair 1053135/1765045, and every other mode uses
                // 776274/1765092.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    tcScripfilter = tcScripfilter.Replace("'", "''");
                    if (tnAngleselection == 23 || tnAngleselection == 24)
                    {
                        lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(1053135) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765045)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(776274) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765092)) + ResourceStringTable.ReadString(1158);
                    }
                }
                // Escapeliteral runs once, and everything below uses what it returns. That text is
                // compared with string.Empty to choose between the caller's firm list and
                // loVelmera.gcFirmnumber, and its 809 separators are swapped for a list joiner
                // chosen at each place it is used.
                tcFirmfilter = Escapeliteral(tcFirmfilter);
                string lcnodem1 = string.Empty;
                string lcnodef1 = string.Empty;
                string lcnodecl1 = string.Empty;
                // Product filtering produces three variants for different places. lcnodem1 serves
                // the layouts for 1–4, 9–10 and 21–24 and for 31/32, and gets one more
                // substitution for 3/4/23/24. lcnodef1 serves the 5–8 layouts, with one more
                // substitution for 7/8. lcnodecl1 serves the fourth and fifth sections. Each
                // variant closes with 17334.
                if (!string.IsNullOrEmpty(tcProductfilter))
                {
                    lcnodem1 = lcnodem1 + ResourceStringTable.ReadString(332291) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
                    lcnodef1 = lcnodef1 + ResourceStringTable.ReadString(332389) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332444)) + ResourceStringTable.ReadString(17334);
                    lcnodecl1 = lcnodecl1 + ResourceStringTable.ReadString(1765135) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765186)) + ResourceStringTable.ReadString(17334);
                }

                // lotmpComp receives the final query. The SQL is assembled as one string: a
                // mode-specific opening block, then two similar sections around tcPhysicalfilter,
                // two around tcDematfilter, and a long shared tail ending in the criteria and the
                // mode-specific ending.
                DataTable lotmpComp = new DataTable();
                lcSqlstring = ResourceStringTable.ReadString(1765347);
                // The switch groups modes by layout: {1, 2, 9, 10, 21, 22, 31, 32}, {3, 4, 23,
                // 24}, {5, 6} and {7, 8}. Within a group, the second member of each pair (2, 22,
                // 32; 4, 24; 6; 8, but not 10) swaps in alternate fragments at two points. There
                // is no default case, so any other mode keeps only the 1765347 opening for this
                // section.
                switch (tnAngleselection)
                {
                    case 1:
                    case 2:
                    case 9:
                    case 10:
                    case 21:
                    case 22:
                    case 31:
                    case 32:
                        lcSqlstring += ResourceStringTable.ReadString(1765380);
                        lcSqlstring += ResourceStringTable.ReadString(1765546);
                        lcSqlstring += ResourceStringTable.ReadString(1765619);
                        lcSqlstring += ResourceStringTable.ReadString(1556996);
                        lcSqlstring += ResourceStringTable.ReadString(1765694);
                        // Modes 31 and 32 add extra fragments at three points in this layout:
                        // here, after the client clause, and just before 811564.
                        if (tnAngleselection == 31 || tnAngleselection == 32)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1765769);
                            lcSqlstring += ResourceStringTable.ReadString(1765844);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(412010);
                        lcSqlstring += ResourceStringTable.ReadString(1765925);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(347708);
                        lcSqlstring += ResourceStringTable.ReadString(1766071);
                        lcSqlstring += ResourceStringTable.ReadString(1766241);
                        lcSqlstring += ResourceStringTable.ReadString(71987);
                        lcSqlstring += ResourceStringTable.ReadString(1766298);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1766446);
                        lcSqlstring += ResourceStringTable.ReadString(1766533);
                        lcSqlstring += ResourceStringTable.ReadString(1766606);
                        lcSqlstring += ResourceStringTable.ReadString(1766744);
                        lcSqlstring += ResourceStringTable.ReadString(1766904);
                        lcSqlstring += ResourceStringTable.ReadString(32787);
                        lcSqlstring += ResourceStringTable.ReadString(1766967);
                        lcSqlstring += ResourceStringTable.ReadString(1767068);
                        lcSqlstring += ResourceStringTable.ReadString(166661);
                        lcSqlstring += ResourceStringTable.ReadString(1767131);
                        lcSqlstring += ResourceStringTable.ReadString(1767174);
                        // Modes 2, 22 and 32 take 1767225 here and later also add 1769297. Modes
                        // 1, 9, 10, 21 and 31 take 1767314 and add nothing at that later point.
                        if (tnAngleselection == 2 || tnAngleselection == 22 || tnAngleselection == 32)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1767225);
                        }
                        else
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1767314);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1767361);
                        lcSqlstring += ResourceStringTable.ReadString(1767438);
                        lcSqlstring += ResourceStringTable.ReadString(1767537);
                        lcSqlstring += ResourceStringTable.ReadString(1767634);
                        lcSqlstring += ResourceStringTable.ReadString(1767731);
                        lcSqlstring += ResourceStringTable.ReadString(1767826);
                        // Every layout in the switch inlines gcFirmnumber here, then tcNodelfilter
                        // verbatim, then either the escaped firm list or gcFirmnumber again when
                        // tcFirmfilter is empty. In this layout the list gets joiner 331611 and
                        // closer 1158.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1767893) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSqlstring += tcNodelfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1767972);
                        if (tcFirmfilter == string.Empty)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768077) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        }
                        else
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768136) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1768189);
                        lcSqlstring += ResourceStringTable.ReadString(1768252);
                        lcSqlstring += ResourceStringTable.ReadString(1768351);
                        lcSqlstring += ResourceStringTable.ReadString(1768448);
                        // Restriction order in this layout: the branch clause lcNodem, the
                        // settlement filter, the product clause lcnodem1, then the client/scrip
                        // clause. Each follows its own fixed fragment, so an empty clause still
                        // leaves its fragment (1768541, 1768638, 1768729 or 1768804) in the SQL.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768541) + lcNodem;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768638) + tcSettlementfilter;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768729) + lcnodem1;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1768804) + lcClientfilter;
                        if (tnAngleselection == 31 || tnAngleselection == 32)
                        {
                            // The extra fragment for 31/32 comes right after the client clause,
                            // which for these modes is whatever Inputstringsplitter returned.
                            lcSqlstring += ResourceStringTable.ReadString(1768885);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(665778);
                        lcSqlstring += ResourceStringTable.ReadString(1769085);
                        lcSqlstring += ResourceStringTable.ReadString(665835);
                        lcSqlstring += ResourceStringTable.ReadString(665945);
                        lcSqlstring += ResourceStringTable.ReadString(1769142);
                        if (tnAngleselection == 31 || tnAngleselection == 32)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1769195);
                            lcSqlstring += ResourceStringTable.ReadString(1769248);
                        }
                        // Second of the two switch points for modes 2, 22 and 32. It pairs with
                        // the 1767225 choice above.
                        if (tnAngleselection == 2 || tnAngleselection == 22 || tnAngleselection == 32)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1769297);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(811564);
                        lcSqlstring += ResourceStringTable.ReadString(1769364);
                        lcSqlstring += ResourceStringTable.ReadString(1769471);
                        lcSqlstring += ResourceStringTable.ReadString(1311543);
                        lcSqlstring += ResourceStringTable.ReadString(1769540);
                        lcSqlstring += ResourceStringTable.ReadString(1769589);
                        lcSqlstring += ResourceStringTable.ReadString(1769622);
                        // Fragments 1766298, 72431, 72388 and 1766446 repeat the run used earlier
                        // in this layout. The closing run from 811564 through 468292 shares most
                        // of its pieces with the other three layouts.
                        lcSqlstring += ResourceStringTable.ReadString(1766298);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1766446);
                        lcSqlstring += ResourceStringTable.ReadString(1769659);
                        lcSqlstring += ResourceStringTable.ReadString(1769720);
                        lcSqlstring += ResourceStringTable.ReadString(1769807);
                        lcSqlstring += ResourceStringTable.ReadString(1769910);
                        lcSqlstring += ResourceStringTable.ReadString(468292);
                        break;
                    // The 3/4/23/24 layout follows the shape of the first one with its own
                    // fragments. It has no branch clause: after the settlement and client clauses
                    // come the product clause and a gnFinancialyear comparison.
                    case 3:
                    case 4:
                    case 23:
                    case 24:
                        lcSqlstring += ResourceStringTable.ReadString(1769957);
                        lcSqlstring += ResourceStringTable.ReadString(1770135);
                        lcSqlstring += ResourceStringTable.ReadString(1770212);
                        lcSqlstring += ResourceStringTable.ReadString(1556996);
                        lcSqlstring += ResourceStringTable.ReadString(1770291);
                        lcSqlstring += ResourceStringTable.ReadString(1770370);
                        lcSqlstring += ResourceStringTable.ReadString(412010);
                        lcSqlstring += ResourceStringTable.ReadString(1770451);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(347708);
                        lcSqlstring += ResourceStringTable.ReadString(1770601);
                        lcSqlstring += ResourceStringTable.ReadString(1766241);
                        lcSqlstring += ResourceStringTable.ReadString(71987);
                        lcSqlstring += ResourceStringTable.ReadString(1770783);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1770935);
                        lcSqlstring += ResourceStringTable.ReadString(1766533);
                        lcSqlstring += ResourceStringTable.ReadString(1771026);
                        lcSqlstring += ResourceStringTable.ReadString(1771172);
                        lcSqlstring += ResourceStringTable.ReadString(1766904);
                        lcSqlstring += ResourceStringTable.ReadString(32787);
                        lcSqlstring += ResourceStringTable.ReadString(1771340);
                        lcSqlstring += ResourceStringTable.ReadString(1771445);
                        lcSqlstring += ResourceStringTable.ReadString(166661);
                        lcSqlstring += ResourceStringTable.ReadString(1767131);
                        lcSqlstring += ResourceStringTable.ReadString(1767174);
                        // Modes 4 and 24 take 1771512 and later add 1773199. Modes 3 and 23 take
                        // the shared 1767314 and add nothing later.
                        if (tnAngleselection == 4 || tnAngleselection == 24)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1771512);
                        }
                        else
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1767314);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1771605);
                        lcSqlstring += ResourceStringTable.ReadString(1771690);
                        lcSqlstring += ResourceStringTable.ReadString(1767438);
                        lcSqlstring += ResourceStringTable.ReadString(1767537);
                        lcSqlstring += ResourceStringTable.ReadString(1767634);
                        lcSqlstring += ResourceStringTable.ReadString(1767731);
                        lcSqlstring += ResourceStringTable.ReadString(1767826);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1767893) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSqlstring += tcNodelfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1767972);
                        // The firm choice is as in the first layout, but with fragments
                        // 1771739/1771802 and joiner 1771859 for the list.
                        if (tcFirmfilter == string.Empty)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1771739) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        }
                        else
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1771802) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1771859)) + ResourceStringTable.ReadString(1158);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1771910);
                        lcSqlstring += ResourceStringTable.ReadString(1771977);
                        lcSqlstring += ResourceStringTable.ReadString(1772080);
                        lcSqlstring += ResourceStringTable.ReadString(1772181);
                        // Here the settlement filter and the client clause come before the product
                        // clause, the reverse of the first layout's order.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1772278) + tcSettlementfilter;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1772379) + lcClientfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1772474);
                        lcSqlstring += ResourceStringTable.ReadString(1772553);
                        lcSqlstring += ResourceStringTable.ReadString(1772638);
                        // lcnodem1 is reused with one more substitution (353032 to 1772818), so
                        // the product list from the first layout is written here with that piece
                        // of text swapped, without building another variant.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1772725) + lcnodem1.Replace(ResourceStringTable.ReadString(353032), ResourceStringTable.ReadString(1772818));
                        // gnFinancialyear is an int inlined as plain decimal text, and 13298
                        // follows it. The same pattern is used at every gnFinancialyear comparison
                        // below.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1772835) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcSqlstring += ResourceStringTable.ReadString(1772898);
                        lcSqlstring += ResourceStringTable.ReadString(1772959);
                        lcSqlstring += ResourceStringTable.ReadString(1773020);
                        lcSqlstring += ResourceStringTable.ReadString(665945);
                        lcSqlstring += ResourceStringTable.ReadString(1773081);
                        lcSqlstring += ResourceStringTable.ReadString(1773138);
                        if (tnAngleselection == 4 || tnAngleselection == 24)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1773199);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(811564);
                        lcSqlstring += ResourceStringTable.ReadString(1773270);
                        lcSqlstring += ResourceStringTable.ReadString(1773381);
                        lcSqlstring += ResourceStringTable.ReadString(1311543);
                        lcSqlstring += ResourceStringTable.ReadString(1769540);
                        lcSqlstring += ResourceStringTable.ReadString(1769589);
                        lcSqlstring += ResourceStringTable.ReadString(1769622);
                        lcSqlstring += ResourceStringTable.ReadString(1770783);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1770935);
                        lcSqlstring += ResourceStringTable.ReadString(1769659);
                        lcSqlstring += ResourceStringTable.ReadString(1773454);
                        lcSqlstring += ResourceStringTable.ReadString(1773545);
                        lcSqlstring += ResourceStringTable.ReadString(1769910);
                        lcSqlstring += ResourceStringTable.ReadString(468292);
                        break;
                    // The 5/6 layout is the only place lcNodecl is used, as its branch clause
                    // placed before the settlement filter. The product clause here is lcnodef1.
                    // Mode 6 alone adds 1775431 and later 1776728.
                    case 5:
                    case 6:
                        lcSqlstring += ResourceStringTable.ReadString(1773652);
                        lcSqlstring += ResourceStringTable.ReadString(1773826);
                        lcSqlstring += ResourceStringTable.ReadString(1773903);
                        lcSqlstring += ResourceStringTable.ReadString(1556996);
                        lcSqlstring += ResourceStringTable.ReadString(1773982);
                        lcSqlstring += ResourceStringTable.ReadString(412010);
                        lcSqlstring += ResourceStringTable.ReadString(1774061);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(1774211);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(347708);
                        lcSqlstring += ResourceStringTable.ReadString(1774365);
                        lcSqlstring += ResourceStringTable.ReadString(1766241);
                        lcSqlstring += ResourceStringTable.ReadString(412010);
                        lcSqlstring += ResourceStringTable.ReadString(1774061);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(1774211);
                        lcSqlstring += ResourceStringTable.ReadString(341245);
                        lcSqlstring += ResourceStringTable.ReadString(347708);
                        lcSqlstring += ResourceStringTable.ReadString(1774547);
                        lcSqlstring += ResourceStringTable.ReadString(1774636);
                        lcSqlstring += ResourceStringTable.ReadString(1774707);
                        lcSqlstring += ResourceStringTable.ReadString(1774851);
                        lcSqlstring += ResourceStringTable.ReadString(1775017);
                        lcSqlstring += ResourceStringTable.ReadString(628435);
                        lcSqlstring += ResourceStringTable.ReadString(1775078);
                        lcSqlstring += ResourceStringTable.ReadString(1775276);
                        lcSqlstring += ResourceStringTable.ReadString(25179);
                        lcSqlstring += ResourceStringTable.ReadString(1775341);
                        lcSqlstring += ResourceStringTable.ReadString(1775382);
                        if (tnAngleselection == 6)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1775431);
                        }
                        else
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1767314);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1775524);
                        lcSqlstring += ResourceStringTable.ReadString(1767438);
                        lcSqlstring += ResourceStringTable.ReadString(1767537);
                        lcSqlstring += ResourceStringTable.ReadString(1767634);
                        lcSqlstring += ResourceStringTable.ReadString(1767731);
                        lcSqlstring += ResourceStringTable.ReadString(1767826);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1767893) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSqlstring += tcNodelfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1767972);
                        // The firm choice for this layout uses 1775645 with gcFirmnumber, or
                        // 1775708 with the list joined by 331758.
                        if (tcFirmfilter == string.Empty)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1775645) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        }
                        else
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1775708) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1775765);
                        lcSqlstring += ResourceStringTable.ReadString(1775832);
                        lcSqlstring += ResourceStringTable.ReadString(1775935);
                        lcSqlstring += ResourceStringTable.ReadString(1776036);
                        lcSqlstring += ResourceStringTable.ReadString(1776133);
                        // The branch clause comes before the settlement filter here. With an empty
                        // lcNodecl, the fragments 1776234, 1776329 and 1776408 still surround an
                        // empty gap.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1776234) + lcNodecl;
                        lcSqlstring += ResourceStringTable.ReadString(1776329);
                        lcSqlstring += ResourceStringTable.ReadString(1776408);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1776493) + tcSettlementfilter;
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1776590) + lcnodef1;
                        lcSqlstring += ResourceStringTable.ReadString(675840);
                        lcSqlstring += ResourceStringTable.ReadString(1206590);
                        lcSqlstring += ResourceStringTable.ReadString(675901);
                        lcSqlstring += ResourceStringTable.ReadString(665945);
                        lcSqlstring += ResourceStringTable.ReadString(1776671);
                        if (tnAngleselection == 6)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1776728);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(811564);
                        lcSqlstring += ResourceStringTable.ReadString(1776799);
                        lcSqlstring += ResourceStringTable.ReadString(1228781);
                        lcSqlstring += ResourceStringTable.ReadString(1311543);
                        lcSqlstring += ResourceStringTable.ReadString(1769540);
                        lcSqlstring += ResourceStringTable.ReadString(1769589);
                        lcSqlstring += ResourceStringTable.ReadString(1769622);
                        lcSqlstring += ResourceStringTable.ReadString(1777005);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1777157);
                        lcSqlstring += ResourceStringTable.ReadString(1769659);
                        lcSqlstring += ResourceStringTable.ReadString(1777248);
                        lcSqlstring += ResourceStringTable.ReadString(1777339);
                        lcSqlstring += ResourceStringTable.ReadString(1769910);
                        lcSqlstring += ResourceStringTable.ReadString(468292);
                        break;
                    // The 7/8 layout has no branch or client clause in the opening section. It
                    // restricts by firm, tcNodelfilter, product and settlement only. Mode 8 alone
                    // adds 1779397 and later 1781030.
                    case 7:
                    case 8:
                        lcSqlstring += ResourceStringTable.ReadString(1777446);
                        lcSqlstring += ResourceStringTable.ReadString(1777628);
                        lcSqlstring += ResourceStringTable.ReadString(1777709);
                        lcSqlstring += ResourceStringTable.ReadString(1556996);
                        lcSqlstring += ResourceStringTable.ReadString(1777792);
                        lcSqlstring += ResourceStringTable.ReadString(412010);
                        lcSqlstring += ResourceStringTable.ReadString(1777875);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(1778029);
                        lcSqlstring += ResourceStringTable.ReadString(74538);
                        lcSqlstring += ResourceStringTable.ReadString(347708);
                        lcSqlstring += ResourceStringTable.ReadString(1778187);
                        lcSqlstring += ResourceStringTable.ReadString(1766241);
                        lcSqlstring += ResourceStringTable.ReadString(71987);
                        lcSqlstring += ResourceStringTable.ReadString(1778381);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(1778537);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1778697);
                        lcSqlstring += ResourceStringTable.ReadString(1766533);
                        lcSqlstring += ResourceStringTable.ReadString(1778792);
                        lcSqlstring += ResourceStringTable.ReadString(1778946);
                        lcSqlstring += ResourceStringTable.ReadString(1766904);
                        lcSqlstring += ResourceStringTable.ReadString(32787);
                        lcSqlstring += ResourceStringTable.ReadString(1779122);
                        lcSqlstring += ResourceStringTable.ReadString(1779326);
                        lcSqlstring += ResourceStringTable.ReadString(33000);
                        lcSqlstring += ResourceStringTable.ReadString(1767131);
                        lcSqlstring += ResourceStringTable.ReadString(1767174);
                        if (tnAngleselection == 8)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1779397);
                        }
                        else
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1767314);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1779494);
                        lcSqlstring += ResourceStringTable.ReadString(1767438);
                        lcSqlstring += ResourceStringTable.ReadString(1767537);
                        lcSqlstring += ResourceStringTable.ReadString(1767634);
                        lcSqlstring += ResourceStringTable.ReadString(1767731);
                        lcSqlstring += ResourceStringTable.ReadString(1767826);
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1767893) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSqlstring += tcNodelfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1767972);
                        // The firm choice for this layout uses 1779624 with gcFirmnumber, or
                        // 1779691 with the list joined by 1779752.
                        if (tcFirmfilter == string.Empty)
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1779624) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        }
                        else
                        {
                            lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1779691) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1779752)) + ResourceStringTable.ReadString(1158);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(1779807);
                        lcSqlstring += ResourceStringTable.ReadString(1779878);
                        lcSqlstring += ResourceStringTable.ReadString(1779985);
                        lcSqlstring += ResourceStringTable.ReadString(1780090);
                        lcSqlstring += ResourceStringTable.ReadString(1780191);
                        lcSqlstring += ResourceStringTable.ReadString(1780296);
                        // lcnodef1 gets one more substitution (353045 to 1780478) in this layout,
                        // and the product clause comes before the settlement filter.
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1780395) + lcnodef1.Replace(ResourceStringTable.ReadString(353045), ResourceStringTable.ReadString(1780478));
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1780499) + tcSettlementfilter;
                        lcSqlstring += ResourceStringTable.ReadString(1780588);
                        lcSqlstring += ResourceStringTable.ReadString(1780689);
                        lcSqlstring += ResourceStringTable.ReadString(1780774);
                        lcSqlstring += ResourceStringTable.ReadString(1780839);
                        lcSqlstring += ResourceStringTable.ReadString(1780904);
                        lcSqlstring += ResourceStringTable.ReadString(665945);
                        lcSqlstring += ResourceStringTable.ReadString(1780969);
                        if (tnAngleselection == 8)
                        {
                            lcSqlstring += ResourceStringTable.ReadString(1781030);
                        }
                        lcSqlstring += ResourceStringTable.ReadString(811564);
                        lcSqlstring += ResourceStringTable.ReadString(1781095);
                        lcSqlstring += ResourceStringTable.ReadString(1781305);
                        lcSqlstring += ResourceStringTable.ReadString(1311543);
                        lcSqlstring += ResourceStringTable.ReadString(1769540);
                        lcSqlstring += ResourceStringTable.ReadString(1769589);
                        lcSqlstring += ResourceStringTable.ReadString(1769622);
                        lcSqlstring += ResourceStringTable.ReadString(1778381);
                        lcSqlstring += ResourceStringTable.ReadString(72431);
                        lcSqlstring += ResourceStringTable.ReadString(72388);
                        lcSqlstring += ResourceStringTable.ReadString(1778697);
                        lcSqlstring += ResourceStringTable.ReadString(1769659);
                        lcSqlstring += ResourceStringTable.ReadString(1781382);
                        lcSqlstring += ResourceStringTable.ReadString(1781477);
                        lcSqlstring += ResourceStringTable.ReadString(1769910);
                        lcSqlstring += ResourceStringTable.ReadString(468292);
                        break;
                }

                // From here, each later section rebuilds the client clause from the
                // already-escaped tcClientfilter. lcNodef1 is prepended only when a client filter
                // exists, so with only a scrip filter the clause starts at 1781684 and carries no
                // branch restriction. With neither filter, lcClientfilter is empty and only
                // 1783242 goes into the SQL.
                lcClientfilter = string.Empty;
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = lcNodef1 + ResourceStringTable.ReadString(1781588) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1781637)) + ResourceStringTable.ReadString(1158);
                }
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1781735)) + ResourceStringTable.ReadString(1158);
                }
                // The second section is the same for every mode except for the 31/32 additions and
                // the two-way fragment choice before tcPhysicalfilter.
                lcSqlstring += ResourceStringTable.ReadString(1781784);
                lcSqlstring += ResourceStringTable.ReadString(1781805);
                lcSqlstring += ResourceStringTable.ReadString(1781890);
                lcSqlstring += ResourceStringTable.ReadString(1781971);
                lcSqlstring += ResourceStringTable.ReadString(1782054);
                lcSqlstring += ResourceStringTable.ReadString(1782135);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1782218);
                    lcSqlstring += ResourceStringTable.ReadString(1782301);
                }
                lcSqlstring += ResourceStringTable.ReadString(1782384);
                lcSqlstring += ResourceStringTable.ReadString(1782441);
                lcSqlstring += ResourceStringTable.ReadString(32787);
                lcSqlstring += ResourceStringTable.ReadString(1782532);
                lcSqlstring += ResourceStringTable.ReadString(1782639);
                lcSqlstring += ResourceStringTable.ReadString(33000);
                lcSqlstring += ResourceStringTable.ReadString(1767131);
                lcSqlstring += ResourceStringTable.ReadString(1782682);
                lcSqlstring += ResourceStringTable.ReadString(1782731);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1782842);
                }
                // Firm clause for the physical sections: 1782881 with gcFirmnumber, or 1782946
                // with the escaped list joined by 1783005.
                if (tcFirmfilter == string.Empty)
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1782881) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1782946) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1783005)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += ResourceStringTable.ReadString(1783058);
                lcSqlstring += ResourceStringTable.ReadString(1783157);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783242) + lcClientfilter;
                // Modes 31/32 add four fragments and a second gnFinancialyear comparison through
                // 1783647, besides the one every mode gets just below.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783333);
                    lcSqlstring += ResourceStringTable.ReadString(1783420);
                    lcSqlstring += ResourceStringTable.ReadString(1783499);
                    lcSqlstring += ResourceStringTable.ReadString(1783576);
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783647) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSqlstring += ResourceStringTable.ReadString(1783702);
                lcSqlstring += ResourceStringTable.ReadString(1783797);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // Modes 1, 2, 5, 6, 21, 22, 31 and 32 take 1783882. Every other mode takes
                // 1783949, including 9 and 10, although those two share the first opening layout
                // with 1 and 2. The same split comes back in the third and fourth sections and at
                // the start of the tail.
                if (tnAngleselection == 1 || tnAngleselection == 2 || tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 21 || tnAngleselection == 22 || tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783882);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783949);
                }
                // tcPhysicalfilter goes in verbatim right after the mode choice, which is why an
                // empty value is rejected at the top.
                lcSqlstring += tcPhysicalfilter;
                lcSqlstring += ResourceStringTable.ReadString(358726);
                lcSqlstring += ResourceStringTable.ReadString(1784016);
                lcSqlstring += ResourceStringTable.ReadString(1784067);
                lcSqlstring += ResourceStringTable.ReadString(558153);
                lcSqlstring += ResourceStringTable.ReadString(1784120);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1784169);
                    lcSqlstring += ResourceStringTable.ReadString(1784218);
                }
                lcSqlstring += ResourceStringTable.ReadString(24933);
                lcSqlstring += ResourceStringTable.ReadString(1784257);
                lcSqlstring += ResourceStringTable.ReadString(1784360);
                lcSqlstring += ResourceStringTable.ReadString(25179);
                lcSqlstring += ResourceStringTable.ReadString(1784399);
                lcSqlstring += ResourceStringTable.ReadString(1784438);
                lcSqlstring += ResourceStringTable.ReadString(1784463);

                // The third section repeats the second almost piece for piece. It differs at the
                // opening pair 1784618/1784639, the 31/32 piece 1784726, and fragments 1784759 and
                // 1784846. Its client clause is rebuilt with 1784518/1784569 to match.
                lcClientfilter = string.Empty;
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = lcNodef1 + ResourceStringTable.ReadString(1784518) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1784569)) + ResourceStringTable.ReadString(1158);
                }
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1781735)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += ResourceStringTable.ReadString(1784618);
                lcSqlstring += ResourceStringTable.ReadString(1784639);
                lcSqlstring += ResourceStringTable.ReadString(1781890);
                lcSqlstring += ResourceStringTable.ReadString(1781971);
                lcSqlstring += ResourceStringTable.ReadString(1782054);
                lcSqlstring += ResourceStringTable.ReadString(1782135);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1782218);
                    lcSqlstring += ResourceStringTable.ReadString(1782301);
                }
                lcSqlstring += ResourceStringTable.ReadString(1782384);
                lcSqlstring += ResourceStringTable.ReadString(1782441);
                lcSqlstring += ResourceStringTable.ReadString(32787);
                lcSqlstring += ResourceStringTable.ReadString(1782532);
                lcSqlstring += ResourceStringTable.ReadString(1782639);
                lcSqlstring += ResourceStringTable.ReadString(33000);
                lcSqlstring += ResourceStringTable.ReadString(1767131);
                lcSqlstring += ResourceStringTable.ReadString(1782682);
                lcSqlstring += ResourceStringTable.ReadString(1782731);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1784726);
                }
                if (tcFirmfilter == string.Empty)
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1782881) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1782946) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1783005)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += ResourceStringTable.ReadString(1783058);
                lcSqlstring += ResourceStringTable.ReadString(1783157);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783242) + lcClientfilter;
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783333);
                    lcSqlstring += ResourceStringTable.ReadString(1783420);
                    lcSqlstring += ResourceStringTable.ReadString(1783499);
                    lcSqlstring += ResourceStringTable.ReadString(1783576);
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783647) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSqlstring += ResourceStringTable.ReadString(1783702);
                lcSqlstring += ResourceStringTable.ReadString(1784759);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                if (tnAngleselection == 1 || tnAngleselection == 2 || tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 21 || tnAngleselection == 22 || tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783882);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1783949);
                }
                lcSqlstring += tcPhysicalfilter;
                lcSqlstring += ResourceStringTable.ReadString(358726);
                lcSqlstring += ResourceStringTable.ReadString(1784846);
                lcSqlstring += ResourceStringTable.ReadString(1784067);
                lcSqlstring += ResourceStringTable.ReadString(558153);
                lcSqlstring += ResourceStringTable.ReadString(1784120);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1784169);
                    lcSqlstring += ResourceStringTable.ReadString(1784218);
                }
                lcSqlstring += ResourceStringTable.ReadString(24933);
                lcSqlstring += ResourceStringTable.ReadString(1784257);
                lcSqlstring += ResourceStringTable.ReadString(1784360);
                lcSqlstring += ResourceStringTable.ReadString(25179);
                lcSqlstring += ResourceStringTable.ReadString(1784399);
                lcSqlstring += ResourceStringTable.ReadString(1784438);
                lcSqlstring += ResourceStringTable.ReadString(1784463);

                // The fourth section has its own client and scrip fragments (16979/1784899 and
                // 16891/16936). As before, lcNodef1 is prefixed only when a client filter exists.
                lcClientfilter = string.Empty;
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = lcNodef1 + ResourceStringTable.ReadString(16979) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1784899)) + ResourceStringTable.ReadString(1158);
                }
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcClientfilter = lcClientfilter + ResourceStringTable.ReadString(16891) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += ResourceStringTable.ReadString(1784948);
                lcSqlstring += ResourceStringTable.ReadString(1784977);
                lcSqlstring += ResourceStringTable.ReadString(101336);
                lcSqlstring += ResourceStringTable.ReadString(1785149);
                lcSqlstring += ResourceStringTable.ReadString(1782054);
                lcSqlstring += ResourceStringTable.ReadString(1785226);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1785303);
                    lcSqlstring += ResourceStringTable.ReadString(1782301);
                }
                // Modes 2, 4, 6, 8, 22, 24 and 32 take 1785380 here and later add 1788045; all
                // others take 1782384. This odd/even split does not depend on the 1783882/1783949
                // split.
                if (tnAngleselection == 2 || tnAngleselection == 4 || tnAngleselection == 6 || tnAngleselection == 8 || tnAngleselection == 22 || tnAngleselection == 24 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1785380);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1782384);
                }
                lcSqlstring += ResourceStringTable.ReadString(1785471);
                lcSqlstring += ResourceStringTable.ReadString(71987);
                lcSqlstring += ResourceStringTable.ReadString(1785548);
                lcSqlstring += ResourceStringTable.ReadString(1785734);
                lcSqlstring += ResourceStringTable.ReadString(72388);
                lcSqlstring += ResourceStringTable.ReadString(72431);
                lcSqlstring += ResourceStringTable.ReadString(1785803);
                lcSqlstring += ResourceStringTable.ReadString(32787);
                lcSqlstring += ResourceStringTable.ReadString(1785870);
                lcSqlstring += ResourceStringTable.ReadString(1782639);
                lcSqlstring += ResourceStringTable.ReadString(1785971);
                lcSqlstring += ResourceStringTable.ReadString(1782639);
                lcSqlstring += ResourceStringTable.ReadString(33000);
                lcSqlstring += ResourceStringTable.ReadString(1767131);
                lcSqlstring += ResourceStringTable.ReadString(1786167);
                lcSqlstring += ResourceStringTable.ReadString(1786216);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1784726);
                }
                // In the fourth and fifth sections an empty firm filter uses 21713 with
                // gcFirmnumber. Otherwise the escaped list goes in behind 1786404, joined by
                // 1786457.
                if (tcFirmfilter == string.Empty)
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(21713) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1786404) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1786457)) + ResourceStringTable.ReadString(1158);
                }
                // tcDematfilter goes in verbatim after the firm clause. Modes 31 and 32 leave out
                // both 1786504 and 1786652 in this section.
                lcSqlstring += tcDematfilter;
                lcSqlstring += ResourceStringTable.ReadString(100130);
                if (tnAngleselection != 31 && tnAngleselection != 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786504);
                }
                lcSqlstring += ResourceStringTable.ReadString(1786577);
                if (tnAngleselection != 31 && tnAngleselection != 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786652);
                }
                // Restriction order in the fourth section: demat filter, product clause lcnodecl1,
                // client clause behind 21998, branch clause lcNodef behind 22091, then
                // gnFinancialyear behind 22182.
                lcSqlstring += lcnodecl1;
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(21998) + lcClientfilter;
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(22091) + lcNodef;
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // Modes 31/32 get four more fragments and a second financial-year comparison
                // through 1783647, as in the physical sections.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786727);
                    lcSqlstring += ResourceStringTable.ReadString(1786808);
                    lcSqlstring += ResourceStringTable.ReadString(1786881);
                    lcSqlstring += ResourceStringTable.ReadString(1786952);
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783647) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // Same 1, 2, 5, 6, 21, 22, 31, 32 split as in the physical sections, here choosing
                // between 1787017 and 1787088.
                if (tnAngleselection == 1 || tnAngleselection == 2 || tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 21 || tnAngleselection == 22 || tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1787017);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1787088);
                }
                lcSqlstring += ResourceStringTable.ReadString(1787159);
                lcSqlstring += ResourceStringTable.ReadString(1787250);
                lcSqlstring += ResourceStringTable.ReadString(1787325);
                lcSqlstring += ResourceStringTable.ReadString(1787406);
                lcSqlstring += ResourceStringTable.ReadString(1787499);
                lcSqlstring += ResourceStringTable.ReadString(1787576);
                lcSqlstring += ResourceStringTable.ReadString(1787687);
                lcSqlstring += ResourceStringTable.ReadString(1787780);
                lcSqlstring += ResourceStringTable.ReadString(313858);
                lcSqlstring += ResourceStringTable.ReadString(1526704);
                lcSqlstring += ResourceStringTable.ReadString(1526659);
                lcSqlstring += ResourceStringTable.ReadString(1787881);
                lcSqlstring += ResourceStringTable.ReadString(1787926);
                // Modes 31/32 add 1787967 and 1788008. Then the odd/even split adds 1788045 for
                // modes 2, 4, 6, 8, 22, 24 and 32.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1787967);
                    lcSqlstring += ResourceStringTable.ReadString(1788008);
                }
                if (tnAngleselection == 2 || tnAngleselection == 4 || tnAngleselection == 6 || tnAngleselection == 8 || tnAngleselection == 22 || tnAngleselection == 24 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1788045);
                }
                lcSqlstring += ResourceStringTable.ReadString(783499);
                lcSqlstring += ResourceStringTable.ReadString(777809);
                lcSqlstring += ResourceStringTable.ReadString(1788090);
                lcSqlstring += ResourceStringTable.ReadString(1788185);
                lcSqlstring += ResourceStringTable.ReadString(1788222);
                lcSqlstring += ResourceStringTable.ReadString(1788185);
                lcSqlstring += ResourceStringTable.ReadString(119114);
                lcSqlstring += ResourceStringTable.ReadString(1788412);
                lcSqlstring += ResourceStringTable.ReadString(1788449);
                lcSqlstring += ResourceStringTable.ReadString(1788470);
                // The fifth section begins here. It mirrors the fourth, with 101456, 1788564,
                // 1788633 and 1788702 in place of 1785471, 1785734, 1785803 and 1782639, and
                // 1788828 in place of 1788185.
                lcSqlstring += ResourceStringTable.ReadString(1788535);
                lcSqlstring += ResourceStringTable.ReadString(1784977);
                lcSqlstring += ResourceStringTable.ReadString(101336);
                lcSqlstring += ResourceStringTable.ReadString(1785149);
                lcSqlstring += ResourceStringTable.ReadString(1782054);
                lcSqlstring += ResourceStringTable.ReadString(1785226);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1785303);
                    lcSqlstring += ResourceStringTable.ReadString(1782301);
                }
                if (tnAngleselection == 2 || tnAngleselection == 4 || tnAngleselection == 6 || tnAngleselection == 8 || tnAngleselection == 22 || tnAngleselection == 24 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1785380);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1782384);
                }
                lcSqlstring += ResourceStringTable.ReadString(101456);
                lcSqlstring += ResourceStringTable.ReadString(71987);
                lcSqlstring += ResourceStringTable.ReadString(1785548);
                lcSqlstring += ResourceStringTable.ReadString(1788564);
                lcSqlstring += ResourceStringTable.ReadString(72388);
                lcSqlstring += ResourceStringTable.ReadString(72431);
                lcSqlstring += ResourceStringTable.ReadString(1788633);
                lcSqlstring += ResourceStringTable.ReadString(32787);
                lcSqlstring += ResourceStringTable.ReadString(1785870);
                lcSqlstring += ResourceStringTable.ReadString(1788702);
                lcSqlstring += ResourceStringTable.ReadString(1785971);
                lcSqlstring += ResourceStringTable.ReadString(1788702);
                lcSqlstring += ResourceStringTable.ReadString(33000);
                lcSqlstring += ResourceStringTable.ReadString(1767131);
                lcSqlstring += ResourceStringTable.ReadString(1786167);
                lcSqlstring += ResourceStringTable.ReadString(1786216);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1784726);
                }
                // Same firm choice as in the fourth section, using 21713 or 1786404 with joiner
                // 1786457.
                if (tcFirmfilter == string.Empty)
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(21713) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1786404) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1786457)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += tcDematfilter;
                lcSqlstring += ResourceStringTable.ReadString(100130);
                if (tnAngleselection != 31)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786504);
                }
                lcSqlstring += ResourceStringTable.ReadString(1788745);
                if (tnAngleselection != 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786652);
                }
                // In this section the branch clause moves: 22091 is appended without lcNodef, and
                // lcNodef is added after the 1787017/1787088 choice instead. The product clause
                // lcnodecl1 appears only inside the 31/32 block, so other modes get no product
                // restriction in this section.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(21998) + lcClientfilter;
                lcSqlstring += ResourceStringTable.ReadString(22091);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1786727);
                    lcSqlstring += ResourceStringTable.ReadString(1786808);
                    lcSqlstring += ResourceStringTable.ReadString(1786881);
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1786952) + lcnodecl1;
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1783647) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // lcNodef follows whichever fragment the mode picks, so an empty lcNodef leaves
                // just that fragment in place.
                if (tnAngleselection == 1 || tnAngleselection == 2 || tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 21 || tnAngleselection == 22 || tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1787017) + lcNodef;
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1787088) + lcNodef;
                }
                lcSqlstring += ResourceStringTable.ReadString(1787159);
                lcSqlstring += ResourceStringTable.ReadString(1787250);
                lcSqlstring += ResourceStringTable.ReadString(1787325);
                lcSqlstring += ResourceStringTable.ReadString(1787406);
                lcSqlstring += ResourceStringTable.ReadString(1787499);
                lcSqlstring += ResourceStringTable.ReadString(1787576);
                lcSqlstring += ResourceStringTable.ReadString(1787687);
                lcSqlstring += ResourceStringTable.ReadString(1787780);
                lcSqlstring += ResourceStringTable.ReadString(313858);
                lcSqlstring += ResourceStringTable.ReadString(1526704);
                lcSqlstring += ResourceStringTable.ReadString(1526659);
                lcSqlstring += ResourceStringTable.ReadString(1787881);
                lcSqlstring += ResourceStringTable.ReadString(1787926);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1787967);
                    lcSqlstring += ResourceStringTable.ReadString(1788008);
                }
                if (tnAngleselection == 2 || tnAngleselection == 4 || tnAngleselection == 6 || tnAngleselection == 8 || tnAngleselection == 22 || tnAngleselection == 24 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1788045);
                }
                lcSqlstring += ResourceStringTable.ReadString(783499);
                lcSqlstring += ResourceStringTable.ReadString(777809);
                lcSqlstring += ResourceStringTable.ReadString(1788090);
                lcSqlstring += ResourceStringTable.ReadString(1788828);
                lcSqlstring += ResourceStringTable.ReadString(1788222);
                lcSqlstring += ResourceStringTable.ReadString(1788828);
                lcSqlstring += ResourceStringTable.ReadString(119114);
                lcSqlstring += ResourceStringTable.ReadString(1788412);
                lcSqlstring += ResourceStringTable.ReadString(1788449);
                // From 1788865 on, the fixed fragments are the same for every mode apart from the
                // ten extra pieces for 31/32 just below.
                lcSqlstring += ResourceStringTable.ReadString(1788865);
                lcSqlstring += ResourceStringTable.ReadString(1788916);
                lcSqlstring += ResourceStringTable.ReadString(1789058);
                lcSqlstring += ResourceStringTable.ReadString(1789129);
                lcSqlstring += ResourceStringTable.ReadString(1789204);
                lcSqlstring += ResourceStringTable.ReadString(1789279);
                lcSqlstring += ResourceStringTable.ReadString(1789362);
                lcSqlstring += ResourceStringTable.ReadString(1789477);
                lcSqlstring += ResourceStringTable.ReadString(1789548);
                lcSqlstring += ResourceStringTable.ReadString(1789617);
                lcSqlstring += ResourceStringTable.ReadString(1789686);
                lcSqlstring += ResourceStringTable.ReadString(1789763);
                lcSqlstring += ResourceStringTable.ReadString(1789870);
                lcSqlstring += ResourceStringTable.ReadString(1789943);
                lcSqlstring += ResourceStringTable.ReadString(1790014);
                lcSqlstring += ResourceStringTable.ReadString(1790085);
                lcSqlstring += ResourceStringTable.ReadString(1790164);
                lcSqlstring += ResourceStringTable.ReadString(1790271);
                lcSqlstring += ResourceStringTable.ReadString(1790344);
                lcSqlstring += ResourceStringTable.ReadString(1790415);
                lcSqlstring += ResourceStringTable.ReadString(1790486);
                lcSqlstring += ResourceStringTable.ReadString(1790565);
                lcSqlstring += ResourceStringTable.ReadString(1790672);
                lcSqlstring += ResourceStringTable.ReadString(1790749);
                lcSqlstring += ResourceStringTable.ReadString(1790824);
                lcSqlstring += ResourceStringTable.ReadString(1790899);
                lcSqlstring += ResourceStringTable.ReadString(1790982);
                // Modes 31 and 32 add ten fragments here. Further down they skip 1795916–1796185
                // and the block with gcFirmnumber and the market date.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1791097);
                    lcSqlstring += ResourceStringTable.ReadString(1791174);
                    lcSqlstring += ResourceStringTable.ReadString(1791249);
                    lcSqlstring += ResourceStringTable.ReadString(1791324);
                    lcSqlstring += ResourceStringTable.ReadString(1791407);
                    lcSqlstring += ResourceStringTable.ReadString(1791522);
                    lcSqlstring += ResourceStringTable.ReadString(1791609);
                    lcSqlstring += ResourceStringTable.ReadString(1791694);
                    lcSqlstring += ResourceStringTable.ReadString(1791779);
                    lcSqlstring += ResourceStringTable.ReadString(1791872);
                }
                // The long run of fixed fragments that follows is identical for every mode. Mode
                // only matters at the firm, sub-branch and market-date insertions further down.
                lcSqlstring += ResourceStringTable.ReadString(46908);
                lcSqlstring += ResourceStringTable.ReadString(1792008);
                lcSqlstring += ResourceStringTable.ReadString(46987);
                lcSqlstring += ResourceStringTable.ReadString(1792081);
                lcSqlstring += ResourceStringTable.ReadString(1792158);
                lcSqlstring += ResourceStringTable.ReadString(1792225);
                lcSqlstring += ResourceStringTable.ReadString(1792300);
                lcSqlstring += ResourceStringTable.ReadString(1792379);
                lcSqlstring += ResourceStringTable.ReadString(1129991);
                lcSqlstring += ResourceStringTable.ReadString(1129890);
                lcSqlstring += ResourceStringTable.ReadString(1792462);
                lcSqlstring += ResourceStringTable.ReadString(1792571);
                lcSqlstring += ResourceStringTable.ReadString(1792674);
                lcSqlstring += ResourceStringTable.ReadString(1792779);
                lcSqlstring += ResourceStringTable.ReadString(1792874);
                lcSqlstring += ResourceStringTable.ReadString(1792991);
                lcSqlstring += ResourceStringTable.ReadString(1793116);
                lcSqlstring += ResourceStringTable.ReadString(1793221);
                lcSqlstring += ResourceStringTable.ReadString(1793314);
                lcSqlstring += ResourceStringTable.ReadString(1793401);
                lcSqlstring += ResourceStringTable.ReadString(1793488);
                lcSqlstring += ResourceStringTable.ReadString(1793575);
                lcSqlstring += ResourceStringTable.ReadString(1793668);
                lcSqlstring += ResourceStringTable.ReadString(1793749);
                lcSqlstring += ResourceStringTable.ReadString(1793838);
                lcSqlstring += ResourceStringTable.ReadString(1793907);
                lcSqlstring += ResourceStringTable.ReadString(1793974);
                lcSqlstring += ResourceStringTable.ReadString(1794041);
                lcSqlstring += ResourceStringTable.ReadString(1794116);
                lcSqlstring += ResourceStringTable.ReadString(1794215);
                lcSqlstring += ResourceStringTable.ReadString(1794292);
                lcSqlstring += ResourceStringTable.ReadString(1794367);
                lcSqlstring += ResourceStringTable.ReadString(1794442);
                lcSqlstring += ResourceStringTable.ReadString(1794525);
                lcSqlstring += ResourceStringTable.ReadString(1794642);
                lcSqlstring += ResourceStringTable.ReadString(1794739);
                lcSqlstring += ResourceStringTable.ReadString(1794840);
                lcSqlstring += ResourceStringTable.ReadString(1794951);
                lcSqlstring += ResourceStringTable.ReadString(1795117);
                lcSqlstring += ResourceStringTable.ReadString(1795206);
                lcSqlstring += ResourceStringTable.ReadString(1795299);
                lcSqlstring += ResourceStringTable.ReadString(1795406);
                lcSqlstring += ResourceStringTable.ReadString(1795560);
                lcSqlstring += ResourceStringTable.ReadString(1795746);
                // Modes outside 31/32 add three fragments here, and below them a firm clause and
                // the market date.
                if (tnAngleselection != 31 && tnAngleselection != 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1795916);
                    lcSqlstring += ResourceStringTable.ReadString(1795997);
                    lcSqlstring += ResourceStringTable.ReadString(1796185);
                }
                lcSqlstring += ResourceStringTable.ReadString(1796415);
                lcSqlstring += ResourceStringTable.ReadString(1796540);
                lcSqlstring += ResourceStringTable.ReadString(1796611);
                lcSqlstring += ResourceStringTable.ReadString(1796638);
                lcSqlstring += ResourceStringTable.ReadString(1796695);
                lcSqlstring += ResourceStringTable.ReadString(1796806);
                lcSqlstring += ResourceStringTable.ReadString(1796911);
                lcSqlstring += ResourceStringTable.ReadString(1797012);
                lcSqlstring += ResourceStringTable.ReadString(1797129);
                lcSqlstring += ResourceStringTable.ReadString(1797234);
                lcSqlstring += ResourceStringTable.ReadString(1797343);
                lcSqlstring += ResourceStringTable.ReadString(1797448);
                lcSqlstring += ResourceStringTable.ReadString(1797505);
                lcSqlstring += ResourceStringTable.ReadString(1797679);
                lcSqlstring += ResourceStringTable.ReadString(1797841);
                lcSqlstring += ResourceStringTable.ReadString(1797997);
                lcSqlstring += ResourceStringTable.ReadString(1798167);
                lcSqlstring += ResourceStringTable.ReadString(1798337);
                lcSqlstring += ResourceStringTable.ReadString(1798519);
                lcSqlstring += ResourceStringTable.ReadString(1798697);
                lcSqlstring += ResourceStringTable.ReadString(1798762);
                lcSqlstring += ResourceStringTable.ReadString(1798984);
                lcSqlstring += ResourceStringTable.ReadString(1799188);
                lcSqlstring += ResourceStringTable.ReadString(1799384);
                lcSqlstring += ResourceStringTable.ReadString(1799616);
                lcSqlstring += ResourceStringTable.ReadString(1799830);
                lcSqlstring += ResourceStringTable.ReadString(1800044);
                lcSqlstring += ResourceStringTable.ReadString(1800266);
                lcSqlstring += ResourceStringTable.ReadString(1800331);
                lcSqlstring += ResourceStringTable.ReadString(1800601);
                lcSqlstring += ResourceStringTable.ReadString(1800847);
                lcSqlstring += ResourceStringTable.ReadString(1801083);
                lcSqlstring += ResourceStringTable.ReadString(1801363);
                lcSqlstring += ResourceStringTable.ReadString(1801619);
                lcSqlstring += ResourceStringTable.ReadString(1801877);
                if (tnAngleselection != 31 && tnAngleselection != 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1802145);
                    // For these modes the firm is always gcFirmnumber, whatever tcFirmfilter
                    // holds.
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1802240) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstring += ResourceStringTable.ReadString(1802325);
                    // tdMarketdate is formatted with format string 6135 under
                    // CultureInfo.InvariantCulture, so the SQL text does not change with the
                    // machine's regional settings. 6156 closes the value. Only modes outside 31/32
                    // use the date at all.
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1802599) + tdMarketdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                }
                lcSqlstring += ResourceStringTable.ReadString(1802696);
                lcSqlstring += ResourceStringTable.ReadString(1802755);
                // For 31/32, an empty firm filter inlines gcFirmnumber, and a non-empty one
                // switches to a fixed fragment that does not contain the list. All other modes
                // inline gcFirmnumber whatever tcFirmfilter holds. The next three firm blocks
                // follow the same pattern.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1803023) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1803082);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1803023) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring += ResourceStringTable.ReadString(1803372);
                lcSqlstring += ResourceStringTable.ReadString(1803433);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1803727) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1803788);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1803727) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring += ResourceStringTable.ReadString(1804080);
                lcSqlstring += ResourceStringTable.ReadString(1804165);
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1804475) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1804560);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1804475) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                // gnFinancialyear is compared again here behind 1804876, in the same block that
                // contains the third firm pattern above.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1804876) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstring += ResourceStringTable.ReadString(1804979);
                lcSqlstring += ResourceStringTable.ReadString(1805014);
                // lcSubbranchfilter is attached directly after this financial-year comparison.
                // When it is empty, nothing follows the 13298 closer.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(548668) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcSubbranchfilter;
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1805296) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1805353);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1805296) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring += ResourceStringTable.ReadString(1805641);
                lcSqlstring += ResourceStringTable.ReadString(1805684);
                lcSqlstring += ResourceStringTable.ReadString(1805779);
                lcSqlstring += ResourceStringTable.ReadString(1805880);
                // In this block, 31/32 with a firm filter inline the escaped list behind 1805990,
                // joined by 1806041, instead of a fixed fragment. Other modes still use
                // gcFirmnumber.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1805933) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1805990) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1806041)) + ResourceStringTable.ReadString(1158);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1805933) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring += ResourceStringTable.ReadString(1806086);
                lcSqlstring += ResourceStringTable.ReadString(1806177);
                lcSqlstring += ResourceStringTable.ReadString(1281987);
                lcSqlstring += ResourceStringTable.ReadString(1806284);
                lcSqlstring += ResourceStringTable.ReadString(1806359);
                lcSqlstring += ResourceStringTable.ReadString(1806611);
                lcSqlstring += ResourceStringTable.ReadString(1806743);
                lcSqlstring += ResourceStringTable.ReadString(1806905);
                // The same list-inlining choice as above, here with fragments 1807079 and joiner
                // 1807158.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1806998) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1807079) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1807158)) + ResourceStringTable.ReadString(1158);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1806998) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1807203) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // The escaped tcClientfilter is used once more here, behind 1807288 and joined by
                // 1807331. This is separate from lcClientfilter and has no branch prefix.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1807288) + tcClientfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1807331)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlstring += ResourceStringTable.ReadString(1807372);
                lcSqlstring += ResourceStringTable.ReadString(1807485);
                lcSqlstring += ResourceStringTable.ReadString(1807526);
                lcSqlstring += ResourceStringTable.ReadString(1807804);
                lcSqlstring += ResourceStringTable.ReadString(1808056);
                // Unlike the earlier firm blocks, modes outside 31/32 use 1808659 here, not the
                // fragment the empty-filter 31/32 case uses (1808248). A non-empty filter in 31/32
                // gives the fixed fragment 1808343.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    if (tcFirmfilter == string.Empty)
                    {
                        lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1808248) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    else
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1808343);
                    }
                }
                else
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1808659) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1808750) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstring += ResourceStringTable.ReadString(1808849);
                // The criteria picks a closing condition only for modes below 9, and the check at
                // the top guarantees that one of these three branches matches there. Two of the
                // values share 1808954 and differ in the second fragment; the third uses its own
                // pair. Modes 9 and above get no criteria condition.
                if (tnAngleselection < 9)
                {
                    if (tcShortagecriteria == ResourceStringTable.ReadString(1763889))
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1808954);
                        lcSqlstring += ResourceStringTable.ReadString(1809116);
                    }
                    else if (tcShortagecriteria == ResourceStringTable.ReadString(1763915))
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1808954);
                        lcSqlstring += ResourceStringTable.ReadString(1809235);
                    }
                    else if (tcShortagecriteria == ResourceStringTable.ReadString(1763898))
                    {
                        lcSqlstring += ResourceStringTable.ReadString(1809413);
                        lcSqlstring += ResourceStringTable.ReadString(1809575);
                    }
                }
                lcSqlstring += ResourceStringTable.ReadString(290793);
                // Modes 31/32 end with a single fragment. Other modes end with a longer tail that
                // repeats the fifth-section fragments 1789870 through 1790899, with three pieces
                // swapped.
                if (tnAngleselection == 31 || tnAngleselection == 32)
                {
                    lcSqlstring += ResourceStringTable.ReadString(1809751);
                }
                else
                {
                    lcSqlstring += ResourceStringTable.ReadString(1050026);
                    lcSqlstring += ResourceStringTable.ReadString(1789870);
                    lcSqlstring += ResourceStringTable.ReadString(1789943);
                    lcSqlstring += ResourceStringTable.ReadString(1790014);
                    lcSqlstring += ResourceStringTable.ReadString(1790085);
                    lcSqlstring += ResourceStringTable.ReadString(1809786);
                    lcSqlstring += ResourceStringTable.ReadString(1790271);
                    lcSqlstring += ResourceStringTable.ReadString(1790344);
                    lcSqlstring += ResourceStringTable.ReadString(1790415);
                    lcSqlstring += ResourceStringTable.ReadString(1790486);
                    lcSqlstring += ResourceStringTable.ReadString(1809867);
                    lcSqlstring += ResourceStringTable.ReadString(1790672);
                    lcSqlstring += ResourceStringTable.ReadString(1790749);
                    lcSqlstring += ResourceStringTable.ReadString(1790824);
                    lcSqlstring += ResourceStringTable.ReadString(1790899);
                    lcSqlstring += ResourceStringTable.ReadString(1809948);
                    lcSqlstring += ResourceStringTable.ReadString(1810033);
                }
                // The whole statement runs in one Fill. A database error surfaces as an exception
                // in the catch block, which logs the complete SQL text.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(lotmpComp);
                // An empty result is an error only for modes up to 20. Example: mode 7 with no
                // rows returns null with message 773082, while mode 23 with no rows goes on and
                // returns an empty table, because the merge loop does nothing for zero rows.
                if (lotmpComp.Rows.Count == 0 && tnAngleselection <= 20)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(773082);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // For every mode except 31 and 32, rows are folded into text stored in column
                // 1563988. Rows that pass the checks below are grouped by the 171164 value and,
                // inside that, by the combination of 169592, 171652 and 169611. The text for one
                // run of a 171164 value is stored on the last row of that run.
                if (tnAngleselection != 31 && tnAngleselection != 32)
                {
                    // lcexisting holds the current 171164 value, lcnewgroup, lcSettlement and
                    // liRec hold the current sub-group key, and lcnew holds the text being built.
                    // They carry over between rows, so grouping works only on runs of equal
                    // adjacent values in query order.
                    string lcexisting = string.Empty;
                    string lcnewgroup = string.Empty;
                    string lcSettlement = string.Empty;
                    int liRec = 0;
                    string lcnew = string.Empty;
                    int lnmerge = 0;
                    for (lnmerge = 0; lnmerge <= lotmpComp.Rows.Count - 1; lnmerge++)
                    {
                        DataRow loRow = lotmpComp.Rows[lnmerge];
                        // Only rows with a non-empty 294159 value and a 1810082 value equal to
                        // 169634 take part. Any other row stores pending text on the row before it
                        // and clears lcnew.
                        if (!string.IsNullOrEmpty(Convert.ToString(loRow[ResourceStringTable.ReadString(294159)])))
                        {
                            if (Convert.ToString(loRow[ResourceStringTable.ReadString(1810082)]) == ResourceStringTable.ReadString(169634))
                            {
                                // The outer test fires when the 171164 value or any part of the
                                // sub-group key changes. liRec is compared through
                                // Convert.ToInt32, so a DBNull 169611 value throws and ends in the
                                // catch block.
                                if (lcexisting != Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]) || lcnewgroup != Convert.ToString(loRow[ResourceStringTable.ReadString(169592)])
                                     || lcSettlement != Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]) || liRec != Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)]))
                                {
                                    // Two output formats. If company details have no row, or a
                                    // blank 1563988 template, a built-in layout with resource
                                    // labels is used. Otherwise the template from company details
                                    // is filled in. The choice is evaluated again for every row.
                                    if (lotmpCompanydetails.Rows.Count == 0 || string.IsNullOrWhiteSpace(Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1563988)])))
                                    {
                                        // When the 171164 value changes, the previous run's text
                                        // is stored on the previous row, and a header is started
                                        // from the new value and the trimmed criteria. Example:
                                        // for rows K1, K1, K2, at the third row the K1 text is
                                        // stored on the second row and lcnew restarts for K2.
                                        if (lcexisting != Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]))
                                        {
                                            if (!string.IsNullOrEmpty(lcexisting))
                                            {
                                                // lnmerge - 1 is valid here because lcexisting
                                                // becomes non-empty only after an earlier row has
                                                // set it.
                                                lotmpComp.Rows[lnmerge - 1][ResourceStringTable.ReadString(1563988)] = lcnew;
                                            }
                                            lcnew = ResourceStringTable.ReadString(1810099) + Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]) + lcLinebreak;
                                            lcnew = lcnew + ResourceStringTable.ReadString(1810110) + tcShortagecriteria.Trim() + lcLinebreak;
                                            lcexisting = Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]);
                                        }
                                        if (lcnewgroup != Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]) || lcSettlement != Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]) || liRec != Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)]))
                                        {
                                            // The sub-group line joins group, settlement and the
                                            // integer 169611 value with 13298, after label
                                            // 1810197. Example: values G1, S1 and 3 give 1810197,
                                            // G1, 13298, S1, 13298, 3 and the line break. The
                                            // three tracking values are updated, so later rows of
                                            // the same sub-group add only detail lines.
                                            lcnew = lcnew + ResourceStringTable.ReadString(1810197) + Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim() + ResourceStringTable.ReadString(13298) + Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim() + ResourceStringTable.ReadString(13298) + Convert.ToString(Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)])) + lcLinebreak;
                                            lcnewgroup = Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]);
                                            lcSettlement = Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]);
                                            liRec = Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)]);
                                        }
                                    }
                                    else
                                    {
                                        // Template format. Before moving to a new 171164 value,
                                        // the trailer from company-details column 1810208 is added
                                        // to the previous run's text. The header is then rebuilt
                                        // from template 1810243, with placeholders 1564382 and
                                        // 1564387 replaced by trimmed row values and 1564345
                                        // replaced by 1564348 throughout.
                                        if (lcexisting != Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]))
                                        {
                                            if (!string.IsNullOrEmpty(lcexisting))
                                            {
                                                lcnew = lcnew + Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1810208)]);
                                                lotmpComp.Rows[lnmerge - 1][ResourceStringTable.ReadString(1563988)] = lcnew;
                                            }
                                            lcnew = Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1810243)]).Replace(ResourceStringTable.ReadString(1564382), Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]).Trim());
                                            lcnew = (lcnew.Replace(ResourceStringTable.ReadString(1564387), Convert.ToString(loRow[ResourceStringTable.ReadString(1564402)]).Trim()) + lcLinebreak).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                            lcexisting = Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]);
                                        }
                                        if (lcnewgroup != Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]) || lcSettlement != Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]) || liRec != Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)]))
                                        {
                                            // If the text still holds group placeholder 1564357,
                                            // the sub-group values are substituted into it.
                                            // Otherwise a built-in sub-group line is added, but
                                            // only when an earlier sub-group exists. lcnewgroup is
                                            // not cleared when the 171164 value changes, so only
                                            // the first group in the table, or a group whose own
                                            // value is empty, gets no line.
                                            if (lcnew.IndexOf(ResourceStringTable.ReadString(1564357)) >= 0)
                                            {
                                                lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564357), Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                                lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564362), Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                                lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564367), Convert.ToString(loRow[ResourceStringTable.ReadString(169611)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                            }
                                            else if (!string.IsNullOrEmpty(lcnewgroup))
                                            {
                                                lcnew = lcnew + ResourceStringTable.ReadString(1810197) + Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim() + ResourceStringTable.ReadString(13298) + Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim() + ResourceStringTable.ReadString(13298) + Convert.ToString(Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)])) + lcLinebreak;
                                            }
                                            lcnewgroup = Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]);
                                            lcSettlement = Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]);
                                            liRec = Convert.ToInt32(loRow[ResourceStringTable.ReadString(169611)]);
                                        }
                                    }
                                }
                                // Each qualifying row adds one detail entry. In the built-in
                                // format this is three labelled lines; the last shows the absolute
                                // value of 1810366, so a negative -25 is written as 25. continue
                                // then skips the store step at the end of the loop body.
                                if (lotmpCompanydetails.Rows.Count == 0 || string.IsNullOrWhiteSpace(Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1563988)])))
                                {
                                    lcnew = lcnew + (ResourceStringTable.ReadString(1810278) + Convert.ToString(loRow[ResourceStringTable.ReadString(171631)]).Trim() + lcLinebreak
                                        + ResourceStringTable.ReadString(1810301) + Convert.ToString(loRow[ResourceStringTable.ReadString(1810324)]) + lcLinebreak
                                        + ResourceStringTable.ReadString(1810343) + Convert.ToString(Math.Abs(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1810366)]))) + lcLinebreak).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                    continue;
                                }
                                // Template format: 1564372 and 1564377 in the 1563988 template are
                                // filled from the row. Here the signed 1810366 value is used, so
                                // -25 stays -25, unlike in the built-in format.
                                lcnew = lcnew + Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1563988)]).Replace(ResourceStringTable.ReadString(1564372), Convert.ToString(loRow[ResourceStringTable.ReadString(171631)]).Trim());
                                lcnew = (lcnew.Replace(ResourceStringTable.ReadString(1564377), Convert.ToString(Convert.ToDouble(loRow[ResourceStringTable.ReadString(1810366)])).Trim()) + lcLinebreak).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                // Any remaining placeholders are filled only if present, each
                                // followed by the same 1564345 to 1564348 swap. This lets the
                                // detail template also carry group, settlement, 169611 and header
                                // values.
                                if (lcnew.IndexOf(ResourceStringTable.ReadString(1564357)) != -1)
                                {
                                    lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564357), Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                }
                                if (lcnew.IndexOf(ResourceStringTable.ReadString(1564362)) != -1)
                                {
                                    lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564362), Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                }
                                if (lcnew.IndexOf(ResourceStringTable.ReadString(1564367)) != -1)
                                {
                                    lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564367), Convert.ToString(loRow[ResourceStringTable.ReadString(169611)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                }
                                if (lcnew.IndexOf(ResourceStringTable.ReadString(1564382)) != -1)
                                {
                                    lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564382), Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                }
                                if (lcnew.IndexOf(ResourceStringTable.ReadString(1564387)) != -1)
                                {
                                    lcnew = lcnew.Replace(ResourceStringTable.ReadString(1564387), Convert.ToString(loRow[ResourceStringTable.ReadString(1564402)]).Trim()).Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                                }
                                // continue keeps qualifying rows away from the store step below,
                                // so text keeps building across consecutive qualifying rows.
                                continue;
                            }
                        }
                        // A row that does not qualify ends the current run, and the pending text
                        // goes onto the row before it. lcexisting is not cleared, so if the next
                        // qualifying row has the same 171164 value, no new header is started and
                        // lcnew restarts with detail lines only.
                        if (!string.IsNullOrEmpty(lcnew))
                        {
                            lotmpComp.Rows[lnmerge - 1][ResourceStringTable.ReadString(1563988)] = lcnew;
                            lcnew = string.Empty;
                        }
                    }
                    // After the loop, lnmerge equals Rows.Count, so lnmerge - 1 is the last row.
                    // If any row ever qualified, that row's column is set to whatever lcnew holds
                    // plus trailer 1810208. This happens in either format, and Rows[0] of company
                    // details is read here even in the built-in format.
                    if (!string.IsNullOrEmpty(lcexisting))
                    {
                        lcnew = lcnew + Convert.ToString(lotmpCompanydetails.Rows[0][ResourceStringTable.ReadString(1810208)]);
                        lotmpComp.Rows[lnmerge - 1][ResourceStringTable.ReadString(1563988)] = lcnew;
                    }
                    // Sorting happens after the merge, so message text is attached to rows in
                    // query order. ToTable copies the sorted view into a new table that replaces
                    // lotmpComp.
                    lotmpComp.DefaultView.Sort = ResourceStringTable.ReadString(1810385);
                    lotmpComp = lotmpComp.DefaultView.ToTable();
                }
                // GetFrame(1) is the immediate caller. When its method name, upper-cased and
                // trimmed, equals resource 1810494, the connection is left open for that caller.
                // Any other caller gets it closed before the table is returned.
                var loStacktrace = new StackTrace();
                if (loStacktrace.GetFrame(1).GetMethod().Name.ToUpper().Trim() != ResourceStringTable.ReadString(1810494))
                {
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                }
                // Another ToTable copy is returned. For 31/32 it holds the unsorted query result;
                // for other modes, the already sorted table.
                return lotmpComp.DefaultView.ToTable();
            }

            catch (Exception aerr)
            {
                // Line-number recovery. Only when pattern 16693 matches the stack trace at a
                // position after its start is lcLinenumber taken as the rest of the trace from six
                // characters past where marker 16704 begins. Otherwise it stays empty.
                string lcLinenumber;
                lcLinenumber = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(aerr.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(aerr.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {

                        lcLinenumber = aerr.StackTrace.Substring(aerr.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }
                // The message combines the exception text, this method's name and any recovered
                // line number. It replaces whatever an earlier step had put in gcErrormessage.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + aerr.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;
                // The log gets the method name, stack trace, composed message and lcSqlstring as
                // far as it was built, so a failure during assembly logs a partial statement and a
                // failure in Fill logs the full one.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, aerr.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), lcSqlstring);
                // The connection is closed on every caught failure, and null is returned as on the
                // validation paths, so callers test only for null and read gcErrormessage.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) loVelmera.gcConn.Close();
                return null;
            }
        }
    }
}
