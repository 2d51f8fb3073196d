/*
 * Assembles and runs a large Oracle query that returns a shortage summary table, using the
 * connection, firm, branch and financial-year state held on the loVelmera object. The method first
 * checks that the connection is open and that the process bitness matches the OS. It then requires
 * the settlement, nodel, physical and demat filter strings to be non-empty. It asks loAldeRia to
 * load the settlement master and requires a preliminary firm-level query to return rows. Next it
 * builds branch-dependent OR clauses, then concatenates the main SQL from resource fragments in a
 * fixed order, with the firm number, financial year and caller filters spliced between them.
 * Status goes back through loVelmera.gcErrormessage, and every return after the first check closes
 * the connection first.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.DataAccess.Client;
using Brokerage;
namespace Shortage
{
    public partial class Shortdelivery
    {

        /// <summary>
        /// Returns null on any failure, with loVelmera.gcErrormessage saying why. On success it
        /// returns a copy of the filled table and puts the row count into the message. The caller
        /// must pass loVelmera with gcConn already open, because this method never opens it. It
        /// closes the connection before it returns, so the caller has to reopen it before the next
        /// call.
        /// </summary>
        public DataTable InternalmarketShortage(int tnAngleselection, int tnDatasessionid,
                                                string tcBackend, string tcMainstring,
                                                string tcSubstring, int tnOnlymismatch,
                                                string tcExchangecode, string tcBooktypecode, int tnStartsettlement, string tcNodelfilter,
                                                string tcPhysicalfilter, string tcDematfilter, Velmera.branomex loVelmera,
                                                string tcSettlementfilter,  AldeRia.branomex  loAldeRia)
        {


            string lcSqlstring = null;
            DataTable loShortreconsummaryDatatable;

            string lcsqlWH = "";
            string lcsqlDMATWH = "";
            string lcsqlPHYWH = "";
            string lcFilteredbranch = "";
            // Used only for the preliminary firm-level query, whose row count decides whether to
            // continue.
            System.Data.DataTable loDt;




            try
            {

                // The connection is not opened here, and there is nothing to close on this path,
                // so the method only sets the code "91" and returns null.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "91";
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }
                // Only on a 64-bit operating system is a 32-bit process rejected with "205". On a
                // 32-bit OS this whole check is skipped.
                if ((Environment.Is64BitOperatingSystem))
                {

                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        loShortreconsummaryDatatable = null;
                        return loShortreconsummaryDatatable;
                    }
                }

             
                // Each of the four filter strings is later appended directly into the SQL text, so
                // null or "" is rejected up front. A whitespace-only value passes IsNullOrEmpty
                // and is appended as is.
                if (string.IsNullOrEmpty(tcSettlementfilter))
                {
                    loVelmera.gcErrormessage = "SettlementNo Not Provided";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }

                if (string.IsNullOrEmpty(tcNodelfilter))
                {
                    loVelmera.gcErrormessage = "Nodelfilter Not Provided";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }

                if (string.IsNullOrEmpty(tcPhysicalfilter))
                {
                    loVelmera.gcErrormessage = "Physicalfilter Not Provided";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }

                if (string.IsNullOrEmpty(tcDematfilter))
                {
                    loVelmera.gcErrormessage = "Demat Filter Not Provided";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }
                // The settlement master load reports its outcome only through
                // loVelmera.gcErrormessage, which the next check reads. The second argument is
                // passed as the fixed value 5, and the current time is passed as the date.
                loAldeRia.getSettlementmaster(tnDatasessionid, 5,
                                               tcExchangecode,
                                               tcBooktypecode,
                                               tnStartsettlement,
                                               System.DateTime.Now, loVelmera);

                // Success is signalled by a message whose first two characters are "No". Any other
                // prefix aborts the method. A message shorter than two characters makes Substring
                // throw, and the catch block handles that.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }


                // Preliminary query made of two fragments with the firm number between them. It is
                // used only to confirm that at least one row exists for the firm.
                loDt = new DataTable();
                lcSqlstring = string.Empty;
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1764047);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1764227) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);

                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDt);

                // No firm-level rows means the main query is never built. The caller gets null
                // with "No Data Found".
                if (loDt.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loVelmera.gcErrormessage = "No Data Found";
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }



                // Reset to empty so that branch ids outside the rule below leave all four clause
                // strings empty.
                lcsqlPHYWH = string.Empty;
                lcsqlDMATWH = string.Empty;
                lcFilteredbranch = string.Empty;
                lcsqlWH = string.Empty;

                // Clauses are built only when the branch id starts with "8" and is not exactly
                // "8888". An empty gcBranchid makes Substring(0, 1) throw into the catch.
                if (loVelmera.gcBranchid.Substring(0, 1) == "8")
                {
                    if (!(loVelmera.gcBranchid == "8888"))
                    {

                        // When gnSubho is 1, the clauses are OR lists over the sub-branch array.
                        // Otherwise each clause is a single term built from gcBranchcode in the
                        // else branch.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnI = 1;


                            lcsqlWH = "(";
                            lcsqlDMATWH = "(";
                            lcsqlPHYWH = "(";
                            lnI = 0;

                            // Each element adds one term to each of the three strings. " OR " is
                            // added only when the next element is non-blank, while a blank next
                            // element closes the parenthesis and stops the loop. Example:
                            // {"A","B",""} gives lnI=0 term(A) then " OR ", and lnI=1 term(B) then
                            // ")" and break, so the result is "(term(A) OR term(B))".
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                lcsqlWH = lcsqlWH + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcsqlDMATWH = lcsqlDMATWH + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);
                                lcsqlPHYWH = lcsqlPHYWH + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnI] + ResourceStringTable.ReadString(386);

                                if (lnI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (!(loVelmera.gaSubbranchho[lnI + 1].Trim() == string.Empty))
                                    {
                                        lcsqlWH = lcsqlWH + " OR ";
                                        lcsqlDMATWH = lcsqlDMATWH + " OR ";
                                        lcsqlPHYWH = lcsqlPHYWH + " OR ";
                                    }
                                    else
                                    {
                                        lcsqlWH = lcsqlWH + ")";
                                        lcsqlDMATWH = lcsqlDMATWH + ")";
                                        lcsqlPHYWH = lcsqlPHYWH + ")";
                                        break;
                                    }
                                }
                            }

                            // Runs when any one of the eight filter flags equals 1. It builds
                            // lcFilteredbranch over gaSubbranchcode with the same separator and
                            // closing rule as the loop above.
                            if ((loVelmera.gnFamilyfilter == 1) || (loVelmera.gnSubFamilyfilter == 1) || (loVelmera.gnDealerfilter == 1) || (loVelmera.gnTeamleaderfilter == 1) || (loVelmera.gnIntroducerfilter == 1) || (loVelmera.gnRelationshipfilter == 1) || (loVelmera.gnCurDealerfilter == 1) || (loVelmera.gnCrossdealerfilter == 1))
                            {
                                lnI = 0;
                                lcFilteredbranch = lcFilteredbranch +  "(";
                                lnI = 0;

                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {
                                    // The flags are tested in a fixed precedence: family,
                                    // sub-family, dealer, current dealer, cross dealer, team
                                    // leader, introducer. Only the first flag that is set picks
                                    // the fragment. The final else is reached only when the
                                    // relationship flag is the one set, because the outer
                                    // condition guarantees that at least one of the eight is 1.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnSubFamilyfilter == 1))
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnDealerfilter == 1))
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnCurDealerfilter == 1))
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnCrossdealerfilter == 1))
                                    {
                                        // Cross dealer reuses the dealer fragment 488 and then
                                        // writes the same sub-branch code a second time after
                                        // fragment 174760. Each term therefore carries the code
                                        // twice.
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnI]
                                                         + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnTeamleaderfilter == 1))
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else if ((loVelmera.gnIntroducerfilter == 1))
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcFilteredbranch = lcFilteredbranch + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnI] + ResourceStringTable.ReadString(386);
                                    }

                                    // Same rule as the first loop: " OR " goes in when the next
                                    // code is non-blank, and ")" goes in followed by a stop when
                                    // it is blank.
                                    if (lnI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (!(loVelmera.gaSubbranchcode[lnI + 1].Trim() == string.Empty))
                                        {
                                            lcFilteredbranch = lcFilteredbranch + " OR ";

                                        }
                                        else
                                        {
                                            lcFilteredbranch = lcFilteredbranch + ")";

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch form used when gnSubho is not 1. Each of the three
                            // clauses has one term built from gcBranchcode, with no parentheses.
                            lcsqlWH = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsqlDMATWH = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsqlPHYWH = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }




                loShortreconsummaryDatatable = new System.Data.DataTable();
                // The main query is concatenated strictly in array order, so the fragment lists
                // must keep their sequence. Several ids are read more than once because the same
                // fragment recurs at different points of the statement.
                lcSqlstring = ResourceStringTable.ReadString(1876609);
                foreach (int lnPart in new int[] { 656471, 870351, 656560, 656645, 1876644, 68987, 1876721, 69357, 69306, 1876877,
                                                   1877051, 68987, 1876721, 69357, 69306, 1836363, 1836458, 1877120, 1877266, 1877432,
                                                   711604, 1877505, 1877614, 72388, 1769540, 1877685, 1877748, 1877845, 1877894, 1877997,
                                                   1878098, 1878207, 1878298 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                // The firm number goes between fragment 1878379 and fragment 386. tcNodelfilter
                // follows immediately with no separator added by this code, so its text must fit
                // that position of the SQL.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1878379) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcNodelfilter;
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1878460);
                // Same splicing pattern for the settlement filter. Its text becomes part of the
                // statement as given.
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1878575) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcSettlementfilter;
                foreach (int lnPart in new int[] { 1878640, 1878721, 1878834, 1878941, 1879052, 1879151, 1879260, 1879323, 1879386, 1879445,
                                                   1879504, 1879567, 25758, 1879638, 1879751, 634286, 1879826, 1879881, 1879920, 1879967,
                                                   282405, 542448, 1880125, 1234174, 1836539, 1880222, 1880347, 962676, 1880404, 1880435,
                                                   1880528, 1880621, 1880712, 1880807, 1880890, 1880955, 711604, 1881056, 1881171, 1244693,
                                                   1881222, 1881273, 1881332 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1881391) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcPhysicalfilter;
                foreach (int lnPart in new int[] { 656101, 1881472, 1881533, 1881596, 1881655, 1881714, 1881779, 1881810, 1880528, 1880621,
                                                   1880712, 1880807, 1880890, 1880955, 711604, 1881056, 1881905, 1244693, 1881222, 1881956,
                                                   1882015 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1882072) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcPhysicalfilter;
                foreach (int lnPart in new int[] { 635659, 1882151, 1882212, 1882273, 1882330, 1882387, 1882450, 68720, 1882489, 1882574,
                                                   1882663, 1882740, 1882827, 1882926, 711604, 1883013, 1881171, 72388, 1881222, 1881956,
                                                   1883122 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1883197) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter;
                foreach (int lnPart in new int[] { 1883270, 1883357, 1883444, 1883533, 1883622, 1883729 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(87733) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                foreach (int lnPart in new int[] { 1883834, 635659, 100543, 100606, 100728, 100785, 148382, 1883921, 1883984, 1884059,
                                                   68720, 1882489, 1882574, 1882663, 1882740, 1882827, 1884098, 711604, 1883013, 1881905,
                                                   1244693, 1881222, 1881956, 1883122 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1883197) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter;
                foreach (int lnPart in new int[] { 1883270, 1883357, 1883444, 1883533, 1883622, 1883729 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(87733) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // The longest fragment run, read in order with no values spliced in. Ids such as
                // 406383, 1889896, 457914 and 69357 appear more than once within it.
                foreach (int lnPart in new int[] { 1884185, 635659, 1884270, 1884331, 1884386, 1884441, 1884492, 1884543, 1884604, 1884679,
                                                   1884722, 1884884, 1884979, 1885072, 1885165, 1885266, 1885400, 1885493, 1885584, 1885675,
                                                   1885774, 1885904, 1886003, 1886102, 1886199, 1886286, 1886381, 1886480, 1886583, 1886688,
                                                   1886809, 1886939, 1887030, 1887119, 1887208, 1887305, 1887430, 1887529, 1887626, 1887723,
                                                   1887828, 1887970, 1888057, 1888142, 1888227, 1888320, 1888437, 1888534, 1888639, 1888744,
                                                   1888843, 1888932, 1889019, 1889106, 1889201, 1889322, 1889460, 1889678, 406383, 1889896,
                                                   1890130, 1890354, 1890588, 457914, 69357, 1890794, 406383, 1889896, 1890871, 1891095,
                                                   1891337, 457914, 69357, 1891553, 1891630, 1891693, 1891764, 1891887, 1892008, 1892121,
                                                   1892251, 1892368, 1892502, 1892611, 1892682, 1892864, 1893042, 1893208, 1893398, 1893570,
                                                   1893768, 1893922, 1894001, 1894229, 1894449, 1894653, 1894889, 1895101, 1895347, 1895539,
                                                   1895618, 1895892, 1896156, 1896400, 1896684, 1896938, 1897232, 1897466, 1897539, 1897711 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1897899) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                foreach (int lnPart in new int[] { 1897984, 1898059, 1898237 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1898431) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                foreach (int lnPart in new int[] { 1898518, 1898617, 1898795 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1899013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1899124) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                foreach (int lnPart in new int[] { 1899241, 1898617, 1899312 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1899502) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(66074) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                foreach (int lnPart in new int[] { 1899585, 1899658, 1899824, 1900000, 1900190 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1900392) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                // The largest fixed run of fragments, with no values spliced in. Repeated ids such
                // as 1903075, 1910893 and 1911063 reproduce the same fragment text at each place
                // they occur.
                foreach (int lnPart in new int[] { 1900473, 1900615, 1900763, 1900864, 1900961, 1901054, 1901143, 1901248, 1901337, 1901418,
                                                   1901523, 1901632, 1901713, 1901810, 1901903, 1902000, 1902097, 1902210, 1902331, 1902426,
                                                   1902515, 1112201, 1902616, 1902709, 1902788, 24933, 1902867, 25210, 30386, 25758,
                                                   1902964, 1903075, 1903219, 1903361, 1903511, 1903663, 1903075, 1903219, 1903361, 1903772,
                                                   462802, 27857, 9891, 1903996, 1904123, 1904285, 1904445, 1904613, 1904767, 1904927,
                                                   1905083, 1905247, 1905399, 1905565, 1904123, 1904285, 1904445, 1905749, 1905905, 1906081,
                                                   1906213, 1906351, 1906529, 1906705, 1906889, 1907065, 1906351, 1906529, 1906705, 1907207,
                                                   1907379, 1907551, 1907719, 1907895, 1908059, 1908237, 10981, 70267, 11865, 1879881,
                                                   1908407, 24933, 1908456, 1908555, 25179, 1908640, 795771, 1908729, 1908859, 1909023,
                                                   1909185, 1909355, 1909527, 1908859, 1909023, 1909185, 1909355, 1909654, 634789, 1909792,
                                                   1112864, 1909857, 1910003, 1910183, 1910361, 1910547, 1910719, 1910893, 1911063, 1911241,
                                                   1911407, 1911587, 1910003, 1910183, 1910361, 1911789, 1911963, 1912157, 1912307, 1912463,
                                                   1912655, 1912845, 1913043, 1913233, 1912463, 1912655, 1912845, 1913393, 1913577, 1913763,
                                                   1913945, 1914135, 1914313, 1914505, 1914657, 921239, 1914738, 1914811, 1914870, 24933,
                                                   1902867, 25210, 25179, 25758, 1914925, 1915034, 1915184, 1915332, 1915488, 1915646,
                                                   1915034, 1915184, 1915332, 1915488, 1915757, 462802, 634286, 9891, 1915874, 1908859,
                                                   1909023, 1909185, 1915999, 1916155, 1916371, 1916563, 1910893, 1911063, 1916735, 1916911,
                                                   1917041, 1916563, 1910893, 1911063, 1917181, 1917351, 1916563, 1910893, 1911063, 1917491,
                                                   1917655, 1917847, 10981, 70267, 11865, 1879881, 1917993, 24933, 1902867, 1918040,
                                                   25179, 1918123, 1265159, 1918210, 1918333, 1918493, 1918651, 1918817, 1918985, 1918333,
                                                   1904927, 1905083, 1919110, 1919276, 430588, 228638, 659050, 1919408, 1916563, 1910893,
                                                   1911063, 1917491, 1919548, 1919643, 1919785, 1919923, 1920069, 1920203, 1920351, 1906351,
                                                   1906529, 1906705, 1920549, 1920731, 1920875, 1921033, 1921229, 1921423, 1921625, 1921819,
                                                   1921033, 1921229, 1921423, 1921977, 1922165, 1922276, 1922434, 1922588, 1922750, 1922900,
                                                   1923064, 659880, 472410, 1923238, 1923307, 1923360, 1923411, 1923474 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1923545) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                foreach (int lnPart in new int[] { 1923610, 1923715, 1923830, 1923937 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }
                lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(1923994) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                // The last fragments close the statement. Nothing is appended after this loop
                // before execution.
                foreach (int lnPart in new int[] { 1924057, 141490, 1924152, 1924231, 1924310, 1924385, 1924466 })
                {
                    lcSqlstring = lcSqlstring + ResourceStringTable.ReadString(lnPart);
                }

                #region "Function Call"

                // A fresh adapter for the main query replaces the preliminary one on
                // loVelmera.moDataadapter and runs on the same open connection.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loShortreconsummaryDatatable);

                // An empty result sets the message read from resource 1924547, closes the
                // connection and returns null rather than an empty table.
                if (loShortreconsummaryDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1924547);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loShortreconsummaryDatatable = null;
                    return loShortreconsummaryDatatable;
                }


                // The connection is closed before the successful return, which matches every other
                // exit.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The message is resource 1924656 followed by the row count. For example, 12 rows
                // gives that text with "12" appended.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(1924656) + loShortreconsummaryDatatable.Rows.Count;
                // ToTable on the default view returns a new DataTable. No sort or filter is set on
                // the view here, so it holds the same rows as the filled table.
                return (loShortreconsummaryDatatable.DefaultView.ToTable());
                #endregion
            }
            catch (Exception Excep)
            {
                // lcProgramAction stays empty unless the stack trace contains "    at " at a
                // position greater than 0. In that case it takes the text starting six characters
                // past the first "of". If "of" is absent, IndexOf gives -1 and the text starts at
                // index 5.
                string lcProgramAction = string.Empty;
                if (Regex.IsMatch(Excep.StackTrace, "    at "))
                {
                    if (Regex.Match(Excep.StackTrace, "    at ").Index > 0)
                    {
                        lcProgramAction = Excep.StackTrace.Substring(Excep.StackTrace.IndexOf("of", 0) + 6);
                    }
                }
                // The method name comes from reflection, so it follows this method if it is
                // renamed.
                loVelmera.gcErrormessage = "Error!!! while getting - " + Excep.Message + "" + Environment.NewLine + "Called by - " + MethodBase.GetCurrentMethod().Name + ",Program Action :" + lcProgramAction;
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, Excep.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), lcSqlstring);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The catch does not return, so control falls through to the null return below.
                loShortreconsummaryDatatable = null;
            }

            // Reached only after the catch block, because every path inside the try returns on its
            // own.
            return null;
        }
    }
}
