/*
 * Builds one long Oracle SELECT statement from fixed text fragments read out of
 * ResourceStringTable, runs it on the connection held by loVelmera, and returns the filled
 * DataTable, or null on failure. The statement is assembled from several segments, each bounded by
 * the cash or FO pay-in and pay-out dates. Branch, client-filter, client-code, client-name and
 * exchange fragments are worked out first and then spliced into those segments. After the fill,
 * four source columns of each row are merged into one column and the four are dropped. loVelmera
 * is shared state throughout: it supplies the open connection, firm and year values and branch
 * settings, receives the adapter, and carries the status or error text back in gcErrormessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Brokerage;
namespace globalreports
{
    public partial class globaldetails
    {
        #region"Billplus Finance"
        /// <summary>
        /// Reads the report rows for one firm and financial year. The two cash dates and the two FO
        /// dates bound different query segments. tnEntireexchange 0 limits the query to
        /// tcExchangecode. tcClientfilter, the client-code pair and the client-name pair narrow the
        /// rows further. The caller must open loVelmera.gcConn first. Every path after the first
        /// check closes that connection, so it has to be reopened before the next call. The result
        /// text is left in loVelmera.gcErrormessage, on success as well as on failure.
        /// </summary>
        public DataTable getBillplusfinance(DateTime tdCashpayindate, DateTime tdCashpayoutdate, DateTime tdFoPayindate, DateTime tdFopayoutdate, int tnEntireexchange, String tcExchangecode, int tnAngleselection, String tcBackend, String tcMainstring, String tcSubstring, String tcClientfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname)
        {
            // Declared outside the try so the catch block can log whatever part of the SQL text
            // was built before the failure.
            string lcStrsql = String.Empty;
            DataTable loDatatable;
            int lnCnt;
            try
            {
                // Precondition: the shared connection must already be open. If it is not, the
                // method stores a message in gcErrormessage and returns null without touching the
                // connection.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;

                }
                // On a 64-bit operating system the method refuses to run inside a 32-bit process.
                // On a 32-bit operating system this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        // This early return closes the connection the caller opened, just like the
                        // success and error paths further down.
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Restarts the statement text from empty. Every later step only appends to it, so
                // fragment order decides the final SQL.
                lcStrsql = String.Empty;

                // Seven branch-restriction fragments. Any that stay empty are appended as nothing,
                // so the query runs with no branch restriction. Only the Sc, Tr, Dl and Ir
                // fragments are spliced into the statement further down.
                string lcsubbranchesBi = "";
                string lcsubbranchesSc = "";
                string lcsubbranchesFo = "";
                string lcsubbranchesIr = "";
                string lcsubbranchesDl = "";
                string lcsubbranchesTr = "";
                string lcsubbranchesBiho = "";

                // Branch restriction only applies when the first character of gcBranchid matches
                // the stored marker string. An empty gcBranchid makes Substring throw
                // ArgumentOutOfRangeException, which sends control to the catch block, so the
                // method returns null.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {

                    // A gcBranchid equal to this stored value skips restriction altogether and
                    // leaves all fragments empty, the same as failing the outer test.
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // With gnSubho set to 1 the restriction covers the list in gaSubbranchho.
                        // Otherwise it covers the single code in gcBranchcode (else branch below).
                        if (loVelmera.gnSubho == 1)
                        {
                            lnCnt = 0;
                            // All six list fragments begin with the same opening string (id 403).
                            // Codes are appended after it, and the closing string (id 400) is
                            // written only when the loop reaches a blank entry.
                            lcsubbranchesBi = ResourceStringTable.ReadString(403);
                            lcsubbranchesFo = ResourceStringTable.ReadString(403);
                            lcsubbranchesSc = ResourceStringTable.ReadString(403);
                            lcsubbranchesDl = ResourceStringTable.ReadString(403);
                            lcsubbranchesTr = ResourceStringTable.ReadString(403);
                            lcsubbranchesIr = ResourceStringTable.ReadString(403);
                            // Each pass adds one code to all six fragments. Each fragment uses its
                            // own prefix string but shares the suffix read by id 386, so the six
                            // stay in step code for code. The first entry is appended even when it
                            // is blank, because only the following entry is tested.
                            for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchho.Length - 1; lnCnt++)
                            {
                                lcsubbranchesBi = lcsubbranchesBi + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);
                                lcsubbranchesSc = lcsubbranchesSc + ResourceStringTable.ReadString(174135) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);
                                lcsubbranchesDl = lcsubbranchesDl + ResourceStringTable.ReadString(992957) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);
                                lcsubbranchesTr = lcsubbranchesTr + ResourceStringTable.ReadString(174166) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);
                                lcsubbranchesIr = lcsubbranchesIr + ResourceStringTable.ReadString(682450) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);
                                lcsubbranchesFo = lcsubbranchesFo + ResourceStringTable.ReadString(294387) + loVelmera.gaSubbranchho[lnCnt] + ResourceStringTable.ReadString(386);

                                // Worked example: gaSubbranchho = {"B1","B2",""}. Pass 0 appends
                                // prefix+B1+suffix; the next entry "B2" is non-blank, so the
                                // separator (id 391) follows. Pass 1 appends prefix+B2+suffix; the
                                // next entry is blank, so the closing string (id 400) follows and
                                // the loop stops. A list with no blank entry runs to its last code
                                // with nothing added after it at this step.
                                if (lnCnt + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnCnt + 1].Trim() != string.Empty)
                                    {
                                        lcsubbranchesBi = lcsubbranchesBi + ResourceStringTable.ReadString(391);
                                        lcsubbranchesSc = lcsubbranchesSc + ResourceStringTable.ReadString(391);
                                        lcsubbranchesDl = lcsubbranchesDl + ResourceStringTable.ReadString(391);
                                        lcsubbranchesTr = lcsubbranchesTr + ResourceStringTable.ReadString(391);
                                        lcsubbranchesIr = lcsubbranchesIr + ResourceStringTable.ReadString(391);
                                        lcsubbranchesFo = lcsubbranchesFo + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcsubbranchesBi = lcsubbranchesBi + ResourceStringTable.ReadString(400);
                                        lcsubbranchesSc = lcsubbranchesSc + ResourceStringTable.ReadString(400);
                                        lcsubbranchesDl = lcsubbranchesDl + ResourceStringTable.ReadString(400);
                                        lcsubbranchesTr = lcsubbranchesTr + ResourceStringTable.ReadString(400);
                                        lcsubbranchesIr = lcsubbranchesIr + ResourceStringTable.ReadString(400);
                                        lcsubbranchesFo = lcsubbranchesFo + ResourceStringTable.ReadString(400);
                                        // Stops at the first blank entry, so any codes listed
                                        // after a blank are never included.
                                        break;
                                    }
                                }
                            }

                            // The Biho fragment is built only when at least one of these eight
                            // filter flags on loVelmera equals 1. It walks gaSubbranchcode rather
                            // than gaSubbranchho.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnCnt = 0;
                                lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(403);
                                // Only one prefix is used per code, picked by the first flag that
                                // is set, in this order: family, sub-family, dealer, current
                                // dealer, cross dealer, team leader, introducer. The remaining
                                // case falls to the else branch.
                                for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchcode.Length - 1; lnCnt++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer case writes the same code twice. It
                                        // starts with the same prefix as the dealer case and uses
                                        // a second fragment (id 174760) between the two copies.
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        // This branch is reached only when the seven flags tested
                                        // above are all not 1. Because the outer test required one
                                        // of eight flags to be 1, here gnRelationshipfilter must
                                        // be 1.
                                        lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnCnt] + ResourceStringTable.ReadString(386);
                                    }

                                    // Same separator and closing rule as the sub-branch loop
                                    // above: a separator (id 391) before a non-blank next code,
                                    // the closing string (id 400) and a stop at a blank one.
                                    if (lnCnt + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCnt + 1].Trim() != string.Empty)
                                        {
                                            lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcsubbranchesBiho = lcsubbranchesBiho + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Single-branch case: each fragment wraps only gcBranchcode between
                            // its own prefix and the shared suffix, with no opening or closing
                            // list strings.
                            lcsubbranchesBi = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsubbranchesSc = ResourceStringTable.ReadString(174817) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsubbranchesDl = ResourceStringTable.ReadString(992992) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsubbranchesTr = ResourceStringTable.ReadString(174856) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsubbranchesIr = ResourceStringTable.ReadString(682491) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcsubbranchesFo = ResourceStringTable.ReadString(294552) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }

                }

                // Receives every row of the single combined query and is returned to the caller
                // after its columns are reshaped.
                DataTable loDatatableFO;
                loDatatableFO = new DataTable();

                // Five client-filter fragments, one for each segment family of the query. They
                // stay empty when neither tcClientfilter nor a client-code range is supplied.
                string lcCashposbf = string.Empty, lcFoposbf = string.Empty, lcCashpartywiseclientbf = string.Empty, lcFopartywiseclientbf = string.Empty, lcDematclientbf = string.Empty;
                // loVelmera.Inputstringsplitter derives one fragment per selector (9, 10, 11, 12,
                // 24) from the same tcClientfilter text. Each fragment is later appended to the
                // segment whose variable it fills.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcCashposbf = loVelmera.Inputstringsplitter(tcClientfilter, 9);
                    lcFoposbf = loVelmera.Inputstringsplitter(tcClientfilter, 10);
                    lcCashpartywiseclientbf = loVelmera.Inputstringsplitter(tcClientfilter, 11);
                    lcFopartywiseclientbf = loVelmera.Inputstringsplitter(tcClientfilter, 12);
                    lcDematclientbf = loVelmera.Inputstringsplitter(tcClientfilter, 24);

                }

                // The code range is added only when both ends are given; a single bound is
                // ignored. Single quotes are doubled before splicing. For example, a start code
                // AB'C1 is inserted as AB''C1, so the quote stays inside the SQL literal. The
                // range is appended after any tcClientfilter fragment, not in place of it.
                if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                {
                    lcCashposbf = lcCashposbf + ResourceStringTable.ReadString(993231) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(993278) + tcEndclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1158);
                    lcFoposbf = lcFoposbf + ResourceStringTable.ReadString(993325) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(993372) + tcEndclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1158);
                    lcCashpartywiseclientbf = lcCashpartywiseclientbf + ResourceStringTable.ReadString(993419) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(993470) + tcEndclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1158);
                    lcFopartywiseclientbf = lcFopartywiseclientbf + ResourceStringTable.ReadString(1318234) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1318285) + tcEndclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1158);
                    lcDematclientbf = lcDematclientbf + ResourceStringTable.ReadString(1318336) + tcStartclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1318385) + tcEndclientcode.Replace("'", "''") + ResourceStringTable.ReadString(1158);
                }

                string lcexchange = string.Empty;

                // With tnEntireexchange 0 the fragment wraps tcExchangecode after one substring in
                // it is replaced by another (ids 809 and 191530). With any other value the
                // fragment is empty, so no exchange condition is added anywhere it is spliced.
                lcexchange = tnEntireexchange == 0 ? ResourceStringTable.ReadString(191485) + tcExchangecode.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(191530)) + ResourceStringTable.ReadString(1158) : "";

                // From here on the first segment is assembled from fixed fragments, in order.
                // Inserting, dropping or reordering a line changes the SQL text itself.
                lcStrsql += ResourceStringTable.ReadString(1318434);
                lcStrsql += ResourceStringTable.ReadString(1318479);
                lcStrsql += ResourceStringTable.ReadString(1318574);
                lcStrsql += ResourceStringTable.ReadString(1318667);
                lcStrsql += ResourceStringTable.ReadString(1318758);
                lcStrsql += ResourceStringTable.ReadString(1318797);
                lcStrsql += ResourceStringTable.ReadString(1318916);
                lcStrsql += ResourceStringTable.ReadString(1319058);
                lcStrsql += ResourceStringTable.ReadString(1319179);
                lcStrsql += ResourceStringTable.ReadString(1319329);
                lcStrsql += ResourceStringTable.ReadString(1319444);
                lcStrsql += ResourceStringTable.ReadString(1319576);
                lcStrsql += ResourceStringTable.ReadString(1319691);
                lcStrsql += ResourceStringTable.ReadString(898877);
                lcStrsql += ResourceStringTable.ReadString(1319823);
                lcStrsql += ResourceStringTable.ReadString(1319983);
                lcStrsql += ResourceStringTable.ReadString(1320143);
                lcStrsql += ResourceStringTable.ReadString(1320254);
                lcStrsql += ResourceStringTable.ReadString(1320321);
                lcStrsql += ResourceStringTable.ReadString(656734);
                lcStrsql += ResourceStringTable.ReadString(1320477);
                lcStrsql += ResourceStringTable.ReadString(1320590);
                lcStrsql += ResourceStringTable.ReadString(1320724);
                lcStrsql += ResourceStringTable.ReadString(1320837);
                lcStrsql += ResourceStringTable.ReadString(1320936);
                lcStrsql += ResourceStringTable.ReadString(1321033);
                lcStrsql += ResourceStringTable.ReadString(1321124);
                lcStrsql += ResourceStringTable.ReadString(1321219);
                lcStrsql += ResourceStringTable.ReadString(1321314);
                lcStrsql += ResourceStringTable.ReadString(1321411);
                lcStrsql += ResourceStringTable.ReadString(1321502);
                lcStrsql += ResourceStringTable.ReadString(1321607);
                lcStrsql += ResourceStringTable.ReadString(1321698);
                lcStrsql += ResourceStringTable.ReadString(1321797);
                lcStrsql += ResourceStringTable.ReadString(1321884);
                lcStrsql += ResourceStringTable.ReadString(1321977);
                lcStrsql += ResourceStringTable.ReadString(1322157);
                // Adds one extra fragment to this segment only when both a start and an end client
                // name are given. The matching name conditions are appended later in the same
                // segment.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1322293);
                    }
                }
                lcStrsql += ResourceStringTable.ReadString(231825);
                lcStrsql += ResourceStringTable.ReadString(231977);
                lcStrsql += ResourceStringTable.ReadString(232153);
                lcStrsql += ResourceStringTable.ReadString(232309);
                lcStrsql += ResourceStringTable.ReadString(232465);
                lcStrsql += ResourceStringTable.ReadString(232655);
                // Firm number and financial-year text from loVelmera are inserted as given between
                // fixed fragments and the shared suffix (id 386).
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(232795) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(232927) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                lcStrsql += ResourceStringTable.ReadString(233059);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1322336) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql += ResourceStringTable.ReadString(1322395);
                // Dates are formatted with the stored format string under InvariantCulture. The
                // SQL text therefore does not depend on the machine's regional settings. This
                // segment uses the cash pay-in and pay-out dates.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1322456) + tdCashpayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1322525) + tdCashpayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql += ResourceStringTable.ReadString(1322594);
                lcStrsql += ResourceStringTable.ReadString(1322695);
                lcStrsql += ResourceStringTable.ReadString(1322788);
                lcStrsql += ResourceStringTable.ReadString(1322913);
                lcStrsql += ResourceStringTable.ReadString(1323047);
                lcStrsql += ResourceStringTable.ReadString(1323166);
                lcStrsql += ResourceStringTable.ReadString(1323267);
                // Adds the exchange fragment unchanged here. Later segments reuse it with one
                // token swapped for a segment-specific string.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323364) + lcexchange;
                lcStrsql += ResourceStringTable.ReadString(1323443);
                // Name-range block: adds fixed fragments, the numeric gnFinancialyear, and the two
                // client names with single quotes doubled. Both names must be non-empty, as at the
                // earlier check, otherwise none of this is added.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1323528);
                        lcStrsql += ResourceStringTable.ReadString(1323609);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(286530) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323682) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    }
                }
                // The cash client fragment and the Sc branch fragment are appended back to back
                // here. Both can be empty, in which case this segment has no client or branch
                // restriction.
                lcStrsql = lcStrsql + lcCashposbf + lcsubbranchesSc;
                lcStrsql += ResourceStringTable.ReadString(1323729);
                // gnFinancialyear is the numeric form of the year, while gcFinancialyear is used
                // as text elsewhere. Both are read from loVelmera.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcStrsql += ResourceStringTable.ReadString(1323889);
                lcStrsql += ResourceStringTable.ReadString(1323974);
                lcStrsql += ResourceStringTable.ReadString(1324057);
                lcStrsql += ResourceStringTable.ReadString(1324138);
                lcStrsql += ResourceStringTable.ReadString(1324177);
                lcStrsql += ResourceStringTable.ReadString(1324272);
                lcStrsql += ResourceStringTable.ReadString(1324365);
                lcStrsql += ResourceStringTable.ReadString(1324456);
                // Several fragments from the first segment are reused here with the same ids, so
                // editing a shared stored fragment changes more than one segment.
                lcStrsql += ResourceStringTable.ReadString(1320321);
                lcStrsql += ResourceStringTable.ReadString(1320477);
                lcStrsql += ResourceStringTable.ReadString(1320590);
                lcStrsql += ResourceStringTable.ReadString(1320724);
                lcStrsql += ResourceStringTable.ReadString(656734);
                lcStrsql += ResourceStringTable.ReadString(1324551);
                lcStrsql += ResourceStringTable.ReadString(1324650);
                lcStrsql += ResourceStringTable.ReadString(1324747);
                lcStrsql += ResourceStringTable.ReadString(1324838);
                lcStrsql += ResourceStringTable.ReadString(1324933);
                lcStrsql += ResourceStringTable.ReadString(1325028);
                lcStrsql += ResourceStringTable.ReadString(1325125);
                lcStrsql += ResourceStringTable.ReadString(1325216);
                lcStrsql += ResourceStringTable.ReadString(1325321);
                lcStrsql += ResourceStringTable.ReadString(1325412);
                lcStrsql += ResourceStringTable.ReadString(1325511);
                lcStrsql += ResourceStringTable.ReadString(1325598);
                lcStrsql += ResourceStringTable.ReadString(1325691);
                lcStrsql += ResourceStringTable.ReadString(1325843);
                // Same two-name condition as before, written as one test. It adds the extra
                // fragment for this segment.
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcStrsql += ResourceStringTable.ReadString(1325936);
                }
                // Restricts this segment to the firm number, inserted as given.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1325983) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql += ResourceStringTable.ReadString(1326054);
                lcStrsql += ResourceStringTable.ReadString(1326129);
                lcStrsql += ResourceStringTable.ReadString(1326238);
                lcStrsql += ResourceStringTable.ReadString(1326331);
                // This segment is also bounded by the cash pay-in and pay-out dates, formatted the
                // same way as in the first segment.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1326428) + tdCashpayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1326509) + tdCashpayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                // This segment takes the FO client fragment together with the Tr branch fragment.
                lcStrsql = lcStrsql + lcFoposbf + lcsubbranchesTr;
                // Name-range conditions for this segment, built with fragment ids of their own.
                // The year fragment and quote handling are the same as before.
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcStrsql += ResourceStringTable.ReadString(1294178);
                    lcStrsql += ResourceStringTable.ReadString(1294271);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(313706) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(1326590) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(1326649) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                }
                lcStrsql += ResourceStringTable.ReadString(1326708);
                lcStrsql += ResourceStringTable.ReadString(1326821);
                lcStrsql += ResourceStringTable.ReadString(1326928);
                lcStrsql += ResourceStringTable.ReadString(1327066);
                lcStrsql += ResourceStringTable.ReadString(1327212);
                // Reuses the exchange fragment after replacing the token read by id 1296192 with
                // this segment's string (id 1296179). When the fragment is empty, the replacement
                // has no effect.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1327317) + lcexchange.Replace(ResourceStringTable.ReadString(1296192), ResourceStringTable.ReadString(1296179));
                lcStrsql += ResourceStringTable.ReadString(1327414);
                lcStrsql += ResourceStringTable.ReadString(1327509);
                lcStrsql += ResourceStringTable.ReadString(1327602);
                lcStrsql += ResourceStringTable.ReadString(1327637);
                lcStrsql += ResourceStringTable.ReadString(1327744);
                lcStrsql += ResourceStringTable.ReadString(1327849);
                // Next segment: this section alternates fragments shared with the first segment
                // and ones of its own, in a fixed order.
                lcStrsql += ResourceStringTable.ReadString(1318758);
                lcStrsql += ResourceStringTable.ReadString(1327952);
                lcStrsql += ResourceStringTable.ReadString(1318916);
                lcStrsql += ResourceStringTable.ReadString(1328075);
                lcStrsql += ResourceStringTable.ReadString(1319179);
                lcStrsql += ResourceStringTable.ReadString(1328200);
                lcStrsql += ResourceStringTable.ReadString(1319444);
                lcStrsql += ResourceStringTable.ReadString(1328319);
                lcStrsql += ResourceStringTable.ReadString(1319691);
                lcStrsql += ResourceStringTable.ReadString(898877);
                lcStrsql += ResourceStringTable.ReadString(1319823);
                lcStrsql += ResourceStringTable.ReadString(1319983);
                lcStrsql += ResourceStringTable.ReadString(1320143);
                lcStrsql += ResourceStringTable.ReadString(1320254);
                lcStrsql += ResourceStringTable.ReadString(1328438);
                lcStrsql += ResourceStringTable.ReadString(1328590);
                lcStrsql += ResourceStringTable.ReadString(1328699);
                lcStrsql += ResourceStringTable.ReadString(1328829);
                lcStrsql += ResourceStringTable.ReadString(1328938);
                lcStrsql += ResourceStringTable.ReadString(1329041);
                lcStrsql += ResourceStringTable.ReadString(1329148);
                lcStrsql += ResourceStringTable.ReadString(1329255);
                lcStrsql += ResourceStringTable.ReadString(1329364);
                lcStrsql += ResourceStringTable.ReadString(1329471);
                lcStrsql += ResourceStringTable.ReadString(1329580);
                lcStrsql += ResourceStringTable.ReadString(1329683);
                lcStrsql += ResourceStringTable.ReadString(1329800);
                lcStrsql += ResourceStringTable.ReadString(1329903);
                lcStrsql += ResourceStringTable.ReadString(1330014);
                lcStrsql += ResourceStringTable.ReadString(1330117);
                lcStrsql += ResourceStringTable.ReadString(1330216);
                lcStrsql += ResourceStringTable.ReadString(1330323);
                lcStrsql += ResourceStringTable.ReadString(1330436);
                lcStrsql += ResourceStringTable.ReadString(1330616);
                // Same optional name fragment (id 1322293) as in the first segment, added under
                // the same two-name condition.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1322293);
                    }
                }
                lcStrsql += ResourceStringTable.ReadString(231825);
                lcStrsql += ResourceStringTable.ReadString(231977);
                lcStrsql += ResourceStringTable.ReadString(232153);
                lcStrsql += ResourceStringTable.ReadString(232309);
                lcStrsql += ResourceStringTable.ReadString(232465);
                lcStrsql += ResourceStringTable.ReadString(232655);
                // Same firm and financial-year restriction as in the first segment, using the same
                // fragment ids.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(232795) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(232927) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                lcStrsql += ResourceStringTable.ReadString(1330790);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1330926) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql += ResourceStringTable.ReadString(1330989);
                lcStrsql += ResourceStringTable.ReadString(1331114);
                // The cash client fragment and the Dl branch fragment go into this segment. Right
                // after them come the date bounds, which here are the FO pay-in and pay-out dates.
                lcStrsql = lcStrsql + lcCashpartywiseclientbf + lcsubbranchesDl;
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1331248) + tdFoPayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1331321) + tdFopayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql += ResourceStringTable.ReadString(1331394);
                lcStrsql += ResourceStringTable.ReadString(1331497);
                lcStrsql += ResourceStringTable.ReadString(1331592);
                lcStrsql += ResourceStringTable.ReadString(1331756);
                lcStrsql += ResourceStringTable.ReadString(1331861);
                lcStrsql += ResourceStringTable.ReadString(1331958);
                lcStrsql += ResourceStringTable.ReadString(1323166);
                lcStrsql += ResourceStringTable.ReadString(1332081);
                lcStrsql += ResourceStringTable.ReadString(1332182);
                lcStrsql += ResourceStringTable.ReadString(1332267);
                // Exchange fragment again, with the same token swapped for a different string (id
                // 1332453).
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1332356) + lcexchange.Replace(ResourceStringTable.ReadString(1296192), ResourceStringTable.ReadString(1332453));
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1332470);
                        lcStrsql += ResourceStringTable.ReadString(1332555);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(286530) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323682) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    }
                }
                // Adds the numeric year condition unconditionally, after the optional name block.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcStrsql += ResourceStringTable.ReadString(1332632);
                lcStrsql += ResourceStringTable.ReadString(1332721);
                lcStrsql += ResourceStringTable.ReadString(1332808);
                lcStrsql += ResourceStringTable.ReadString(1332893);
                lcStrsql += ResourceStringTable.ReadString(1332928);
                lcStrsql += ResourceStringTable.ReadString(1333035);
                lcStrsql += ResourceStringTable.ReadString(1333140);
                lcStrsql += ResourceStringTable.ReadString(1333245);
                lcStrsql += ResourceStringTable.ReadString(1328438);
                lcStrsql += ResourceStringTable.ReadString(1328590);
                lcStrsql += ResourceStringTable.ReadString(1328699);
                lcStrsql += ResourceStringTable.ReadString(1328829);
                lcStrsql += ResourceStringTable.ReadString(1333348);
                lcStrsql += ResourceStringTable.ReadString(1333451);
                lcStrsql += ResourceStringTable.ReadString(1333558);
                lcStrsql += ResourceStringTable.ReadString(1333665);
                lcStrsql += ResourceStringTable.ReadString(1333774);
                lcStrsql += ResourceStringTable.ReadString(1333881);
                lcStrsql += ResourceStringTable.ReadString(1333990);
                lcStrsql += ResourceStringTable.ReadString(1334093);
                lcStrsql += ResourceStringTable.ReadString(1334210);
                lcStrsql += ResourceStringTable.ReadString(1334313);
                lcStrsql += ResourceStringTable.ReadString(1330014);
                lcStrsql += ResourceStringTable.ReadString(1334424);
                lcStrsql += ResourceStringTable.ReadString(1334523);
                lcStrsql += ResourceStringTable.ReadString(1334630);
                lcStrsql += ResourceStringTable.ReadString(1334743);
                lcStrsql += ResourceStringTable.ReadString(1334889);
                // Optional extra fragment for the next segment, under the same two-name condition.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1335008);
                    }
                }
                // Firm number restriction, then the FO client fragment with the Tr branch
                // fragment. Tr is therefore spliced into two segments.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1335047) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql = lcStrsql + lcFopartywiseclientbf + lcsubbranchesTr;
                // FO pay-in and pay-out dates bound this segment.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1335110) + tdFoPayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1335183) + tdFopayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql += ResourceStringTable.ReadString(1335256);
                lcStrsql += ResourceStringTable.ReadString(1335381);
                lcStrsql += ResourceStringTable.ReadString(1335515);
                lcStrsql += ResourceStringTable.ReadString(1335622);
                lcStrsql += ResourceStringTable.ReadString(1335723);
                lcStrsql += ResourceStringTable.ReadString(1335826);
                lcStrsql += ResourceStringTable.ReadString(1335911);
                lcStrsql += ResourceStringTable.ReadString(1336002);
                lcStrsql += ResourceStringTable.ReadString(1336105);
                lcStrsql += ResourceStringTable.ReadString(1336200);
                lcStrsql += ResourceStringTable.ReadString(1336364);
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1336461);
                        lcStrsql += ResourceStringTable.ReadString(1336546);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(286530) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323682) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    }
                }
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1323822) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // Exchange fragment with the token swapped for a third string (id 1336712).
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1336623) + lcexchange.Replace(ResourceStringTable.ReadString(1296192), ResourceStringTable.ReadString(1336712));
                lcStrsql += ResourceStringTable.ReadString(1336729);
                lcStrsql += ResourceStringTable.ReadString(1336816);
                lcStrsql += ResourceStringTable.ReadString(1336901);
                lcStrsql += ResourceStringTable.ReadString(1336934);
                lcStrsql += ResourceStringTable.ReadString(1337025);
                // Only the cash pay-in date appears here, and it is followed by a different
                // closing fragment (id 1337145) from the usual date suffix.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1337100) + tdCashpayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1337145);
                lcStrsql += ResourceStringTable.ReadString(1318758);
                lcStrsql += ResourceStringTable.ReadString(1337220);
                lcStrsql += ResourceStringTable.ReadString(1337350);
                lcStrsql += ResourceStringTable.ReadString(898877);
                lcStrsql += ResourceStringTable.ReadString(1337445);
                lcStrsql += ResourceStringTable.ReadString(1337540);
                lcStrsql += ResourceStringTable.ReadString(1337609);
                lcStrsql += ResourceStringTable.ReadString(1337670);
                lcStrsql += ResourceStringTable.ReadString(1337731);
                lcStrsql += ResourceStringTable.ReadString(1337861);
                // Firm number, then a single cash pay-in date bound, then the numeric year.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1337944) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1338019) + tdCashpayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql += ResourceStringTable.ReadString(1338106);
                lcStrsql += ResourceStringTable.ReadString(1338217);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(576232) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcStrsql += ResourceStringTable.ReadString(1338320);
                // The demat client fragment and the Ir branch fragment are spliced here.
                lcStrsql = lcStrsql + lcDematclientbf + lcsubbranchesIr;
                // In this segment the exchange fragment, with its own token swap (ids 1338686 to
                // 1338715), is appended only inside the name-range block. Without both names, no
                // exchange condition is added at this point.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcStrsql += ResourceStringTable.ReadString(1338415);
                        lcStrsql += ResourceStringTable.ReadString(1338516);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(196868) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                        lcStrsql = lcStrsql + ResourceStringTable.ReadString(196933) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386) + lcexchange.Replace(ResourceStringTable.ReadString(1338686), ResourceStringTable.ReadString(1338715));
                    }
                }
                // Fixed fragments only, with no inserted values, until the next firm number
                // restriction.
                lcStrsql += ResourceStringTable.ReadString(1338746);
                lcStrsql += ResourceStringTable.ReadString(1338791);
                lcStrsql += ResourceStringTable.ReadString(1338864);
                lcStrsql += ResourceStringTable.ReadString(1338903);
                lcStrsql += ResourceStringTable.ReadString(962676);
                lcStrsql += ResourceStringTable.ReadString(1339018);
                lcStrsql += ResourceStringTable.ReadString(1336934);
                lcStrsql += ResourceStringTable.ReadString(1339049);
                lcStrsql += ResourceStringTable.ReadString(1339134);
                lcStrsql += ResourceStringTable.ReadString(1339237);
                lcStrsql += ResourceStringTable.ReadString(1339322);
                lcStrsql += ResourceStringTable.ReadString(1339407);
                lcStrsql += ResourceStringTable.ReadString(1318758);
                lcStrsql += ResourceStringTable.ReadString(1339494);
                lcStrsql += ResourceStringTable.ReadString(1339613);
                lcStrsql += ResourceStringTable.ReadString(1339682);
                lcStrsql += ResourceStringTable.ReadString(1339801);
                lcStrsql += ResourceStringTable.ReadString(1339870);
                lcStrsql += ResourceStringTable.ReadString(1339989);
                lcStrsql += ResourceStringTable.ReadString(898877);
                lcStrsql += ResourceStringTable.ReadString(1340056);
                lcStrsql += ResourceStringTable.ReadString(1340119);
                lcStrsql += ResourceStringTable.ReadString(62454);
                lcStrsql += ResourceStringTable.ReadString(1340182);
                lcStrsql += ResourceStringTable.ReadString(1340299);
                lcStrsql += ResourceStringTable.ReadString(1340344);
                lcStrsql += ResourceStringTable.ReadString(1340299);
                lcStrsql += ResourceStringTable.ReadString(1340461);
                lcStrsql += ResourceStringTable.ReadString(1340299);
                lcStrsql += ResourceStringTable.ReadString(216196);
                lcStrsql += ResourceStringTable.ReadString(1340578);
                lcStrsql += ResourceStringTable.ReadString(1340623);
                lcStrsql += ResourceStringTable.ReadString(1340686);
                lcStrsql += ResourceStringTable.ReadString(1340789);
                lcStrsql += ResourceStringTable.ReadString(1340892);
                lcStrsql += ResourceStringTable.ReadString(1340995);
                lcStrsql += ResourceStringTable.ReadString(1341098);
                lcStrsql += ResourceStringTable.ReadString(1341215);
                lcStrsql += ResourceStringTable.ReadString(1341300);
                lcStrsql += ResourceStringTable.ReadString(1341393);
                lcStrsql += ResourceStringTable.ReadString(1341470);
                lcStrsql += ResourceStringTable.ReadString(1341557);
                lcStrsql += ResourceStringTable.ReadString(1341654);
                // Second use of the demat client fragment and the Ir branch fragment, this time
                // bounded by both cash dates.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1337944) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcStrsql = lcStrsql + lcDematclientbf + lcsubbranchesIr;
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1341818) + tdCashpayindate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(764063) + tdCashpayoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                lcStrsql += ResourceStringTable.ReadString(1341907);
                lcStrsql += ResourceStringTable.ReadString(1341984);
                lcStrsql += ResourceStringTable.ReadString(1342109);
                lcStrsql += ResourceStringTable.ReadString(1342218);
                lcStrsql += ResourceStringTable.ReadString(1342337);
                lcStrsql += ResourceStringTable.ReadString(1342462);
                lcStrsql += ResourceStringTable.ReadString(1342573);
                lcStrsql += ResourceStringTable.ReadString(1342688);
                lcStrsql += ResourceStringTable.ReadString(1338106);
                lcStrsql += ResourceStringTable.ReadString(1338217);
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(576232) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                // Here the token-swapped exchange fragment is appended whether or not a name range
                // was given.
                lcStrsql = lcStrsql + ResourceStringTable.ReadString(1338320) + lcexchange.Replace(ResourceStringTable.ReadString(1338686), ResourceStringTable.ReadString(1338715));
                // Same name conditions as in the earlier demat segment, under the same two-name
                // test.
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    lcStrsql += ResourceStringTable.ReadString(1338415);
                    lcStrsql += ResourceStringTable.ReadString(1338516);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(1338609) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(196868) + tcStartclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                    lcStrsql = lcStrsql + ResourceStringTable.ReadString(196933) + tcEndclientname.Replace("'", "''") + ResourceStringTable.ReadString(386);
                }
                // From here to the end of the statement only fixed fragments are appended; no
                // parameter or loVelmera value is inserted.
                lcStrsql += ResourceStringTable.ReadString(1342803);
                lcStrsql += ResourceStringTable.ReadString(1342828);
                lcStrsql += ResourceStringTable.ReadString(1342863);
                lcStrsql += ResourceStringTable.ReadString(1342964);
                lcStrsql += ResourceStringTable.ReadString(1343061);
                lcStrsql += ResourceStringTable.ReadString(628435);
                lcStrsql += ResourceStringTable.ReadString(1343158);
                lcStrsql += ResourceStringTable.ReadString(1343283);
                lcStrsql += ResourceStringTable.ReadString(299997);
                lcStrsql += ResourceStringTable.ReadString(1343324);
                lcStrsql += ResourceStringTable.ReadString(1343634);
                lcStrsql += ResourceStringTable.ReadString(1343693);
                lcStrsql += ResourceStringTable.ReadString(1343786);
                lcStrsql += ResourceStringTable.ReadString(1343887);
                lcStrsql += ResourceStringTable.ReadString(1343988);
                lcStrsql += ResourceStringTable.ReadString(1344130);
                lcStrsql += ResourceStringTable.ReadString(1344181);
                lcStrsql += ResourceStringTable.ReadString(1344286);
                lcStrsql += ResourceStringTable.ReadString(1344387);
                lcStrsql += ResourceStringTable.ReadString(1344488);
                lcStrsql += ResourceStringTable.ReadString(1344609);
                lcStrsql += ResourceStringTable.ReadString(1344702);
                lcStrsql += ResourceStringTable.ReadString(1344795);
                lcStrsql += ResourceStringTable.ReadString(1344904);
                lcStrsql += ResourceStringTable.ReadString(1344989);
                lcStrsql += ResourceStringTable.ReadString(1345040);
                lcStrsql += ResourceStringTable.ReadString(1345097);
                lcStrsql += ResourceStringTable.ReadString(1345152);
                lcStrsql += ResourceStringTable.ReadString(1345207);
                lcStrsql += ResourceStringTable.ReadString(1345262);
                lcStrsql += ResourceStringTable.ReadString(1345315);
                lcStrsql += ResourceStringTable.ReadString(100889);
                lcStrsql += ResourceStringTable.ReadString(1345392);
                lcStrsql += ResourceStringTable.ReadString(1345493);
                lcStrsql += ResourceStringTable.ReadString(1345590);
                lcStrsql += ResourceStringTable.ReadString(1345687);
                lcStrsql += ResourceStringTable.ReadString(1346015);
                lcStrsql += ResourceStringTable.ReadString(1346108);
                lcStrsql += ResourceStringTable.ReadString(1346209);
                lcStrsql += ResourceStringTable.ReadString(1346310);
                lcStrsql += ResourceStringTable.ReadString(1346458);
                lcStrsql += ResourceStringTable.ReadString(1346509);
                lcStrsql += ResourceStringTable.ReadString(1346614);
                lcStrsql += ResourceStringTable.ReadString(1346715);
                lcStrsql += ResourceStringTable.ReadString(1346816);
                lcStrsql += ResourceStringTable.ReadString(1346937);
                lcStrsql += ResourceStringTable.ReadString(1347030);
                lcStrsql += ResourceStringTable.ReadString(1347123);
                lcStrsql += ResourceStringTable.ReadString(1347232);
                // The run of fragments 1344989 to 1345262 recurs several times in this tail, so a
                // change to any of those stored strings affects each occurrence.
                lcStrsql += ResourceStringTable.ReadString(1344989);
                lcStrsql += ResourceStringTable.ReadString(1345040);
                lcStrsql += ResourceStringTable.ReadString(1345097);
                lcStrsql += ResourceStringTable.ReadString(1345152);
                lcStrsql += ResourceStringTable.ReadString(1345207);
                lcStrsql += ResourceStringTable.ReadString(1345262);
                lcStrsql += ResourceStringTable.ReadString(1347317);
                lcStrsql += ResourceStringTable.ReadString(100889);
                lcStrsql += ResourceStringTable.ReadString(1347410);
                lcStrsql += ResourceStringTable.ReadString(1347505);
                lcStrsql += ResourceStringTable.ReadString(1347598);
                lcStrsql += ResourceStringTable.ReadString(628435);
                lcStrsql += ResourceStringTable.ReadString(1347691);
                lcStrsql += ResourceStringTable.ReadString(1343283);
                lcStrsql += ResourceStringTable.ReadString(299997);
                lcStrsql += ResourceStringTable.ReadString(1347812);
                lcStrsql += ResourceStringTable.ReadString(1343634);
                lcStrsql += ResourceStringTable.ReadString(1348106);
                lcStrsql += ResourceStringTable.ReadString(1348195);
                lcStrsql += ResourceStringTable.ReadString(1348292);
                lcStrsql += ResourceStringTable.ReadString(1348389);
                lcStrsql += ResourceStringTable.ReadString(1344130);
                lcStrsql += ResourceStringTable.ReadString(1348523);
                lcStrsql += ResourceStringTable.ReadString(1348624);
                lcStrsql += ResourceStringTable.ReadString(1348721);
                lcStrsql += ResourceStringTable.ReadString(1348818);
                lcStrsql += ResourceStringTable.ReadString(1348935);
                lcStrsql += ResourceStringTable.ReadString(1349024);
                lcStrsql += ResourceStringTable.ReadString(1349113);
                lcStrsql += ResourceStringTable.ReadString(1349218);
                lcStrsql += ResourceStringTable.ReadString(1344989);
                lcStrsql += ResourceStringTable.ReadString(1345040);
                lcStrsql += ResourceStringTable.ReadString(1345097);
                lcStrsql += ResourceStringTable.ReadString(1345152);
                lcStrsql += ResourceStringTable.ReadString(1345207);
                lcStrsql += ResourceStringTable.ReadString(1345262);
                lcStrsql += ResourceStringTable.ReadString(1349299);
                lcStrsql += ResourceStringTable.ReadString(100889);
                lcStrsql += ResourceStringTable.ReadString(1349368);
                lcStrsql += ResourceStringTable.ReadString(1349465);
                lcStrsql += ResourceStringTable.ReadString(1349558);
                lcStrsql += ResourceStringTable.ReadString(1349651);
                lcStrsql += ResourceStringTable.ReadString(1349963);
                lcStrsql += ResourceStringTable.ReadString(1350052);
                lcStrsql += ResourceStringTable.ReadString(1350149);
                lcStrsql += ResourceStringTable.ReadString(1350246);
                lcStrsql += ResourceStringTable.ReadString(1346458);
                lcStrsql += ResourceStringTable.ReadString(1350386);
                lcStrsql += ResourceStringTable.ReadString(1350487);
                lcStrsql += ResourceStringTable.ReadString(1350584);
                lcStrsql += ResourceStringTable.ReadString(1350681);
                lcStrsql += ResourceStringTable.ReadString(1350798);
                lcStrsql += ResourceStringTable.ReadString(1350887);
                lcStrsql += ResourceStringTable.ReadString(1350976);
                lcStrsql += ResourceStringTable.ReadString(1351081);
                lcStrsql += ResourceStringTable.ReadString(1344989);
                lcStrsql += ResourceStringTable.ReadString(1345040);
                lcStrsql += ResourceStringTable.ReadString(1345097);
                lcStrsql += ResourceStringTable.ReadString(1345152);
                lcStrsql += ResourceStringTable.ReadString(1345207);
                lcStrsql += ResourceStringTable.ReadString(1345262);
                lcStrsql += ResourceStringTable.ReadString(1351162);
                lcStrsql += ResourceStringTable.ReadString(33533);
                lcStrsql += ResourceStringTable.ReadString(1351233);
                lcStrsql += ResourceStringTable.ReadString(1351328);
                lcStrsql += ResourceStringTable.ReadString(1351419);
                lcStrsql += ResourceStringTable.ReadString(1351474);
                lcStrsql += ResourceStringTable.ReadString(1351573);
                lcStrsql += ResourceStringTable.ReadString(1351622);
                lcStrsql += ResourceStringTable.ReadString(1351675);
                lcStrsql += ResourceStringTable.ReadString(1351728);
                lcStrsql += ResourceStringTable.ReadString(1351815);
                lcStrsql += ResourceStringTable.ReadString(1351898);
                lcStrsql += ResourceStringTable.ReadString(1351953);
                lcStrsql += ResourceStringTable.ReadString(1352010);
                lcStrsql += ResourceStringTable.ReadString(1352067);
                lcStrsql += ResourceStringTable.ReadString(1352182);
                lcStrsql += ResourceStringTable.ReadString(1352235);
                lcStrsql += ResourceStringTable.ReadString(1352288);
                lcStrsql += ResourceStringTable.ReadString(748385);
                lcStrsql += ResourceStringTable.ReadString(1352349);
                lcStrsql += ResourceStringTable.ReadString(1345040);
                lcStrsql += ResourceStringTable.ReadString(1352440);
                lcStrsql += ResourceStringTable.ReadString(1345152);
                lcStrsql += ResourceStringTable.ReadString(1345207);
                lcStrsql += ResourceStringTable.ReadString(1345262);
                lcStrsql += ResourceStringTable.ReadString(1352535);
                lcStrsql += ResourceStringTable.ReadString(33533);
                lcStrsql += ResourceStringTable.ReadString(1352602);
                lcStrsql += ResourceStringTable.ReadString(1352695);
                lcStrsql += ResourceStringTable.ReadString(1352784);
                lcStrsql += ResourceStringTable.ReadString(1352869);
                lcStrsql += ResourceStringTable.ReadString(1351573);
                lcStrsql += ResourceStringTable.ReadString(1351622);
                lcStrsql += ResourceStringTable.ReadString(1351675);
                lcStrsql += ResourceStringTable.ReadString(628435);
                lcStrsql += ResourceStringTable.ReadString(1352928);
                lcStrsql += ResourceStringTable.ReadString(1353017);
                lcStrsql += ResourceStringTable.ReadString(1353092);
                lcStrsql += ResourceStringTable.ReadString(1353127);
                lcStrsql += ResourceStringTable.ReadString(1353206);
                lcStrsql += ResourceStringTable.ReadString(1353255);
                lcStrsql += ResourceStringTable.ReadString(1351898);
                lcStrsql += ResourceStringTable.ReadString(1351953);
                lcStrsql += ResourceStringTable.ReadString(1352010);
                lcStrsql += ResourceStringTable.ReadString(1353306);
                lcStrsql += ResourceStringTable.ReadString(1353419);
                lcStrsql += ResourceStringTable.ReadString(1353504);
                lcStrsql += ResourceStringTable.ReadString(1353589);
                lcStrsql += ResourceStringTable.ReadString(1353690);
                lcStrsql += ResourceStringTable.ReadString(1353767);
                lcStrsql += ResourceStringTable.ReadString(1353856);
                lcStrsql += ResourceStringTable.ReadString(1353957);
                lcStrsql += ResourceStringTable.ReadString(1354046);
                lcStrsql += ResourceStringTable.ReadString(1354135);
                lcStrsql += ResourceStringTable.ReadString(1354224);
                lcStrsql += ResourceStringTable.ReadString(1354311);
                lcStrsql += ResourceStringTable.ReadString(1354374);
                lcStrsql += ResourceStringTable.ReadString(1354385);
                lcStrsql += ResourceStringTable.ReadString(1354434);
                lcStrsql += ResourceStringTable.ReadString(1354539);
                lcStrsql += ResourceStringTable.ReadString(1354683);
                lcStrsql += ResourceStringTable.ReadString(1354829);
                lcStrsql += ResourceStringTable.ReadString(1354985);
                lcStrsql += ResourceStringTable.ReadString(1355129);
                lcStrsql += ResourceStringTable.ReadString(1355271);
                lcStrsql += ResourceStringTable.ReadString(1355413);
                lcStrsql += ResourceStringTable.ReadString(1355551);
                lcStrsql += ResourceStringTable.ReadString(1355693);
                lcStrsql += ResourceStringTable.ReadString(1355863);
                lcStrsql += ResourceStringTable.ReadString(1355906);
                lcStrsql += ResourceStringTable.ReadString(1355941);
                lcStrsql += ResourceStringTable.ReadString(1356022);
                lcStrsql += ResourceStringTable.ReadString(1356113);
                lcStrsql += ResourceStringTable.ReadString(1356192);
                lcStrsql += ResourceStringTable.ReadString(1356269);
                lcStrsql += ResourceStringTable.ReadString(1356346);
                // Last fragment. lcStrsql now holds the complete statement sent to the database.
                lcStrsql += ResourceStringTable.ReadString(1356419);

                // The adapter is kept on loVelmera.moDataadapter, so it remains reachable from
                // that object after this method returns.
                loVelmera.moDataadapter = new OracleDataAdapter(lcStrsql, loVelmera.gcConn);

                // The connection is already open at this point. A DataAdapter leaves an open
                // connection open after Fill, which is why it is closed explicitly below.
                loVelmera.moDataadapter.Fill(loDatatableFO);
                int lnCount;
                // Post-processing pass over every returned row. Rows with a blank first source
                // column keep whatever value the query put in the combined column.
                for (lnCount = 0; lnCount <= loDatatableFO.Rows.Count - 1; lnCount++)
                {
                    // Convert.ToString turns DBNull into an empty string, so null and empty
                    // database values both skip the row. The inner test also skips values made
                    // only of whitespace.
                    if (!string.IsNullOrEmpty(Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753092)])))
                    {
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753092)])))
                        {
                            string lcPhone1 = string.Empty, lcPhone2 = string.Empty, lcPhone3 = string.Empty, lcPhone4 = string.Empty;
                            // The flag column is read with Convert.ToInt32. A DBNull there throws
                            // InvalidCastException, which ends the method in the catch block with
                            // null.
                            if (Convert.ToInt32(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753065)]) == 1)
                            {
                                // With the flag set to 1, each of the four values is passed
                                // through TranslateToProperCase with mode 1 and loVelmera.
                                lcPhone1 = TranslateToProperCase(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753092)].ToString(), 1, loVelmera);
                                lcPhone2 = TranslateToProperCase(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753113)].ToString(), 1, loVelmera);
                                lcPhone3 = TranslateToProperCase(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753134)].ToString(), 1, loVelmera);
                                lcPhone4 = TranslateToProperCase(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753155)].ToString(), 1, loVelmera);
                            }
                            else
                            {
                                // For any other flag value the four columns are taken unchanged,
                                // with DBNull read as an empty string.
                                lcPhone1 = Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753092)]);
                                lcPhone2 = Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753113)]);
                                lcPhone3 = Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753134)]);
                                lcPhone4 = Convert.ToString(loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(753155)]);
                            }
                            // An empty value is replaced by the same string (id 13298) that is
                            // used as the separator below, so each of the four positions in the
                            // combined text is filled.
                            lcPhone1 = String.IsNullOrEmpty(lcPhone1) ? ResourceStringTable.ReadString(13298) : lcPhone1;
                            lcPhone2 = String.IsNullOrEmpty(lcPhone2) ? ResourceStringTable.ReadString(13298) : lcPhone2;
                            lcPhone3 = String.IsNullOrEmpty(lcPhone3) ? ResourceStringTable.ReadString(13298) : lcPhone3;
                            lcPhone4 = String.IsNullOrEmpty(lcPhone4) ? ResourceStringTable.ReadString(13298) : lcPhone4;

                            // Each piece is trimmed and followed by the id 13298 string. With
                            // values "a ", "", " c", "d" and that string written T, the result is
                            // "a" + T + (T trimmed) + T + "c" + T + "d" + T.
                            loDatatableFO.Rows[lnCount][ResourceStringTable.ReadString(1356496)] = lcPhone1.Trim() + ResourceStringTable.ReadString(13298) + lcPhone2.Trim() + ResourceStringTable.ReadString(13298) + lcPhone3.Trim() + ResourceStringTable.ReadString(13298) + lcPhone4.Trim() + ResourceStringTable.ReadString(13298);
                        }
                    }
                }

                // The four source columns are dropped so the caller sees only the combined column.
                // The query must return all four; otherwise Columns.Remove throws
                // ArgumentException and the method returns null.
                loDatatableFO.Columns.Remove(ResourceStringTable.ReadString(753092));
                loDatatableFO.Columns.Remove(ResourceStringTable.ReadString(753113));
                loDatatableFO.Columns.Remove(ResourceStringTable.ReadString(753134));
                loDatatableFO.Columns.Remove(ResourceStringTable.ReadString(753155));

                // On success gcErrormessage holds a stored prefix followed by the row count.
                // Callers read it as a status message, not only as an error.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatableFO.Rows.Count.ToString();

                // Closes the connection the caller opened. A second call needs the connection
                // reopened, or it stops at the first check.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                loDatatable = loDatatableFO;

            }
            catch (Exception ex)
            {
                // Line number for the error text. It stays 0 unless it can be read from the stack
                // trace.
                int lnLinenumber = 0;
                // A line number is read only when the pattern matches at a position after the
                // start of the stack trace; a match at index 0 leaves the value at 0.
                if (Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Reads the digits found six characters past the marker (id 16704).
                        // int.TryParse leaves lnLinenumber at 0 when there are no leading digits.
                        int.TryParse(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), @"^\d+").Value, out lnLinenumber);
                    }
                }

                // The error text combines the exception message, the running method's name
                // obtained by reflection, and the parsed line number.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + System.Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;
                // The stack trace, error text, firm number and the SQL built so far are passed to
                // WriteToErrorLog. A failure partway through the build shows up as a truncated
                // statement in the log.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1356521), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcStrsql);

                // As on the success path, the connection is left closed after an error.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Null signals failure; the reason is in loVelmera.gcErrormessage.
                loDatatable = null;
            }
            // Returns either the reshaped table or null, depending on which path set loDatatable.
            return loDatatable;

        }
        #endregion
    }

}
