/*
 * Builds one large Oracle SQL report statement from resource-table fragments, runs it over the
 * open connection held by the branomex argument, and returns the filled DataTable, or null with
 * the reason left in gcErrormessage. The main method first checks the connection and process
 * bitness. It then reads a firm row and a date-lock row to decide an optional date-lock filter and
 * escapes the caller's filters. Next it appends fragments in a fixed order, splicing in firm,
 * branch, team, zone, region, client, angle and exchange filters. HasTeamfilter and
 * AppendTeamfilter turn the branomex team flags and sub-branch codes into a list filter,
 * SqlLiteral doubles single quotes, and Text joins resource strings by id. The connection must
 * already be open on entry, and every exit after that check closes it.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Velmera;
using Brokerage;

namespace Velrevel
{
    public partial class Brisalioexternal
    {
        /// <summary>
        /// The tnEntirezone, tnEntireregion and tnEntirebranch flags use 0 to mean "apply the
        /// matching filter"; any other value leaves that filter out. The ten exchange strings fill
        /// ten fixed slots in the statement and are escaped even when empty. Failure and an empty
        /// result both return null, so callers must read gcErrormessage to tell them apart. On
        /// success that field holds the row count.
        /// </summary>
        public DataTable Grossledgerplusnetposition(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcClientfilter, string tcFirmfilter, string tcFirstexchange, string tcSecondexchange, string tcThirdexchange, string tcFourthexchange, string tcFifthexchange, string tcSixthexchange, string tcSeventhexchange, string tcEightexchange, string tcNinethexchange, string tcTenthexchange, int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, branomex loVelmera, int tnIgnoresubbroker, DateTime tdPoaorIlliquiddate, int tnLoginfirm, DateTime tdFopayindate, int tnIgnorespan)
        {
            // Returned only when the final query yields at least one row; every other path returns
            // null instead.
            DataTable loReportdata = new DataTable();

            // Declared outside the try so the catch block can pass the statement built so far to
            // the error log, which shows how far assembly got before the exception.
            string lcString = String.Empty;

            try
            {
                // This method never opens the connection, so the caller must open gcConn first. On
                // this early exit nothing is closed, because the connection is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Access denied";
                    return null;
                }

                // A 32-bit process on a 64-bit operating system is refused and the connection is
                // closed. On a 32-bit operating system this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Unable to connect to server. Please contact administrator.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Stays empty unless all the nested date-lock conditions below hold. An empty
                // value adds nothing when it is appended to the statement later.
                string lcDatelockfilter = string.Empty;

                // Both tables are filled by the two lookup queries that follow, and only their
                // first rows are ever read.
                DataTable mFirm = new DataTable();
                DataTable mDateLocking = new DataTable();

                // The firm lookup selects by gcFirmnumber and gcFinancialyear, each placed between
                // a resource fragment and the Text(386) fragment that follows the value.
                lcString = Text(1815135);
                lcString = lcString + Text(1815252);
                lcString = lcString + Text(1705541);
                lcString = lcString + Text(1705628) + loVelmera.gcFirmnumber + Text(386);
                lcString = lcString + Text(1815355) + loVelmera.gcFinancialyear + Text(386);
                // moDataadapter is a field on the shared branomex object and is replaced before
                // each query. After this method returns, it still refers to the last adapter
                // created.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(
                                        lcString, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(mFirm);

                // The date-lock lookup takes no values from the caller or from branomex, and only
                // its first row is used.
                lcString = Text(1815432);
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(
                                        lcString, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(mDateLocking);

                // Rows[0] throws if either lookup returned no rows. The catch block turns that
                // into an error message and a null return, so both lookups must yield a row.
                if (!string.IsNullOrEmpty(Convert.ToString(mFirm.Rows[0][Text(1815594)]).Trim()))
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(mFirm.Rows[0][Text(1815621)]).Trim()))
                    {
                        // The date-lock filter needs three things: two firm columns non-blank, the
                        // firm date not later than the lock row's date, and the 12-hour check
                        // below.
                        if (Convert.ToDateTime(mFirm.Rows[0][Text(1815644)]) <=
                            Convert.ToDateTime(mDateLocking.Rows[0][Text(1815671)]))
                        {
                            DateTime unlockedOMON = Convert.ToDateTime(mFirm.Rows[0][Text(1815621)]);

                            // Example: if the unlocked value is 10:00 and the lock date is 20:00
                            // the same day, 10:00 plus 12 hours is 22:00. That is not earlier than
                            // 20:00, so the filter is built. A lock date of 23:00 would leave the
                            // filter empty.
                            if (unlockedOMON.AddHours(12) >= Convert.ToDateTime(mDateLocking.Rows[0][Text(1815671)]))
                            {
                                // The filter takes its date from a different column of the lock
                                // row than the one compared above. It is formatted with the
                                // Text(6135) pattern in the invariant culture, so the date text
                                // does not depend on the machine's regional settings.
                                lcDatelockfilter = Text(1815682) +
                                           Convert.ToDateTime(mDateLocking.Rows[0][Text(1815743)]).ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) +
                                           Text(6156);
                            }
                        }
                    }
                }

                string lcDatefilter = string.Empty;
                // The start and end dates use the same format pattern in the invariant culture.
                // This string is spliced into the statement only once, but the start date, end
                // date and other dates are formatted again inline further down.
                lcDatefilter = Text(737463) + tdStartdate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(314563);
                lcDatefilter = lcDatefilter + Text(2298007) + tdEnddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(314563);

                // Escaping happens before any filter string is built, so every later Replace and
                // concatenation works on already-doubled quotes. A null argument stays null after
                // this step.
                tcFirmfilter = SqlLiteral(tcFirmfilter);
                tcZonefilter = SqlLiteral(tcZonefilter);
                tcRegionfilter = SqlLiteral(tcRegionfilter);
                tcBranchfilter = SqlLiteral(tcBranchfilter);
                // The array order fixes which exchange lands in which slot. The three loops below
                // pair each index with text ids listed in the same order.
                string[] laExchanges = new string[]
                {
                    SqlLiteral(tcFirstexchange), SqlLiteral(tcSecondexchange), SqlLiteral(tcThirdexchange),
                    SqlLiteral(tcFourthexchange), SqlLiteral(tcFifthexchange), SqlLiteral(tcSixthexchange),
                    SqlLiteral(tcSeventhexchange), SqlLiteral(tcEightexchange), SqlLiteral(tcNinethexchange),
                    SqlLiteral(tcTenthexchange)
                };

                // Twelve firm filters are built from the one escaped firm list. Each swaps the
                // Text(809) separator for its own column fragment and wraps the result. The
                // numbering does not follow the order in which they are built or used.
                string lcFirmfilter1 = string.Empty;
                string lcFirmfilter2 = string.Empty;
                string lcFirmfilter3 = string.Empty;
                string lcFirmfilter4 = string.Empty;
                string lcFirmfilter5 = string.Empty;
                string lcFirmfilter6 = string.Empty;
                string lcFirmfilter7 = string.Empty;
                string lcFirmfilter8 = string.Empty;
                string lcFirmfilter9 = string.Empty;
                string lcFirmfilter10 = string.Empty;
                string lcFirmfilter11 = string.Empty;
                string lcFirmfilter12 = string.Empty;

                // Example: if tcFirmfilter holds two values joined by the Text(809) fragment, each
                // of the twelve filters repeats both values, with the separator swapped for that
                // filter's own fragment and Text(1158) appended.
                if (!string.IsNullOrEmpty(tcFirmfilter))
                {
                    lcFirmfilter1 = Text(737664) + tcFirmfilter.Replace(Text(809), Text(737715)) + Text(1158);
                    lcFirmfilter2 = lcFirmfilter2 + Text(331705) + tcFirmfilter.Replace(Text(809), Text(331758)) + Text(1158);
                    lcFirmfilter3 = lcFirmfilter3 + Text(331562) + tcFirmfilter.Replace(Text(809), Text(331611)) + Text(1158);
                    lcFirmfilter12 = lcFirmfilter12 + Text(1815766) + tcFirmfilter.Replace(Text(809), Text(1815837)) + Text(1158);
                    lcFirmfilter4 = lcFirmfilter4 + Text(1815902) + tcFirmfilter.Replace(Text(809), Text(1815959)) + Text(1158);
                    lcFirmfilter5 = lcFirmfilter5 + Text(1816014) + tcFirmfilter.Replace(Text(809), Text(1786457)) + Text(1158);
                    lcFirmfilter7 = lcFirmfilter7 + Text(1816063) + tcFirmfilter.Replace(Text(809), Text(1816120)) + Text(1158);
                    lcFirmfilter8 = lcFirmfilter8 + Text(1816175) + tcFirmfilter.Replace(Text(809), Text(1783005)) + Text(1158);
                    lcFirmfilter11 = lcFirmfilter11 + Text(1816230) + tcFirmfilter.Replace(Text(809), Text(1816281)) + Text(1158);
                    lcFirmfilter6 = lcFirmfilter6 + Text(1816527) + tcFirmfilter.Replace(Text(809), Text(1816604)) + Text(1158);
                    lcFirmfilter9 = lcFirmfilter9 + Text(1816679) + tcFirmfilter.Replace(Text(809), Text(1806041)) + Text(1158);
                    lcFirmfilter10 = lcFirmfilter10 + Text(2298068) + tcFirmfilter.Replace(Text(809), Text(2298137)) + Text(1158);
                }
                else
                {
                    // A null or empty firm filter aborts before any report SQL is run, and the
                    // connection is closed first.
                    loVelmera.gcErrormessage = "Firm is empty. You cannot proceed further.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                string lcBranchhofilter = string.Empty;
                string lcTeamfilter = string.Empty;
                int i;

                // The branch and head-office filter applies only when the first character of
                // gcBranchid matches one fragment and the whole id differs from another. Substring
                // throws on an empty gcBranchid, which ends in the catch block.
                if (loVelmera.gcBranchid.Substring(0, 1) == Text(326))
                {
                    if (loVelmera.gcBranchid != Text(329))
                    {
                        // When gnSubho is 1, a list filter is built over gaSubbranchho. Otherwise
                        // a single-value filter uses gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            lcBranchhofilter = Text(403);
                            // Example with gaSubbranchho = {"A","B"," "}: i=0 adds A and sees
                            // non-blank B, so Text(391) follows. i=1 adds B and sees a blank, so
                            // Text(400) closes the list and the loop stops. A blank entry ends the
                            // list, and entries after it are ignored.
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcBranchhofilter = lcBranchhofilter + Text(682450) + loVelmera.gaSubbranchho[i] + Text(386);

                                if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchhofilter = lcBranchhofilter + Text(391);
                                    }
                                    else
                                    {
                                        lcBranchhofilter = lcBranchhofilter + Text(400);
                                        break;
                                    }
                                }
                            }
                            // Team filtering applies only under the sub-head-office branch. The
                            // list is opened with Text(403) and closed with Text(400) when a blank
                            // sub-branch code ends it.
                            if (HasTeamfilter(loVelmera))
                            {
                                lcTeamfilter = lcTeamfilter + Text(403);
                                lcTeamfilter = AppendTeamfilter(loVelmera, lcTeamfilter, 400);
                            }
                        }
                        else
                        {
                            lcBranchhofilter = Text(682491) + loVelmera.gcBranchcode + Text(386);
                        }
                    }
                }

                string lcJoiner = string.Empty;
                string lcSubqueryfilter = string.Empty;
                string lcOuterfilter = string.Empty;
                string lcZonefilter = string.Empty;
                string lcRegionfilter = string.Empty;
                string lcBranchfilter = string.Empty;

                // Each of these three filters is built only when its "entire" flag is 0 and is
                // otherwise left empty. The caller's value is escaped and its separators are
                // swapped for column fragments, as for the firm filters.
                if (tnEntirezone == 0)
                {
                    lcZonefilter = Text(297723) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    // A null zone, region or branch value with its flag at 0 makes Replace throw,
                    // which ends in the catch block.
                    lcRegionfilter = Text(297843) + tcRegionfilter.Replace(Text(809), Text(2298204)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcBranchfilter = Text(737908) + tcBranchfilter.Replace(Text(809), Text(737959)) + Text(1158);
                }

                // lcJoiner and the many Text(13298) calls insert the same fragment between spliced
                // pieces throughout the statement.
                lcJoiner = Text(13298);
                lcSubqueryfilter = Text(2298265);
                lcSubqueryfilter = lcSubqueryfilter + Text(2298417);
                // With tnIgnoresubbroker at 1, four similar blocks are added to the subquery
                // filter. Each is built from gcFirmnumber and gnFinancialyear, which is a
                // different field from the gcFinancialyear used by the firm lookup.
                if (tnIgnoresubbroker == 1)
                {
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298542);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298732) + loVelmera.gcFirmnumber + Text(386);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298823) + loVelmera.gnFinancialyear + Text(13298);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299009, 2299120, 2299143);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298732) + loVelmera.gcFirmnumber + Text(386);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299333) + loVelmera.gnFinancialyear + Text(13298);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299009, 2299120, 2299521);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298732) + loVelmera.gcFirmnumber + Text(386);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299711) + loVelmera.gnFinancialyear + Text(13298);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299009, 2299120, 2299899);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2298732) + loVelmera.gcFirmnumber + Text(386);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2300089) + loVelmera.gnFinancialyear + Text(13298);
                    lcSubqueryfilter = lcSubqueryfilter + Text(2299009, 2300277);
                }

                // The outer filter is always present. The same tnIgnoresubbroker flag extends it,
                // so the subquery and outer parts change together.
                lcOuterfilter = Text(2300318, 2300407, 2300494, 2300601, 2300694, 2300819);
                if (tnIgnoresubbroker == 1)
                {
                    lcOuterfilter = lcOuterfilter + Text(2300928, 2301027);
                }

                // From here on, the order of appends is the order of the SQL text, so moving any
                // block changes the statement itself, not just its layout.
                lcString = string.Empty;
                lcString = lcString + Text(2301098);
                lcString = lcString + Text(461912) + lcJoiner + Text(13298);
                lcString = lcString + Text(2301141, 2301232, 656936, 2301442, 836584, 2301537, 657441, 1851557,
                    2301636, 2301755, 69306, 2301842, 2301903, 2301988, 657661, 657784, 657916, 658021, 658130,
                    658239, 658346, 68987);

                // Each exchange slot gets its own closing text id, matched by index to
                // laExchanges. Text(68987) is placed between slots but not after the last, so ten
                // exchanges give nine separators.
                int[] laLiquidtexts = new int[] { 2302289, 2302362, 2302435, 2302512, 2302591, 2302668, 2302745, 2302826, 2302903, 2302982 };
                for (i = 0; i < laExchanges.Length; i++)
                {
                    lcString = lcString + Text(2302093) + laExchanges[i] + Text(403174);
                    lcString = lcString + Text(2302178, 69306, 69357, laLiquidtexts[i]);
                    if (i < laExchanges.Length - 1)
                    {
                        lcString = lcString + Text(68987);
                    }
                }
                lcString = lcString + Text(2303059);

                // The subquery filter, date filter, team filter as built so far, first firm filter
                // and branch filter all go into the first section in this order.
                lcString = lcString + Text(2303186) + lcSubqueryfilter + Text(13298);
                lcString = lcString + Text(2303211) + lcDatefilter + lcTeamfilter;
                lcString = lcString + lcFirmfilter1 + lcBranchhofilter;
                lcString = lcString + Text(2303244, 2303349, 2303446, 2303537);
                // The separators are appended even when the zone, region or branch filters are
                // empty, so the statement keeps the same shape whichever flags are set.
                lcString = lcString + Text(13298) + lcOuterfilter + Text(13298) + lcZonefilter + Text(13298) + lcRegionfilter + Text(13298) + lcBranchfilter;
                lcString = lcString + Text(656101, 2303667, 19230);

                // Unlike the first exchange loop, the separator here is part of the last text id.
                // 2303916 is used for every slot except the last, which gets 2303971 instead.
                for (i = 0; i < laExchanges.Length; i++)
                {
                    lcString = lcString + Text(631467, 2303724) + laExchanges[i] + Text(403174);
                    lcString = lcString + Text(2303807, 451680, 535948, i < laExchanges.Length - 1 ? 2303916 : 2303971);
                }
                lcString = lcString + Text(962676);

                // Four versions of the branch filter differ only in their column prefix. They are
                // built in one loop so they always hold the same entries and separators.
                string lcBranchTeambased = string.Empty;
                string lcBranchTeambasedpe = string.Empty;
                string lcBranchTeambasedspan = string.Empty;
                string lcBranchTeambasedco = string.Empty;

                // The same gcBranchid and gnSubho tests as the earlier head-office filter decide
                // whether these four filters are built. A blank gaSubbranchho entry stops them in
                // the same way.
                if (loVelmera.gcBranchid.Substring(0, 1) == Text(326))
                {
                    if (loVelmera.gcBranchid != Text(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lcBranchTeambased = Text(403);
                            lcBranchTeambasedpe = Text(403);
                            lcBranchTeambasedspan = Text(403);
                            lcBranchTeambasedco = Text(403);

                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcBranchTeambased = lcBranchTeambased + Text(332806) + loVelmera.gaSubbranchho[i] + Text(386);
                                lcBranchTeambasedpe = lcBranchTeambasedpe + Text(332775) + loVelmera.gaSubbranchho[i] + Text(386);
                                lcBranchTeambasedspan = lcBranchTeambasedspan + Text(355) + loVelmera.gaSubbranchho[i] + Text(386);
                                lcBranchTeambasedco = lcBranchTeambasedco + Text(92134) + loVelmera.gaSubbranchho[i] + Text(386);

                                if ((i + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcBranchTeambased = lcBranchTeambased + Text(391);
                                        lcBranchTeambasedpe = lcBranchTeambasedpe + Text(391);
                                        lcBranchTeambasedspan = lcBranchTeambasedspan + Text(391);
                                        lcBranchTeambasedco = lcBranchTeambasedco + Text(391);
                                    }
                                    else
                                    {
                                        lcBranchTeambased = lcBranchTeambased + Text(400);
                                        lcBranchTeambasedpe = lcBranchTeambasedpe + Text(400);
                                        lcBranchTeambasedspan = lcBranchTeambasedspan + Text(400);
                                        lcBranchTeambasedco = lcBranchTeambasedco + Text(400);
                                        break;
                                    }
                                }
                            }
                            // This team filter is closed with Text(17334) rather than Text(400)
                            // when a blank sub-branch code ends the list. It is appended to the
                            // existing lcTeamfilter value.
                            if (HasTeamfilter(loVelmera))
                            {
                                lcTeamfilter = lcTeamfilter + Text(403);
                                lcTeamfilter = AppendTeamfilter(loVelmera, lcTeamfilter, 17334);
                            }
                        }
                        else
                        {
                            // Outside the sub-head-office case, each of the four versions filters
                            // on gcBranchcode alone, using its own prefix fragment.
                            lcBranchTeambased = Text(332933) + loVelmera.gcBranchcode + Text(386);
                            lcBranchTeambasedpe = Text(332894) + loVelmera.gcBranchcode + Text(386);
                            lcBranchTeambasedspan = Text(727) + loVelmera.gcBranchcode + Text(386);
                            lcBranchTeambasedco = Text(92167) + loVelmera.gcBranchcode + Text(386);
                        }
                    }
                }

                string lcClientfilter = string.Empty;
                string lcClientfilterpe = string.Empty;
                string lcClientfilterspan = string.Empty;
                string lcAnglefilter = string.Empty;
                string lcAnglefilterto = string.Empty;
                string lcClientfilterfirm = string.Empty;

                // The client filter string is split six times with modes 1 and 3 to 7, giving the
                // variants used in different sections. All six stay empty when tcClientfilter is
                // null or empty.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                    lcClientfilterpe = loVelmera.Inputstringsplitter(tcClientfilter, 3);
                    lcClientfilterspan = loVelmera.Inputstringsplitter(tcClientfilter, 4);
                    lcAnglefilter = loVelmera.Inputstringsplitter(tcClientfilter, 5);
                    lcAnglefilterto = loVelmera.Inputstringsplitter(tcClientfilter, 6);
                    lcClientfilterfirm = loVelmera.Inputstringsplitter(tcClientfilter, 7);
                }

                // The two exchange codes come from resource strings. They are used in mirrored
                // pairs below, where one appears in a fragment and the other in the matching
                // fragment with the roles swapped.
                string lcExchangeone = Text(171454);
                string lcExchangetwo = Text(171459);

                lcString = lcString + Text(2304018, 2304057, 2304162, 2304386, 2304493, 2304608, 2304723, 2304838,
                    2304970, 2305083, 2305215, 2305355, 2305466, 2305581, 2305688, 2305787, 2305886, 2305985,
                    2306165, 2306345, 2306446, 2306467, 2306566, 2304386, 2304493, 2304608, 2304723, 2304838,
                    2304970, 2305083, 2305215, 2305355, 2305466, 2306681, 2305688, 2305787, 2305886, 2306780,
                    2306873, 2306982, 2307085, 68987, 2307190);
                // The start date is inserted four times in this section with the same pattern and
                // invariant culture. The end date does not appear here.
                lcString = lcString + Text(2307352) + tdStartdate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                lcString = lcString + Text(2307469, 2307605);
                lcString = lcString + Text(2307352) + tdStartdate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                lcString = lcString + Text(2307833, 69306, 69357, 2308033, 68987, 2308112);
                lcString = lcString + Text(2307352) + tdStartdate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                lcString = lcString + Text(2308274, 2308420);
                lcString = lcString + Text(2307352) + tdStartdate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                lcString = lcString + Text(2307833, 69306, 69357, 2308648, 68987);
                // tnIgnorespan is inserted as its plain integer text.
                lcString = lcString + Text(2308729) + tnIgnorespan + Text(2308909);

                lcString = lcString + Text(406541, 2308922, 2309158, 2309366, 2309538, 2309776, 2309895, 2310131,
                    2310291, 2310509, 2309776, 2310747, 2309776, 658839, 457914, 2310814, 2311024, 2311182,
                    2311265, 1367732, 1367827, 2311346, 2311437, 2311528, 2311627, 2311666, 2311779, 139351,
                    2311860, 2311915, 2311994, 2312093, 2312210, 2312335, 2312430, 2312529, 2312632, 2312735,
                    2312836, 2312937, 2313034, 2313224, 2313313, 2313404, 2313499, 2313588, 2313629, 9891,
                    2313726, 70267, 2313902, 2314078, 2314173, 70267, 2314351, 873693, 70204, 873693, 30292,
                    27857, 2314531, 2314586, 2314078, 2314762, 70267, 2314942, 873693, 2315120, 70267, 2315300,
                    70267, 2315361, 2315414, 2315457, 2315498, 9891, 2315595, 70267, 2315771, 2314078, 2314942,
                    70267, 2315120, 873693, 70204, 873693, 30292, 2315947, 9891, 2315992, 873693, 2316170, 70267,
                    2314173, 873693, 2314351, 70267, 70204, 70267, 30292, 2316350, 2316419);

                // Each group appends exchange one then two with one pair of suffixes, then two
                // then one with the swapped suffixes. Keeping both halves in step matters when
                // editing any one of them.
                lcString = lcString + Text(2316462) + lcExchangeone + Text(810410);
                lcString = lcString + Text(2316596);
                lcString = lcString + Text(2316462) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(2316596, 2316677, 2316596);
                lcString = lcString + Text(2316857) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(2316596);
                lcString = lcString + Text(2316857) + lcExchangeone + Text(810920);
                lcString = lcString + Text(2316596, 27857, 462802, 2316991);
                lcString = lcString + Text(2317046) + lcExchangetwo + Text(810410);
                lcString = lcString + Text(873161);
                lcString = lcString + Text(2317046) + lcExchangeone + Text(810554);
                lcString = lcString + Text(873161, 2317192, 873161);
                lcString = lcString + Text(2317384) + lcExchangeone + Text(810554);
                lcString = lcString + Text(873161);
                lcString = lcString + Text(2317384) + lcExchangetwo + Text(810920);
                lcString = lcString + Text(873161, 695414, 228699, 2317530, 2317609);
                lcString = lcString + Text(828920) + lcExchangeone + Text(810410);
                lcString = lcString + Text(828655);
                lcString = lcString + Text(828920) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(828655, 2317654, 828655);
                lcString = lcString + Text(828519) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(828655);
                lcString = lcString + Text(828519) + lcExchangeone + Text(810920);
                lcString = lcString + Text(828655, 451680, 535948, 2317836, 451423, 1112601, 463726);
                lcString = lcString + Text(1112712) + lcExchangeone + Text(810410);
                lcString = lcString + Text(1112864, 1112939, 1113073, 929154, 1113229, 1006719);
                lcString = lcString + Text(1112712) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(1112864, 1112939, 1113073, 929154, 1113229, 1006719, 1113393, 1112864,
                    1112939, 1113591, 929154, 1113702, 1006719);
                lcString = lcString + Text(1113821) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(1112864, 1112939, 1113973, 929154, 1114129, 1006719);
                lcString = lcString + Text(1113821) + lcExchangeone + Text(810920);
                lcString = lcString + Text(1112864, 1112939, 1113973, 929154, 1114129, 1006719, 634724, 634789,
                    464999, 451680, 463726);
                lcString = lcString + Text(1112712) + lcExchangeone + Text(810410);
                lcString = lcString + Text(1114455);
                lcString = lcString + Text(1112712) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(1114455, 1114599, 1114851, 1114950, 1114851);
                lcString = lcString + Text(1113821) + lcExchangetwo + Text(810554);
                lcString = lcString + Text(1115118);
                lcString = lcString + Text(1113821) + lcExchangeone + Text(810920);
                lcString = lcString + Text(1115118, 634724, 634789, 464999, 1115262, 1115315, 1115424, 695414,
                    228699, 2317883);
                lcString = lcString + Text(1115604) + lcExchangetwo + Text(810410);
                lcString = lcString + Text(1115762);
                lcString = lcString + Text(1115604) + lcExchangeone + Text(810554);
                lcString = lcString + Text(1115762, 1115867, 1115762);
                lcString = lcString + Text(1116071) + lcExchangeone + Text(810554);
                lcString = lcString + Text(1115762);
                lcString = lcString + Text(1116071) + lcExchangetwo + Text(810920);
                lcString = lcString + Text(1115762, 404196, 406032, 2317950, 403298, 403363, 403497);
                lcString = lcString + Text(2318019) + lcExchangetwo + Text(810410);
                lcString = lcString + Text(405033, 405130, 2318193, 405454, 2318371, 405733);
                lcString = lcString + Text(2318019) + lcExchangeone + Text(810554);
                lcString = lcString + Text(405033, 405130, 2318557, 405454, 2318735, 405733, 2318921, 405033,
                    405130, 2319141, 405454, 2319275, 405733);
                lcString = lcString + Text(2319417) + lcExchangeone + Text(810554);
                lcString = lcString + Text(405033, 405130, 813019, 404196, 813165, 404455);
                lcString = lcString + Text(811702) + lcExchangetwo + Text(810920);
                lcString = lcString + Text(403298, 811844, 811967, 404196, 812113, 404455, 73348, 73403, 404518,
                    341206, 345021);
                lcString = lcString + Text(812877) + lcExchangetwo + Text(810410);
                lcString = lcString + Text(813542);
                lcString = lcString + Text(812877) + lcExchangeone + Text(810554);
                lcString = lcString + Text(813542, 815022, 813453, 815264, 813453);
                lcString = lcString + Text(811702) + lcExchangeone + Text(810554);
                lcString = lcString + Text(813319);
                lcString = lcString + Text(811702) + lcExchangetwo + Text(810920);
                lcString = lcString + Text(813319, 73348, 73403, 404518, 2319591, 2319765, 2319822, 2319960,
                    2320085, 2320186, 2320316, 2320441, 2320548);
                // lcFirmfilter11 is used here and again in a later section. Any change to how it
                // is built affects both places.
                lcString = lcString + Text(2320635) + lcFirmfilter11 + Text(2320750);
                lcString = lcString + Text(2320771, 2320985);
                lcString = lcString + Text(2321159) + lcFirmfilter2;
                lcString = lcString + Text(2321289, 2321410, 2321523);
                // The pay-in date is the only place tdFopayindate enters the statement, formatted
                // like the other dates.
                lcString = lcString + Text(2321642) + tdFopayindate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(6156);
                lcString = lcString + Text(2321751, 2321887, 2322006, 2322146, 2322282, 2322418, 2322545, 2322672,
                    2322797, 2322924, 2323043, 2323168, 2323285, 2323410, 2323527, 2323671, 2323801, 2323963,
                    2324109);

                // Each section appends its own copy of the zone, region and branch conditions with
                // its own prefix and separator fragments. Changing one section's copy does not
                // change the others.
                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(2324259) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(2324352) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(2324447) + tcBranchfilter.Replace(Text(809), Text(344342)) + Text(1158);
                }

                // The branch-based filter and the team filter are spliced into this section after
                // the zone, region and branch conditions.
                lcString = lcString + lcBranchTeambased + lcTeamfilter;
                lcString = lcString + Text(2324524, 2324625, 2324658, 2324721, 2324784, 2324956, 2325025, 2325092,
                    2325159, 2325230, 656101, 2325323, 2325390, 2325457, 2325532, 2325605, 656101, 2325700,
                    2325775, 468646, 2325806, 2325905, 2326014, 2326115, 2326224, 2326333, 2326442, 2326567,
                    2326674, 2326799, 2326933, 2327042, 2327135, 2327228, 2327321, 8457, 2327414, 2327594,
                    2327816, 2327998, 341206, 345021, 2328254, 2328450, 2328682, 2328880, 73348, 73403, 404518,
                    2329146, 8457, 2327414, 2327594, 2327816, 2327998, 341206, 345021, 2328254, 2329239, 2329477,
                    2329683, 73348, 73403, 404518, 2329957, 2330024, 2330178, 2330336, 8457, 2327414, 2330492,
                    2327816, 2327998, 341206, 341245, 2330794, 8457, 2327414, 2327594, 2327816, 2330891, 341206,
                    345021, 2328254, 2329239, 2328682, 2331259, 73348, 73403, 404518, 2331643, 8457, 2327414,
                    2331734, 2327816, 2327998, 341206, 341245, 2332036, 1835410, 631380, 1856619, 1856704,
                    1856787, 1856874, 2332121, 2332220, 2332319, 2332416, 2332511, 2332606, 2332709, 2332752,
                    2332869, 451680, 2332954, 2333013, 2333096, 2333199, 2333320, 2333450, 2333549, 2333652,
                    2333759, 2333866, 2333971, 2334076, 811564, 791590, 2334137, 791813, 1909792, 2334319,
                    1246092, 2334428, 2334541, 2334671, 791981, 2334137, 791813, 1909792, 2334319, 2334750,
                    2334847, 2334962, 792386, 1311543, 74538, 2335098, 2335159, 811564, 791590, 2335218, 792905,
                    1909792, 2334319, 2334750, 2334847, 2335400, 2335534, 2335611, 2335668, 2335848, 10981,
                    2335947, 2334750, 2334428, 2335400, 2336054, 1311543, 341245, 2336111, 2336170, 2336227,
                    2336286, 2336339, 2336398, 2336515, 2336645, 2336817, 2337001, 2337072, 2337151, 2337242,
                    2337321, 2337398, 2337489, 2337596, 2337695, 2337825, 2337940, 2338088, 2338220);

                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(2338352) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(2338431) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(2338512) + tcBranchfilter.Replace(Text(809), Text(333228)) + Text(1158);
                }

                // The third firm filter, the mode-1 client filter, the branch filter and the team
                // filter narrow this section.
                lcString = lcString + Text(13298) + lcFirmfilter3 + lcClientfilter + lcBranchTeambasedpe + lcTeamfilter;
                lcString = lcString + Text(2338571, 2338678);
                lcString = lcString + Text(576232) + loVelmera.gnFinancialyear + Text(13298);
                lcString = lcString + Text(2338777, 2338864);
                // The date-lock filter from the start of the method lands here. When the lock
                // conditions did not all hold it adds nothing.
                lcString = lcString + Text(1971935) + lcDatelockfilter;
                lcString = lcString + Text(2338949, 2339062, 656101, 974688, 1769085, 665835, 665892, 2339167);
                lcString = lcString + Text(1444969);
                lcString = lcString + Text(100889, 2339218, 1954322, 2339398, 32335, 32406, 32485, 2339475,
                    2339566, 2339659, 2339750, 2339839, 2339928, 2340025, 2340062, 2340173, 72388, 2340252,
                    2340305, 2340382, 2340477, 2340590, 2340711, 2340802, 2340897, 2340996, 2341095, 2341192,
                    412010, 2341289, 2341489, 2341616, 2341782, 1311543, 74538, 2341964, 2342031, 412010,
                    2342078, 2342218, 2342348, 2342469, 990442, 2342693, 2342925, 1167408, 228699, 1167605,
                    1311543, 990442, 2343010, 2343144, 228699, 1167408, 2342925, 1167605, 2343298, 2343363,
                    412010, 2342078, 2342218, 2342348, 2343410, 2343572, 990442, 2343722, 2343956, 1167408,
                    228699, 1167605, 1311543, 990442, 2344047, 2344205, 2344351, 2344489, 2344721, 2344822,
                    1167408, 1381557, 2344913, 1264894, 1252642, 2345157, 2345264, 1167605, 2345331, 412010,
                    2345394, 2341489, 2345532, 2345710, 2345829, 1311543, 74538, 2345926, 2345991, 412010,
                    2345394, 2341489, 2346036, 2346155, 2345829, 1311543, 74538, 2346274, 2346339, 2346448,
                    2346584, 2346714, 2346825, 2346995, 2347056, 2347115);
                // The fifth firm filter is wrapped between joiner fragments.
                lcString = lcString + Text(13298) + lcFirmfilter5 + Text(13298);
                lcString = lcString + Text(2347174, 2347241, 2347352);
                // The span-column version of the branch filter is used in this section.
                lcString = lcString + Text(2347453) + lcBranchTeambasedspan;
                lcString = lcString + Text(2347546, 2347633, 2347712, 2347821, 2268079, 2268206, 2347916);

                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(297723) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(297843) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(2348027) + tcBranchfilter.Replace(Text(809), Text(2276415)) + Text(1158);
                }

                lcString = lcString + lcTeamfilter;
                // With tnLoginfirm at 0, fixed fragments are used. Any other value restricts this
                // section to gcFirmnumber. The same switch appears in three more sections further
                // down.
                if (tnLoginfirm == 0)
                {
                    lcString = lcString + Text(1845264, 1845351);
                }
                else
                {
                    lcString = lcString + Text(1845430) + loVelmera.gcFirmnumber + Text(386);
                    lcString = lcString + Text(1845491);
                }
                lcString = lcString + Text(1845576, 1845657);
                lcString = lcString + Text(379411) + loVelmera.gnFinancialyear + Text(13298);
                lcString = lcString + Text(1845736, 1845803);
                // The mode-3 client filter, or nothing when no client filter was given.
                lcString = lcString + lcClientfilterpe;
                lcString = lcString + Text(313858, 1526704, 1845949, 120942, 1845992, 1846077, 33786, 33853, 33928,
                    1846158, 1817824, 1109964, 339208, 339293, 339653, 2348068, 2348101, 2348208, 347708,
                    2348283, 2348332, 1817913, 339849, 339960, 1818006, 340079, 340172, 340269, 340366, 340461,
                    1846245, 1846296, 1846343, 1846392, 1846437, 1846482, 1846531, 1846618, 1846665, 1846861,
                    2348405, 2348583);
                // tdPoaorIlliquiddate is used here and twice more below, each time with the same
                // date format.
                lcString = lcString + Text(1847078) + tdPoaorIlliquiddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(6156);
                lcString = lcString + Text(1847151);
                // Financial year, company-based branch filter and team filter are appended in this
                // order.
                lcString = lcString + Text(13298) + loVelmera.gnFinancialyear + Text(13298) + lcBranchTeambasedco + lcTeamfilter;
                lcString = lcString + Text(2276565, 297307, 297497, 297618);

                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(297723) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(297843) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(297967) + tcBranchfilter.Replace(Text(809), Text(298008)) + Text(1158);
                }

                if (tnLoginfirm == 0)
                {
                    lcString = lcString + Text(1847375, 1847472);
                }
                else
                {
                    lcString = lcString + Text(1847561) + loVelmera.gcFirmnumber + Text(386);
                    lcString = lcString + Text(1847624);
                }
                lcString = lcString + Text(2348739);
                // The mode-4 client filter, followed by the seventh firm filter.
                lcString = lcString + lcClientfilterspan;
                lcString = lcString + Text(13298) + lcFirmfilter7 + Text(13298);
                lcString = lcString + Text(313858, 1847719, 1847772, 120942, 1847880, 1847905, 1848024, 25179,
                    1848091, 1848156, 1848211, 33786, 33853, 33928, 340698, 1817824, 1109964, 339208, 339293,
                    339653, 2348068, 2348101, 2348208, 341206, 2348283, 2348332, 1817913, 339849, 339960,
                    1818006, 340079, 340172, 340269, 340366, 340461, 1846245, 1846296, 24933, 1848290, 1848339,
                    73403, 8956, 1848481, 1848572, 584198, 1848339, 73403, 8956, 1848481, 567750, 25179, 25210,
                    1848635, 1846392, 24933, 1848290, 1848688, 73403, 8956, 1848832, 1848933, 584198, 1848688,
                    73403, 8956, 1848832, 567750, 25179, 25210, 1848996, 1846482, 1849047, 1849090, 1846665,
                    1846861, 2348856, 2348583);

                // The eighth firm filter follows the login-firm choice, and in the non-zero case
                // it comes after the gcFirmnumber restriction.
                if (tnLoginfirm == 0)
                {
                    lcString = lcString + Text(1849218) + lcFirmfilter8;
                    lcString = lcString + Text(1849315);
                }
                else
                {
                    lcString = lcString + Text(1849404) + loVelmera.gcFirmnumber + Text(386) + lcFirmfilter8;
                    lcString = lcString + Text(1849469);
                }

                // Angle selection 3 appends the mode-5 filter on its own. Any other selection
                // needs both the mode-5 and mode-6 filters non-empty and joins them with
                // Text(391). Otherwise no angle filter is added.
                if (tnAngleselection == 3)
                {
                    lcString = lcString + Text(13298) + lcAnglefilter;
                }
                else if (!string.IsNullOrEmpty(lcAnglefilter))
                {
                    if (!string.IsNullOrEmpty(lcAnglefilterto))
                    {
                        lcString = lcString + Text(13298) + lcAnglefilter + Text(391) + lcAnglefilterto + Text(13298);
                    }
                }

                lcString = lcString + Text(1849564) + loVelmera.gnFinancialyear + Text(13298) + lcBranchTeambasedco + lcTeamfilter;
                lcString = lcString + Text(2276565, 297307, 297497, 297618, 2349030);

                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(297723) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(297843) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(297967) + tcBranchfilter.Replace(Text(809), Text(298008)) + Text(1158);
                }

                lcString = lcString + Text(313858, 777809, 1849778, 1849895, 119114, 1849960, 1850023, 1850046);
                // Both branches share the opening fragments but differ in the date prefix and in
                // how the mode-7 client filter and firm are attached.
                if (tnLoginfirm == 0)
                {
                    lcString = lcString + Text(1850119, 1850220, 1850317, 1850434);
                    lcString = lcString + Text(1850477) + tdPoaorIlliquiddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                    lcString = lcString + Text(1850641, 299997, 166694, 1850746, 1850821);
                    // The joiner before the mode-7 client filter is Text(287664) when that filter
                    // is non-blank and Text(13298) otherwise, so the firm filter and client filter
                    // combine correctly.
                    lcString = lcString + lcFirmfilter12 + (lcClientfilterfirm.Trim() != string.Empty ? Text(287664) : Text(13298));
                    lcString = lcString + lcClientfilterfirm + Text(13298);
                    lcString = lcString + Text(313858, 1850888, 1850955);
                }
                else
                {
                    lcString = lcString + Text(1850119, 1850220, 1850317, 1850434);
                    lcString = lcString + Text(1851054) + tdPoaorIlliquiddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(1850596);
                    lcString = lcString + Text(1851181, 451680, 535948, 1851294, 1850821);
                    // With a mode-7 client filter, gcFirmnumber is followed by Text(168322) and
                    // the filter. Otherwise it is closed with Text(386) alone.
                    if (!string.IsNullOrEmpty(lcClientfilterfirm))
                    {
                        lcString = lcString + Text(1851385) + loVelmera.gcFirmnumber + Text(168322);
                        lcString = lcString + lcClientfilterfirm + Text(13298);
                    }
                    else
                    {
                        lcString = lcString + Text(1851385) + loVelmera.gcFirmnumber + Text(386);
                    }
                    lcString = lcString + Text(313858, 1850888, 1850955);
                }

                lcString = lcString + Text(1851462, 1851557, 1851602, 1851766, 1851877, 69306, 69357, 1851932, 1682417);
                // Firm filters four, six, nine and eleven narrow the following sub-sections.
                // tdPoaorIlliquiddate and gnFinancialyear also appear among them.
                lcString = lcString + Text(1852009) + lcFirmfilter4 + Text(13298);
                lcString = lcString + Text(313858, 1852088, 1852173, 1852280, 1852407, 1852532);
                lcString = lcString + Text(1852619) + tdPoaorIlliquiddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(6156);
                lcString = lcString + Text(1852726) + loVelmera.gnFinancialyear + Text(13298);
                lcString = lcString + lcFirmfilter6 + Text(13298);
                lcString = lcString + Text(348722, 1852821, 1852922, 1852999, 1853082);
                lcString = lcString + Text(1853117) + lcFirmfilter9;
                lcString = lcString + Text(1853190, 1853279, 1853304, 1853371, 1853430, 1674995);
                lcString = lcString + Text(1853505) + lcFirmfilter11 + Text(13298);
                lcString = lcString + Text(348722, 1853568, 1853621, 1853710, 1853833, 1853952, 1854069, 1854182,
                    313858, 2349141, 468292, 2349198, 468646, 2349227, 1817824, 1109964, 339208, 339293, 339653,
                    2348068, 2348101, 2348208, 341206, 2348283, 2348332, 1817913, 339849, 339960, 1818006,
                    2312430, 2312529, 2312632, 2312735, 2312836, 2349334);

                // The first collateral slot uses a different prefix, 2349373, from the rest,
                // 2349705. Text(340896) separates slots, with none after the tenth.
                int[] laCollateraltexts = new int[] { 2349644, 2349796, 2349857, 2349922, 2349989, 2350054, 2350119, 2350188, 2350253, 2350320 };
                for (i = 0; i < laExchanges.Length; i++)
                {
                    lcString = lcString + Text(i == 0 ? 2349373 : 2349705) + laExchanges[i] + Text(403174);
                    lcString = lcString + Text(2349470, 341206, 341245, laCollateraltexts[i]);
                    if (i < laExchanges.Length - 1)
                    {
                        lcString = lcString + Text(340896);
                    }
                }
                lcString = lcString + Text(2350385, 2350571, 2348583);

                // This is the only place the end date is formatted inline. It is followed directly
                // by the tenth firm filter.
                lcString = lcString + Text(2350747) + tdEnddate.ToString(Text(6135), System.Globalization.CultureInfo.InvariantCulture) + Text(6156) + lcFirmfilter10;
                lcString = lcString + Text(2350850) + loVelmera.gnFinancialyear + Text(13298);
                lcString = lcString + Text(2206994);
                lcString = lcString + Text(2207117) + lcBranchTeambasedco;
                lcString = lcString + Text(2276565, 297307, 297497, 297618, 2350947);

                if (tnEntirezone == 0)
                {
                    lcString = lcString + Text(297723) + tcZonefilter.Replace(Text(809), Text(297784)) + Text(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcString = lcString + Text(297843) + tcRegionfilter.Replace(Text(809), Text(297906)) + Text(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcString = lcString + Text(297967) + tcBranchfilter.Replace(Text(809), Text(298008)) + Text(1158);
                }

                // The closing fragments finish the statement. Nothing is sent to the server until
                // the single Fill below.
                lcString = lcString + Text(872558, 2351072, 2351151, 2351413, 2351785, 2352047, 2352285, 2352547,
                    2352849, 2352952, 2353055, 2353166, 2353281, 2353392, 2353503, 2353622, 2353733, 2353848,
                    2353959, 2354070, 2354236, 2354341, 2354466, 2354575, 2354753, 2354915, 2355069, 2355267,
                    2355372, 2355477, 2355590, 2355707, 2355820, 2355933, 2356054, 2356167, 2356284, 2356397,
                    2356585, 24933, 2356793, 25210, 30386, 2356953, 2357103, 2357222, 2357265, 2357338, 2357463,
                    2357532, 2357722, 2357799, 1446080, 2358041);

                // The whole statement runs in one call. Any Oracle error raised by Fill is handled
                // by the catch block below.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(
                                       lcString, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loReportdata);

                // An empty result is treated like a failure: the connection is closed, a message
                // is set and null is returned.
                if (loReportdata.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loVelmera.gcErrormessage = "No Records. Please change the filter criteria accordingly ";
                    return null;
                }
                else
                {
                    // Example: 25 rows leave "Passed Count 25" in gcErrormessage, so this field
                    // also carries success information.
                    loVelmera.gcErrormessage = "Passed Count " + loReportdata.Rows.Count.ToString();

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return loReportdata;
                }
            }
            catch (Exception ex)
            {
                // The line number comes from the stack trace. If the Text(16693) pattern matches
                // past position 0, Val reads the digits starting six characters after the first
                // Text(16704) match. Val yields 0 when no digits start there, and the number stays
                // 0 when the pattern does not match.
                int lnExceptionLineNumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, Text(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, Text(16693)).Index > 0)
                    {
                        lnExceptionLineNumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(Text(16704), 0) + 6)));
                    }
                }

                loVelmera.gcErrormessage = "Exception occurred while processing, Err:" + ex.Message + Environment.NewLine + ", " +
                                             "MethodName:" + System.Reflection.MethodBase.GetCurrentMethod().Name + " ," +
                                             "LineNumber:" + lnExceptionLineNumber;

                // The log gets the stack trace, the composed message, the escaped firm filter, the
                // user id and the partial SQL in lcString.
                loVelmera.WriteToErrorLog("Front End:", ex.StackTrace, loVelmera.gcErrormessage, tcFirmfilter, loVelmera.gcUserid, lcString);

                // The connection is closed on this path too, so the caller always gets it back
                // closed after any exit past the open-state check.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;
            }
        }

        /// <summary>
        /// True when any of eight branomex flags equals 1. Only value 1 counts, so other non-zero
        /// values are treated as off.
        /// </summary>
        private static bool HasTeamfilter(branomex loVelmera)
        {
            return loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1;
        }

        /// <summary>
        /// Adds one condition per sub-branch code, choosing the fragment by the first set flag in
        /// this order: family, sub-family, dealer, current dealer, cross dealer, team leader,
        /// introducer. Any other case falls to the last fragment. When only the relationship flag
        /// is set, that last fragment is the one used. tnClosingtext lets each caller choose its
        /// own closing fragment.
        /// </summary>
        private static string AppendTeamfilter(branomex loVelmera, string tcTeamfilter, int tnClosingtext)
        {
            for (int i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
            {
                string lcCode = loVelmera.gaSubbranchcode[i];

                if (loVelmera.gnFamilyfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(416) + lcCode + Text(386);
                }
                else if (loVelmera.gnSubFamilyfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(449) + lcCode + Text(386);
                }
                else if (loVelmera.gnDealerfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(488) + lcCode + Text(386);
                }
                else if (loVelmera.gnCurDealerfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(738069) + lcCode + Text(386);
                }
                else if (loVelmera.gnCrossdealerfilter == 1)
                {
                    // Cross-dealer places the same code twice, on either side of Text(174760).
                    tcTeamfilter = tcTeamfilter + Text(488) + lcCode + Text(174760) + lcCode + Text(386);
                }
                else if (loVelmera.gnTeamleaderfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(578) + lcCode + Text(386);
                }
                else if (loVelmera.gnIntroducerfilter == 1)
                {
                    tcTeamfilter = tcTeamfilter + Text(621) + lcCode + Text(386);
                }
                else
                {
                    tcTeamfilter = tcTeamfilter + Text(672) + lcCode + Text(386);
                }

                // Same rule as the branch lists: Text(391) goes between codes, and a blank next
                // code appends the closing text and stops. Example: {"X"," "} gives the prefix, X,
                // Text(386), then the closing text.
                if ((i + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                {
                    if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                    {
                        tcTeamfilter = tcTeamfilter + Text(391);
                    }
                    else
                    {
                        tcTeamfilter = tcTeamfilter + Text(tnClosingtext);
                        break;
                    }
                }
            }
            return tcTeamfilter;
        }

        /// <summary>
        /// Doubles every single quote, so "a'b" becomes "a''b". Null comes back as null rather than
        /// throwing.
        /// </summary>
        private static string SqlLiteral(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }

        /// <summary>
        /// Joins the resource strings for the given ids in argument order. Text(1, 2) equals
        /// ReadString(1) followed by ReadString(2), and a call with no ids returns an empty string.
        /// </summary>
        private static string Text(params int[] taIds)
        {
            StringBuilder loText = new StringBuilder();
            foreach (int lnId in taIds)
            {
                loText.Append(ResourceStringTable.ReadString(lnId));
            }
            return loText.ToString();
        }
    }
}
