/*
 * Builds one large Oracle SELECT for a date range, runs it on the connection held by loVelmera,
 * and returns the result rows as a DataTable, or null when it cannot run. Excisetaxpayable first
 * checks the connection state and process bitness. It then turns loVelmera's branch and account
 * settings into WHERE fragments, and turns the exchange codes into an exclusion fragment. Next it
 * joins numbered text fragments fetched through ExcisetaxSql with the dates, firm number,
 * financial year and those filter fragments, in a summary or a detailed layout. On any exception
 * it records the message on loVelmera, closes the connection and logs the partial statement text.
 */
using System;
using System.Data;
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
        /// Reads many settings from loVelmera: the connection, branch ids, sub-branch and sub-code
        /// arrays, filter flags, firm number and financial year. It also writes
        /// loVelmera.gcErrormessage and loVelmera.moDataadapter. tnAngleselection == 1 picks the
        /// summary layout, and every other value picks the detailed one. tdStartdate and tdEnddate
        /// are embedded as text, not bound as parameters.
        /// </summary>
        public DataTable Excisetaxpayable(int tnEntireexchange, string tcExchangecode, DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection, string tcMainstring, string tcSubstring, int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, string tcFirmFilter, Velmera.branomex loVelmera) // 06/05/2019 for account actually groups/subtotal or summary required so group by instr of joins.
        {
            // This is declared outside the try so the catch block can pass whatever statement text
            // was built before the failure to WriteToErrorLog.
            string lcSqlstring = string.Empty;
            // Only lcAccountclause has an initializer here. The other five are set to empty just
            // below, before any branch test, because several paths never assign them again and C#
            // requires definite assignment before they are concatenated.
            string lcBranchclause, lcBranchclause1, lcBranchclause2, lcBranchclause5, lcBranchclause6, lcAccountclause = string.Empty;
            // Stays empty, and is still returned, if the query yields no rows. The early-exit
            // paths return null instead.
            DataTable loDatatable = new DataTable();
            // Remains empty unless exchange codes are supplied, so every later concatenation and
            // Replace on it then adds nothing to the statement.
            string lcExchangegroup = string.Empty;
            try
            {
                // Nothing is opened here, so the caller must open gcConn first. This path appends
                // to any earlier message, while the other failure paths overwrite it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + "No Connection..";
                    return null;
                }
                // On a 64-bit OS a 32-bit process is refused and the connection closed. On a
                // 32-bit OS the check is skipped and the query proceeds.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "This application has been compiled for a 64 bit architecture and requires a 64 bit version of Windows.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // 29/10/08 to add subbranch filter
                lcBranchclause = string.Empty;
                lcBranchclause1 = string.Empty;
                lcBranchclause2 = string.Empty;
                lcBranchclause5 = string.Empty;
                lcBranchclause6 = string.Empty;
                lcAccountclause = string.Empty;
                // Branch filtering applies only when the session branch id starts with "5" and is
                // not the one excluded value below. Otherwise all five branch clauses and the
                // account clause stay empty and no branch restriction is added. An empty
                // gcBranchid makes Substring throw, which ends in the catch and returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == "5")
                {
                    if (loVelmera.gcBranchid != "5S29reg1")
                    {
                        // gnSubho == 1 filters on a list of sub-branches, and any other value
                        // filters on the single gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            // multiple branches
                            int i = 1;
                            // Five parallel clauses are built because each sub-query in the
                            // statement names the branch column through a different table or view.
                            // All five must list the same codes.
                            lcBranchclause = " AND ( ";
                            lcBranchclause1 = " AND ( ";
                            lcBranchclause2 = " AND ( ";
                            lcBranchclause5 = " AND ( ";
                            lcBranchclause6 = " AND ( ";
                            // Each code is OR-ed into all five clauses. A blank entry ends the
                            // list: the next-is-blank test closes the parenthesis and stops the
                            // loop. For example, {"A","B",""} gives " AND (  Client_mst.branch_cd
                            // = 'A' or  Client_mst.branch_cd = 'B' ) ". At i=0 the next entry "B"
                            // is non-blank, so " or " is added. At i=1 the next entry "" is blank,
                            // so " ) " is added and the loop breaks.
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcBranchclause = lcBranchclause + " Client_mst.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchclause1 = lcBranchclause1 + " Billinst_vw.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchclause2 = lcBranchclause2 + " contract_mst.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchclause5 = lcBranchclause5 + " Vw_contract_bill.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                lcBranchclause6 = lcBranchclause6 + " Vw_rd_bill.branch_cd = '" + loVelmera.gaSubbranchho[i] + "'";
                                // The bounds test keeps i + 1 inside the array before
                                // gaSubbranchho[i + 1] is read.
                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchclause = lcBranchclause + " or ";
                                        lcBranchclause1 = lcBranchclause1 + " or ";
                                        lcBranchclause2 = lcBranchclause2 + " or ";
                                        lcBranchclause5 = lcBranchclause5 + " or ";
                                        lcBranchclause6 = lcBranchclause6 + " or ";
                                    }
                                    else
                                    {
                                        lcBranchclause = lcBranchclause + " ) ";
                                        lcBranchclause1 = lcBranchclause1 + " ) ";
                                        lcBranchclause2 = lcBranchclause2 + " ) ";
                                        lcBranchclause5 = lcBranchclause5 + " ) ";
                                        lcBranchclause6 = lcBranchclause6 + " ) ";
                                        break;
                                    }
                                }
                            }
                            // The account clause is built only for the multi-sub-branch path, and
                            // only when at least one of these flags is 1. It is appended later
                            // only beside lcBranchclause and lcBranchclause1.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)  ////03/01/2018_cross_dealer
                            {
                                i = 0;
                                lcAccountclause = lcAccountclause + " AND ( ";
                                // Walks gaSubbranchcode with the same blank-entry termination as
                                // the branch loop. Each code becomes one parenthesised comparison,
                                // joined by " or ".
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    // When several flags are set, the first match in this chain
                                    // wins. The order is family, sub-family, dealer, current
                                    // dealer, cross dealer, team leader, introducer. The final
                                    // else is reached only when none of those is 1, so it serves
                                    // the relationship flag.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        // Most literals here put two spaces before the code inside
                                        // the quotes, so the column must hold the code with that
                                        // prefix to match. The spare_3 comparison has no prefix.
                                        lcAccountclause = lcAccountclause + " ( spare_b = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcAccountclause = lcAccountclause + " ( spare_e = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcAccountclause = lcAccountclause + " ( dealer_cd = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcAccountclause = lcAccountclause + " ( spare_3 = '" + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1) ////03/01/2018_cross_dealer
                                    {
                                        // The cross-dealer option matches the code in either of
                                        // two columns inside one parenthesised group. The group is
                                        // closed by the shared " )" appended after the chain.
                                        lcAccountclause = lcAccountclause + " ( dealer_cd = '  " + loVelmera.gaSubbranchcode[i] + "' or remisier_cd = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcAccountclause = lcAccountclause + " ( spare_a = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcAccountclause = lcAccountclause + " ( sales_resp_cd = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    else
                                    {
                                        lcAccountclause = lcAccountclause + " ( spare_h = '  " + loVelmera.gaSubbranchcode[i] + "'";
                                    }
                                    // Closes the per-code group opened in whichever branch ran
                                    // above, so each code contributes exactly one balanced "( ...
                                    // )".
                                    lcAccountclause = lcAccountclause + " )";
                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcAccountclause = lcAccountclause + " or ";
                                        }
                                        else
                                        {
                                            lcAccountclause = lcAccountclause + " ) ";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch form: each of the five clauses compares its own
                            // table's branch column with gcBranchcode alone. No account clause is
                            // built on this path.
                            lcBranchclause = " AND ( Client_mst.branch_cd =" + " '" + loVelmera.gcBranchcode + "' )";
                            lcBranchclause1 = " AND ( Billinst_vw.branch_cd =" + " '" + loVelmera.gcBranchcode + "'" + " )";
                            lcBranchclause2 = " AND (contract_mst.branch_cd =" + " '" + loVelmera.gcBranchcode + "'" + " )";
                            lcBranchclause5 = " AND ( Vw_contract_bill.branch_cd =" + " '" + loVelmera.gcBranchcode + "'" + " )";
                            lcBranchclause6 = " AND ( Vw_rd_bill.branch_cd =" + " '" + loVelmera.gcBranchcode + "'" + " )";
                        }
                    }
                }
                // Null, empty or whitespace-only input leaves lcExchangegroup empty, so no
                // exchange restriction is applied.
                if (!string.IsNullOrWhiteSpace(tcExchangecode)) //04/02/2019
                {
                    // Only the pipe separators become "','", so the caller must supply the outer
                    // quotes. For example, "'A|B'" becomes not in ('A','B'). The clause qualifies
                    // the column with one alias, and later sub-queries get their own copy through
                    // Replace.
                    lcExchangegroup = " and brim.exchange_cd not in (" + tcExchangecode.Replace("|", "','") + ") ";
                }
                if (tnAngleselection == 1)  //Group by i.e summary
                {
                    // Statement text is assembled strictly in call order. The numbers are resource
                    // ids whose fragments ExcisetaxSql joins in the order given, so reordering or
                    // dropping an id changes the SQL itself.
                    lcSqlstring += ExcisetaxSql(682540, 682593, 682692, 682741, 682852, 682917, 683085, 683259, 683376, 683548, 683716, 683890, 684007, 684179, 684242, 682852, 682917, 684297, 683259, 684465, 683548, 684631, 683890, 684799, 684179, 684965, 685090);
                    // Both range bounds use the same format string, read from the resources, and
                    // the same wrapping fragment. This keeps every date literal in the statement
                    // in one shape.
                    lcSqlstring += ExcisetaxSql(685149) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(685242) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    // The unaltered exchange clause is used here because this part of the
                    // statement uses the alias that lcExchangegroup names directly.
                    lcSqlstring += ExcisetaxSql(685335) + lcExchangegroup;
                    lcSqlstring += ExcisetaxSql(685416, 685497);
                    // The branch clause and account clause go in together, so both restrictions
                    // apply to this sub-query.
                    lcSqlstring += ExcisetaxSql(685578) + lcBranchclause + lcAccountclause;
                    // The firm number is inserted as text between two fragments. It is not bound
                    // as a parameter.
                    lcSqlstring += ExcisetaxSql(685659) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(685738, 685777, 685842, 685889, 685996, 686049, 686166, 686235, 686463, 686603, 686797, 687035, 687227, 686463, 686603, 687455, 687035, 687693, 472410, 687768, 687895, 686166, 686235, 686463, 687952, 686797, 688186, 687227, 686463, 688418, 687455, 688652, 687693, 472410, 688884, 689001, 689084);
                    lcSqlstring += ExcisetaxSql(689153) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(689252) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    // The exchange clause is reused with one fragment replaced by another, giving
                    // this sub-query its own form of the same exclusion. Each later sub-query uses
                    // its own replacement pair.
                    lcSqlstring += ExcisetaxSql(689351) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(353045));
                    // This sub-query takes lcBranchclause1 and the same account clause, so the
                    // branch restriction follows its own table.
                    lcSqlstring += ExcisetaxSql(689438) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause1 + lcAccountclause;
                    lcSqlstring += ExcisetaxSql(689523, 689572, 689651, 682593, 682692, 682741, 682852, 682917, 683085, 683259, 683376, 683548, 683716, 683890, 684007, 689712, 687895, 689777, 689844, 690014, 690184, 690303, 690471, 690641, 690811, 690930, 689712, 691098, 685090, 691219);
                    lcSqlstring += ExcisetaxSql(691357) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    // Financial year and firm number restrict this part in addition to the date
                    // range.
                    lcSqlstring += ExcisetaxSql(691470) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(691589, 691727, 691810, 691958, 692112);
                    // The date, exchange, branch/account and firm filters are appended a second
                    // time with the same values. This second copy of the earlier sub-queries
                    // therefore sees identical restrictions, and a filter change must be made in
                    // both places.
                    lcSqlstring += ExcisetaxSql(685149) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(685242) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(685335) + lcExchangegroup;
                    lcSqlstring += ExcisetaxSql(685416, 685497);
                    lcSqlstring += ExcisetaxSql(685578) + lcBranchclause + lcAccountclause;
                    lcSqlstring += ExcisetaxSql(685659) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    // Matches the call at 164 except for one substituted fragment and one trailing
                    // fragment. Keep the two in step when editing either.
                    lcSqlstring += ExcisetaxSql(685738, 685777, 692221, 685889, 685996, 686049, 686166, 686235, 686463, 686603, 686797, 687035, 687227, 686463, 686603, 687455, 687035, 687693, 472410, 687768, 687895, 686166, 686235, 686463, 687952, 686797, 688186, 687227, 686463, 688418, 687455, 688652, 687693, 472410, 688884, 689001, 689084, 691219);
                    lcSqlstring += ExcisetaxSql(691357) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(691470) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(692276, 691727, 691810, 691958, 692112);
                    lcSqlstring += ExcisetaxSql(689153) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(689252) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(689351) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(353045));
                    lcSqlstring += ExcisetaxSql(689438) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause1 + lcAccountclause;
                    lcSqlstring += ExcisetaxSql(689523, 689572, 692418, 692469, 584198, 692605, 692761, 687895, 73403, 692886, 584198, 692965, 692761, 687895, 73403, 693119, 584198, 693198, 692761, 687895, 73403, 693356, 584198, 693439, 692761, 687895, 73403, 693591, 584198, 693672, 692761, 687895, 73403, 693830, 584198, 693911, 692761, 687895, 73403, 694179, 694256);
                    lcSqlstring += ExcisetaxSql(694367) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(694476) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(694601) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    // This sub-query uses lcBranchclause2 and no account clause, so only the
                    // branch restriction applies to it.
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(694726), ExcisetaxSql(606826)) + ExcisetaxSql(13298) + lcBranchclause2;
                    lcSqlstring += ExcisetaxSql(694755, 694802, 694907, 694958, 695079, 695132, 695272, 695414, 228699, 695473, 695079, 695550, 695712, 695272, 695854, 228699, 695915, 696006, 696063, 696209, 696357, 430588, 696420, 696509, 696628, 696731, 696854, 697010, 697111);
                    lcSqlstring += ExcisetaxSql(697263) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(697362) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    // The firm and the view-specific lcBranchclause5 restrict this part. The
                    // exchange clause follows with its own replacement.
                    lcSqlstring += ExcisetaxSql(697461) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause5;
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(630789));
                    lcSqlstring += ExcisetaxSql(697546, 697583, 697658, 697687, 697825);
                    lcSqlstring += ExcisetaxSql(697944) + loVelmera.gcFirmnumber + ExcisetaxSql(698055);
                    lcSqlstring += ExcisetaxSql(698066, 698107, 698249, 698372, 698483);
                    lcSqlstring += ExcisetaxSql(698673) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(698784, 698803, 635835, 698854, 636058, 698955, 699078, 699210, 699354, 699518, 542448, 282405, 699635, 636058, 699724, 699851, 699983, 700127, 700287, 700435, 700601, 73348, 73403, 700720, 700807, 700864, 700941);
                    lcSqlstring += ExcisetaxSql(701062) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(701155, 701268, 701383, 701488, 701597);
                    lcSqlstring += ExcisetaxSql(701741) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(701812, 701917, 702014, 702113, 702202, 702273, 702396, 702556, 702657);
                    lcSqlstring += ExcisetaxSql(702772) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(702855) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    // Uses lcBranchclause6 and its own exchange replacement, again without the
                    // account clause.
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(702938), ExcisetaxSql(702963)) + ExcisetaxSql(13298) + lcBranchclause6;
                    // The longest fragment run in the summary layout. Many ids repeat inside it,
                    // so the same text appears several times, and each occurrence belongs at its
                    // position.
                    lcSqlstring += ExcisetaxSql(656101, 702998, 703053, 703072, 703424, 703632, 703864, 703985, 704110, 704235, 704350, 704469, 704596, 704776, 704942, 705039, 705132, 705229, 705344, 705453, 705587, 704596, 705721, 704776, 704942, 705039, 705132, 705921, 706012, 706099, 706237, 706348, 8457, 706467, 706871, 341206, 473706, 706984, 707043, 705721, 704776, 704942, 705039, 705132, 705921, 706012, 707237, 707439, 705721, 704776, 704942, 705039, 705132, 705921, 706012, 707635, 707439, 705721, 704776, 704942, 705039, 705132, 705921, 706012, 707861, 8457, 706467, 707964, 341206, 341245, 708085, 708164, 708279, 708384, 708164, 708459, 708582, 708164, 8457, 706467, 708667, 341206, 341245, 708794, 708879, 709027, 709175, 709300, 709411, 709536, 709740, 709843, 709946, 710047, 710152, 710251, 710346, 710455, 710552, 710455, 710677, 710837, 710967, 711080, 709536, 709740, 709843, 709946, 710047, 710152, 710251, 711207, 711318, 711433, 711472, 710967, 711080, 709536, 709740, 709843, 709946, 710047, 710152, 710251, 711207, 711604, 711641, 712049, 72388, 72431, 712181, 711318, 711433, 712319, 711604, 711641, 712438, 72388, 75781, 712572, 712746, 712809, 712900, 713078, 713173, 713439, 713532, 713868, 713969, 714241, 714338, 714606);
                    lcSqlstring += ExcisetaxSql(714736) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(714839);
                    // Only the start date is applied here, together with firm and financial year.
                    // No end date is added to this part.
                    lcSqlstring += ExcisetaxSql(714979) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(715106) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(715213, 715334);
                    lcSqlstring += ExcisetaxSql(715466) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(715571);
                    lcSqlstring += ExcisetaxSql(715717) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(715826, 715949, 716024, 716075, 716170, 290793, 716574);
                }
                else   //Detailed
                {
                    // The detailed layout mostly follows the summary's fragment sequence in the
                    // same order, with extra fragments inserted at a few positions and some
                    // replaced. The filter splices around it stay the same.
                    lcSqlstring += ExcisetaxSql(682540, 682593, 716876, 682692, 682741, 682852, 682917, 683085, 683259, 683376, 683548, 683716, 683890, 684007, 684179, 684242, 682852, 682917, 684297, 683259, 684465, 683548, 684631, 683890, 684799, 684179, 684965, 685090);
                    lcSqlstring += ExcisetaxSql(685149) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(685242) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(685335) + lcExchangegroup;
                    lcSqlstring += ExcisetaxSql(685416, 685497);
                    lcSqlstring += ExcisetaxSql(685578) + lcBranchclause + lcAccountclause;
                    lcSqlstring += ExcisetaxSql(685659) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(685738, 716965, 685777, 685842, 685889, 717028, 685996, 686049, 686166, 686235, 686463, 686603, 686797, 687035, 687227, 686463, 686603, 687455, 687035, 687693, 472410, 687768, 687895, 686166, 686235, 686463, 687952, 686797, 688186, 687227, 686463, 688418, 687455, 688652, 687693, 472410, 688884, 689001, 689084);
                    lcSqlstring += ExcisetaxSql(689153) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(689252) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(689351) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(353045));
                    lcSqlstring += ExcisetaxSql(689438) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause1 + lcAccountclause;
                    lcSqlstring += ExcisetaxSql(689523, 717125, 689572, 692418, 692469, 717202, 584198, 692605, 692761, 687895, 73403, 692886, 584198, 692965, 692761, 687895, 73403, 693119, 584198, 693198, 692761, 687895, 73403, 693356, 584198, 693439, 692761, 687895, 73403, 693591, 584198, 693672, 692761, 687895, 73403, 693830, 584198, 693911, 692761, 687895, 73403, 694179, 694256);
                    lcSqlstring += ExcisetaxSql(694367) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(694476) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(694601) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(694726), ExcisetaxSql(606826)) + ExcisetaxSql(13298) + lcBranchclause2;
                    lcSqlstring += ExcisetaxSql(694755, 717329, 694802, 694907, 694958, 717434, 695079, 695132, 695272, 695414, 228699, 695473, 695079, 695550, 695712, 695272, 695854, 228699, 695915, 696006, 696063, 696209, 696357, 430588, 696420, 696509, 696628, 696731, 696854, 697010, 697111);
                    lcSqlstring += ExcisetaxSql(697263) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(697362) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(697461) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause5;
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(630789));
                    lcSqlstring += ExcisetaxSql(697546, 717543, 697583, 697658, 697687, 697825);
                    lcSqlstring += ExcisetaxSql(697944) + loVelmera.gcFirmnumber + ExcisetaxSql(698055);
                    lcSqlstring += ExcisetaxSql(698066, 698107, 698249, 698372, 698483);
                    lcSqlstring += ExcisetaxSql(698673) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    // From here the detailed layout differs more. It repeats the
                    // Vw_contract_bill-style date, firm, branch and exchange filters for a second
                    // part that has no counterpart in the summary.
                    lcSqlstring += ExcisetaxSql(698784, 698803, 717616, 717729, 636058, 717832, 717994, 542448, 282405, 699635, 636058, 718136, 717994, 73348, 73403, 700720, 718300);
                    lcSqlstring += ExcisetaxSql(697263) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(697362) + tdEnddate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(697461) + loVelmera.gcFirmnumber + ExcisetaxSql(386) + lcBranchclause5;
                    lcSqlstring += ExcisetaxSql(13298) + lcExchangegroup.Replace(ExcisetaxSql(353032), ExcisetaxSql(630789));
                    // This run mirrors the summary's long run at 209 with detail-only fragments
                    // interleaved. An edit to shared ids there usually needs a matching edit here.
                    lcSqlstring += ExcisetaxSql(697546, 717543, 718377, 703053, 703072, 718448, 718808, 718907, 718992, 719067, 719146, 719229, 719316, 719407, 719500, 719609, 703424, 703864, 703985, 704110, 704235, 704350, 704469, 704596, 704776, 704942, 705039, 705132, 705229, 705344, 705453, 705587, 704596, 704776, 704942, 705039, 705132, 705921, 706012, 706099, 706237, 706348, 8457, 706467, 706871, 341206, 473706, 706984, 707043, 704776, 704942, 705039, 705132, 705921, 706012, 719726, 8457, 719827, 719952, 341206, 473706, 720045, 707439, 704776, 704942, 705039, 705132, 705921, 706012, 707861, 8457, 719827, 720124, 341206, 473706, 720233, 707439, 704776, 704942, 705039, 705132, 705921, 706012, 707861, 8457, 720316, 707964, 341206, 341245, 708085, 708164, 8457, 719827, 720804, 341206, 473706, 720911, 708164, 8457, 719827, 720982, 341206, 473706, 721107, 708164, 8457, 720316, 708667, 341206, 341245, 708794, 721188, 721406, 709175, 709300, 709411, 709740, 709843, 709946, 710047, 710152, 710251, 710346, 711604, 721698, 721828, 72388, 72431, 721939, 711604, 721698, 722073, 72388, 72431, 722172, 722221, 710837, 710967, 711080, 709740, 709843, 709946, 710047, 710152, 710251, 711207, 711604, 721698, 722451, 72388, 72431, 722568, 711433, 711472, 710967, 711080, 709740, 709843, 709946, 710047, 710152, 710251, 711207, 711604, 722617, 712049, 72388, 72431, 723109, 711318, 711433, 712319, 711604, 722617, 712438, 72388, 75781, 723249, 712746, 712809, 712900, 723567, 713078, 713173, 723723, 713439, 713532, 723957, 724247);
                    lcSqlstring += ExcisetaxSql(724391) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(724500) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(724615, 724965, 725054, 725198, 714606);
                    lcSqlstring += ExcisetaxSql(714736) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(714839);
                    lcSqlstring += ExcisetaxSql(714979) + tdStartdate.ToString(ExcisetaxSql(6135)) + ExcisetaxSql(314563);
                    lcSqlstring += ExcisetaxSql(715106) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(715213, 715334);
                    lcSqlstring += ExcisetaxSql(715466) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(715571);
                    lcSqlstring += ExcisetaxSql(715717) + loVelmera.gnFinancialyear + ExcisetaxSql(13298);
                    lcSqlstring += ExcisetaxSql(715826, 715949, 716024, 716075, 725348, 725748, 726096);
                    // The detailed layout adds one more firm restriction before its closing
                    // fragments, which the summary does not have.
                    lcSqlstring += ExcisetaxSql(726159) + loVelmera.gcFirmnumber + ExcisetaxSql(386);
                    lcSqlstring += ExcisetaxSql(726240, 290793, 726620, 97215);
                }
                // The adapter is stored on loVelmera, replacing any earlier one. It uses the
                // already open connection.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // Fill on an already open connection leaves it open, so the caller keeps ownership
                // of closing it on success.
                loVelmera.moDataadapter.Fill(loDatatable);
                return loDatatable;
            }
            catch (Exception loException)
            {
                int lnErrorNo = 0;
                if (Regex.IsMatch(loException.StackTrace, "line "))
                {
                    if (Regex.Match(loException.StackTrace, "line ").Index > 0)
                    {
                        lnErrorNo = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loException.StackTrace.Substring(loException.StackTrace.IndexOf(":line ", 0) + 6)));
                    }
                }
                // Overwrites any earlier message with the exception text, the method name and the
                // extracted line number.
                loVelmera.gcErrormessage = "Error Message : " + loException.Message + Environment.NewLine + "Error Source : When processing " + MethodBase.GetCurrentMethod().Name + ", Error on line : " + lnErrorNo;
                // The connection is closed on failure, so the next call will fail the open-state
                // check until the caller reopens it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs the statement text built up to the failure, which may be partial or empty,
                // along with the user id joined to the login address.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstring);
                return null;
            }
        }

        /// <summary>
        /// Concatenates the resource strings for the given ids in order. No ids returns an empty
        /// string, and repeated ids repeat their text.
        /// </summary>
        private static string ExcisetaxSql(params int[] taParts)
        {
            StringBuilder loSqltext = new StringBuilder();
            foreach (int lnPart in taParts)
            {
                // ResourceStringTable.ReadString supplies each fragment. Whatever it returns is
                // appended unchanged, with no separator added between fragments.
                loSqltext.Append(ResourceStringTable.ReadString(lnPart));
            }
            return loSqltext.ToString();
        }
    }
}
