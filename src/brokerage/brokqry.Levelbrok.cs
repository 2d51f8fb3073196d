/*
 * Builds one large Oracle SQL query from text fragments looked up by numeric id, splices in filter
 * clauses taken from the caller's parameters and the session state held in loVelmera, runs it
 * through an OracleDataAdapter and returns the filled DataTable. Levelbrok first checks that the
 * connection is already open and that the process bitness matches the operating system. It then
 * builds branch, exchange, book type, settlement, firm, transaction-type, zone and region filter
 * strings. These are joined in a fixed order: master sections, four select blocks and an outer
 * summary. Each select block reuses the same filter strings, with one fragment swapped by Replace
 * so the clause fits that block. Failures come back to the caller as a null return plus text in
 * loVelmera.gcErrormessage, not as exceptions.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Brokerage;
using Velmera;
using Oracle.DataAccess.Client;

namespace brokerage
{
    public partial class brokqry
    {

        /// <summary>
        /// Returns the filled table and sets gcErrormessage to "OK" on success. It returns null
        /// when the connection is not open, when a 32-bit process runs on a 64-bit system, or when
        /// any exception is raised while building or running the query. The connection must be
        /// opened by the caller, because this method never opens it and closes it on some failures.
        /// </summary>
        public DataTable Levelbrok(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, string tcTransactiontype, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter, branomex loVelmera)
        {
            // lcSql is declared outside the try block so the catch block can log whatever part of
            // the query had been built when the failure happened.
            var lcSql = string.Empty;
            string lcBranch;
            string lcExchange;
            string lcBooktype;
            string lcClient;
            string lcFirmnumber;
            string lcBrokerage;
            DataTable loDatatableforhajirinfo;

            try
            {
                #region Connection

                // On a closed connection the error text is appended to any message already in
                // gcErrormessage, while the bitness check below overwrites it. In this case the
                // connection is left as it was.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + Fragment(329329);
                    return null;
                }

                // A 32-bit process on a 64-bit system is rejected before any SQL is built, and the
                // open connection is closed first. The caller therefore has to reopen it before
                // trying again.
                if ((Environment.Is64BitOperatingSystem))
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = Fragment(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                #endregion

                // Every filter starts empty, so any condition below that is not met adds nothing
                // to the SQL text.
                lcBranch = string.Empty;
                lcExchange = string.Empty;
                lcBooktype = string.Empty;
                lcClient = string.Empty;
                lcFirmnumber = string.Empty;
                lcBrokerage = string.Empty;
                loDatatableforhajirinfo = new DataTable();

                lcBranch = "";
                string lcOuter = string.Empty;

                // The session branch restriction is built only when the first character of
                // gcBranchid matches fragment 326 and the whole id differs from fragment 329.
                // Otherwise lcBranch stays empty unless the caller's branch filter at
                // tnEntirebranch adds to it. An empty gcBranchid makes Substring throw, which ends
                // in the catch block and a null return.
                if (loVelmera.gcBranchid.Substring(0, 1) == Fragment(326))
                {
                    if (loVelmera.gcBranchid != Fragment(329))
                    {
                        // gnSubho equal to 1 selects restriction by a list of sub-branches. Any
                        // other value restricts to the single gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnLoop = 1;
                            // Lists of at most 75 entries, or any list when gnIndividuallogin is
                            // 1, are written into the SQL entry by entry. Longer lists go through
                            // the firm-number and user-id form further down, so the query text
                            // does not grow with the list.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            {
                                lcBranch = Fragment(403);
                                lnLoop = 0;
                                // Each entry is wrapped in fragments 92134 and 386. When the next
                                // slot is non-blank, separator 391 follows. When the next slot is
                                // blank, closing fragment 400 is added and the loop stops, so
                                // trailing blank slots end the list. Example: entries A, B and a
                                // blank give 403, A, 391, B, 400.
                                for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchho.Length - 1; lnLoop++)
                                {
                                    lcBranch = lcBranch + Fragment(92134) + loVelmera.gaSubbranchho[lnLoop] + Fragment(386);
                                    if ((lnLoop + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[lnLoop + 1].Trim() != string.Empty)
                                        {
                                            lcBranch += Fragment(391);
                                        }
                                        else
                                        {
                                            lcBranch += Fragment(400);
                                            break;
                                        }
                                    }
                                }


                                if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                                {
                                    lnLoop = 0;
                                    lcOuter += Fragment(403);
                                    lnLoop = 0;
                                    for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchcode.Length - 1; lnLoop++)
                                    {
                                        if (loVelmera.gnFamilyfilter == 1)
                                            lcOuter = lcOuter + Fragment(416) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnSubFamilyfilter == 1)
                                            lcOuter = lcOuter + Fragment(449) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnDealerfilter == 1)
                                            lcOuter = lcOuter + Fragment(488) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnCurDealerfilter == 1)
                                            lcOuter = lcOuter + Fragment(529) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnCrossdealerfilter == 1)
                                            lcOuter = lcOuter + Fragment(488) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(174760) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnTeamleaderfilter == 1)
                                            lcOuter = lcOuter + Fragment(578) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else if (loVelmera.gnIntroducerfilter == 1)
                                            lcOuter = lcOuter + Fragment(621) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);
                                        else
                                            lcOuter = lcOuter + Fragment(672) + loVelmera.gaSubbranchcode[lnLoop] + Fragment(386);

                                        if ((lnLoop + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                        {
                                            if (loVelmera.gaSubbranchcode[lnLoop + 1].Trim() != string.Empty)
                                            {
                                                lcOuter += Fragment(391);
                                            }
                                            else
                                            {
                                                lcOuter += Fragment(400);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For long lists the set of branches is chosen by gcFirmnumber and
                                // gcUserid instead of being listed in the query. Both values are
                                // inserted into the text without quote escaping.
                                lcBranch = Fragment(572326);
                                lcBranch = lcBranch + Fragment(174369) + loVelmera.gcFirmnumber + Fragment(174442) + loVelmera.gcUserid + Fragment(386);
                                lcBranch += Fragment(174503);
                            }
                        }
                        else
                        {
                            // Restricts to the one branch code held in the session.
                            lcBranch = Fragment(92167) + loVelmera.gcBranchcode + Fragment(386);
                        }
                    }
                }

                // Every caller-supplied list filter follows the same pattern. Single quotes are
                // doubled, fragment 809 is replaced with a filter-specific joiner, and the result
                // is wrapped in an opening fragment and the closing fragment 1158. A null, empty
                // or whitespace exchange code adds no restriction.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                {
                    lcExchange = Fragment(329659) + EscapeQuotes(tcExchangecode).Replace(Fragment(809), Fragment(373287)) + Fragment(1158);
                }

                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                {
                    // The book-type filter is kept only when neither tnEntireexchange nor
                    // tnEntirebooktype is set. When either is non-zero it is empty even if a code
                    // was supplied.
                    lcBooktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? Fragment(330016) + EscapeQuotes(tcBooktypecode).Replace(Fragment(809), Fragment(330071)) + Fragment(1158) : "";
                }

                lcClient = "";
                // A settlement range is added only when tnEntireexchange is 0 and the absolute
                // value of tnAngleselection is not 6, so both 6 and -6 skip it.
                if (tnEntireexchange == 0)
                {
                    if (Math.Abs(tnAngleselection) != 6)
                    {
                        // Equal bounds use the single-value form. For example, 5 and 5 give 373344
                        // + 5 + 13298, while 5 and 9 give 331383 + 5 + 331436 + 9 + 13298.
                        if (tnStartsettlement == tnEndSettlement)
                        {
                            lcClient = Fragment(373344) + tnStartsettlement + Fragment(13298);
                        }
                        else
                        {
                            lcClient = Fragment(331383) + tnStartsettlement + Fragment(331436) + tnEndSettlement + Fragment(13298);
                        }
                    }
                }

                // When tnIgnorefirmnumber is 0 the query is limited to the session firm. Any other
                // value uses the caller's tcFirmFilter list instead. A null tcFirmFilter in that
                // case passes through EscapeQuotes as null, so Replace throws and the method
                // returns null through the catch block.
                lcFirmnumber = tnIgnorefirmnumber == 0 ? Fragment(331984) + loVelmera.gcFirmnumber + Fragment(386) : Fragment(331860) + EscapeQuotes(tcFirmFilter).Replace(Fragment(809), Fragment(331923)) + Fragment(1158);
                lcBrokerage = "";
                // Four transaction types each map to their own brokerage fragment. Any other
                // value, including null, leaves lcBrokerage empty and adds no restriction. The ==
                // comparison is case-sensitive.
                if (tcTransactiontype == Fragment(533299))
                {
                    lcBrokerage = Fragment(544533);
                }
                else if (tcTransactiontype == Fragment(533312))
                {
                    lcBrokerage = Fragment(544598);
                }
                else if (tcTransactiontype == Fragment(533319))
                {
                    lcBrokerage = Fragment(544663);
                }
                else if (tcTransactiontype == Fragment(167919))
                {
                    lcBrokerage = Fragment(572500);
                }

                string lcZonePrimaryfilter = string.Empty;
                string lcRegionPrimaryfilter = string.Empty;
                // The zone filter applies when tnEntireZone is 0 and needs a non-null
                // tcZonefilter, since Replace on null throws. In every block, zone and region
                // clauses are appended right after tcMainstring.
                if (tnEntireZone == 0)
                {
                    lcZonePrimaryfilter = Fragment(297723) + EscapeQuotes(tcZonefilter).Replace(Fragment(809), Fragment(297784)) + Fragment(1158);
                }
                // The region filter is built the same way whenever tnEntireregion is 0, whatever
                // the zone setting is.
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        lcRegionPrimaryfilter = Fragment(297843) + EscapeQuotes(tcRegionfilter).Replace(Fragment(809), Fragment(297906)) + Fragment(1158);
                    }
                    else
                    {
                        lcRegionPrimaryfilter = Fragment(297843) + EscapeQuotes(tcRegionfilter).Replace(Fragment(809), Fragment(297906)) + Fragment(1158);
                    }
                }

                // The caller's branch filter is appended to the session restriction built above,
                // so both apply together when both are present.
                if (tnEntirebranch == 0)
                {
                    lcBranch = lcBranch + Fragment(297967) + EscapeQuotes(tcBranchfilter).Replace(Fragment(809), Fragment(298008)) + Fragment(1158);
                }

                // This firm clause variant, with fragment 353198 replaced by 573761, is the one
                // used in the four master sections below.
                string lcFirmforcompany = lcFirmnumber.Replace(Fragment(353198), Fragment(573761));

                // Settlement and client masters
                lcSql = AppendFragments(lcSql, 572587, 572628, 572707, 572790, 572841, 572904, 572983, 573076, 573183, 573286, 573355);
                // Each master section gets the branch restriction, the session financial year and
                // the firm clause, in that order.
                lcSql = lcSql + Fragment(573466) + lcBranch;
                lcSql = lcSql + Fragment(573569) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = lcSql + Fragment(573666) + lcFirmforcompany;
                lcSql = AppendFragments(lcSql, 573766, 573791, 573870, 573953, 572841, 574004, 574085, 574180, 574263, 574370, 573286, 573355);
                lcSql = lcSql + Fragment(573466) + lcBranch;
                lcSql = lcSql + Fragment(573569) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = lcSql + Fragment(573666) + lcFirmforcompany;
                lcSql = AppendFragments(lcSql, 573766, 574473, 572707, 574552, 572841, 574603, 574678, 574765, 574842, 574943, 575040, 575105);
                lcSql = lcSql + Fragment(575210) + lcBranch;
                lcSql = lcSql + Fragment(575307) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = lcSql + Fragment(575398) + lcFirmforcompany;
                lcSql = AppendFragments(lcSql, 573766, 575489, 575568, 575651, 572841, 574603, 575702, 575785, 575856, 575951, 575040, 576042);
                lcSql = lcSql + Fragment(576141) + lcBranch;
                lcSql = lcSql + Fragment(576232) + loVelmera.gnFinancialyear + Fragment(13298);
                // Fragment 576396 closes the last master section before the select blocks begin.
                lcSql = lcSql + Fragment(576317) + lcFirmforcompany + Fragment(576396);

                // First select block
                lcSql = AppendFragments(lcSql, 576405, 576438, 576527, 576608, 576705, 576824, 576943, 577054, 577169, 577305,
                    577432, 577564, 577696, 577844, 578000, 578099, 578182, 578265, 578348, 578431,
                    578530, 578645, 578752, 578859, 578982, 579077, 579164, 579267, 579362, 579449,
                    579552, 579647, 579750, 579869, 579980, 580083, 580202, 580313, 580408, 580519,
                    580544, 580653, 580752, 580855, 580892, 166694, 580923, 580978, 581085, 581184,
                    581301, 580519, 580544, 581396, 581544, 581651, 581764, 580892, 166694, 581817,
                    581876, 581971, 582040, 582131, 582254, 582373, 582494, 582617, 582753, 582889,
                    583029, 583171, 583329, 583495, 583602, 583713, 583824, 583933);
                // A tnAngleselection of exactly 1 picks one fragment and every other value picks
                // the alternative. The same choice is repeated in each of the four select blocks.
                lcSql += tnAngleselection == 1 ? Fragment(584042) : Fragment(584117);
                lcSql = AppendFragments(lcSql, 584198, 584247, 73403, 73348, 584374, 584461, 584536, 584661, 29083, 584805,
                    584949, 585026, 585125, 585204, 585251, 585411, 585536, 585651, 73403, 585704,
                    585791, 584198, 584247, 584374, 584461, 584536, 584661, 29083, 584805, 584949,
                    585026, 73348, 73403, 585860, 585204, 585251, 585943, 586068, 585651, 586181,
                    586238, 586329, 586392, 586451, 586518, 586581, 586640, 586707, 586770, 586837,
                    586912, 586983, 587050, 587125, 587196, 587269, 587360, 587437, 587567, 587713,
                    585204, 587834, 586068, 585651, 586181, 587994, 588079, 588148, 588213, 588280,
                    588359, 588440, 588521, 588620);
                // Dates are formatted with format fragment 6135 under the invariant culture, so
                // the literal text does not change with the thread's culture settings.
                lcSql = lcSql + Fragment(588715) + tdStartdate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                lcSql = lcSql + Fragment(588806) + tdEnddate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                // The shared filter strings are retargeted to this block by replacing fragment
                // 353198 (79896 for lcBranch) with fragment 353032. If a filter's text does not
                // contain the target fragment, it is appended unchanged.
                lcSql = lcSql + lcFirmnumber.Replace(Fragment(353198), Fragment(353032)) + lcBranch.Replace(Fragment(79896), Fragment(353032));
                lcSql += lcExchange.Replace(Fragment(353198), Fragment(353032));
                lcSql += lcBooktype.Replace(Fragment(353198), Fragment(353032));
                lcSql += lcClient.Replace(Fragment(353198), Fragment(353032));
                lcSql += lcBrokerage.Replace(Fragment(353198), Fragment(353032));
                lcSql = AppendFragments(lcSql, 588905, 589053, 589183, 589292);
                // The financial-year condition reads loVelmera.gnFinancialyear, which is shared
                // with the master sections and every other block.
                lcSql = lcSql + Fragment(589405) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = AppendFragments(lcSql, 589500, 589621, 589744, 589859, 590003, 590133);
                // tcMainstring is appended as received, followed by the zone and region clauses
                // built earlier.
                lcSql = lcSql + Fragment(590295) + tcMainstring + lcZonePrimaryfilter + lcRegionPrimaryfilter;
                lcSql += Fragment(590441);
                // The value 1001 adds an extra trailing fragment to each of the four blocks.
                if (tnAngleselection == 1001)
                {
                    lcSql += Fragment(590528);
                }

                // Second select block
                lcSql = AppendFragments(lcSql, 590605, 590686, 590737, 591015, 591118, 591191, 591290, 591417, 591540, 591665,
                    591792, 591932, 592072, 592216, 592362, 592524, 592694, 592805, 592920, 593035,
                    593148);
                lcSql += tnAngleselection == 1 ? Fragment(593261) : Fragment(593340);
                lcSql = AppendFragments(lcSql, 593427, 593496, 593573, 593646, 593719, 593800, 593867, 593918, 594090, 594266,
                    594317, 594372, 594475, 594542, 594667, 594748, 594863, 594988, 595091, 595259,
                    595435, 595560, 595687, 595754, 593867, 593918, 595831, 596003, 596167, 594266,
                    594317, 596282, 596446, 596531, 593867, 593918, 594090, 594266, 594317, 594372,
                    594475, 594475, 594542, 594667, 594748, 594863, 594988, 595091, 595259, 595435,
                    596598, 596725, 593867, 593918, 595831, 596003, 596802, 594266, 594317, 596915,
                    597014, 597087, 597229, 597087, 597302, 597401, 597543, 597628, 593867, 593918,
                    594090, 594372, 594475, 594542, 594667, 594748, 594863, 594988, 595091, 595259,
                    595435, 595560, 595687, 597695, 594266, 597750, 593867, 597835, 597950, 598063,
                    598176, 598293, 596802, 596282, 594317, 594266, 598461, 598554, 593867, 593918,
                    594090, 594372, 594475, 594475, 594542, 594667, 594748, 594863, 594988, 595091,
                    595259, 595435, 596598, 597695, 594266, 598629, 593867, 597835, 597950, 598063,
                    598176, 598293, 596167, 596915, 597014, 597087, 597229, 597087, 597302, 597401,
                    594317, 594266, 598714, 598807, 598882, 598987, 599048, 599143, 599246, 599327,
                    599473, 599625, 599730, 599868, 599961, 598987, 600028, 600135, 600210, 600331,
                    600426, 600590, 600426, 600685, 600806, 600972, 601089, 601162, 601231, 601302,
                    601397, 601494, 601587, 601680, 601791);
                lcSql = lcSql + Fragment(601898) + tdStartdate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                lcSql = lcSql + Fragment(602003) + tdEnddate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                // This is the same retargeting as in the first block, using fragment 353045 as the
                // replacement.
                lcSql = lcSql + lcFirmnumber.Replace(Fragment(353198), Fragment(353045)) + lcBranch.Replace(Fragment(79896), Fragment(353045));
                lcSql += lcExchange.Replace(Fragment(353198), Fragment(353045));
                lcSql += lcBooktype.Replace(Fragment(353198), Fragment(353045));
                lcSql += lcClient.Replace(Fragment(353198), Fragment(353045));
                lcSql += lcBrokerage.Replace(Fragment(353198), Fragment(353045));
                lcSql = AppendFragments(lcSql, 602108, 602242, 602353, 602480, 602591, 602708);
                lcSql = lcSql + Fragment(589405) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = AppendFragments(lcSql, 602833, 602954, 603067, 603152, 603294, 603421);
                // Inside tcMainstring, fragment 548317 is replaced with 603581 so the caller's
                // condition fits this block.
                lcSql = lcSql + Fragment(590295) + tcMainstring.Replace(Fragment(548317), Fragment(603581)) + lcZonePrimaryfilter + lcRegionPrimaryfilter;
                lcSql += Fragment(603614);
                if (tnAngleselection == 1001)
                {
                    lcSql += Fragment(603705);
                }

                // Third select block
                lcSql = AppendFragments(lcSql, 603784, 590686, 603869, 604167, 591118, 604297, 591290, 591417, 591540, 591665,
                    591792, 591932, 592072, 592216, 592362, 592524, 592694, 592805, 592920, 593035,
                    593148);
                lcSql += tnAngleselection == 1 ? Fragment(604427) : Fragment(604516);
                lcSql = AppendFragments(lcSql, 604639, 604708, 593573, 593646, 604785, 593800, 604866, 604929, 596531, 605000,
                    605063, 597628, 605134, 605205, 598554, 605284, 605355, 598807, 605434, 605501,
                    601089, 605576, 601231, 605718, 605845, 605950, 606051, 606152, 606271);
                lcSql = lcSql + Fragment(606386) + tdStartdate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                lcSql = lcSql + Fragment(606520) + tdEnddate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                // The third block replaces a different fragment in each filter string, and it adds
                // no transaction-type clause.
                lcSql = lcSql + lcFirmnumber.Replace(Fragment(606654), Fragment(353118)) + lcBranch.Replace(Fragment(606701), Fragment(606728));
                lcSql += lcExchange.Replace(Fragment(606783), Fragment(606826));
                lcSql += lcBooktype.Replace(Fragment(606885), Fragment(606924));
                lcSql += lcClient.Replace(Fragment(606991), Fragment(607030));
                lcSql = AppendFragments(lcSql, 607085, 607239, 607377, 607523);
                lcSql = lcSql + Fragment(589405) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = AppendFragments(lcSql, 602833, 602954, 603152, 603294, 603421);
                // Here tcMainstring has fragment 548317 replaced with 548346.
                lcSql = lcSql + Fragment(590295) + tcMainstring.Replace(Fragment(548317), Fragment(548346)) + lcZonePrimaryfilter + lcRegionPrimaryfilter;
                lcSql += Fragment(607673);
                if (tnAngleselection == 1001)
                {
                    lcSql += Fragment(607790);
                }

                // Fourth select block
                lcSql = AppendFragments(lcSql, 607897, 608033, 608112, 608189, 608278, 608307, 608527, 608632, 608697, 608798,
                    608917, 609032, 609149, 609268, 609400, 609532, 609668, 609806, 609960, 610122,
                    610225, 610332, 610439, 610544, 610649);
                lcSql += tnAngleselection == 1 ? Fragment(610742) : Fragment(610823);
                lcSql = AppendFragments(lcSql, 68987, 610922, 611037, 611152, 611279, 611376, 611425, 611478, 68987, 610922,
                    611037, 611557, 611279, 611376, 611425, 611682, 68987, 611755, 611927, 612042,
                    612153, 612264, 612375, 611279, 611376, 611425, 612488, 68987, 611755, 612561,
                    612042, 612153, 612264, 612375, 611279, 611376, 611425, 612678, 612751, 611755,
                    611927, 612794, 612903, 613010, 613117, 611279, 611376, 611425, 613230, 612751,
                    611755, 612561, 612794, 612903, 613010, 613117, 611279, 611376, 611425, 613311,
                    613392, 613509, 613594, 613671, 613744, 613817, 613908, 613995);
                // The fourth block appends the firm, exchange, book-type, settlement and brokerage
                // strings without change, and it puts them before the date range rather than after
                // it. Only lcBranch is retargeted, with fragment 614133.
                lcSql = lcSql + lcFirmnumber + lcBranch.Replace(Fragment(606701), Fragment(614133));
                lcSql = lcSql + lcExchange + lcBooktype + lcClient + lcBrokerage;
                lcSql = lcSql + Fragment(614180) + tdStartdate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                lcSql = lcSql + Fragment(614295) + tdEnddate.ToString(Fragment(6135), System.Globalization.CultureInfo.InvariantCulture) + Fragment(314563);
                lcSql = AppendFragments(lcSql, 614410, 614531, 614656);
                lcSql = lcSql + Fragment(589405) + loVelmera.gnFinancialyear + Fragment(13298);
                lcSql = AppendFragments(lcSql, 602833, 602954, 603152, 603294, 590133);
                // tcMainstring is adjusted with fragment 614792 for this block.
                lcSql = lcSql + Fragment(590295) + tcMainstring.Replace(Fragment(548317), Fragment(614792)) + lcZonePrimaryfilter + lcRegionPrimaryfilter;
                lcSql += Fragment(614835);
                if (tnAngleselection == 1001)
                {
                    lcSql += Fragment(614936);
                }

                // Outer summary
                lcSql = AppendFragments(lcSql, 615025, 615126, 615227, 615264, 615359, 615446, 615569, 615692, 615807, 615926,
                    616066, 616198, 616334, 616470, 616622, 616782, 616885, 616972, 617059, 617146,
                    617233, 617266, 617361, 617452, 617491, 617534, 617233, 617607, 617361, 347708,
                    617491, 617702, 617233, 617775, 617361, 617452, 617491, 617870, 617943, 618054,
                    618153, 618252, 618351, 618466, 617233, 618581, 617361, 617452, 617491, 618739,
                    618814, 618933, 618966, 619035, 619154, 619265, 619340, 619413, 619583, 619765,
                    619925, 620095, 620253, 620399, 620575, 620739, 620909, 621079, 621273, 621479,
                    621649, 621795, 621953, 622099, 622257, 622366, 622487, 622604, 622713, 622810,
                    622919, 623016, 623125, 623238, 623363, 623476, 623601, 623706, 623831, 623956,
                    624081, 624206, 624400, 624544, 624581, 624654, 624779, 96987, 624896);

                //Copying the data in oracle dataadapter object
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);

                //Filling the data in datatable with the help of dataadapter object
                loVelmera.moDataadapter.Fill(loDatatableforhajirinfo);
                // "OK" tells the caller that the query ran. The table may still have no rows.
                loVelmera.gcErrormessage = "OK";

                return loDatatableforhajirinfo;
            }
            catch (Exception ex)
            {
                // The source line number is recovered from the stack trace text so it can go into
                // the error message.
                int lnlinestart;

                lnlinestart = 0;

                // The number is read only when pattern 16693 matches at a position after the
                // start. It is taken from the text six characters past the first occurrence of
                // fragment 16704. Val reads the leading digits and gives 0 when there are none.
                if (Regex.IsMatch(ex.StackTrace, Fragment(16693)))
                {
                    if (Regex.Match(ex.StackTrace, Fragment(16693)).Index > 0)
                    {
                        lnlinestart = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(Fragment(16704), 0) + 6)));
                    }
                }

                // This replaces any earlier gcErrormessage with the exception message, the method
                // name and the recovered line number.
                loVelmera.gcErrormessage = Fragment(16717) + ex.Message + Environment.NewLine + Fragment(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + Fragment(16783) + lnlinestart;

                // Closing here means the next call fails the open-connection check until the
                // caller reopens the connection.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The logged lcSql is the text built up to the failure. It is empty if the
                // exception came before the first fragment was appended.
                loVelmera.WriteToErrorLog(Fragment(624903), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);
                return null;
            }
        }

        /// <summary>
        /// All SQL text, format strings and messages in this method are read by id through this
        /// helper.
        /// </summary>
        private static string Fragment(int tnId)
        {
            return ResourceStringTable.ReadString(tnId);
        }

        /// <summary>
        /// Appends the fragments in the order the ids are given. Repeated ids add their text again
        /// each time, and an empty id list returns tcSql unchanged.
        /// </summary>
        private static string AppendFragments(string tcSql, params int[] taIds)
        {
            StringBuilder loBuilder = new StringBuilder(tcSql);
            foreach (int lnId in taIds)
            {
                loBuilder.Append(Fragment(lnId));
            }
            return loBuilder.ToString();
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, for example
        /// a'b becomes a''b. A null value is returned as null.
        /// </summary>
        private static string EscapeQuotes(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
