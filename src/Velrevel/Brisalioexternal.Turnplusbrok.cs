/*
 * Assembles and runs one large Oracle query through the connection, session values and data
 * adapter of the branomex object passed in as loVelmera, and returns the fetched rows, or null on
 * failure. The text is built in four similar blocks: a separator fragment follows each of the
 * first three, and a closing parenthesis follows the fourth; outer fragments chosen from
 * tnAngleselection then wrap them. Each block recomputes its own exchange, book type, settlement,
 * date, firm, branch and client filters, mostly from different fragment numbers. Session fields on
 * loVelmera decide the branch and client limits, and the zone, region, branch and product switches
 * add joins and lists built from caller strings. On error the connection is closed, the failure is
 * logged with the query text, and null comes back.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Reflection;
using Brokerage;
using Oracle.DataAccess.Client;
namespace Velrevel
{
    public partial class Brisalioexternal
    {
        /// <summary>
        /// Most switches follow one rule: a tnEntire... flag of 0 means filter by the matching
        /// caller string, and any other value means no filter. tnIgnorefirmnumber 0 limits rows to
        /// loVelmera.gcFirmnumber; any other value uses the tcFirmFilter list. tnAngleselection
        /// picks variants: 17, 30 and 33 form one family; 35, 55 and 1007 have their own branches;
        /// and adding 1000 to a mode adds extra fragments throughout. Other values take the default
        /// branches. tcMainstring and tcSubstring are raw SQL joined into every block, and
        /// tcTagtype must not be null, since every outer branch calls Trim on it.
        /// </summary>
        public DataTable getTurnplusbrok(Int32 tnEntireexchange, string tcExchangecode, Int32 tnEntirebooktype, string tcBooktypecode, Int32 tnStartsettlement, Int32 tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, Int32 tnIgnorefirmnumber, Int32 tnAngleselection, Int32 tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring,
                     Int32 tnIgnoreexchange, Int32 tnSebiturnover, Int32 tnAdjustrefund, Velmera.branomex loVelmera, string tcFirmFilter,
                     Int32 tnEntireZone, string tcZonefilter, Int32 tnEntireregion, string tcRegionfilter, Int32 tnEntirebranch, string tcBranchfilter,
                     Int32 tnEntireproduct, string tcProductfilter, string tcClientFilter, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, Int32 tnTurnonStrike, string tcTagtype)
        {
            // cQryhk collects the whole statement. The lc... filter strings are rebuilt before
            // each of the four blocks, so a value set for one block is not carried to the next
            // unless a condition skips the rebuild.
            string cQryhk = string.Empty; string lcExchange, lcBooktype, lcSettlement, lcFirmfilter, lcDateFilter;
            // llClientsumm becomes true once a client-level restriction applies and is never set
            // back to false. It adds the client join and condition in every block and the
            // financial-year condition that goes with it.
            DataTable loDatatable = null; Boolean llClientsumm; string lcAxle1, lcAxle2;
            // lcBranchho, lcSubbrancho and lcHofilter hold the branch restriction for blocks 1, 2
            // and 3 to 4 in turn; lcSubbranchcli holds the client restriction and is rebuilt per
            // block.
            int lnLinenumber; string lcBranchho, lcSubbranchcli, lcSubbrancho, lcHofilter; int lnCtr;
            // lcProductfilter is set only when tnEntireproduct is 0; otherwise it stays empty
            // through all blocks.
            string lcProductfilter, lcCtclMain; string lcSeggr, lcDealerfilter;
            try
            {
                // The call stops before any SQL is built if the shared connection is not open; the
                // message asks the user to log in again.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "The connection to the backend is lost ..Please logout from the application and login again..."; loDatatable = null; return loDatatable;
                }
                // Only a 32-bit process on a 64-bit OS is rejected; the connection is closed as
                // well, so later calls fail at the check above.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Please uncheck \"Enable 32-bit Applications\" option in IIS at \"Manage Applications\" > \"Advanced Settings\"";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        loDatatable = null;
                        return loDatatable;
                    }
                }

                // Every filter starts empty, so a switch that is off adds nothing to the text.
                lcExchange = string.Empty; lcBooktype = string.Empty; lcSettlement = string.Empty; lcFirmfilter = string.Empty; lcDateFilter = string.Empty;
                loDatatable = new DataTable(); llClientsumm = false;
                // lcAxle1 and lcAxle2 are read once and used in blocks 1 and 2 only.
                lcAxle1 = ResourceStringTable.ReadString(387830);
                lcAxle2 = ResourceStringTable.ReadString(387835);
                // Only these five caller strings go through EscapeSql. tcFirmFilter,
                // tcProductfilter, tcMainstring and tcSubstring are joined in as given.
                tcExchangecode = EscapeSql(tcExchangecode);
                tcBooktypecode = EscapeSql(tcBooktypecode);
                tcZonefilter = EscapeSql(tcZonefilter);
                tcRegionfilter = EscapeSql(tcRegionfilter);
                tcBranchfilter = EscapeSql(tcBranchfilter);
                // The exchange filter needs a non-blank code and tnEntireexchange 0. Each "?~" in
                // the caller string becomes the fragment read for it, so a list of several codes
                // arrives as one string with that marker between entries.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                    lcExchange = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329475) + tcExchangecode.Replace("?~", ResourceStringTable.ReadString(461446)) + "') " : "";
                // The book type filter needs both tnEntireexchange and tnEntirebooktype to be 0,
                // so asking for the entire exchange also drops the book type filter.
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                    lcBooktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(329848) + tcBooktypecode.Replace("?~", ResourceStringTable.ReadString(329889)) + "') " : "";
                lcSettlement = "";
                // Settlement numbers follow the same two flags. Start and end both 0 means no
                // settlement filter. Equal values give the single-value form: 5 and 5 give one
                // condition on 5. Different values give the range form: 5 and 8 give a condition
                // from 5 to 8.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                        lcSettlement = "";
                    else
                    {
                        if (tnStartsettlement == tnEndSettlement)
                            lcSettlement = ResourceStringTable.ReadString(331015) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                        else
                            lcSettlement = ResourceStringTable.ReadString(331219) + tnStartsettlement + ResourceStringTable.ReadString(331258) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }
                // Both dates are written as two-digit day, three-letter English month and
                // four-digit year. The invariant culture keeps the month names the same whatever
                // culture the server runs under.
                lcDateFilter = "";
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {
                        // Equal dates give the single-date fragment pair; different dates give the
                        // range form with the start first.
                        if (tdStartdate == tdEnddate)
                            lcDateFilter = ResourceStringTable.ReadString(330205) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        else
                            lcDateFilter = ResourceStringTable.ReadString(330459) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(461489) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    }
                }
                // The firm filter is never empty: either the session firm through fragments 331658
                // and 386, or the caller list with its "?~" markers replaced, closed by ") ".
                lcFirmfilter = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331658) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331562) + tcFirmFilter.Replace("?~", ResourceStringTable.ReadString(331611)) + ") ";

                //Filters set based on Branch dealer
                lcBranchho = ""; lcSubbranchcli = "";
                // A branch limit applies only when gcBranchid starts with "9" and is not exactly
                // "99". An empty gcBranchid makes Substring throw, which the catch block turns
                // into a null result.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99")
                    {
                        // gnSubho 1 limits to the sub-branch lists held in session arrays. Any
                        // other value limits to the single gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCtr = 1;
                            // With more than 75 entries and gnIndividuallogin not 1, a fixed
                            // fragment keyed on the firm number and user id takes the place of
                            // listing each entry.
                            if (loVelmera.gaSubbranchho.Length > 75 && loVelmera.gnIndividuallogin != 1)
                            {
                                lcBranchho = ResourceStringTable.ReadString(461580);
                                lcBranchho = lcBranchho + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcBranchho += ResourceStringTable.ReadString(174503);
                            }
                            else
                            {
                                // The list opens with " and (". Each entry adds fragment 332775,
                                // the code and fragment 386, and " Or " joins it to the next
                                // entry.
                                lcBranchho = " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                                {
                                    lcBranchho = lcBranchho + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnCtr] + ResourceStringTable.ReadString(386);
                                    // The loop looks ahead one slot: a non-blank next entry adds "
                                    // Or ", and a blank next entry closes the list with ")" and
                                    // stops. Example: {"A","B",""} gives " and (" F A G " Or " F B
                                    // G ")", where F and G stand for the two fragments.
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                        if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                            lcBranchho += " Or ";
                                        else
                                        {
                                            lcBranchho += ")";
                                            break;
                                        }
                                }
                            }
                            // Any one of the eight session flags set to 1 turns on the client
                            // restriction over gaSubbranchcode, within the sub-HO branch only.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // The client join and the financial-year condition are added
                                // whenever this becomes true.
                                llClientsumm = true;
                                lnCtr = 0;
                                lcSubbranchcli = lcSubbranchcli + " and (";
                                // This builds the same look-ahead OR list as the branch list, with
                                // the same closing rule on a blank next entry.
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    // The flags are checked in a fixed order, and the first set
                                    // one picks the fragment: family, sub-family, dealer, current
                                    // dealer, cross dealer, team leader, introducer. The
                                    // relationship flag has no branch of its own and falls to
                                    // fragment 672. Cross dealer puts the code in twice, joined by
                                    // fragment 174760.
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);

                                    // The look-ahead close works as in the branch list above.
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                            lcSubbranchcli += " Or ";
                                        else
                                        {
                                            lcSubbranchcli += ")";
                                            break;
                                        }
                                }
                            }
                        }
                        else
                            lcBranchho = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                    }
                }

                // Cleared once here; the later blocks change it again only when tnEntireproduct is
                // 0.
                lcProductfilter = string.Empty;
                if (tnEntireproduct == 0)
                    lcProductfilter = ResourceStringTable.ReadString(332291) + tcProductfilter.Replace("?~", ResourceStringTable.ReadString(332342)) + ")";

                // lcCtclMain takes fragment 461752 for block 1 and is replaced before block 2.
                lcCtclMain = ResourceStringTable.ReadString(461752); lcSeggr = string.Empty; lcDealerfilter = string.Empty;
                // Block 1 starts here.
                cQryhk += ResourceStringTable.ReadString(461871);
                cQryhk += ResourceStringTable.ReadString(461912);
                // The 17/30/33 family and its 1000-plus variants take a different opening
                // fragment; everything else shares 2266612. Both paths then add 2266533.
                if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(2266460);
                    cQryhk += ResourceStringTable.ReadString(2266533);
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(2266612);
                    cQryhk += ResourceStringTable.ReadString(2266533);
                }
                // Any mode above 1000 adds one more fragment in block 1; later blocks add eight
                // fragments for the same test.
                if (tnAngleselection > 1000)
                {
                    cQryhk += ResourceStringTable.ReadString(2266683);
                }
                // This fixed run of fragments is the same for every mode.
                cQryhk += ResourceStringTable.ReadString(463578);
                cQryhk += ResourceStringTable.ReadString(463621);
                cQryhk += ResourceStringTable.ReadString(463726);
                cQryhk += ResourceStringTable.ReadString(463785);
                cQryhk += ResourceStringTable.ReadString(463947);
                cQryhk += ResourceStringTable.ReadString(464115);
                cQryhk += ResourceStringTable.ReadString(464226);
                cQryhk += ResourceStringTable.ReadString(464392);
                cQryhk += ResourceStringTable.ReadString(464554);
                cQryhk += ResourceStringTable.ReadString(464722);
                cQryhk += ResourceStringTable.ReadString(464833);
                cQryhk += ResourceStringTable.ReadString(464999);
                cQryhk += ResourceStringTable.ReadString(72388);
                cQryhk += ResourceStringTable.ReadString(390978);
                cQryhk += ResourceStringTable.ReadString(391029);
                cQryhk += ResourceStringTable.ReadString(392228);
                cQryhk += ResourceStringTable.ReadString(391343);
                cQryhk += ResourceStringTable.ReadString(392382);
                cQryhk += ResourceStringTable.ReadString(391604);
                cQryhk += ResourceStringTable.ReadString(392534);
                cQryhk += ResourceStringTable.ReadString(391918);
                cQryhk += ResourceStringTable.ReadString(392688);
                cQryhk += ResourceStringTable.ReadString(392179);
                cQryhk += ResourceStringTable.ReadString(465056);
                // The client fragment is added here only when a client restriction was set up
                // above.
                cQryhk = cQryhk + ResourceStringTable.ReadString(393431) + (llClientsumm ? ResourceStringTable.ReadString(388548) : "");
                // A zone filter brings in fragment 296763, which the region filter also relies on.
                // When the zone is not filtered but the region is, fragment 389561 is added
                // instead.
                if (tnEntireZone == 0)
                    cQryhk += ResourceStringTable.ReadString(296763);
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    cQryhk += ResourceStringTable.ReadString(389561);
                // Date, exchange and the caller's raw text come first, then book type, settlement,
                // firm and branch. Any filter left empty simply drops out.
                cQryhk = cQryhk + ResourceStringTable.ReadString(343292) + lcDateFilter + lcExchange + tcMainstring + tcSubstring;
                cQryhk = cQryhk + lcBooktype + lcSettlement + lcFirmfilter + lcBranchho;
                // The client list and the session financial year are added together, so a client
                // restriction always comes with the year condition.
                if (llClientsumm)
                {
                    cQryhk = cQryhk + ResourceStringTable.ReadString(467450) + lcSubbranchcli;
                    cQryhk = cQryhk + ResourceStringTable.ReadString(467608) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // lcAxle1 and lcAxle2 each sit between a fixed fragment and 386.
                cQryhk += ResourceStringTable.ReadString(467669);
                cQryhk = cQryhk + ResourceStringTable.ReadString(467825) + lcAxle1 + ResourceStringTable.ReadString(386);
                cQryhk += ResourceStringTable.ReadString(467932);
                cQryhk = cQryhk + ResourceStringTable.ReadString(414011) + lcAxle2 + ResourceStringTable.ReadString(386);
                // lcCtclMain is wrapped by 414261 and 13298, and the product list follows
                // directly.
                cQryhk = cQryhk + ResourceStringTable.ReadString(414261) + lcCtclMain + ResourceStringTable.ReadString(13298) + lcProductfilter;
                // The zone filter adds four join fragments and then the zone list. Each "?~" in
                // tcZonefilter is replaced, and the list is closed with "') ".
                if (tnEntireZone == 0)
                {
                    cQryhk += ResourceStringTable.ReadString(333037);
                    cQryhk += ResourceStringTable.ReadString(297307);
                    cQryhk += ResourceStringTable.ReadString(297497);
                    cQryhk += ResourceStringTable.ReadString(297618);
                    cQryhk = cQryhk + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                }
                // When the zone is filtered, its joins already serve the region list. Without a
                // zone filter, fragment 389561 and two join fragments are added first. Example:
                // EntireZone 1 and Entireregion 0 add 389561 twice, once above and once here.
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(389561);
                        cQryhk += ResourceStringTable.ReadString(333037);
                        cQryhk += ResourceStringTable.ReadString(297307);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    }
                }
                // The branch list is independent of zone and region and uses its own wrapper
                // fragments.
                if (tnEntirebranch == 0)
                    cQryhk = cQryhk + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(333228)) + "') ";
                cQryhk += ResourceStringTable.ReadString(468015);
                cQryhk += ResourceStringTable.ReadString(343987);
                // Block 1's final fragments: 1007 and 1035 get the same pair as the default, and
                // the 17/30/33 family gets 408098 and 468181.
                if (tnAngleselection == 1007 || tnAngleselection == 1035)
                {
                    cQryhk += ResourceStringTable.ReadString(388853);
                    cQryhk += ResourceStringTable.ReadString(468253);
                }
                else if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(408098);
                    cQryhk += ResourceStringTable.ReadString(468181);
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(388853);
                    cQryhk += ResourceStringTable.ReadString(468253);
                }
                // Fragment 468292 separates block 1 from block 2; it is added again after blocks 2
                // and 3.
                cQryhk += ResourceStringTable.ReadString(468292);

                // Block 2 repeats the exchange and book type rules with its own fragments,
                // replacing the values built for block 1.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                    lcExchange = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329563) + tcExchangecode.Replace("?~", ResourceStringTable.ReadString(468299)) + "') " : "";
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                    lcBooktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(329928) + tcBooktypecode.Replace("?~", ResourceStringTable.ReadString(329973)) + "') " : "";
                lcSettlement = "";
                // Block 2 leaves out the settlement filter for modes 11, 6, -6, 9 and 5009, and,
                // through the inner check, for 206 and -206; otherwise it follows the block 1
                // rules.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11 && Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && tnAngleselection != 5009)
                {
                    if (Math.Abs(tnAngleselection) != 206)
                    {
                        if (tnStartsettlement == 0 && tnEndSettlement == 0)
                            lcSettlement = "";
                        else
                        {
                            if (tnStartsettlement == tnEndSettlement)
                                lcSettlement = ResourceStringTable.ReadString(331052) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                            else
                                lcSettlement = ResourceStringTable.ReadString(331297) + tnStartsettlement + ResourceStringTable.ReadString(331340) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                        }
                    }
                }
                // Same date rule as block 1, but both forms close with fragment 314681.
                lcDateFilter = "";
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {
                        if (tdStartdate == tdEnddate)
                            lcDateFilter = ResourceStringTable.ReadString(330256) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        else
                            lcDateFilter = ResourceStringTable.ReadString(330573) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(468346) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                    }
                }
                // Firm filter for block 2, with its own fragments for the session firm and for the
                // list.
                lcFirmfilter = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331809) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331705) + tcFirmFilter.Replace("?~", ResourceStringTable.ReadString(331758)) + ") ";
                // lcCtclMain is replaced, and the new value is used once in block 2.
                lcCtclMain = ResourceStringTable.ReadString(332164);
                // lcSubbranchcli is cleared so that block 1's client list is not appended again.
                lcSubbrancho = ""; lcSubbranchcli = string.Empty;
                // The branch and client restriction is rebuilt with block 2 fragments; the gating,
                // the more-than-75 rule and the look-ahead close match block 1.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCtr = 1;
                            if (loVelmera.gaSubbranchho.Length > 75 && loVelmera.gnIndividuallogin != 1)
                            {
                                // The same firm-and-user fragments as block 1 follow, under a
                                // different opening fragment.
                                lcSubbrancho = ResourceStringTable.ReadString(468443);
                                lcSubbrancho = lcSubbrancho + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcSubbrancho += ResourceStringTable.ReadString(174503);
                            }
                            else
                            {
                                lcSubbrancho = " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                                {
                                    lcSubbrancho = lcSubbrancho + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnCtr] + ResourceStringTable.ReadString(386);
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                        if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                            lcSubbrancho += " Or ";
                                        else
                                        {
                                            lcSubbrancho += ")";
                                            break;
                                        }
                                }
                            }
                            // Same eight-flag test and priority as block 1; llClientsumm stays
                            // true if block 1 set it.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                llClientsumm = true;
                                lnCtr = 0;
                                lcSubbranchcli = lcSubbranchcli + " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);

                                    if (lnCtr + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                            lcSubbranchcli += " Or ";
                                        else
                                        {
                                            lcSubbranchcli += ")";
                                            break;
                                        }
                                }
                            }
                        }
                        else
                            lcSubbrancho = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                    }
                }
                // When tnEntireproduct is not 0, the empty value from block 1 carries through.
                if (tnEntireproduct == 0)
                    lcProductfilter = ResourceStringTable.ReadString(332389) + tcProductfilter.Replace("?~", ResourceStringTable.ReadString(332444)) + ")";
                // Block 2 starts here.
                cQryhk += ResourceStringTable.ReadString(468619);
                cQryhk += ResourceStringTable.ReadString(468646);
                if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(2266744);
                    cQryhk += ResourceStringTable.ReadString(2266821);
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(2266904);
                    cQryhk += ResourceStringTable.ReadString(2266821);
                }
                // Above 1000, block 2 adds eight fragments; blocks 3 and 4 add similar runs.
                if (tnAngleselection > 1000)
                {
                    cQryhk += ResourceStringTable.ReadString(153676);
                    cQryhk += ResourceStringTable.ReadString(2266979);
                    cQryhk += ResourceStringTable.ReadString(2267074);
                    cQryhk += ResourceStringTable.ReadString(2267125);
                    cQryhk += ResourceStringTable.ReadString(2267250);
                    cQryhk += ResourceStringTable.ReadString(1834037);
                    cQryhk += ResourceStringTable.ReadString(2267299);
                    cQryhk += ResourceStringTable.ReadString(2267344);
                }
                // This fixed run of fragments is shared by every mode; a few fragments appear
                // twice in it.
                cQryhk += ResourceStringTable.ReadString(422976);
                cQryhk += ResourceStringTable.ReadString(423007);
                cQryhk += ResourceStringTable.ReadString(423104);
                cQryhk += ResourceStringTable.ReadString(423153);
                cQryhk += ResourceStringTable.ReadString(423363);
                cQryhk += ResourceStringTable.ReadString(423484);
                cQryhk += ResourceStringTable.ReadString(423660);
                cQryhk += ResourceStringTable.ReadString(423880);
                cQryhk += ResourceStringTable.ReadString(424054);
                cQryhk += ResourceStringTable.ReadString(423363);
                cQryhk += ResourceStringTable.ReadString(423484);
                cQryhk += ResourceStringTable.ReadString(424264);
                cQryhk += ResourceStringTable.ReadString(423880);
                cQryhk += ResourceStringTable.ReadString(398367);
                cQryhk += ResourceStringTable.ReadString(398424);
                cQryhk += ResourceStringTable.ReadString(424484);
                cQryhk += ResourceStringTable.ReadString(424591);
                cQryhk += ResourceStringTable.ReadString(424628);
                cQryhk += ResourceStringTable.ReadString(424671);
                cQryhk += ResourceStringTable.ReadString(424875);
                cQryhk += ResourceStringTable.ReadString(424990);
                cQryhk += ResourceStringTable.ReadString(425202);
                cQryhk += ResourceStringTable.ReadString(425416);
                cQryhk += ResourceStringTable.ReadString(425626);
                cQryhk += ResourceStringTable.ReadString(424875);
                cQryhk += ResourceStringTable.ReadString(425830);
                cQryhk += ResourceStringTable.ReadString(426042);
                cQryhk += ResourceStringTable.ReadString(426256);
                cQryhk += ResourceStringTable.ReadString(69306);
                cQryhk += ResourceStringTable.ReadString(69357);
                cQryhk += ResourceStringTable.ReadString(426466);
                cQryhk += ResourceStringTable.ReadString(2267391);
                // lcSeggr goes in here and is empty whenever this line runs. The client fragment
                // depends on llClientsumm.
                cQryhk = cQryhk + ResourceStringTable.ReadString(2267450) + lcSeggr + (llClientsumm ? ResourceStringTable.ReadString(477195) : "");
                if (tnEntireZone == 0)
                    cQryhk += ResourceStringTable.ReadString(296763);
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    cQryhk += ResourceStringTable.ReadString(389561);
                // Same zone and region additions and the same filter order as block 1, except that
                // lcSubbrancho takes the place of lcBranchho.
                cQryhk = cQryhk + ResourceStringTable.ReadString(343292) + lcDateFilter + lcExchange + tcMainstring + tcSubstring;
                cQryhk = cQryhk + lcBooktype + lcSettlement + lcFirmfilter + lcSubbrancho + lcDealerfilter;
                // Block 2 uses the same axle values with its own wrapper fragments.
                cQryhk = cQryhk + ResourceStringTable.ReadString(477228) + lcAxle1 + ResourceStringTable.ReadString(386);
                cQryhk = cQryhk + ResourceStringTable.ReadString(448965) + lcAxle2 + ResourceStringTable.ReadString(386);
                cQryhk = cQryhk + ResourceStringTable.ReadString(477343) + lcCtclMain + ResourceStringTable.ReadString(13298);
                cQryhk += ResourceStringTable.ReadString(449413);
                cQryhk += ResourceStringTable.ReadString(449516);
                cQryhk += ResourceStringTable.ReadString(2267594);
                cQryhk += ResourceStringTable.ReadString(477420);
                // In this block the product list sits between fragment 477634 and 13298.
                cQryhk = cQryhk + ResourceStringTable.ReadString(477634) + lcProductfilter + ResourceStringTable.ReadString(13298);
                // The client list and financial year come after the product filter here, later
                // than in block 1.
                if (llClientsumm)
                {
                    cQryhk = cQryhk + ResourceStringTable.ReadString(477772) + lcSubbranchcli;
                    cQryhk = cQryhk + ResourceStringTable.ReadString(467608) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // Block 2 adds its own four zone join fragments before the shared zone list
                // wrapper.
                if (tnEntireZone == 0)
                {
                    cQryhk += ResourceStringTable.ReadString(2267717);
                    cQryhk += ResourceStringTable.ReadString(2267883);
                    cQryhk += ResourceStringTable.ReadString(2268079);
                    cQryhk += ResourceStringTable.ReadString(2268206);
                    cQryhk = cQryhk + ResourceStringTable.ReadString(2268317) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                }
                // The region rule is the same as block 1; only the join fragments used without a
                // zone filter differ.
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(360966);
                        cQryhk += ResourceStringTable.ReadString(344139);
                        cQryhk += ResourceStringTable.ReadString(297307);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    }
                }
                // Branch list for block 2, with its own wrappers.
                if (tnEntirebranch == 0)
                    cQryhk = cQryhk + ResourceStringTable.ReadString(344299) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(344342)) + "') ";
                cQryhk += ResourceStringTable.ReadString(477938);
                cQryhk += ResourceStringTable.ReadString(343987);
                // 1007, 1035 and 1055 share a long tail with the 1000-plus variants of the
                // 17/30/33 family, differing only in the first fragment. The plain 17, 30 and 33
                // modes take a two-fragment tail.
                if (tnAngleselection == 1007 || tnAngleselection == 1035 || tnAngleselection == 1055)
                {
                    cQryhk += ResourceStringTable.ReadString(419922);
                    cQryhk += ResourceStringTable.ReadString(478037);
                    cQryhk += ResourceStringTable.ReadString(378326);
                    cQryhk += ResourceStringTable.ReadString(2268384);
                    cQryhk += ResourceStringTable.ReadString(2268471);
                    cQryhk += ResourceStringTable.ReadString(2268514);
                    cQryhk += ResourceStringTable.ReadString(2268631);
                    cQryhk += ResourceStringTable.ReadString(378481);
                    cQryhk += ResourceStringTable.ReadString(2268672);
                    cQryhk += ResourceStringTable.ReadString(2268709);
                }
                else if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                    {
                        cQryhk += ResourceStringTable.ReadString(451075);
                        cQryhk += ResourceStringTable.ReadString(478037);
                        cQryhk += ResourceStringTable.ReadString(378326);
                        cQryhk += ResourceStringTable.ReadString(2268384);
                        cQryhk += ResourceStringTable.ReadString(2268471);
                        cQryhk += ResourceStringTable.ReadString(2268514);
                        cQryhk += ResourceStringTable.ReadString(2268631);
                        cQryhk += ResourceStringTable.ReadString(378481);
                        cQryhk += ResourceStringTable.ReadString(2268672);
                        cQryhk += ResourceStringTable.ReadString(2268709);
                    }
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(451075);
                        cQryhk += ResourceStringTable.ReadString(478080);
                    }
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(419922);
                    cQryhk += ResourceStringTable.ReadString(478080);
                }
                // Separator between block 2 and block 3.
                cQryhk += ResourceStringTable.ReadString(468292);

                // Block 3 filters; the fragments differ from blocks 1 and 2.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                    lcExchange = tnEntireexchange == 0 ? ResourceStringTable.ReadString(329659) + tcExchangecode.Replace("?~", ResourceStringTable.ReadString(373287)) + "') " : "";
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                    lcBooktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(330016) + tcBooktypecode.Replace("?~", ResourceStringTable.ReadString(330071)) + "') " : "";
                lcSettlement = "";
                // Block 3 leaves out the settlement filter for 11, 6, -6, 9, 206 and -206, but not
                // for 5009.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11 && Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9)
                {
                    if (Math.Abs(tnAngleselection) != 206)
                    {
                        if (tnStartsettlement == 0 && tnEndSettlement == 0)
                            lcSettlement = "";
                        else
                        {
                            if (tnStartsettlement == tnEndSettlement)
                                lcSettlement = ResourceStringTable.ReadString(373344) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                            else
                                lcSettlement = ResourceStringTable.ReadString(331383) + tnStartsettlement + ResourceStringTable.ReadString(331436) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                        }
                    }
                }
                // In block 3, equal dates close with 314563 and a range closes with 314681.
                lcDateFilter = "";
                if (Convert.ToString(tdStartdate) != string.Empty)
                {
                    if (Convert.ToString(tdEnddate) != string.Empty)
                    {
                        if (tdStartdate == tdEnddate)
                            lcDateFilter = ResourceStringTable.ReadString(330311) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        else
                            lcDateFilter = ResourceStringTable.ReadString(330695) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(373395) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                    }
                }
                // Block 3 firm filter; block 4 reuses its list form but has its own session-firm
                // fragment.
                lcFirmfilter = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331984) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331860) + tcFirmFilter.Replace("?~", ResourceStringTable.ReadString(331923)) + ") ";
                // Both stay empty through blocks 3 and 4.
                lcSeggr = string.Empty; lcDealerfilter = string.Empty;
                // lcHofilter holds the branch restriction for blocks 3 and 4; each block rebuilds
                // it.
                lcHofilter = string.Empty; lcSubbranchcli = string.Empty;
                // Same branch and client rules again, with block 3 fragments for the branch
                // conditions.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCtr = 1;
                            if (loVelmera.gaSubbranchho.Length > 75 && loVelmera.gnIndividuallogin != 1)
                            {
                                lcHofilter = ResourceStringTable.ReadString(478199);
                                lcHofilter = lcHofilter + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcHofilter += ResourceStringTable.ReadString(174503);
                            }
                            else
                            {
                                lcHofilter = " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                                {
                                    lcHofilter = lcHofilter + ResourceStringTable.ReadString(332841) + loVelmera.gaSubbranchho[lnCtr] + ResourceStringTable.ReadString(386);
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                        if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                            lcHofilter += " Or ";
                                        else
                                        {
                                            lcHofilter += ")";
                                            break;
                                        }
                                }
                            }
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                llClientsumm = true;
                                lnCtr = 0;
                                lcSubbranchcli = lcSubbranchcli + " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);

                                    if (lnCtr + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                            lcSubbranchcli += " Or ";
                                        else
                                        {
                                            lcSubbranchcli += ")";
                                            break;
                                        }
                                }
                            }
                        }
                        else
                            lcHofilter = ResourceStringTable.ReadString(332976) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                    }
                }
                // Product list for block 3; in this block it goes next to lcHofilter, not next to
                // lcCtclMain.
                if (tnEntireproduct == 0)
                    lcProductfilter = ResourceStringTable.ReadString(332495) + tcProductfilter.Replace("?~", ResourceStringTable.ReadString(332560)) + ")";
                // Block 3 starts here; fragment 478426 is shared with block 4.
                cQryhk += ResourceStringTable.ReadString(478393);
                cQryhk += ResourceStringTable.ReadString(478426);
                if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(2268720);
                    cQryhk += ResourceStringTable.ReadString(2268811);
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(2268900);
                    cQryhk += ResourceStringTable.ReadString(2268811);
                }
                // The eight extra fragments are the same ones block 2 uses above 1000.
                if (tnAngleselection > 1000)
                {
                    cQryhk += ResourceStringTable.ReadString(153676);
                    cQryhk += ResourceStringTable.ReadString(2266979);
                    cQryhk += ResourceStringTable.ReadString(2267074);
                    cQryhk += ResourceStringTable.ReadString(2267125);
                    cQryhk += ResourceStringTable.ReadString(2267250);
                    cQryhk += ResourceStringTable.ReadString(1834037);
                    cQryhk += ResourceStringTable.ReadString(2267299);
                    cQryhk += ResourceStringTable.ReadString(2267344);
                }
                // Fixed fragment ahead of the block 3 source list.
                cQryhk += ResourceStringTable.ReadString(482010);
                // The client fragment is the one block 1 uses, not the one used in block 2.
                cQryhk = cQryhk + ResourceStringTable.ReadString(2268981) + lcSeggr + (llClientsumm ? ResourceStringTable.ReadString(388548) : "");
                if (tnEntireZone == 0)
                    cQryhk += ResourceStringTable.ReadString(296763);
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    cQryhk += ResourceStringTable.ReadString(389561);
                // Block 3 orders the filters differently: date, exchange, book type and
                // settlement, then firm, caller text, branch, product and dealer.
                cQryhk = cQryhk + ResourceStringTable.ReadString(482186) + lcDateFilter + lcExchange + lcBooktype + lcSettlement;
                cQryhk = cQryhk + lcFirmfilter + tcMainstring + tcSubstring + lcHofilter + lcProductfilter + lcDealerfilter;
                // Three fixed fragments follow the filters in every mode.
                cQryhk += ResourceStringTable.ReadString(2269153);
                cQryhk += ResourceStringTable.ReadString(2269270);
                cQryhk += ResourceStringTable.ReadString(2269371);
                // Client list and financial year for block 3, wrapped by 482215.
                if (llClientsumm)
                {
                    cQryhk = cQryhk + ResourceStringTable.ReadString(482215) + lcSubbranchcli;
                    cQryhk = cQryhk + ResourceStringTable.ReadString(467608) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // The zone join here has one more fragment, 2269509, than in block 1.
                if (tnEntireZone == 0)
                {
                    cQryhk += ResourceStringTable.ReadString(348878);
                    cQryhk += ResourceStringTable.ReadString(297307);
                    cQryhk += ResourceStringTable.ReadString(297497);
                    cQryhk += ResourceStringTable.ReadString(297618);
                    cQryhk += ResourceStringTable.ReadString(2269509);
                    cQryhk = cQryhk + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                }
                // Region handling follows block 1, with 348878 used for the join.
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(389561);
                        cQryhk += ResourceStringTable.ReadString(348878);
                        cQryhk += ResourceStringTable.ReadString(297307);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    }
                }
                // Branch list for block 3.
                if (tnEntirebranch == 0)
                    cQryhk = cQryhk + ResourceStringTable.ReadString(482470) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(349127)) + "') ";
                // Fragment 358726 starts every variant of the block 3 tail.
                cQryhk += ResourceStringTable.ReadString(358726);
                // The tail choice matches block 2: 1007/1035/1055 and the 1000-plus 17/30/33 modes
                // get long tails, the plain family modes a short one, and everything else the
                // default.
                if (tnAngleselection == 1007 || tnAngleselection == 1035 || tnAngleselection == 1055)
                {
                    cQryhk += ResourceStringTable.ReadString(482533);
                    cQryhk += ResourceStringTable.ReadString(482586);
                    cQryhk += ResourceStringTable.ReadString(2269628);
                    cQryhk += ResourceStringTable.ReadString(2269645);
                    cQryhk += ResourceStringTable.ReadString(2269736);
                    cQryhk += ResourceStringTable.ReadString(2269783);
                    cQryhk += ResourceStringTable.ReadString(2269904);
                    cQryhk += ResourceStringTable.ReadString(825053);
                    cQryhk += ResourceStringTable.ReadString(2269949);
                    cQryhk += ResourceStringTable.ReadString(2269990);
                }
                else if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    // Only the 1000-plus members of the family take the long tail.
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                    {
                        cQryhk += ResourceStringTable.ReadString(379847);
                        cQryhk += ResourceStringTable.ReadString(482694);
                        cQryhk += ResourceStringTable.ReadString(378326);
                        cQryhk += ResourceStringTable.ReadString(2268384);
                        cQryhk += ResourceStringTable.ReadString(2268471);
                        cQryhk += ResourceStringTable.ReadString(2268514);
                        cQryhk += ResourceStringTable.ReadString(2268631);
                        cQryhk += ResourceStringTable.ReadString(378481);
                        cQryhk += ResourceStringTable.ReadString(2268672);
                        cQryhk += ResourceStringTable.ReadString(2268709);
                    }
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(379847);
                        cQryhk += ResourceStringTable.ReadString(482747);
                    }
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(482533);
                    cQryhk += ResourceStringTable.ReadString(482951);
                }
                // Separator before block 4.
                cQryhk += ResourceStringTable.ReadString(468292);
                // Cleared again; neither appears in block 4.
                lcSeggr = string.Empty; lcDealerfilter = string.Empty;

                // Block 4 rebuilds exchange and book type with its own fragments.
                if (string.IsNullOrWhiteSpace(tcExchangecode) == false)
                    lcExchange = tnEntireexchange == 0 ? ResourceStringTable.ReadString(295001) + tcExchangecode.Replace("?~", ResourceStringTable.ReadString(295076)) + "') " : "";
                if (string.IsNullOrWhiteSpace(tcBooktypecode) == false)
                    lcBooktype = tnEntireexchange == 0 && tnEntirebooktype == 0 ? ResourceStringTable.ReadString(295393) + tcBooktypecode.Replace("?~", ResourceStringTable.ReadString(295476)) + "') " : "";
                lcSettlement = "";
                // Block 4 applies settlement with no mode exclusions, the same as block 1.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    if (tnStartsettlement == 0 && tnEndSettlement == 0)
                        lcSettlement = "";
                    else if (tnStartsettlement == tnEndSettlement)
                        lcSettlement = ResourceStringTable.ReadString(295673) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                    else
                        lcSettlement = ResourceStringTable.ReadString(295980) + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                }
                // Block 4 firm filter: its own session-firm fragment, and block 3's list form.
                lcFirmfilter = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(296686) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(331860) + tcFirmFilter.Replace("?~", ResourceStringTable.ReadString(331923)) + ") ";
                // Block 4 reuses lcHofilter and lcSubbranchcli, so both are cleared first.
                lcHofilter = string.Empty; lcSubbranchcli = string.Empty;
                // Branch and client rules as before, with block 4 fragments for the branch
                // conditions.
                if (loVelmera.gcBranchid.Substring(0, 1) == "9")
                {
                    if (loVelmera.gcBranchid != "99")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCtr = 1;
                            if (loVelmera.gaSubbranchho.Length > 75 && loVelmera.gnIndividuallogin != 1)
                            {
                                lcHofilter = ResourceStringTable.ReadString(483063);
                                lcHofilter = lcHofilter + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcHofilter += ResourceStringTable.ReadString(174503);
                            }
                            else
                            {
                                lcHofilter = " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                                {
                                    lcHofilter = lcHofilter + ResourceStringTable.ReadString(294491) + loVelmera.gaSubbranchho[lnCtr] + ResourceStringTable.ReadString(386);
                                    if (lnCtr + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                        if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                            lcHofilter += " Or ";
                                        else
                                        {
                                            lcHofilter += ")";
                                            break;
                                        }
                                }
                            }
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                llClientsumm = true;
                                lnCtr = 0;
                                lcSubbranchcli = lcSubbranchcli + " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(529) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);
                                    else
                                        lcSubbranchcli = lcSubbranchcli + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCtr] + ResourceStringTable.ReadString(386);

                                    if (lnCtr + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                            lcSubbranchcli += " Or ";
                                        else
                                        {
                                            lcSubbranchcli += ")";
                                            break;
                                        }
                                }
                            }
                        }
                        else
                            lcHofilter = ResourceStringTable.ReadString(294672) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                    }
                }
                // Product list for block 4.
                if (tnEntireproduct == 0)
                    lcProductfilter = ResourceStringTable.ReadString(332621) + tcProductfilter.Replace("?~", ResourceStringTable.ReadString(332700)) + ")";
                // Block 4 starts here.
                cQryhk += ResourceStringTable.ReadString(483265);
                cQryhk += ResourceStringTable.ReadString(478426);
                if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(483296);
                    cQryhk += ResourceStringTable.ReadString(483403);
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(483696);
                    cQryhk += ResourceStringTable.ReadString(483403);
                }
                // Block 4's own run of extra fragments for modes above 1000.
                if (tnAngleselection > 1000)
                {
                    cQryhk += ResourceStringTable.ReadString(32787);
                    cQryhk += ResourceStringTable.ReadString(2270005);
                    cQryhk += ResourceStringTable.ReadString(2270108);
                    cQryhk += ResourceStringTable.ReadString(474435);
                    cQryhk += ResourceStringTable.ReadString(2270167);
                    cQryhk += ResourceStringTable.ReadString(422294);
                    cQryhk += ResourceStringTable.ReadString(2270224);
                    cQryhk += ResourceStringTable.ReadString(2270277);
                }
                cQryhk += ResourceStringTable.ReadString(2270332);
                // The client fragment here is 484885, specific to block 4.
                cQryhk = cQryhk + ResourceStringTable.ReadString(2270466) + (llClientsumm ? ResourceStringTable.ReadString(484885) : "");
                if (tnEntireZone == 0)
                    cQryhk += ResourceStringTable.ReadString(296763);
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    cQryhk += ResourceStringTable.ReadString(389561);
                // Block 4 does not use lcDateFilter. It always writes the start and end dates into
                // two separate conditions, even when they are equal.
                cQryhk = cQryhk + ResourceStringTable.ReadString(484916) + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                cQryhk = cQryhk + ResourceStringTable.ReadString(485023) + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                // Two fixed fragments sit between the date bounds and the remaining filters.
                cQryhk += ResourceStringTable.ReadString(2270660);
                cQryhk += ResourceStringTable.ReadString(2270790);
                // Exchange, book type, settlement and firm come first here, then the caller text,
                // branch and product.
                cQryhk = cQryhk + lcExchange + lcBooktype + lcSettlement + lcFirmfilter;
                cQryhk = cQryhk + tcMainstring + tcSubstring + lcHofilter + lcProductfilter;
                // Fixed fragment after block 4's filters.
                cQryhk += ResourceStringTable.ReadString(2270903);
                // Client list and financial year for block 4.
                if (llClientsumm)
                {
                    cQryhk = cQryhk + ResourceStringTable.ReadString(485130) + lcSubbranchcli;
                    cQryhk = cQryhk + ResourceStringTable.ReadString(467608) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                // Zone joins for block 4 use fragment 350576.
                if (tnEntireZone == 0)
                {
                    cQryhk += ResourceStringTable.ReadString(350576);
                    cQryhk += ResourceStringTable.ReadString(297307);
                    cQryhk += ResourceStringTable.ReadString(297497);
                    cQryhk += ResourceStringTable.ReadString(297618);
                    cQryhk = cQryhk + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(389561);
                        cQryhk += ResourceStringTable.ReadString(350576);
                        cQryhk += ResourceStringTable.ReadString(297307);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    }
                }
                // Branch list for block 4.
                if (tnEntirebranch == 0)
                    cQryhk = cQryhk + ResourceStringTable.ReadString(485429) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(350857)) + "') ";
                // The block 4 tail follows the same three-way split as blocks 2 and 3, with its
                // own fragments.
                if (tnAngleselection == 1007 || tnAngleselection == 1035 || tnAngleselection == 1055)
                {
                    cQryhk += ResourceStringTable.ReadString(358726);
                    cQryhk += ResourceStringTable.ReadString(358747);
                    cQryhk += ResourceStringTable.ReadString(485500);
                    cQryhk += ResourceStringTable.ReadString(777809);
                    cQryhk += ResourceStringTable.ReadString(2271053);
                    cQryhk += ResourceStringTable.ReadString(2271150);
                    cQryhk += ResourceStringTable.ReadString(2271203);
                    cQryhk += ResourceStringTable.ReadString(2271330);
                    cQryhk += ResourceStringTable.ReadString(1055853);
                    cQryhk += ResourceStringTable.ReadString(2271381);
                    cQryhk += ResourceStringTable.ReadString(1788449);
                }
                else if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                    {
                        cQryhk += ResourceStringTable.ReadString(358726);
                        cQryhk += ResourceStringTable.ReadString(485579);
                        cQryhk += ResourceStringTable.ReadString(485652);
                        cQryhk += ResourceStringTable.ReadString(24933);
                        cQryhk += ResourceStringTable.ReadString(2271428);
                        cQryhk += ResourceStringTable.ReadString(2271527);
                        cQryhk += ResourceStringTable.ReadString(2271582);
                        cQryhk += ResourceStringTable.ReadString(2271712);
                        cQryhk += ResourceStringTable.ReadString(30386);
                        cQryhk += ResourceStringTable.ReadString(2271765);
                        cQryhk += ResourceStringTable.ReadString(1052420);
                    }
                    else
                    {
                        cQryhk += ResourceStringTable.ReadString(358726);
                        cQryhk += ResourceStringTable.ReadString(485579);
                        cQryhk += ResourceStringTable.ReadString(485808);
                    }
                }
                else
                {
                    cQryhk += ResourceStringTable.ReadString(358726);
                    cQryhk += ResourceStringTable.ReadString(358747);
                    cQryhk += ResourceStringTable.ReadString(486118);
                }
                // Closes the grouping that the outer fragments below build on.
                cQryhk += ")";

                // The first outer fragment is chosen by mode family. Plain 30 adds one more
                // fragment than 1030.
                if (tnAngleselection == 17 || tnAngleselection == 1017)
                    cQryhk += ResourceStringTable.ReadString(486195);
                else if (tnAngleselection == 30 || tnAngleselection == 1030)
                {
                    cQryhk += ResourceStringTable.ReadString(486707);
                    if (tnAngleselection == 30)
                        cQryhk += ResourceStringTable.ReadString(2271814);
                }
                else if (tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(486810);
                    cQryhk += ResourceStringTable.ReadString(2271974);
                }
                else if (tnAngleselection == 55 || tnAngleselection == 1055)
                    cQryhk += ResourceStringTable.ReadString(2272077);
                else if (tnAngleselection == 35 || tnAngleselection == 1035)
                    cQryhk += ResourceStringTable.ReadString(488375);
                else
                    cQryhk += ResourceStringTable.ReadString(487149);
                // Every 1000-plus mode adds fragment 488480 here.
                if (tnAngleselection > 1000)
                    cQryhk += ResourceStringTable.ReadString(488480);

                // 30/1030 add three fragments and 33/1033 add one. 55, 255, 1055 and 1255 share a
                // seven-fragment run with 35, 235, 1035 and 1235, differing only in the first
                // fragment.
                if (tnAngleselection == 30 || tnAngleselection == 1030)
                {
                    cQryhk += ResourceStringTable.ReadString(488827);
                    cQryhk += ResourceStringTable.ReadString(488959);
                    cQryhk += ResourceStringTable.ReadString(489086);
                }
                else if (tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(489086);
                }
                else if (tnAngleselection == 55 || tnAngleselection == 255 || tnAngleselection == 1055 || tnAngleselection == 1255)
                {
                    // Only the first fragment of this run differs from the 35 family below.
                    cQryhk += ResourceStringTable.ReadString(2272219);
                    cQryhk += ResourceStringTable.ReadString(489328);
                    cQryhk += ResourceStringTable.ReadString(488827);
                    cQryhk += ResourceStringTable.ReadString(488959);
                    cQryhk += ResourceStringTable.ReadString(489086);
                    cQryhk += ResourceStringTable.ReadString(489842);
                    cQryhk += ResourceStringTable.ReadString(489571);
                }
                else if (tnAngleselection == 35 || tnAngleselection == 235 || tnAngleselection == 1035 || tnAngleselection == 1235)
                {
                    cQryhk += ResourceStringTable.ReadString(490240);
                    cQryhk += ResourceStringTable.ReadString(489328);
                    cQryhk += ResourceStringTable.ReadString(488827);
                    cQryhk += ResourceStringTable.ReadString(488959);
                    cQryhk += ResourceStringTable.ReadString(489086);
                    cQryhk += ResourceStringTable.ReadString(489842);
                    cQryhk += ResourceStringTable.ReadString(489571);
                }
                else
                {
                    // Default modes, 17 and 1017 included, add these five fragments. The long run
                    // that follows is skipped for 17 and 1017.
                    cQryhk += ResourceStringTable.ReadString(490355);
                    cQryhk += ResourceStringTable.ReadString(490468);
                    cQryhk += ResourceStringTable.ReadString(490581);
                    cQryhk += ResourceStringTable.ReadString(490690);
                    cQryhk += ResourceStringTable.ReadString(490799);
                    // 17 and 1017 reach this branch but stop before the long run.
                    if (tnAngleselection != 17 && tnAngleselection != 1017)
                    {
                        cQryhk += ResourceStringTable.ReadString(490900);
                        cQryhk += ResourceStringTable.ReadString(491007);
                        cQryhk += ResourceStringTable.ReadString(491100);
                        cQryhk += ResourceStringTable.ReadString(491193);
                        cQryhk += ResourceStringTable.ReadString(491292);
                        cQryhk += ResourceStringTable.ReadString(491395);
                        cQryhk += ResourceStringTable.ReadString(491492);
                        cQryhk += ResourceStringTable.ReadString(491593);
                        cQryhk += ResourceStringTable.ReadString(491704);
                        cQryhk += ResourceStringTable.ReadString(491823);
                        cQryhk += ResourceStringTable.ReadString(492667);
                        cQryhk += ResourceStringTable.ReadString(492778);
                        cQryhk += ResourceStringTable.ReadString(492934);
                        cQryhk += ResourceStringTable.ReadString(492975);
                        cQryhk += ResourceStringTable.ReadString(493072);
                        cQryhk += ResourceStringTable.ReadString(493161);
                        cQryhk += ResourceStringTable.ReadString(493291);
                        cQryhk += ResourceStringTable.ReadString(493374);
                        cQryhk += ResourceStringTable.ReadString(493574);
                        cQryhk += ResourceStringTable.ReadString(493667);
                        cQryhk += ResourceStringTable.ReadString(493758);
                        cQryhk += ResourceStringTable.ReadString(493831);
                        cQryhk += ResourceStringTable.ReadString(493938);
                        cQryhk += ResourceStringTable.ReadString(27857);
                        cQryhk += ResourceStringTable.ReadString(494027);
                        cQryhk += ResourceStringTable.ReadString(494100);
                    }
                }
                // These five fragments are shared by every mode.
                cQryhk += ResourceStringTable.ReadString(496985);
                cQryhk += ResourceStringTable.ReadString(497732);
                cQryhk += ResourceStringTable.ReadString(2272369);
                cQryhk += ResourceStringTable.ReadString(2272535);
                cQryhk += ResourceStringTable.ReadString(518497);

                // The final part splits into the 17/30/33 family and the rest. The family's tail
                // filters on zone and region only, while the rest also filters on branch.
                if (tnAngleselection == 17 || tnAngleselection == 1017 || tnAngleselection == 30 || tnAngleselection == 1030 || tnAngleselection == 33 || tnAngleselection == 1033)
                {
                    cQryhk += ResourceStringTable.ReadString(518544);
                    cQryhk += ResourceStringTable.ReadString(518619);
                    cQryhk += ResourceStringTable.ReadString(518751);
                    // The three fragments controlled by this test are added only for 1017, 1030
                    // and 1033; the plain modes skip them.
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                        cQryhk += ResourceStringTable.ReadString(518878);
                    cQryhk += ResourceStringTable.ReadString(518995);
                    cQryhk += ResourceStringTable.ReadString(519076);
                    cQryhk += ResourceStringTable.ReadString(519278);
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                        cQryhk += ResourceStringTable.ReadString(519474);
                    cQryhk += ResourceStringTable.ReadString(519656);
                    cQryhk += ResourceStringTable.ReadString(519735);
                    cQryhk += ResourceStringTable.ReadString(519985);
                    if (tnAngleselection == 1017 || tnAngleselection == 1030 || tnAngleselection == 1033)
                        cQryhk += ResourceStringTable.ReadString(520229);
                    // tcTagtype is trimmed and compared with fragment 17217. A different value
                    // adds 2272683, and a match adds 520455. A null tcTagtype throws here, and the
                    // caller gets null.
                    if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                        cQryhk += ResourceStringTable.ReadString(2272683);
                    else
                        cQryhk += ResourceStringTable.ReadString(520455);
                    cQryhk += ResourceStringTable.ReadString(520538);
                    cQryhk += ResourceStringTable.ReadString(520818);
                    // When the tag type differs from 17217, it adds one of two more fragments if
                    // it equals 2272756 or 2272844; any other value adds nothing.
                    if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                    {
                        if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                            cQryhk += ResourceStringTable.ReadString(2272763);
                        else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                            cQryhk += ResourceStringTable.ReadString(2272851);
                    }
                    // Six fixed fragments are shared by every outer branch that handles the tag
                    // type.
                    cQryhk += ResourceStringTable.ReadString(521104);
                    cQryhk += ResourceStringTable.ReadString(15033);
                    cQryhk += ResourceStringTable.ReadString(15165);
                    cQryhk += ResourceStringTable.ReadString(521223);
                    cQryhk += ResourceStringTable.ReadString(15397);
                    cQryhk += ResourceStringTable.ReadString(15547);
                    cQryhk += ResourceStringTable.ReadString(521338);
                    // The family tail reuses the zone and region list wrappers; it has no branch
                    // list.
                    if (tnEntireZone == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                    if (tnEntireregion == 0)
                        cQryhk = cQryhk + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                    // Each family member ends with its own fragment pair around 290793. The
                    // 1000-plus variant also adds 521562, as in the branches below.
                    if (tnAngleselection == 30 || tnAngleselection == 1030)
                    {
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(521499);
                        if (tnAngleselection == 30)
                            cQryhk += ResourceStringTable.ReadString(2272934);
                        if (tnAngleselection == 1030)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        cQryhk += ResourceStringTable.ReadString(521766);
                    }
                    else if (tnAngleselection == 33 || tnAngleselection == 1033)
                    {
                        // 33 and 1033 put fragment 2273055 before the shared 521499.
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(2273055);
                        cQryhk += ResourceStringTable.ReadString(521499);
                        if (tnAngleselection == 1033)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        cQryhk += ResourceStringTable.ReadString(521839);
                    }
                    else
                    {
                        // Only 17 and 1017 reach this branch, since the outer test admits just the
                        // family.
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(521910);
                        if (tnAngleselection == 1017)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        cQryhk += ResourceStringTable.ReadString(522136);
                    }
                }
                else
                {
                    // Non-family modes build their tail from the same skeleton with different
                    // middle fragments.
                    cQryhk += ResourceStringTable.ReadString(518544);
                    cQryhk += ResourceStringTable.ReadString(523685);
                    cQryhk += ResourceStringTable.ReadString(518751);
                    // 1007, 1055 and 1035 add the same three extra fragments that the 1000-plus
                    // family modes add.
                    if (tnAngleselection == 1007 || tnAngleselection == 1055 || tnAngleselection == 1035)
                        cQryhk += ResourceStringTable.ReadString(518878);
                    cQryhk += ResourceStringTable.ReadString(518995);
                    cQryhk += ResourceStringTable.ReadString(523915);
                    cQryhk += ResourceStringTable.ReadString(519278);
                    if (tnAngleselection == 1007 || tnAngleselection == 1055 || tnAngleselection == 1035)
                        cQryhk += ResourceStringTable.ReadString(519474);
                    cQryhk += ResourceStringTable.ReadString(519656);
                    cQryhk += ResourceStringTable.ReadString(524275);
                    cQryhk += ResourceStringTable.ReadString(519985);
                    if (tnAngleselection == 1007 || tnAngleselection == 1055 || tnAngleselection == 1035)
                        cQryhk += ResourceStringTable.ReadString(520229);
                    // 55/1055 and 35/1035 differ from the default only in three middle fragments
                    // and their closing pair; the default also carries three financial-year
                    // conditions.
                    if (tnAngleselection == 55 || tnAngleselection == 1055)
                    {
                        cQryhk += ResourceStringTable.ReadString(525553);
                        cQryhk += ResourceStringTable.ReadString(525636);
                        cQryhk += ResourceStringTable.ReadString(525916);
                        cQryhk += ResourceStringTable.ReadString(527505);
                        cQryhk += ResourceStringTable.ReadString(527616);
                        cQryhk += ResourceStringTable.ReadString(527743);
                        // Same tag type handling as the family branch.
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                            cQryhk += ResourceStringTable.ReadString(2272683);
                        else
                            cQryhk += ResourceStringTable.ReadString(520455);
                        cQryhk += ResourceStringTable.ReadString(14700);
                        cQryhk += ResourceStringTable.ReadString(14811);
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                        {
                            if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                                cQryhk += ResourceStringTable.ReadString(2272763);
                            else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                                cQryhk += ResourceStringTable.ReadString(2272851);
                        }
                        cQryhk += ResourceStringTable.ReadString(521104);
                        cQryhk += ResourceStringTable.ReadString(15033);
                        cQryhk += ResourceStringTable.ReadString(15165);
                        cQryhk += ResourceStringTable.ReadString(521223);
                        cQryhk += ResourceStringTable.ReadString(15397);
                        cQryhk += ResourceStringTable.ReadString(15547);
                        // Fragment 526681 binds the session financial year into the 55/1055 tail.
                        cQryhk = cQryhk + ResourceStringTable.ReadString(526681) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        if (tnEntireZone == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                        if (tnEntireregion == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                        // Branch filtering appears in the non-family tails, which add zone, region
                        // and branch lists in turn.
                        if (tnEntirebranch == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(526746) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(298008)) + "') ";
                        // Closing pair for 55/1055. As in the other branches, the 1000-plus
                        // variant adds 521562 before 290793.
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(527889);
                        if (tnAngleselection == 1055 || tnAngleselection == 1255)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        cQryhk += ResourceStringTable.ReadString(527982);
                    }
                    else if (tnAngleselection == 35 || tnAngleselection == 1035)
                    {
                        // 35/1035 share their first three fragments with 55/1055.
                        cQryhk += ResourceStringTable.ReadString(525553);
                        cQryhk += ResourceStringTable.ReadString(525636);
                        cQryhk += ResourceStringTable.ReadString(525916);
                        cQryhk += ResourceStringTable.ReadString(528786);
                        cQryhk += ResourceStringTable.ReadString(528855);
                        cQryhk += ResourceStringTable.ReadString(528966);
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                            cQryhk += ResourceStringTable.ReadString(2272683);
                        else
                            cQryhk += ResourceStringTable.ReadString(520455);
                        cQryhk += ResourceStringTable.ReadString(529073);
                        cQryhk += ResourceStringTable.ReadString(529184);
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                        {
                            if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                                cQryhk += ResourceStringTable.ReadString(2272763);
                            else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                                cQryhk += ResourceStringTable.ReadString(2272851);
                        }
                        cQryhk += ResourceStringTable.ReadString(521104);
                        cQryhk += ResourceStringTable.ReadString(15033);
                        cQryhk += ResourceStringTable.ReadString(15165);
                        cQryhk += ResourceStringTable.ReadString(521223);
                        cQryhk += ResourceStringTable.ReadString(15397);
                        cQryhk += ResourceStringTable.ReadString(15547);
                        // The financial year from the session enters this tail through fragment
                        // 526681.
                        cQryhk = cQryhk + ResourceStringTable.ReadString(526681) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        if (tnEntireZone == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                        if (tnEntireregion == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                        if (tnEntirebranch == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(526746) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(298008)) + "') ";
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(529287);
                        // 1035 adds 521562 and plain 35 does not.
                        if (tnAngleselection == 1035)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        cQryhk += ResourceStringTable.ReadString(529352);
                    }
                    else
                    {
                        // Every mode not named above ends here, including 7, 1007 and any unlisted
                        // value.
                        cQryhk += ResourceStringTable.ReadString(525553);
                        cQryhk += ResourceStringTable.ReadString(525636);
                        cQryhk += ResourceStringTable.ReadString(525916);
                        cQryhk += ResourceStringTable.ReadString(530499);
                        cQryhk += ResourceStringTable.ReadString(530639);
                        // The default tail puts the session financial year into three conditions
                        // before the shared one.
                        cQryhk = cQryhk + ResourceStringTable.ReadString(530947) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        cQryhk += ResourceStringTable.ReadString(531062);
                        cQryhk += ResourceStringTable.ReadString(531348);
                        cQryhk += ResourceStringTable.ReadString(531439);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(531723) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        cQryhk += ResourceStringTable.ReadString(531814);
                        cQryhk += ResourceStringTable.ReadString(532076);
                        cQryhk += ResourceStringTable.ReadString(532208);
                        cQryhk = cQryhk + ResourceStringTable.ReadString(532514) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        cQryhk += ResourceStringTable.ReadString(532625);
                        // Same tag type rule, so the default tail also needs tcTagtype non-null.
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                            cQryhk += ResourceStringTable.ReadString(2272683);
                        else
                            cQryhk += ResourceStringTable.ReadString(520455);
                        cQryhk += ResourceStringTable.ReadString(14700);
                        cQryhk += ResourceStringTable.ReadString(14811);
                        if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                        {
                            if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                                cQryhk += ResourceStringTable.ReadString(2272763);
                            else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                                cQryhk += ResourceStringTable.ReadString(2272851);
                        }
                        cQryhk += ResourceStringTable.ReadString(521104);
                        cQryhk += ResourceStringTable.ReadString(15033);
                        cQryhk += ResourceStringTable.ReadString(15165);
                        cQryhk += ResourceStringTable.ReadString(521223);
                        cQryhk += ResourceStringTable.ReadString(15397);
                        cQryhk += ResourceStringTable.ReadString(15547);
                        // As in the other branches, the financial year follows the shared six
                        // fragments.
                        cQryhk = cQryhk + ResourceStringTable.ReadString(526681) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        if (tnEntireZone == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521367) + tcZonefilter.Replace("?~", ResourceStringTable.ReadString(297784)) + "') ";
                        if (tnEntireregion == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(521432) + tcRegionfilter.Replace("?~", ResourceStringTable.ReadString(297906)) + "') ";
                        if (tnEntirebranch == 0)
                            cQryhk = cQryhk + ResourceStringTable.ReadString(526746) + tcBranchfilter.Replace("?~", ResourceStringTable.ReadString(298008)) + "') ";
                        cQryhk += ResourceStringTable.ReadString(343987);
                        cQryhk += ResourceStringTable.ReadString(525292);
                        // Only 1007 adds 521562 in the default tail; other 1000-plus values that
                        // fall here do not.
                        if (tnAngleselection == 1007)
                            cQryhk += ResourceStringTable.ReadString(521562);
                        cQryhk += ResourceStringTable.ReadString(290793);
                        // The last fragment of the statement in the default case.
                        cQryhk += ResourceStringTable.ReadString(533199);
                    }
                }

                // The adapter goes into the shared loVelmera.moDataadapter and uses loVelmera's
                // connection; no parameters are bound, so every value is already in the text.
                loVelmera.moDataadapter = new OracleDataAdapter(cQryhk, loVelmera.gcConn);
                // Rows and columns go into the table created at the start; no match gives an empty
                // table.
                loVelmera.moDataadapter.Fill(loDatatable);
                // The row count goes into loVelmera.gcErrormessage, which also carries failure
                // text; the return value, not the message, shows success.
                loVelmera.gcErrormessage = "Following rows are fetched - " + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 unless a line number is parsed below.
                lnLinenumber = 0;
                // The search pattern is a table fragment; a match at index 0 does not count.
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Text is taken from a fixed offset of 6 past the first occurrence of
                        // fragment 16704, so the number is expected right after that marker.
                        string lcLine = ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                        // Only leading digits count. Example: remaining text "1582" followed by a
                        // line break gives 1582, and text starting with a non-digit leaves 0.
                        Match loLine = Regex.Match(lcLine, @"^\d+");
                        if (loLine.Success)
                            lnLinenumber = Convert.ToInt32(loLine.Value);
                    }

                // The message names this method and the parsed line; it replaces the text in
                // loVelmera.gcErrormessage.
                loVelmera.gcErrormessage = "Source of error: " + ex.Message + Environment.NewLine + " Function - " + MethodBase.GetCurrentMethod().Name + "; LineNo. " + lnLinenumber;
                // Closing the shared connection makes later calls on the same loVelmera return
                // null at the first check until it is reopened.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // Logging goes through loVelmera with the literal label "Stacktrace: ", the user
                // id run together with the login IP, and cQryhk as far as it was built.
                loVelmera.WriteToErrorLog("Stacktrace: ", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, cQryhk);
                // Null is the only failure signal to callers; the details stay in
                // loVelmera.gcErrormessage.
                loDatatable = null;
                return loDatatable;
            }
        }
    }
}
