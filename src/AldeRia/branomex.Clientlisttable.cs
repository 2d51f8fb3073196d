/*
 * Builds one Oracle query for a numbered selector and returns the rows it yields as a DataTable.
 * It works through the connection, branch settings and message fields held on the Velmera.branomex
 * object passed in. First it checks that the connection is open and that the process bitness is
 * allowed. Next it may build branch, family-style and client filter text from that object's
 * arrays. Then it picks a query template by the absolute value of the selector and splices in the
 * firm number, financial year, caller strings and filters. On failure it closes the connection,
 * logs the error and returns null.
 */
using Brokerage;
using Oracle.DataAccess.Client;
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Returns a filled DataTable, possibly with zero rows, or null. Null comes back when the
        /// connection is not open, when a 32-bit process runs on a 64-bit OS, or when any exception
        /// is raised; in each null case gcErrormessage holds the reason. The body reads only
        /// tnAngleselection, tcMainstring, tcSubstring and loVelmera. tcMainstring and tcSubstring
        /// are pasted into the query text unchanged, at places fixed by each selector case. Callers
        /// must therefore pass text that fits those places, or empty strings, which add nothing.
        /// </summary>
        public DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {
            // Starts as an empty string, not unassigned, so the catch block can always pass it to
            // WriteToErrorLog. A failure before the selector switch logs empty query text. A
            // selector that matches no case also leaves it empty, and that empty text is what
            // reaches the adapter.
            string lcquery = string.Empty;
            // Created only after the connection and bitness checks pass, so an early return never
            // allocates a table.
            DataTable dt;
            // Gathers the branch filter and, when gnClientfilter is 1, the client filter appended
            // after it. Many selector cases splice it into their query, so it must be finished
            // before the selector switch runs.
            string filtersubstring;
            // Gets a value only when one of the eight family-style flags is 1 on the sub-branch
            // path. The switch reads it only in cases 18 and 23, so for every other selector those
            // flags have no effect.
            string familysubstring;
            // One index shared by all three filter loops. Each loop sets it back to 0 before it
            // starts, so a loop's final value never leaks into the next loop.
            int subinttype;
            string lcCondition;
            string lcFilter;
            int lnFlag;
            string lcRegion;
            string lcOwner;
            // Assigned only inside case 53, where the nine parts are spliced between fixed
            // separator pieces.
            string lcPart1, lcPart2, lcPart3, lcPart4, lcPart5, lcPart6, lcPart7, lcPart8, lcPart9;
            // Used only by the catch block, to report the line number taken from the exception's
            // stack trace.
            int lnLinenumber;
            try
            {
                // The method never opens the connection, so the caller must open it first. Because
                // the bitness check and the catch block both close it, a caller whose earlier call
                // failed must reopen the connection, or every later call stops here with message
                // 1.
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }
                // The bitness rule applies only on a 64-bit OS, where a 32-bit process is refused.
                // On a 32-bit OS both process types pass. A refusal also closes the connection, so
                // later calls fail the open check above until the caller reopens it.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    if (!System.Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                dt = new DataTable();
                // Every filter and helper string is reset to empty before use. A selector case
                // that splices in a filter which was never built therefore adds nothing instead of
                // failing.
                filtersubstring = "";
                familysubstring = "";
                subinttype = 0;
                lcCondition = "";
                lcFilter = "";
                lnFlag = 0;
                lcRegion = "";
                filtersubstring = "";

                // Filters are built only when the first character of gcBranchid equals resource
                // 326 and the whole id differs from resource 329. Otherwise filtersubstring and
                // familysubstring stay empty. An empty gcBranchid makes Substring(0, 1) throw; the
                // catch block handles it and the method returns null.
                if ((loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326)))
                {
                    if ((loVelmera.gcBranchid != ResourceStringTable.ReadString(329)))
                    {
                        // When gnSubho is 1, the filter lists every entry of the sub-branch
                        // arrays. Any other value takes the else path below, which filters on the
                        // single gcBranchcode.
                        if ((loVelmera.gnSubho == 1))
                        {
                            subinttype = 0;
                            // The opening piece 403 is written once, before the loop. Each element
                            // then adds its own prefix, value and closing piece 386.
                            filtersubstring = ResourceStringTable.ReadString(403);
                            subinttype = 0;
                            // Trace for gaSubbranchho = {"A", "B", ""}. Index 0 gives 403 + prefix
                            // + "A" + 386; the next element is not blank, so 391 follows. Index 1
                            // gives prefix + "B" + 386; the next element is blank, so 400 is added
                            // and the loop stops. An empty array leaves only 403. An array with no
                            // blank element ends after the last element's 386, with no 400.
                            for (; (subinttype <= (loVelmera.gaSubbranchho.Length-1)); subinttype+=1)
                            {
                                // The prefix for each element depends on the selector group: 26,
                                // 27, the group 8 and 18 to 21, or anything else. Math.Abs makes
                                // -26 behave like 26. int.MinValue makes Math.Abs throw an
                                // OverflowException, which ends in the catch block and a null
                                // result.
                                switch (Math.Abs(tnAngleselection))
                                {
                                    case 26:
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[subinttype] + ResourceStringTable.ReadString(386));
                                        break;
                                    case 27:
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[subinttype] + ResourceStringTable.ReadString(386));
                                        break;
                                    case 8:
                                    case 18:
                                    case 19:
                                    case 20:
                                    case 21:
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(766883) + loVelmera.gaSubbranchho[subinttype] + ResourceStringTable.ReadString(386));
                                        break;
                                    default:
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[subinttype] + ResourceStringTable.ReadString(386));
                                        break;
                                }
                                // The next element is looked at only when one exists. This decides
                                // whether to add separator 391 or the closing piece 400, and it
                                // avoids reading past the end of the array.
                                if (((subinttype + 1) <= (loVelmera.gaSubbranchho.Length-1)))
                                {
                                    // Trim makes an element of only spaces count as blank. Only
                                    // the following element is tested, so a blank element at index
                                    // 0 is still written with its prefix and 386.
                                    if ((loVelmera.gaSubbranchho[(subinttype + 1)].Trim() != string.Empty)) {
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(391));
                                    }
                                    else
                                    {
                                        // The loop stops at the first blank element, so nothing
                                        // after it is read, even non-blank values further along
                                        // the array.
                                        filtersubstring = (filtersubstring + ResourceStringTable.ReadString(400));
                                        break;
                                    }
                                }
                            }
                            // Runs when any of eight flags on loVelmera equals 1. The text goes
                            // into familysubstring rather than filtersubstring, so only the cases
                            // that splice familysubstring see it.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                subinttype = 0;
                                // familysubstring is still empty here, so the result begins with
                                // the same opening piece 403 as the branch list.
                                familysubstring = (familysubstring + ResourceStringTable.ReadString(403));
                                subinttype = 0;
                                for (; (subinttype <= (loVelmera.gaSubbranchcode.Length-1)); subinttype+=1)
                                {
                                    // When several flags are 1, the first match in this chain
                                    // wins, and only that one prefix is used for every element.
                                    // The order here (family, sub-family, dealer, current dealer,
                                    // cross dealer, team leader, introducer) is not the order in
                                    // the outer condition. For example, with both
                                    // gnTeamleaderfilter and gnCurDealerfilter set to 1, the
                                    // 738069 prefix is chosen.
                                    if ((loVelmera.gnFamilyfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnSubFamilyfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnDealerfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnCurDealerfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnCrossdealerfilter == 1))
                                    {
                                        // The cross-dealer choice writes each code twice: after
                                        // prefix 488 and again after piece 174760, then closes
                                        // with 386. Code "K" yields 488 + "K" + 174760 + "K" +
                                        // 386.
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnTeamleaderfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else if ((loVelmera.gnIntroducerfilter == 1))
                                    {
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    else
                                    {
                                        // This is reached only when gnRelationshipfilter is 1. The
                                        // outer condition requires one of the eight flags to be 1,
                                        // and every other flag has already been ruled out by the
                                        // branches above.
                                        familysubstring = (familysubstring + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[subinttype] + ResourceStringTable.ReadString(386));
                                    }
                                    // Uses the same stopping rule as the branch loop, but on
                                    // gaSubbranchcode. This array can hold a different number of
                                    // entries, and its first blank entry ends the family list on
                                    // its own.
                                    if (((subinttype + 1) <= (loVelmera.gaSubbranchcode.Length-1)))
                                    {
                                        if ((loVelmera.gaSubbranchcode[(subinttype + 1)].Trim() != string.Empty)) {
                                            familysubstring = (familysubstring + ResourceStringTable.ReadString(391));
                                        }
                                        else
                                        {
                                            familysubstring = (familysubstring + ResourceStringTable.ReadString(400));
                                            break;
                                        }
                                    }
                                }
                            }
                            // The client list is appended after the branch list in
                            // filtersubstring, so that string then holds two lists, each opened by
                            // 403. It is checked apart from the family flags and exists only on
                            // the gnSubho == 1 path.
                            if ((loVelmera.gnClientfilter == 1))
                            {
                                subinttype = 0;
                                filtersubstring = (filtersubstring + ResourceStringTable.ReadString(403));
                                subinttype = 0;
                                for (; (subinttype <= (loVelmera.gaSubbranchclient.Length-1)); subinttype+=1)
                                {
                                    // The selector groups are the same as for the branch prefixes,
                                    // but they use their own resource keys: 1397557, 1397629,
                                    // 1453283 and 1397592.
                                    switch (Math.Abs(tnAngleselection))
                                    {
                                        case 26:
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(1397557) + loVelmera.gaSubbranchclient[subinttype] + ResourceStringTable.ReadString(386));
                                            break;
                                        case 27:
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(1397629) + loVelmera.gaSubbranchclient[subinttype] + ResourceStringTable.ReadString(386));
                                            break;
                                        case 8:
                                        case 18:
                                        case 19:
                                        case 20:
                                        case 21:
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(1453283) + loVelmera.gaSubbranchclient[subinttype] + ResourceStringTable.ReadString(386));
                                            break;
                                        default:
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(1397592) + loVelmera.gaSubbranchclient[subinttype] + ResourceStringTable.ReadString(386));
                                            break;
                                    }
                                    // Uses the same stopping rule again, on gaSubbranchclient: a
                                    // blank entry adds 400 and stops the loop, and a full array
                                    // ends without 400.
                                    if (((subinttype + 1) <= (loVelmera.gaSubbranchclient.Length-1)))
                                    {
                                        if ((loVelmera.gaSubbranchclient[(subinttype + 1)].Trim() != string.Empty)) {
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(391));
                                        }
                                        else
                                        {
                                            filtersubstring = (filtersubstring + ResourceStringTable.ReadString(400));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-code path. Cases 26, 27 and the default replace
                            // filtersubstring with fresh text ending in 737813. The 8 and 18 to 21
                            // group appends to the still-empty string and ends in 386. With
                            // gcBranchcode "X" and selector 19, the filter is 766936 + "X" + 386.
                            // No family or client text is built on this path.
                            switch (Math.Abs(tnAngleselection))
                            {
                                case 26:
                                    filtersubstring = (ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813));
                                    break;
                                case 27:
                                    filtersubstring = (ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813));
                                    break;
                                case 8:
                                case 18:
                                case 19:
                                case 20:
                                case 21:
                                    filtersubstring = (filtersubstring + ResourceStringTable.ReadString(766936) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386));
                                    break;
                                default:
                                    filtersubstring = (ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813));
                                    break;
                            }
                        }
                    }
                }
                // Chooses the query template. Each case concatenates resource pieces with the firm
                // number and, where it applies, the caller strings and filters. A selector that
                // matches no case, such as 48, 62, 63 or 91, leaves lcquery empty and still goes
                // on to the adapter.
                switch (Math.Abs(tnAngleselection))
                {
                    case 0:
                        // Selector 0 takes its owner value from resource 1453336 rather than
                        // gcFirmnumber, appends the filter last and ignores both caller strings.
                        lcOwner = ResourceStringTable.ReadString(1453336);
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + lcOwner + ResourceStringTable.ReadString(1453685) + filtersubstring);
                        break;
                    case 1:
                    case 17:
                        // Selectors 1 and 17 share a label and split here. Selector 1 starts with
                        // piece 1453756 and 17 starts with 1453357 followed by 1454166. Both end
                        // with the firm number, 1453685, tcMainstring and the filter.
                        if ((Math.Abs(tnAngleselection) == 1))
                        {
                            lcquery = ResourceStringTable.ReadString(1453756);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453944));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1453685) + tcMainstring + filtersubstring);
                        }
                        else
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1454166));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1453685) + tcMainstring + filtersubstring);
                        }
                        break;
                    case 2:
                        // Selector 2 splices the firm number and tcMainstring only, so any branch
                        // filter built above has no effect here.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454364));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454514) + tcMainstring);
                        break;
                    case 3:
                    case 6:
                        // Selector 3 appends tcMainstring and tcSubstring after piece 1454587.
                        // Selector 6 uses piece 1454658 and appends only tcMainstring. Neither
                        // adds the filter.
                        if ((Math.Abs(tnAngleselection) == 3))
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587));
                            lcquery = (lcquery + tcMainstring + tcSubstring);
                        }
                        else
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1454658));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587) + tcMainstring);
                        }
                        break;
                    case 4:
                        // Selector 4 places the firm number three times, after pieces 1454824,
                        // 1455022 and 1419194, then adds both caller strings and the filter, with
                        // 17334 last.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454824) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455022) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1419194) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1455147) + tcMainstring + tcSubstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 5:
                        // Selector 5 starts with a fixed run of ten resource pieces, adds the firm
                        // number once after 768841, and ends with tcMainstring, tcSubstring, the
                        // filter and piece 13298.
                        lcquery = ResourceStringTable.ReadString(287815);
                        lcquery = (lcquery + ResourceStringTable.ReadString(287848));
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288002));
                        lcquery = (lcquery + ResourceStringTable.ReadString(757358));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288345));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288065));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288523));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288424));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1127310));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455222));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455293));
                        lcquery = (lcquery + ResourceStringTable.ReadString(834685) + tcMainstring + tcSubstring + filtersubstring + ResourceStringTable.ReadString(13298));
                        break;
                    case 500:
                        // Selector 500 shares the first ten pieces with selector 5 but then uses
                        // 1455392. It has no 1455293 step, and its final line starts with 1455503.
                        // It is reached only when the absolute selector is exactly 500.
                        lcquery = ResourceStringTable.ReadString(287815);
                        lcquery = (lcquery + ResourceStringTable.ReadString(287848));
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288002));
                        lcquery = (lcquery + ResourceStringTable.ReadString(757358));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288345));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288065));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288523));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288424));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1127310));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455392));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455503) + tcMainstring + tcSubstring + filtersubstring + ResourceStringTable.ReadString(13298));
                        break;
                    case 7:
                        // Selector 7 places the firm number twice and appends tcMainstring,
                        // tcSubstring and the filter at the end.
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455766) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1455879));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455960) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + filtersubstring);
                        break;
                    case 8:
                        // Selector 8 splices the filter built with the 766883 or 766936 prefixes,
                        // because 8 belongs to that prefix group in the filter switches above.
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456005));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456173));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456341));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456460));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456640));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456709) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456847) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898) + tcMainstring + filtersubstring);
                        break;
                    case 9:
                        // Selector 9 puts the filter before tcMainstring, the reverse of most
                        // cases. Any text in tcMainstring therefore follows the filter.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456991));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454514) + filtersubstring + tcMainstring);
                        break;
                    case 10:
                    case 34:
                    case 37:
                        // Selectors 10, 34 and 37 produce identical text, so the three values
                        // differ only in what the caller does with the result.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457197));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457409));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454514) + tcMainstring + filtersubstring);
                        break;
                    case 11:
                        // lcquery is still empty here, so starting with lcquery + gives the same
                        // result as plain assignment. Selector 11 splices the filter but neither
                        // caller string.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457575));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457702) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454514) + filtersubstring);
                        break;
                    case 12:
                        // Selector 12 builds two blocks joined by piece 764819. tcMainstring goes
                        // only in the first block and tcSubstring only in the second, and each
                        // block carries the filter and ends in 1458192.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457793));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457997) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458072));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458147) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(1458192));
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458199));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458409));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1404101) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1455879));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455960) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcSubstring + filtersubstring + ResourceStringTable.ReadString(1458192));
                        break;
                    case 13:
                        // Selector 13 follows the two-block shape of 12 with different pieces and
                        // no filter: tcMainstring in the first block, tcSubstring in the second.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457793));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458569) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458652));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1401462) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + ResourceStringTable.ReadString(1458192));
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458731));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458909));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459065) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1455879));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455960) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcSubstring + ResourceStringTable.ReadString(1458192));
                        break;
                    case 14:
                        // Selectors 14 and 15 differ only in their inner pieces. Both append
                        // tcMainstring and tcSubstring together at the end, with no filter.
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454364));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459140) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458072));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458147) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        break;
                    case 15:
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454364));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459253) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458652));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1401462) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        break;
                    case 16:
                        // Selector 16 repeats one block twice around 764819. The copies differ
                        // only at 1459499 and 1459629, and each gets tcMainstring and tcSubstring.
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459374) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1459499));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459578) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455618));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459374) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1459629));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459578) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        break;
                    case 18:
                        // Selector 18 is the only case that appends both filtersubstring and
                        // familysubstring, in that order, after the caller strings.
                        lcquery = ResourceStringTable.ReadString(1459710);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459856) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459994) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + filtersubstring + familysubstring);
                        break;
                    case 19:
                        // Selectors 19 and 20 match 18 except for the piece before the caller
                        // strings (1454587 or 1460053) and the missing family text.
                        lcquery = ResourceStringTable.ReadString(1459710);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459856) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459994) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587) + tcMainstring + tcSubstring + filtersubstring);
                        break;
                    case 20:
                        lcquery = ResourceStringTable.ReadString(1459710);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459856) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459994) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring + tcSubstring + filtersubstring);
                        break;
                    case 21:
                        // Selector 21 builds a long fixed text with the firm number twice. The
                        // caller strings and filter follow piece 1461458, and two fixed pieces,
                        // 96987 and 1461547, come after them.
                        lcquery = ResourceStringTable.ReadString(287815);
                        lcquery = (lcquery + ResourceStringTable.ReadString(287848));
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460124));
                        lcquery = (lcquery + ResourceStringTable.ReadString(771154));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460179));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460262));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460341));
                        lcquery = (lcquery + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460565));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460670) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460745));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460870));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460987));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461129));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461236));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461335));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461458) + tcMainstring + tcSubstring + filtersubstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(96987));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461547));
                        break;
                    case 22:
                        // Selector 22 is the same as 20 except for its first piece, 1461592.
                        lcquery = ResourceStringTable.ReadString(1461592);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459856) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1459994) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring + tcSubstring + filtersubstring);
                        break;
                    case 23:
                        // Selector 23 splices familysubstring before filtersubstring, the reverse
                        // of selector 18, and then adds pieces 91503 and 1461900. It never uses
                        // tcSubstring.
                        lcquery = ResourceStringTable.ReadString(768212);
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288002));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288065));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288203));
                        lcquery = (lcquery + ResourceStringTable.ReadString(288128));
                        lcquery = (lcquery + ResourceStringTable.ReadString(757358));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461778));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1460124));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461823));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768802));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(752946) + tcMainstring + familysubstring + filtersubstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(91503));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461900));
                        break;
                    case 24:
                        // Selector 24 places tcMainstring and tcSubstring apart, with piece
                        // 1462575 between them, instead of side by side.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462379) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + ResourceStringTable.ReadString(1462575) + tcSubstring);
                        break;
                    case 25:
                        // Selector 25 chains four blocks joined by 764819. The first three carry
                        // tcMainstring and the firm number. tcSubstring appears only at the very
                        // end of the fourth block, after piece 168322.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462586) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + ResourceStringTable.ReadString(17334));
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462796) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463006) + tcMainstring + ResourceStringTable.ReadString(17334));
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463039) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463006) + tcMainstring + ResourceStringTable.ReadString(17334));
                        lcquery = (lcquery + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322) + tcSubstring);
                        break;
                    case 26:
                        // Selectors 26 and 27 differ at their fifth piece (1463249 or 1462586).
                        // Only 27 adds tcSubstring. Both splice the filter built with their own
                        // prefix variants above.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463249) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 27:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462586) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 28:
                        // From here on many cases start with lcquery +. lcquery is still empty at
                        // this point, so this is the same as plain assignment. Selector 28 adds no
                        // filter.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring);
                        break;
                    case 29:
                        // Selector 29 places the firm number twice and appends tcMainstring and
                        // the filter after piece 1456898.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455618));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457197));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463443) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463705) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1456898) + tcMainstring + filtersubstring);
                        break;
                    case 30:
                        // Selector 30 places the firm number once and appends tcMainstring and the
                        // filter directly after piece 386.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457197));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463756) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + filtersubstring);
                        break;
                    case 31:
                    case 33:
                    case 36:
                        // Selectors 31, 33 and 36 produce identical text that uses the firm number
                        // twice and ends with tcMainstring after piece 1158.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463910));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464122));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(768902));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464247) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1158) + tcMainstring);
                        break;
                    case 32:
                        // Selector 32 has its own head pieces and ends with tcMainstring after
                        // piece 1465046.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464469));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464617));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464827) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1464985) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1465046) + tcMainstring);
                        break;
                    case 35:
                    case 39:
                        // Selectors 35 and 39 produce identical text ending in tcMainstring and
                        // tcSubstring, with no filter.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        break;
                    case 38:
                        // Selector 38 places the firm number twice and puts tcMainstring and the
                        // filter after piece 1465487.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457197));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457409));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1465274));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1399813) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1465355));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465487) + tcMainstring + filtersubstring);
                        break;
                    case 40:
                        // Selector 40 shares its head with 24 but uses piece 1465592 and appends
                        // only tcMainstring before 17334.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465592) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 41:
                        // Selector 41 puts the filter before tcMainstring and then adds pieces
                        // 290793 and 97215.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1466170) + filtersubstring + tcMainstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(290793));
                        lcquery = (lcquery + ResourceStringTable.ReadString(97215));
                        break;
                    case 42:
                        // Selectors 42 and 46 build exactly the same text.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466308) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + ResourceStringTable.ReadString(1462575) + tcSubstring);
                        break;
                    case 43:
                        // Selector 43 puts the filter before tcMainstring after piece 1460053.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1456991));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + filtersubstring + tcMainstring);
                        break;
                    case 44:
                        // Selector 44 builds the same text as selector 123.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring);
                        break;
                    case 45:
                        // Selector 45 has two head pieces of its own and ends with the firm
                        // number, 1460053 and tcMainstring.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466520));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466641));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring);
                        break;
                    case 46:
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466308) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + ResourceStringTable.ReadString(1462575) + tcSubstring);
                        break;
                    case 47:
                        // Selector 47 is the shortest template: piece 1466750, the firm number and
                        // tcMainstring.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466750));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring);
                        break;
                    case 49:
                    case 51:
                        // Only selector 49 sets lcCondition, to resource 752575. For 51 it is an
                        // empty string, so the two outputs differ only by that piece.
                        lcCondition = ((Math.Abs(tnAngleselection) == 49) ? ResourceStringTable.ReadString(752575) : "");
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466861));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcCondition + tcMainstring);
                        break;
                    case 50:
                    case 52:
                    case 55:
                    case 58:
                        // Only selector 50 sets lcFilter, to resource 769205. For 52, 55 and 58 it
                        // is empty. All four then add filtersubstring, tcMainstring and 13298 in
                        // that order.
                        lcFilter = ((Math.Abs(tnAngleselection) == 50) ? ResourceStringTable.ReadString(769205) : "");
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467079));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467299));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467465));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcFilter + filtersubstring + tcMainstring + ResourceStringTable.ReadString(13298));
                        break;
                    case 53:
                        // The nine parts are spliced in this order: 1; then 2, 3, 5; then 4, 6, 7;
                        // then 8, 9. Within a group, parts are joined by piece 1468059, and groups
                        // are joined by 1105641 followed by 1468024.
                        lcPart1 = ResourceStringTable.ReadString(737062);
                        lcPart2 = ResourceStringTable.ReadString(737083);
                        lcPart3 = ResourceStringTable.ReadString(737104);
                        lcPart4 = ResourceStringTable.ReadString(737125);
                        lcPart5 = ResourceStringTable.ReadString(737146);
                        lcPart6 = ResourceStringTable.ReadString(1467643);
                        lcPart7 = ResourceStringTable.ReadString(1467664);
                        lcPart8 = ResourceStringTable.ReadString(1467685);
                        lcPart9 = ResourceStringTable.ReadString(1467706);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467727));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1467975) + lcPart1 + ResourceStringTable.ReadString(1105641));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468024) + lcPart2 + ResourceStringTable.ReadString(1468059) + lcPart3 + ResourceStringTable.ReadString(1468059) + lcPart5 + ResourceStringTable.ReadString(1105641));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468024) + lcPart4 + ResourceStringTable.ReadString(1468059) + lcPart6 + ResourceStringTable.ReadString(1468059) + lcPart7 + ResourceStringTable.ReadString(1105641));
                        // tcMainstring is the last item in selector 53, after piece 1158. The firm
                        // number appears only once, at the start.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468024) + lcPart8 + ResourceStringTable.ReadString(1468059) + lcPart9 + ResourceStringTable.ReadString(1158) + tcMainstring);
                        break;
                    case 54:
                        // Selector 54 places the firm number twice and ends with tcMainstring
                        // after piece 1468279.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455618));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468104) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468234) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1468279) + tcMainstring);
                        break;
                    case 56:
                        // Selector 56 shares its first three pieces with 44 and then uses 1468362
                        // and 1468441 before tcMainstring.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1468362));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468441) + tcMainstring);
                        break;
                    case 57:
                        // Selector 57 is the same as the second block of selector 12, except that
                        // both caller strings go in and the filter does not.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458199));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458409));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1404101) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1455879));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1455960) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(1458192));
                        break;
                    case 59:
                        // For selectors 59, 61 and 75, lcFilter is set to an empty string, so
                        // splicing it adds no text.
                        lcFilter = "";
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467079));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468564));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587) + lcFilter + tcMainstring);
                        break;
                    case 60:
                        // Selector 60 places the firm number three times and the financial year
                        // once. The integer is turned into its decimal text by concatenation.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468752));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468964) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469068) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469129) + loVelmera.gnFinancialyear);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469200));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469440) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 61:
                        lcFilter = "";
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467079));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469511));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587) + lcFilter + tcMainstring);
                        break;
                    case 64:
                        // Selectors 64 and 65 end with tcMainstring, tcSubstring and 17334, with
                        // no filter. They differ in their head pieces.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454824) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1463249) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 65:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469693));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462586) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 66:
                        // Selector 66 joins two blocks with piece 1127007 rather than 764819.
                        // tcMainstring goes in the first block and tcSubstring in the second.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454824) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469867));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469990) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + ResourceStringTable.ReadString(1458192));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1127007));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458199));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470063) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1470178));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470231) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcSubstring + ResourceStringTable.ReadString(1458192));
                        break;
                    case 67:
                        // Selector 67 reuses the second-block pieces of 66 with 768902 as its join
                        // piece, and puts both caller strings in one block.
                        lcquery = ResourceStringTable.ReadString(1458199);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470063) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(768902));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470231) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(1458192));
                        break;
                    case 68:
                        // lnFlag is 1 only here and becomes the text "1" when concatenated after
                        // piece 1470789.
                        lnFlag = 1;
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470387));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470519) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470570));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470736) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1470789) + lnFlag);
                        // Selector 68 splices the financial year after 1470866 and tcMainstring
                        // last.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1470866) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(386) + tcMainstring);
                        break;
                    case 101:
                    case 117:
                        // Selectors 101 and 117 share text close to selector 2 but end with piece
                        // 1453685 instead of 1454514.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454364));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1453685) + tcMainstring);
                        break;
                    case 103:
                    case 106:
                        // Selectors 103 and 106 build exactly the same text as 3 and 6, split in
                        // the same way.
                        if ((Math.Abs(tnAngleselection) == 103))
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587));
                            lcquery = (lcquery + tcMainstring + tcSubstring);
                        }
                        else
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1454658));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1454587) + tcMainstring);
                        }
                        break;
                    case 123:
                        // Selector 123 produces the same text as selector 44.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1460053) + tcMainstring);
                        break;
                    case 69:
                        // Selector 69 uses no firm number. lcRegion comes from resource 1471022,
                        // and the empty lcCondition adds nothing before tcMainstring.
                        lcCondition = "";
                        lcRegion = ResourceStringTable.ReadString(1471022);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466861));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471043) + lcRegion + ResourceStringTable.ReadString(386) + lcCondition + tcMainstring);
                        break;
                    case 70:
                        // Selector 70 places the firm number twice and ends with tcMainstring
                        // after piece 1471134.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471134) + tcMainstring);
                        break;
                    case 71:
                        // Selector 71 puts tcMainstring in two places, after 1471971 and near the
                        // end. The filter appears only in the last place.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1471366));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471455));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471819) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1471894));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471971) + tcMainstring + ResourceStringTable.ReadString(287318));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472105));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472293) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287588) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 72:
                        // Selector 72 builds two blocks joined by 764819. Each gets tcMainstring,
                        // and only the first carries the financial year.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472356));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472536) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472710) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1472785));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472890) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(386) + tcMainstring + ResourceStringTable.ReadString(764819));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1472973) + tcMainstring);
                        break;
                    case 73:
                        // Selectors 73 and 74 differ only at piece 1473467 or 1473621. Both carry
                        // the financial year and end with tcMainstring, the filter and 17334.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473042));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473266));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472536) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473347) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1472785));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472890) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(1473422));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473467) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 74:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473042));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473266));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472536) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473347) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1472785));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1472890) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(1473422));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473621) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 75:
                        lcFilter = "";
                        // Selector 75 has no firm number. The empty lcFilter adds nothing before
                        // tcMainstring.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1467079));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1473791));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768802) + lcFilter + tcMainstring);
                        break;
                    case 76:
                        // Selectors 76 and 77 share their outer shape and end with tcMainstring
                        // and tcSubstring after piece 1474563. They differ in three inner pieces.
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474039));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474247) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458072));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1458147) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1474397));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474563) + tcMainstring + tcSubstring);
                        break;
                    case 77:
                        lcquery = ResourceStringTable.ReadString(1455618);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474039));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474719) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1458652));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1401462) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1474397));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1474563) + tcMainstring + tcSubstring);
                        break;
                    case 78:
                        // Selector 78 matches the first four pieces of 38 and then ends with
                        // 1474877, tcMainstring and the filter.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457197));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1457409));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1465274));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1399813) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1474877));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring + filtersubstring);
                        break;
                    case 79:
                        // Selectors 79, 80 and 85 splice the financial year before the end.
                        // Selector 79 adds tcMainstring after 13298; 80 and 85 add it after 386.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475015));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475239));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475395) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475531));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475707) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(13298) + tcMainstring);
                        break;
                    case 80:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1475883));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476004) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476113));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476315) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(386) + tcMainstring);
                        break;
                    case 81:
                        // Selector 81 is close to selector 60. It places the firm number three
                        // times but carries no financial year.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453487));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476418));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1468964) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476574));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1469440) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 82:
                        // Selectors 82 and 84 add both caller strings before 17334, and 83 adds
                        // tcMainstring and the filter.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476714) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477024) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477254) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 83:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477478));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477642) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1469013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477695));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477839) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 84:
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1454824) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1477916) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1478162) + tcMainstring + tcSubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 85:
                        lcquery = ResourceStringTable.ReadString(1478392);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1465826));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1466038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476004) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1476113));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1478513) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(386) + tcMainstring);
                        break;
                    case 86:
                    case 87:
                        // Selectors 86 and 87 differ only in the final piece (1478838 or 1407356).
                        // Both put the filter before tcMainstring.
                        if ((Math.Abs(tnAngleselection) == 86))
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1456991));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1478618));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1478838) + filtersubstring + tcMainstring);
                        }
                        else
                        {
                            lcquery = ResourceStringTable.ReadString(1453357);
                            lcquery = (lcquery + ResourceStringTable.ReadString(1456991));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1465149) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1478618));
                            lcquery = (lcquery + ResourceStringTable.ReadString(1407356) + filtersubstring + tcMainstring);
                        }
                        break;
                    case 88:
                        // Selector 88 adds tcMainstring and the filter after piece 1479175, then
                        // closes with 17334.
                        lcquery = ResourceStringTable.ReadString(1453357);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1462157));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1453596) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1478951));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1471819) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1479175) + tcMainstring + filtersubstring + ResourceStringTable.ReadString(17334));
                        break;
                    case 89:
                        // Selectors 89 and 90 splice tcMainstring and tcSubstring in the middle.
                        // Fixed trailing pieces ending in 96987 and 1461547 follow them.
                        lcquery = ResourceStringTable.ReadString(768212);
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479327));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479392));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479475));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479586));
                        lcquery = (lcquery + ResourceStringTable.ReadString(313858));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479685));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479732));
                        lcquery = (lcquery + ResourceStringTable.ReadString(96987));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461547));
                        break;
                    case 90:
                        lcquery = ResourceStringTable.ReadString(768212);
                        lcquery = (lcquery + ResourceStringTable.ReadString(771083));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479327));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479779));
                        lcquery = (lcquery + ResourceStringTable.ReadString(768841) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring + tcSubstring);
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479846));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480044));
                        lcquery = (lcquery + ResourceStringTable.ReadString(313858));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479685));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1479732));
                        lcquery = (lcquery + ResourceStringTable.ReadString(96987));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1461547));
                        break;
                    case 99:
                        // Selector 99 uses neither caller string nor the filter. It splices the
                        // firm number seven times and the financial year six times. The run of
                        // pieces 1484123 to 1484631 repeats four times.
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480131));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480210));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480301));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480366));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480421));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480468));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480521));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480576));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480631));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480686));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480753));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480810));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480861));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1480997) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481062));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481159));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481252));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481363));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481466));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481593));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481686));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481765));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481856));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481988));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482073));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482170));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482243));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482304));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482357));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482416));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482477));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482538));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482599));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482672));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482735));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482792));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1482928) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483001));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483104));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483193));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483308));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483415));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483547));
                        lcquery = (lcquery + ResourceStringTable.ReadString(546822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483644));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483741));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483856));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1483949));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484042));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484123));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484186));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484241));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484302));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484365));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484428));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484491));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484566));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484631));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484690));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484842) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484925));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485042));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485153));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485278));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485395));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485537));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485644) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485727));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485832));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1485947));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486038));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486141));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484123));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484186));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484241));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484302));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484365));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484428));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484491));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484566));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484631));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486216));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486360) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486439));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486548));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486625));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486744));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486855));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486991));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487092) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487169));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487270));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487393));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487496));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487611));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484123));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484186));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484241));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484302));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484365));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484428));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484491));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484566));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484631));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487686));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487894) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487993));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488106));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488217));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488314));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486625));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486744));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488419));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1486991));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488555));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1487092) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488654));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488804));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1488905));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489018));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484123));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484186));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484241));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484302));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484365));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484428));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484491));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484566));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1484631));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489089));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489357) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489452));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489598));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489728));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489855));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1489968));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490067));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490174));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490295));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490408));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490546));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490649) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490728));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490829));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1481967));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1490975));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491092));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491179));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491280));
                        lcquery = (lcquery + ResourceStringTable.ReadString(719316));
                        lcquery = (lcquery + ResourceStringTable.ReadString(718992));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491355));
                        lcquery = (lcquery + ResourceStringTable.ReadString(719146));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491442));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491535));
                        lcquery = (lcquery + ResourceStringTable.ReadString(719609));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491636));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491723));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491822));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1491935));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492050));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492175));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492300));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492409) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492494));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492714));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492829));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1492965));
                        lcquery = (lcquery + ResourceStringTable.ReadString(1493072));
                        break;
                }
                // The adapter is stored on loVelmera, replacing any earlier reference there. It
                // runs lcquery on the same connection. Because that connection is already open,
                // Fill leaves it open afterwards.
                loVelmera.moDataadapter = new OracleDataAdapter(lcquery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dt);
                // The message is set on success as well: 16686 followed by the row count, so 42
                // rows gives that piece plus "42". Callers cannot tell success from failure by
                // gcErrormessage alone; the null return marks failure.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + dt.Rows.Count.ToString();
                return dt;
            }
            catch (Exception loErr)
            {
                // Stays 0 unless the stack trace yields a line number, so the message always ends
                // with a number.
                lnLinenumber = 0;
                // The same pattern is tested and then matched a second time. A match at index 0 is
                // ignored, leaving the line number at 0.
                if (Regex.IsMatch(loErr.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(loErr.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // The text read starts six characters after piece 16704 in the stack
                        // trace. Val reads the leading digits and stops at the first other
                        // character, and it gives 0 when no digits come first.
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loErr.StackTrace.Substring(loErr.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                // The message is built as 16717 + exception message + a newline + 16764 + method
                // name + 16783 + line number. It replaces any earlier message from this call.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loErr.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;
                // Closing here means the next call fails the open check at the top until the
                // caller reopens the connection.
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                // User id and IP address are passed as one argument, joined with no separator.
                // lcquery is logged as built so far, which is empty when the failure came before
                // the selector switch.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1493193), loErr.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcquery);
                // Null is the only failure signal returned. The reason is in gcErrormessage and
                // the error log.
                return null;
            }
        }
    }
}
