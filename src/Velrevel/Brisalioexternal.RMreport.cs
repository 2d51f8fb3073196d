/*
 * Builds and runs one large Oracle query for the report behind getRMreport and returns its rows as
 * a DataTable, or null with a message left in loVelmera.gcErrormessage. It first checks the shared
 * connection and the process bitness, then runs two small lookups whose first rows decide an
 * optional cutoff clause. Next it assembles the main SQL text from resource-table fragments, the
 * caller's filters and session values held on the branomex object. Firm, zone, region, branch,
 * dealer, sub-branch and client restrictions are each turned into text once and pasted into
 * several sections of the command. Each return after the open check closes loVelmera.gcConn, so a
 * caller must reopen it before the next call.
 */
using System;
using Oracle.DataAccess.Client;
using System.Data;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Data.OleDb;
using System.Diagnostics;
using Velmera;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Brokerage;

namespace Velrevel
{
    public partial class Brisalioexternal
    {

        /// <summary>
        /// Failures inside the try are caught and become a null return, an error message and a log
        /// entry. The zone, region, branch and dealer filters apply only when their tnEntire flag
        /// is 0. tnLoginfirm (0 versus nonzero) and tnIgnoresubbroker (1 versus other) switch
        /// between alternative SQL fragments. tnAngleselection 3 changes how client parts five and
        /// six are used. tdStartdate and tdEnddate form the date range, and tdPoaorIlliquiddate is
        /// a separate date inserted in later sections.
        /// </summary>
        public DataTable getRMreport(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, string tcClientfilter, string tcFirmfilter, string tcFirstexchange, string tcSecondexchange, string tcThirdexchange, int tnEntirezone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter, int tnEntiredealer, string tcDealerfilter, branomex loVelmera, int tnIgnoresubbroker, DateTime tdPoaorIlliquiddate, int tnLoginfirm)
        {
            // Receives the main query's rows; it is returned only when at least one row came back.
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch block can send whatever SQL text was built
            // before the failure to the error log.
            string lcCommandText = string.Empty;

            try
            {
                // A connection in any state other than Open ends the call at once. Nothing is
                // closed here, since there is no open connection to close.
                if (loVelmera.gcConn.State != ConnectionState.Open) { loVelmera.gcErrormessage = "Connection lost"; return null; }

                // Is64BitOperatingSystem true with Is64BitProcess false means a 32-bit process on
                // 64-bit Windows, and that case is refused. A 32-bit process on a 32-bit system
                // passes this check.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "This report is only available in 64 bit excel";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                DataTable loUnsettledpos = new DataTable();
                DataTable cekcutoff = new DataTable();
                // First lookup: fixed fragments plus the session firm number and gcFinancialyear,
                // each followed by resource 386. Only row 0 of its result is read below.
                lcCommandText = ResourceStringTable.ReadString(1815135);
                lcCommandText += ResourceStringTable.ReadString(1815252);
                lcCommandText += ResourceStringTable.ReadString(1705541);
                lcCommandText += ResourceStringTable.ReadString(1705628) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcCommandText += ResourceStringTable.ReadString(1815355) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                // Each query creates a new adapter and stores it in loVelmera.moDataadapter,
                // replacing the previous one. After the method returns, that field holds the
                // adapter of the last query run.
                loVelmera.moDataadapter = new OracleDataAdapter(lcCommandText, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loUnsettledpos);

                // Second lookup uses fixed text with no session values. As with the first lookup,
                // only its row 0 is used.
                lcCommandText = ResourceStringTable.ReadString(1815432);
                loVelmera.moDataadapter = new OracleDataAdapter(lcCommandText, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(cekcutoff);
                // Stays empty unless every test below passes. In that case it carries a dated
                // condition that is appended to the main command later.
                string lcSBUcutoffstr = string.Empty;
                // Convert.ToString turns DBNull into an empty string, so a null column skips the
                // clause. If either lookup returned no rows, Rows[0] throws and the catch block
                // reports the failure with a null result.
                if (!string.IsNullOrEmpty(Convert.ToString(loUnsettledpos.Rows[0][ResourceStringTable.ReadString(1815594)]).Trim()))
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(loUnsettledpos.Rows[0][ResourceStringTable.ReadString(1815621)]).Trim()))
                    {
                        // Compares column 1815644 of the first lookup with column 1815671 of the
                        // second. The clause is considered only when the first value is not later
                        // than the second.
                        if (Convert.ToDateTime(loUnsettledpos.Rows[0][ResourceStringTable.ReadString(1815644)]) <= Convert.ToDateTime(cekcutoff.Rows[0][ResourceStringTable.ReadString(1815671)]))
                        {
                            DateTime ldCutofftime = Convert.ToDateTime(loUnsettledpos.Rows[0][ResourceStringTable.ReadString(1815621)]);
                            // Window test: the time in column 1815621 plus 12 hours must reach the
                            // second lookup's value. Example: 10:00 plus 12 hours is 22:00, so a
                            // value of 20:00 on the same day adds the clause, while 23:00 does
                            // not.
                            if (ldCutofftime.AddHours(12) >= Convert.ToDateTime(cekcutoff.Rows[0][ResourceStringTable.ReadString(1815671)]))
                            {
                                // The date comes from column 1815743 of the second lookup. It is
                                // formatted with the pattern in resource 6135 under the invariant
                                // culture, so the text does not change with the machine's regional
                                // settings.
                                lcSBUcutoffstr = ResourceStringTable.ReadString(1815682) + Convert.ToDateTime(cekcutoff.Rows[0][ResourceStringTable.ReadString(1815743)]).ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                            }
                        }
                    }
                }

                string lcStartdate = string.Empty;
                // The start and end dates become one fragment, both written in the same
                // invariant-culture pattern. This fragment is inserted only in the first section
                // of the main command.
                lcStartdate = ResourceStringTable.ReadString(737463) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStartdate += ResourceStringTable.ReadString(2298007) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);

