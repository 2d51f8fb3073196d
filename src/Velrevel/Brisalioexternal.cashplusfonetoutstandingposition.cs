/*
 * Builds one large Oracle query from fragments stored in ResourceStringTable, runs it through the
 * session object loVelmera, and reworks the returned rows before handing them back. Settlement
 * rows from loAldeRia.getSettlementmaster become two rate-condition lists, one for CSH, CD and CUR
 * and one for all other segments. These lists go into a cash part and an FO part, along with
 * client, scrip, firm, zone, region, branch and tag conditions. After the fill, a second query
 * picks a separator, quantity columns are rescaled per segment and a composed text column is
 * written. loVelmera carries the connection, adapter and error text; failures return null.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Brokerage;

namespace Velrevel
{
    public partial class Brisalioexternal
    {
        /// <summary>
        /// Returns the filled and reworked table on success. It returns null when the connection is
        /// not open, the process bitness check fails, the settlement lookup reports a problem or no
        /// rows, the main query returns nothing, or an exception is thrown; in each case
        /// loVelmera.gcErrormessage holds the reason. The flags tnEntireZone, tnEntireregion and
        /// tnEntirebranch are tested against 0 in some places and 1 in others, so a value other
        /// than 0 or 1 can pass one test and fail another. tcFoTransactiontype and tcTagtype are
        /// trimmed without a null check, so a null there ends in the catch block.
        /// </summary>
        public DataTable cashplusfonetoutstandingposition(int tnAngleselection, String tcClientfilter, String tcScripfilter, String tcCashhavingfilter, String tcFohavingfilter, DateTime tdTransactiondate, int tnDatasessionid, String tcCashTransactiontype, String tcFoTransactiontype, Velmera.branomex loVelmera, String tcNotionalfilter, Boolean tlIncludebf, AldeRia.branomex loAldeRia, int tnEntireZone, string tcZonefilter, int tnEntireregion, String tcRegionfilter, int tnEntirebranch, String tcBranchfilter, String tcTagtype, int tnIgnorefirmnumber, String tcFirmfilter, String tcExchangecode)
        {
            // sb first holds the main query text and is later reset for the second query. The
            // catch block writes its current content to the error log, so the log shows whichever
            // query text had been built when the failure happened.
            StringBuilder sb = new StringBuilder("");
            DataTable loLastdaterate;
            // llFounduf and llFoundcf record whether any settlement row has gone into lcuf or
            // lccf. They decide whether a row opens its list with " and (" or joins it with " or",
            // and whether the closing fragment is added after the loop.
            Boolean llFounduf = false;
            Boolean llFoundcf = false;
            // lccf collects the conditions for CSH, CD and CUR settlement rows and lcuf those for
            // every other segment. Both start empty, so the emptiness tests after the loop can
            // tell whether any row was added.
            String lccf = string.Empty;
            String lcuf = string.Empty;
            string lcTranstype1;
            string lcTranstype2;
            string lcFormattedclientlist;
            string lcFormattedfoclientlist;
            string lcFormattedscriplist;
            string lcFormattedfoscriplist;
            string lcFoht;
            string lcFoht1;
            string lcFobranchlist;
            string lcCashbranchlist;
            string lcSubbranchlist;
            string lcFirmcondition;

            // loFinalhavings is filled by the main query and is the table returned on success. The
            // conversion loop changes its rows in place before it is returned.
            DataTable loFinalhavings = new DataTable();

            try
            {
                // Every later database call uses gcConn without opening it, so a connection that
                // is not already open stops the method here. This path appends to gcErrormessage,
                // while the other failure paths replace it. Nothing is closed here because the
                // connection is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage += ResourceStringTable.ReadString(329329);
                    return null;
                }
                //Check whether 64 bit server
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    // A 32-bit process on a 64-bit operating system is refused before any query
                    // runs. The message replaces gcErrormessage, the connection is closed if open,
                    // and null is returned.
                    loVelmera.gcErrormessage = "ER Error in  . Please check 64 bit Dhanrekha";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                /* ASSIGN THE SELECT COMMAND TO GET THE LAST DATE RATE */
                loLastdaterate = new DataTable();
                // Fetches the settlement rows for the transaction date and data session; a null or
                // whitespace exchange code is passed as an empty string. The callee reports its
                // outcome through loVelmera.gcErrormessage rather than through its return value,
                // which is why the next test reads that field.
                loLastdaterate = loAldeRia.getSettlementmaster(tnDatasessionid, 509, String.IsNullOrWhiteSpace(tcExchangecode) ? "" : tcExchangecode, "", 0, tdTransactiondate, loVelmera);

                // Processing goes on only when the message left by getSettlementmaster begins with
                // "No". Any other message stays in gcErrormessage for the caller, the connection
                // is closed and null is returned.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                // A lookup that succeeds but yields no rows is also a failure, with its own
                // message. It is caught before any query text is built, so no empty rate lists are
                // ever spliced in.
                if (loLastdaterate.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "INFORM.NO SETTLEMENT ID FOUND IN CURR";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // Each settlement row becomes one condition built from three fragments carrying
                // its expirydate, segment and daterate. CSH, CD and CUR rows go into lccf; every
                // other segment goes into lcuf. The first row in a list opens it with " and (" and
                // each later row is preceded by " or". Example: rows with segments CSH, CD and XYZ
                // give lccf = " and (" + row1 + " or" + row2 and lcuf = " and (" + row3.
                for (int lnRowno = 0; lnRowno <= loLastdaterate.Rows.Count - 1; lnRowno++)
                {
                    if ((Convert.ToString(loLastdaterate.Rows[lnRowno]["segment"]) == "CSH" || (Convert.ToString(loLastdaterate.Rows[lnRowno]["segment"]) == "CD" || Convert.ToString(loLastdaterate.Rows[lnRowno]["segment"]) == "CUR")))
                    {
                        if (llFoundcf)
                            lccf += " or";
                        else
                            lccf += " and (";
                        lccf += ResourceStringTable.ReadString(2276960) + Convert.ToString(loLastdaterate.Rows[lnRowno]["expirydate"]) + ResourceStringTable.ReadString(168322);
                        lccf += ResourceStringTable.ReadString(2277001) + Convert.ToString(loLastdaterate.Rows[lnRowno]["segment"]) + ResourceStringTable.ReadString(168322);
                        // daterate is converted to double and back to string with
                        // Convert.ToString. The value is therefore written in the default double
                        // format of the current culture, not in whatever text form the column
                        // itself holds.
                        lccf += ResourceStringTable.ReadString(2277036) + Convert.ToString(Convert.ToDouble(loLastdaterate.Rows[lnRowno]["daterate"])) + ResourceStringTable.ReadString(17334);
                        llFoundcf = true;
                    }
                    else
                    {
                        if (llFounduf)
                            lcuf += " or";
                        else
                            lcuf += " and (";
                        lcuf += ResourceStringTable.ReadString(2277071) + Convert.ToString(loLastdaterate.Rows[lnRowno]["expirydate"]) + ResourceStringTable.ReadString(168322);
                        lcuf += ResourceStringTable.ReadString(2277108) + Convert.ToString(loLastdaterate.Rows[lnRowno]["segment"]) + ResourceStringTable.ReadString(168322);
                        lcuf += ResourceStringTable.ReadString(2277139) + Convert.ToString(Convert.ToDouble(loLastdaterate.Rows[lnRowno]["daterate"])) + ResourceStringTable.ReadString(17334);
                        llFounduf = true;
                    }
                }
                // A list that received no row gets a fixed fallback fragment from the resource
                // table in place of a condition group. Its flag stays false, so the closing
                // fragment added below does not touch a fallback.
                if (lcuf == string.Empty)
                {
                    lcuf += ResourceStringTable.ReadString(2277170);
                }
                if (lccf == string.Empty)
                {
                    lccf += ResourceStringTable.ReadString(2277308);
                }
                // The closing fragment is appended only to a list that the loop opened with " and
                // (". A list holding a fallback is left exactly as assigned above.
                if (llFoundcf)
                    lccf += ResourceStringTable.ReadString(17334);
                if (llFounduf)
                    lcuf += ResourceStringTable.ReadString(17334);

                // lcTranstype1 and lcTranstype2 are two resource values. They are the first two
                // values that tcFoTransactiontype is matched against, and they are also spliced
                // many times into the cash part. There they appear in paired blocks, sometimes in
                // 1-then-2 order and sometimes 2-then-1.
                lcTranstype1 = ResourceStringTable.ReadString(171454);
                lcTranstype2 = ResourceStringTable.ReadString(171459);

                // The client and scrip fragments start empty and stay empty when their filter is
                // null or empty. The later concatenations then add nothing for them.
                lcFormattedclientlist = string.Empty;
                lcFormattedfoclientlist = string.Empty;
                // With a client filter present, each single quote is doubled so the text can sit
                // inside a quoted SQL literal. Resource 809 is then replaced by a separator
                // fragment and the result is wrapped in a prefix and suffix. The cash and FO
                // versions come from the same input and differ only in the fragments placed around
                // and between the items.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcFormattedclientlist += ResourceStringTable.ReadString(2277458) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2277507)) + ResourceStringTable.ReadString(1158);
                    lcFormattedfoclientlist += ResourceStringTable.ReadString(1764957) + tcClientfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765002)) + ResourceStringTable.ReadString(1158);
                }
                lcFormattedscriplist = string.Empty;
                lcFormattedfoscriplist = string.Empty;
                // The scrip filter gets the same quote doubling, separator replacement and
                // wrapping as the client filter. It produces separate fragments for the cash and
                // FO parts.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcFormattedscriplist += ResourceStringTable.ReadString(776362) + tcScripfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                    lcFormattedfoscriplist += ResourceStringTable.ReadString(776274) + tcScripfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776319)) + ResourceStringTable.ReadString(1158);
                }

                // lcFoht goes into the cash part after resource 1067360, and lcFoht1 into the FO
                // part after resource 797211. Both start empty, so a transaction type that matches
                // none of the five values below adds nothing to either part.
                lcFoht = string.Empty;
                lcFoht1 = string.Empty;
                string lcFotranstype = tcFoTransactiontype.Trim();
                // The first two matches set only lcFoht and leave lcFoht1 empty; the last three
                // set both. Matching happens after trimming and uses ordinary case-sensitive
                // string equality. A trailing space is ignored, but a value in a different letter
                // case matches nothing and adds no condition.
                if (lcFotranstype == lcTranstype2)
                {
                    lcFoht = ResourceStringTable.ReadString(1054143);
                }
                else if (lcFotranstype == lcTranstype1)
                {
                    lcFoht = ResourceStringTable.ReadString(1054198);
                }
                else if (lcFotranstype == ResourceStringTable.ReadString(533319))
                {
                    lcFoht = ResourceStringTable.ReadString(1054253);
                    lcFoht1 = ResourceStringTable.ReadString(1054308);
                }
                else if (lcFotranstype == ResourceStringTable.ReadString(533312))
                {
                    lcFoht = ResourceStringTable.ReadString(1054359);
                    lcFoht1 = ResourceStringTable.ReadString(1054414);
                }
                else if (lcFotranstype == ResourceStringTable.ReadString(533299))
                {
                    lcFoht = ResourceStringTable.ReadString(1054465);
                    lcFoht1 = ResourceStringTable.ReadString(1054522);
                }

                #region BRANCH FILTER
                // All three branch fragments start empty. They stay empty when gcBranchid fails
                // either of the two tests below, and the query then gets no branch restriction.
                lcFobranchlist = "";
                lcCashbranchlist = "";
                lcSubbranchlist = "";
                // Branch restriction is built only when the first character of gcBranchid equals
                // resource 326 and gcBranchid is not exactly resource 329. gcBranchid needs at
                // least one character here; an empty value makes Substring throw and the method
                // ends in the catch block.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // With gnSubho equal to 1, the restriction covers the entries of
                        // gaSubbranchho. With any other value it is a single condition on
                        // gcBranchcode for each part, built in the else branch.
                        if (loVelmera.gnSubho == 1)
                        {
                            // Lists of up to 75 entries, or of any length when gnIndividuallogin
                            // is 1, are written inline entry by entry. Longer lists are replaced
                            // by fixed text keyed on firm number and user id, so the query no
                            // longer grows with the array length.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            {
                                lcFobranchlist = ResourceStringTable.ReadString(403);
                                lcCashbranchlist = ResourceStringTable.ReadString(403);
                                // Each entry is wrapped as 332775 + code + 386 for FO and 332806 +
                                // code + 386 for cash, after the shared opener 403. The loop looks
                                // one entry ahead: a non-blank next entry adds separator 391,
                                // while a blank one adds terminator 400 and stops. Example:
                                // {"A","B",""} gives A, separator, B, terminator, and the blank
                                // third slot is never written.
                                for (int lnSubbranch = 0; lnSubbranch <= loVelmera.gaSubbranchho.Length - 1; lnSubbranch++)
                                {
                                    lcFobranchlist += ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnSubbranch] + ResourceStringTable.ReadString(386);
                                    lcCashbranchlist += ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnSubbranch] + ResourceStringTable.ReadString(386);
                                    if (lnSubbranch + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[lnSubbranch + 1].Trim() != string.Empty)
                                        {
                                            lcFobranchlist += ResourceStringTable.ReadString(391);
                                            lcCashbranchlist += ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcFobranchlist += ResourceStringTable.ReadString(400);
                                            lcCashbranchlist += ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                                // A sub-branch condition is added only when at least one of the
                                // eight filter flags tested here is 1. It is built from
                                // gaSubbranchcode, a separate array from gaSubbranchho, and the
                                // same text is appended to both the cash and the FO parts.
                                if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                                {
                                    lcSubbranchlist += ResourceStringTable.ReadString(403);
                                    for (int lnSubbranch = 0; lnSubbranch <= loVelmera.gaSubbranchcode.Length - 1; lnSubbranch++)
                                    {
                                        // The flags do not change inside the loop, so every entry
                                        // gets the same kind of fragment. The order is fixed:
                                        // gnFamilyfilter, gnSubFamilyfilter, gnDealerfilter,
                                        // gnCurDealerfilter, gnCrossdealerfilter,
                                        // gnTeamleaderfilter, gnIntroducerfilter, then fragment
                                        // 672 when only gnRelationshipfilter is set. With several
                                        // flags set, only the earliest in this order counts. The
                                        // gnCrossdealerfilter case writes each code twice, joined
                                        // by resource 174760.
                                        if (loVelmera.gnFamilyfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnSubFamilyfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnDealerfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnCurDealerfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnCrossdealerfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnTeamleaderfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else if (loVelmera.gnIntroducerfilter == 1)
                                            lcSubbranchlist += ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);
                                        else
                                            lcSubbranchlist += ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnSubbranch] + ResourceStringTable.ReadString(386);

                                        // This uses the same look-ahead as the branch list:
                                        // separator 391 before a non-blank next code, or
                                        // terminator 400 and exit at the first blank one.
                                        if (lnSubbranch + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        {
                                            if (loVelmera.gaSubbranchcode[lnSubbranch + 1].Trim() != string.Empty)
                                            {
                                                lcSubbranchlist += ResourceStringTable.ReadString(391);
                                            }
                                            else
                                            {
                                                lcSubbranchlist += ResourceStringTable.ReadString(400);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Above the 75-entry limit, each part gets fixed text plus a
                                // condition on gcFirmnumber and gcUserid instead of the array
                                // contents. No sub-branch fragment is built on this path, so
                                // lcSubbranchlist stays empty.
                                lcFobranchlist = ResourceStringTable.ReadString(461580);
                                lcFobranchlist = lcFobranchlist + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcFobranchlist += ResourceStringTable.ReadString(174503);
                                lcCashbranchlist = ResourceStringTable.ReadString(468443);
                                lcCashbranchlist = lcCashbranchlist + ResourceStringTable.ReadString(174369) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(174442) + loVelmera.gcUserid + ResourceStringTable.ReadString(386);
                                lcCashbranchlist += ResourceStringTable.ReadString(174503);
                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, each part gets one equality on gcBranchcode
                            // and lcSubbranchlist stays empty.
                            lcFobranchlist = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcCashbranchlist = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }
                #endregion

                if (string.IsNullOrEmpty(lcuf))
                    lcuf = ResourceStringTable.ReadString(2277554);
                if (string.IsNullOrEmpty(lccf))
                    lccf = ResourceStringTable.ReadString(2277692);

                #region CASH PART
                // The cash part starts here as a long run of resource fragments. The code adds no
                // separators between them, so their order is part of the query text and inserting
                // or moving one shifts everything after it. Only the lines that splice variables
                // or test arguments vary between calls.
                sb.Append(ResourceStringTable.ReadString(2277842));
                sb.Append(ResourceStringTable.ReadString(2277937));
                sb.Append(ResourceStringTable.ReadString(2278030));
                sb.Append(ResourceStringTable.ReadString(2278115));
                sb.Append(ResourceStringTable.ReadString(2278192));
                sb.Append(ResourceStringTable.ReadString(2278273));
                sb.Append(ResourceStringTable.ReadString(2278366));
                sb.Append(ResourceStringTable.ReadString(2278455));
                sb.Append(ResourceStringTable.ReadString(2278548));
                sb.Append(ResourceStringTable.ReadString(2278641));
                sb.Append(ResourceStringTable.ReadString(2278750));
                sb.Append(ResourceStringTable.ReadString(2278867));
                sb.Append(ResourceStringTable.ReadString(2111404));
                sb.Append(ResourceStringTable.ReadString(2278956));
                sb.Append(ResourceStringTable.ReadString(2279049));
                sb.Append(ResourceStringTable.ReadString(2279134));
                sb.Append(ResourceStringTable.ReadString(2279219));
                sb.Append(ResourceStringTable.ReadString(2279320));
                sb.Append(ResourceStringTable.ReadString(2279397));
                sb.Append(ResourceStringTable.ReadString(2279482));
                sb.Append(ResourceStringTable.ReadString(2279579));
                sb.Append(ResourceStringTable.ReadString(2279672));
                sb.Append(ResourceStringTable.ReadString(2279761));
                sb.Append(ResourceStringTable.ReadString(2279850));
                sb.Append(ResourceStringTable.ReadString(2279935));
                sb.Append(ResourceStringTable.ReadString(2280056));
                sb.Append(ResourceStringTable.ReadString(2280161));
                sb.Append(ResourceStringTable.ReadString(2280262));
                sb.Append(ResourceStringTable.ReadString(2280371));
                sb.Append(ResourceStringTable.ReadString(2280488));
                sb.Append(ResourceStringTable.ReadString(2280605));
                sb.Append(ResourceStringTable.ReadString(2280730));
                sb.Append(ResourceStringTable.ReadString(2280823));
                sb.Append(ResourceStringTable.ReadString(2280912));
                sb.Append(ResourceStringTable.ReadString(2280985));
                // Fragments 791555, 347708, 74538 and 1055853 recur several times in this stretch.
                // Because the same id always yields the same text, changing one of those resources
                // changes every place it appears.
                sb.Append(ResourceStringTable.ReadString(791555));
                sb.Append(ResourceStringTable.ReadString(2281066));
                sb.Append(ResourceStringTable.ReadString(2281161));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(2281282));
                sb.Append(ResourceStringTable.ReadString(2281351));
                sb.Append(ResourceStringTable.ReadString(2281436));
                sb.Append(ResourceStringTable.ReadString(791555));
                sb.Append(ResourceStringTable.ReadString(2281529));
                sb.Append(ResourceStringTable.ReadString(2281628));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(2281762));
                sb.Append(ResourceStringTable.ReadString(2281829));
                sb.Append(ResourceStringTable.ReadString(2281914));
                sb.Append(ResourceStringTable.ReadString(791555));
                sb.Append(ResourceStringTable.ReadString(2282007));
                sb.Append(ResourceStringTable.ReadString(2282094));
                sb.Append(ResourceStringTable.ReadString(1055853));
                sb.Append(ResourceStringTable.ReadString(119143));
                sb.Append(ResourceStringTable.ReadString(2282215));
                sb.Append(ResourceStringTable.ReadString(2282268));
                sb.Append(ResourceStringTable.ReadString(2282345));
                sb.Append(ResourceStringTable.ReadString(791555));
                sb.Append(ResourceStringTable.ReadString(2282430));
                sb.Append(ResourceStringTable.ReadString(2282515));
                sb.Append(ResourceStringTable.ReadString(1055853));
                sb.Append(ResourceStringTable.ReadString(119143));
                sb.Append(ResourceStringTable.ReadString(2282628));
                sb.Append(ResourceStringTable.ReadString(2282679));
                sb.Append(ResourceStringTable.ReadString(2282772));
                sb.Append(ResourceStringTable.ReadString(2282908));
                sb.Append(ResourceStringTable.ReadString(2283007));
                sb.Append(ResourceStringTable.ReadString(2283130));
                sb.Append(ResourceStringTable.ReadString(2283262));
                sb.Append(ResourceStringTable.ReadString(2283373));
                sb.Append(ResourceStringTable.ReadString(777809));
                sb.Append(ResourceStringTable.ReadString(2283442));
                sb.Append(ResourceStringTable.ReadString(139128));
                sb.Append(ResourceStringTable.ReadString(2283658));
                sb.Append(ResourceStringTable.ReadString(2283757));
                sb.Append(ResourceStringTable.ReadString(2283939));
                sb.Append(ResourceStringTable.ReadString(2283757));
                sb.Append(ResourceStringTable.ReadString(139351));
                sb.Append(ResourceStringTable.ReadString(2284038));
                sb.Append(ResourceStringTable.ReadString(827750));
                sb.Append(ResourceStringTable.ReadString(1055853));
                sb.Append(ResourceStringTable.ReadString(139128));
                sb.Append(ResourceStringTable.ReadString(2284133));
                sb.Append(ResourceStringTable.ReadString(825514));
                sb.Append(ResourceStringTable.ReadString(2284236));
                sb.Append(ResourceStringTable.ReadString(2284472));
                sb.Append(ResourceStringTable.ReadString(2284680));
                sb.Append(ResourceStringTable.ReadString(2284860));
                sb.Append(ResourceStringTable.ReadString(2285098));
                sb.Append(ResourceStringTable.ReadString(2285213));
                sb.Append(ResourceStringTable.ReadString(2285449));
                sb.Append(ResourceStringTable.ReadString(2285607));
                sb.Append(ResourceStringTable.ReadString(2285835));
                sb.Append(ResourceStringTable.ReadString(2285098));
                sb.Append(ResourceStringTable.ReadString(1244227));
                sb.Append(ResourceStringTable.ReadString(2286073));
                sb.Append(ResourceStringTable.ReadString(825514));
                sb.Append(ResourceStringTable.ReadString(2284236));
                sb.Append(ResourceStringTable.ReadString(2286176));
                sb.Append(ResourceStringTable.ReadString(2286332));
                sb.Append(ResourceStringTable.ReadString(2284860));
                sb.Append(ResourceStringTable.ReadString(2285098));
                sb.Append(ResourceStringTable.ReadString(2285213));
                sb.Append(ResourceStringTable.ReadString(2286536));
                sb.Append(ResourceStringTable.ReadString(2286742));
                sb.Append(ResourceStringTable.ReadString(2285835));
                sb.Append(ResourceStringTable.ReadString(2285098));
                sb.Append(ResourceStringTable.ReadString(1244227));
                sb.Append(ResourceStringTable.ReadString(670662));
                sb.Append(ResourceStringTable.ReadString(2286896));
                sb.Append(ResourceStringTable.ReadString(2286995));
                sb.Append(ResourceStringTable.ReadString(2287032));
                sb.Append(ResourceStringTable.ReadString(400374));
                sb.Append(ResourceStringTable.ReadString(2287077));
                sb.Append(ResourceStringTable.ReadString(2225826));
                sb.Append(ResourceStringTable.ReadString(757358));
                sb.Append(ResourceStringTable.ReadString(1054746));
                sb.Append(ResourceStringTable.ReadString(1054811));
                sb.Append(ResourceStringTable.ReadString(291432));
                sb.Append(ResourceStringTable.ReadString(757433));
                sb.Append(ResourceStringTable.ReadString(757510));
                sb.Append(ResourceStringTable.ReadString(288523));
                sb.Append(ResourceStringTable.ReadString(288424));
                sb.Append(ResourceStringTable.ReadString(288606));
                sb.Append(ResourceStringTable.ReadString(808784));
                // tnAngleselection equal to 2 adds one fragment here and a matching one later in
                // the cash part. The FO part has its own pair behind the same test, so all four
                // are present together or absent together.
                if (tnAngleselection == 2)
                    sb.Append(ResourceStringTable.ReadString(2287162));
                sb.Append(ResourceStringTable.ReadString(808861));
                sb.Append(ResourceStringTable.ReadString(1055092));
                sb.Append(ResourceStringTable.ReadString(291282));
                sb.Append(ResourceStringTable.ReadString(1055167));
                sb.Append(ResourceStringTable.ReadString(1055246));
                sb.Append(ResourceStringTable.ReadString(1055313));
                sb.Append(ResourceStringTable.ReadString(1055388));
                sb.Append(ResourceStringTable.ReadString(2090222));
                sb.Append(ResourceStringTable.ReadString(809033));
                sb.Append(ResourceStringTable.ReadString(809359));
                sb.Append(ResourceStringTable.ReadString(809438));
                sb.Append(ResourceStringTable.ReadString(809515));
                sb.Append(ResourceStringTable.ReadString(809628));
                sb.Append(ResourceStringTable.ReadString(809725));
                sb.Append(ResourceStringTable.ReadString(809818));
                sb.Append(ResourceStringTable.ReadString(809919));
                sb.Append(ResourceStringTable.ReadString(810028));
                sb.Append(ResourceStringTable.ReadString(810137));
                sb.Append(ResourceStringTable.ReadString(809110));
                sb.Append(ResourceStringTable.ReadString(809278));
                sb.Append(ResourceStringTable.ReadString(1055637));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(2287243));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(341245));
                sb.Append(ResourceStringTable.ReadString(815748));
                sb.Append(ResourceStringTable.ReadString(2287397));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(69306));
                sb.Append(ResourceStringTable.ReadString(69357));
                sb.Append(ResourceStringTable.ReadString(2287563));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(2287632));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(2287788));
                sb.Append(ResourceStringTable.ReadString(811564));
                sb.Append(ResourceStringTable.ReadString(2287632));
                sb.Append(ResourceStringTable.ReadString(2287825));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(815748));
                sb.Append(ResourceStringTable.ReadString(2287904));
                sb.Append(ResourceStringTable.ReadString(821022));
                sb.Append(ResourceStringTable.ReadString(542448));
                sb.Append(ResourceStringTable.ReadString(282405));
                sb.Append(ResourceStringTable.ReadString(2288072));
                sb.Append(ResourceStringTable.ReadString(406383));
                sb.Append(ResourceStringTable.ReadString(2287397));
                sb.Append(ResourceStringTable.ReadString(2288119));
                sb.Append(ResourceStringTable.ReadString(69306));
                sb.Append(ResourceStringTable.ReadString(69357));
                sb.Append(ResourceStringTable.ReadString(2288208));
                sb.Append(ResourceStringTable.ReadString(810254));
                // Each transaction-type literal sits between a prefix and one of the suffixes
                // 810410, 810554 or 810920. In this block the 810287 prefix takes type 1 then type
                // 2, and the 810797 prefix takes type 2 then type 1. Swapping the two resource
                // values would therefore change every such position.
                sb.Append(ResourceStringTable.ReadString(810287) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810287) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(2288281));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810797) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810797) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(424591));
                sb.Append(ResourceStringTable.ReadString(473706));
                sb.Append(ResourceStringTable.ReadString(789480));
                sb.Append(ResourceStringTable.ReadString(810993));
                // This block follows the same pattern with prefixes 811030 and 811400 and
                // separator 811155. 811030 takes type 1 then type 2, and 811400 takes type 2 then
                // type 1.
                sb.Append(ResourceStringTable.ReadString(811030) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811030) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(2288461));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811400) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811400) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(341245));
                sb.Append(ResourceStringTable.ReadString(811525));
                sb.Append(ResourceStringTable.ReadString(811564));
                sb.Append(ResourceStringTable.ReadString(811599));
                sb.Append(ResourceStringTable.ReadString(345021));
                // These are six groups, each a lead fragment followed by the frame 403298, 811844,
                // inner fragment, 404196, inner fragment, 404455. The leads are the two
                // type-1/type-2 literals under 811702, fragments 2288643 and 812719, and 812877
                // with type 2 then type 1. Three different inner pairs are used, and the shared
                // frame ids make any change to them apply to all six groups.
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(811967));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812113));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(811967));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812113));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(2288643));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(812509));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812610));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(812719));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(812509));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812610));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(813019));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(813165));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(813019));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(813165));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(73348));
                sb.Append(ResourceStringTable.ReadString(73403));
                sb.Append(ResourceStringTable.ReadString(404518));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(345021));
                // This shorter run reuses the same lead fragments, each followed by a single
                // fragment (813319, 813453 or 813542) instead of the six-fragment frame.
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(813319));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(813319));
                sb.Append(ResourceStringTable.ReadString(2288643));
                sb.Append(ResourceStringTable.ReadString(813453));
                sb.Append(ResourceStringTable.ReadString(812719));
                sb.Append(ResourceStringTable.ReadString(813453));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(813542));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(813542));
                sb.Append(ResourceStringTable.ReadString(73348));
                sb.Append(ResourceStringTable.ReadString(73403));
                sb.Append(ResourceStringTable.ReadString(404518));
                sb.Append(ResourceStringTable.ReadString(813676));
                sb.Append(ResourceStringTable.ReadString(813707));
                // This block mirrors the one near the start of the cash part with the prefix order
                // reversed. Here 810797 comes first with type 2 then type 1, and 810287 second
                // with type 1 then type 2.
                sb.Append(ResourceStringTable.ReadString(810254));
                sb.Append(ResourceStringTable.ReadString(810797) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810797) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(2288895));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810287) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(810287) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(810483));
                sb.Append(ResourceStringTable.ReadString(424591));
                sb.Append(ResourceStringTable.ReadString(473706));
                sb.Append(ResourceStringTable.ReadString(790342));
                sb.Append(ResourceStringTable.ReadString(810993));
                // This pair of blocks uses prefixes 814418 and 814794 around separator 814545 with
                // the same alternating type order.
                sb.Append(ResourceStringTable.ReadString(814418) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814418) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(2289075));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814794) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814794) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(811525));
                sb.Append(ResourceStringTable.ReadString(8457));
                sb.Append(ResourceStringTable.ReadString(814921));
                sb.Append(ResourceStringTable.ReadString(345021));
                // This run repeats the six-group frame seen earlier, but the leads appear in the
                // opposite order: 812877 first (type 2, then type 1) and 811702 last (type 1, then
                // type 2).
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(813019));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(813165));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(811967));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812113));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(2289259));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(812509));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812610));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(815264));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(812509));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812610));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(813019));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(813165));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(403298));
                sb.Append(ResourceStringTable.ReadString(811844));
                sb.Append(ResourceStringTable.ReadString(811967));
                sb.Append(ResourceStringTable.ReadString(404196));
                sb.Append(ResourceStringTable.ReadString(812113));
                sb.Append(ResourceStringTable.ReadString(404455));
                sb.Append(ResourceStringTable.ReadString(73348));
                sb.Append(ResourceStringTable.ReadString(73403));
                sb.Append(ResourceStringTable.ReadString(404518));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(345021));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(813542));
                sb.Append(ResourceStringTable.ReadString(812877) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(813542));
                sb.Append(ResourceStringTable.ReadString(2289259));
                sb.Append(ResourceStringTable.ReadString(813453));
                sb.Append(ResourceStringTable.ReadString(815264));
                sb.Append(ResourceStringTable.ReadString(813453));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(813319));
                sb.Append(ResourceStringTable.ReadString(811702) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(813319));
                sb.Append(ResourceStringTable.ReadString(73348));
                sb.Append(ResourceStringTable.ReadString(73403));
                sb.Append(ResourceStringTable.ReadString(404518));
                sb.Append(ResourceStringTable.ReadString(813676));
                // This block uses prefixes 811030, 811400, 815795 and 816202, again alternating
                // the order of lcTranstype1 and lcTranstype2 between neighbouring prefixes.
                sb.Append(ResourceStringTable.ReadString(815422));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(811030) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811030) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811228));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811400) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(811400) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(811155));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(341245));
                sb.Append(ResourceStringTable.ReadString(815748));
                sb.Append(ResourceStringTable.ReadString(815795) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(815795) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(816018));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(816202) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(816202) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(815933));
                sb.Append(ResourceStringTable.ReadString(69306));
                sb.Append(ResourceStringTable.ReadString(69357));
                sb.Append(ResourceStringTable.ReadString(816340));
                sb.Append(ResourceStringTable.ReadString(810993));
                sb.Append(ResourceStringTable.ReadString(814794) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814794) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(816411));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814418) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(814418) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(814545));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(811525));
                sb.Append(ResourceStringTable.ReadString(811564));
                sb.Append(ResourceStringTable.ReadString(811599));
                // Another run of lead-plus-frame groups, this time with the frame 415726, 816729,
                // inner fragment, 472337, inner fragment, 417071. The leads under 816585 and
                // 817562 insert lcTranstype1 and lcTranstype2 with the usual three suffixes.
                sb.Append(ResourceStringTable.ReadString(390978));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(816854));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817002));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(816854));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817002));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(817158));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817348));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817451));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817706));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817854));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817706));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817854));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(398367));
                sb.Append(ResourceStringTable.ReadString(398424));
                sb.Append(ResourceStringTable.ReadString(392179));
                sb.Append(ResourceStringTable.ReadString(72388));
                sb.Append(ResourceStringTable.ReadString(390978));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype1 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(818010));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(818010));
                sb.Append(ResourceStringTable.ReadString(818146));
                sb.Append(ResourceStringTable.ReadString(818390));
                sb.Append(ResourceStringTable.ReadString(818481));
                sb.Append(ResourceStringTable.ReadString(818390));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype2 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(818641));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype1 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(818641));
                sb.Append(ResourceStringTable.ReadString(398367));
                sb.Append(ResourceStringTable.ReadString(398424));
                sb.Append(ResourceStringTable.ReadString(392179));
                // This block uses prefixes 818969 and 819352 around separator 819099, following
                // the same type-order pattern as the earlier prefix blocks.
                sb.Append(ResourceStringTable.ReadString(818777));
                sb.Append(ResourceStringTable.ReadString(818969) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(819099));
                sb.Append(ResourceStringTable.ReadString(818969) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(819099));
                sb.Append(ResourceStringTable.ReadString(819176));
                sb.Append(ResourceStringTable.ReadString(819099));
                sb.Append(ResourceStringTable.ReadString(819352) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(819099));
                sb.Append(ResourceStringTable.ReadString(819352) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(819099));
                sb.Append(ResourceStringTable.ReadString(72388));
                sb.Append(ResourceStringTable.ReadString(72431));
                sb.Append(ResourceStringTable.ReadString(819482));
                sb.Append(ResourceStringTable.ReadString(811564));
                sb.Append(ResourceStringTable.ReadString(811599));
                // This repeats the 415726 frame groups with the leads reversed, starting from
                // 817562 with type 2 and ending with 816585 with type 2.
                sb.Append(ResourceStringTable.ReadString(390978));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817706));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817854));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(816854));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817002));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(819523));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817348));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817451));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(817706));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817854));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(415726));
                sb.Append(ResourceStringTable.ReadString(816729));
                sb.Append(ResourceStringTable.ReadString(816854));
                sb.Append(ResourceStringTable.ReadString(472337));
                sb.Append(ResourceStringTable.ReadString(817002));
                sb.Append(ResourceStringTable.ReadString(417071));
                sb.Append(ResourceStringTable.ReadString(398367));
                sb.Append(ResourceStringTable.ReadString(398424));
                sb.Append(ResourceStringTable.ReadString(392179));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(390978));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype2 + ResourceStringTable.ReadString(810410));
                sb.Append(ResourceStringTable.ReadString(818641));
                sb.Append(ResourceStringTable.ReadString(817562) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(818641));
                sb.Append(ResourceStringTable.ReadString(819713));
                sb.Append(ResourceStringTable.ReadString(818390));
                sb.Append(ResourceStringTable.ReadString(819957));
                sb.Append(ResourceStringTable.ReadString(818390));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype1 + ResourceStringTable.ReadString(810554));
                sb.Append(ResourceStringTable.ReadString(818010));
                sb.Append(ResourceStringTable.ReadString(816585) + lcTranstype2 + ResourceStringTable.ReadString(810920));
                sb.Append(ResourceStringTable.ReadString(818010));
                sb.Append(ResourceStringTable.ReadString(398367));
                sb.Append(ResourceStringTable.ReadString(398424));
                sb.Append(ResourceStringTable.ReadString(392179));
                sb.Append(ResourceStringTable.ReadString(820117));
                sb.Append(ResourceStringTable.ReadString(820293));
                sb.Append(ResourceStringTable.ReadString(2289511));
                sb.Append(ResourceStringTable.ReadString(2289596));

                ////tag by zone
                if (tnEntireZone == 0)
                    sb.Append(ResourceStringTable.ReadString(296763));
                ////tag by region
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    sb.Append(ResourceStringTable.ReadString(389561));
                // At most one tag fragment is added by these tests together with the zone and
                // region tests just above, provided the flags are 0 or 1. A zone filter adds
                // 296763. A region filter without a zone filter adds 389561. With both entire,
                // 2289796 is added only if a branch filter is set or tcTagtype is not resource
                // 17217.
                if (tnEntirebranch == 0 || tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tnEntireZone == 1 && tnEntireregion == 1)
                        sb.Append(ResourceStringTable.ReadString(2289796));
                }

                // With tnIgnorefirmnumber equal to 0, the query is limited to the session's
                // gcFirmnumber. Any other value uses tcFirmfilter as a list, quote-doubled and
                // with resource 809 replaced, like the client and scrip filters; tcFirmfilter is
                // read only in that case. The FO part builds its own firm condition with different
                // fragments.
                lcFirmcondition = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(2289876) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(2289831) + tcFirmfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158);
                sb.Append(ResourceStringTable.ReadString(343292) + lcFirmcondition);
                sb.Append(ResourceStringTable.ReadString(2289919));
                sb.Append(ResourceStringTable.ReadString(1066844));
                sb.Append(ResourceStringTable.ReadString(1067020));
                sb.Append(ResourceStringTable.ReadString(2290091));
                sb.Append(ResourceStringTable.ReadString(2290267));
                sb.Append(ResourceStringTable.ReadString(2290463));
                sb.Append(ResourceStringTable.ReadString(2290532));
                // With tlIncludebf false, one extra condition is appended; with it true, nothing
                // is added here.
                if (!tlIncludebf)
                    sb.Append(ResourceStringTable.ReadString(2290708));

                // A zone filter adds four fixed fragments and then the list from tcZonefilter,
                // escaped like the other list filters. A region filter then follows directly. A
                // region filter without a zone filter is instead preceded by three extra fragments
                // that the zone block would otherwise have supplied in part.
                if (tnEntireZone == 0)
                {
                    sb.Append(ResourceStringTable.ReadString(2267717));
                    sb.Append(ResourceStringTable.ReadString(2267883));
                    sb.Append(ResourceStringTable.ReadString(2268079));
                    sb.Append(ResourceStringTable.ReadString(2268206));
                    sb.Append(ResourceStringTable.ReadString(2268317) + tcZonefilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158));
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        sb.Append(ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158));
                    }
                    else
                    {
                        sb.Append(ResourceStringTable.ReadString(360966));
                        sb.Append(ResourceStringTable.ReadString(344139));
                        sb.Append(ResourceStringTable.ReadString(297307));
                        sb.Append(ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158));
                    }
                }
                // This repeats the condition that added 2289796 above, adding 344139 here. Because
                // both places use the same test, the two fragments are added together or not at
                // all.
                if (tnEntirebranch == 0 || tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tnEntireZone == 1 && tnEntireregion == 1)
                        sb.Append(ResourceStringTable.ReadString(344139));
                }
                // tcBranchfilter is read only when tnEntirebranch is 0. It is escaped the same way
                // as the zone and region lists.
                if (tnEntirebranch == 0)
                {
                    sb.Append(ResourceStringTable.ReadString(344299) + tcBranchfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(344342)) + ResourceStringTable.ReadString(1158));
                }
                // Only two tcTagtype values add a condition here. Resource 17217 and any other
                // value add nothing, although values other than 17217 still affect the tag tests
                // above.
                if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                    {
                        sb.Append(ResourceStringTable.ReadString(2272763));
                    }
                    else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                    {
                        sb.Append(ResourceStringTable.ReadString(2272851));
                    }
                }
                // This part's own filters are joined here. lcFoht comes after resource 1067360,
                // then lccf, the client list and the scrip list separated by resource 13298, then
                // the cash branch list followed by the sub-branch list. Empty fragments add
                // nothing, so an unfiltered call leaves only the fixed separators.
                sb.Append(ResourceStringTable.ReadString(1067192));
                sb.Append(ResourceStringTable.ReadString(1067360) + lcFoht);
                sb.Append(ResourceStringTable.ReadString(13298) + lccf + ResourceStringTable.ReadString(13298) + lcFormattedclientlist + ResourceStringTable.ReadString(13298) + lcFormattedscriplist);
                sb.Append(lcCashbranchlist + lcSubbranchlist);
                sb.Append(ResourceStringTable.ReadString(343987));
                sb.Append(ResourceStringTable.ReadString(2290771));
                sb.Append(ResourceStringTable.ReadString(1050026));
                sb.Append(ResourceStringTable.ReadString(2290822));
                sb.Append(ResourceStringTable.ReadString(2290873));
                sb.Append(ResourceStringTable.ReadString(2290918));
                sb.Append(ResourceStringTable.ReadString(2290965));
                sb.Append(ResourceStringTable.ReadString(2291010));
                // This is the second cash-part fragment behind the tnAngleselection test mentioned
                // above.
                if (tnAngleselection == 2)
                    sb.Append(ResourceStringTable.ReadString(2291061));
                sb.Append(ResourceStringTable.ReadString(2291112));
                sb.Append(ResourceStringTable.ReadString(2291165));
                sb.Append(ResourceStringTable.ReadString(2291220));
                sb.Append(ResourceStringTable.ReadString(2291283));
                sb.Append(ResourceStringTable.ReadString(2291350));
                sb.Append(ResourceStringTable.ReadString(2291401));
                sb.Append(ResourceStringTable.ReadString(544237));
                sb.Append(ResourceStringTable.ReadString(558153));
                sb.Append(ResourceStringTable.ReadString(544288));
                sb.Append(ResourceStringTable.ReadString(544335));
                sb.Append(ResourceStringTable.ReadString(2291456));
                sb.Append(ResourceStringTable.ReadString(2291507));
                sb.Append(ResourceStringTable.ReadString(2291564));
                sb.Append(ResourceStringTable.ReadString(97164));
                sb.Append(ResourceStringTable.ReadString(2291619));
                sb.Append(ResourceStringTable.ReadString(2291672));
                sb.Append(ResourceStringTable.ReadString(2291725));
                sb.Append(ResourceStringTable.ReadString(2291796));
                sb.Append(ResourceStringTable.ReadString(2291859));
                sb.Append(ResourceStringTable.ReadString(2291920));
                sb.Append(ResourceStringTable.ReadString(2291985));
                sb.Append(ResourceStringTable.ReadString(2292054));
                sb.Append(ResourceStringTable.ReadString(2292123));
                sb.Append(ResourceStringTable.ReadString(2292196));
                sb.Append(ResourceStringTable.ReadString(2292251));
                sb.Append(ResourceStringTable.ReadString(2292306));
                // tcCashhavingfilter is inserted verbatim, without the quote doubling used for the
                // list filters. The caller's text must therefore already be valid at this point of
                // the query. A null or empty value adds nothing before resource 17334.
                sb.Append(tcCashhavingfilter + ResourceStringTable.ReadString(17334));
                #endregion

                #region FO PART
                // The FO part is appended to the same StringBuilder right after the cash part, so
                // both are executed as one query text by a single Fill. Many of its fixed
                // fragments are the same resource ids as in the cash part.
                sb.Append(ResourceStringTable.ReadString(120942));
                sb.Append(ResourceStringTable.ReadString(1131653));
                sb.Append(ResourceStringTable.ReadString(2225826));
                sb.Append(ResourceStringTable.ReadString(757358));
                sb.Append(ResourceStringTable.ReadString(1054746));
                sb.Append(ResourceStringTable.ReadString(1054811));
                sb.Append(ResourceStringTable.ReadString(291432));
                sb.Append(ResourceStringTable.ReadString(757433));
                sb.Append(ResourceStringTable.ReadString(757510));
                sb.Append(ResourceStringTable.ReadString(288523));
                sb.Append(ResourceStringTable.ReadString(288424));
                sb.Append(ResourceStringTable.ReadString(288606));
                sb.Append(ResourceStringTable.ReadString(787933));
                // This is the first FO-part fragment behind tnAngleselection equal to 2; its
                // partner comes later in this part.
                if (tnAngleselection == 2)
                    sb.Append(ResourceStringTable.ReadString(2292363));
                sb.Append(ResourceStringTable.ReadString(808861));
                sb.Append(ResourceStringTable.ReadString(788006));
                sb.Append(ResourceStringTable.ReadString(291282));
                sb.Append(ResourceStringTable.ReadString(788077));
                sb.Append(ResourceStringTable.ReadString(1068685));
                sb.Append(ResourceStringTable.ReadString(1068748));
                sb.Append(ResourceStringTable.ReadString(803833));
                sb.Append(ResourceStringTable.ReadString(2107912));
                sb.Append(ResourceStringTable.ReadString(809033));
                sb.Append(ResourceStringTable.ReadString(809359));
                sb.Append(ResourceStringTable.ReadString(809438));
                sb.Append(ResourceStringTable.ReadString(809515));
                sb.Append(ResourceStringTable.ReadString(809628));
                sb.Append(ResourceStringTable.ReadString(809725));
                sb.Append(ResourceStringTable.ReadString(809818));
                sb.Append(ResourceStringTable.ReadString(809919));
                sb.Append(ResourceStringTable.ReadString(810028));
                sb.Append(ResourceStringTable.ReadString(810137));
                sb.Append(ResourceStringTable.ReadString(809110));
                sb.Append(ResourceStringTable.ReadString(809278));
                sb.Append(ResourceStringTable.ReadString(1068886));
                sb.Append(ResourceStringTable.ReadString(2292440));
                sb.Append(ResourceStringTable.ReadString(2292479));
                sb.Append(ResourceStringTable.ReadString(810254));
                sb.Append(ResourceStringTable.ReadString(1069546));
                sb.Append(ResourceStringTable.ReadString(789413));
                sb.Append(ResourceStringTable.ReadString(424591));
                sb.Append(ResourceStringTable.ReadString(473706));
                sb.Append(ResourceStringTable.ReadString(789480));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(342264));
                sb.Append(ResourceStringTable.ReadString(2292522));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(341245));
                sb.Append(ResourceStringTable.ReadString(2292625));
                sb.Append(ResourceStringTable.ReadString(810254));
                sb.Append(ResourceStringTable.ReadString(1070140));
                sb.Append(ResourceStringTable.ReadString(789413));
                sb.Append(ResourceStringTable.ReadString(424591));
                sb.Append(ResourceStringTable.ReadString(473706));
                sb.Append(ResourceStringTable.ReadString(790342));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(2292738));
                sb.Append(ResourceStringTable.ReadString(2292825));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(74538));
                sb.Append(ResourceStringTable.ReadString(2292930));
                sb.Append(ResourceStringTable.ReadString(815713));
                sb.Append(ResourceStringTable.ReadString(342264));
                sb.Append(ResourceStringTable.ReadString(2293043));
                sb.Append(ResourceStringTable.ReadString(341206));
                sb.Append(ResourceStringTable.ReadString(2293112));
                sb.Append(ResourceStringTable.ReadString(2293187));
                sb.Append(ResourceStringTable.ReadString(810993));
                sb.Append(ResourceStringTable.ReadString(342264));
                sb.Append(ResourceStringTable.ReadString(2293043));
                sb.Append(ResourceStringTable.ReadString(347708));
                sb.Append(ResourceStringTable.ReadString(2293112));
                sb.Append(ResourceStringTable.ReadString(2293246));
                sb.Append(ResourceStringTable.ReadString(2289511));
                sb.Append(ResourceStringTable.ReadString(2293396));

                ////tag by zone
                if (tnEntireZone == 0)
                    sb.Append(ResourceStringTable.ReadString(296763));
                ////tag by region
                if (tnEntireregion == 0 && tnEntireZone != 0)
                    sb.Append(ResourceStringTable.ReadString(389561));
                // This is the FO counterpart of the tag selection in the cash part: the same three
                // conditions, ending with fragment 2293588 when zone and region are both entire.
                if (tnEntirebranch == 0 || tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tnEntireZone == 1 && tnEntireregion == 1)
                        sb.Append(ResourceStringTable.ReadString(2293588));
                }

                // This FO firm condition follows the same rule as the cash one: gcFirmnumber when
                // tnIgnorefirmnumber is 0, otherwise the escaped tcFirmfilter list, wrapped in
                // FO-specific fragments.
                lcFirmcondition = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(2293662) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(2293621) + tcFirmfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);
                sb.Append(ResourceStringTable.ReadString(343292) + lcFirmcondition);
                sb.Append(ResourceStringTable.ReadString(2293701));
                sb.Append(ResourceStringTable.ReadString(1077314));
                sb.Append(ResourceStringTable.ReadString(1077482));
                sb.Append(ResourceStringTable.ReadString(2293865));
                sb.Append(ResourceStringTable.ReadString(1077646));
                // lcFoht1 is empty unless the transaction type matched one of the last three
                // values. lcuf holds either the non-cash settlement conditions or its fallback
                // fragment, so it is not empty when spliced here.
                sb.Append(ResourceStringTable.ReadString(797211) + lcFoht1);
                sb.Append(ResourceStringTable.ReadString(2294033) + lcuf);
                // The FO part appends its client, scrip and branch lists before its zone, region
                // and tag conditions, the reverse of the cash part's order. It uses lcuf where the
                // cash part used lccf.
                sb.Append(ResourceStringTable.ReadString(13298) + lcFormattedfoclientlist + ResourceStringTable.ReadString(13298) + lcFormattedfoscriplist);
                sb.Append(lcFobranchlist + lcSubbranchlist);

                // The zone and region conditions use the same filters as the cash part with
                // FO-specific join fragments (333037, 297307 and others). Their escaping is the
                // same.
                if (tnEntireZone == 0)
                {
                    sb.Append(ResourceStringTable.ReadString(333037));
                    sb.Append(ResourceStringTable.ReadString(297307));
                    sb.Append(ResourceStringTable.ReadString(297497));
                    sb.Append(ResourceStringTable.ReadString(297618));
                    sb.Append(ResourceStringTable.ReadString(297723) + tcZonefilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158));
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        sb.Append(ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158));
                    }
                    else
                    {
                        sb.Append(ResourceStringTable.ReadString(389561));
                        sb.Append(ResourceStringTable.ReadString(333037));
                        sb.Append(ResourceStringTable.ReadString(297307));
                        sb.Append(ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158));
                    }
                }
                if (tnEntirebranch == 0)
                {
                    sb.Append(ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace("'", "''").Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158));
                }
                // This repeats the FO tag condition, adding 333037 under the same test that added
                // 2293588, so the two appear together.
                if (tnEntirebranch == 0 || tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tnEntireZone == 1 && tnEntireregion == 1)
                        sb.Append(ResourceStringTable.ReadString(333037));
                }
                if (tcTagtype.Trim() != ResourceStringTable.ReadString(17217))
                {
                    if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272756))
                    {
                        sb.Append(ResourceStringTable.ReadString(2272763));
                    }
                    else if (tcTagtype.Trim() == ResourceStringTable.ReadString(2272844))
                    {
                        sb.Append(ResourceStringTable.ReadString(2272851));
                    }
                }
                sb.Append(ResourceStringTable.ReadString(343987));
                sb.Append(ResourceStringTable.ReadString(344008));
                sb.Append(ResourceStringTable.ReadString(1050026));
                sb.Append(ResourceStringTable.ReadString(2290822));
                sb.Append(ResourceStringTable.ReadString(2290873));
                sb.Append(ResourceStringTable.ReadString(2290918));
                sb.Append(ResourceStringTable.ReadString(2290965));
                sb.Append(ResourceStringTable.ReadString(2291010));
                sb.Append(ResourceStringTable.ReadString(2291112));
                sb.Append(ResourceStringTable.ReadString(2291165));
                sb.Append(ResourceStringTable.ReadString(2291220));
                sb.Append(ResourceStringTable.ReadString(2291283));
                // The FO part has its own fragment list here, using 537533 and neighbouring ids
                // where the cash part used 544237 and its neighbours. The tnAngleselection
                // fragment sits in the same place in this list.
                sb.Append(ResourceStringTable.ReadString(537533));
                if (tnAngleselection == 2)
                    sb.Append(ResourceStringTable.ReadString(2294146));
                sb.Append(ResourceStringTable.ReadString(2291401));
                sb.Append(ResourceStringTable.ReadString(537719));
                sb.Append(ResourceStringTable.ReadString(558153));
                sb.Append(ResourceStringTable.ReadString(537766));
                sb.Append(ResourceStringTable.ReadString(537809));
                sb.Append(ResourceStringTable.ReadString(537672));
                sb.Append(ResourceStringTable.ReadString(97164));
                sb.Append(ResourceStringTable.ReadString(2291619));
                sb.Append(ResourceStringTable.ReadString(2291672));
                sb.Append(ResourceStringTable.ReadString(2291725));
                sb.Append(ResourceStringTable.ReadString(2291796));
                sb.Append(ResourceStringTable.ReadString(2291859));
                sb.Append(ResourceStringTable.ReadString(2291920));
                sb.Append(ResourceStringTable.ReadString(2291985));
                sb.Append(ResourceStringTable.ReadString(2292054));
                sb.Append(ResourceStringTable.ReadString(2292123));
                sb.Append(ResourceStringTable.ReadString(2292196));
                sb.Append(ResourceStringTable.ReadString(2292251));
                sb.Append(ResourceStringTable.ReadString(2292306));
                // tcFohavingfilter is inserted verbatim like the cash having filter, followed by
                // resource 2294193. The fragments after it bring in gcFirmnumber and
                // gnFinancialyear from loVelmera, each wrapped by fixed text.
                sb.Append(tcFohavingfilter + ResourceStringTable.ReadString(2294193));
                sb.Append(ResourceStringTable.ReadString(2294224));
                sb.Append(ResourceStringTable.ReadString(2294315));
                // Each single value inserted here, as elsewhere in the method, ends with resource
                // 386. gnFinancialyear is concatenated in its default string form and ends with
                // resource 13298.
                sb.Append(ResourceStringTable.ReadString(2294455) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                sb.Append(ResourceStringTable.ReadString(2294546) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                sb.Append(ResourceStringTable.ReadString(2294643));
                sb.Append(ResourceStringTable.ReadString(2294773));
                sb.Append(ResourceStringTable.ReadString(1808659) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                sb.Append(ResourceStringTable.ReadString(2294911) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298));
                sb.Append(ResourceStringTable.ReadString(2295006));
                sb.Append(ResourceStringTable.ReadString(96987));
                sb.Append(ResourceStringTable.ReadString(2295109));
                sb.Append(ResourceStringTable.ReadString(2295168));
                sb.Append(ResourceStringTable.ReadString(2295227));
                sb.Append(ResourceStringTable.ReadString(2295282));
                sb.Append(ResourceStringTable.ReadString(2295345));
                sb.Append(ResourceStringTable.ReadString(2295406));
                sb.Append(ResourceStringTable.ReadString(2295469));
                sb.Append(ResourceStringTable.ReadString(2295534));
                #endregion

                /// FETCH THE DETAILS
                loVelmera.moDataadapter = new OracleDataAdapter(sb.ToString(), loVelmera.gcConn);
                // Fill runs the whole text and loads the result into loFinalhavings; the adapter
                // stays on loVelmera.moDataadapter until the second query replaces it. Every
                // column name read in the loop below must exist in this result, or the DataRow
                // indexer throws. Changing the select fragments therefore means checking those
                // names.
                loVelmera.moDataadapter.Fill(loFinalhavings);

                // An empty result is reported with its own message and null instead of an empty
                // table. Callers tell it apart from other failures only through gcErrormessage.
                if (loFinalhavings.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "INFORM.NO RECORDS FOUND";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                ///calculate service tax
                DataTable loMailformat = new DataTable();
                // sb is reset and reused for a second query limited to gcFirmnumber and
                // gcFinancialyear. gcFinancialyear is a different field from the gnFinancialyear
                // used in the main query.
                sb = new StringBuilder("");
                string lctax;
                sb.Append(ResourceStringTable.ReadString(1547422));
                sb.Append(ResourceStringTable.ReadString(1547533));
                sb.Append(ResourceStringTable.ReadString(1547656));
                sb.Append(ResourceStringTable.ReadString(1547759));
                sb.Append(ResourceStringTable.ReadString(1547891));
                sb.Append(ResourceStringTable.ReadString(2295595));
                sb.Append(ResourceStringTable.ReadString(1548017) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386));
                sb.Append(ResourceStringTable.ReadString(1548094) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386));
                loVelmera.moDataadapter = new OracleDataAdapter(sb.ToString(), loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loMailformat);

                // Only the first row of the second result is read; its column is converted to an
                // unsigned integer that picks lctax. Values 2, 6 and 7 share one string, 5 has its
                // own, and every other value, 0 included, takes the default. An empty result makes
                // Rows[0] throw; a negative, non-numeric or DBNull value makes Convert.ToUInt32
                // throw. Both end in the catch block.
                switch (Convert.ToUInt32(loMailformat.Rows[0][ResourceStringTable.ReadString(1548163)]))
                {
                    case 5:
                        lctax = ResourceStringTable.ReadString(1548188);
                        break;
                    case 6:
                        lctax = ResourceStringTable.ReadString(1548191);
                        break;
                    case 2:
                        lctax = ResourceStringTable.ReadString(1548191);
                        break;
                    case 7:
                        lctax = ResourceStringTable.ReadString(1548191);
                        break;
                    default:
                        lctax = ResourceStringTable.ReadString(1548198);
                        break;
                }

                // The column names are read from the resource table once, before the loop, rather
                // than on every row. lcQtycolumn1 to lcQtycolumn4 are the four values rewritten
                // per row. The remaining names supply the operands of the conversion and of the
                // two formulas below.
                string lcSegmentcolumn = ResourceStringTable.ReadString(285670);
                string lcQtycolumn1 = ResourceStringTable.ReadString(992858);
                string lcQtycolumn2 = ResourceStringTable.ReadString(992820);
                string lcQtycolumn3 = ResourceStringTable.ReadString(992839);
                string lcQtycolumn4 = ResourceStringTable.ReadString(2295678);
                string lcFromunitcolumn = ResourceStringTable.ReadString(172168);
                string lcTounitcolumn = ResourceStringTable.ReadString(172197);
                string lcUnitcolumn = ResourceStringTable.ReadString(172234);
                string lcEquivcolumn = ResourceStringTable.ReadString(172276);
                string lcMultipliercolumn = ResourceStringTable.ReadString(172315);
                string lcDenomincolumn = ResourceStringTable.ReadString(172350);
                string lcFactorcolumn = ResourceStringTable.ReadString(172377);
                string lcDivisorcolumn = ResourceStringTable.ReadString(172412);

                // Rows are walked from last to first. Each row is processed on its own and none is
                // added or removed, so the order has no effect on the result.
                for (var lnRow = loFinalhavings.Rows.Count - 1; lnRow >= 0; lnRow--)
                {
                    DataRow loRow = loFinalhavings.Rows[lnRow];
                    // The segment is trimmed only for these comparisons. Qtytounitconversion below
                    // receives the untrimmed column text.
                    string lcSegment = Convert.ToString(loRow[lcSegmentcolumn]).Trim();
                    // Five segment values send all four quantity columns through
                    // loVelmera.Qtytounitconversion with the row's lcFromunitcolumn,
                    // lcTounitcolumn and lcUnitcolumn values. Rows of segments outside the three
                    // lists are left unchanged.
                    if (lcSegment == ResourceStringTable.ReadString(172131) || lcSegment == ResourceStringTable.ReadString(172134) || lcSegment == ResourceStringTable.ReadString(172139) || lcSegment == ResourceStringTable.ReadString(172142) || lcSegment == ResourceStringTable.ReadString(172147))
                    {
                        double lnConverted = loVelmera.Qtytounitconversion(Convert.ToDouble(loRow[lcQtycolumn1]), Convert.ToString(loRow[lcFromunitcolumn]).Trim(), Convert.ToString(loRow[lcTounitcolumn]).Trim(), Convert.ToDouble(loRow[lcUnitcolumn]), Convert.ToString(loRow[lcSegmentcolumn]));
                        loRow[lcQtycolumn1] = lnConverted;
                        lnConverted = loVelmera.Qtytounitconversion(Convert.ToDouble(loRow[lcQtycolumn2]), Convert.ToString(loRow[lcFromunitcolumn]).Trim(), Convert.ToString(loRow[lcTounitcolumn]).Trim(), Convert.ToDouble(loRow[lcUnitcolumn]), Convert.ToString(loRow[lcSegmentcolumn]));
                        loRow[lcQtycolumn2] = lnConverted;
                        lnConverted = loVelmera.Qtytounitconversion(Convert.ToDouble(loRow[lcQtycolumn3]), Convert.ToString(loRow[lcFromunitcolumn]).Trim(), Convert.ToString(loRow[lcTounitcolumn]).Trim(), Convert.ToDouble(loRow[lcUnitcolumn]), Convert.ToString(loRow[lcSegmentcolumn]));
                        loRow[lcQtycolumn3] = lnConverted;
                        lnConverted = loVelmera.Qtytounitconversion(Convert.ToDouble(loRow[lcQtycolumn4]), Convert.ToString(loRow[lcFromunitcolumn]).Trim(), Convert.ToString(loRow[lcTounitcolumn]).Trim(), Convert.ToDouble(loRow[lcUnitcolumn]), Convert.ToString(loRow[lcSegmentcolumn]));
                        loRow[lcQtycolumn4] = lnConverted;
                    }
                    else if (lcSegment == ResourceStringTable.ReadString(172152) || lcSegment == ResourceStringTable.ReadString(172155) || lcSegment == ResourceStringTable.ReadString(285691) || lcSegment == ResourceStringTable.ReadString(172160))
                    {
                        double lnEquivalent = Convert.ToDouble(loRow[lcQtycolumn1]) * Convert.ToDouble(loRow[lcEquivcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]));
                        loRow[lcQtycolumn1] = lnEquivalent;
                        lnEquivalent = Convert.ToDouble(loRow[lcQtycolumn2]) * Convert.ToDouble(loRow[lcEquivcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]));
                        loRow[lcQtycolumn2] = lnEquivalent;
                        lnEquivalent = Convert.ToDouble(loRow[lcQtycolumn3]) * Convert.ToDouble(loRow[lcEquivcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]));
                        loRow[lcQtycolumn3] = lnEquivalent;
                        lnEquivalent = Convert.ToDouble(loRow[lcQtycolumn4]) * Convert.ToDouble(loRow[lcEquivcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]));
                        loRow[lcQtycolumn4] = lnEquivalent;
                    }
                    else if (lcSegment == ResourceStringTable.ReadString(172165))
                    {
                        // This segment adds one more operand on each side: quantity × equiv ×
                        // lcFactorcolumn / (multiplier × denominator × lcDivisorcolumn). Example:
                        // 10 × 5 × 3 / (2 × 1 × 5) = 150 / 10 = 15.
                        double lnScaled = Convert.ToDouble(loRow[lcQtycolumn1]) * Convert.ToDouble(loRow[lcEquivcolumn]) * Convert.ToDouble(loRow[lcFactorcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]) * Convert.ToDouble(loRow[lcDivisorcolumn]));
                        loRow[lcQtycolumn1] = lnScaled;
                        lnScaled = Convert.ToDouble(loRow[lcQtycolumn2]) * Convert.ToDouble(loRow[lcEquivcolumn]) * Convert.ToDouble(loRow[lcFactorcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]) * Convert.ToDouble(loRow[lcDivisorcolumn]));
                        loRow[lcQtycolumn2] = lnScaled;
                        lnScaled = Convert.ToDouble(loRow[lcQtycolumn3]) * Convert.ToDouble(loRow[lcEquivcolumn]) * Convert.ToDouble(loRow[lcFactorcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]) * Convert.ToDouble(loRow[lcDivisorcolumn]));
                        loRow[lcQtycolumn3] = lnScaled;
                        lnScaled = Convert.ToDouble(loRow[lcQtycolumn4]) * Convert.ToDouble(loRow[lcEquivcolumn]) * Convert.ToDouble(loRow[lcFactorcolumn]) / (Convert.ToDouble(loRow[lcMultipliercolumn]) * Convert.ToDouble(loRow[lcDenomincolumn]) * Convert.ToDouble(loRow[lcDivisorcolumn]));
                        loRow[lcQtycolumn4] = lnScaled;
                    }

                    // The composed text is written only when column 294159 holds a non-empty
                    // value. Convert.ToString turns DBNull into an empty string, so a null
                    // database value skips the row.
                    if (!string.IsNullOrEmpty(Convert.ToString(loRow[ResourceStringTable.ReadString(294159)])))
                    {
                        string lcCashsegmentpart;
                        // lcCashsegmentpart stays empty unless column 167784, trimmed, equals
                        // resource 167891 and column 171568 is non-zero. It then carries that
                        // number in default double format, separator 13298 and the text of column
                        // 171593.
                        if (!(Convert.ToString(loRow[ResourceStringTable.ReadString(167784)]).Trim() == ResourceStringTable.ReadString(167891)) || Convert.ToDouble(loRow[ResourceStringTable.ReadString(171568)]) == 0d)
                        {
                            lcCashsegmentpart = "";
                        }
                        else
                        {
                            lcCashsegmentpart = ResourceStringTable.ReadString(2295777) + Convert.ToDouble(loRow[ResourceStringTable.ReadString(171568)]).ToString() + ResourceStringTable.ReadString(13298) + Convert.ToString(loRow[ResourceStringTable.ReadString(171593)]);
                        }

                        // The 19 pieces alternate fixed fragments with row values. lctax follows
                        // the 171164 value, the 285728 value, lcCashsegmentpart and the final
                        // quantity. The quantity is lcQtycolumn1 after the conversion above, so
                        // moving this block before the conversion would change the text. The
                        // result replaces the content of column 1563988.
                        string[] laParts = new string[19];
                        laParts[0] = ResourceStringTable.ReadString(1564011);
                        laParts[1] = Convert.ToString(loRow[ResourceStringTable.ReadString(171164)]);
                        laParts[2] = ResourceStringTable.ReadString(13298);
                        laParts[3] = lctax;
                        laParts[4] = ResourceStringTable.ReadString(2295691);
                        laParts[5] = Convert.ToString(loRow[ResourceStringTable.ReadString(169592)]).Trim();
                        laParts[6] = ResourceStringTable.ReadString(2295706);
                        laParts[7] = Convert.ToString(loRow[ResourceStringTable.ReadString(171652)]).Trim();
                        laParts[8] = ResourceStringTable.ReadString(2295729);
                        laParts[9] = Convert.ToString(loRow[ResourceStringTable.ReadString(285728)]);
                        laParts[10] = lctax;
                        laParts[11] = ResourceStringTable.ReadString(2295760);
                        laParts[12] = Convert.ToString(loRow[ResourceStringTable.ReadString(171631)]).Trim();
                        laParts[13] = ResourceStringTable.ReadString(13298);
                        laParts[14] = lcCashsegmentpart;
                        laParts[15] = lctax;
                        laParts[16] = ResourceStringTable.ReadString(2295796);
                        laParts[17] = Convert.ToString(loRow[lcQtycolumn1]);
                        laParts[18] = lctax;
                        loRow[ResourceStringTable.ReadString(1563988)] = string.Concat(laParts);
                    }
                }
                // AcceptChanges marks the rows changed in the loop as unchanged. The returned
                // table then reports no pending modifications to a caller that inspects row state
                // or passes it to an adapter Update.
                loFinalhavings.AcceptChanges();
                // The success path closes the connection like every other exit, so the caller gets
                // the table with gcConn no longer open.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return loFinalhavings;
            }
            catch (Exception loException)
            {
                // lnLineno stays 0 unless the stack trace matches pattern 16693 at a position
                // after its start. In that case, the digits found six characters past the first
                // occurrence of marker 16704 are parsed as the line number.
                int lnLineno = 0;
                if (Regex.IsMatch(loException.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(loException.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Regex.Match(loException.StackTrace.Substring(loException.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), @"^\d+").Value);
                    }
                }
                // The message combines the exception text, the method name from reflection and the
                // parsed line number, and it replaces any earlier gcErrormessage content. The
                // connection is closed before logging so it is released even if logging fails.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loException.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLineno;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // The log call receives the stack trace, the composed message, the firm number,
                // gcUserid joined directly to gcLoginipaddress, and the text in sb. That text is
                // the main query or, after the reset, the second query, depending on how far the
                // method got.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2295817), loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, sb.ToString());
                // Exceptions are not rethrown. The caller sees null and reads the reason from
                // gcErrormessage, as on the other failure paths.
                return null;
            }
        }
    }
}
