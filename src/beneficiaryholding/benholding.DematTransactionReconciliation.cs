/*
 * Builds one long SQL statement out of ResourceStringTable fragments, runs it through an
 * OracleDataAdapter on the shared lobranomex connection, and returns the rows as a DataTable, or
 * null on any failure. It first checks that the caller left lobranomex.gcConn open and that a
 * 64-bit OS is running a 64-bit process. Next it derives branch and group filter text from
 * lobranomex's branch arrays and flags. tnAngleselection then picks one of two statement layouts,
 * each mixing the firm number, the caller's filters, the date window and the financial year. Every
 * path past the open-connection check closes the connection, and both results and errors are
 * reported through lobranomex.gcErrormessage.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Reflection;
using Oracle.DataAccess.Client;
using System.Security.Cryptography;
using Chilkat;
using System.Text.RegularExpressions;
using Brokerage;

namespace beneficiaryholding
{
    public partial class benholding
    {
        /// <summary>
        /// Returns the filled table on success and null on every failure, so callers must test for
        /// null and read lobranomex.gcErrormessage for the reason. The beneficiary, scrip and demat
        /// filter strings are concatenated into the statement text, and the code adds no separator
        /// of its own around them. lobranomex supplies the open connection, firm number, financial
        /// year and branch settings, and it receives the adapter and the status message.
        /// </summary>
        public DataTable DematTransactionReconciliation(
            int tnAngleselection, DateTime tdStartdate, DateTime tdEnddate,
            Velmera.branomex lobranomex,
            string tcBeneficiaryfilter, string tcScripfilter, string tcDematfilter
            )
        {
            // Declared outside the try block so the catch handler can pass whatever statement text
            // was built so far to WriteToErrorLog. If the failure happens while the branch filters
            // are being built, the logged text is still empty.
            string lcSqlstatement = string.Empty;

            // Any exception thrown below, whether from filter building, the string table or the
            // database fill, is caught by the single handler. That handler turns it into a
            // message, closes the connection and returns null.
            try
            {
                // Precondition: the caller must open lobranomex.gcConn before calling. When it is
                // not open, the method returns null at once with string table entry 1 as the
                // message and nothing else runs.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // On a 64-bit OS the method refuses to run in a 32-bit process: it closes the
                // connection and returns null with string table entry 205 as the message. On a
                // 32-bit OS the inner check is skipped, so a 32-bit process proceeds there.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        lobranomex.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (lobranomex.gcConn.State == ConnectionState.Open)
                        {
                            lobranomex.gcConn.Close();
                        }

                        return null;
                    }
                }

                // Created before the filters are built so that Fill can load straight into it. It
                // is returned only when the fill succeeds.
                DataTable lotable = new DataTable();

                // Both filters default to empty strings. When the branch condition below is false
                // they stay empty, and because they are only ever concatenated, the statement then
                // gets no branch or group text at all.
                string lcBranchFilter = "";
                string lcGroupFilter = "";
                //Cascade to Subuser Branches
                if (
                     lobranomex.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326) &&
                     lobranomex.gcBranchid != ResourceStringTable.ReadString(329)
                   )
                {
                    // Reached only when the first character of gcBranchid equals string table
                    // entry 326 and gcBranchid as a whole differs from entry 329. With gnSubho
                    // equal to 1, the filter lists gaSubbranchho entries in order, stopping before
                    // the first blank entry after index 0, and may add a group filter. Any other
                    // gnSubho value wraps the single gcBranchcode instead and leaves lcGroupFilter
                    // empty.
                    if (lobranomex.gnSubho == 1)
                    {
                        // One counter serves both loops. The second loop resets it to 0 in its own
                        // initializer, so the value left by the first loop's break does not carry
                        // over.
                        int lnCounterbranch = 0;

                        // Opening fragment, written once before any branch entries. The fragment
                        // from entry 400 is written later inside the loop when it meets a blank
                        // entry.
                        lcBranchFilter += ResourceStringTable.ReadString(340);
                        // Bounded by the full array length, but the look-ahead test below normally
                        // ends the walk earlier at the first blank entry.
                        for (lnCounterbranch = 0; lnCounterbranch <= lobranomex.gaSubbranchho.Length - 1; lnCounterbranch++)
                        {
                            // Each entry goes through Convert.ToString and is placed between the
                            // fragments from entries 355 and 386, in array order.
                            lcBranchFilter += ResourceStringTable.ReadString(355) + System.Convert.ToString(lobranomex.gaSubbranchho[lnCounterbranch]) + ResourceStringTable.ReadString(386);

                            // Looks one entry ahead to choose what follows the current one. With
                            // gaSubbranchho = {"A", "B", " "}: index 0 writes A, sees non-blank B
                            // and adds entry 391; index 1 writes B, sees the blank third entry,
                            // adds entry 400 and stops. The result is entry 340, wrapped A, 391,
                            // wrapped B, 400.
                            if (lnCounterbranch + 1 <= lobranomex.gaSubbranchho.Length - 1)
                            {
                                // Trim makes an entry of only spaces count as blank, so padding
                                // such as " " ends the list the same way "" does.
                                if (lobranomex.gaSubbranchho[lnCounterbranch + 1].Trim() != string.Empty)
                                {
                                    //Proceed to next element
                                    lcBranchFilter += ResourceStringTable.ReadString(391);
                                }
                                else
                                {
                                    //End of string array
                                    lcBranchFilter += ResourceStringTable.ReadString(400);
                                    // Stopping here means entries after the first blank one are
                                    // ignored even if some later ones are non-blank, so the array
                                    // can carry blank padding past its used length.
                                    break;
                                }
                            }
                        }//for (lnCounterbranch = 0; lnCounterbranch <= lobranomex.gaSubbranchho.Length - 1; lnCounterbranch++)

                        // The group filter is built only when at least one of the seven flags
                        // equals 1. The flags are compared to 1 exactly, so values such as 2 or -1
                        // count as off. Because of this guard, the final else inside the loop can
                        // only be reached with gnRelationshipfilter equal to 1.
                        if (
                            lobranomex.gnFamilyfilter == 1 ||
                            lobranomex.gnSubFamilyfilter == 1 ||
                            lobranomex.gnDealerfilter == 1 ||
                            lobranomex.gnTeamleaderfilter == 1 ||
                            lobranomex.gnIntroducerfilter == 1 ||
                            lobranomex.gnRelationshipfilter == 1 ||
                            lobranomex.gnCurDealerfilter == 1
                          )
                        {
                            // Opening fragment for the group list, written once. Wherever the
                            // filters are used, lcGroupFilter is appended right after
                            // lcBranchFilter, so it extends the branch text rather than replacing
                            // it.
                            lcGroupFilter += ResourceStringTable.ReadString(403);

                            // Walks gaSubbranchcode, not gaSubbranchho, so the group list can
                            // differ in length from the branch list. The flags do not change
                            // inside the loop, so every element gets the same prefix, chosen by
                            // the if-else chain below.
                            for (lnCounterbranch = 0; lnCounterbranch <= lobranomex.gaSubbranchcode.Length - 1; lnCounterbranch++)
                            {
                                // Precedence when several flags are 1: gnFamilyfilter, then
                                // gnSubFamilyfilter, gnDealerfilter, gnCurDealerfilter,
                                // gnTeamleaderfilter, gnIntroducerfilter and finally
                                // gnRelationshipfilter. Example: gnDealerfilter = 1 together with
                                // gnCurDealerfilter = 1 uses the entry 488 prefix, never entry
                                // 529.
                                if (lobranomex.gnFamilyfilter == 1)
                                {
                                    lcGroupFilter += ResourceStringTable.ReadString(416) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnFamilyFilter == 1)
                                else if (lobranomex.gnSubFamilyfilter == 1)
                                {
                                    // Reached only when gnFamilyfilter is not 1. Every variant
                                    // ends with the same entry 386 suffix, so only the prefix
                                    // entry distinguishes the flags.
                                    lcGroupFilter += ResourceStringTable.ReadString(449) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnSubFamilyFilter == 1)
                                else if (lobranomex.gnDealerfilter == 1)
                                {
                                    lcGroupFilter += ResourceStringTable.ReadString(488) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnDealerFilter == 1)
                                else if (lobranomex.gnCurDealerfilter == 1)
                                {
                                    // gnCurDealerfilter is tested before gnTeamleaderfilter here,
                                    // although the guarding condition lists it last. The order of
                                    // this chain, not the order in the guard, decides which prefix
                                    // wins.
                                    lcGroupFilter += ResourceStringTable.ReadString(529) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnCurDealerFilter == 1)
                                else if (lobranomex.gnTeamleaderfilter == 1)
                                {
                                    lcGroupFilter += ResourceStringTable.ReadString(578) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnTeamLeaderFilter == 1)
                                else if (lobranomex.gnIntroducerfilter == 1)
                                {
                                    lcGroupFilter += ResourceStringTable.ReadString(621) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnIntroducerFilter == 1)
                                else
                                {
                                    // Serves gnRelationshipfilter: the guard ensures one of the
                                    // seven flags is 1, and the six earlier tests rule out all the
                                    // others.
                                    lcGroupFilter += ResourceStringTable.ReadString(672) + System.Convert.ToString(lobranomex.gaSubbranchcode[lnCounterbranch]) + ResourceStringTable.ReadString(386);
                                } //if (lobranomex.gnRelationshipFilter == 1)

                                // Same look-ahead rule as the branch loop: a non-blank next code
                                // adds entry 391, while a blank one adds entry 400 and ends the
                                // list.
                                if (lnCounterbranch + 1 <= lobranomex.gaSubbranchcode.Length - 1)
                                {
                                    if (lobranomex.gaSubbranchcode[lnCounterbranch + 1].Trim() != string.Empty)
                                    {
                                        //Proceed to next element
                                        lcGroupFilter += ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        //End of string array
                                        lcGroupFilter += ResourceStringTable.ReadString(400);
                                        // Codes after the first blank one are dropped, the same
                                        // handling of blank padding as in the branch list.
                                        break;
                                    }
                                }
                            }//for (lnCounterbranch = 0; lnCounterbranch <= lobranomex.gaSubbranchcode.Length - 1; lnCounterbranch++)

                        }//if (
                    }//if (lobranomex.gnSubHO == 1)
                    else
                    {
                        // Single-branch case: gcBranchcode alone is wrapped in entries 727 and
                        // 386. lcGroupFilter stays empty because the group flags are only
                        // consulted when gnSubho equals 1.
                        lcBranchFilter = ResourceStringTable.ReadString(727) + lobranomex.gcBranchcode + ResourceStringTable.ReadString(386);
                    } //if (lobranomex.gnSubHO == 1)
                }//if (lobranomex.gcBranchid

                // Makes sure the statement starts empty before the layout is chosen. From here on
                // it only grows by concatenation, in a fixed order.
                lcSqlstatement = string.Empty;

                // Exactly 1 selects the first layout, and every other value, including 0 and
                // negatives, falls to the else layout. Both layouts share the same opening
                // fourteen fragments and the same closing three, so edits to those must be made in
                // both places.
                if (tnAngleselection == 1)
                {
                    // The fragments are appended in a fixed order and the resulting text is sent
                    // unchanged to the adapter. Reordering, adding or dropping an entry here
                    // therefore changes the statement itself, whose text lives in
                    // ResourceStringTable rather than in this method.
                    lcSqlstatement += ResourceStringTable.ReadString(97379);
                    lcSqlstatement += ResourceStringTable.ReadString(1204);
                    lcSqlstatement += ResourceStringTable.ReadString(97414);
                    lcSqlstatement += ResourceStringTable.ReadString(97489);
                    lcSqlstatement += ResourceStringTable.ReadString(97556);
                    lcSqlstatement += ResourceStringTable.ReadString(97627);
                    lcSqlstatement += ResourceStringTable.ReadString(1370);
                    lcSqlstatement += ResourceStringTable.ReadString(1287);
                    lcSqlstatement += ResourceStringTable.ReadString(97706);
                    lcSqlstatement += ResourceStringTable.ReadString(97791);
                    lcSqlstatement += ResourceStringTable.ReadString(97876);
                    lcSqlstatement += ResourceStringTable.ReadString(97959);
                    lcSqlstatement += ResourceStringTable.ReadString(1465);
                    lcSqlstatement += ResourceStringTable.ReadString(98034);
                    // From here the first layout diverges from the else layout, which continues
                    // with entries 101831 and 103098 at this point instead.
                    lcSqlstatement += ResourceStringTable.ReadString(98131);
                    lcSqlstatement += ResourceStringTable.ReadString(98182);
                    lcSqlstatement += ResourceStringTable.ReadString(98255);
                    lcSqlstatement += ResourceStringTable.ReadString(98372);
                    lcSqlstatement += ResourceStringTable.ReadString(98493);
                    lcSqlstatement += ResourceStringTable.ReadString(98604);
                    lcSqlstatement += ResourceStringTable.ReadString(98740);
                    lcSqlstatement += ResourceStringTable.ReadString(98872);
                    lcSqlstatement += ResourceStringTable.ReadString(99012);
                    lcSqlstatement += ResourceStringTable.ReadString(99152);
                    lcSqlstatement += ResourceStringTable.ReadString(99320);
                    lcSqlstatement += ResourceStringTable.ReadString(99488);
                    lcSqlstatement += ResourceStringTable.ReadString(99557);
                    lcSqlstatement += ResourceStringTable.ReadString(99691);
                    lcSqlstatement += ResourceStringTable.ReadString(99814);
                    // First firm condition: gcFirmnumber, then entry 386, then tcBeneficiaryfilter
                    // unchanged. Unlike the else layout, no branch or group filter is added here;
                    // they come a few fragments later, after entry 100335.
                    lcSqlstatement += ResourceStringTable.ReadString(99929) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcBeneficiaryfilter;
                    lcSqlstatement += ResourceStringTable.ReadString(99988);
                    lcSqlstatement += ResourceStringTable.ReadString(100057);
                    lcSqlstatement += ResourceStringTable.ReadString(100130);
                    lcSqlstatement += ResourceStringTable.ReadString(100203);
                    // Date window for this segment: the end date is written before the start date.
                    // Both use the format from entry 6135 with InvariantCulture, so the output
                    // does not depend on the machine's regional settings, and both are followed by
                    // entry 6156.
                    lcSqlstatement += ResourceStringTable.ReadString(22745) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(22664) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    // The scrip condition is optional. A null or empty tcScripfilter adds nothing,
                    // and the statement continues directly with entry 100278.
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        // Every occurrence of entry 809 in tcScripfilter is replaced with entry
                        // 16936, and the result is wrapped between entries 16891 and 1158. Other
                        // segments use a different prefix or replacement for this same filter, so
                        // any change to scrip handling must be repeated in each of them.
                        lcSqlstatement += ResourceStringTable.ReadString(16891) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(100278);
                    // In this layout, the branch and group filters follow entry 100335 in the
                    // first segment. The second segment appends entry 100335 bare, because its
                    // filters are attached to its firm condition instead.
                    lcSqlstatement += ResourceStringTable.ReadString(100335) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(100388);
                    lcSqlstatement += ResourceStringTable.ReadString(100437);
                    lcSqlstatement += ResourceStringTable.ReadString(100488);
                    lcSqlstatement += ResourceStringTable.ReadString(100543);
                    lcSqlstatement += ResourceStringTable.ReadString(100606);
                    lcSqlstatement += ResourceStringTable.ReadString(100663);
                    lcSqlstatement += ResourceStringTable.ReadString(100728);
                    lcSqlstatement += ResourceStringTable.ReadString(100785);
                    lcSqlstatement += ResourceStringTable.ReadString(100838);
                    lcSqlstatement += ResourceStringTable.ReadString(100889);
                    lcSqlstatement += ResourceStringTable.ReadString(100914);
                    lcSqlstatement += ResourceStringTable.ReadString(100989);
                    lcSqlstatement += ResourceStringTable.ReadString(101058);
                    lcSqlstatement += ResourceStringTable.ReadString(101119);
                    lcSqlstatement += ResourceStringTable.ReadString(101180);
                    lcSqlstatement += ResourceStringTable.ReadString(101249);
                    lcSqlstatement += ResourceStringTable.ReadString(101336);
                    lcSqlstatement += ResourceStringTable.ReadString(101411);
                    lcSqlstatement += ResourceStringTable.ReadString(101456);
                    lcSqlstatement += ResourceStringTable.ReadString(101533);
                    lcSqlstatement += ResourceStringTable.ReadString(101608);
                    lcSqlstatement += ResourceStringTable.ReadString(101675);
                    lcSqlstatement += ResourceStringTable.ReadString(101742);
                    lcSqlstatement += ResourceStringTable.ReadString(101831);
                    lcSqlstatement += ResourceStringTable.ReadString(101874);
                    lcSqlstatement += ResourceStringTable.ReadString(101939);
                    lcSqlstatement += ResourceStringTable.ReadString(102048);
                    lcSqlstatement += ResourceStringTable.ReadString(102161);
                    lcSqlstatement += ResourceStringTable.ReadString(102264);
                    lcSqlstatement += ResourceStringTable.ReadString(102391);
                    lcSqlstatement += ResourceStringTable.ReadString(102514);
                    lcSqlstatement += ResourceStringTable.ReadString(102646);
                    lcSqlstatement += ResourceStringTable.ReadString(102778);
                    lcSqlstatement += ResourceStringTable.ReadString(102938);
                    lcSqlstatement += ResourceStringTable.ReadString(103098);
                    lcSqlstatement += ResourceStringTable.ReadString(103159);
                    lcSqlstatement += ResourceStringTable.ReadString(103284);
                    lcSqlstatement += ResourceStringTable.ReadString(103399);
                    // The second firm condition uses prefix entry 21713 and a modified copy of
                    // tcBeneficiaryfilter in which entry 79883 is replaced by entry 103506,
                    // followed by the branch and group filters. Because Replace is called on it, a
                    // null tcBeneficiaryfilter throws here and the method returns null through the
                    // catch handler. The first segment, by contrast, concatenated the null as
                    // empty.
                    lcSqlstatement += ResourceStringTable.ReadString(21713) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcBeneficiaryfilter.Replace(ResourceStringTable.ReadString(79883), ResourceStringTable.ReadString(103506)) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(99988);
                    lcSqlstatement += ResourceStringTable.ReadString(100057);
                    lcSqlstatement += ResourceStringTable.ReadString(103521);
                    // Same end-then-start date pair, format and culture as the first segment, so
                    // both beneficiary segments cover the same window.
                    lcSqlstatement += ResourceStringTable.ReadString(22745) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(22664) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        lcSqlstatement += ResourceStringTable.ReadString(16891) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(100278);
                    lcSqlstatement += ResourceStringTable.ReadString(100335);
                    lcSqlstatement += ResourceStringTable.ReadString(100388);
                    lcSqlstatement += ResourceStringTable.ReadString(100437);
                    lcSqlstatement += ResourceStringTable.ReadString(100488);
                    lcSqlstatement += ResourceStringTable.ReadString(100543);
                    lcSqlstatement += ResourceStringTable.ReadString(100606);
                    lcSqlstatement += ResourceStringTable.ReadString(100663);
                    lcSqlstatement += ResourceStringTable.ReadString(100728);
                    lcSqlstatement += ResourceStringTable.ReadString(100785);
                    // Entries 100278 through 100785 just above repeat the first segment's run
                    // exactly, apart from the filters. The runs part from here, with entry 103657
                    // in place of 100838.
                    lcSqlstatement += ResourceStringTable.ReadString(103657);
                    lcSqlstatement += ResourceStringTable.ReadString(103712);
                    lcSqlstatement += ResourceStringTable.ReadString(103759);
                    lcSqlstatement += ResourceStringTable.ReadString(103838);
                    lcSqlstatement += ResourceStringTable.ReadString(103909);
                    lcSqlstatement += ResourceStringTable.ReadString(103972);
                    lcSqlstatement += ResourceStringTable.ReadString(104039);
                    lcSqlstatement += ResourceStringTable.ReadString(104114);
                    lcSqlstatement += ResourceStringTable.ReadString(104205);
                    lcSqlstatement += ResourceStringTable.ReadString(104284);
                    lcSqlstatement += ResourceStringTable.ReadString(104355);
                    lcSqlstatement += ResourceStringTable.ReadString(104426);
                    lcSqlstatement += ResourceStringTable.ReadString(104505);
                    lcSqlstatement += ResourceStringTable.ReadString(104576);
                    lcSqlstatement += ResourceStringTable.ReadString(104647);
                    lcSqlstatement += ResourceStringTable.ReadString(104742);
                    lcSqlstatement += ResourceStringTable.ReadString(104863);
                    lcSqlstatement += ResourceStringTable.ReadString(104984);
                    lcSqlstatement += ResourceStringTable.ReadString(105101);
                    lcSqlstatement += ResourceStringTable.ReadString(105218);
                    lcSqlstatement += ResourceStringTable.ReadString(105345);
                    lcSqlstatement += ResourceStringTable.ReadString(105454);
                    lcSqlstatement += ResourceStringTable.ReadString(105573);
                    // Entries 104742, 104863 and 104984 are appended a second time here. Each
                    // append adds text at its own position, so removing either run would change
                    // the statement.
                    lcSqlstatement += ResourceStringTable.ReadString(104742);
                    lcSqlstatement += ResourceStringTable.ReadString(104863);
                    lcSqlstatement += ResourceStringTable.ReadString(104984);
                    lcSqlstatement += ResourceStringTable.ReadString(105715);
                    lcSqlstatement += ResourceStringTable.ReadString(105832);
                    lcSqlstatement += ResourceStringTable.ReadString(105990);
                    lcSqlstatement += ResourceStringTable.ReadString(106043);
                    lcSqlstatement += ResourceStringTable.ReadString(106112);
                    lcSqlstatement += ResourceStringTable.ReadString(106256);
                    lcSqlstatement += ResourceStringTable.ReadString(106319);
                    lcSqlstatement += ResourceStringTable.ReadString(106382);
                    lcSqlstatement += ResourceStringTable.ReadString(106441);
                    lcSqlstatement += ResourceStringTable.ReadString(106500);
                    lcSqlstatement += ResourceStringTable.ReadString(106571);
                    lcSqlstatement += ResourceStringTable.ReadString(106630);
                    lcSqlstatement += ResourceStringTable.ReadString(106701);
                    lcSqlstatement += ResourceStringTable.ReadString(106762);
                    lcSqlstatement += ResourceStringTable.ReadString(106853);
                    lcSqlstatement += ResourceStringTable.ReadString(106940);
                    lcSqlstatement += ResourceStringTable.ReadString(107043);
                    lcSqlstatement += ResourceStringTable.ReadString(107138);
                    lcSqlstatement += ResourceStringTable.ReadString(107225);
                    lcSqlstatement += ResourceStringTable.ReadString(107312);
                    lcSqlstatement += ResourceStringTable.ReadString(107407);
                    lcSqlstatement += ResourceStringTable.ReadString(107510);
                    lcSqlstatement += ResourceStringTable.ReadString(107617);
                    lcSqlstatement += ResourceStringTable.ReadString(107688);
                    lcSqlstatement += ResourceStringTable.ReadString(107775);
                    lcSqlstatement += ResourceStringTable.ReadString(107900);
                    lcSqlstatement += ResourceStringTable.ReadString(108034);
                    lcSqlstatement += ResourceStringTable.ReadString(108168);
                    lcSqlstatement += ResourceStringTable.ReadString(108310);
                    lcSqlstatement += ResourceStringTable.ReadString(108448);
                    lcSqlstatement += ResourceStringTable.ReadString(108582);
                    lcSqlstatement += ResourceStringTable.ReadString(108724);
                    lcSqlstatement += ResourceStringTable.ReadString(108860);
                    lcSqlstatement += ResourceStringTable.ReadString(108987);
                    lcSqlstatement += ResourceStringTable.ReadString(109155);
                    lcSqlstatement += ResourceStringTable.ReadString(109280);
                    lcSqlstatement += ResourceStringTable.ReadString(109414);
                    lcSqlstatement += ResourceStringTable.ReadString(108168);
                    lcSqlstatement += ResourceStringTable.ReadString(108310);
                    lcSqlstatement += ResourceStringTable.ReadString(108448);
                    lcSqlstatement += ResourceStringTable.ReadString(108582);
                    lcSqlstatement += ResourceStringTable.ReadString(109548);
                    lcSqlstatement += ResourceStringTable.ReadString(109714);
                    // Demat segment: the firm number, then tcDematfilter, then the branch and
                    // group filters. tcDematfilter is only concatenated, so a null value adds
                    // nothing here, unlike tcBeneficiaryfilter in its Replace calls.
                    lcSqlstatement += ResourceStringTable.ReadString(109771) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter + lcBranchFilter + lcGroupFilter;
                    // gnFinancialyear is written between entries 109848 and 13298 using its
                    // default string conversion, so the statement carries the financial year as
                    // stored on lobranomex.
                    lcSqlstatement += ResourceStringTable.ReadString(109848) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    // This segment's date window uses prefixes 109929 and 110020 instead of the
                    // beneficiary segments' prefixes, but keeps the same format entry, culture,
                    // suffix and end-then-start order.
                    lcSqlstatement += ResourceStringTable.ReadString(109929) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(110020) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        // Scrip filter for the demat segments: entry 809 becomes entry 110176 and
                        // the prefix is entry 110111, which differs from the beneficiary segments'
                        // handling.
                        lcSqlstatement += ResourceStringTable.ReadString(110111) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(110176)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(110217);
                    lcSqlstatement += ResourceStringTable.ReadString(110405);
                    lcSqlstatement += ResourceStringTable.ReadString(110480);
                    lcSqlstatement += ResourceStringTable.ReadString(110537);
                    lcSqlstatement += ResourceStringTable.ReadString(110620);
                    lcSqlstatement += ResourceStringTable.ReadString(110695);
                    lcSqlstatement += ResourceStringTable.ReadString(110762);
                    lcSqlstatement += ResourceStringTable.ReadString(110833);
                    lcSqlstatement += ResourceStringTable.ReadString(110912);
                    lcSqlstatement += ResourceStringTable.ReadString(111007);
                    lcSqlstatement += ResourceStringTable.ReadString(111090);
                    lcSqlstatement += ResourceStringTable.ReadString(111165);
                    lcSqlstatement += ResourceStringTable.ReadString(111240);
                    lcSqlstatement += ResourceStringTable.ReadString(111323);
                    lcSqlstatement += ResourceStringTable.ReadString(111398);
                    lcSqlstatement += ResourceStringTable.ReadString(111473);
                    lcSqlstatement += ResourceStringTable.ReadString(111572);
                    lcSqlstatement += ResourceStringTable.ReadString(111697);
                    lcSqlstatement += ResourceStringTable.ReadString(111829);
                    lcSqlstatement += ResourceStringTable.ReadString(111920);
                    lcSqlstatement += ResourceStringTable.ReadString(112033);
                    lcSqlstatement += ResourceStringTable.ReadString(112144);
                    lcSqlstatement += ResourceStringTable.ReadString(112259);
                    lcSqlstatement += ResourceStringTable.ReadString(112376);
                    lcSqlstatement += ResourceStringTable.ReadString(112489);
                    lcSqlstatement += ResourceStringTable.ReadString(112602);
                    lcSqlstatement += ResourceStringTable.ReadString(111572);
                    lcSqlstatement += ResourceStringTable.ReadString(112756);
                    lcSqlstatement += ResourceStringTable.ReadString(112918);
                    lcSqlstatement += ResourceStringTable.ReadString(112973);
                    lcSqlstatement += ResourceStringTable.ReadString(113044);
                    lcSqlstatement += ResourceStringTable.ReadString(113194);
                    lcSqlstatement += ResourceStringTable.ReadString(113269);
                    lcSqlstatement += ResourceStringTable.ReadString(113352);
                    lcSqlstatement += ResourceStringTable.ReadString(113427);
                    lcSqlstatement += ResourceStringTable.ReadString(113498);
                    lcSqlstatement += ResourceStringTable.ReadString(113569);
                    lcSqlstatement += ResourceStringTable.ReadString(113640);
                    lcSqlstatement += ResourceStringTable.ReadString(113723);
                    lcSqlstatement += ResourceStringTable.ReadString(113780);
                    lcSqlstatement += ResourceStringTable.ReadString(113873);
                    lcSqlstatement += ResourceStringTable.ReadString(113962);
                    lcSqlstatement += ResourceStringTable.ReadString(114067);
                    lcSqlstatement += ResourceStringTable.ReadString(114164);
                    lcSqlstatement += ResourceStringTable.ReadString(114253);
                    lcSqlstatement += ResourceStringTable.ReadString(114342);
                    lcSqlstatement += ResourceStringTable.ReadString(114439);
                    lcSqlstatement += ResourceStringTable.ReadString(114544);
                    lcSqlstatement += ResourceStringTable.ReadString(114653);
                    lcSqlstatement += ResourceStringTable.ReadString(114726);
                    lcSqlstatement += ResourceStringTable.ReadString(114815);
                    lcSqlstatement += ResourceStringTable.ReadString(114942);
                    lcSqlstatement += ResourceStringTable.ReadString(115078);
                    lcSqlstatement += ResourceStringTable.ReadString(115212);
                    lcSqlstatement += ResourceStringTable.ReadString(115311);
                    lcSqlstatement += ResourceStringTable.ReadString(115438);
                    lcSqlstatement += ResourceStringTable.ReadString(115565);
                    lcSqlstatement += ResourceStringTable.ReadString(115701);
                    lcSqlstatement += ResourceStringTable.ReadString(115833);
                    lcSqlstatement += ResourceStringTable.ReadString(115969);
                    lcSqlstatement += ResourceStringTable.ReadString(108987);
                    lcSqlstatement += ResourceStringTable.ReadString(116101);
                    lcSqlstatement += ResourceStringTable.ReadString(114942);
                    lcSqlstatement += ResourceStringTable.ReadString(116228);
                    lcSqlstatement += ResourceStringTable.ReadString(116392);
                    // The second demat segment repeats the firm, demat filter, branch and group,
                    // financial year, date and scrip pattern under prefix 116453. It must be kept
                    // in step with the segment before it whenever the shared conditions change.
                    lcSqlstatement += ResourceStringTable.ReadString(116453) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(109848) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstatement += ResourceStringTable.ReadString(109929) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(110020) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        lcSqlstatement += ResourceStringTable.ReadString(110111) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(110176)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(116534);
                    lcSqlstatement += ResourceStringTable.ReadString(116714);
                    lcSqlstatement += ResourceStringTable.ReadString(116787);
                    lcSqlstatement += ResourceStringTable.ReadString(116854);
                    lcSqlstatement += ResourceStringTable.ReadString(116919);
                    lcSqlstatement += ResourceStringTable.ReadString(116976);
                    lcSqlstatement += ResourceStringTable.ReadString(117041);
                    lcSqlstatement += ResourceStringTable.ReadString(117114);
                    lcSqlstatement += ResourceStringTable.ReadString(117191);
                    // Entries 36063 through 36545 form a run appended four times across the two
                    // layouts, each time right after entries 116787 through 117191. Editing one
                    // occurrence without the others would make the segments disagree.
                    lcSqlstatement += ResourceStringTable.ReadString(36063);
                    lcSqlstatement += ResourceStringTable.ReadString(36138);
                    lcSqlstatement += ResourceStringTable.ReadString(36205);
                    lcSqlstatement += ResourceStringTable.ReadString(36284);
                    lcSqlstatement += ResourceStringTable.ReadString(36359);
                    lcSqlstatement += ResourceStringTable.ReadString(36444);
                    lcSqlstatement += ResourceStringTable.ReadString(36545);
                    lcSqlstatement += ResourceStringTable.ReadString(117282);
                    lcSqlstatement += ResourceStringTable.ReadString(46908);
                    lcSqlstatement += ResourceStringTable.ReadString(117399);
                    lcSqlstatement += ResourceStringTable.ReadString(117458);
                    lcSqlstatement += ResourceStringTable.ReadString(117517);
                    lcSqlstatement += ResourceStringTable.ReadString(117584);
                    lcSqlstatement += ResourceStringTable.ReadString(117655);
                    lcSqlstatement += ResourceStringTable.ReadString(117714);
                    lcSqlstatement += ResourceStringTable.ReadString(117844);
                    lcSqlstatement += ResourceStringTable.ReadString(117917);
                    lcSqlstatement += ResourceStringTable.ReadString(117990);
                    lcSqlstatement += ResourceStringTable.ReadString(118059);
                    lcSqlstatement += ResourceStringTable.ReadString(118132);
                    lcSqlstatement += ResourceStringTable.ReadString(118205);
                    lcSqlstatement += ResourceStringTable.ReadString(118282);
                    lcSqlstatement += ResourceStringTable.ReadString(46831);
                    lcSqlstatement += ResourceStringTable.ReadString(118367);
                    // One of the points where this run departs from its twin further on, which has
                    // entry 120963 at this position.
                    lcSqlstatement += ResourceStringTable.ReadString(118486);
                    lcSqlstatement += ResourceStringTable.ReadString(118599);
                    lcSqlstatement += ResourceStringTable.ReadString(118654);
                    lcSqlstatement += ResourceStringTable.ReadString(24933);
                    lcSqlstatement += ResourceStringTable.ReadString(118731);
                    lcSqlstatement += ResourceStringTable.ReadString(118861);
                    lcSqlstatement += ResourceStringTable.ReadString(118993);
                    lcSqlstatement += ResourceStringTable.ReadString(119114);
                    lcSqlstatement += ResourceStringTable.ReadString(119143);
                    lcSqlstatement += ResourceStringTable.ReadString(119176);
                    lcSqlstatement += ResourceStringTable.ReadString(119227);
                    lcSqlstatement += ResourceStringTable.ReadString(119314);
                    lcSqlstatement += ResourceStringTable.ReadString(119367);
                    lcSqlstatement += ResourceStringTable.ReadString(119462);
                    lcSqlstatement += ResourceStringTable.ReadString(119547);
                    lcSqlstatement += ResourceStringTable.ReadString(119632);
                    lcSqlstatement += ResourceStringTable.ReadString(119721);
                    lcSqlstatement += ResourceStringTable.ReadString(119806);
                    lcSqlstatement += ResourceStringTable.ReadString(119899);
                    lcSqlstatement += ResourceStringTable.ReadString(120020);
                    lcSqlstatement += ResourceStringTable.ReadString(120135);
                    // Firm-only condition: gcFirmnumber between entries 120202 and 386, with no
                    // caller filter or branch text attached.
                    lcSqlstatement += ResourceStringTable.ReadString(120202) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120273);
                    lcSqlstatement += ResourceStringTable.ReadString(120411);
                    // Here the branch and group filters attach to the firm condition with prefix
                    // 120474. The firm-only conditions on either side of it carry no branch text.
                    lcSqlstatement += ResourceStringTable.ReadString(120474) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(120543);
                    lcSqlstatement += ResourceStringTable.ReadString(120636);
                    lcSqlstatement += ResourceStringTable.ReadString(120703) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120774);
                    lcSqlstatement += ResourceStringTable.ReadString(120855);
                    lcSqlstatement += ResourceStringTable.ReadString(120942);
                    // The block that starts at entry 116787 is built a second time in this layout,
                    // with a different middle section beginning at entries 120963 and 121076.
                    lcSqlstatement += ResourceStringTable.ReadString(116787);
                    lcSqlstatement += ResourceStringTable.ReadString(116854);
                    lcSqlstatement += ResourceStringTable.ReadString(116919);
                    lcSqlstatement += ResourceStringTable.ReadString(116976);
                    lcSqlstatement += ResourceStringTable.ReadString(117041);
                    lcSqlstatement += ResourceStringTable.ReadString(117114);
                    lcSqlstatement += ResourceStringTable.ReadString(117191);
                    lcSqlstatement += ResourceStringTable.ReadString(36063);
                    lcSqlstatement += ResourceStringTable.ReadString(36138);
                    lcSqlstatement += ResourceStringTable.ReadString(36205);
                    lcSqlstatement += ResourceStringTable.ReadString(36284);
                    lcSqlstatement += ResourceStringTable.ReadString(36359);
                    lcSqlstatement += ResourceStringTable.ReadString(36444);
                    lcSqlstatement += ResourceStringTable.ReadString(36545);
                    lcSqlstatement += ResourceStringTable.ReadString(117282);
                    lcSqlstatement += ResourceStringTable.ReadString(46908);
                    lcSqlstatement += ResourceStringTable.ReadString(117399);
                    lcSqlstatement += ResourceStringTable.ReadString(117458);
                    lcSqlstatement += ResourceStringTable.ReadString(117517);
                    lcSqlstatement += ResourceStringTable.ReadString(117584);
                    lcSqlstatement += ResourceStringTable.ReadString(117655);
                    lcSqlstatement += ResourceStringTable.ReadString(117714);
                    lcSqlstatement += ResourceStringTable.ReadString(117844);
                    lcSqlstatement += ResourceStringTable.ReadString(117917);
                    lcSqlstatement += ResourceStringTable.ReadString(117990);
                    lcSqlstatement += ResourceStringTable.ReadString(118059);
                    lcSqlstatement += ResourceStringTable.ReadString(118132);
                    lcSqlstatement += ResourceStringTable.ReadString(118205);
                    lcSqlstatement += ResourceStringTable.ReadString(118282);
                    lcSqlstatement += ResourceStringTable.ReadString(46831);
                    lcSqlstatement += ResourceStringTable.ReadString(118367);
                    lcSqlstatement += ResourceStringTable.ReadString(120963);
                    lcSqlstatement += ResourceStringTable.ReadString(118599);
                    lcSqlstatement += ResourceStringTable.ReadString(118654);
                    lcSqlstatement += ResourceStringTable.ReadString(24933);
                    lcSqlstatement += ResourceStringTable.ReadString(121076);
                    lcSqlstatement += ResourceStringTable.ReadString(121208);
                    lcSqlstatement += ResourceStringTable.ReadString(121342);
                    lcSqlstatement += ResourceStringTable.ReadString(25179);
                    lcSqlstatement += ResourceStringTable.ReadString(25210);
                    lcSqlstatement += ResourceStringTable.ReadString(121465);
                    lcSqlstatement += ResourceStringTable.ReadString(121516);
                    lcSqlstatement += ResourceStringTable.ReadString(121603);
                    lcSqlstatement += ResourceStringTable.ReadString(121662);
                    lcSqlstatement += ResourceStringTable.ReadString(121751);
                    lcSqlstatement += ResourceStringTable.ReadString(121836);
                    lcSqlstatement += ResourceStringTable.ReadString(121929);
                    lcSqlstatement += ResourceStringTable.ReadString(122073);
                    lcSqlstatement += ResourceStringTable.ReadString(122194);
                    lcSqlstatement += ResourceStringTable.ReadString(122309);
                    lcSqlstatement += ResourceStringTable.ReadString(122445);
                    lcSqlstatement += ResourceStringTable.ReadString(122554);
                    lcSqlstatement += ResourceStringTable.ReadString(122605);
                    lcSqlstatement += ResourceStringTable.ReadString(120135);
                    // The firm-condition block from entry 120135 to entry 120855 repeats as in the
                    // first pass, including the branch and group filters at prefix 120474.
                    lcSqlstatement += ResourceStringTable.ReadString(120202) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120273);
                    lcSqlstatement += ResourceStringTable.ReadString(120411);
                    lcSqlstatement += ResourceStringTable.ReadString(120474) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(120543);
                    lcSqlstatement += ResourceStringTable.ReadString(120636);
                    lcSqlstatement += ResourceStringTable.ReadString(120703) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120774);
                    lcSqlstatement += ResourceStringTable.ReadString(120855);
                    // Closing fragments 122660, 122689 and 122718 end both layouts identically.
                    lcSqlstatement += ResourceStringTable.ReadString(122660);
                    lcSqlstatement += ResourceStringTable.ReadString(122689);
                    lcSqlstatement += ResourceStringTable.ReadString(122718);
                }
                else
                {
                    // Else layout, used for any tnAngleselection other than 1. It begins with the
                    // same fourteen fragments as the first layout.
                    lcSqlstatement += ResourceStringTable.ReadString(97379);
                    lcSqlstatement += ResourceStringTable.ReadString(1204);
                    lcSqlstatement += ResourceStringTable.ReadString(97414);
                    lcSqlstatement += ResourceStringTable.ReadString(97489);
                    lcSqlstatement += ResourceStringTable.ReadString(97556);
                    lcSqlstatement += ResourceStringTable.ReadString(97627);
                    lcSqlstatement += ResourceStringTable.ReadString(1370);
                    lcSqlstatement += ResourceStringTable.ReadString(1287);
                    lcSqlstatement += ResourceStringTable.ReadString(97706);
                    lcSqlstatement += ResourceStringTable.ReadString(97791);
                    lcSqlstatement += ResourceStringTable.ReadString(97876);
                    lcSqlstatement += ResourceStringTable.ReadString(97959);
                    lcSqlstatement += ResourceStringTable.ReadString(1465);
                    lcSqlstatement += ResourceStringTable.ReadString(98034);
                    // Divergence point: entries 101831 and 103098 follow here, fragments the first
                    // layout only reaches further into its statement.
                    lcSqlstatement += ResourceStringTable.ReadString(101831);
                    lcSqlstatement += ResourceStringTable.ReadString(103098);
                    lcSqlstatement += ResourceStringTable.ReadString(122743);
                    lcSqlstatement += ResourceStringTable.ReadString(122866);
                    lcSqlstatement += ResourceStringTable.ReadString(122979);
                    lcSqlstatement += ResourceStringTable.ReadString(123084);
                    lcSqlstatement += ResourceStringTable.ReadString(101939);
                    lcSqlstatement += ResourceStringTable.ReadString(102048);
                    lcSqlstatement += ResourceStringTable.ReadString(102161);
                    // In this layout the first firm condition carries tcBeneficiaryfilter
                    // unchanged plus both branch filters at once, under prefix 123151.
                    lcSqlstatement += ResourceStringTable.ReadString(123151) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcBeneficiaryfilter + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(123212);
                    lcSqlstatement += ResourceStringTable.ReadString(123291);
                    lcSqlstatement += ResourceStringTable.ReadString(123412);
                    lcSqlstatement += ResourceStringTable.ReadString(123529);
                    lcSqlstatement += ResourceStringTable.ReadString(123612);
                    lcSqlstatement += ResourceStringTable.ReadString(123695);
                    // The date window prefixes here are entries 60164 and 123780, with the same
                    // end-then-start order, format entry and culture as the first layout.
                    lcSqlstatement += ResourceStringTable.ReadString(60164) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(123780) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        // The scrip prefix is entry 123871, but the replacement is the same entry
                        // 16936 used by the first layout's beneficiary segments.
                        lcSqlstatement += ResourceStringTable.ReadString(123871) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(100278);
                    // Entry 100335 is appended bare in both segments of this layout, since the
                    // filters are already attached to the firm conditions.
                    lcSqlstatement += ResourceStringTable.ReadString(100335);
                    lcSqlstatement += ResourceStringTable.ReadString(100388);
                    lcSqlstatement += ResourceStringTable.ReadString(100437);
                    lcSqlstatement += ResourceStringTable.ReadString(100488);
                    lcSqlstatement += ResourceStringTable.ReadString(100543);
                    lcSqlstatement += ResourceStringTable.ReadString(100606);
                    lcSqlstatement += ResourceStringTable.ReadString(100663);
                    lcSqlstatement += ResourceStringTable.ReadString(100728);
                    lcSqlstatement += ResourceStringTable.ReadString(100785);
                    lcSqlstatement += ResourceStringTable.ReadString(100838);
                    lcSqlstatement += ResourceStringTable.ReadString(100889);
                    lcSqlstatement += ResourceStringTable.ReadString(100914);
                    lcSqlstatement += ResourceStringTable.ReadString(100989);
                    lcSqlstatement += ResourceStringTable.ReadString(101058);
                    lcSqlstatement += ResourceStringTable.ReadString(101119);
                    lcSqlstatement += ResourceStringTable.ReadString(101180);
                    lcSqlstatement += ResourceStringTable.ReadString(101249);
                    lcSqlstatement += ResourceStringTable.ReadString(101336);
                    lcSqlstatement += ResourceStringTable.ReadString(101411);
                    lcSqlstatement += ResourceStringTable.ReadString(101456);
                    lcSqlstatement += ResourceStringTable.ReadString(101533);
                    lcSqlstatement += ResourceStringTable.ReadString(101608);
                    lcSqlstatement += ResourceStringTable.ReadString(101675);
                    lcSqlstatement += ResourceStringTable.ReadString(101742);
                    lcSqlstatement += ResourceStringTable.ReadString(101831);
                    lcSqlstatement += ResourceStringTable.ReadString(123084);
                    lcSqlstatement += ResourceStringTable.ReadString(101939);
                    lcSqlstatement += ResourceStringTable.ReadString(102048);
                    lcSqlstatement += ResourceStringTable.ReadString(102161);
                    lcSqlstatement += ResourceStringTable.ReadString(103098);
                    lcSqlstatement += ResourceStringTable.ReadString(103159);
                    lcSqlstatement += ResourceStringTable.ReadString(103284);
                    lcSqlstatement += ResourceStringTable.ReadString(103399);
                    // Second beneficiary segment: prefix 99929, which the first layout used for
                    // its first firm condition, plus the replacement of entry 79883 with 103506
                    // and the branch filters. A null tcBeneficiaryfilter throws here just as in
                    // the first layout.
                    lcSqlstatement += ResourceStringTable.ReadString(99929) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcBeneficiaryfilter.Replace(ResourceStringTable.ReadString(79883), ResourceStringTable.ReadString(103506)) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(99988);
                    lcSqlstatement += ResourceStringTable.ReadString(100057);
                    lcSqlstatement += ResourceStringTable.ReadString(103521);
                    // Entries 123926 and 124037 sit between the 99988/100057/103521 run and the
                    // date window, whereas the first layout goes straight to the dates.
                    lcSqlstatement += ResourceStringTable.ReadString(123926);
                    lcSqlstatement += ResourceStringTable.ReadString(124037);
                    lcSqlstatement += ResourceStringTable.ReadString(60164) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(123780) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        lcSqlstatement += ResourceStringTable.ReadString(123871) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(100278);
                    lcSqlstatement += ResourceStringTable.ReadString(100335);
                    lcSqlstatement += ResourceStringTable.ReadString(100388);
                    lcSqlstatement += ResourceStringTable.ReadString(100437);
                    lcSqlstatement += ResourceStringTable.ReadString(100488);
                    lcSqlstatement += ResourceStringTable.ReadString(100543);
                    lcSqlstatement += ResourceStringTable.ReadString(100606);
                    lcSqlstatement += ResourceStringTable.ReadString(100663);
                    lcSqlstatement += ResourceStringTable.ReadString(100728);
                    lcSqlstatement += ResourceStringTable.ReadString(100785);
                    lcSqlstatement += ResourceStringTable.ReadString(103657);
                    // Entry 124142 takes the place of entry 103712 from the first layout's
                    // matching run; the fragments around it are the same.
                    lcSqlstatement += ResourceStringTable.ReadString(124142);
                    lcSqlstatement += ResourceStringTable.ReadString(103759);
                    lcSqlstatement += ResourceStringTable.ReadString(103838);
                    lcSqlstatement += ResourceStringTable.ReadString(103909);
                    lcSqlstatement += ResourceStringTable.ReadString(103972);
                    lcSqlstatement += ResourceStringTable.ReadString(104039);
                    lcSqlstatement += ResourceStringTable.ReadString(104114);
                    lcSqlstatement += ResourceStringTable.ReadString(104205);
                    lcSqlstatement += ResourceStringTable.ReadString(104284);
                    lcSqlstatement += ResourceStringTable.ReadString(104355);
                    lcSqlstatement += ResourceStringTable.ReadString(104426);
                    lcSqlstatement += ResourceStringTable.ReadString(104505);
                    lcSqlstatement += ResourceStringTable.ReadString(104576);
                    lcSqlstatement += ResourceStringTable.ReadString(104647);
                    lcSqlstatement += ResourceStringTable.ReadString(124193);
                    lcSqlstatement += ResourceStringTable.ReadString(124314);
                    lcSqlstatement += ResourceStringTable.ReadString(124441);
                    lcSqlstatement += ResourceStringTable.ReadString(124552);
                    lcSqlstatement += ResourceStringTable.ReadString(124665);
                    lcSqlstatement += ResourceStringTable.ReadString(124774);
                    lcSqlstatement += ResourceStringTable.ReadString(124883);
                    lcSqlstatement += ResourceStringTable.ReadString(124992);
                    lcSqlstatement += ResourceStringTable.ReadString(125142);
                    lcSqlstatement += ResourceStringTable.ReadString(125237);
                    lcSqlstatement += ResourceStringTable.ReadString(125352);
                    lcSqlstatement += ResourceStringTable.ReadString(105990);
                    lcSqlstatement += ResourceStringTable.ReadString(125504);
                    lcSqlstatement += ResourceStringTable.ReadString(125573);
                    lcSqlstatement += ResourceStringTable.ReadString(125713);
                    lcSqlstatement += ResourceStringTable.ReadString(106500);
                    lcSqlstatement += ResourceStringTable.ReadString(125776);
                    lcSqlstatement += ResourceStringTable.ReadString(106382);
                    lcSqlstatement += ResourceStringTable.ReadString(106441);
                    lcSqlstatement += ResourceStringTable.ReadString(125839);
                    lcSqlstatement += ResourceStringTable.ReadString(106630);
                    lcSqlstatement += ResourceStringTable.ReadString(125898);
                    lcSqlstatement += ResourceStringTable.ReadString(125949);
                    lcSqlstatement += ResourceStringTable.ReadString(126032);
                    lcSqlstatement += ResourceStringTable.ReadString(126111);
                    lcSqlstatement += ResourceStringTable.ReadString(126206);
                    lcSqlstatement += ResourceStringTable.ReadString(126293);
                    lcSqlstatement += ResourceStringTable.ReadString(126372);
                    lcSqlstatement += ResourceStringTable.ReadString(126451);
                    lcSqlstatement += ResourceStringTable.ReadString(126538);
                    lcSqlstatement += ResourceStringTable.ReadString(126633);
                    lcSqlstatement += ResourceStringTable.ReadString(126732);
                    lcSqlstatement += ResourceStringTable.ReadString(126795);
                    lcSqlstatement += ResourceStringTable.ReadString(126874);
                    lcSqlstatement += ResourceStringTable.ReadString(126991);
                    lcSqlstatement += ResourceStringTable.ReadString(127116);
                    lcSqlstatement += ResourceStringTable.ReadString(127239);
                    lcSqlstatement += ResourceStringTable.ReadString(127328);
                    lcSqlstatement += ResourceStringTable.ReadString(127445);
                    lcSqlstatement += ResourceStringTable.ReadString(127570);
                    lcSqlstatement += ResourceStringTable.ReadString(127691);
                    lcSqlstatement += ResourceStringTable.ReadString(127816);
                    lcSqlstatement += ResourceStringTable.ReadString(127937);
                    lcSqlstatement += ResourceStringTable.ReadString(128054);
                    lcSqlstatement += ResourceStringTable.ReadString(128212);
                    lcSqlstatement += ResourceStringTable.ReadString(126991);
                    lcSqlstatement += ResourceStringTable.ReadString(128329);
                    lcSqlstatement += ResourceStringTable.ReadString(128483);
                    // First demat segment of this layout, under prefix 128536. The financial year
                    // that follows uses prefix 128609 instead of 109848.
                    lcSqlstatement += ResourceStringTable.ReadString(128536) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(128609) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstatement += ResourceStringTable.ReadString(109929) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(110020) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        lcSqlstatement += ResourceStringTable.ReadString(110111) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(110176)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(128686);
                    lcSqlstatement += ResourceStringTable.ReadString(128785);
                    lcSqlstatement += ResourceStringTable.ReadString(128860);
                    // Entries 103759 through 104647 are the same run already used earlier in this
                    // layout, so the text after the demat condition reuses those fragments.
                    lcSqlstatement += ResourceStringTable.ReadString(103759);
                    lcSqlstatement += ResourceStringTable.ReadString(103838);
                    lcSqlstatement += ResourceStringTable.ReadString(103909);
                    lcSqlstatement += ResourceStringTable.ReadString(103972);
                    lcSqlstatement += ResourceStringTable.ReadString(104039);
                    lcSqlstatement += ResourceStringTable.ReadString(104114);
                    lcSqlstatement += ResourceStringTable.ReadString(104205);
                    lcSqlstatement += ResourceStringTable.ReadString(104284);
                    lcSqlstatement += ResourceStringTable.ReadString(104355);
                    lcSqlstatement += ResourceStringTable.ReadString(104426);
                    lcSqlstatement += ResourceStringTable.ReadString(104505);
                    lcSqlstatement += ResourceStringTable.ReadString(104576);
                    lcSqlstatement += ResourceStringTable.ReadString(104647);
                    // Entries 124193, 128909 and 104984 are appended again a few fragments later.
                    // Each occurrence adds its own text, so both must stay.
                    lcSqlstatement += ResourceStringTable.ReadString(124193);
                    lcSqlstatement += ResourceStringTable.ReadString(128909);
                    lcSqlstatement += ResourceStringTable.ReadString(104984);
                    lcSqlstatement += ResourceStringTable.ReadString(105101);
                    lcSqlstatement += ResourceStringTable.ReadString(105218);
                    lcSqlstatement += ResourceStringTable.ReadString(129030);
                    lcSqlstatement += ResourceStringTable.ReadString(129139);
                    lcSqlstatement += ResourceStringTable.ReadString(129258);
                    lcSqlstatement += ResourceStringTable.ReadString(124193);
                    lcSqlstatement += ResourceStringTable.ReadString(128909);
                    lcSqlstatement += ResourceStringTable.ReadString(104984);
                    lcSqlstatement += ResourceStringTable.ReadString(105715);
                    lcSqlstatement += ResourceStringTable.ReadString(129400);
                    lcSqlstatement += ResourceStringTable.ReadString(129558);
                    lcSqlstatement += ResourceStringTable.ReadString(129609);
                    lcSqlstatement += ResourceStringTable.ReadString(129676);
                    lcSqlstatement += ResourceStringTable.ReadString(129818);
                    lcSqlstatement += ResourceStringTable.ReadString(129877);
                    lcSqlstatement += ResourceStringTable.ReadString(129936);
                    lcSqlstatement += ResourceStringTable.ReadString(129991);
                    lcSqlstatement += ResourceStringTable.ReadString(130046);
                    lcSqlstatement += ResourceStringTable.ReadString(130113);
                    lcSqlstatement += ResourceStringTable.ReadString(130168);
                    lcSqlstatement += ResourceStringTable.ReadString(130235);
                    lcSqlstatement += ResourceStringTable.ReadString(130294);
                    lcSqlstatement += ResourceStringTable.ReadString(130381);
                    lcSqlstatement += ResourceStringTable.ReadString(130464);
                    lcSqlstatement += ResourceStringTable.ReadString(130563);
                    lcSqlstatement += ResourceStringTable.ReadString(130654);
                    lcSqlstatement += ResourceStringTable.ReadString(130737);
                    lcSqlstatement += ResourceStringTable.ReadString(130820);
                    lcSqlstatement += ResourceStringTable.ReadString(130911);
                    lcSqlstatement += ResourceStringTable.ReadString(131010);
                    lcSqlstatement += ResourceStringTable.ReadString(131113);
                    lcSqlstatement += ResourceStringTable.ReadString(131180);
                    lcSqlstatement += ResourceStringTable.ReadString(131263);
                    lcSqlstatement += ResourceStringTable.ReadString(131384);
                    lcSqlstatement += ResourceStringTable.ReadString(131514);
                    lcSqlstatement += ResourceStringTable.ReadString(131644);
                    lcSqlstatement += ResourceStringTable.ReadString(131782);
                    lcSqlstatement += ResourceStringTable.ReadString(131916);
                    lcSqlstatement += ResourceStringTable.ReadString(132046);
                    lcSqlstatement += ResourceStringTable.ReadString(132184);
                    lcSqlstatement += ResourceStringTable.ReadString(132316);
                    lcSqlstatement += ResourceStringTable.ReadString(132437);
                    lcSqlstatement += ResourceStringTable.ReadString(132599);
                    // Entries 131384 through 132046 repeat the run just above. Removing either
                    // copy would change the statement.
                    lcSqlstatement += ResourceStringTable.ReadString(131384);
                    lcSqlstatement += ResourceStringTable.ReadString(131514);
                    lcSqlstatement += ResourceStringTable.ReadString(131644);
                    lcSqlstatement += ResourceStringTable.ReadString(131782);
                    lcSqlstatement += ResourceStringTable.ReadString(131916);
                    lcSqlstatement += ResourceStringTable.ReadString(132046);
                    lcSqlstatement += ResourceStringTable.ReadString(132720);
                    lcSqlstatement += ResourceStringTable.ReadString(132882);
                    // Second demat segment of this layout: prefix 132937 and the financial year
                    // under prefix 133012, then the same date and scrip pattern as the first.
                    lcSqlstatement += ResourceStringTable.ReadString(132937) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematfilter + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(133012) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcSqlstatement += ResourceStringTable.ReadString(109929) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    lcSqlstatement += ResourceStringTable.ReadString(110020) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                    if (!string.IsNullOrEmpty(tcScripfilter))
                    {
                        lcSqlstatement += ResourceStringTable.ReadString(110111) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(110176)) + ResourceStringTable.ReadString(1158);
                    }
                    lcSqlstatement += ResourceStringTable.ReadString(133091);
                    lcSqlstatement += ResourceStringTable.ReadString(133198);
                    lcSqlstatement += ResourceStringTable.ReadString(116787);
                    lcSqlstatement += ResourceStringTable.ReadString(116854);
                    lcSqlstatement += ResourceStringTable.ReadString(116919);
                    lcSqlstatement += ResourceStringTable.ReadString(116976);
                    lcSqlstatement += ResourceStringTable.ReadString(117041);
                    lcSqlstatement += ResourceStringTable.ReadString(117114);
                    lcSqlstatement += ResourceStringTable.ReadString(117191);
                    lcSqlstatement += ResourceStringTable.ReadString(36063);
                    lcSqlstatement += ResourceStringTable.ReadString(36138);
                    lcSqlstatement += ResourceStringTable.ReadString(36205);
                    lcSqlstatement += ResourceStringTable.ReadString(36284);
                    lcSqlstatement += ResourceStringTable.ReadString(36359);
                    lcSqlstatement += ResourceStringTable.ReadString(36444);
                    lcSqlstatement += ResourceStringTable.ReadString(36545);
                    lcSqlstatement += ResourceStringTable.ReadString(117282);
                    lcSqlstatement += ResourceStringTable.ReadString(46908);
                    lcSqlstatement += ResourceStringTable.ReadString(117399);
                    lcSqlstatement += ResourceStringTable.ReadString(117458);
                    lcSqlstatement += ResourceStringTable.ReadString(117517);
                    lcSqlstatement += ResourceStringTable.ReadString(117584);
                    lcSqlstatement += ResourceStringTable.ReadString(117655);
                    lcSqlstatement += ResourceStringTable.ReadString(117714);
                    // Entries 133271 and 133344 replace the 117844/117917 pair that the first
                    // layout uses at this point in the shared run.
                    lcSqlstatement += ResourceStringTable.ReadString(133271);
                    lcSqlstatement += ResourceStringTable.ReadString(133344);
                    lcSqlstatement += ResourceStringTable.ReadString(117990);
                    lcSqlstatement += ResourceStringTable.ReadString(118059);
                    lcSqlstatement += ResourceStringTable.ReadString(118132);
                    lcSqlstatement += ResourceStringTable.ReadString(118205);
                    lcSqlstatement += ResourceStringTable.ReadString(118282);
                    lcSqlstatement += ResourceStringTable.ReadString(46831);
                    lcSqlstatement += ResourceStringTable.ReadString(133417);
                    lcSqlstatement += ResourceStringTable.ReadString(133536);
                    lcSqlstatement += ResourceStringTable.ReadString(118599);
                    lcSqlstatement += ResourceStringTable.ReadString(133649);
                    lcSqlstatement += ResourceStringTable.ReadString(24933);
                    lcSqlstatement += ResourceStringTable.ReadString(133726);
                    lcSqlstatement += ResourceStringTable.ReadString(133858);
                    lcSqlstatement += ResourceStringTable.ReadString(133992);
                    lcSqlstatement += ResourceStringTable.ReadString(25179);
                    lcSqlstatement += ResourceStringTable.ReadString(25210);
                    lcSqlstatement += ResourceStringTable.ReadString(121465);
                    lcSqlstatement += ResourceStringTable.ReadString(119227);
                    lcSqlstatement += ResourceStringTable.ReadString(134115);
                    lcSqlstatement += ResourceStringTable.ReadString(134176);
                    lcSqlstatement += ResourceStringTable.ReadString(134267);
                    lcSqlstatement += ResourceStringTable.ReadString(134354);
                    lcSqlstatement += ResourceStringTable.ReadString(134449);
                    lcSqlstatement += ResourceStringTable.ReadString(134550);
                    lcSqlstatement += ResourceStringTable.ReadString(134704);
                    lcSqlstatement += ResourceStringTable.ReadString(134864);
                    lcSqlstatement += ResourceStringTable.ReadString(134987);
                    lcSqlstatement += ResourceStringTable.ReadString(135104);
                    lcSqlstatement += ResourceStringTable.ReadString(135242);
                    lcSqlstatement += ResourceStringTable.ReadString(135374);
                    lcSqlstatement += ResourceStringTable.ReadString(135447);
                    // Firm-condition block identical to the first layout's, entries 120135 through
                    // 120855, with the branch filters at prefix 120474.
                    lcSqlstatement += ResourceStringTable.ReadString(120135);
                    lcSqlstatement += ResourceStringTable.ReadString(120202) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120273);
                    lcSqlstatement += ResourceStringTable.ReadString(120411);
                    lcSqlstatement += ResourceStringTable.ReadString(120474) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(120543);
                    lcSqlstatement += ResourceStringTable.ReadString(120636);
                    lcSqlstatement += ResourceStringTable.ReadString(120703) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120774);
                    lcSqlstatement += ResourceStringTable.ReadString(120855);
                    lcSqlstatement += ResourceStringTable.ReadString(120942);
                    lcSqlstatement += ResourceStringTable.ReadString(116787);
                    lcSqlstatement += ResourceStringTable.ReadString(116854);
                    lcSqlstatement += ResourceStringTable.ReadString(116919);
                    lcSqlstatement += ResourceStringTable.ReadString(116976);
                    lcSqlstatement += ResourceStringTable.ReadString(117041);
                    lcSqlstatement += ResourceStringTable.ReadString(117114);
                    lcSqlstatement += ResourceStringTable.ReadString(117191);
                    lcSqlstatement += ResourceStringTable.ReadString(36063);
                    lcSqlstatement += ResourceStringTable.ReadString(36138);
                    lcSqlstatement += ResourceStringTable.ReadString(36205);
                    lcSqlstatement += ResourceStringTable.ReadString(36284);
                    lcSqlstatement += ResourceStringTable.ReadString(36359);
                    lcSqlstatement += ResourceStringTable.ReadString(36444);
                    lcSqlstatement += ResourceStringTable.ReadString(36545);
                    lcSqlstatement += ResourceStringTable.ReadString(117282);
                    lcSqlstatement += ResourceStringTable.ReadString(46908);
                    lcSqlstatement += ResourceStringTable.ReadString(117399);
                    lcSqlstatement += ResourceStringTable.ReadString(117458);
                    lcSqlstatement += ResourceStringTable.ReadString(117517);
                    lcSqlstatement += ResourceStringTable.ReadString(117584);
                    lcSqlstatement += ResourceStringTable.ReadString(117655);
                    lcSqlstatement += ResourceStringTable.ReadString(117714);
                    lcSqlstatement += ResourceStringTable.ReadString(133271);
                    lcSqlstatement += ResourceStringTable.ReadString(133344);
                    lcSqlstatement += ResourceStringTable.ReadString(117990);
                    lcSqlstatement += ResourceStringTable.ReadString(118059);
                    lcSqlstatement += ResourceStringTable.ReadString(118132);
                    lcSqlstatement += ResourceStringTable.ReadString(118205);
                    lcSqlstatement += ResourceStringTable.ReadString(118282);
                    lcSqlstatement += ResourceStringTable.ReadString(46831);
                    lcSqlstatement += ResourceStringTable.ReadString(133417);
                    lcSqlstatement += ResourceStringTable.ReadString(133536);
                    lcSqlstatement += ResourceStringTable.ReadString(118599);
                    // Entry 135524 is where this run departs from its twin above, which has entry
                    // 133649 at this position.
                    lcSqlstatement += ResourceStringTable.ReadString(135524);
                    lcSqlstatement += ResourceStringTable.ReadString(24933);
                    lcSqlstatement += ResourceStringTable.ReadString(133726);
                    lcSqlstatement += ResourceStringTable.ReadString(133858);
                    lcSqlstatement += ResourceStringTable.ReadString(133992);
                    lcSqlstatement += ResourceStringTable.ReadString(25179);
                    lcSqlstatement += ResourceStringTable.ReadString(25210);
                    lcSqlstatement += ResourceStringTable.ReadString(121465);
                    lcSqlstatement += ResourceStringTable.ReadString(121516);
                    lcSqlstatement += ResourceStringTable.ReadString(119314);
                    lcSqlstatement += ResourceStringTable.ReadString(119367);
                    lcSqlstatement += ResourceStringTable.ReadString(121751);
                    lcSqlstatement += ResourceStringTable.ReadString(119547);
                    lcSqlstatement += ResourceStringTable.ReadString(119632);
                    lcSqlstatement += ResourceStringTable.ReadString(119721);
                    lcSqlstatement += ResourceStringTable.ReadString(135601);
                    lcSqlstatement += ResourceStringTable.ReadString(135722);
                    lcSqlstatement += ResourceStringTable.ReadString(120135);
                    lcSqlstatement += ResourceStringTable.ReadString(120202) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120273);
                    lcSqlstatement += ResourceStringTable.ReadString(120411);
                    lcSqlstatement += ResourceStringTable.ReadString(120474) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcBranchFilter + lcGroupFilter;
                    lcSqlstatement += ResourceStringTable.ReadString(120543);
                    lcSqlstatement += ResourceStringTable.ReadString(120636);
                    lcSqlstatement += ResourceStringTable.ReadString(120703) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlstatement += ResourceStringTable.ReadString(120774);
                    lcSqlstatement += ResourceStringTable.ReadString(120855);
                    // Shared closing fragments: the same three that end the first layout.
                    lcSqlstatement += ResourceStringTable.ReadString(122660);
                    lcSqlstatement += ResourceStringTable.ReadString(122689);
                    lcSqlstatement += ResourceStringTable.ReadString(122718);
                }

                // The adapter is stored on lobranomex.moDataadapter, replacing any adapter it
                // held, so it stays reachable after this call. It runs the statement on the same
                // gcConn that was checked at the start.
                lobranomex.moDataadapter = new OracleDataAdapter(lcSqlstatement, lobranomex.gcConn);
                // The connection was confirmed open at the start, so Fill uses it as it is and
                // leaves it open; the explicit close below is what releases it. Columns in lotable
                // come from the result set of the statement.
                lobranomex.moDataadapter.Fill(lotable);

                // On success gcErrormessage holds a status rather than an error: entry 16686
                // followed by the row count. With 42 rows it ends in 42. With no rows it ends in
                // 0, and the empty table is still returned, not null.
                lobranomex.gcErrormessage = ResourceStringTable.ReadString(16686) + System.Convert.ToString(lotable.Rows.Count);

                // Closed on success as well, so the caller must reopen gcConn before the next
                // call, or the first check returns null.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                return lotable;

            }
            catch(Exception ex)
            {
                // Stays 0 whenever the stack trace does not yield a number, and the error message
                // then ends in 0.
                int lnLinenumber = 0;
                //Ex. \r\n2 in c:\Development\Csharp\CsharpImportConsole\modFunctions.cs:line 264
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    // The match must start after position 0. A match at the very start of the
                    // trace leaves lnLinenumber at 0.
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Reads from six characters past the first occurrence of entry 16704 and
                        // lets Val take the leading numeric part, which is 0 when there is none.
                        // Val returns a double, which Convert.ToInt32 rounds. Example: an
                        // occurrence at index 100 means reading from index 106, and text there
                        // beginning "264:" gives 264. IndexOf searches from the start, so with
                        // several frames the earliest frame containing the fragment supplies the
                        // number.
                        lnLinenumber = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }//if (Regex.Match(ex.StackTrace, @":line [0-9]+$").Index > 0)
                }

                // Builds the error text from entry 16717, the exception message, a newline, entry
                // 16764 with the method name taken from reflection, and entry 16783 with
                // lnLinenumber. This overwrites any earlier status in gcErrormessage.
                lobranomex.gcErrormessage =
                ResourceStringTable.ReadString(16717) +
                ex.Message +
                System.Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name +
                ResourceStringTable.ReadString(16783) + lnLinenumber;

                // Closed here too, so the connection is closed on return whether the success path
                // or the exception path ran.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                // Logs entry 135837 plus the method name, the stack trace, the composed message,
                // the firm number, gcUserid joined directly to gcLoginipaddress, and the statement
                // text as far as it was built. If WriteToErrorLog itself throws, that exception
                // leaves this method, since nothing here catches it.
                lobranomex.WriteToErrorLog(
                    ResourceStringTable.ReadString(135837) + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex.StackTrace,
                    lobranomex.gcErrormessage,
                    lobranomex.gcFirmnumber,
                    lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSqlstatement
                    );

                // Callers see only null here, and the reason is in gcErrormessage.
                return null;
            }
        }//public System.Data.DataTable DematTransactionReconciliation
    }
}