                // Ten variants of the caller's firm list, one for each place in the command where
                // firms are restricted.
                string lcFirmfilter = string.Empty;
                string lcFirmfilter2 = string.Empty;
                string lcFirmfilter3 = string.Empty;
                string lcFirmfilter4 = string.Empty;
                string lcFirmfilter5 = string.Empty;
                string lcFirmfilter6 = string.Empty;
                string lcFirmfilter7 = string.Empty;
                string lcFirmfilter8 = string.Empty;
                string lcFirmfilter9 = string.Empty;
                string lcFirmfilter10 = string.Empty;
                // All ten variants are built from the same list. In each one, every occurrence of
                // the resource 809 fragment is replaced by a joiner specific to that variant; the
                // result is then wrapped in a variant prefix and resource 1158. The first variant
                // uses = and the rest use +=, which has the same effect here because each one
                // starts empty.
                if (!string.IsNullOrEmpty(tcFirmfilter))
                {
                    lcFirmfilter = ResourceStringTable.ReadString(737664) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(737715)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter2 += ResourceStringTable.ReadString(331562) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter3 += ResourceStringTable.ReadString(1815766) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815837)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter4 += ResourceStringTable.ReadString(1815902) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815959)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter5 += ResourceStringTable.ReadString(1816014) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1786457)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter6 += ResourceStringTable.ReadString(1816063) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816120)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter7 += ResourceStringTable.ReadString(1816175) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1783005)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter8 += ResourceStringTable.ReadString(1816230) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816281)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter9 += ResourceStringTable.ReadString(1816527) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816604)) + ResourceStringTable.ReadString(1158);
                    lcFirmfilter10 += ResourceStringTable.ReadString(1816679) + tcFirmfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1806041)) + ResourceStringTable.ReadString(1158);
                }
                else
                {
                    // A null or empty firm list is refused with the message in resource 1816726.
                    // Unlike zone, region, branch and dealer, a firm filter is therefore required.
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1816726);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // lcSubbrkoutstr restricts by the session's branch codes, and lcSubbrkinstr by the
                // active relationship filter. Both stay empty when the session branch id fails the
                // tests below.
                string lcOthercondn = string.Empty;
                string lcSubbrkoutstr = string.Empty;
                string lcSubbrkinstr = string.Empty;
                // Applies only when the first character of gcBranchid equals resource 326 and the
                // whole id differs from resource 329. An empty gcBranchid makes Substring throw,
                // which the catch handles.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // When gnSubho is 1, the codes come from the gaSubbranchho array. Any
                        // other value falls to the else branch, which uses the single
                        // gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i;

                            lcSubbrkoutstr = ResourceStringTable.ReadString(403);
                            // Example with entries A, B and a blank: the text becomes resource
                            // 403, then 682450 + A + 386, then resource 391, then 682450 + B +
                            // 386, then resource 400 when the blank is seen, and the loop stops.
                            // Entries after the first blank are ignored.
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcSubbrkoutstr += ResourceStringTable.ReadString(682450) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);

                                // Looks one entry ahead: whether the next entry is blank decides
                                // between the separator and the closing fragment. The last array
                                // slot has no next entry, so it adds neither.
                                if ((i + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcSubbrkoutstr += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubbrkoutstr += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }

                            // Runs only when at least one of the eight relationship flags equals
                            // 1. Each code in gaSubbranchcode then gets one condition, chosen by
                            // the flag precedence below.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcSubbrkinstr += ResourceStringTable.ReadString(403);

                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    // Precedence is family, sub-family, dealer, current dealer,
                                    // cross dealer, team leader, introducer. The final else is
                                    // reached only when the relationship flag is the one set,
                                    // because the outer test requires some flag to be 1. If
                                    // several flags are 1, only the first in this order is used.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Cross dealer inserts the same code twice, joined by
                                        // resource 174760, using the dealer prefix from resource
                                        // 488.
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }

                                    // Same look-ahead rule as the branch loop: a blank next code
                                    // closes the group with resource 400 and ends the loop.
                                    if ((i + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcSubbrkinstr += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbrkinstr += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch case: one condition on gcBranchcode, with no group
                            // opener or closing fragment.
                            lcSubbrkoutstr = ResourceStringTable.ReadString(682491) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                string lcBlank = string.Empty;
                string lcSubbrokerstr = string.Empty;
                string lcSubbrokerjoin = string.Empty;
                string lcZonefilter = string.Empty;
                string lcRegionfilter = string.Empty;
                string lcBranchfilter = string.Empty;
                string lcDealerfilter = string.Empty;
                // Each of these four filters applies only when its tnEntire flag is 0. Single
                // quotes are doubled first, so O'Neil becomes O''Neil inside an SQL literal. The
                // parameter itself is overwritten, so every later copy of the zone filter in the
                // command reuses the doubled form.
                if (tnEntirezone == 0)
                {
                    tcZonefilter = tcZonefilter.Replace("'", "''");
                    // The resource 809 fragment in the list is swapped for the joiner from
                    // resource 297784. The prefix and resource 1158 are then added around it.
                    lcZonefilter = ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }

                // Region follows the same pattern with its own prefix and joiner. Later sections
                // of the command use a different joiner, resource 297906.
                if (tnEntireregion == 0)
                {
                    tcRegionfilter = tcRegionfilter.Replace("'", "''");
                    lcRegionfilter = ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2298204)) + ResourceStringTable.ReadString(1158);
                }

                // Branch follows the same pattern; this copy is used only in the first section.
                // The later sections build their own branch clauses from the escaped
                // tcBranchfilter, using the joiners 333228, 2276415 and 298008.
                if (tnEntirebranch == 0)
                {
                    tcBranchfilter = tcBranchfilter.Replace("'", "''");
                    lcBranchfilter = ResourceStringTable.ReadString(737908) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(737959)) + ResourceStringTable.ReadString(1158);
                }

                // Dealer follows the same pattern. The later sections reuse the escaped list with
                // the joiner from resource 2366274 and their own prefixes.
                if (tnEntiredealer == 0)
                {
                    tcDealerfilter = tcDealerfilter.Replace("'", "''");
                    lcDealerfilter = ResourceStringTable.ReadString(2364438) + tcDealerfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2364491)) + ResourceStringTable.ReadString(1158);
                }

                // lcBlank holds resource 13298, the same fragment that is appended between many
                // pieces further down.
                lcBlank = ResourceStringTable.ReadString(13298);
                // The sub-broker text always starts with these two fixed fragments, whatever the
                // flags.
                lcSubbrokerstr = ResourceStringTable.ReadString(2298265);
                lcSubbrokerstr += ResourceStringTable.ReadString(2298417);
                // When tnIgnoresubbroker is 1, four more blocks follow. Each embeds the session
                // firm number (closed by resource 386) and gnFinancialyear (followed by resource
                // 13298), with a different fragment before the year in each block. Any other value
                // leaves only the two fixed fragments.
                if (tnIgnoresubbroker == 1)
                {
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298542);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298732) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298823) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299009) + ResourceStringTable.ReadString(2299120) + ResourceStringTable.ReadString(2299143);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298732) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299333) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299009) + ResourceStringTable.ReadString(2299120) + ResourceStringTable.ReadString(2299521);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298732) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299711) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299009) + ResourceStringTable.ReadString(2299120) + ResourceStringTable.ReadString(2299899);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2298732) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2300089) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSubbrokerstr += ResourceStringTable.ReadString(2299009) + ResourceStringTable.ReadString(2300277);
                }

                // The join text is likewise fixed, plus one extra pair of fragments when
                // tnIgnoresubbroker is 1. The sub-broker text and this join change together on
                // that flag and have to stay in step.
                lcSubbrokerjoin = ResourceStringTable.ReadString(2300318);
                lcSubbrokerjoin += ResourceStringTable.ReadString(2300407) + ResourceStringTable.ReadString(2300494) + ResourceStringTable.ReadString(2300601);
                lcSubbrokerjoin += ResourceStringTable.ReadString(2300694) + ResourceStringTable.ReadString(2300819);
                if (tnIgnoresubbroker == 1)
                {
                    lcSubbrokerjoin += ResourceStringTable.ReadString(2300928) + ResourceStringTable.ReadString(2301027);
                }

                // First section of the main command: fixed select-list fragments, then three
                // blocks that differ only in which exchange code they embed.
                lcCommandText = string.Empty;
                lcCommandText += ResourceStringTable.ReadString(2301098);
                lcCommandText += ResourceStringTable.ReadString(461912) + lcBlank + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(2301141) + ResourceStringTable.ReadString(2301232) + ResourceStringTable.ReadString(656936) + ResourceStringTable.ReadString(2301442);
                lcCommandText += ResourceStringTable.ReadString(836584) + ResourceStringTable.ReadString(2301537) + ResourceStringTable.ReadString(657441) + ResourceStringTable.ReadString(1851557);
                lcCommandText += ResourceStringTable.ReadString(2301636) + ResourceStringTable.ReadString(2301755) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(2301842);
                lcCommandText += ResourceStringTable.ReadString(2301903) + ResourceStringTable.ReadString(2301988) + ResourceStringTable.ReadString(657661) + ResourceStringTable.ReadString(657784);
                lcCommandText += ResourceStringTable.ReadString(657916) + ResourceStringTable.ReadString(658021) + ResourceStringTable.ReadString(658130) + ResourceStringTable.ReadString(658239);
                lcCommandText += ResourceStringTable.ReadString(658346) + ResourceStringTable.ReadString(68987);
                // The three exchange codes pass through EscapeSql once, and the parameters are
                // overwritten. Every later use in the command therefore gets the processed value.
                tcFirstexchange = EscapeSql(tcFirstexchange);
                tcSecondexchange = EscapeSql(tcSecondexchange);
                tcThirdexchange = EscapeSql(tcThirdexchange);
                lcCommandText += ResourceStringTable.ReadString(2302093) + tcFirstexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2302178) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(2302289) + ResourceStringTable.ReadString(68987);
                lcCommandText += ResourceStringTable.ReadString(2302093) + tcSecondexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2302178) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(2302362) + ResourceStringTable.ReadString(68987);
                lcCommandText += ResourceStringTable.ReadString(2302093) + tcThirdexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2302178) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(2302435) + ResourceStringTable.ReadString(2303059);
                // The sub-broker text is wrapped in fixed fragments here. It carries the firm and
                // year blocks only when tnIgnoresubbroker is 1.
                lcCommandText += ResourceStringTable.ReadString(2303186) + lcSubbrokerstr + ResourceStringTable.ReadString(13298);
                // Adds the date range, then the relationship conditions as built by the first
                // sub-branch block. The first firm variant and the branch-code restriction follow
                // on the next line.
                lcCommandText += ResourceStringTable.ReadString(2303211) + lcStartdate + lcSubbrkinstr;
                lcCommandText += lcFirmfilter + lcSubbrkoutstr + lcOthercondn;
                // All three exchange codes appear together in this one clause, each between its
                // own fixed fragments.
                lcCommandText += ResourceStringTable.ReadString(2364540) + tcFirstexchange + ResourceStringTable.ReadString(2364609) + tcSecondexchange + ResourceStringTable.ReadString(2364654) + tcThirdexchange + ResourceStringTable.ReadString(2364701);
                lcCommandText += ResourceStringTable.ReadString(2303244) + ResourceStringTable.ReadString(2303349) + ResourceStringTable.ReadString(2303446) + ResourceStringTable.ReadString(2303537);
                // Adds the sub-broker join, then the zone, region, branch and dealer fragments. A
                // filter that is not in use is an empty string, so it adds nothing to the text.
                lcCommandText += ResourceStringTable.ReadString(13298) + lcSubbrokerjoin + ResourceStringTable.ReadString(13298) + lcZonefilter + ResourceStringTable.ReadString(13298) + lcRegionfilter + ResourceStringTable.ReadString(13298) + lcBranchfilter + lcDealerfilter;
                lcCommandText += ResourceStringTable.ReadString(656101) + ResourceStringTable.ReadString(2303667) + ResourceStringTable.ReadString(19230) + ResourceStringTable.ReadString(631467);
                // Closing part of the first section has one block per exchange code. The first two
                // blocks share the same trailing fragments; the third ends with resources 2364712
                // and 962676.
                lcCommandText += ResourceStringTable.ReadString(2303724) + tcFirstexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2303807) + ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(2303916) + ResourceStringTable.ReadString(631467);
                lcCommandText += ResourceStringTable.ReadString(2303724) + tcSecondexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2303807) + ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(2303916) + ResourceStringTable.ReadString(631467);
                lcCommandText += ResourceStringTable.ReadString(2303724) + tcThirdexchange + ResourceStringTable.ReadString(403174);
                lcCommandText += ResourceStringTable.ReadString(2303807) + ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(2364712) + ResourceStringTable.ReadString(962676);

                // Three branch-code variants for the later sections. Each uses its own per-entry
                // prefix (332775, 355 or 92134) but shares the group opener 403, the separator 391
                // and the closer 400.
                string lcSubhofilter = string.Empty;
                string lcSubhofilter2 = string.Empty;
                string lcSubhofilter3 = string.Empty;
                // Uses the same branch tests as the first block, so these three variants are empty
                // whenever lcSubbrkoutstr was.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            int i;

                            lcSubhofilter = ResourceStringTable.ReadString(403);
                            lcSubhofilter2 = ResourceStringTable.ReadString(403);
                            lcSubhofilter3 = ResourceStringTable.ReadString(403);
                            // One pass fills all three variants in step, so they hold the same
                            // entries and stop at the same blank entry.
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcSubhofilter += ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                lcSubhofilter2 += ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);
                                lcSubhofilter3 += ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[i] + ResourceStringTable.ReadString(386);

                                if ((i + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                    {
                                        lcSubhofilter += ResourceStringTable.ReadString(391);
                                        lcSubhofilter2 += ResourceStringTable.ReadString(391);
                                        lcSubhofilter3 += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubhofilter += ResourceStringTable.ReadString(400);
                                        lcSubhofilter2 += ResourceStringTable.ReadString(400);
                                        lcSubhofilter3 += ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }

                            // Builds the relationship conditions again with the same precedence
                            // and adds them to lcSubbrkinstr; at a blank code, this loop closes
                            // with resource 17334. The sections below use lcSubbrkinstr as it
                            // stands after this block, while the first section used the value from
                            // before it.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcSubbrkinstr += ResourceStringTable.ReadString(403);

                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcSubbrkinstr = lcSubbrkinstr + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[i] + ResourceStringTable.ReadString(386);
                                    }

                                    if ((i + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                        {
                                            lcSubbrkinstr += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbrkinstr += ResourceStringTable.ReadString(17334);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-branch case for the three variants: gcBranchcode with the
                            // prefixes 332894, 727 and 92167.
                            lcSubhofilter = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcSubhofilter2 = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcSubhofilter3 = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                string lcExtracondn = string.Empty;
                string lcClientpart1 = string.Empty;
                string lcClientpart3 = string.Empty;
                string lcClientpart4 = string.Empty;
                string lcClientpart5 = string.Empty;
                string lcClientpart6 = string.Empty;
                string lcClientpart7 = string.Empty;
                // Inputstringsplitter splits the client filter into numbered parts, each inserted
                // in a different section. With an empty filter all parts stay empty, and those
                // sections get no client restriction.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientpart1 = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                    loVelmera.Inputstringsplitter(tcClientfilter, 2);
                    lcClientpart3 = loVelmera.Inputstringsplitter(tcClientfilter, 3);
                    lcClientpart4 = loVelmera.Inputstringsplitter(tcClientfilter, 4);
                    lcClientpart5 = loVelmera.Inputstringsplitter(tcClientfilter, 5);
                    lcClientpart6 = loVelmera.Inputstringsplitter(tcClientfilter, 6);
                    lcClientpart7 = loVelmera.Inputstringsplitter(tcClientfilter, 7);
                }

                // Second section, built from fixed fragments only. Several resource ids recur in
                // this run, so changing one resource changes every place it is read.
                lcCommandText += ResourceStringTable.ReadString(2325775) + ResourceStringTable.ReadString(468646) + ResourceStringTable.ReadString(2325806) + ResourceStringTable.ReadString(2325905);
                lcCommandText += ResourceStringTable.ReadString(2326014) + ResourceStringTable.ReadString(2326115) + ResourceStringTable.ReadString(2326224) + ResourceStringTable.ReadString(2326333);
                lcCommandText += ResourceStringTable.ReadString(2326442) + ResourceStringTable.ReadString(2326567) + ResourceStringTable.ReadString(2326674) + ResourceStringTable.ReadString(2326799);
                lcCommandText += ResourceStringTable.ReadString(2326933) + ResourceStringTable.ReadString(2327042) + ResourceStringTable.ReadString(2327135) + ResourceStringTable.ReadString(2327228);
                lcCommandText += ResourceStringTable.ReadString(2327321) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2327414) + ResourceStringTable.ReadString(2327594);
                lcCommandText += ResourceStringTable.ReadString(2327816) + ResourceStringTable.ReadString(2327998) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(345021);
                lcCommandText += ResourceStringTable.ReadString(2328254) + ResourceStringTable.ReadString(2328450) + ResourceStringTable.ReadString(2328682) + ResourceStringTable.ReadString(2328880);
                lcCommandText += ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(2329146);
                lcCommandText += ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2327414) + ResourceStringTable.ReadString(2327594) + ResourceStringTable.ReadString(2327816);
                lcCommandText += ResourceStringTable.ReadString(2327998) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(345021) + ResourceStringTable.ReadString(2328254);
                lcCommandText += ResourceStringTable.ReadString(2329239) + ResourceStringTable.ReadString(2329477) + ResourceStringTable.ReadString(2329683) + ResourceStringTable.ReadString(73348);
                lcCommandText += ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(2329957) + ResourceStringTable.ReadString(2330024);
                lcCommandText += ResourceStringTable.ReadString(2330178) + ResourceStringTable.ReadString(2330336) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2364761);
                lcCommandText += ResourceStringTable.ReadString(2364939) + ResourceStringTable.ReadString(2365113) + ResourceStringTable.ReadString(2365287) + ResourceStringTable.ReadString(1839967);
                lcCommandText += ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(2365447) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2365506);
                lcCommandText += ResourceStringTable.ReadString(2365684) + ResourceStringTable.ReadString(2365828) + ResourceStringTable.ReadString(2366008) + ResourceStringTable.ReadString(9151);
                lcCommandText += ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2366138) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2327414);
                lcCommandText += ResourceStringTable.ReadString(2330492) + ResourceStringTable.ReadString(2327816) + ResourceStringTable.ReadString(2327998) + ResourceStringTable.ReadString(341206);
                lcCommandText += ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(2330794) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2327414);
                lcCommandText += ResourceStringTable.ReadString(2327594) + ResourceStringTable.ReadString(2327816) + ResourceStringTable.ReadString(2330891) + ResourceStringTable.ReadString(341206);
                lcCommandText += ResourceStringTable.ReadString(345021) + ResourceStringTable.ReadString(2328254) + ResourceStringTable.ReadString(2329239) + ResourceStringTable.ReadString(2328682);
                lcCommandText += ResourceStringTable.ReadString(2331259) + ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518);
                lcCommandText += ResourceStringTable.ReadString(2331643) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(2327414) + ResourceStringTable.ReadString(2331734);
                lcCommandText += ResourceStringTable.ReadString(2327816) + ResourceStringTable.ReadString(2327998) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(341245);
                lcCommandText += ResourceStringTable.ReadString(2332036) + ResourceStringTable.ReadString(1835410) + ResourceStringTable.ReadString(631380) + ResourceStringTable.ReadString(1856619);
                lcCommandText += ResourceStringTable.ReadString(1856704) + ResourceStringTable.ReadString(1856787) + ResourceStringTable.ReadString(1856874) + ResourceStringTable.ReadString(2332121);
                lcCommandText += ResourceStringTable.ReadString(2332220) + ResourceStringTable.ReadString(2332319) + ResourceStringTable.ReadString(2332416) + ResourceStringTable.ReadString(2332511);
                lcCommandText += ResourceStringTable.ReadString(2332606) + ResourceStringTable.ReadString(2332709) + ResourceStringTable.ReadString(2332752) + ResourceStringTable.ReadString(2332869);
                lcCommandText += ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(2332954) + ResourceStringTable.ReadString(2333013) + ResourceStringTable.ReadString(2333096);
                lcCommandText += ResourceStringTable.ReadString(2333199) + ResourceStringTable.ReadString(2333320) + ResourceStringTable.ReadString(2333450) + ResourceStringTable.ReadString(2333549);
                lcCommandText += ResourceStringTable.ReadString(2333652) + ResourceStringTable.ReadString(2333759) + ResourceStringTable.ReadString(2333866) + ResourceStringTable.ReadString(2333971);
                lcCommandText += ResourceStringTable.ReadString(2334076) + ResourceStringTable.ReadString(811564) + ResourceStringTable.ReadString(791590) + ResourceStringTable.ReadString(2334137);
                lcCommandText += ResourceStringTable.ReadString(791813) + ResourceStringTable.ReadString(1909792) + ResourceStringTable.ReadString(2334319) + ResourceStringTable.ReadString(1246092);
                lcCommandText += ResourceStringTable.ReadString(2334428) + ResourceStringTable.ReadString(2334541) + ResourceStringTable.ReadString(2334671) + ResourceStringTable.ReadString(791981);
                lcCommandText += ResourceStringTable.ReadString(2334137) + ResourceStringTable.ReadString(791813) + ResourceStringTable.ReadString(1909792) + ResourceStringTable.ReadString(2334319);
                lcCommandText += ResourceStringTable.ReadString(2334750) + ResourceStringTable.ReadString(2334847) + ResourceStringTable.ReadString(2334962) + ResourceStringTable.ReadString(792386);
                lcCommandText += ResourceStringTable.ReadString(1311543) + ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(2335098) + ResourceStringTable.ReadString(2335159);
                lcCommandText += ResourceStringTable.ReadString(811564) + ResourceStringTable.ReadString(791590) + ResourceStringTable.ReadString(2335218) + ResourceStringTable.ReadString(792905);
                lcCommandText += ResourceStringTable.ReadString(1909792) + ResourceStringTable.ReadString(2334319) + ResourceStringTable.ReadString(2334750) + ResourceStringTable.ReadString(2334847);
                lcCommandText += ResourceStringTable.ReadString(2335400) + ResourceStringTable.ReadString(2335534) + ResourceStringTable.ReadString(2335611) + ResourceStringTable.ReadString(2335668);
                lcCommandText += ResourceStringTable.ReadString(2335848) + ResourceStringTable.ReadString(10981) + ResourceStringTable.ReadString(2335947) + ResourceStringTable.ReadString(2334750);
                lcCommandText += ResourceStringTable.ReadString(2334428) + ResourceStringTable.ReadString(2335400) + ResourceStringTable.ReadString(2336054) + ResourceStringTable.ReadString(1311543);
                lcCommandText += ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(2336111) + ResourceStringTable.ReadString(2336170) + ResourceStringTable.ReadString(2336227);
                lcCommandText += ResourceStringTable.ReadString(2336286) + ResourceStringTable.ReadString(2336339) + ResourceStringTable.ReadString(2336398) + ResourceStringTable.ReadString(2336515);
                lcCommandText += ResourceStringTable.ReadString(2336645) + ResourceStringTable.ReadString(2336817) + ResourceStringTable.ReadString(2337001) + ResourceStringTable.ReadString(2337072);
                lcCommandText += ResourceStringTable.ReadString(2337151) + ResourceStringTable.ReadString(2337242) + ResourceStringTable.ReadString(2337321) + ResourceStringTable.ReadString(2337398);
                lcCommandText += ResourceStringTable.ReadString(2337489) + ResourceStringTable.ReadString(2337596) + ResourceStringTable.ReadString(2337695) + ResourceStringTable.ReadString(2337825);
                lcCommandText += ResourceStringTable.ReadString(2337940) + ResourceStringTable.ReadString(2338088) + ResourceStringTable.ReadString(2338220);
                // Inline copies of the zone, region, branch and dealer filters for the second
                // section, each with its own prefix. The joiners here differ from the first
                // section's for region (297906) and branch (333228).
                if (tnEntirezone == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2338352) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2338431) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2338512) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntiredealer == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2366205) + tcDealerfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2366274)) + ResourceStringTable.ReadString(1158);
                }
                // Adds the second section's firm variant, client part 1, first branch-code variant
                // and relationship conditions, in that order.
                lcCommandText += ResourceStringTable.ReadString(13298) + lcFirmfilter2 + lcClientpart1 + lcSubhofilter + lcSubbrkinstr;
                lcCommandText += ResourceStringTable.ReadString(2338571) + ResourceStringTable.ReadString(2338678);
                // The financial year comes from gnFinancialyear, followed by resource 13298.
                lcCommandText += ResourceStringTable.ReadString(576232) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(2338777) + ResourceStringTable.ReadString(2338864);
                // The cutoff clause from the two lookups is inserted here. When any of its tests
                // failed, it is an empty string and adds nothing.
                lcCommandText += ResourceStringTable.ReadString(1971935) + lcSBUcutoffstr;
                lcCommandText += ResourceStringTable.ReadString(2338949) + ResourceStringTable.ReadString(2339062) + ResourceStringTable.ReadString(656101) + ResourceStringTable.ReadString(974688);
                lcCommandText += ResourceStringTable.ReadString(1769085) + ResourceStringTable.ReadString(665835) + ResourceStringTable.ReadString(665892) + ResourceStringTable.ReadString(2339167);
                lcCommandText += ResourceStringTable.ReadString(1444969) + lcExtracondn;
                // Another fixed run. Resources 412010, 990442, 1167408, 228699 and 1167605 each
                // appear several times within it.
                lcCommandText += ResourceStringTable.ReadString(100889) + ResourceStringTable.ReadString(2339218) + ResourceStringTable.ReadString(1954322) + ResourceStringTable.ReadString(2339398);
                lcCommandText += ResourceStringTable.ReadString(32335) + ResourceStringTable.ReadString(32406) + ResourceStringTable.ReadString(32485) + ResourceStringTable.ReadString(2339475);
                lcCommandText += ResourceStringTable.ReadString(2339566) + ResourceStringTable.ReadString(2339659) + ResourceStringTable.ReadString(2339750) + ResourceStringTable.ReadString(2339839);
                lcCommandText += ResourceStringTable.ReadString(2339928) + ResourceStringTable.ReadString(2340025) + ResourceStringTable.ReadString(2340062) + ResourceStringTable.ReadString(2340173);
                lcCommandText += ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(2340252) + ResourceStringTable.ReadString(2340305) + ResourceStringTable.ReadString(2340382);
                lcCommandText += ResourceStringTable.ReadString(2340477) + ResourceStringTable.ReadString(2340590) + ResourceStringTable.ReadString(2340711) + ResourceStringTable.ReadString(2340802);
                lcCommandText += ResourceStringTable.ReadString(2340897) + ResourceStringTable.ReadString(2340996) + ResourceStringTable.ReadString(2341095) + ResourceStringTable.ReadString(2341192);
                lcCommandText += ResourceStringTable.ReadString(412010) + ResourceStringTable.ReadString(2341289) + ResourceStringTable.ReadString(2341489) + ResourceStringTable.ReadString(2341616);
                lcCommandText += ResourceStringTable.ReadString(2341782) + ResourceStringTable.ReadString(1311543) + ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(2341964);
                lcCommandText += ResourceStringTable.ReadString(2342031) + ResourceStringTable.ReadString(412010) + ResourceStringTable.ReadString(2342078) + ResourceStringTable.ReadString(2342218);
                lcCommandText += ResourceStringTable.ReadString(2342348) + ResourceStringTable.ReadString(2342469) + ResourceStringTable.ReadString(990442) + ResourceStringTable.ReadString(2342693);
                lcCommandText += ResourceStringTable.ReadString(2342925) + ResourceStringTable.ReadString(1167408) + ResourceStringTable.ReadString(228699) + ResourceStringTable.ReadString(1167605);
                lcCommandText += ResourceStringTable.ReadString(1311543) + ResourceStringTable.ReadString(990442) + ResourceStringTable.ReadString(2343010) + ResourceStringTable.ReadString(2343144);
                lcCommandText += ResourceStringTable.ReadString(228699) + ResourceStringTable.ReadString(1167408) + ResourceStringTable.ReadString(2342925) + ResourceStringTable.ReadString(1167605);
                lcCommandText += ResourceStringTable.ReadString(2343298) + ResourceStringTable.ReadString(2343363) + ResourceStringTable.ReadString(412010) + ResourceStringTable.ReadString(2342078);
                lcCommandText += ResourceStringTable.ReadString(2342218) + ResourceStringTable.ReadString(2342348) + ResourceStringTable.ReadString(2343410) + ResourceStringTable.ReadString(2343572);
                lcCommandText += ResourceStringTable.ReadString(990442) + ResourceStringTable.ReadString(2343722) + ResourceStringTable.ReadString(2343956) + ResourceStringTable.ReadString(1167408);
                lcCommandText += ResourceStringTable.ReadString(228699) + ResourceStringTable.ReadString(1167605) + ResourceStringTable.ReadString(1311543) + ResourceStringTable.ReadString(990442);
                lcCommandText += ResourceStringTable.ReadString(2344047) + ResourceStringTable.ReadString(2344205) + ResourceStringTable.ReadString(2344351) + ResourceStringTable.ReadString(2344489);
                lcCommandText += ResourceStringTable.ReadString(2344721) + ResourceStringTable.ReadString(2344822) + ResourceStringTable.ReadString(1167408) + ResourceStringTable.ReadString(1381557);
                lcCommandText += ResourceStringTable.ReadString(2344913) + ResourceStringTable.ReadString(1264894) + ResourceStringTable.ReadString(1252642) + ResourceStringTable.ReadString(2345157);
                lcCommandText += ResourceStringTable.ReadString(2345264) + ResourceStringTable.ReadString(1167605) + ResourceStringTable.ReadString(2345331) + ResourceStringTable.ReadString(412010);
                lcCommandText += ResourceStringTable.ReadString(2345394) + ResourceStringTable.ReadString(2341489) + ResourceStringTable.ReadString(2345532) + ResourceStringTable.ReadString(2345710);
                lcCommandText += ResourceStringTable.ReadString(2345829) + ResourceStringTable.ReadString(1311543) + ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(2345926);
                lcCommandText += ResourceStringTable.ReadString(2345991) + ResourceStringTable.ReadString(412010) + ResourceStringTable.ReadString(2345394) + ResourceStringTable.ReadString(2341489);
                lcCommandText += ResourceStringTable.ReadString(2346036) + ResourceStringTable.ReadString(2346155) + ResourceStringTable.ReadString(2345829) + ResourceStringTable.ReadString(1311543);
                lcCommandText += ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(2346274) + ResourceStringTable.ReadString(2346339) + ResourceStringTable.ReadString(2346448);
                lcCommandText += ResourceStringTable.ReadString(2346584) + ResourceStringTable.ReadString(2346714) + ResourceStringTable.ReadString(2346825) + ResourceStringTable.ReadString(2346995);
                lcCommandText += ResourceStringTable.ReadString(2347056) + ResourceStringTable.ReadString(2347115);
                // The fifth firm variant is used here, between two 13298 fragments.
                lcCommandText += ResourceStringTable.ReadString(13298) + lcFirmfilter5 + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(2347174) + ResourceStringTable.ReadString(2347241) + ResourceStringTable.ReadString(2347352);
                // The second branch-code variant restricts this section.
                lcCommandText += ResourceStringTable.ReadString(2347453) + lcSubhofilter2;
                lcCommandText += ResourceStringTable.ReadString(2347546) + ResourceStringTable.ReadString(2347633) + ResourceStringTable.ReadString(2347712) + ResourceStringTable.ReadString(2347821);
                lcCommandText += ResourceStringTable.ReadString(2268079) + ResourceStringTable.ReadString(2268206) + ResourceStringTable.ReadString(2347916);
                // Zone, region, branch and dealer again, with the branch prefix 2348027 and joiner
                // 2276415 specific to this section.
                if (tnEntirezone == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2348027) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2276415)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntiredealer == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2366323) + tcDealerfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2366274)) + ResourceStringTable.ReadString(1158);
                }
                // Relationship conditions as extended by the second sub-branch block.
                lcCommandText += lcSubbrkinstr;
                // tnLoginfirm 0 selects a fixed fragment pair with no firm number. Any other value
                // embeds gcFirmnumber between resource 1845430 and 386 instead.
                if (tnLoginfirm == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(1845264) + ResourceStringTable.ReadString(1845351);
                }
                else
                {
                    lcCommandText += ResourceStringTable.ReadString(1845430) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcCommandText += ResourceStringTable.ReadString(1845491);
                }
                lcCommandText += ResourceStringTable.ReadString(1845576) + ResourceStringTable.ReadString(1845657);
                lcCommandText += ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(1845736) + ResourceStringTable.ReadString(1845803);
                // Client part 3 restricts this section; it is empty when no client filter was
                // given.
                lcCommandText += lcClientpart3;
                lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1526704) + ResourceStringTable.ReadString(1845949) + ResourceStringTable.ReadString(120942);
                lcCommandText += ResourceStringTable.ReadString(1845992) + ResourceStringTable.ReadString(1846077) + ResourceStringTable.ReadString(33786) + ResourceStringTable.ReadString(33853);
                lcCommandText += ResourceStringTable.ReadString(33928) + ResourceStringTable.ReadString(1846158) + ResourceStringTable.ReadString(1817824) + ResourceStringTable.ReadString(1109964);
                lcCommandText += ResourceStringTable.ReadString(339208) + ResourceStringTable.ReadString(339293) + ResourceStringTable.ReadString(339653) + ResourceStringTable.ReadString(2348068);
                lcCommandText += ResourceStringTable.ReadString(2348101) + ResourceStringTable.ReadString(2348208) + ResourceStringTable.ReadString(347708) + ResourceStringTable.ReadString(2348283);
                lcCommandText += ResourceStringTable.ReadString(2348332) + ResourceStringTable.ReadString(1817913) + ResourceStringTable.ReadString(339849) + ResourceStringTable.ReadString(339960);
                lcCommandText += ResourceStringTable.ReadString(1818006) + ResourceStringTable.ReadString(340079) + ResourceStringTable.ReadString(340172) + ResourceStringTable.ReadString(340269);
                lcCommandText += ResourceStringTable.ReadString(340366) + ResourceStringTable.ReadString(340461) + ResourceStringTable.ReadString(1846245) + ResourceStringTable.ReadString(1846296);
                lcCommandText += ResourceStringTable.ReadString(1846343) + ResourceStringTable.ReadString(1846392) + ResourceStringTable.ReadString(1846437) + ResourceStringTable.ReadString(1846482);
                lcCommandText += ResourceStringTable.ReadString(1846531) + ResourceStringTable.ReadString(1846618) + ResourceStringTable.ReadString(1846665) + ResourceStringTable.ReadString(1846861);
                lcCommandText += ResourceStringTable.ReadString(2348405) + ResourceStringTable.ReadString(2348583);
                // tdPoaorIlliquiddate is written in the same invariant pattern as the report
                // dates, between resources 1847078 and 6156.
                lcCommandText += ResourceStringTable.ReadString(1847078) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcCommandText += ResourceStringTable.ReadString(1847151);
                // Adds the year, the third branch-code variant and the relationship conditions for
                // the next section.
                lcCommandText += ResourceStringTable.ReadString(13298) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcSubhofilter3 + lcSubbrkinstr;
                lcCommandText += ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                if (tnEntirezone == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntiredealer == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2366323) + tcDealerfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2366274)) + ResourceStringTable.ReadString(1158);
                }
                // Second choice keyed on tnLoginfirm. It uses the 1847375 pair when the flag is 0,
                // and 1847561 plus the firm number plus 386 otherwise.
                if (tnLoginfirm == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(1847375) + ResourceStringTable.ReadString(1847472);
                }
                else
                {
                    lcCommandText += ResourceStringTable.ReadString(1847561) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcCommandText += ResourceStringTable.ReadString(1847624);
                }
                lcCommandText += ResourceStringTable.ReadString(2348739);
                // Adds client part 4, then the sixth firm variant.
                lcCommandText += lcClientpart4;
                lcCommandText += ResourceStringTable.ReadString(13298) + lcFirmfilter6 + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1847719) + ResourceStringTable.ReadString(1847772) + ResourceStringTable.ReadString(120942);
                lcCommandText += ResourceStringTable.ReadString(1847880) + ResourceStringTable.ReadString(1847905) + ResourceStringTable.ReadString(1848024) + ResourceStringTable.ReadString(25179);
                lcCommandText += ResourceStringTable.ReadString(1848091) + ResourceStringTable.ReadString(1848156) + ResourceStringTable.ReadString(1848211) + ResourceStringTable.ReadString(33786);
                lcCommandText += ResourceStringTable.ReadString(33853) + ResourceStringTable.ReadString(33928) + ResourceStringTable.ReadString(340698) + ResourceStringTable.ReadString(1817824);
                lcCommandText += ResourceStringTable.ReadString(1109964) + ResourceStringTable.ReadString(339208) + ResourceStringTable.ReadString(339293) + ResourceStringTable.ReadString(339653);
                lcCommandText += ResourceStringTable.ReadString(2348068) + ResourceStringTable.ReadString(2348101) + ResourceStringTable.ReadString(2348208) + ResourceStringTable.ReadString(341206);
                lcCommandText += ResourceStringTable.ReadString(2348283) + ResourceStringTable.ReadString(2348332) + ResourceStringTable.ReadString(1817913) + ResourceStringTable.ReadString(339849);
                lcCommandText += ResourceStringTable.ReadString(339960) + ResourceStringTable.ReadString(1818006) + ResourceStringTable.ReadString(340079) + ResourceStringTable.ReadString(340172);
                lcCommandText += ResourceStringTable.ReadString(340269) + ResourceStringTable.ReadString(340366) + ResourceStringTable.ReadString(340461) + ResourceStringTable.ReadString(1846245);
                lcCommandText += ResourceStringTable.ReadString(1846296) + ResourceStringTable.ReadString(24933) + ResourceStringTable.ReadString(1848290) + ResourceStringTable.ReadString(1848339);
                lcCommandText += ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1848481) + ResourceStringTable.ReadString(1848572);
                lcCommandText += ResourceStringTable.ReadString(584198) + ResourceStringTable.ReadString(1848339) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(8956);
                lcCommandText += ResourceStringTable.ReadString(1848481) + ResourceStringTable.ReadString(567750) + ResourceStringTable.ReadString(25179) + ResourceStringTable.ReadString(25210);
                lcCommandText += ResourceStringTable.ReadString(1848635) + ResourceStringTable.ReadString(1846392) + ResourceStringTable.ReadString(24933) + ResourceStringTable.ReadString(1848290);
                lcCommandText += ResourceStringTable.ReadString(1848688) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1848832);
                lcCommandText += ResourceStringTable.ReadString(1848933) + ResourceStringTable.ReadString(584198) + ResourceStringTable.ReadString(1848688) + ResourceStringTable.ReadString(73403);
                lcCommandText += ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1848832) + ResourceStringTable.ReadString(567750) + ResourceStringTable.ReadString(25179);
                lcCommandText += ResourceStringTable.ReadString(25210) + ResourceStringTable.ReadString(1848996) + ResourceStringTable.ReadString(1846482) + ResourceStringTable.ReadString(1849047);
                lcCommandText += ResourceStringTable.ReadString(1849090) + ResourceStringTable.ReadString(1846665) + ResourceStringTable.ReadString(1846861) + ResourceStringTable.ReadString(2348856);
                lcCommandText += ResourceStringTable.ReadString(2348583);
                // Both branches append the seventh firm variant; the nonzero branch also embeds
                // gcFirmnumber before it.
                if (tnLoginfirm == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(1849218) + lcFirmfilter7;
                    lcCommandText += ResourceStringTable.ReadString(1849315);
                }
                else
                {
                    lcCommandText += ResourceStringTable.ReadString(1849404) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcFirmfilter7;
                    lcCommandText += ResourceStringTable.ReadString(1849469);
                }
                // tnAngleselection 3 appends client part 5 alone, even if it is empty. Otherwise
                // parts 5 and 6 are appended, joined by resource 391, only when both are
                // non-empty. If part 5 is set but part 6 is empty, nothing is added.
                if (tnAngleselection == 3)
                {
                    lcCommandText += ResourceStringTable.ReadString(13298) + lcClientpart5;
                }
                else if (!string.IsNullOrEmpty(lcClientpart5))
                {
                    if (!string.IsNullOrEmpty(lcClientpart6))
                    {
                        lcCommandText += ResourceStringTable.ReadString(13298) + lcClientpart5 + ResourceStringTable.ReadString(391) + lcClientpart6 + ResourceStringTable.ReadString(13298);
                    }
                }
                // Adds the year, the third branch-code variant and the relationship conditions
                // again, this time preceded by resource 1849564.
                lcCommandText += ResourceStringTable.ReadString(1849564) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcSubhofilter3 + lcSubbrkinstr;
                lcCommandText += ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                lcCommandText += ResourceStringTable.ReadString(2349030);
                if (tnEntirezone == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntirebranch == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntiredealer == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(2366323) + tcDealerfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2366274)) + ResourceStringTable.ReadString(1158);
                }
                lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1849778) + ResourceStringTable.ReadString(1849895);
                lcCommandText += ResourceStringTable.ReadString(119114) + ResourceStringTable.ReadString(1849960) + ResourceStringTable.ReadString(1850023) + ResourceStringTable.ReadString(1850046);
                // tnLoginfirm 0 writes tdPoaorIlliquiddate after the 1850477 prefix and appends
                // the third firm variant, which is used nowhere else. A nonzero value uses the
                // 1851054 prefix and a firm-number clause. That clause closes with 168322 when
                // client part 7 follows and with 386 when it does not.
                if (tnLoginfirm == 0)
                {
                    lcCommandText += ResourceStringTable.ReadString(1850119) + ResourceStringTable.ReadString(1850220) + ResourceStringTable.ReadString(1850317) + ResourceStringTable.ReadString(1850434);
                    lcCommandText += ResourceStringTable.ReadString(1850477) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcCommandText += ResourceStringTable.ReadString(1850641) + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(1850746);
                    lcCommandText += ResourceStringTable.ReadString(1850821);
                    // Because of Trim, a client part 7 made only of spaces gets the 13298 fragment
                    // instead of 287664, yet it is still appended on the next line.
                    lcCommandText += lcFirmfilter3 + (lcClientpart7.Trim() != string.Empty ? ResourceStringTable.ReadString(287664) : ResourceStringTable.ReadString(13298));
                    lcCommandText += lcClientpart7 + ResourceStringTable.ReadString(13298);
                    lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1850888) + ResourceStringTable.ReadString(1850955);
                }
                else
                {
                    lcCommandText += ResourceStringTable.ReadString(1850119) + ResourceStringTable.ReadString(1850220) + ResourceStringTable.ReadString(1850317) + ResourceStringTable.ReadString(1850434);
                    lcCommandText += ResourceStringTable.ReadString(1851054) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcCommandText += ResourceStringTable.ReadString(1851181) + ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948) + ResourceStringTable.ReadString(1851294);
                    lcCommandText += ResourceStringTable.ReadString(1850821);
                    if (!string.IsNullOrEmpty(lcClientpart7))
                    {
                        lcCommandText += ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcCommandText += lcClientpart7 + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcCommandText += ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1850888) + ResourceStringTable.ReadString(1850955);
                }
                // Closing fixed fragments of this section, followed by the fourth firm variant.
                lcCommandText += ResourceStringTable.ReadString(1851462) + ResourceStringTable.ReadString(1851557) + ResourceStringTable.ReadString(1851602) + ResourceStringTable.ReadString(1851766);
                lcCommandText += ResourceStringTable.ReadString(1851877) + ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(1851932);
                lcCommandText += ResourceStringTable.ReadString(1682417);
                lcCommandText += ResourceStringTable.ReadString(1852009) + lcFirmfilter4 + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1852088) + ResourceStringTable.ReadString(1852173) + ResourceStringTable.ReadString(1852280);
                lcCommandText += ResourceStringTable.ReadString(1852407) + ResourceStringTable.ReadString(1852532);
                // tdPoaorIlliquiddate appears once more, followed by the year and the ninth firm
                // variant.
                lcCommandText += ResourceStringTable.ReadString(1852619) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcCommandText += ResourceStringTable.ReadString(1852726) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcCommandText += lcFirmfilter9 + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(1852821) + ResourceStringTable.ReadString(1852922) + ResourceStringTable.ReadString(1852999);
                lcCommandText += ResourceStringTable.ReadString(1853082);
                // Adds the tenth firm variant here and the eighth further down. The variants are
                // numbered by the order they were built, not the order they appear in the command.
                lcCommandText += ResourceStringTable.ReadString(1853117) + lcFirmfilter10;
                lcCommandText += ResourceStringTable.ReadString(1853190) + ResourceStringTable.ReadString(1853279) + ResourceStringTable.ReadString(1853304) + ResourceStringTable.ReadString(1853371);
                lcCommandText += ResourceStringTable.ReadString(1853430) + ResourceStringTable.ReadString(1674995);
                lcCommandText += ResourceStringTable.ReadString(1853505) + lcFirmfilter8 + ResourceStringTable.ReadString(13298);
                lcCommandText += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(1853568) + ResourceStringTable.ReadString(1853621) + ResourceStringTable.ReadString(1853710);
                lcCommandText += ResourceStringTable.ReadString(1853833) + ResourceStringTable.ReadString(1853952) + ResourceStringTable.ReadString(1854069) + ResourceStringTable.ReadString(1854182);
                // Final fixed fragments that end the command; no caller or session values are
                // inserted after this point.
                lcCommandText += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2366376) + ResourceStringTable.ReadString(2366435) + ResourceStringTable.ReadString(2366601);
                lcCommandText += ResourceStringTable.ReadString(2366877) + ResourceStringTable.ReadString(2367043) + ResourceStringTable.ReadString(2367193) + ResourceStringTable.ReadString(2367359);
                lcCommandText += ResourceStringTable.ReadString(2352849) + ResourceStringTable.ReadString(2352952) + ResourceStringTable.ReadString(2353055) + ResourceStringTable.ReadString(2353959);
                lcCommandText += ResourceStringTable.ReadString(2367549) + ResourceStringTable.ReadString(2367687) + ResourceStringTable.ReadString(2367790) + ResourceStringTable.ReadString(2367901);
                lcCommandText += ResourceStringTable.ReadString(2368004) + ResourceStringTable.ReadString(2368117) + ResourceStringTable.ReadString(2368228) + ResourceStringTable.ReadString(2368382);
                lcCommandText += ResourceStringTable.ReadString(2026339) + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2368682) + ResourceStringTable.ReadString(2357222);
                lcCommandText += ResourceStringTable.ReadString(2357265) + ResourceStringTable.ReadString(2357338) + ResourceStringTable.ReadString(1446080) + ResourceStringTable.ReadString(2368747);

                // The whole command is sent as one text on loVelmera.gcConn. Database errors
                // surface as exceptions, which the catch below handles.
                loVelmera.moDataadapter = new OracleDataAdapter(lcCommandText, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // An empty result is treated as a failure: the connection is closed, the message
                // is set and null is returned. Callers get null both for errors and for no data,
                // and must read gcErrormessage to tell them apart.
                if (loDatatable.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loVelmera.gcErrormessage = "No details found";
                    return null;
                }
                // On success the message carries the row count with no space before it, so 42 rows
                // give "No of Rows fetched42".
                loVelmera.gcErrormessage = "No of Rows fetched" + loDatatable.Rows.Count.ToString();
                // The connection is closed even on success. The returned DataTable stays usable
                // because Fill has already copied the rows into it.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 when the stack trace carries no line information, as in builds without
                // debug symbols.
                int lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line (\d+)$"))
                {
                    if (Regex.Match(ex.StackTrace, @":line (\d+)$").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)$").Groups[1].Value);
                    }
                }

                // The message combines resources 16717, 16764 and 16783 with the exception text,
                // the method name from reflection and the parsed line.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + System.Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;

                // The log gets the firm filter, the user id and lcCommandText as last assigned.
                // That text may be a lookup query, a partly built main command or the full
                // command, depending on where the failure happened.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, tcFirmfilter, loVelmera.gcUserid, lcCommandText);
                // Closing here too means a failed call does not leave the shared connection open
                // for the next caller.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }
}
