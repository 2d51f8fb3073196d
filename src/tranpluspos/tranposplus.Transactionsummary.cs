/*
 * Builds one large Oracle query for a transaction summary out of numbered resource strings, runs
 * it on the caller's connection and returns the filled table, or null with a message on failure.
 * Transactionsummary checks the connection, process bitness and settlement filters, then derives
 * up to four branch-predicate fragments from the branch settings on the passed Velmera.branomex
 * object. It then concatenates fragments in a fixed order through SqlParts, splicing in firm
 * number, financial year, filters and branch fragments. The branomex object is shared state: it
 * supplies the connection and identifiers, receives the error text, keeps the adapter, and every
 * null return leaves its connection not open.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using Brokerage;

namespace tranpluspos
{
    public partial class tranposplus
    {
        /// <summary>
        /// Joins the resource strings for the given ids in the order given, so a sequence of ids
        /// yields one SQL fragment. An id may repeat and each occurrence is appended again. No ids
        /// yield an empty string. Because the parameter is params, a prebuilt int[] such as
        /// laBlockone can be passed as the whole list.
        /// </summary>
        private static string SqlParts(params int[] tnIds)
        {
            StringBuilder loBuilder = new StringBuilder();
            foreach (int lnId in tnIds)
                loBuilder.Append(ResourceStringTable.ReadString(lnId));
            return loBuilder.ToString();
        }

        /// <summary>
        /// tnAngleselection is not read anywhere in the method body. At least one of the cash and
        /// F&amp;O settlement filters and the bill settlement filter must be non-empty, or the
        /// method returns null. On success the connection is left open and the table is returned.
        /// On every other path gcErrormessage is set and null is returned.
        /// </summary>
        public DataTable Transactionsummary(int tnAngleselection, string tcCashsettlementfilter, string tcFosettlementfilter, string tcBillsettlementfilter, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch can pass whatever part of the statement was
            // built before the failure to the error log.
            string lcSqlstatement = string.Empty;
            try
            {
                // This check appends to gcErrormessage instead of overwriting it, and it does not
                // close the connection because the connection is not open here.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                { loVelmera.gcErrormessage += "Backend connection could not be completed"; return null; }
                // A 32-bit process on a 64-bit OS is rejected before any SQL is built, with the
                // same message and cleanup as the filter checks below.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "No match found for the given Branch Id or Floor Id or both";
                        if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                        return null;
                    }
                }
                // Only the case where both filters are empty is rejected. If just one is empty, it
                // is replaced by a resource default further down.
                if (string.IsNullOrEmpty(tcCashsettlementfilter) && string.IsNullOrEmpty(tcFosettlementfilter))
                {
                    loVelmera.gcErrormessage = "No match found for the given Branch Id or Floor Id or both";
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }
                if (string.IsNullOrEmpty(tcBillsettlementfilter))
                {
                    loVelmera.gcErrormessage = "No match found for the given Branch Id or Floor Id or both";
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }

                DataTable loDatatable = new DataTable();
                string lcInsertbranchho, lcInsertbranch, lcInsertbranchcom, lcInsertbranchvpc;
                lcInsertbranchho = lcInsertbranch = lcInsertbranchcom = lcInsertbranchvpc = "";
                // Branch fragments are built only for branch ids starting with "P" other than
                // "PCM0". For any other id all four fragments stay empty, so nothing is added
                // after the filters. An empty gcBranchid makes Substring throw, and the catch
                // turns that into a null return.
                if (loVelmera.gcBranchid.Substring(0, 1) == "P")
                {
                    if (loVelmera.gcBranchid != "PCM0")
                    {
                        // With gnSubho equal to 1, one OR-group is built per alias (esho, esb, eo)
                        // from the sub-branch list. Otherwise each alias gets a single equality on
                        // gcBranchcode and the vpc fragment stays empty.
                        if (loVelmera.gnSubho == 1)
                        {
                            lcInsertbranchho = lcInsertbranch = lcInsertbranchcom = "(";
                            // The three fragments advance together so they always hold the same
                            // branches. For {"B1","B2",""} the esho fragment becomes
                            // "((esho.branchId = 'B1') OR (esho.branchId = 'B2') )": an OR follows
                            // B1 because B2 is non-blank, and " )" plus break follow B2 because
                            // the next entry is blank.
                            for (int i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcInsertbranchho = lcInsertbranchho + "(esho.branchId = '" + loVelmera.gaSubbranchho[i] + "')";
                                lcInsertbranch = lcInsertbranch + "(esb.branchId ='" + loVelmera.gaSubbranchho[i] + "')";
                                lcInsertbranchcom = lcInsertbranchcom + "(eo.branchId ='" + loVelmera.gaSubbranchho[i] + "')";

                                // Only the entry after the current one is inspected. It decides
                                // between joining with OR and closing the group, so entries after
                                // the first blank one are never read.
                                if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcInsertbranchho = lcInsertbranchho + " OR ";
                                        lcInsertbranch = lcInsertbranch + " OR ";
                                        lcInsertbranchcom = lcInsertbranchcom + " OR ";
                                    }
                                    else
                                    {
                                        lcInsertbranchho = lcInsertbranchho + " )";
                                        lcInsertbranch = lcInsertbranch + " )";
                                        lcInsertbranchcom = lcInsertbranchcom + " )";
                                        break;
                                    }
                            }
                            // The vpc fragment is built only when at least one audience filter
                            // flag equals 1. Its column is then chosen by the else-if chain inside
                            // the loop, not by the order of this condition.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                int ln = 0;
                                lcInsertbranchvpc += "(";
                                // Every element uses the same column, because the flags do not
                                // change inside the loop. The priority is family, sub-family,
                                // dealer, current dealer, cross dealer, team leader, introducer.
                                // Any other case, including only the relationship flag being set,
                                // compares vic.cstolocationcode.
                                for (ln = 0; ln <= loVelmera.gaSubbranchcode.Length - 1; ln++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.coveragebranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.newbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.dealerbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.currentdealerbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.dealerbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "' OR vpc.crossdealerbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.teamleaderbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vpc.introducerbranchcode ='" + loVelmera.gaSubbranchcode[ln] + "')";
                                    else
                                        lcInsertbranchvpc = lcInsertbranchvpc + "(vic.cstolocationcode ='" + loVelmera.gaSubbranchcode[ln] + "')";

                                    // Same look-ahead as the sub-branch loop, but the closing text
                                    // is " ) and", so this fragment ends ready to be followed by
                                    // another condition when it is spliced into the statement.
                                    if ((ln + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                        if (loVelmera.gaSubbranchcode[ln + 1].Trim() != string.Empty)
                                            lcInsertbranchvpc = lcInsertbranchvpc + " OR ";
                                        else
                                        {
                                            lcInsertbranchvpc = lcInsertbranchvpc + " ) and";
                                            break;
                                        }
                                }
                            }
                        }
                        else
                        {
                            // The single-branch case uses gcBranchcode, not gcBranchid, which was
                            // only used to choose the branch path above.
                            lcInsertbranchho = "(esho.branchId = '" + loVelmera.gcBranchcode + "')";
                            lcInsertbranch = "(esb.branchId ='" + loVelmera.gcBranchcode + "')";
                            lcInsertbranchcom = "(eo.branchId ='" + loVelmera.gcBranchcode + "')";
                        }
                    }
                }
                // Only one of these two defaults can apply, since both filters being empty was
                // rejected earlier. The default text comes from the resource table.
                if (string.IsNullOrEmpty(tcCashsettlementfilter))
                { tcCashsettlementfilter = ResourceStringTable.ReadString(2277554); }
                if (string.IsNullOrEmpty(tcFosettlementfilter))
                { tcFosettlementfilter = ResourceStringTable.ReadString(2277692); }

                // These three id sequences are appended several times each below: laBlockone six
                // times, then laBlocktwo three times and laBlockthree three times. Each copy is
                // followed by its own short id list, so the repeated text is combined with
                // different trailing pieces.
                int[] laBlockone = { 2458844, 2457655, 2457768, 2458937, 2459091, 2459261, 2459370, 2459455, 2459633, 2459769, 2459892, 2460074, 2459892, 2460300, 2460534, 879767, 2460625, 2459370, 2460720, 2459633, 2460892, 2461017, 2461197, 2461017, 2461423, 2460534, 884854, 2461657, 2461750, 2461837, 2462007, 2460892, 2462145, 2462329, 2462145, 2462541, 2462761, 878461, 2462854 };
                int[] laBlocktwo = { 2148172, 2488899, 2489073, 2489287, 2489374, 2489530, 2460892, 2489672, 2489900, 2462761, 878461, 2490138, 2490332, 2490421, 2490603, 2490747, 2490879, 2491075, 2490879, 2491295, 2412495, 965065, 2491515, 2491616, 2491804, 2468157, 2491960, 2492170, 2491960, 2492420, 2492670, 2492777, 2491515, 2492888, 2395888, 2493072, 2493300, 2493502, 2493882, 2494030, 2494160, 2492670, 2492777 };
                int[] laBlockthree = { 2148172, 2495162, 2495366, 2495491, 2495602, 2495812, 2496038, 2490332, 2490421, 2490603, 2490747, 2490879, 2491075, 2490879, 2491295, 2412495, 965065, 2491515, 2491616, 2491804, 2468157, 2491960, 2492170, 2491960, 2492420, 2492670, 2492777, 2491515, 2492888, 2395888, 2493072, 2493300, 2493502, 2493882, 2494030, 2494160, 2492670, 2492777 };

                // The statement is plain concatenation, so fragment order is significant. Each
                // runtime value is written between the two resource strings that surround it in
                // the final SQL text.
                lcSqlstatement += SqlParts(2449325, 656471, 656560, 656645, 2449374, 2023231, 711604, 2449459, 2449657, 2449766, 72388, 2449839, 2449890, 2449955, 2450020, 2450087, 2450219, 2450318);
                // Firm number and the string financial year are inserted as text between resource
                // fragments, each followed by fragment 1187657.
                lcSqlstatement += ResourceStringTable.ReadString(2450399) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1187657);
                lcSqlstatement += ResourceStringTable.ReadString(2450518) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(1187657);
                lcSqlstatement += SqlParts(2450635, 2450785, 2450931, 2451077, 2158086, 2451227, 2451425, 2451565, 2451697, 2451859, 2451984, 2452158, 2452316, 2452462, 2452624, 2452782, 2452938, 2158086, 2451227, 2451425, 2451565, 2453092, 2453284, 2453409, 2453567, 2453717, 2148172, 2453855, 2453960, 2031247, 398424, 2454047, 2148172, 391343, 2454126, 2031247, 398424, 2454247, 2148172, 391918, 2453960, 2031247, 398424, 2454330, 2148172, 2454409, 2454514, 2031247, 398424, 2454637, 2454720, 2454775, 2454892, 2454963, 2455137, 2455317, 2455440, 2455618, 2455792, 2455972, 2456095, 2456273, 695854, 2454892, 2454963, 2456342, 2455317, 2456516, 2455618, 2456688, 2455972, 2456862, 2456273, 2457034, 2457164, 2457227, 2457429, 2457655, 2457768, 2457871, 2458033, 2457871, 2458229, 282841, 279114, 2458425, 2458490, 2457164, 2458559, 2457429, 2457655, 2457768, 2457871, 2458033, 2457871, 2458229, 282841, 279114, 2458425, 2458761);
                // The six laBlockone copies alternate with lists that differ only in a few ids,
                // namely 2463295, 2463943 or 2464222 and their trailing ids.
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2462963, 2463295, 2463479, 2463594, 2463713, 2463838);
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2462963, 2463943, 2463479, 2463594, 2463713, 2464129);
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2462963, 2464222, 2463479, 2463594, 2463713, 2464412);
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2464509, 2463295, 2463479, 2463594, 2464869, 2465223);
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2464509, 2463943, 2463479, 2463594, 2465336, 2465690);
                lcSqlstatement += SqlParts(laBlockone);
                lcSqlstatement += SqlParts(2464509, 2464222, 2463479, 2463594, 2465336, 2465791, 2461750, 2465896, 2466078, 2466400, 2466540, 2466667, 2466853, 2466667, 2467083, 2462761, 210448, 2467313, 2467402, 2461750, 2467505, 2467685, 2468011, 2468157, 2468293, 2468485, 2468293, 2468725, 2462761, 1040430, 2467313, 2468965, 2461750, 2469088, 2469264, 2469588, 2469742, 2466667, 2469876, 2470108, 2470282, 2462761, 878461, 2467313, 2470514, 2461750, 2470619, 2470793, 2469588, 2469742, 2466667, 2469876, 2470108, 2470282, 2462761, 878461, 2467313, 2471119, 2461750, 2471232, 2466400, 2466540, 2466667, 2471550, 2466667, 2471766, 2462761, 210448, 2467313, 2471982, 2472085, 2472255);
                // The cash settlement filter and the esho branch fragment are appended directly
                // after the firm number and "')", so both must already be valid SQL text or empty.
                lcSqlstatement += ResourceStringTable.ReadString(2472445) + loVelmera.gcFirmnumber + "')" + tcCashsettlementfilter + lcInsertbranchho;
                lcSqlstatement += SqlParts(2472532, 2472676, 2472830, 2472957, 2473076, 2473185, 2473323);
                lcSqlstatement += ResourceStringTable.ReadString(2473453) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement += SqlParts(2473564, 2473694, 2473781);
                lcSqlstatement += ResourceStringTable.ReadString(2473935) + loVelmera.gcFinancialyear + "')";
                lcSqlstatement += SqlParts(2474048, 2474202, 2474257, 2474336, 2474415, 2474490, 2474565, 2474652, 2474755, 2474830, 2474917, 2475008, 2475105, 2475208, 2475325, 2475438, 2475545, 2475662, 2475781, 2475904, 2475993, 2476086, 2476177, 9891, 2476270, 2476488, 2476618, 70204, 2476711, 2476782, 2476839, 2476916, 2476987, 2477086, 2428948, 2429047, 2477181, 451423, 2477290, 2477494, 2477609, 451680, 2477692, 2477749, 451423, 2477290, 2477494, 451591, 451680, 535948, 2477820, 451423, 2477290, 2477494, 2477895, 451680, 2477692, 2477982, 2478055, 2478197, 2148172, 2478306, 2478425, 430527, 2478490, 2478561);
                lcSqlstatement += ResourceStringTable.ReadString(2478648) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1187657);
                lcSqlstatement += ResourceStringTable.ReadString(2450518) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(1187657);
                lcSqlstatement += SqlParts(2478773, 2478927, 2479077, 2479227, 2158086, 2451227, 2451425, 2451565, 2479381, 2451859, 2479547, 2452158, 2452316, 2452462, 2479725, 2479887, 2480047, 2158086, 2451227, 2451425, 2451565, 2480205, 2453284, 2453409, 2480393, 2480547, 2148172, 2480683, 2480849, 2031247, 398424, 2454047, 2148172, 2480683, 415726, 2480942, 2481078, 472337, 2481226, 2164084, 2031247, 398424, 2454247, 2148172, 2481416, 2480849, 2031247, 398424, 2454330, 2148172, 2481416, 415726, 2480942, 2481582, 472337, 2481728, 2164084, 2031247, 398424, 2454637, 2454720, 2481918, 2482039, 2482112, 2482344, 2482488, 2482686, 2482928, 2483124, 2483356, 2482488, 2483506, 2482928, 2483748, 920850, 2483827, 695854, 2483961, 2484032, 2484262, 2484404, 2484642, 2484882, 2485118, 2484262, 2485348, 2485584, 2485824, 2030388, 1264894, 2486058, 2486177, 2457164, 2486264, 2486526, 2486752, 2486831, 2487021, 2487187, 2487284, 2487442, 2487616, 2487719, 2487893, 2488004, 2488091, 2488180, 282841, 279114, 2458425, 2488257, 2457164, 2488328, 2488590, 2486752, 2486831, 2487021, 2487187, 2487284, 2487442, 2487616, 2487719, 2487893, 2488004, 2488091, 2488180, 282841, 279114, 2458425, 2488814);
                // The second part of the statement repeats laBlocktwo and then laBlockthree, each
                // followed by a four-id list that shares 2494484 and 73403 and differs in the
                // first and last id.
                lcSqlstatement += SqlParts(laBlocktwo);
                lcSqlstatement += SqlParts(2494292, 2494484, 73403, 2494541);
                lcSqlstatement += SqlParts(laBlocktwo);
                lcSqlstatement += SqlParts(2494624, 2494484, 73403, 2494818);
                lcSqlstatement += SqlParts(laBlocktwo);
                lcSqlstatement += SqlParts(2494889, 2494484, 73403, 2495087);
                lcSqlstatement += SqlParts(laBlockthree);
                lcSqlstatement += SqlParts(2496226, 2494484, 73403, 2496646);
                lcSqlstatement += SqlParts(laBlockthree);
                lcSqlstatement += SqlParts(2496737, 2494484, 73403, 2497159);
                lcSqlstatement += SqlParts(laBlockthree);
                lcSqlstatement += SqlParts(2497238, 2494484, 73403, 2497664, 2148172, 2497747, 2498009, 1234069, 1246092, 2498223, 2498381, 2498223, 2498567, 2494484, 398424, 2498753, 2148172, 2498830, 2498009, 1234069, 1246092, 2498223, 2498381, 2498223, 2498567, 2494484, 398424, 2499092, 2148172, 2499177, 2498009, 1234069, 1238328, 2499431, 2499593, 2499431, 2499799, 2494484, 398424, 2499999, 2148172, 2500078, 2498009, 1234069, 1238328, 2499431, 2499593, 2499431, 2499799, 2494484, 398424, 2500332, 2457164, 2500419, 2500769, 2500888, 2500995, 2501165, 2500995, 2501365, 2462761, 210448, 2467313, 2471982, 2501565);
                // The F&O settlement filter and the esb branch fragment are spliced in the same
                // way as the cash filter, after the firm number.
                lcSqlstatement += ResourceStringTable.ReadString(2501883) + loVelmera.gcFirmnumber + "')" + tcFosettlementfilter + lcInsertbranch;
                lcSqlstatement += SqlParts(2501974, 2502118, 2502272, 2502404, 2502527, 2502618, 2502830, 2502943, 2503085);
                lcSqlstatement += ResourceStringTable.ReadString(2473453) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement += SqlParts(2503219, 2503353);
                lcSqlstatement += ResourceStringTable.ReadString(2473935) + loVelmera.gcFinancialyear + "')";
                lcSqlstatement += SqlParts(2503511, 2474202, 2503669, 2503752, 2503835, 2503914, 2503993, 2504084, 2475545, 2475662, 2504191, 2474755, 2474830, 2474917, 2475008, 2475105, 2475208, 2475325, 2475438, 2475904, 2475993, 2476086, 2476177, 9891, 2476270, 2504314, 2504446, 70204, 2504545, 2476782, 9891, 2476270, 2476488, 2504618, 70204, 70267, 2476782, 9891, 2476270, 2476488, 2504721, 70204, 2476711, 2476782, 2504822, 2504907, 2504960, 2505069, 2505182, 2505291, 2505414, 2505527, 2505650, 2505743, 2505802, 2505944, 29365, 70267, 2506098, 2505743, 2506187, 2505944, 29365, 70267, 2506327, 2505743, 2506404, 2505944, 29365, 70267, 2506548, 2505743, 2506629, 2505944, 29365, 70267, 2506767, 2505743, 2506860, 2505944, 29365, 70267, 2507004, 2505743, 2507095, 2505944, 29365, 70267, 2507233, 2505743, 2507318, 2505944, 29365, 70267, 2507544, 2507635);
                // The bill settlement filter and the eo branch fragment are spliced after the firm
                // number in the same way.
                lcSqlstatement += ResourceStringTable.ReadString(2507762) + loVelmera.gcFirmnumber + "')" + tcBillsettlementfilter + lcInsertbranchcom;
                lcSqlstatement += SqlParts(2507863, 2508003);
                lcSqlstatement += ResourceStringTable.ReadString(2508135) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement += SqlParts(2508240, 2474202, 2508446, 2508537, 2508624, 2508711, 2508802, 2508893, 2508994, 2509156, 2025927, 2509342, 2509516, 2509720, 2509960, 2510188, 2510362, 2510459, 2510540, 2510621, 2510704, 1028217, 1028110, 1028308, 2510793, 2510878, 2510977, 2511107, 2511403, 2511533, 2511646, 2511767, 2511880, 2512001, 2512163, 2512337, 2512597, 2512771, 2512941, 2513107, 2513295, 2513412, 2513594, 2513740, 2513898, 2514084, 2514264, 2514434, 2514612, 2514742, 2514867, 2514986, 2515091, 2515204, 2515346, 2515401, 2515482, 2515614, 2515762, 2515900, 2516040, 2516216, 2516376, 2516528);
                lcSqlstatement += ResourceStringTable.ReadString(2202244) + loVelmera.gcFirmnumber + "')";
                // The vpc fragment, which is empty or ends in " ) and", is appended right after
                // this resource string and before fragment 2516793.
                lcSqlstatement += ResourceStringTable.ReadString(2516603) + lcInsertbranchvpc;
                lcSqlstatement += ResourceStringTable.ReadString(2516793);
                // From here the firm number and numeric financial year are inserted several more
                // times between fixed fragments, one value per resource-string pair.
                lcSqlstatement += ResourceStringTable.ReadString(2516876) + loVelmera.gcFirmnumber + "')";
                lcSqlstatement += SqlParts(2516955, 2517149);
                lcSqlstatement += ResourceStringTable.ReadString(2517281) + loVelmera.gcFirmnumber + "')";
                lcSqlstatement += ResourceStringTable.ReadString(2517384) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement += SqlParts(2517497, 2517715);
                lcSqlstatement += ResourceStringTable.ReadString(2517794) + loVelmera.gcFirmnumber + "')";
                lcSqlstatement += SqlParts(2517871, 2518049, 2518253);
                lcSqlstatement += ResourceStringTable.ReadString(2518346) + loVelmera.gcFirmnumber + "')";
                lcSqlstatement += ResourceStringTable.ReadString(2518425) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement += SqlParts(2518510, 2518698, 2518904, 847830, 2519096, 2519238, 2519301, 2519451);

                // The adapter is stored on the shared branomex object, so each call replaces the
                // adapter from the previous call.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // An empty result is treated as failure: "No data Found" is set, the connection is
                // closed and null is returned instead of an empty table.
                if (loDatatable.Rows.Count == 0)
                { loVelmera.gcErrormessage = "No data Found"; if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); } return null; }
                return loDatatable;
            }
            catch (Exception e)
            {
                // Defaults to 0 when the stack trace has no usable occurrence of "line".
                int lnLinenumber;
                lnLinenumber = 0;
                // The match is case-sensitive, and a match at index 0 is ignored by the inner
                // check.
                if (System.Text.RegularExpressions.Regex.IsMatch(e.StackTrace, "line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(e.StackTrace, "line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(e.StackTrace.Substring(e.StackTrace.IndexOf("line", 0) + 5)));
                    }
                }
                // Overwrites any earlier message. It combines the exception message, the current
                // method's name and the number parsed above, or 0 if none was found.
                loVelmera.gcErrormessage = "Error during Transactionsummary" + e.Message + System.Environment.NewLine + "Catch Exception: " + "Error near Line No: " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No: " + lnLinenumber;
                // The connection is closed before logging, so the error path leaves it closed, the
                // same as the other null returns.
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                // Logs the stack trace, the composed message, the firm number, the user id joined
                // to the login IP address, and the SQL text built so far, which may be partial or
                // empty.
                loVelmera.WriteToErrorLog("Ldsmserver", e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstatement);
                return null;
            }
        }
    }
}
