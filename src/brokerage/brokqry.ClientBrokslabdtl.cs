/*
 * Builds one SQL query text from numbered fragments read out of ResourceStringTable, runs it
 * through an Oracle data adapter on the connection held by the Velmera.branomex object, and
 * returns the filled DataTable. ReadText joins fragments, and getClientBrokslabdtl uses it in
 * three stages: it checks the connection and process bitness, prepares firm, product, branch,
 * sub-branch, zone and region conditions, then appends two long blocks of fragments that share one
 * shape but use partly different fragments and branch conditions. The branomex object is shared
 * state: it supplies the connection, firm, branch and financial-year values, receives the adapter
 * in moDataadapter and carries any error text in gcErrormessage. Every failure path returns null;
 * all but the first also close the connection if it is still open.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Brokerage;
namespace brokerage
{
    public partial class brokqry
    {
        /// <summary>
        /// Looks up each id in ResourceStringTable and concatenates the texts in the order given,
        /// with nothing between them; no ids gives an empty string, and a repeated id repeats its
        /// text, which the query blocks below rely on.
        /// </summary>
        private static string ReadText(params int[] tnIds)
        {
            StringBuilder loBuilder = new StringBuilder();
            foreach (int lnId in tnIds)
            {
                loBuilder.Append(ResourceStringTable.ReadString(lnId));
            }
            return loBuilder.ToString();
        }

        /// <summary>
        /// Each tnEntire* flag restricts the query to its matching filter only when it is 0; any
        /// other value adds no condition for it. The result is the filled table, or null with
        /// loVelmera.gcErrormessage set.
        /// </summary>
        public DataTable getClientBrokslabdtl(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, DateTime tdStartdate, DateTime tdEnddate, string tcTransactiontype, int tnEntireproduct, string tcProductfilter, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter)
        {
            string lcSqlStrFinal;
            string lcProductfilter;
            string lcProductfilteramt;
            string lcSqlStrTmp4;
            string lcBranchFilter;
            string lcSqlStrTmp5_1;
            string lcSqlStrTmp5_2;
            string lcFirmFilter;
            string lcSqlStrTmp_3;
            string lcSqlStrTmp_4;
            string lcDateformat;
            lcSqlStrFinal = "";
            DataTable loDatatable;
            loDatatable = new DataTable();
            int lnErrorno;
            try
            {
                // The caller must open gcConn first; this method never opens it and rejects a
                // closed connection without trying.
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = ReadText(1);
                    return null;
                }
                // A 32-bit process on a 64-bit system is refused, and the connection is closed
                // here, so the caller has to reopen it before any retry.
                if ((Environment.Is64BitOperatingSystem == true))
                {
                    if ((Environment.Is64BitProcess == false))
                    {
                        loVelmera.gcErrormessage = ReadText(205);
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // This firm condition serves the first block only. A null or empty tcFirmFilter
                // falls back to gcFirmnumber between fragments 331658 and 386; otherwise each
                // occurrence of text 809 in the caller's filter is replaced by fragment 331611 and
                // the result sits between 331562 and 1158.
                if (string.IsNullOrEmpty(tcFirmFilter))
                {
                    lcFirmFilter = (ReadText(331658) + (loVelmera.gcFirmnumber + ReadText(386)));
                }
                else
                {
                    lcFirmFilter = (ReadText(331562) + (tcFirmFilter.Replace(ReadText(809), ReadText(331611)) + ReadText(1158)));
                }
                lcProductfilter = "";
                // The product condition is built only when tnEntireproduct is 0. tcProductfilter
                // must then be non-null, because Replace on null throws and the catch turns that
                // into a null result.
                if ((tnEntireproduct == 0))
                {
                    lcProductfilter = (lcProductfilter + (ReadText(332291)
                                + (tcProductfilter.Replace(ReadText(809), ReadText(332342)) + ReadText(17334))));
                }
                lcSqlStrTmp4 = "";
                lcProductfilteramt = string.Empty;
                lcBranchFilter = string.Empty;
                // Branch conditions are built only when gcBranchid starts with text 326 and is not
                // equal to text 329; otherwise lcSqlStrTmp4, lcProductfilteramt and lcBranchFilter
                // stay empty. An empty gcBranchid makes Substring throw, which ends in the catch.
                if ((loVelmera.gcBranchid.Substring(0, 1) == ReadText(326)))
                {
                    if ((loVelmera.gcBranchid != ReadText(329)))
                    {
                        // gnSubho equal to 1 selects the sub-branch lists below; any other value
                        // takes the single gcBranchcode path.
                        if ((loVelmera.gnSubho == 1))
                        {
                            int lnCtr;
                            // Both strings start with fragment 403 and grow in step over the same
                            // entries. Only the per-entry fragment differs: lcProductfilteramt
                            // goes into the first block, lcSqlStrTmp4 into the second.
                            lcSqlStrTmp4 = ReadText(403);
                            lcProductfilteramt = ReadText(403);
                            for (lnCtr = 0; (lnCtr <= (loVelmera.gaSubbranchho.Length - 1)); lnCtr++)
                            {
                                lcSqlStrTmp4 = (lcSqlStrTmp4 + (ReadText(332806) + (loVelmera.gaSubbranchho[lnCtr] + ReadText(386))));
                                lcProductfilteramt = (lcProductfilteramt + (ReadText(332775) + (loVelmera.gaSubbranchho[lnCtr] + ReadText(386))));
                                // Joining rule, traced for gaSubbranchho {"A","B",""}: 403, then
                                // A's condition, then 391 because "B" is not blank, then B's
                                // condition, then 400 because the next entry is blank, then the
                                // loop stops. Entries after the first blank are never read, and a
                                // one-entry array gets neither 391 nor 400.
                                if (((lnCtr + 1) <= (loVelmera.gaSubbranchho.Length - 1)))
                                {
                                    if ((loVelmera.gaSubbranchho[(lnCtr + 1)].Trim() != string.Empty))
                                    {
                                        lcSqlStrTmp4 = (lcSqlStrTmp4 + ReadText(391));
                                        lcProductfilteramt = (lcProductfilteramt + ReadText(391));
                                    }
                                    else
                                    {
                                        lcSqlStrTmp4 = (lcSqlStrTmp4 + ReadText(400));
                                        lcProductfilteramt = (lcProductfilteramt + ReadText(400));
                                        break;
                                    }
                                }
                            }
                            // The extra lcBranchFilter condition is built only when at least one
                            // of these eight flags is 1. It walks gaSubbranchcode with the same
                            // blank-terminated joining rule, and it is appended only in the second
                            // block.
                            if (((((((((loVelmera.gnFamilyfilter == 1)
                                            || (loVelmera.gnSubFamilyfilter == 1))
                                            || (loVelmera.gnDealerfilter == 1))
                                            || (loVelmera.gnTeamleaderfilter == 1))
                                            || (loVelmera.gnIntroducerfilter == 1))
                                            || (loVelmera.gnRelationshipfilter == 1))
                                            || (loVelmera.gnCurDealerfilter == 1))
                                            || (loVelmera.gnCrossdealerfilter == 1)))
                            {
                                lnCtr = 0;
                                lcBranchFilter = (lcBranchFilter + ReadText(403));
                                for (lnCtr = 0; (lnCtr <= (loVelmera.gaSubbranchcode.Length - 1)); lnCtr++)
                                {
                                    // Only the first set flag counts, in this order: family,
                                    // subfamily, dealer, current dealer, cross dealer, team
                                    // leader, introducer. The final else is reached only when
                                    // gnRelationshipfilter is the flag that is set, because the
                                    // outer test demands at least one flag.
                                    if ((loVelmera.gnFamilyfilter == 1))
                                    {
                                        lcBranchFilter = (lcBranchFilter + (ReadText(416)
                                                    + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                    }
                                    else
                                    {
                                        if ((loVelmera.gnSubFamilyfilter == 1))
                                        {
                                            lcBranchFilter = (lcBranchFilter + (ReadText(449)
                                                        + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                        }
                                        else
                                        {
                                            if ((loVelmera.gnDealerfilter == 1))
                                            {
                                                lcBranchFilter = (lcBranchFilter + (ReadText(488)
                                                            + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                            }
                                            else if ((loVelmera.gnCurDealerfilter == 1))
                                            {
                                                lcBranchFilter = (lcBranchFilter + (ReadText(529)
                                                            + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                            }
                                            else if ((loVelmera.gnCrossdealerfilter == 1))
                                            {
                                            // The cross-dealer case reuses the dealer opening
                                            // fragment 488, then repeats the same code after
                                            // fragment 174760, so each code appears twice in this
                                            // condition.
                                            lcBranchFilter = (lcBranchFilter + (ReadText(488)
                                                        + (loVelmera.gaSubbranchcode[lnCtr] + (ReadText(174760)
                                                        + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))))));
                                            }
                                            else
                                            {
                                                if ((loVelmera.gnTeamleaderfilter == 1))
                                                {
                                                    lcBranchFilter = (lcBranchFilter + (ReadText(578)
                                                                + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                                }
                                                else
                                                {
                                                    if ((loVelmera.gnIntroducerfilter == 1))
                                                    {
                                                        lcBranchFilter = (lcBranchFilter + (ReadText(621)
                                                                    + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                                    }
                                                    else
                                                    {
                                                        lcBranchFilter = (lcBranchFilter + (ReadText(672)
                                                                    + (loVelmera.gaSubbranchcode[lnCtr] + ReadText(386))));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Same separator and stop rule as the gaSubbranchho loop: 391
                                    // before a non-blank next code, 400 and stop before a blank
                                    // one.
                                    if (((lnCtr + 1) <= (loVelmera.gaSubbranchcode.Length - 1)))
                                    {
                                        if ((loVelmera.gaSubbranchcode[(lnCtr + 1)].Trim() != string.Empty))
                                        {
                                            lcBranchFilter = (lcBranchFilter + ReadText(391));
                                        }
                                        else
                                        {
                                            lcBranchFilter = (lcBranchFilter + ReadText(400));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-branches, each string holds one condition on
                            // gcBranchcode with its own opening fragment, and lcBranchFilter stays
                            // empty.
                            lcSqlStrTmp4 = (ReadText(332933) + (loVelmera.gcBranchcode + ReadText(386)));
                            lcProductfilteramt = (ReadText(332894) + (loVelmera.gcBranchcode + ReadText(386)));
                        }
                    }
                }
                lcSqlStrTmp5_1 = string.Empty;
                lcSqlStrTmp5_2 = string.Empty;
                lcSqlStrTmp_3 = string.Empty;
                lcSqlStrTmp_4 = string.Empty;
                // Zone, region and branch values pass through EscapeSqlText before their 809
                // occurrences are replaced. The zone and region conditions are shared by both
                // blocks. The branch filter has two forms: lcSqlStrTmp_4 for the first block and
                // lcSqlStrTmp_3 for the second.
                if ((tnEntireZone == 0))
                {
                    lcSqlStrTmp5_1 = (ReadText(297723)
                                + (EscapeSqlText(tcZonefilter).Replace(ReadText(809), ReadText(297784)) + ReadText(1158)));
                }
                if ((tnEntireregion == 0))
                {
                    lcSqlStrTmp5_2 = (ReadText(297843)
                                + (EscapeSqlText(tcRegionfilter).Replace(ReadText(809), ReadText(297906)) + ReadText(1158)));
                }
                if ((tnEntirebranch == 0))
                {
                    lcSqlStrTmp_4 = (lcSqlStrTmp_4 + (ReadText(333189) + (EscapeSqlText(tcBranchfilter).Replace(ReadText(809), ReadText(333228)) + ReadText(1158))));
                    lcSqlStrTmp_3 = (lcSqlStrTmp_3 + (ReadText(344299) + (EscapeSqlText(tcBranchfilter).Replace(ReadText(809), ReadText(344342)) + ReadText(1158))));
                }
                // Every date literal in both blocks is formatted with this single pattern, so
                // changing text 6135 changes them all together.
                lcDateformat = ReadText(6135);

                // The first block begins here. Fragments are joined with no separators, so spacing
                // has to come from the fragments themselves. Adding, dropping or reordering an id
                // changes the SQL text directly.
                lcSqlStrFinal += ReadText(656440, 656471, 656560, 656645, 656734, 656823, 656936, 657033, 657130, 657233,
                    657340, 657441, 657546, 657661, 657784, 657916, 658021, 658130, 658239, 658346,
                    68987, 658453, 406541, 658593, 457734, 406853, 658712, 658839, 457914, 69357,
                    658898, 68987, 658453, 658963, 659050, 659121, 659244, 659331, 659477, 30915,
                    659637, 659795, 659880, 659244, 659331, 659957, 30915, 660117, 660275, 660360,
                    660435, 457914, 69357, 660530, 660603, 660694, 660779, 660882);
                // The start date goes between two fixed fragments. The same pairing of fragments
                // around a formatted date recurs throughout both blocks.
                lcSqlStrFinal += ReadText(660993) + tdStartdate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(661083, 661190, 661281, 661398, 661515, 661626, 661709);
                lcSqlStrFinal += ReadText(661841) + tdStartdate.ToString(lcDateformat) + ReadText(661914);
                lcSqlStrFinal += ReadText(661979, 662213, 662284, 662357);
                // Picks fragment 662447 or 662518 depending on whether tcTransactiontype equals
                // text 662432.
                if ((tcTransactiontype != ReadText(662432)))
                {
                    lcSqlStrFinal += ReadText(662447);
                }
                else
                {
                    lcSqlStrFinal += ReadText(662518);
                }
                lcSqlStrFinal += ReadText(662589, 662686, 662777, 662850, 662935, 663014);
                // The exchange condition is added only when tnEntireexchange is 0. Its separator
                // replacement here is 461446; the second block uses 468299.
                if ((tnEntireexchange == 0))
                {
                    lcSqlStrFinal += ReadText(663107) + EscapeSqlText(tcExchangecode).Replace(ReadText(809), ReadText(461446)) + ReadText(1158);
                }
                // The book type condition follows the same rule as exchange, driven by
                // tnEntirebooktype, with 329889 as the separator replacement.
                if ((tnEntirebooktype == 0))
                {
                    lcSqlStrFinal += ReadText(663164) + EscapeSqlText(tcBooktypecode).Replace(ReadText(809), ReadText(329889)) + ReadText(1158);
                }
                lcSqlStrFinal += ReadText(663217, 663316, 663401, 663478, 663569, 663664, 663743);
                // The numeric financial year goes into the text as is, closed by fragment 13298.
                // The product condition rides on the next append when it was built.
                lcSqlStrFinal += ReadText(663828) + loVelmera.gnFinancialyear + ReadText(13298);
                lcSqlStrFinal += ReadText(663901) + loVelmera.gnFinancialyear + ReadText(13298) + lcProductfilter;
                lcSqlStrFinal += ReadText(663968) + lcFirmFilter;
                // In this block the sub-branch or single-branch text from lcProductfilteramt is
                // followed by the lcSqlStrTmp_4 branch filter.
                lcSqlStrFinal += ReadText(664055) + lcProductfilteramt + lcSqlStrTmp_4;
                lcSqlStrFinal += ReadText(664114);
                // The start and end dates each appear twice here, in two fixed fragment pairs.
                lcSqlStrFinal += ReadText(664221) + tdStartdate.ToString(lcDateformat) + ReadText(314563);
                lcSqlStrFinal += ReadText(664290) + tdEnddate.ToString(lcDateformat) + ReadText(314681);
                lcSqlStrFinal += ReadText(664359) + tdStartdate.ToString(lcDateformat) + ReadText(664446);
                lcSqlStrFinal += ReadText(664485) + tdEnddate.ToString(lcDateformat) + ReadText(664570);
                // Fragment 664605 is added only when the trimmed transaction type equals text
                // 662432; otherwise nothing is added at this point.
                if ((tcTransactiontype.Trim() == ReadText(662432)))
                {
                    lcSqlStrFinal += ReadText(664605);
                }
                lcSqlStrFinal += ReadText(664672);
                // This uses the string form gcFinancialyear closed by 386, unlike the numeric
                // gnFinancialyear used around it.
                lcSqlStrFinal += ReadText(664787) + loVelmera.gcFinancialyear + ReadText(386);
                lcSqlStrFinal += ReadText(664866);
                lcSqlStrFinal += ReadText(664973) + loVelmera.gnFinancialyear + ReadText(13298);
                lcSqlStrFinal += ReadText(665058, 665157, 665246, 665327, 665438, 665535, 665665);
                // Zone, region and branch conditions are added in that order; each is empty when
                // its tnEntire* flag is non-zero. lcSqlStrTmp_4 appears here for the second time
                // in this block.
                lcSqlStrFinal += lcSqlStrTmp5_1 + lcSqlStrTmp5_2 + lcSqlStrTmp_4;
                lcSqlStrFinal += ReadText(665778, 665835, 665892, 665945, 666006, 666075, 666140, 666231, 666318, 666345,
                    666434, 666515, 666612, 666693, 666782, 666871, 666960, 667057, 667154, 667239,
                    667328, 667433, 667538, 667651, 667722, 667966, 668085, 668146, 668211, 668282,
                    667966, 668085, 668526, 668591, 668676, 668757, 668842, 668925);
                // The end date is inserted at several separate points from here on, always with
                // the same format.
                lcSqlStrFinal += ReadText(669032) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(669083, 669223, 669266, 669363);
                lcSqlStrFinal += ReadText(669497) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(669574, 669730, 669807, 669906, 670172, 670241, 670332);
                lcSqlStrFinal += ReadText(670459) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(670530, 670662, 74538, 670707, 670750, 669223, 669266, 669363);
                lcSqlStrFinal += ReadText(669497) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(669574, 670809, 670886, 669906, 670172, 670241, 670332);
                lcSqlStrFinal += ReadText(670459) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                // This call closes the first block and opens the second. The second block repeats
                // many of the first block's opening ids with some swapped, so a change to one
                // block usually has to be mirrored in the other.
                lcSqlStrFinal += ReadText(670530, 670662, 74538, 670707, 670985, 671046, 671095, 671150, 671171, 671264,
                    671353, 656734, 656823, 656936, 657033, 657130, 657233, 657340, 657441, 657546,
                    657661, 657784, 657916, 658021, 658130, 658239, 658346, 68987, 671446, 406541,
                    671590, 457734, 671713, 671857, 406853, 672003, 658839, 457914, 69357, 658898,
                    68987, 671446, 672139, 659050, 672230, 659244, 672357, 672507, 30915, 672675,
                    659795, 659880, 659244, 672357, 672841, 30915, 673009, 660275, 660360, 673175,
                    457914, 69357, 660530, 660603, 660694, 660779, 660882);
                lcSqlStrFinal += ReadText(660993) + tdStartdate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(661083, 661190, 673323, 673444, 673565, 661626, 661709);
                lcSqlStrFinal += ReadText(661841) + tdStartdate.ToString(lcDateformat) + ReadText(661914);
                lcSqlStrFinal += ReadText(673680, 673926, 662284, 662357);
                // The second block's choice between 662447 and 662518, made on the trimmed
                // transaction type.
                if ((tcTransactiontype.Trim() != ReadText(662432)))
                {
                    lcSqlStrFinal += ReadText(662447);
                }
                else
                {
                    lcSqlStrFinal += ReadText(662518);
                }
                lcSqlStrFinal += ReadText(662589, 662686, 662777, 662850, 662935, 674005);
                if ((tnEntireexchange == 0))
                {
                    // The second block's exchange and book type conditions use their own opening
                    // fragments and separator replacements.
                    lcSqlStrFinal += ReadText(674102) + EscapeSqlText(tcExchangecode).Replace(ReadText(809), ReadText(468299)) + ReadText(1158);
                }
                if ((tnEntirebooktype == 0))
                {
                    lcSqlStrFinal += ReadText(674163) + EscapeSqlText(tcBooktypecode).Replace(ReadText(809), ReadText(329973)) + ReadText(1158);
                }
                lcSqlStrFinal += ReadText(674220, 674323, 663401, 674412, 674507, 674606, 674689);
                // The firm condition is rebuilt with second-block fragments. Overwriting
                // lcFirmFilter is harmless because the first value was already appended.
                if (string.IsNullOrEmpty(tcFirmFilter))
                {
                    lcFirmFilter = (ReadText(331809) + (loVelmera.gcFirmnumber + ReadText(386)));
                }
                else
                {
                    lcFirmFilter = (ReadText(331705) + (tcFirmFilter.Replace(ReadText(809), ReadText(331758)) + ReadText(1158)));
                }
                // The product condition is rebuilt from tcProductfilter the same way, with
                // second-block fragments.
                lcProductfilter = string.Empty;
                if ((tnEntireproduct == 0))
                {
                    lcProductfilter = (lcProductfilter + (ReadText(332389)
                                + (tcProductfilter.Replace(ReadText(809), ReadText(332444)) + ReadText(17334))));
                }
                lcSqlStrFinal += ReadText(663828) + loVelmera.gnFinancialyear + ReadText(13298);
                lcSqlStrFinal += ReadText(663901) + loVelmera.gnFinancialyear + ReadText(13298) + lcProductfilter;
                lcSqlStrFinal += ReadText(674778) + lcFirmFilter;
                // Here the branch part is lcSqlStrTmp4 followed by the optional lcBranchFilter,
                // where the first block used lcProductfilteramt.
                lcSqlStrFinal += ReadText(674869) + lcSqlStrTmp4 + lcBranchFilter;
                lcSqlStrFinal += ReadText(674932);
                lcSqlStrFinal += ReadText(675043) + tdStartdate.ToString(lcDateformat) + ReadText(314563);
                lcSqlStrFinal += ReadText(675116) + tdEnddate.ToString(lcDateformat) + ReadText(314681);
                lcSqlStrFinal += ReadText(664359) + tdStartdate.ToString(lcDateformat) + ReadText(664446);
                lcSqlStrFinal += ReadText(664485) + tdEnddate.ToString(lcDateformat) + ReadText(664570);
                // Unlike the first block, this test always adds one of two fragments: 675189 when
                // the type equals 662432, 675260 otherwise.
                if ((tcTransactiontype == ReadText(662432)))
                {
                    lcSqlStrFinal += ReadText(675189);
                }
                else
                {
                    lcSqlStrFinal += ReadText(675260);
                }
                lcSqlStrFinal += ReadText(675329);
                lcSqlStrFinal += ReadText(664787) + loVelmera.gcFinancialyear + ReadText(386);
                lcSqlStrFinal += ReadText(675448);
                lcSqlStrFinal += ReadText(664973) + loVelmera.gnFinancialyear + ReadText(13298);
                lcSqlStrFinal += ReadText(675559, 675662, 675755, 665327, 665438, 665535, 665665);
                // The second block uses lcSqlStrTmp_3 as its branch condition, after the same zone
                // and region conditions.
                lcSqlStrFinal += lcSqlStrTmp5_1 + lcSqlStrTmp5_2 + lcSqlStrTmp_3;
                lcSqlStrFinal += ReadText(675840, 675901, 675962, 665945, 666006, 666075, 666140, 666231, 676019, 676046,
                    676135, 676216, 676313, 676394, 676483, 676572, 676661, 676758, 676855, 676940,
                    677029, 677134, 677239, 677352, 677423, 677667, 668085, 668146, 677786, 677857,
                    677667, 668085, 668526, 678101, 678186, 678267, 678352, 668925);
                lcSqlStrFinal += ReadText(669032) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(678423, 669223, 678561, 669363);
                lcSqlStrFinal += ReadText(669497) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(678658, 678814, 678891, 678990, 670172, 679256, 670332);
                lcSqlStrFinal += ReadText(670459) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(679347, 670662, 74538, 670707, 670750, 669223, 678561, 669363);
                lcSqlStrFinal += ReadText(669497) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                lcSqlStrFinal += ReadText(678658, 679479, 679556, 678990, 670172, 679256, 670332);
                lcSqlStrFinal += ReadText(670459) + tdEnddate.ToString(lcDateformat) + ReadText(661048);
                // These fragments end the second block and complete the query text.
                lcSqlStrFinal += ReadText(679347, 670662, 74538, 670707, 670985, 679655, 679704, 679757, 679798, 680094,
                    680224, 680349, 680653, 680787, 680923, 180088, 680976, 681017, 681313, 681443,
                    681568, 681872, 682006, 682142, 682195, 682226, 682257, 682288, 682319);
                // The adapter is stored on loVelmera.moDataadapter, replacing any earlier one.
                // Because the connection is already open, Fill leaves it open, so on success the
                // connection stays open for the caller.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStrFinal, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                return loDatatable;
            }
            catch (Exception loException)
            {
                lnErrorno = 0;
                // A number is pulled from the stack trace only when pattern 16693 matches past
                // position 0. Reading starts six characters after text 16704, and Val takes the
                // leading numeric part. In every other case lnErrorno stays 0.
                if (Regex.IsMatch(loException.StackTrace, ReadText(16693)))
                {
                    if ((Regex.Match(loException.StackTrace, ReadText(16693)).Index > 0))
                    {
                        lnErrorno = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loException.StackTrace.Substring((loException.StackTrace.IndexOf(ReadText(16704), 0) + 6))));
                    }
                }
                // The message combines a fixed prefix, the exception message, a new line, the name
                // of the running method found by reflection, and the number from above.
                loVelmera.gcErrormessage = (ReadText(16717) + (loException.Message + (Environment.NewLine + (ReadText(16764)
                            + (MethodBase.GetCurrentMethod().Name + (ReadText(16783) + lnErrorno))))));
                // The log receives whatever SQL text had been built when the error struck. It is
                // empty if the failure came before the first fragment was appended.
                loVelmera.WriteToErrorLog(ReadText(682350), loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ReadText(13298), lcSqlStrFinal);
                // On any caught failure the connection is closed, so the caller must reopen it
                // before the next call.
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }
}
