/*
 * Builds one large Oracle query that lists probable shortage deliveries, runs it, and then
 * rewrites one text column in each returned row. The path is fixed. It checks the open connection,
 * the process bitness and the four filter strings. It calls loAldeRia.getSettlementmaster, checks
 * that a demat branch row exists, and reads one settings row that picks a file extension. It then
 * turns the loVelmera branch arrays into restriction fragments and splices them and the caller's
 * filters into resource-string query text. loVelmera is the shared state: it holds the connection,
 * the current adapter and gcErrormessage. Every early exit sets that message where needed, closes
 * an open connection and returns null. ConcatResourceStrings joins resource ids in the order
 * given.
 */
using System;
using System.Data;
using System.Text;
using Oracle.DataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;
using Brokerage;


namespace Shortage
{
   public partial class Shortdelivery
    {
       /// <summary>
       /// Returns the query result table, or null when any check, query or row step fails; the
       /// caller should then read loVelmera.gcErrormessage. The connection must already be open.
       /// The method closes it on every path that finds it open, so each call uses up the
       /// connection.
       /// </summary>
       public System.Data.DataTable ProbableShortagedeliveries(int tnAngleselection,int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, string tcExchangecode, string tcBooktypecode, int tnStartsettlement, string tcNodelfilter, string tcPhysicalfilter, string tcDematfilter, Velmera.branomex loVelmera, string tcSettlementfilter, AldeRia.branomex loAldeRia, System.DateTime tdTransferdate, System.DateTime tdPayoutdate)
       {
           // Stays null unless the success path at the end of the try block assigns it, so every
           // early return and the catch block give null.
           System.Data.DataTable ldtPSDDt = null;
           // Declared outside the try so the catch block can pass the query text, as far as it was
           // built, to the error log.
           string lcSqlstrg = null;
           try
           {
               // The method never opens the connection itself; a connection that is not open stops
               // it here, before anything else runs.
               if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
               {
                   loVelmera.gcErrormessage = "OLD: Connection not available";
                   return null;
               }
               // A 32-bit process on a 64-bit OS is turned away with setup instructions, and the
               // connection is closed first.
               if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
               {
                   loVelmera.gcErrormessage = "OLD: Can Not Perform This Operation\n" + "To Overcome This Problem Create A Shortcut For Pickup.exe" + "\n" + "Set the Target For the Shortcut To:\n" + "%WINDIR%\\syswow64\\rundll32.exe %LDEXELOCATION64%,CallMethod 4 1"; if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null;
               }
               // The four filter strings are spliced into the query as raw fragments. Each must be
               // non-null and non-empty. They are checked in the order settlement, delivery,
               // physical, demat, so only the first empty one is reported.
               if (string.IsNullOrEmpty(tcSettlementfilter))
               {
                   loVelmera.gcErrormessage = "OLD: Select Atleast 1 party in settlement filter."; if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null;
               }
               if (string.IsNullOrEmpty(tcNodelfilter))
               {
                   loVelmera.gcErrormessage = "OLD: Select Atleast 1 member in Delivery filter."; if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null;
               }
               if (string.IsNullOrEmpty(tcPhysicalfilter))
               {
                   loVelmera.gcErrormessage = "OLD: Select Atleast 1 member in Physical Filter"; if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null;
               }
               if (string.IsNullOrEmpty(tcDematfilter))
               {
                   loVelmera.gcErrormessage = "OLD: Select Atleast 1 member in Demat Filter"; if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null;
               }
               // This call reports its outcome only through loVelmera.gcErrormessage, which the
               // next line inspects.
               loAldeRia.getSettlementmaster(tnDatasessionid, 5, tcExchangecode, tcBooktypecode, tnStartsettlement, System.DateTime.Now, loVelmera);
               // Processing goes on only when the message starts with "No". Any other text is kept
               // as the error, and null is returned. A message shorter than two characters, or
               // null, throws here and ends in the catch block.
               if (loVelmera.gcErrormessage.Substring(0, 2) != "No") { if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); } return null; }
               // Check if atleast 1 demat bank added
               System.Data.DataTable ldtCdslbranchdt = new System.Data.DataTable();
               // Every interpolated firm number, here and below, is followed by resource 386. Keep
               // that pairing when adding or moving an interpolated value.
               lcSqlstrg = "";
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1764047);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1764227) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               // The adapter is stored on loVelmera and replaced by each query, so it always
               // refers to the most recent query.
               loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstrg, loVelmera.gcConn);
               loVelmera.moDataadapter.Fill(ldtCdslbranchdt);
               // At least one matching row must exist before the main query is built.
               if (ldtCdslbranchdt.Rows.Count == 0)
               {
                   loVelmera.gcErrormessage = "OLD: No Demat Bank Added";
                   if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); }
                   return null;
               }
               // Get settings
               System.Data.DataTable ldtSettings = new System.Data.DataTable();
               // Filters the settings by firm number and by gcFinancialyear, the string field; the
               // main query uses the numeric gnFinancialyear instead.
               lcSqlstrg = ConcatResourceStrings(1547422, 1547533, 1547656, 1547759, 1547891, 1764702);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1548017) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1548094) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
               loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstrg, loVelmera.gcConn);
               loVelmera.moDataadapter.Fill(ldtSettings);
               string lcExtension;
               lcExtension = string.Empty;
               // Reads row 0 directly. An empty settings table, or a DBNull in this column, throws
               // and lands in the catch block. Format 5 gives ".csv"; 2, 6 and 7 give ".txt"; any
               // other value, 0 included, gives ".bo".
               switch (System.Convert.ToUInt32(ldtSettings.Rows[0]["BULKTRANSFERDEFAULTFORMAT"]))
               {
                   case 5:
                       lcExtension = ".csv";
                       break;
                   case 6:
                       lcExtension = ".txt";
                       break;
                   case 2:
                       lcExtension = ".txt";
                       break;
                   case 7:
                       lcExtension = ".txt";
                       break;
                   default:
                       lcExtension = ".bo";
                       break;
               }               
               // The four fragments start empty, so branches that match no restriction below add
               // nothing to the query where they are spliced in.
               string lccdslBoid;
               string lcSubFamilystrg;
               string lcTradingstrg;
               string lcFamilystrg;
               lccdslBoid = string.Empty;
               lcSubFamilystrg = string.Empty;
               lcTradingstrg = string.Empty;
               lcFamilystrg = string.Empty;
               string lcCrossdealermembers = string.Empty;

               // Restriction fragments are built only for branch ids that start with "1" and are
               // not equal to the literal id below. For every other branch, all fragments and
               // lcTradingstrg stay empty.
               if (loVelmera.gcBranchid.Substring(0, 1) == "1")
               {
                   if (loVelmera.gcBranchid != "10100000000007")
                   {
                       // gnSubho == 1 builds multi-valued fragments from the sub-branch array; any
                       // other value uses the single gcBranchcode.
                       if (loVelmera.gnSubho == 1)
                       {
                           // ln is reused by the trading-filter loop further down.
                           int ln = 0;
                           // Each fragment opens with resource 403. Each array element then adds
                           // its own prefix, the value and 386.
                           lccdslBoid = ResourceStringTable.ReadString(403);
                           lcCrossdealermembers = ResourceStringTable.ReadString(403);
                           lcFamilystrg = ResourceStringTable.ReadString(403);
                           lcSubFamilystrg = ResourceStringTable.ReadString(403);
                           ln = 0;
                           for (ln = 0; ln <= loVelmera.gaSubbranchho.Length - 1; ln++)
                           {
                               lccdslBoid = lccdslBoid + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[ln] + ResourceStringTable.ReadString(386);
                               lcCrossdealermembers = lcCrossdealermembers + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[ln] + ResourceStringTable.ReadString(386);
                               lcFamilystrg = lcFamilystrg + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[ln] + ResourceStringTable.ReadString(386);
                               lcSubFamilystrg = lcSubFamilystrg + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[ln] + ResourceStringTable.ReadString(386);

                               // Looks one element ahead. A non-blank next entry appends separator
                               // 391 and the loop goes on. A blank next entry appends closer 400
                               // and stops the loop. For {"A","B",""} the fragment gets A, then
                               // 391, then B, then 400. For {"A","B"} nothing follows B, because
                               // there is no next element, so 400 is not appended. An empty array
                               // leaves only the opening 403.
                               if (ln + 1 <= loVelmera.gaSubbranchho.Length - 1)
                               {
                                   if (loVelmera.gaSubbranchho[ln + 1].Trim() != string.Empty)
                                   {
                                       lccdslBoid = lccdslBoid + ResourceStringTable.ReadString(391);
                                       lcCrossdealermembers = lcCrossdealermembers + ResourceStringTable.ReadString(391);
                                       lcFamilystrg = lcFamilystrg + ResourceStringTable.ReadString(391);
                                       lcSubFamilystrg = lcSubFamilystrg + ResourceStringTable.ReadString(391);
                                   }
                                   else
                                   {
                                       lccdslBoid = lccdslBoid + ResourceStringTable.ReadString(400);
                                       lcCrossdealermembers = lcCrossdealermembers + ResourceStringTable.ReadString(400);
                                       lcFamilystrg = lcFamilystrg + ResourceStringTable.ReadString(400);
                                       lcSubFamilystrg = lcSubFamilystrg + ResourceStringTable.ReadString(400);
                                       break;
                                   }
                               }
                           }
                           // lcTradingstrg is built only when at least one of these eight flags is
                           // 1; otherwise it stays empty in the query.
                           if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                           {
                               ln = 0;
                               lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(403);
                               // Uses the same look-ahead separator and closer rule as the first
                               // loop, over gaSubbranchcode.
                               for (ln = 0; ln <= loVelmera.gaSubbranchcode.Length - 1; ln++)
                               {
                                   // Only one prefix is used per element: the first flag set, in
                                   // the order family, sub-family, dealer, current dealer, cross
                                   // dealer, team leader, introducer. This order differs from the
                                   // order in the outer condition.
                                   if (loVelmera.gnFamilyfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnSubFamilyfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnDealerfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnCurDealerfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnCrossdealerfilter == 1)
                                   {
                                       // Cross dealer shares dealer's prefix 488 but appends the
                                       // code twice, joined by resource 174760.
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnTeamleaderfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else if (loVelmera.gnIntroducerfilter == 1)
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }
                                   else
                                   {
                                       lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[ln] + ResourceStringTable.ReadString(386);
                                   }

                                   if (ln + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                   {
                                       if (loVelmera.gaSubbranchcode[ln + 1].Trim() != string.Empty)
                                       {
                                           lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(391);
                                       }
                                       else
                                       {
                                           lcTradingstrg = lcTradingstrg + ResourceStringTable.ReadString(400);
                                           break;
                                       }
                                   }
                               }
                           }
                       }
                       else
                       {
                           // Single-branch form. Each fragment uses its own prefix resource and
                           // gets no 403, 391 or 400 wrapping. lcTradingstrg stays empty on this
                           // path.
                           lccdslBoid = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                           lcCrossdealermembers = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                           lcFamilystrg = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                           lcSubFamilystrg = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                       }
                   }
               }

               System.Data.DataTable ldtShortDelDt = new System.Data.DataTable();
               lcSqlstrg = "";
               // The query text is the concatenation in exactly this order. Each
               // ConcatResourceStrings call adds fixed text runs, and the lines in between add
               // interpolated values. Moving or reordering ids changes the SQL. Some ids recur on
               // purpose within and across runs, such as 1969416, 69357 and 1969576 here.
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1969027, 1969064, 1969151, 1969238, 201181, 1969327, 68987, 1969416,
                   69357, 1969576, 1969631, 1969815, 1969886, 1969416, 69357, 1969576,
                   1969935, 1970034, 1970117, 1970265, 1970431, 1970506, 1970547, 1970662,
                   1970737, 1970784, 1970839, 1970902, 1971003, 1971062, 1971129, 1971242,
                   1971353, 1971464, 1971577);
               // tcNodelfilter follows the firm number directly and is taken as query text, not as
               // a bound value.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971658) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcNodelfilter;
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971747);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971866) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1971935, 1972020, 1972141, 1972260);
               // The settlement filter enters the query only here.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1972375) + tcSettlementfilter;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1972490, 1972603);
               // The cross-dealer fragment is empty when no branch restriction applies, so this
               // segment then contributes only its resource text.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1972704) + lcCrossdealermembers;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1972807, 1972878, 1972949, 1973020, 1973095, 1973162, 239905, 1973241,
                   1973364, 252201, 1973447, 214041, 1973510, 1973561, 282405, 542448,
                   1973723, 1973824, 1973913, 1974020, 1974133, 1974198, 1974233, 1974332,
                   1974427, 258611, 1974524, 1974621, 1974692, 234878, 1974797, 1974918,
                   1970737, 1970784, 1974973, 1975036);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1975170) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1975257, 1975384, 1975495, 1975612, 1975737);
               // The numeric financial year is followed by resource 13298, a pairing repeated for
               // every financial-year value below.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(66074) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               // The physical filter is followed at once by the sub-family fragment, so both
               // restrict the same segment.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1975852) + tcPhysicalfilter + lcSubFamilystrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1975945, 1976020, 1973020, 1976097, 239905, 1976170, 1976300, 252201,
                   1973447, 1976363, 1976412, 1976491, 1976526, 1974332, 1974427, 258611,
                   1974524, 1974621, 1974692, 234878, 1976627, 1976750, 235509, 1976807,
                   1974973, 1975036);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1976864) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1976939, 1977050, 1977145, 1977246, 1977355);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1977456) + tcPhysicalfilter + lcSubFamilystrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1977537, 1977610, 1977683, 1977754, 239905, 1976170, 1977823, 252201,
                   1977882, 1976363, 1977941, 1978016, 1978059, 1978160, 1978249, 258611,
                   1978340, 1978431, 1978536, 1978627, 1978678, 1978803, 1978935, 1979018,
                   282405, 1979075, 234878, 1979156, 1228953, 1979273, 1979370, 1228953,
                   235509, 1979544, 1979597, 1979660, 1979733, 1979808, 1979885, 1979964);
               // This demat segment appears twice in the same shape (firm, demat filter, financial
               // year, family fragment). The two copies differ in the resource runs around them.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(59766) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1980049, 1980136, 1980223, 1980312, 1980401, 1980508);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1980613, 1980698, 1980807, 1980900, 1980999, 1981110, 1981205, 1981332);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1981441) + lcFamilystrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1981554, 1981631, 1981702, 1981773, 1981840, 1973020, 239905, 1981919,
                   1982040, 1982101, 1982202, 1982040, 240571, 1982380, 214041, 1982441,
                   1982524, 1978059, 1978160, 1978249, 258611, 1978340, 1978431, 1982567,
                   1978627, 1978678, 1978803, 1982658, 1979018, 218395, 1982741, 234878,
                   1982824, 1881905, 1982939, 1983034, 1881905, 1244693, 1881222, 1979597,
                   1979660, 1979733, 1979808, 1979885, 1979964);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(59766) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1980049, 1980136, 1980223, 1980312, 1980401, 1980508);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1977456, 1983206, 1983311, 1983400, 1983495, 1983602, 1983693, 1983816);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1981441) + lcFamilystrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1981554, 1981631, 1981702, 1981773, 1981840, 1973020, 239905, 1983921,
                   1984044, 1984103, 1984206, 1984044, 252201, 1977882, 422251, 1984386,
                   1984457, 1984500, 1984601, 1984690, 1984813, 1984866, 1984957, 1985084,
                   1985201, 1985312);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(50386) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               // The transfer date is formatted with the pattern from resource 6135 under the
               // invariant culture, so the text does not depend on the machine's locale. The
               // family fragment follows the closing resource 6156.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1985417) + tdTransferdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156) + lcFamilystrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1985508, 1985543, 1985610, 1985677, 1985708, 1985799, 1985943);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1985992) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1986071);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1986168) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1986253, 1986290, 1986353, 1986396, 1986489, 1986582, 1986679);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1986776) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1986865, 1986988);
               // The financial year and the sub-family fragment are spliced together, and the
               // transfer date comes next.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(66074) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcSubFamilystrg;
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1987103) + tdTransferdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1987204, 1987241, 1987312, 1987381, 1987406, 1987445, 1987605, 1987680,
                   1987759, 1987838, 1987925, 1988044, 1988119, 1988192, 1988265, 1988346,
                   1988457, 1988534, 1988609, 1988684, 1988767, 1988878, 1988955, 1989030,
                   1989105, 1989188, 1989299, 1989380, 1989459, 1989538, 1989625, 1989744,
                   1989829, 1989908, 1989993, 1990072, 1557312, 1990141, 1557622, 1990222,
                   1557792, 1557895, 1990309, 1990392, 1990473, 1990554, 1990643, 1990766,
                   1990839, 1990910, 1990981, 1991060, 1991163, 1991266, 1991339, 1991489,
                   1991661, 1991793, 1991842, 1991921, 1992046, 1992165, 1992280, 1992416,
                   1992539, 1992662, 1992794, 1992871, 1993055, 1993227, 1993393, 1993571,
                   1993749, 1993939, 1994135, 1994220, 1994452, 1994666, 1994872, 1995114,
                   1995336, 1995558, 1995792, 1995875, 1996147, 1996395, 1996629, 1996917,
                   1997173, 1997431, 1997705, 1997782);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1897899) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1998064, 1998143);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1898431) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1998451, 1998554);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1899013) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1899124) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1998886, 1998951);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1899502) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               // lcTradingstrg enters the query only here, right after the financial year.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(66074) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcTradingstrg;
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1999255, 1999391, 1999533);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1999626) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(1999745, 1999877, 2000029, 2000106, 2000221, 2000320, 2000417, 2000514,
                   2000619, 2000761, 2000921, 2001095);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2001184) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2001299) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2001420, 2001576, 2001663, 2001754, 2001845, 2001944, 2002082, 2002222,
                   2002364, 2002459, 2002550, 2002589, 2002678, 1978627, 1973561, 282405,
                   1979018, 1969631, 2002767, 234878, 2002840, 2002957, 235509, 1979544,
                   1974973, 2003034, 2003089, 2003152, 1971129, 1971242, 1971353, 1971464,
                   2003211);
               // Repeats the firm number with the resource pair used for the delivery-filter
               // segment near the top, without the delivery filter.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971658) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2003320);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(701062) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2003443, 2003558, 2003675);
               // The payout date uses the same pattern and culture as the transfer date.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2003782) + tdPayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971747);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(1971866) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2003891, 2003972, 2004081, 2004188, 2004291, 2004398);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2004501) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2004578, 2004673);
               // The cross-dealer fragment is used a second time, followed by the payout date.
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2004766) + lcCrossdealermembers;
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2004853) + tdPayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2004946, 2005051, 2005140, 1972807, 1972878, 239905, 2005235, 2005356,
                   240571, 2005437, 214041, 1973510, 1973561, 282405, 1979018, 1973723,
                   1973824, 2005496, 2005601, 2005722, 2005785, 635835, 2005822, 2005925,
                   2006024, 2006119, 2006214, 2006317, 2006416, 2006511, 2006614, 2006705,
                   2006788, 2006887, 2006982, 2007081, 2007180, 2007295, 2007418, 2007527,
                   2007614, 2007707, 2007802, 2007921, 1207330, 2007996, 2008115, 2008271,
                   1207330, 2007996, 2008344, 2008459, 2008532, 2008639, 2008746, 2008857,
                   2009009, 2009118, 2009223, 2009338, 2009443, 2009484, 2009549, 2009681,
                   2009804, 2009859, 2009980, 2010045, 2010170, 2010293, 2010354, 2010475,
                   2010596, 478426, 2010637, 2010742, 2010843, 2010940, 2011037, 2011142,
                   2011243, 2011340, 2011445, 2011538, 2011623, 2011724, 2011821, 2011922,
                   2012023, 2012140, 2012265, 2012376, 2012465, 2012560, 2012657, 2012780,
                   2012889, 2012998, 176196, 2013087, 2013188, 2013340, 2013443, 2013558,
                   2013659, 2013340, 2013809, 176445, 2013906, 2013957, 2014036, 2014159,
                   176196, 2013087, 2014248, 2014398, 2014540, 2014690, 2013558, 2014248,
                   2014398, 2014540, 2014803, 176445, 2014898, 2014951, 2015030, 176196,
                   2013087, 2015127, 2015196, 2015398, 2015530, 2015704, 2015902, 2015977,
                   2016183, 2016254, 2013558, 2015127, 2015196, 2015398, 2015530, 2016375,
                   2015902, 2015977, 2016183, 2016575, 176445, 2016678, 2016727, 2016808,
                   2016877, 2016898, 2017009, 2017116, 2017219, 2017322, 2017433, 2017540,
                   2017643, 2017754, 2017853, 2017944, 2018051, 2018154, 2018261, 2018368,
                   2018491, 2018623, 2018720, 2018839, 2018966, 2019073, 2019168, 2019257,
                   2019346, 2019435, 2019530, 2019647, 2019744, 2019845, 2019948, 2020080,
                   2020195, 2020310, 2020405, 2020532, 2020627, 2020750, 2020861, 2020964,
                   2021087, 2021144, 2021450, 2021535, 2021626);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2021778) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2021881) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2021986, 2022116);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2022276) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
               lcSqlstrg = lcSqlstrg + ResourceStringTable.ReadString(2022379) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
               lcSqlstrg = lcSqlstrg + ConcatResourceStrings(2022482, 1446080, 2022591, 2022668, 2022743, 2022816, 2022889);
               // The whole statement runs in one Fill. A database error goes to the catch block,
               // which logs the full lcSqlstrg.
               loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstrg, loVelmera.gcConn);
               loVelmera.moDataadapter.Fill(ldtShortDelDt);

               // Check if data exists
               if (ldtShortDelDt.Rows.Count == 0)
               {
                   loVelmera.gcErrormessage = "OLD: No Records found";
                   if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); }
                   return null;
               }
               int ln1;
               ln1 = 0;
               string lcBankaccount;
               // Only rows where column 294159 is non-empty have column 1563988 rewritten; other
               // rows keep the value the query returned.
               for (ln1 = 0; ln1 <= ldtShortDelDt.Rows.Count - 1; ln1++)
               {
                   if (!string.IsNullOrEmpty(System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(294159)])))
                   {
                       // When the settings have no template in column 1563988, the text is built
                       // from fixed pieces. Otherwise the template's placeholders are filled.
                       if (ldtSettings.Rows.Count == 0 || string.IsNullOrWhiteSpace(System.Convert.ToString(ldtSettings.Rows[0][ResourceStringTable.ReadString(1563988)])))
                       {
                           // Six row values are joined between resource pieces, with lcExtension
                           // repeated among them. Column 169611 goes through Convert.ToInt32,
                           // which rounds to the nearest even integer (2.5 gives 2, 3.5 gives 4).
                           // The amount column 2023155 goes through Math.Abs, so -150 becomes
                           // "150".
                           lcBankaccount = ResourceStringTable.ReadString(2022966)
                               + System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(171164)])
                               + lcExtension + ResourceStringTable.ReadString(2022979)
                               + lcExtension + ResourceStringTable.ReadString(2023020)
                               + System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(169592)]).Trim() + ResourceStringTable.ReadString(13298)
                               + lcExtension + ResourceStringTable.ReadString(2023047)
                               + System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(171652)]).Trim() + ResourceStringTable.ReadString(13298)
                               + lcExtension + ResourceStringTable.ReadString(2023074)
                               + System.Convert.ToString(System.Convert.ToInt32(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(169611)]))
                               + lcExtension + ResourceStringTable.ReadString(2023101)
                               + System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(171631)]).Trim()
                               + lcExtension + ResourceStringTable.ReadString(2023128)
                               + System.Convert.ToString(System.Math.Abs(System.Convert.ToDouble(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(2023155)])))
                               + lcExtension;
                           // Resource 1564345 is replaced by 1564348 in the built text before it
                           // is stored back into the row.
                           ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(1563988)] = lcBankaccount.Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                       }
                       else
                       {
                           // Template path. Five placeholders are replaced with trimmed row
                           // values. Unlike the fixed path, column 169611 is not converted to an
                           // integer, and the amount keeps its sign, so -150 stays "-150".
                           // Convert.ToString on a double uses the current culture.
                           lcBankaccount = System.Convert.ToString(ldtSettings.Rows[0][ResourceStringTable.ReadString(1563988)]).Replace(ResourceStringTable.ReadString(1564357), System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(169592)]).Trim());
                           lcBankaccount = lcBankaccount.Replace(ResourceStringTable.ReadString(1564362), System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(171652)]).Trim());
                           lcBankaccount = lcBankaccount.Replace(ResourceStringTable.ReadString(1564367), System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(169611)]).Trim());
                           lcBankaccount = lcBankaccount.Replace(ResourceStringTable.ReadString(1564372), System.Convert.ToString(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(171631)]).Trim());
                           lcBankaccount = lcBankaccount.Replace(ResourceStringTable.ReadString(1564377), System.Convert.ToString(System.Convert.ToDouble(ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(2023155)])).Trim());
                           // Applies the same final replacement as the fixed path, so both paths
                           // store text in the same form.
                           ldtShortDelDt.Rows[ln1][ResourceStringTable.ReadString(1563988)] = lcBankaccount.Replace(ResourceStringTable.ReadString(1564345), ResourceStringTable.ReadString(1564348));
                       }
                   }
               }

               // Closed on success as well, so the caller gets a closed connection in every case.
               if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); }
               // DefaultView.ToTable copies the view into a new table. No sort or filter is set
               // here, so the rows match the query result, including the rewritten column.
               ldtPSDDt = ldtShortDelDt.DefaultView.ToTable();
           }
           catch (Exception objerr)
           {
               // The location stays empty unless the stack trace contains a parenthesised span
               // that does not start at position 0.
               string lcLocation = string.Empty;
               if (System.Text.RegularExpressions.Regex.IsMatch(objerr.StackTrace, @"\((.+)\)"))
               {
                   if (System.Text.RegularExpressions.Regex.Match(objerr.StackTrace, @"\((.+)\)").Index > 0)
                   {
                       // Takes the stack trace text from six characters past the first "at".
                       lcLocation = objerr.StackTrace.Substring(objerr.StackTrace.IndexOf("at", 0) + 6);
                   }
               }
               // The stored message joins the exception text, this method's name and the location
               // found above.
               loVelmera.gcErrormessage = "Error: " + objerr.Message + System.Environment.NewLine + "in Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " at " + lcLocation;
               // Logs the method name, the stack trace, the message, an empty string, resource
               // 13298 and the query text as far as it was built, so a failure part-way through
               // assembly can be located.
               loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, objerr.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), lcSqlstrg);
               // Closes an open connection here too, matching every other exit path.
               if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) { loVelmera.gcConn.Close(); }
               ldtPSDDt = null;
           }
           return ldtPSDDt;
       }

       /// <summary>
       /// Reads each resource id in the order given and appends it. Repeated ids are read again
       /// each time, and an empty argument list returns an empty string. A StringBuilder avoids
       /// copying the text for each of the long id runs above.
       /// </summary>
       private static string ConcatResourceStrings(params int[] taStringids)
       {
           StringBuilder lsbText = new StringBuilder();
           foreach (int lnStringid in taStringids)
           {
               lsbText.Append(ResourceStringTable.ReadString(lnStringid));
           }
           return lsbText.ToString();
       }
    }
}
