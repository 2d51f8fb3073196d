/*
 * Builds one large Oracle statement from numbered fragments read out of ResourceStringTable, runs
 * it on the connection held by loVelmera, and returns the rows as a DataTable. It returns null
 * when a precondition fails or an exception occurs, and in every case leaves a message in
 * loVelmera.gcErrormessage. Before the main statement it runs two small queries that decide an
 * optional date clause, and a parameter query that decides whether a holding subquery is included.
 * The firm, branch, client, scrip and product inputs become per-target clause strings, which are
 * then spliced into several sections of the statement. Every exit after the first connection check
 * closes the shared connection.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Brokerage;
namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// The connection must already be open on loVelmera.gcConn, because this method never opens
        /// it. tcFirmFilter must be non-blank. tnAngleselection values 2 and 3 add extra fragments
        /// throughout, and 3 alone changes the entry client clause and the closing tail; any other
        /// value takes the base path. A non-zero tnProductgroup adds fragments in about ten places.
        /// tnLoginfirm 0 leaves the firm to the filter clauses, while any other value also pins
        /// loVelmera.gcFirmnumber. tdPoaorIlliquiddate is written into the statement as literal
        /// text in four places.
        /// </summary>
        public DataTable NetFinaldelivery(int tnAngleselection, String tcFirmFilter, DateTime tdPoaorIlliquiddate, int tnProductgroup, String tcClientfilter, String tcScripfilter, Velmera.branomex loVelmera, int tnLoginfirm, String tcProductfilter, AldeRia.branomex loAldeRia)
        {
            // Receives the single-row parameter query run at 259. Its first row decides at 261
            // whether lcHoldingquery is built, so this table must have at least one row before
            // that check.
            DataTable dtHolding = new DataTable();
            // The table handed back to the caller and filled only once, at 1128. Every failure
            // path replaces it with null, so callers have to test for null and then read
            // gcErrormessage to learn why.
            DataTable loDatatable = new DataTable();
            // Declared outside the try block so that the catch block can log the text of whichever
            // query was last assigned. That may be a small lookup query or a partly built main
            // statement, depending on where the exception happened.
            string lcSql = String.Empty;
            try
            {
               
                // Only the connection state is checked here. A closed connection returns null with
                // message 1 and is left as it is, unlike the later failure paths, which all close
                // an open connection before returning.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {

                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    loDatatable = null;
                    return loDatatable;
                }
                else
                {
                    // Refuses to run in a 32-bit process on a 64-bit operating system. It sets
                    // message 205 and closes the connection, so the caller must reopen the
                    // connection before trying again. A 32-bit operating system skips the check
                    // entirely.
                    if (Environment.Is64BitOperatingSystem == true)
                    {
                        if (Environment.Is64BitProcess == false)
                        {

                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            loDatatable = null;
                            return loDatatable;
                        }
                    }
                }

                // lcDematdate stays empty unless all four nested checks from 61 to 67 pass. It is
                // appended after fragment 1838247 at 702, so an empty value simply drops that
                // clause from the main statement.
                string lcDematdate = String.Empty;
                DataTable dtConn = new DataTable();
                DataTable dtDate = new DataTable();

                // The first lookup query is narrowed by the firm number and the financial-year
                // text, each closed by fragment 386. It reads the string field gcFinancialyear,
                // whereas the main statement later uses gnFinancialyear.
                lcSql = ResourceStringTable.ReadString(1815135);
                lcSql = lcSql + ResourceStringTable.ReadString(1815252);
                lcSql = lcSql + ResourceStringTable.ReadString(1705541);
                lcSql = lcSql + ResourceStringTable.ReadString(1705628) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSql = lcSql + ResourceStringTable.ReadString(1815355) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);

                // The adapter is stored on loVelmera, not in a local variable, and is replaced
                // before each query. After this method returns, moDataadapter holds the last query
                // that ran.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtConn);

                // This query has no filters appended. Row 0 of its result supplies both the
                // comparison value used at 65 and 67 (column 1815671) and the date written into
                // lcDematdate (column 1815743).
                lcSql = ResourceStringTable.ReadString(1815432);

                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtDate);

                // Row 0 of each lookup table is read without a row-count check. An empty result
                // throws, the catch block runs, and null is returned. Both text columns must be
                // non-blank after trimming before the dates are compared, because
                // Convert.ToDateTime on a blank value would throw.
                if (!String.IsNullOrEmpty(Convert.ToString(dtConn.Rows[0][ResourceStringTable.ReadString(1815594)]).Trim()))
                {
                    if (!String.IsNullOrEmpty(Convert.ToString(dtConn.Rows[0][ResourceStringTable.ReadString(1815621)]).Trim()))
                    {
                        // The first column's date must not be later than the lookup value. The
                        // second column's date plus 12 hours must not be earlier than it. For
                        // example, with column 1815621 at 09:00 the window runs to 21:00 that day:
                        // a lookup value of 20:00 passes and one of 22:00 fails.
                        if (Convert.ToDateTime(dtConn.Rows[0][ResourceStringTable.ReadString(1815644)]) <= Convert.ToDateTime(dtDate.Rows[0][ResourceStringTable.ReadString(1815671)]))
                        {
                            if (Convert.ToDateTime(dtConn.Rows[0][ResourceStringTable.ReadString(1815621)]).AddHours(12) >= Convert.ToDateTime(dtDate.Rows[0][ResourceStringTable.ReadString(1815671)]))
                            {
                                // The date is formatted with format string 6135 under the
                                // invariant culture, so the literal does not change with the
                                // machine's regional settings. The same format and culture are
                                // used at 894, 1020, 1038 and 1073 for tdPoaorIlliquiddate.
                                lcDematdate = ResourceStringTable.ReadString(1815682) + Convert.ToDateTime(dtDate.Rows[0][ResourceStringTable.ReadString(1815743)]).ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                            }
                        }
                    }
                }

                // Eleven firm clause strings, one for each place the firm filter lands. Each one
                // is built from the same tcFirmFilter text, but with its own prefix and its own
                // replacement for token 809, so each can refer to a different table or column.
                string lcFirmHoldingquery = String.Empty;
                string lcFirmMainquery = String.Empty;
                string lcFirmSettquery = String.Empty;
                string lcFirmExcquery = String.Empty;
                string lcFirmTransquery = String.Empty;
                string lcFirmPoaquery = String.Empty;
                string lcFirmEntryquery = String.Empty;
                string lcFirmAllocquery = String.Empty;
                string lcFirmGroupquery = String.Empty;
                string lcFirmStockquery = String.Empty;
                string lcFirmParamquery = String.Empty;

                // A blank or whitespace-only firm filter ends the method with message 1816726 and
                // null after closing the connection. A null tcFirmFilter throws at Trim and ends
                // in the catch block instead.
                if (tcFirmFilter.Trim() != String.Empty)
                {
                    // Every occurrence of token 809 in the filter is replaced by the
                    // target-specific text, and the result sits between a target prefix and the
                    // shared closing fragment 1158. If the filter holds token 809 three times, all
                    // three occurrences get the same replacement in this one clause.
                    lcFirmHoldingquery = lcFirmHoldingquery + ResourceStringTable.ReadString(331705) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158);
                    lcFirmMainquery = lcFirmMainquery + ResourceStringTable.ReadString(331562) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);
                    lcFirmStockquery = lcFirmStockquery + ResourceStringTable.ReadString(1815766) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815837)) + ResourceStringTable.ReadString(1158);
                    lcFirmSettquery = lcFirmSettquery + ResourceStringTable.ReadString(1815902) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815959)) + ResourceStringTable.ReadString(1158);
                    lcFirmExcquery = lcFirmExcquery + ResourceStringTable.ReadString(1816014) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1786457)) + ResourceStringTable.ReadString(1158);
                    lcFirmPoaquery = lcFirmPoaquery + ResourceStringTable.ReadString(1816063) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816120)) + ResourceStringTable.ReadString(1158);
                    lcFirmEntryquery = lcFirmEntryquery + ResourceStringTable.ReadString(1816175) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1783005)) + ResourceStringTable.ReadString(1158);
                    lcFirmGroupquery = lcFirmGroupquery + ResourceStringTable.ReadString(1816230) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816281)) + ResourceStringTable.ReadString(1158);
                    // lcFirmParamquery is the only firm clause used before the main statement, in
                    // the parameter query at 257. The other ten are spliced into the main
                    // statement's sections.
                    lcFirmParamquery = lcFirmParamquery + ResourceStringTable.ReadString(1816379) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816454)) + ResourceStringTable.ReadString(1158);
                    lcFirmTransquery = lcFirmTransquery + ResourceStringTable.ReadString(1816527) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816604)) + ResourceStringTable.ReadString(1158);
                    lcFirmAllocquery = lcFirmAllocquery + ResourceStringTable.ReadString(1816679) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1806041)) + ResourceStringTable.ReadString(1158);
                }
                else
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1816726);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loDatatable = null;
                    return loDatatable;
                }

                // All branch clause strings start empty. If the branch checks below do not pass,
                // they are concatenated as empty text, which leaves the statement without any
                // branch restriction.
                string lcBranchHoldingquery = String.Empty;
                string lcBranchMainquery = String.Empty;
                string lcBranchExcquery = String.Empty;
                string lcBranchPoaquery = String.Empty;
                string lcSubbranchcodequery = String.Empty;
                // Set true only when the branch id passes both checks at 119 and 121. The POA and
                // entry sections at 893, 895, 983 and 1005 test this flag as well as
                // tnAngleselection, so these sections receive branch clauses even when
                // tnAngleselection is neither 2 nor 3.
                bool llSubbranch = false;

                // Both conditions must hold for branch filtering: the id's first character must
                // equal fragment 326, and the whole id must differ from fragment 329.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        llSubbranch = true;
                        // When gnSubho is 1, an OR-style list is built from gaSubbranchho. Any
                        // other value gives a single clause built from gcBranchcode at 209 and
                        // leaves lcSubbranchcodequery empty.
                        if (loVelmera.gnSubho == 1)
                        {
                            // All four branch clauses open with the same fragment 403. Each array
                            // element then adds a target-specific prefix, the element itself, and
                            // fragment 386.
                            lcBranchHoldingquery = ResourceStringTable.ReadString(403);
                            lcBranchMainquery = ResourceStringTable.ReadString(403);
                            lcBranchExcquery = ResourceStringTable.ReadString(403);
                            lcBranchPoaquery = ResourceStringTable.ReadString(403);
                            for (int lnIndex = 0; lnIndex <= loVelmera.gaSubbranchho.Length - 1; lnIndex++)
                            {
                                lcBranchHoldingquery = lcBranchHoldingquery + ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnIndex] + ResourceStringTable.ReadString(386);
                                lcBranchMainquery = lcBranchMainquery + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnIndex] + ResourceStringTable.ReadString(386);
                                lcBranchExcquery = lcBranchExcquery + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[lnIndex] + ResourceStringTable.ReadString(386);
                                lcBranchPoaquery = lcBranchPoaquery + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnIndex] + ResourceStringTable.ReadString(386);
                                // After each element the code looks at the next one. If it is
                                // non-blank, separator 391 is added. If it is blank, closing
                                // fragment 400 is added and the loop stops. For {"A","B",""} this
                                // gives 403, pA 386, 391, pB 386, 400. The blank entry is never
                                // emitted, and entries after the first blank are ignored.
                                if (lnIndex + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnIndex + 1].Trim() != String.Empty)
                                    {
                                        lcBranchHoldingquery = lcBranchHoldingquery + ResourceStringTable.ReadString(391);
                                        lcBranchMainquery = lcBranchMainquery + ResourceStringTable.ReadString(391);
                                        lcBranchExcquery = lcBranchExcquery + ResourceStringTable.ReadString(391);
                                        lcBranchPoaquery = lcBranchPoaquery + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcBranchHoldingquery = lcBranchHoldingquery + ResourceStringTable.ReadString(400);
                                        lcBranchMainquery = lcBranchMainquery + ResourceStringTable.ReadString(400);
                                        lcBranchExcquery = lcBranchExcquery + ResourceStringTable.ReadString(400);
                                        lcBranchPoaquery = lcBranchPoaquery + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }
                            // The sub-branch code list is built only when at least one of the
                            // eight filter flags equals 1. Otherwise lcSubbranchcodequery stays
                            // empty everywhere it is appended: 322, 693, 833, 895 and 1005.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(403);
                                // Each element's prefix comes from the first flag set in the
                                // else-if order: Family, SubFamily, Dealer, CurDealer,
                                // Crossdealer, Teamleader, Introducer, then the rest. This order
                                // differs from the test at 155. With both gnTeamleaderfilter and
                                // gnCurDealerfilter at 1, fragment 738069 wins. With only
                                // gnRelationshipfilter at 1, the final else uses 672.
                                for (int lnIndex = 0; lnIndex <= loVelmera.gaSubbranchcode.Length - 1; lnIndex++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer case reuses the dealer prefix 488 and
                                        // writes the same code a second time after fragment
                                        // 174760. Each element therefore produces two comparisons
                                        // inside its own item, ahead of the closing 386.
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnIndex] + ResourceStringTable.ReadString(386);
                                    }
                                    // The list ends the same way as the branch list at 136: a
                                    // blank following entry stops the loop. The closing fragment
                                    // here is 17334, not 400.
                                    if (lnIndex + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnIndex + 1].Trim() != String.Empty)
                                        {
                                            lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubbranchcodequery = lcSubbranchcodequery + ResourceStringTable.ReadString(17334);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, each target gets one clause built from
                            // gcBranchcode. The four prefixes (332933, 332894, 727, 92167) differ
                            // from the list prefixes used at 132 to 135.
                            lcBranchHoldingquery = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcBranchMainquery = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcBranchExcquery = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcBranchPoaquery = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                // These clause strings are appended to the statement whether or not they are
                // empty. An empty string adds no restriction for that target.
                string lcHoldingquery = String.Empty;
                string lcClientMainquery = String.Empty;
                string lcClientHoldingquery = String.Empty;
                string lcClientExcquery = String.Empty;
                string lcClientPoaquery = String.Empty;
                string lcClientEntryquery = String.Empty;
                string lcClientEntryAltquery = String.Empty;
                string lcClientStockquery = String.Empty;

                // Inputstringsplitter is called with mode values 1 to 7, one per target. The
                // results are assigned rather than appended, so these calls must run before the
                // scrip and product fragments below are added to the same strings.
                if (!String.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientMainquery = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                    lcClientHoldingquery = loVelmera.Inputstringsplitter(tcClientfilter, 2);
                    lcClientExcquery = loVelmera.Inputstringsplitter(tcClientfilter, 3);
                    lcClientPoaquery = loVelmera.Inputstringsplitter(tcClientfilter, 4);
                    lcClientEntryquery = loVelmera.Inputstringsplitter(tcClientfilter, 5);
                    lcClientEntryAltquery = loVelmera.Inputstringsplitter(tcClientfilter, 6);
                    lcClientStockquery = loVelmera.Inputstringsplitter(tcClientfilter, 7);
                }
                if (!String.IsNullOrEmpty(tcScripfilter))
                {
                    // Each single quote is doubled, which is how SQL writes a quote inside a
                    // quoted literal. This happens once, before the seven scrip clauses are built,
                    // so every target receives the same doubled text. The 809 replacement then
                    // works as it does for the firm filter.
                    tcScripfilter = tcScripfilter.Replace("'", "''");
                    lcClientMainquery = lcClientMainquery + ResourceStringTable.ReadString(776274) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776319)) + ResourceStringTable.ReadString(1158);
                    lcClientHoldingquery = lcClientHoldingquery + ResourceStringTable.ReadString(776362) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                    lcClientExcquery = lcClientExcquery + ResourceStringTable.ReadString(16891) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816799)) + ResourceStringTable.ReadString(1158);
                    lcClientPoaquery = lcClientPoaquery + ResourceStringTable.ReadString(1816842) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816895)) + ResourceStringTable.ReadString(1158);
                    // The entry clause and the alternate entry clause get exactly the same scrip
                    // fragment. They differ only in what Inputstringsplitter returned for modes 5
                    // and 6.
                    lcClientEntryquery = lcClientEntryquery + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816946)) + ResourceStringTable.ReadString(1158);
                    lcClientEntryAltquery = lcClientEntryAltquery + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816946)) + ResourceStringTable.ReadString(1158);
                    lcClientStockquery = lcClientStockquery + ResourceStringTable.ReadString(1816995) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1817052)) + ResourceStringTable.ReadString(1158);
                }
                // The product filter reaches only the main, holding, exception and POA clauses.
                // The entry, alternate entry and stock clauses are left unchanged. These clauses
                // close with 17334 instead of the 1158 used for firm and scrip.
                if (!String.IsNullOrEmpty(tcProductfilter))
                {
                    lcClientMainquery = lcClientMainquery + ResourceStringTable.ReadString(332291) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
                    lcClientHoldingquery = lcClientHoldingquery + ResourceStringTable.ReadString(332389) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332444)) + ResourceStringTable.ReadString(17334);
                    lcClientExcquery = lcClientExcquery + ResourceStringTable.ReadString(1765135) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765186)) + ResourceStringTable.ReadString(17334);
                    lcClientPoaquery = lcClientPoaquery + ResourceStringTable.ReadString(1765233) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765292)) + ResourceStringTable.ReadString(17334);
                }

                // The parameter query is restricted only by lcFirmParamquery. Its single value at
                // 261 acts as a switch for the holding subquery.
                lcSql = ResourceStringTable.ReadString(387465);
                lcSql = lcSql + ResourceStringTable.ReadString(1817115);
                lcSql = lcSql + ResourceStringTable.ReadString(1817204) + lcFirmParamquery;
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtHolding);

                // Row 0 is read without a row-count check, so an empty result goes to the catch
                // block. Any non-zero value, such as 1 or -1, builds lcHoldingquery. Zero leaves
                // it empty, and fragment 1444969 at 715 is then followed by nothing.
                if (Convert.ToDouble(dtHolding.Rows[0][ResourceStringTable.ReadString(1583245)]) != 0)
                {
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(180088);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817275);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817378);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817453);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817524);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817595);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817670);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817741);
                    // These nine fragments, in this order and under this same tnAngleselection
                    // test, are added again at 623, 733, 869 and 929. The five copies are
                    // identical.
                    if (tnAngleselection == 2 || tnAngleselection == 3)
                    {
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817824);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1109964);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(339208);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(339293);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(339653);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1817913);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(339849);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(339960);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818006);
                    }
                    // The group 299740, 1818320, 166661, 166694 appears twice in a row, once after
                    // 1818140 and once after 1818582, each followed by a different pair of
                    // fragments.
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818095);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(299740);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818140);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818320);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(166661);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(166694);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818484);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818539);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(299740);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818582);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818320);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(166661);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(166694);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818762);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818815);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818856);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818899);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818936);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1818979);
                    // A non-zero product group adds 1819066 here and 1820273 at the end of the
                    // holding subquery. When tnProductgroup is 0, neither is added.
                    if (tnProductgroup != 0)
                    {
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819066);
                    }
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819151);
                    // Fragment 537453 follows 448795 only for angle selections 2 and 3. The same
                    // conditional suffix is used after 1837674 and 402045 at 689, and after
                    // 1844627 at 827.
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(448795) + (tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(537453) : "");
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819264);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819383);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819513);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(450188);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(450289);
                    if (tnAngleselection == 2 || tnAngleselection == 3)
                    {
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819580);
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819669);
                        // The numeric financial year sits between 787022 and 13298. This is the
                        // gnFinancialyear field, not the gcFinancialyear string used by the lookup
                        // at 51.
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(787022) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    }
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819750);
                    // The firm, client and branch holding clauses are appended in that order. The
                    // sub-branch list is added only for angle selections 2 and 3. Unlike the POA
                    // and entry sections, this part does not test llSubbranch.
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1819880) + lcFirmHoldingquery;
                    lcHoldingquery = lcHoldingquery + lcClientHoldingquery + lcBranchHoldingquery;
                    lcHoldingquery = lcHoldingquery + (tnAngleselection == 2 || tnAngleselection == 3 ? lcSubbranchcodequery : "");
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1820064);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(449998);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1820135);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(313858);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(348741);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(544092);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1123137);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1123186);
                    lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1820230);
                    if (tnProductgroup != 0)
                    {
                        lcHoldingquery = lcHoldingquery + ResourceStringTable.ReadString(1820273);
                    }
                }

                // From here lcSql is the main statement, built strictly in order. Fragments are
                // concatenated with no separator added between them, so the spacing and
                // punctuation needed between parts must come from the fragments themselves.
                lcSql = ResourceStringTable.ReadString(1820326);
                lcSql = lcSql + ResourceStringTable.ReadString(1820482);
                lcSql = lcSql + ResourceStringTable.ReadString(1820571);
                lcSql = lcSql + ResourceStringTable.ReadString(1820698);
                lcSql = lcSql + ResourceStringTable.ReadString(1820781);
                // These nine angle-only fragments differ from the nine-fragment block repeated at
                // 271, 621, 731, 867 and 927.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1820876);
                    lcSql = lcSql + ResourceStringTable.ReadString(1820967);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821050);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821141);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821232);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821323);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821412);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821519);
                    lcSql = lcSql + ResourceStringTable.ReadString(1821634);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1821721);
                lcSql = lcSql + ResourceStringTable.ReadString(1821830);
                lcSql = lcSql + ResourceStringTable.ReadString(1821939);
                lcSql = lcSql + ResourceStringTable.ReadString(1822044);
                lcSql = lcSql + ResourceStringTable.ReadString(1822143);
                lcSql = lcSql + ResourceStringTable.ReadString(1822234);
                lcSql = lcSql + ResourceStringTable.ReadString(1822339);
                // Six groups of fourteen fragments follow, each starting with 777809 and ending
                // with 827750. Each group is preceded by its own leading fragment: 1822426,
                // 1823925, 1824828, 1824899, 1825008, 1825138. Groups 1, 3 and 5 use one variant
                // (1822699, 1823039, 1823381, 1823753) and groups 2, 4 and 6 use another (1823976,
                // 1824188, 1824386, 1824614).
                lcSql = lcSql + ResourceStringTable.ReadString(1822426);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1822699);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1823039);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1823925);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1823976);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1824188);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1824386);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1824614);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1824828);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1822699);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1823039);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1824899);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1823976);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1824188);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1824386);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1824614);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1825008);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1822699);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1823039);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1825138);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1823976);
                lcSql = lcSql + ResourceStringTable.ReadString(1822869);
                lcSql = lcSql + ResourceStringTable.ReadString(1824188);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1824386);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1824614);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                // After the six groups, the statement turns to a differently shaped run of
                // fragments, starting with 1825366. This run leads into the four seven-fragment
                // groups at 496.
                lcSql = lcSql + ResourceStringTable.ReadString(1825366);
                lcSql = lcSql + ResourceStringTable.ReadString(1825614);
                lcSql = lcSql + ResourceStringTable.ReadString(1825703);
                lcSql = lcSql + ResourceStringTable.ReadString(1825798);
                lcSql = lcSql + ResourceStringTable.ReadString(1825946);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1826206);
                lcSql = lcSql + ResourceStringTable.ReadString(1826340);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1826415);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(1826595);
                lcSql = lcSql + ResourceStringTable.ReadString(1826783);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1826957);
                lcSql = lcSql + ResourceStringTable.ReadString(1827002);
                lcSql = lcSql + ResourceStringTable.ReadString(1827029);
                lcSql = lcSql + ResourceStringTable.ReadString(1827261);
                lcSql = lcSql + ResourceStringTable.ReadString(1827435);
                lcSql = lcSql + ResourceStringTable.ReadString(1827621);
                lcSql = lcSql + ResourceStringTable.ReadString(1827795);
                lcSql = lcSql + ResourceStringTable.ReadString(166661);
                lcSql = lcSql + ResourceStringTable.ReadString(119143);
                lcSql = lcSql + ResourceStringTable.ReadString(1827888);
                lcSql = lcSql + ResourceStringTable.ReadString(1827991);
                lcSql = lcSql + ResourceStringTable.ReadString(1828084);
                lcSql = lcSql + ResourceStringTable.ReadString(1828232);
                lcSql = lcSql + ResourceStringTable.ReadString(1828488);
                lcSql = lcSql + ResourceStringTable.ReadString(1828517);
                lcSql = lcSql + ResourceStringTable.ReadString(1828751);
                lcSql = lcSql + ResourceStringTable.ReadString(1828927);
                lcSql = lcSql + ResourceStringTable.ReadString(1829117);
                lcSql = lcSql + ResourceStringTable.ReadString(1829287);
                lcSql = lcSql + ResourceStringTable.ReadString(1829501);
                lcSql = lcSql + ResourceStringTable.ReadString(1829645);
                lcSql = lcSql + ResourceStringTable.ReadString(33000);
                lcSql = lcSql + ResourceStringTable.ReadString(33035);
                lcSql = lcSql + ResourceStringTable.ReadString(1829813);
                lcSql = lcSql + ResourceStringTable.ReadString(1829874);
                // Four groups of seven fragments follow. Each opens with 153676 and closes with
                // 154129 and 154156, and each is preceded by its own fragment: 1830018, 1830932,
                // 1831224, 1831575. Only their middle fragments differ between groups.
                lcSql = lcSql + ResourceStringTable.ReadString(1830018);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1830274);
                lcSql = lcSql + ResourceStringTable.ReadString(1830442);
                lcSql = lcSql + ResourceStringTable.ReadString(1830610);
                lcSql = lcSql + ResourceStringTable.ReadString(1830778);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(154156);
                lcSql = lcSql + ResourceStringTable.ReadString(1830932);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1830274);
                lcSql = lcSql + ResourceStringTable.ReadString(1830975);
                lcSql = lcSql + ResourceStringTable.ReadString(1830610);
                lcSql = lcSql + ResourceStringTable.ReadString(1831107);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(154156);
                lcSql = lcSql + ResourceStringTable.ReadString(1831224);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1831277);
                lcSql = lcSql + ResourceStringTable.ReadString(1831443);
                lcSql = lcSql + ResourceStringTable.ReadString(1830610);
                lcSql = lcSql + ResourceStringTable.ReadString(1831107);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(154156);
                lcSql = lcSql + ResourceStringTable.ReadString(1831575);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1831277);
                lcSql = lcSql + ResourceStringTable.ReadString(1831443);
                lcSql = lcSql + ResourceStringTable.ReadString(1830610);
                lcSql = lcSql + ResourceStringTable.ReadString(1831628);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(154156);
                lcSql = lcSql + ResourceStringTable.ReadString(1831798);
                lcSql = lcSql + ResourceStringTable.ReadString(1831853);
                lcSql = lcSql + ResourceStringTable.ReadString(1832005);
                lcSql = lcSql + ResourceStringTable.ReadString(1832143);
                // This is the only product-group test in the main statement where one of two
                // fragments is always added. Fragment 1832325 is added here when tnProductgroup is
                // 0, whereas at 980 the same fragment is added when it is non-zero.
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1832236);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1832325);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1832372);
                lcSql = lcSql + ResourceStringTable.ReadString(1832530);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1830274);
                lcSql = lcSql + ResourceStringTable.ReadString(1832730);
                lcSql = lcSql + ResourceStringTable.ReadString(711604);
                lcSql = lcSql + ResourceStringTable.ReadString(1832898);
                lcSql = lcSql + ResourceStringTable.ReadString(1833082);
                lcSql = lcSql + ResourceStringTable.ReadString(1833250);
                lcSql = lcSql + ResourceStringTable.ReadString(1833448);
                lcSql = lcSql + ResourceStringTable.ReadString(1833638);
                lcSql = lcSql + ResourceStringTable.ReadString(72388);
                lcSql = lcSql + ResourceStringTable.ReadString(1833814);
                lcSql = lcSql + ResourceStringTable.ReadString(1834002);
                lcSql = lcSql + ResourceStringTable.ReadString(1834037);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                // The twenty-one fragments from 563 to 583 recur unchanged from 585 to 605. Only
                // the leading fragment differs: 1834064 here and 1835051 before the second copy.
                lcSql = lcSql + ResourceStringTable.ReadString(1834064);
                lcSql = lcSql + ResourceStringTable.ReadString(791555);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1822699);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1834121);
                lcSql = lcSql + ResourceStringTable.ReadString(1834291);
                lcSql = lcSql + ResourceStringTable.ReadString(1834491);
                lcSql = lcSql + ResourceStringTable.ReadString(1834683);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(1834861);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1835051);
                lcSql = lcSql + ResourceStringTable.ReadString(791555);
                lcSql = lcSql + ResourceStringTable.ReadString(1822529);
                lcSql = lcSql + ResourceStringTable.ReadString(1822699);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1834121);
                lcSql = lcSql + ResourceStringTable.ReadString(1834291);
                lcSql = lcSql + ResourceStringTable.ReadString(1834491);
                lcSql = lcSql + ResourceStringTable.ReadString(1834683);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(1834861);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1055853);
                lcSql = lcSql + ResourceStringTable.ReadString(139128);
                lcSql = lcSql + ResourceStringTable.ReadString(1823195);
                lcSql = lcSql + ResourceStringTable.ReadString(1823381);
                lcSql = lcSql + ResourceStringTable.ReadString(1823567);
                lcSql = lcSql + ResourceStringTable.ReadString(1823753);
                lcSql = lcSql + ResourceStringTable.ReadString(139351);
                lcSql = lcSql + ResourceStringTable.ReadString(75781);
                lcSql = lcSql + ResourceStringTable.ReadString(827750);
                lcSql = lcSql + ResourceStringTable.ReadString(1835172);
                // The angle selection picks one of two fragments at this point: 1835410 for 2 and
                // 3, 1835554 otherwise.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1835410);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1835554);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1835663);
                lcSql = lcSql + ResourceStringTable.ReadString(1835736);
                lcSql = lcSql + ResourceStringTable.ReadString(1835807);
                lcSql = lcSql + ResourceStringTable.ReadString(1835876);
                lcSql = lcSql + ResourceStringTable.ReadString(1835949);
                lcSql = lcSql + ResourceStringTable.ReadString(1836018);
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1817824);
                    lcSql = lcSql + ResourceStringTable.ReadString(1109964);
                    lcSql = lcSql + ResourceStringTable.ReadString(339208);
                    lcSql = lcSql + ResourceStringTable.ReadString(339293);
                    lcSql = lcSql + ResourceStringTable.ReadString(339653);
                    lcSql = lcSql + ResourceStringTable.ReadString(1817913);
                    lcSql = lcSql + ResourceStringTable.ReadString(339849);
                    lcSql = lcSql + ResourceStringTable.ReadString(339960);
                    lcSql = lcSql + ResourceStringTable.ReadString(1818006);
                }
                // Two near-identical runs follow, one led by 1836195 and one by 1836955 and
                // 1837123. Both share 457914 and the sequence 1836363 to 1836646, and each ends
                // with 154129 and 33035.
                lcSql = lcSql + ResourceStringTable.ReadString(1836103);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1836150);
                lcSql = lcSql + ResourceStringTable.ReadString(1836195);
                lcSql = lcSql + ResourceStringTable.ReadString(870596);
                lcSql = lcSql + ResourceStringTable.ReadString(457914);
                lcSql = lcSql + ResourceStringTable.ReadString(1836363);
                lcSql = lcSql + ResourceStringTable.ReadString(1836458);
                lcSql = lcSql + ResourceStringTable.ReadString(1836539);
                lcSql = lcSql + ResourceStringTable.ReadString(1836646);
                lcSql = lcSql + ResourceStringTable.ReadString(1836753);
                lcSql = lcSql + ResourceStringTable.ReadString(68987);
                lcSql = lcSql + ResourceStringTable.ReadString(1836195);
                lcSql = lcSql + ResourceStringTable.ReadString(870596);
                lcSql = lcSql + ResourceStringTable.ReadString(457914);
                lcSql = lcSql + ResourceStringTable.ReadString(1836363);
                lcSql = lcSql + ResourceStringTable.ReadString(1836458);
                lcSql = lcSql + ResourceStringTable.ReadString(1836539);
                lcSql = lcSql + ResourceStringTable.ReadString(1836646);
                lcSql = lcSql + ResourceStringTable.ReadString(1836818);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(33035);
                lcSql = lcSql + ResourceStringTable.ReadString(1836863);
                lcSql = lcSql + ResourceStringTable.ReadString(1836910);
                lcSql = lcSql + ResourceStringTable.ReadString(153676);
                lcSql = lcSql + ResourceStringTable.ReadString(1836150);
                lcSql = lcSql + ResourceStringTable.ReadString(1836955);
                lcSql = lcSql + ResourceStringTable.ReadString(1837123);
                lcSql = lcSql + ResourceStringTable.ReadString(457914);
                lcSql = lcSql + ResourceStringTable.ReadString(1836363);
                lcSql = lcSql + ResourceStringTable.ReadString(1836458);
                lcSql = lcSql + ResourceStringTable.ReadString(1836539);
                lcSql = lcSql + ResourceStringTable.ReadString(1836646);
                lcSql = lcSql + ResourceStringTable.ReadString(1837210);
                lcSql = lcSql + ResourceStringTable.ReadString(68987);
                lcSql = lcSql + ResourceStringTable.ReadString(1836955);
                lcSql = lcSql + ResourceStringTable.ReadString(1837123);
                lcSql = lcSql + ResourceStringTable.ReadString(457914);
                lcSql = lcSql + ResourceStringTable.ReadString(1836363);
                lcSql = lcSql + ResourceStringTable.ReadString(1836458);
                lcSql = lcSql + ResourceStringTable.ReadString(1836539);
                lcSql = lcSql + ResourceStringTable.ReadString(1836646);
                lcSql = lcSql + ResourceStringTable.ReadString(1836818);
                lcSql = lcSql + ResourceStringTable.ReadString(154129);
                lcSql = lcSql + ResourceStringTable.ReadString(33035);
                lcSql = lcSql + ResourceStringTable.ReadString(1837273);
                lcSql = lcSql + ResourceStringTable.ReadString(1837318);
                lcSql = lcSql + ResourceStringTable.ReadString(1837361);
                lcSql = lcSql + ResourceStringTable.ReadString(1837406);
                lcSql = lcSql + ResourceStringTable.ReadString(1837445);
                lcSql = lcSql + ResourceStringTable.ReadString(1837490);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1837593);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1837674);
                lcSql = lcSql + ResourceStringTable.ReadString(402045) + (tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(537453) : "");
                lcSql = lcSql + ResourceStringTable.ReadString(1837789);
                lcSql = lcSql + ResourceStringTable.ReadString(1837957);
                // The where-part of the main section: firm clause, then client clause, then branch
                // clause, all after 13298. Any of them can be empty except the firm clause, which
                // is guaranteed non-blank by the check at 87.
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmMainquery + lcClientMainquery + lcBranchMainquery;
                lcSql = lcSql + (tnAngleselection == 2 || tnAngleselection == 3 ? lcSubbranchcodequery : "");
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    // The financial-year restriction for angle selections 2 and 3 uses prefix
                    // 379411. The exception section reuses the same prefix at 848.
                    lcSql = lcSql + ResourceStringTable.ReadString(388577);
                    lcSql = lcSql + ResourceStringTable.ReadString(388658);
                    lcSql = lcSql + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1838123);
                lcSql = lcSql + ResourceStringTable.ReadString(1838186);
                // When the date window check from 61 to 69 failed, lcDematdate is empty and
                // 1838247 is followed directly by 1838308.
                lcSql = lcSql + ResourceStringTable.ReadString(1838247) + lcDematdate;
                lcSql = lcSql + ResourceStringTable.ReadString(1838308);
                lcSql = lcSql + ResourceStringTable.ReadString(1838397);
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(395359);
                lcSql = lcSql + ResourceStringTable.ReadString(1125568);
                lcSql = lcSql + ResourceStringTable.ReadString(395404);
                lcSql = lcSql + ResourceStringTable.ReadString(395449);
                lcSql = lcSql + ResourceStringTable.ReadString(1838478);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1838517);
                }
                // The holding subquery built at 263 to 335 is inserted here. It is empty when the
                // parameter value at 261 was zero.
                lcSql = lcSql + ResourceStringTable.ReadString(1444969) + lcHoldingquery;
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                // The angle selection chooses 1838566 for 2 and 3, or 1838742 otherwise. The
                // nine-fragment angle block then follows at 731.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1838566);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1838742);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1838884);
                lcSql = lcSql + ResourceStringTable.ReadString(1838965);
                lcSql = lcSql + ResourceStringTable.ReadString(1839036);
                lcSql = lcSql + ResourceStringTable.ReadString(1839101);
                lcSql = lcSql + ResourceStringTable.ReadString(1839174);
                lcSql = lcSql + ResourceStringTable.ReadString(1839223);
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1817824);
                    lcSql = lcSql + ResourceStringTable.ReadString(1109964);
                    lcSql = lcSql + ResourceStringTable.ReadString(339208);
                    lcSql = lcSql + ResourceStringTable.ReadString(339293);
                    lcSql = lcSql + ResourceStringTable.ReadString(339653);
                    lcSql = lcSql + ResourceStringTable.ReadString(1817913);
                    lcSql = lcSql + ResourceStringTable.ReadString(339849);
                    lcSql = lcSql + ResourceStringTable.ReadString(339960);
                    lcSql = lcSql + ResourceStringTable.ReadString(1818006);
                }
                // This run repeatedly reuses a small set of fragments (560848, 345021, 8956,
                // 73403, 9104, 1839967, 473706) around differing middle parts, in the lead-up to
                // the exception clauses at 829.
                lcSql = lcSql + ResourceStringTable.ReadString(560848);
                lcSql = lcSql + ResourceStringTable.ReadString(1839308);
                lcSql = lcSql + ResourceStringTable.ReadString(1839504);
                lcSql = lcSql + ResourceStringTable.ReadString(1839627);
                lcSql = lcSql + ResourceStringTable.ReadString(1839789);
                lcSql = lcSql + ResourceStringTable.ReadString(1839967);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(1840004);
                lcSql = lcSql + ResourceStringTable.ReadString(1840067);
                lcSql = lcSql + ResourceStringTable.ReadString(560848);
                lcSql = lcSql + ResourceStringTable.ReadString(1840110);
                lcSql = lcSql + ResourceStringTable.ReadString(1840246);
                lcSql = lcSql + ResourceStringTable.ReadString(1840371);
                lcSql = lcSql + ResourceStringTable.ReadString(1840488);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(1840708);
                lcSql = lcSql + ResourceStringTable.ReadString(1840936);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(9104);
                lcSql = lcSql + ResourceStringTable.ReadString(1839967);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(1841017);
                lcSql = lcSql + ResourceStringTable.ReadString(1841147);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(1840936);
                lcSql = lcSql + ResourceStringTable.ReadString(9104);
                lcSql = lcSql + ResourceStringTable.ReadString(1841297);
                lcSql = lcSql + ResourceStringTable.ReadString(1841358);
                lcSql = lcSql + ResourceStringTable.ReadString(560848);
                lcSql = lcSql + ResourceStringTable.ReadString(1840110);
                lcSql = lcSql + ResourceStringTable.ReadString(1840246);
                lcSql = lcSql + ResourceStringTable.ReadString(1840371);
                lcSql = lcSql + ResourceStringTable.ReadString(1841401);
                lcSql = lcSql + ResourceStringTable.ReadString(1841559);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(1841705);
                lcSql = lcSql + ResourceStringTable.ReadString(1841935);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(9104);
                lcSql = lcSql + ResourceStringTable.ReadString(1839967);
                lcSql = lcSql + ResourceStringTable.ReadString(345021);
                lcSql = lcSql + ResourceStringTable.ReadString(1842022);
                lcSql = lcSql + ResourceStringTable.ReadString(1842176);
                lcSql = lcSql + ResourceStringTable.ReadString(1842318);
                lcSql = lcSql + ResourceStringTable.ReadString(1842452);
                lcSql = lcSql + ResourceStringTable.ReadString(1842680);
                lcSql = lcSql + ResourceStringTable.ReadString(1842777);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(403298);
                lcSql = lcSql + ResourceStringTable.ReadString(1842864);
                lcSql = lcSql + ResourceStringTable.ReadString(406032);
                lcSql = lcSql + ResourceStringTable.ReadString(1843104);
                lcSql = lcSql + ResourceStringTable.ReadString(1843175);
                lcSql = lcSql + ResourceStringTable.ReadString(1843278);
                lcSql = lcSql + ResourceStringTable.ReadString(9104);
                lcSql = lcSql + ResourceStringTable.ReadString(1843341);
                lcSql = lcSql + ResourceStringTable.ReadString(560848);
                lcSql = lcSql + ResourceStringTable.ReadString(1843400);
                lcSql = lcSql + ResourceStringTable.ReadString(1839504);
                lcSql = lcSql + ResourceStringTable.ReadString(1843534);
                lcSql = lcSql + ResourceStringTable.ReadString(1843708);
                lcSql = lcSql + ResourceStringTable.ReadString(1843823);
                lcSql = lcSql + ResourceStringTable.ReadString(1839967);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(1843916);
                lcSql = lcSql + ResourceStringTable.ReadString(1843977);
                lcSql = lcSql + ResourceStringTable.ReadString(560848);
                lcSql = lcSql + ResourceStringTable.ReadString(1843400);
                lcSql = lcSql + ResourceStringTable.ReadString(1839504);
                lcSql = lcSql + ResourceStringTable.ReadString(1844018);
                lcSql = lcSql + ResourceStringTable.ReadString(1844133);
                lcSql = lcSql + ResourceStringTable.ReadString(1843823);
                lcSql = lcSql + ResourceStringTable.ReadString(1839967);
                lcSql = lcSql + ResourceStringTable.ReadString(473706);
                lcSql = lcSql + ResourceStringTable.ReadString(1844248);
                lcSql = lcSql + ResourceStringTable.ReadString(1844309);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1844414);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1844495);
                lcSql = lcSql + ResourceStringTable.ReadString(1844627) + (tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(537453) : "");
                lcSql = lcSql + ResourceStringTable.ReadString(1844748);
                // The firm exception clause comes first, followed by 1844904. The client exception
                // clause is held back until 852, after the branch, login-firm and financial-year
                // parts.
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmExcquery + ResourceStringTable.ReadString(1844904);
                lcSql = lcSql + ResourceStringTable.ReadString(1844965);
                lcSql = lcSql + ResourceStringTable.ReadString(1845074);
                lcSql = lcSql + ResourceStringTable.ReadString(1845173) + lcBranchExcquery;
                lcSql = lcSql + (tnAngleselection == 2 || tnAngleselection == 3 ? lcSubbranchcodequery : "");
                // With tnLoginfirm at 0, only the fixed fragments 1845264 and 1845351 are added.
                // Any other value also inserts loVelmera.gcFirmnumber between 1845430 and 386. The
                // same either/or pattern returns at 896, 984 and 1014.
                if (tnLoginfirm == 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1845264);
                    lcSql = lcSql + ResourceStringTable.ReadString(1845351);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1845430) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSql = lcSql + ResourceStringTable.ReadString(1845491);
                }
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1845576);
                    lcSql = lcSql + ResourceStringTable.ReadString(1845657);
                    lcSql = lcSql + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1845736);
                lcSql = lcSql + ResourceStringTable.ReadString(1845803);
                // The client exception clause built at 230, 241 and 251 is added here, after the
                // branch and year parts rather than next to the firm clause.
                lcSql = lcSql + lcClientExcquery;
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(1526704);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1845900);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1845949);
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1845992);
                lcSql = lcSql + ResourceStringTable.ReadString(1846077);
                lcSql = lcSql + ResourceStringTable.ReadString(33786);
                lcSql = lcSql + ResourceStringTable.ReadString(33853);
                lcSql = lcSql + ResourceStringTable.ReadString(33928);
                lcSql = lcSql + ResourceStringTable.ReadString(1846158);
                // This is the same nine-fragment angle block that also appears at 271, 621, 731
                // and 927.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1817824);
                    lcSql = lcSql + ResourceStringTable.ReadString(1109964);
                    lcSql = lcSql + ResourceStringTable.ReadString(339208);
                    lcSql = lcSql + ResourceStringTable.ReadString(339293);
                    lcSql = lcSql + ResourceStringTable.ReadString(339653);
                    lcSql = lcSql + ResourceStringTable.ReadString(1817913);
                    lcSql = lcSql + ResourceStringTable.ReadString(339849);
                    lcSql = lcSql + ResourceStringTable.ReadString(339960);
                    lcSql = lcSql + ResourceStringTable.ReadString(1818006);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1846245);
                lcSql = lcSql + ResourceStringTable.ReadString(1846296);
                lcSql = lcSql + ResourceStringTable.ReadString(1846343);
                lcSql = lcSql + ResourceStringTable.ReadString(1846392);
                lcSql = lcSql + ResourceStringTable.ReadString(1846437);
                lcSql = lcSql + ResourceStringTable.ReadString(1846482);
                lcSql = lcSql + ResourceStringTable.ReadString(1846531);
                lcSql = lcSql + ResourceStringTable.ReadString(1846618);
                lcSql = lcSql + ResourceStringTable.ReadString(1846665);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1846772);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1846861);
                // Unlike the main, holding and exception sections, the POA section adds 537453
                // when llSubbranch is true as well as for angle selections 2 and 3.
                lcSql = lcSql + ResourceStringTable.ReadString(1846995) + (llSubbranch || tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(537453) : "");
                // tdPoaorIlliquiddate is written as a formatted literal between 1847078 and 6156.
                // The same date also appears at 1020, 1038 and 1073, but at 1020 and 1038 it is
                // closed by 1850596 instead.
                lcSql = lcSql + ResourceStringTable.ReadString(1847078) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                // The year, branch POA clause and sub-branch list are emitted or left out
                // together. For example, if the branch id passes, gnSubho is 0 and
                // tnAngleselection is 1, this adds 1847151, the year, 13298 and the single
                // gcBranchcode clause, with an empty sub-branch part.
                lcSql = lcSql + (llSubbranch || tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(1847151) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBranchPoaquery + lcSubbranchcodequery : "");
                if (tnLoginfirm == 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1847375);
                    lcSql = lcSql + ResourceStringTable.ReadString(1847472);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1847561) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSql = lcSql + ResourceStringTable.ReadString(1847624);
                }
                // The client POA clause comes before the firm POA clause, which is wrapped in
                // 13298 on both sides. This is the reverse of the firm-then-client order used in
                // the main and holding sections.
                lcSql = lcSql + lcClientPoaquery;
                lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcFirmPoaquery + ResourceStringTable.ReadString(13298);
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(1847719);
                lcSql = lcSql + ResourceStringTable.ReadString(1847772);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1847823);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(120942);
                lcSql = lcSql + ResourceStringTable.ReadString(1847880);
                lcSql = lcSql + ResourceStringTable.ReadString(1847905);
                lcSql = lcSql + ResourceStringTable.ReadString(1848024);
                lcSql = lcSql + ResourceStringTable.ReadString(25179);
                lcSql = lcSql + ResourceStringTable.ReadString(1848091);
                lcSql = lcSql + ResourceStringTable.ReadString(1848156);
                lcSql = lcSql + ResourceStringTable.ReadString(1848211);
                lcSql = lcSql + ResourceStringTable.ReadString(33786);
                lcSql = lcSql + ResourceStringTable.ReadString(33853);
                lcSql = lcSql + ResourceStringTable.ReadString(33928);
                lcSql = lcSql + ResourceStringTable.ReadString(340698);
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1817824);
                    lcSql = lcSql + ResourceStringTable.ReadString(1109964);
                    lcSql = lcSql + ResourceStringTable.ReadString(339208);
                    lcSql = lcSql + ResourceStringTable.ReadString(339293);
                    lcSql = lcSql + ResourceStringTable.ReadString(339653);
                    lcSql = lcSql + ResourceStringTable.ReadString(1817913);
                    lcSql = lcSql + ResourceStringTable.ReadString(339849);
                    lcSql = lcSql + ResourceStringTable.ReadString(339960);
                    lcSql = lcSql + ResourceStringTable.ReadString(1818006);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1846245);
                lcSql = lcSql + ResourceStringTable.ReadString(1846296);
                // Two pairs of near-identical runs follow, built around 1848339 and 1848688. Each
                // pair shares 73403, 8956, 584198, 567750, 25179 and 25210, and the members of
                // each pair differ by one or two fragments.
                lcSql = lcSql + ResourceStringTable.ReadString(24933);
                lcSql = lcSql + ResourceStringTable.ReadString(1848290);
                lcSql = lcSql + ResourceStringTable.ReadString(1848339);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(1848481);
                lcSql = lcSql + ResourceStringTable.ReadString(1848572);
                lcSql = lcSql + ResourceStringTable.ReadString(584198);
                lcSql = lcSql + ResourceStringTable.ReadString(1848339);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(1848481);
                lcSql = lcSql + ResourceStringTable.ReadString(567750);
                lcSql = lcSql + ResourceStringTable.ReadString(25179);
                lcSql = lcSql + ResourceStringTable.ReadString(25210);
                lcSql = lcSql + ResourceStringTable.ReadString(1848635);
                lcSql = lcSql + ResourceStringTable.ReadString(1846392);
                lcSql = lcSql + ResourceStringTable.ReadString(24933);
                lcSql = lcSql + ResourceStringTable.ReadString(1848290);
                lcSql = lcSql + ResourceStringTable.ReadString(1848688);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(1848832);
                lcSql = lcSql + ResourceStringTable.ReadString(1848933);
                lcSql = lcSql + ResourceStringTable.ReadString(584198);
                lcSql = lcSql + ResourceStringTable.ReadString(1848688);
                lcSql = lcSql + ResourceStringTable.ReadString(73403);
                lcSql = lcSql + ResourceStringTable.ReadString(8956);
                lcSql = lcSql + ResourceStringTable.ReadString(1848832);
                lcSql = lcSql + ResourceStringTable.ReadString(567750);
                lcSql = lcSql + ResourceStringTable.ReadString(25179);
                lcSql = lcSql + ResourceStringTable.ReadString(25210);
                lcSql = lcSql + ResourceStringTable.ReadString(1848996);
                lcSql = lcSql + ResourceStringTable.ReadString(1846482);
                lcSql = lcSql + ResourceStringTable.ReadString(1849047);
                lcSql = lcSql + ResourceStringTable.ReadString(1849090);
                lcSql = lcSql + ResourceStringTable.ReadString(1846665);
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1832325);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1846861);
                // The entry section uses the same llSubbranch-or-angle condition as 893 when
                // deciding whether to add 537453.
                lcSql = lcSql + ResourceStringTable.ReadString(1849139) + (llSubbranch || tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(537453) : "");
                if (tnLoginfirm == 0)
                {
                    // The firm entry clause follows the login-firm part in both branches. With a
                    // non-zero tnLoginfirm, the firm number restriction comes first and the clause
                    // is added after 386.
                    lcSql = lcSql + ResourceStringTable.ReadString(1849218) + lcFirmEntryquery;
                    lcSql = lcSql + ResourceStringTable.ReadString(1849315);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1849404) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcFirmEntryquery;
                    lcSql = lcSql + ResourceStringTable.ReadString(1849469);
                }
                // For angle selection 3, the entry client clause is added after 13298 even when it
                // is empty. Otherwise the clause is added only if both the entry clause and the
                // alternate clause are non-empty, joined by 391 and wrapped in 13298. For example,
                // with angle 1, entry "X" and alternate empty, no client restriction is added
                // here.
                if (tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcClientEntryquery;
                }
                else if (!String.IsNullOrEmpty(lcClientEntryquery))
                {
                    if (!String.IsNullOrEmpty(lcClientEntryAltquery))
                    {
                        lcSql = lcSql + ResourceStringTable.ReadString(13298) + lcClientEntryquery + ResourceStringTable.ReadString(391) + lcClientEntryAltquery + ResourceStringTable.ReadString(13298);
                    }
                }
                // This mirrors 895 with leading fragment 1849564. The entry section reuses
                // lcBranchPoaquery, because no separate branch clause exists for entries.
                lcSql = lcSql + (llSubbranch || tnAngleselection == 2 || tnAngleselection == 3 ? ResourceStringTable.ReadString(1849564) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcBranchPoaquery + lcSubbranchcodequery : "");
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(777809);
                lcSql = lcSql + ResourceStringTable.ReadString(1849778);
                lcSql = lcSql + ResourceStringTable.ReadString(1849895);
                lcSql = lcSql + ResourceStringTable.ReadString(119114);
                lcSql = lcSql + ResourceStringTable.ReadString(1849960);
                lcSql = lcSql + ResourceStringTable.ReadString(1850023);
                lcSql = lcSql + ResourceStringTable.ReadString(1850046);
                // The stock section is built in one of two shapes. With tnLoginfirm at 0 it uses
                // the firm stock clause and the date fragment 1850477. Otherwise it uses the login
                // firm number, the date fragment 1851054, and does not use lcFirmStockquery at
                // all.
                if (tnLoginfirm == 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1850119);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850220);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850317);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850434);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850477) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850641);
                    lcSql = lcSql + ResourceStringTable.ReadString(299997);
                    lcSql = lcSql + ResourceStringTable.ReadString(166694);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850746);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850821);
                    // A non-blank client stock clause is joined to the firm clause by 287664. A
                    // blank one puts 13298 here, and the next line adds an empty clause plus
                    // another 13298, so two 13298 fragments end up side by side.
                    lcSql = lcSql + lcFirmStockquery + (lcClientStockquery.Trim() != String.Empty ? ResourceStringTable.ReadString(287664) : ResourceStringTable.ReadString(13298));
                    lcSql = lcSql + lcClientStockquery + ResourceStringTable.ReadString(13298);
                    lcSql = lcSql + ResourceStringTable.ReadString(313858);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850888);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850955);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1850119);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850220);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850317);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850434);
                    lcSql = lcSql + ResourceStringTable.ReadString(1851054) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcSql = lcSql + ResourceStringTable.ReadString(1851181);
                    lcSql = lcSql + ResourceStringTable.ReadString(451680);
                    lcSql = lcSql + ResourceStringTable.ReadString(535948);
                    lcSql = lcSql + ResourceStringTable.ReadString(1851294);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850821);
                    // With a client stock clause, the firm number is followed by 168322, then the
                    // client clause and 13298. Without one, the firm number is closed by 386
                    // alone.
                    if (!String.IsNullOrEmpty(lcClientStockquery))
                    {
                        lcSql = lcSql + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + lcClientStockquery + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcSql = lcSql + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    lcSql = lcSql + ResourceStringTable.ReadString(313858);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850888);
                    lcSql = lcSql + ResourceStringTable.ReadString(1850955);
                }
                // The settlement part is restricted by lcFirmSettquery wrapped before 13298. No
                // branch, client or angle conditions reach this part.
                lcSql = lcSql + ResourceStringTable.ReadString(1851462);
                lcSql = lcSql + ResourceStringTable.ReadString(1851557);
                lcSql = lcSql + ResourceStringTable.ReadString(1851602);
                lcSql = lcSql + ResourceStringTable.ReadString(1851766);
                lcSql = lcSql + ResourceStringTable.ReadString(1851877);
                lcSql = lcSql + ResourceStringTable.ReadString(69306);
                lcSql = lcSql + ResourceStringTable.ReadString(69357);
                lcSql = lcSql + ResourceStringTable.ReadString(1851932);
                lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                lcSql = lcSql + ResourceStringTable.ReadString(1852009) + lcFirmSettquery + ResourceStringTable.ReadString(13298);
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(1852088);
                lcSql = lcSql + ResourceStringTable.ReadString(1852173);
                lcSql = lcSql + ResourceStringTable.ReadString(1852280);
                lcSql = lcSql + ResourceStringTable.ReadString(1852407);
                lcSql = lcSql + ResourceStringTable.ReadString(1852532);
                // The transaction part combines the literal date and the numeric financial year,
                // followed by lcFirmTransquery and 13298.
                lcSql = lcSql + ResourceStringTable.ReadString(1852619) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcSql = lcSql + ResourceStringTable.ReadString(1852726) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSql = lcSql + lcFirmTransquery + ResourceStringTable.ReadString(13298);
                lcSql = lcSql + ResourceStringTable.ReadString(348722);
                lcSql = lcSql + ResourceStringTable.ReadString(1852821);
                lcSql = lcSql + ResourceStringTable.ReadString(1852922);
                lcSql = lcSql + ResourceStringTable.ReadString(1852999);
                lcSql = lcSql + ResourceStringTable.ReadString(1853082);
                // The allocation clause is added straight after 1853117 with no closing fragment
                // of its own. The group clause at 1088 is wrapped in 13298.
                lcSql = lcSql + ResourceStringTable.ReadString(1853117) + lcFirmAllocquery;
                lcSql = lcSql + ResourceStringTable.ReadString(1853190);
                lcSql = lcSql + ResourceStringTable.ReadString(1853279);
                lcSql = lcSql + ResourceStringTable.ReadString(1853304);
                lcSql = lcSql + ResourceStringTable.ReadString(1853371);
                lcSql = lcSql + ResourceStringTable.ReadString(1853430);
                lcSql = lcSql + ResourceStringTable.ReadString(1674995);
                lcSql = lcSql + ResourceStringTable.ReadString(1853505) + lcFirmGroupquery + ResourceStringTable.ReadString(13298);
                lcSql = lcSql + ResourceStringTable.ReadString(348722);
                lcSql = lcSql + ResourceStringTable.ReadString(1853568);
                lcSql = lcSql + ResourceStringTable.ReadString(1853621);
                lcSql = lcSql + ResourceStringTable.ReadString(1853710);
                lcSql = lcSql + ResourceStringTable.ReadString(1853833);
                lcSql = lcSql + ResourceStringTable.ReadString(1853952);
                lcSql = lcSql + ResourceStringTable.ReadString(1854069);
                lcSql = lcSql + ResourceStringTable.ReadString(1854182);
                lcSql = lcSql + ResourceStringTable.ReadString(313858);
                lcSql = lcSql + ResourceStringTable.ReadString(1854287);
                // This is the last product-group switch, adding 1854346 between the repeated
                // fragment 1854287 and 1854403.
                if (tnProductgroup != 0)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(1854346);
                }
                lcSql = lcSql + ResourceStringTable.ReadString(1854403);
                lcSql = lcSql + ResourceStringTable.ReadString(1854460);
                lcSql = lcSql + ResourceStringTable.ReadString(1854620);
                lcSql = lcSql + ResourceStringTable.ReadString(1854675);
                lcSql = lcSql + ResourceStringTable.ReadString(1854756);
                lcSql = lcSql + ResourceStringTable.ReadString(1854833);
                lcSql = lcSql + ResourceStringTable.ReadString(1854912);
                lcSql = lcSql + ResourceStringTable.ReadString(1854987);
                lcSql = lcSql + ResourceStringTable.ReadString(1855064);
                lcSql = lcSql + ResourceStringTable.ReadString(1855137);
                // Both tails start with 96987. Angle selection 3 ends with 1855210 and 1855267.
                // Every other value repeats 1854287 and ends with 1855334 and 1855429.
                if (tnAngleselection == 3)
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(96987);
                    lcSql = lcSql + ResourceStringTable.ReadString(1855210);
                    lcSql = lcSql + ResourceStringTable.ReadString(1855267);
                }
                else
                {
                    lcSql = lcSql + ResourceStringTable.ReadString(96987);
                    lcSql = lcSql + ResourceStringTable.ReadString(1854287);
                    lcSql = lcSql + ResourceStringTable.ReadString(1855334);
                    lcSql = lcSql + ResourceStringTable.ReadString(1855429);
                }

                // The whole statement runs in one Fill, so loDatatable takes its columns from
                // whatever the final statement selects. Any database error here goes to the catch
                // block, and lcSql still holds the complete text for the log.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // On success the connection is closed, so the caller has to reopen it before the
                // next call. Message 16686 replaces whatever text gcErrormessage held before.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686);
                return loDatatable;

            }
            catch (Exception ex)
            {
                // Stays empty unless the stack trace matches pattern 16693 at a position beyond
                // its first character. In that case it holds the trace text that starts six
                // characters after the first occurrence of marker 16704.
                string lcLinenumber = String.Empty;

                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {

                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }
                // The message combines the exception text, the running method's name taken through
                // reflection, and the text extracted above. It overwrites gcErrormessage, so the
                // caller sees it in place of the success message.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;
                // The log entry receives the stack trace, the composed message, the firm number,
                // fragment 13298, and lcSql. lcSql holds the last query text assigned before the
                // failure, which is either a lookup query or a partly or fully built main
                // statement.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1855494), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcSql);
                // The connection is closed here too, so it is closed after every failure that
                // happens once the initial state check has passed.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The partly filled or empty table is dropped. The caller receives null and reads
                // the reason from gcErrormessage.
                loDatatable = null;
            }
            // Reached only after the catch block, because every path inside the try returns
            // directly. The value here is therefore always null.
            return loDatatable;
        }
    }

}
