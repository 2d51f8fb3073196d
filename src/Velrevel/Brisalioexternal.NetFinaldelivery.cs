/*
 * Builds one long Oracle SQL statement for the current firm and financial year, runs it, and
 * returns the rows as a DataTable; on a failed check or an exception it returns null and leaves a
 * message in loVelmera.gcErrormessage. The statement is assembled from fixed text read from
 * ResourceStringTable by numeric key, with filter clauses spliced in: firm, head-office or
 * sub-branch lists, client, scrip, product, zone, region and branch, plus date cutoffs. Two small
 * check queries run first, and a third decides whether an extra block is embedded. The caller must
 * open loVelmera.gcConn beforehand; the method closes it on every exit after the first check.
 */
using System;
using System.Data;
using Brokerage;
using Oracle.DataAccess.Client;

namespace Velrevel
{
    public partial class Brisalioexternal
    {
        /// <summary>
        /// Runs the checks, builds the filter clauses, assembles the statement and fills the
        /// result. The int parameters act as switches. tnEntireZone, tnEntireregion and
        /// tnEntirebranch equal to 0 add the matching tcZonefilter, tcRegionfilter or
        /// tcBranchfilter clause. A nonzero tnLoginfirm ties several sections to gcFirmnumber. A
        /// nonzero tnProductgroup inserts extra fragments in many sections. tnAngleselection equal
        /// to 3 selects other clauses near the end. tdPoaorIlliquiddate is written into four date
        /// cutoffs. tcFirmFilter must not be blank, while the client, scrip and product filters are
        /// optional.
        /// </summary>
        public DataTable NetFinaldelivery
        (
            int tnAngleselection,
            string tcFirmFilter,
            DateTime tdPoaorIlliquiddate,
            int tnProductgroup,
            string tcClientfilter,
            string tcScripfilter,
            Velmera.branomex loVelmera,
            int tnLoginfirm,
            string tcProductfilter,
            AldeRia.branomex loAldeRia,
            int tnEntireZone,
            string tcZonefilter,
            int tnEntireregion,
            string tcRegionfilter,
            int tnEntirebranch,
            string tcBranchfilter
        )
        {
            // loTable holds the one-row result of the pre-check query read at 278. loDatatable,
            // with a lowercase "t", is the table that is returned. Do not confuse it with
            // loDataTable at 56, which holds the first check query; the two names differ only in
            // the case of one letter.
            DataTable loTable = new DataTable();
            DataTable loDatatable = new DataTable();
            // Declared outside the try block so the catch can pass it to the error log. At that
            // point it holds whichever statement was being built or run when the exception was
            // thrown, which may be a check query or a partly built main statement.
            string lcSqlStatement = string.Empty;

            try
            {
                // This is a precondition: this method never opens the connection, so the caller
                // must open it first. This exit is the only one that returns without trying to
                // close the connection, since the connection is not open here.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Unable to connect to database... \n Please contact software support...";
                    return null;
                }
                // A 32-bit process on a 64-bit operating system is rejected before any query runs.
                // The connection is closed first so the caller is not left holding it open. On a
                // 32-bit operating system the inner test is skipped and execution continues.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Please use x64 on x64 environment.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Stays empty unless the time-window test below passes. It is appended to the main
                // statement at 496 in every case, so an empty value adds no clause there.
                string lcEntrydatetime = string.Empty;
                DataTable loDataTable = new DataTable();
                DataTable laDataTable = new DataTable();

                // Builds the first check query. It is scoped by two values taken from loVelmera:
                // gcFirmnumber and the string gcFinancialyear. Each is placed between a key
                // fragment and the fragment under key 386. Later sections use the numeric
                // gnFinancialyear instead.
                lcSqlStatement = ResourceStringTable.ReadString(1815135);
                lcSqlStatement += ResourceStringTable.ReadString(1815252);
                lcSqlStatement += ResourceStringTable.ReadString(1705541);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1705628) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1815355) + loVelmera.gcFinancialyear + ResourceStringTable.ReadString(386);
                // moDataadapter is a member of the shared loVelmera object and is replaced by
                // every query in this method. After the method returns, it refers to the adapter
                // of the last query that was started.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDataTable);

                // The second check query has no variable parts. Its first row supplies the
                // reference time compared at 75 and the date written into the entry-time clause at
                // 79.
                lcSqlStatement = ResourceStringTable.ReadString(1815432);
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(laDataTable);

                // Every test reads Rows[0] of loDataTable or laDataTable. If either check query
                // returns no rows, the index throws and the catch returns null, so both queries
                // must yield at least one row. This test and the next skip the clause when the
                // string form of the value is blank. A DBNull in a column passed to
                // Convert.ToDateTime would throw InvalidCastException, which also ends in the
                // catch.
                if (!string.IsNullOrEmpty(Convert.ToString(loDataTable.Rows[0][ResourceStringTable.ReadString(1815594)]).Trim()))
                {
                    if (!string.IsNullOrEmpty(Convert.ToString(loDataTable.Rows[0][ResourceStringTable.ReadString(1815621)]).Trim()))
                    {
                        // The clause is added only when the value under key 1815644 is no later
                        // than reference time R, and R is no later than the value under key
                        // 1815621 plus 12 hours. Example: if the 1815621 value is 09:00 and R is
                        // 18:00 on the same day, then 09:00 + 12h = 21:00 ≥ 18:00, so the clause
                        // is built. If R were 22:00, it would be skipped.
                        if (Convert.ToDateTime(loDataTable.Rows[0][ResourceStringTable.ReadString(1815644)]) <= Convert.ToDateTime(laDataTable.Rows[0][ResourceStringTable.ReadString(1815671)]))
                        {
                            if (Convert.ToDateTime(loDataTable.Rows[0][ResourceStringTable.ReadString(1815621)]).AddHours(12) >= Convert.ToDateTime(laDataTable.Rows[0][ResourceStringTable.ReadString(1815671)]))
                            {
                                // The date in the clause comes from a third column of the second
                                // table (key 1815743), not from the column used in the comparison.
                                // It is formatted with the pattern under key 6135 and the
                                // invariant culture. This keeps the digits and separators the same
                                // on any machine, whatever its regional settings.
                                lcEntrydatetime = ResourceStringTable.ReadString(1815682) + Convert.ToDateTime(laDataTable.Rows[0][ResourceStringTable.ReadString(1815743)]).ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                            }
                        }
                    }
                }

                // Twelve clause holders are each derived from tcFirmFilter. Each uses its own
                // prefix and replacement text, so that the same firm list can be placed in twelve
                // different spots of the statement, each with the wording that spot needs.
                string lcProgressiveunits = string.Empty;
                string lcProgressiveunitsho = string.Empty;
                string lcOrderupdation = string.Empty;
                string lcTradeupdation = string.Empty;
                string lcFirmchargeupdation = string.Empty;
                string lcFirmpoadetails = string.Empty;
                string lcFolliowupdetails = string.Empty;
                string lcModifyupdation = string.Empty;
                string lcCancelupdation = string.Empty;
                string lcOrdervalueupdation = string.Empty;
                string lcFirmclosingupdation = string.Empty;
                string lcIllliquidsecuritycloseupdation = string.Empty;

                // tcFirmFilter is required. If it is null, Trim throws and the catch reports the
                // error. If it is blank, the method closes the connection and returns null with
                // the message "Invalid client selection". Either way no query beyond the two
                // checks has run.
                if (!(tcFirmFilter.Trim() == string.Empty))
                {
                    // Each clause is built as prefix + filter + the suffix under key 1158.
                    // String.Replace substitutes every occurrence of the text under key 809 with
                    // the clause-specific fragment, not just the first. So a filter containing
                    // that text three times gets three substitutions in each of the twelve
                    // clauses.
                    lcProgressiveunits += ResourceStringTable.ReadString(331705) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331758)) + ResourceStringTable.ReadString(1158);
                    lcProgressiveunitsho += ResourceStringTable.ReadString(331562) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(331611)) + ResourceStringTable.ReadString(1158);
                    lcOrderupdation += ResourceStringTable.ReadString(1815766) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815837)) + ResourceStringTable.ReadString(1158);
                    lcTradeupdation += ResourceStringTable.ReadString(1815902) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1815959)) + ResourceStringTable.ReadString(1158);
                    lcFirmpoadetails += ResourceStringTable.ReadString(1816014) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1786457)) + ResourceStringTable.ReadString(1158);
                    lcFirmchargeupdation += ResourceStringTable.ReadString(1816063) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816120)) + ResourceStringTable.ReadString(1158);
                    lcFolliowupdetails += ResourceStringTable.ReadString(1816175) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1783005)) + ResourceStringTable.ReadString(1158);
                    lcModifyupdation += ResourceStringTable.ReadString(1816230) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816281)) + ResourceStringTable.ReadString(1158);
                    lcCancelupdation += ResourceStringTable.ReadString(1816330) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(630150)) + ResourceStringTable.ReadString(1158);
                    lcOrdervalueupdation += ResourceStringTable.ReadString(1816379) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816454)) + ResourceStringTable.ReadString(1158);
                    lcFirmclosingupdation += ResourceStringTable.ReadString(1816527) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816604)) + ResourceStringTable.ReadString(1158);
                    lcIllliquidsecuritycloseupdation += ResourceStringTable.ReadString(1816679) + tcFirmFilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1806041)) + ResourceStringTable.ReadString(1158);
                }
                else
                {
                    loVelmera.gcErrormessage = "Invalid client selection";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                   return null;
                }

                // The head-office branch holders and the sub-branch list start empty. They are
                // filled only when gcBranchid starts with "H" and is not "H99"; for any other
                // branch id, no branch restriction is spliced into the statement. An empty
                // gcBranchid makes Substring(0, 1) throw, which ends in the catch.
                string lcTradeupdationho = string.Empty;
                string lcBranchunitsho = string.Empty;
                string lcConfirmationrefreshupdationho = string.Empty;
                string lcImpactfileupdationho = string.Empty;
                string lcProgressiveunitssub = string.Empty;
                if (loVelmera.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loVelmera.gcBranchid != "H99")
                    {
                        // A gnSubho value of 1 builds the four head-office clauses from the
                        // gaSubbranchho list, and may also build the sub-branch list. Any other
                        // value builds single-branch clauses from gcBranchcode at 224.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnLoop = 1;
                            lcTradeupdationho = ResourceStringTable.ReadString(403);
                            lcBranchunitsho = ResourceStringTable.ReadString(403);
                            lcConfirmationrefreshupdationho = ResourceStringTable.ReadString(403);
                            lcImpactfileupdationho = ResourceStringTable.ReadString(403);
                            lnLoop = 0;
                            // Each element adds one condition to each of the four holders, which
                            // start with the fragment under key 403. Between elements, the
                            // fragment under key 391 is appended if the next entry is non-blank;
                            // if it is blank, the fragment under key 400 is appended and the loop
                            // stops. Example: ["A","B",""] gives 403 A 391 B 400. With ["A","B"],
                            // the loop ends after B with nothing appended, because there is no
                            // next entry to test.
                            for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchho.Length - 1; lnLoop++)
                            {
                                lcTradeupdationho += ResourceStringTable.ReadString(332806) + loVelmera.gaSubbranchho[lnLoop] + ResourceStringTable.ReadString(386);
                                lcBranchunitsho += ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[lnLoop] + ResourceStringTable.ReadString(386);
                                lcConfirmationrefreshupdationho += ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[lnLoop] + ResourceStringTable.ReadString(386);
                                lcImpactfileupdationho += ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnLoop] + ResourceStringTable.ReadString(386);

                                // This range test comes first so that the index lnLoop + 1 is read
                                // only when it exists. Without it, the last element would make
                                // gaSubbranchho[lnLoop + 1] throw IndexOutOfRangeException.
                                if ((lnLoop + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnLoop + 1].Trim() != string.Empty)
                                    {
                                        lcTradeupdationho = lcTradeupdationho + ResourceStringTable.ReadString(391);
                                        lcBranchunitsho = lcBranchunitsho + ResourceStringTable.ReadString(391);
                                        lcConfirmationrefreshupdationho = lcConfirmationrefreshupdationho + ResourceStringTable.ReadString(391);
                                        lcImpactfileupdationho = lcImpactfileupdationho + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcTradeupdationho = lcTradeupdationho + ResourceStringTable.ReadString(400);
                                        lcBranchunitsho = lcBranchunitsho + ResourceStringTable.ReadString(400);
                                        lcConfirmationrefreshupdationho = lcConfirmationrefreshupdationho + ResourceStringTable.ReadString(400);
                                        lcImpactfileupdationho = lcImpactfileupdationho + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }

                            // The sub-branch list is built only when at least one of the eight
                            // filter flags equals 1. Otherwise lcProgressiveunitssub stays empty
                            // and adds nothing at the four places it is spliced in: 302, 492, 575
                            // and 618/710.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnLoop = 0;
                                lcProgressiveunitssub += ResourceStringTable.ReadString(403);
                                lnLoop = 0;
                                for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchcode.Length - 1; lnLoop++)
                                {
                                    // For every element, only the first flag equal to 1 in this
                                    // chain chooses the prefix. The order is Family, SubFamily,
                                    // Dealer, CurDealer, Crossdealer, Teamleader, Introducer.
                                    // CurDealer is tested before Teamleader, so if both are set
                                    // CurDealer wins. The final else is reached only when
                                    // gnRelationshipfilter is the one flag set, because the outer
                                    // test guarantees at least one of the eight is 1.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer case writes the same sub-branch code
                                        // twice, joined by the fragment under key 174760. It uses
                                        // the same leading fragment, key 488, as the plain dealer
                                        // case.
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        lcProgressiveunitssub += ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnLoop] + ResourceStringTable.ReadString(386);
                                    }

                                    // The separator logic matches the head-office loop. The
                                    // difference is that a blank next entry appends the fragment
                                    // under key 17334 rather than key 400 before stopping. A list
                                    // with no blank entry ends without that closing fragment.
                                    if ((lnLoop + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnLoop + 1].Trim() != string.Empty)
                                        {
                                            lcProgressiveunitssub = lcProgressiveunitssub + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcProgressiveunitssub = lcProgressiveunitssub + ResourceStringTable.ReadString(17334);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, each head-office holder gets exactly one
                            // condition. It is built from gcBranchcode with a different prefix per
                            // holder and closed by the fragment under key 386. No loop or
                            // separators are involved, and lcProgressiveunitssub stays empty.
                            lcTradeupdationho = ResourceStringTable.ReadString(332933) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcBranchunitsho = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcConfirmationrefreshupdationho = ResourceStringTable.ReadString(727) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            lcImpactfileupdationho = ResourceStringTable.ReadString(92167) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                string lcBranchmailsettings = string.Empty;
                string lcConfirmationquerytrade = string.Empty;
                string lcConfirmationqueryho = string.Empty;
                string lcConfirmationqueryholoop = string.Empty;
                string lcConfirmationquerytradeloop = string.Empty;
                string lcScriputilisation = string.Empty;
                string lcConfirmationimpact = string.Empty;
                string lcConfirmationbill = string.Empty;
                // Seven clause variants come from loVelmera.Inputstringsplitter, called with mode
                // numbers 1 to 7 in a fixed order. Each variant is spliced into a different
                // section of the statement: trade, ho, ho loop, trade loop, scrip utilisation,
                // impact and bill. A null or empty client filter leaves all seven empty, and the
                // scrip and product steps then start from nothing.
                if (!string.IsNullOrEmpty(tcClientfilter) == true)
                {
                    lcConfirmationquerytrade = loVelmera.Inputstringsplitter(tcClientfilter, 1);
                    lcConfirmationqueryho = loVelmera.Inputstringsplitter(tcClientfilter, 2);
                    lcConfirmationqueryholoop = loVelmera.Inputstringsplitter(tcClientfilter, 3);
                    lcConfirmationquerytradeloop = loVelmera.Inputstringsplitter(tcClientfilter, 4);
                    lcScriputilisation = loVelmera.Inputstringsplitter(tcClientfilter, 5);
                    lcConfirmationimpact = loVelmera.Inputstringsplitter(tcClientfilter, 6);
                    lcConfirmationbill = loVelmera.Inputstringsplitter(tcClientfilter, 7);
                }

                // Single quotes in tcScripfilter are doubled before it is embedded. For example,
                // AB'C becomes AB''C, so the quote stays part of the value inside a quoted SQL
                // literal. The scrip condition is then appended to each of the seven client
                // variants, one after another.
                if (!string.IsNullOrEmpty(tcScripfilter) == true)
                {
                    tcScripfilter = tcScripfilter.Replace("'", "''");
                    lcConfirmationquerytrade = lcConfirmationquerytrade + ResourceStringTable.ReadString(776274) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776319)) + ResourceStringTable.ReadString(1158);
                    lcConfirmationqueryho = lcConfirmationqueryho + ResourceStringTable.ReadString(776362) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(776411)) + ResourceStringTable.ReadString(1158);
                    lcConfirmationqueryholoop = lcConfirmationqueryholoop + ResourceStringTable.ReadString(16891) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816799)) + ResourceStringTable.ReadString(1158);
                    lcConfirmationquerytradeloop = lcConfirmationquerytradeloop + ResourceStringTable.ReadString(1816842) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816895)) + ResourceStringTable.ReadString(1158);
                    // The scrip utilisation and impact variants receive exactly the same fragment
                    // pair. The two clauses differ only in what Inputstringsplitter returned for
                    // modes 5 and 6. The bill variant uses its own pair.
                    lcScriputilisation = lcScriputilisation + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816946)) + ResourceStringTable.ReadString(1158);
                    lcConfirmationimpact = lcConfirmationimpact + ResourceStringTable.ReadString(1781684) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1816946)) + ResourceStringTable.ReadString(1158);
                    lcConfirmationbill = lcConfirmationbill + ResourceStringTable.ReadString(1816995) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1817052)) + ResourceStringTable.ReadString(1158);
                }

                // The product filter extends only the first four variants; the utilisation, impact
                // and bill clauses are left unchanged. These conditions end with the fragment
                // under key 17334 instead of key 1158.
                if (!string.IsNullOrEmpty(tcProductfilter) == true)
                {
                    lcConfirmationquerytrade = lcConfirmationquerytrade + ResourceStringTable.ReadString(332291) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332342)) + ResourceStringTable.ReadString(17334);
                    lcConfirmationqueryho = lcConfirmationqueryho + ResourceStringTable.ReadString(332389) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(332444)) + ResourceStringTable.ReadString(17334);
                    lcConfirmationqueryholoop = lcConfirmationqueryholoop + ResourceStringTable.ReadString(1765135) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765186)) + ResourceStringTable.ReadString(17334);
                    lcConfirmationquerytradeloop = lcConfirmationquerytradeloop + ResourceStringTable.ReadString(1765233) + tcProductfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(1765292)) + ResourceStringTable.ReadString(17334);
                }

                // This pre-check query is restricted only by the lcOrdervalueupdation firm clause.
                // Its single result row decides whether lcBranchmailsettings is built.
                lcSqlStatement = ResourceStringTable.ReadString(387465);
                lcSqlStatement += ResourceStringTable.ReadString(1817115);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1817204) + lcOrdervalueupdation;

                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loTable);

                if (Convert.ToDouble(loTable.Rows[0][ResourceStringTable.ReadString(1583245)]) != 0)
                {
                    lcBranchmailsettings += ResourceStringTable.ReadString(180088) + ResourceStringTable.ReadString(1817275) + ResourceStringTable.ReadString(1817378);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1817453) + ResourceStringTable.ReadString(1817524) + ResourceStringTable.ReadString(1817595);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1817670) + ResourceStringTable.ReadString(1817741) + ResourceStringTable.ReadString(298223);
                    lcBranchmailsettings += ResourceStringTable.ReadString(2234421) + ResourceStringTable.ReadString(298306) + ResourceStringTable.ReadString(298385);
                    lcBranchmailsettings += ResourceStringTable.ReadString(298721) + ResourceStringTable.ReadString(2273118) + ResourceStringTable.ReadString(298905);
                    lcBranchmailsettings += ResourceStringTable.ReadString(299010) + ResourceStringTable.ReadString(2273205) + ResourceStringTable.ReadString(1818095);
                    lcBranchmailsettings += ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(1818140) + ResourceStringTable.ReadString(1818320);
                    lcBranchmailsettings += ResourceStringTable.ReadString(166661) + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(1818484);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1818539) + ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(1818582);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1818320) + ResourceStringTable.ReadString(166661) + ResourceStringTable.ReadString(166694);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1818762) + ResourceStringTable.ReadString(1818815) + ResourceStringTable.ReadString(1818856);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1818899) + ResourceStringTable.ReadString(1818936) + ResourceStringTable.ReadString(1818979);
                    // A nonzero tnProductgroup inserts fragment 1819066 here and fragment 1820273
                    // at 306. Both belong to the same embedded block, so they must be added or
                    // removed together.
                    if (tnProductgroup != 0)
                    {
                        lcBranchmailsettings += ResourceStringTable.ReadString(1819066);
                    }
                    lcBranchmailsettings += ResourceStringTable.ReadString(1819151) + ResourceStringTable.ReadString(2273288) + ResourceStringTable.ReadString(1819264);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1819383) + ResourceStringTable.ReadString(1819513) + ResourceStringTable.ReadString(450188);
                    lcBranchmailsettings += ResourceStringTable.ReadString(450289) + ResourceStringTable.ReadString(1819580) + ResourceStringTable.ReadString(1819669);
                    // The financial year is embedded here as the numeric gnFinancialyear, framed
                    // by fragment 787022 and fragment 13298. This differs from the first check
                    // query, which used the string gcFinancialyear.
                    lcBranchmailsettings = lcBranchmailsettings + ResourceStringTable.ReadString(787022) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1819750);
                    lcBranchmailsettings = lcBranchmailsettings + ResourceStringTable.ReadString(1819880) + lcProgressiveunits;
                    // This block combines four pieces: the ho firm clause from 301, the ho client,
                    // scrip and product clause, the head-office branch list, and the sub-branch
                    // list. Any of the last three may be empty, which only widens the block's
                    // scope.
                    lcBranchmailsettings = lcBranchmailsettings + lcConfirmationqueryho + lcTradeupdationho + lcProgressiveunitssub;
                    lcBranchmailsettings += ResourceStringTable.ReadString(1820064) + ResourceStringTable.ReadString(449998) + ResourceStringTable.ReadString(1820135);
                    lcBranchmailsettings += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(348741) + ResourceStringTable.ReadString(544092);
                    lcBranchmailsettings += ResourceStringTable.ReadString(1123137) + ResourceStringTable.ReadString(1123186) + ResourceStringTable.ReadString(1820230);
                    if (tnProductgroup != 0)
                    {
                        lcBranchmailsettings += ResourceStringTable.ReadString(1820273);
                    }
                }

                // The main statement starts here. Everything after this point appends to it in one
                // fixed order that forms a single SQL text. Moving, dropping or duplicating an
                // append changes the SQL and can make it invalid.
                lcSqlStatement = string.Empty;
                lcSqlStatement = ResourceStringTable.ReadString(1820326);
                lcSqlStatement += ResourceStringTable.ReadString(1820482) + ResourceStringTable.ReadString(1820571) + ResourceStringTable.ReadString(1820698);
                lcSqlStatement += ResourceStringTable.ReadString(1820781) + ResourceStringTable.ReadString(2273428) + ResourceStringTable.ReadString(2273527);
                lcSqlStatement += ResourceStringTable.ReadString(2273618) + ResourceStringTable.ReadString(2273717) + ResourceStringTable.ReadString(2273816);
                lcSqlStatement += ResourceStringTable.ReadString(2273915) + ResourceStringTable.ReadString(2274012) + ResourceStringTable.ReadString(2274127);
                lcSqlStatement += ResourceStringTable.ReadString(2274250) + ResourceStringTable.ReadString(1821721) + ResourceStringTable.ReadString(1821830);
                lcSqlStatement += ResourceStringTable.ReadString(1821939) + ResourceStringTable.ReadString(1822044) + ResourceStringTable.ReadString(1822143);
                lcSqlStatement += ResourceStringTable.ReadString(1822234) + ResourceStringTable.ReadString(1822339) + ResourceStringTable.ReadString(1822426);

                // Six consecutive blocks, ending at 363, share one frame of fragments (777809,
                // 1822529, 1822869, 139128, 1823195, 1823567, 139351, 75781, 827750). They
                // alternate between two middle sets: 1822699/1823039/1823381/1823753 and
                // 1823976/1824188/1824386/1824614. Each block ends with its own closing key.
                // Changing the text under a shared key changes every block that uses it.
                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1822699);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1823039) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1823381);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1823925);

                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1823976);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1824188) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1824386);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1824614) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1824828);

                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1822699);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1823039) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1823381);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1824899);

                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1823976);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1824188) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1824386);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1824614) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1825008);

                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1822699);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1823039) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1823381);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1825138);

                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1823976);
                lcSqlStatement += ResourceStringTable.ReadString(1822869) + ResourceStringTable.ReadString(1824188) + ResourceStringTable.ReadString(1055853);
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1824386);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1824614) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1825366) + ResourceStringTable.ReadString(1825614) + ResourceStringTable.ReadString(1825703);
                lcSqlStatement += ResourceStringTable.ReadString(1825798) + ResourceStringTable.ReadString(1825946);

                // This seventh block reuses part of the same frame but has its own middle
                // fragments (1826206, 1826340, 1826415, 1826595, 1826783). It is followed by a
                // longer run of fixed text that ends at 378.
                lcSqlStatement += ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1822529) + ResourceStringTable.ReadString(1826206);
                lcSqlStatement += ResourceStringTable.ReadString(1826340) + ResourceStringTable.ReadString(1055853) + ResourceStringTable.ReadString(139128);
                lcSqlStatement += ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1826415) + ResourceStringTable.ReadString(75781);
                lcSqlStatement += ResourceStringTable.ReadString(139351) + ResourceStringTable.ReadString(1826595) + ResourceStringTable.ReadString(1826783);
                lcSqlStatement += ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1826957) + ResourceStringTable.ReadString(1827002) + ResourceStringTable.ReadString(1827029);
                lcSqlStatement += ResourceStringTable.ReadString(1827261) + ResourceStringTable.ReadString(1827435) + ResourceStringTable.ReadString(1827621);
                lcSqlStatement += ResourceStringTable.ReadString(1827795) + ResourceStringTable.ReadString(166661) + ResourceStringTable.ReadString(119143);
                lcSqlStatement += ResourceStringTable.ReadString(1827888) + ResourceStringTable.ReadString(1827991) + ResourceStringTable.ReadString(1828084);
                lcSqlStatement += ResourceStringTable.ReadString(1828232) + ResourceStringTable.ReadString(1828488) + ResourceStringTable.ReadString(1828517);
                lcSqlStatement += ResourceStringTable.ReadString(1828751) + ResourceStringTable.ReadString(1828927) + ResourceStringTable.ReadString(1829117);
                lcSqlStatement += ResourceStringTable.ReadString(1829287) + ResourceStringTable.ReadString(1829501) + ResourceStringTable.ReadString(1829645);
                lcSqlStatement += ResourceStringTable.ReadString(33000) + ResourceStringTable.ReadString(33035) + ResourceStringTable.ReadString(1829813);
                lcSqlStatement += ResourceStringTable.ReadString(1829874) + ResourceStringTable.ReadString(1830018);

                // Three sub-blocks each open with fragment 153676 and close with fragments 154129
                // and 154156. Only their middle keys differ, and fragments 1830932 and 1831224 sit
                // between them.
                lcSqlStatement += ResourceStringTable.ReadString(153676) + ResourceStringTable.ReadString(1830274) + ResourceStringTable.ReadString(1830442);
                lcSqlStatement += ResourceStringTable.ReadString(1830610) + ResourceStringTable.ReadString(1830778) + ResourceStringTable.ReadString(154129);
                lcSqlStatement += ResourceStringTable.ReadString(154156);
                lcSqlStatement += ResourceStringTable.ReadString(1830932);
                lcSqlStatement += ResourceStringTable.ReadString(153676) + ResourceStringTable.ReadString(1830274) + ResourceStringTable.ReadString(1830975);
                lcSqlStatement += ResourceStringTable.ReadString(1830610) + ResourceStringTable.ReadString(1831107) + ResourceStringTable.ReadString(154129);
                lcSqlStatement += ResourceStringTable.ReadString(154156);
                lcSqlStatement += ResourceStringTable.ReadString(1831224);
                lcSqlStatement += ResourceStringTable.ReadString(153676) + ResourceStringTable.ReadString(1831277) + ResourceStringTable.ReadString(1831443);
                lcSqlStatement += ResourceStringTable.ReadString(1830610) + ResourceStringTable.ReadString(1831107) + ResourceStringTable.ReadString(154129);
                lcSqlStatement += ResourceStringTable.ReadString(154156);
                lcSqlStatement += ResourceStringTable.ReadString(1831575) + ResourceStringTable.ReadString(1831853) + ResourceStringTable.ReadString(1832005);
                lcSqlStatement += ResourceStringTable.ReadString(1832143);
                // Exactly one of two fragments is added: 1832236 when tnProductgroup is nonzero,
                // and 1832325 when it is zero. This is the only product-group test in the method
                // with an explicit else branch.
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1832236);
                }
                else
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1832325);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1832372) + ResourceStringTable.ReadString(1832530) + ResourceStringTable.ReadString(153676);
                lcSqlStatement += ResourceStringTable.ReadString(1830274) + ResourceStringTable.ReadString(1832730) + ResourceStringTable.ReadString(711604);
                lcSqlStatement += ResourceStringTable.ReadString(1832898) + ResourceStringTable.ReadString(1833082) + ResourceStringTable.ReadString(1833250);
                lcSqlStatement += ResourceStringTable.ReadString(1833448) + ResourceStringTable.ReadString(1833638) + ResourceStringTable.ReadString(72388);
                lcSqlStatement += ResourceStringTable.ReadString(1833814) + ResourceStringTable.ReadString(1834002) + ResourceStringTable.ReadString(1834037);

                // This repeats the 139128 to 827750 closing sequence of the first block at 322.
                // The two blocks that follow, at 411 and 420, are identical except for their
                // opening fragments, 1834064 and 1835051.
                lcSqlStatement += ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195) + ResourceStringTable.ReadString(1823381);
                lcSqlStatement += ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753) + ResourceStringTable.ReadString(139351);
                lcSqlStatement += ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);

                lcSqlStatement += ResourceStringTable.ReadString(1834064) + ResourceStringTable.ReadString(791555) + ResourceStringTable.ReadString(1822529);
                lcSqlStatement += ResourceStringTable.ReadString(1822699) + ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195);
                lcSqlStatement += ResourceStringTable.ReadString(1834121) + ResourceStringTable.ReadString(1834291) + ResourceStringTable.ReadString(1834491);
                lcSqlStatement += ResourceStringTable.ReadString(1834683) + ResourceStringTable.ReadString(139351) + ResourceStringTable.ReadString(1834861);
                lcSqlStatement += ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1055853) + ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195);
                lcSqlStatement += ResourceStringTable.ReadString(1823381) + ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753);
                lcSqlStatement += ResourceStringTable.ReadString(139351) + ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);

                lcSqlStatement += ResourceStringTable.ReadString(1835051) + ResourceStringTable.ReadString(791555) + ResourceStringTable.ReadString(1822529);
                lcSqlStatement += ResourceStringTable.ReadString(1822699) + ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195);
                lcSqlStatement += ResourceStringTable.ReadString(1834121) + ResourceStringTable.ReadString(1834291) + ResourceStringTable.ReadString(1834491);
                lcSqlStatement += ResourceStringTable.ReadString(1834683) + ResourceStringTable.ReadString(139351) + ResourceStringTable.ReadString(1834861);
                lcSqlStatement += ResourceStringTable.ReadString(827750);
                lcSqlStatement += ResourceStringTable.ReadString(1055853) + ResourceStringTable.ReadString(139128) + ResourceStringTable.ReadString(1823195);
                lcSqlStatement += ResourceStringTable.ReadString(1823381) + ResourceStringTable.ReadString(1823567) + ResourceStringTable.ReadString(1823753);
                lcSqlStatement += ResourceStringTable.ReadString(139351) + ResourceStringTable.ReadString(75781) + ResourceStringTable.ReadString(827750);

                lcSqlStatement += ResourceStringTable.ReadString(1835172) + ResourceStringTable.ReadString(1835410) + ResourceStringTable.ReadString(1835663);
                lcSqlStatement += ResourceStringTable.ReadString(1835736) + ResourceStringTable.ReadString(1835807) + ResourceStringTable.ReadString(1835876);
                lcSqlStatement += ResourceStringTable.ReadString(1835949) + ResourceStringTable.ReadString(1836018) + ResourceStringTable.ReadString(2274345);
                lcSqlStatement += ResourceStringTable.ReadString(2274430) + ResourceStringTable.ReadString(2274513) + ResourceStringTable.ReadString(2274594);
                lcSqlStatement += ResourceStringTable.ReadString(2274675) + ResourceStringTable.ReadString(2274764) + ResourceStringTable.ReadString(2274853);
                lcSqlStatement += ResourceStringTable.ReadString(2274960) + ResourceStringTable.ReadString(2275075) + ResourceStringTable.ReadString(1836103);

                // These sub-blocks pair fragment 153676 and fragment 68987 openings around the
                // same run of middle keys. Each pair is closed by fragments 154129 and 33035.
                lcSqlStatement += ResourceStringTable.ReadString(153676) + ResourceStringTable.ReadString(1836150) + ResourceStringTable.ReadString(1836195);
                lcSqlStatement += ResourceStringTable.ReadString(870596) + ResourceStringTable.ReadString(457914) + ResourceStringTable.ReadString(1836363);
                lcSqlStatement += ResourceStringTable.ReadString(1836458) + ResourceStringTable.ReadString(1836539) + ResourceStringTable.ReadString(1836646);
                lcSqlStatement += ResourceStringTable.ReadString(1836753);
                lcSqlStatement += ResourceStringTable.ReadString(68987) + ResourceStringTable.ReadString(1836195) + ResourceStringTable.ReadString(870596);
                lcSqlStatement += ResourceStringTable.ReadString(457914) + ResourceStringTable.ReadString(1836363) + ResourceStringTable.ReadString(1836458);
                lcSqlStatement += ResourceStringTable.ReadString(1836539) + ResourceStringTable.ReadString(1836646) + ResourceStringTable.ReadString(1836818);
                lcSqlStatement += ResourceStringTable.ReadString(154129) + ResourceStringTable.ReadString(33035);
                lcSqlStatement += ResourceStringTable.ReadString(1836863) + ResourceStringTable.ReadString(1836910) + ResourceStringTable.ReadString(153676);
                lcSqlStatement += ResourceStringTable.ReadString(1836150) + ResourceStringTable.ReadString(1836955) + ResourceStringTable.ReadString(1837123);
                lcSqlStatement += ResourceStringTable.ReadString(457914) + ResourceStringTable.ReadString(1836363) + ResourceStringTable.ReadString(1836458);
                lcSqlStatement += ResourceStringTable.ReadString(1836539) + ResourceStringTable.ReadString(1836646) + ResourceStringTable.ReadString(1837210);
                lcSqlStatement += ResourceStringTable.ReadString(68987) + ResourceStringTable.ReadString(1836955) + ResourceStringTable.ReadString(1837123);
                lcSqlStatement += ResourceStringTable.ReadString(457914) + ResourceStringTable.ReadString(1836363) + ResourceStringTable.ReadString(1836458);
                lcSqlStatement += ResourceStringTable.ReadString(1836539) + ResourceStringTable.ReadString(1836646) + ResourceStringTable.ReadString(1836818);
                lcSqlStatement += ResourceStringTable.ReadString(154129) + ResourceStringTable.ReadString(33035);
                lcSqlStatement += ResourceStringTable.ReadString(1837273) + ResourceStringTable.ReadString(1837318) + ResourceStringTable.ReadString(1837361);
                lcSqlStatement += ResourceStringTable.ReadString(1837406) + ResourceStringTable.ReadString(1837445) + ResourceStringTable.ReadString(1837490);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1837593);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1837674) + ResourceStringTable.ReadString(2275160);
                // This connector choice is repeated in four sections, at 459, 542, 608 and 681. If
                // tnEntireZone is 0, fragment 296763 is appended whatever the region flag is. If
                // the zone is entire but the region is not, fragment 389561 is appended. If both
                // are entire, nothing is appended. The choice must match the filter clauses
                // appended later in the same section.
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(296763);
                }
                if (tnEntireregion == 0 && tnEntireZone != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(389561);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1837789) + ResourceStringTable.ReadString(1837957);
                // The quote doubling changes tcZonefilter itself, and likewise tcRegionfilter at
                // 476 and tcBranchfilter at 489. The later sections (557, 622, 714 and the region
                // and branch equivalents) reuse the already doubled values. Doubling again would
                // turn '' into '''', so this first section must stay first. When tnEntireZone is
                // 0, a null tcZonefilter throws here.
                if (tnEntireZone == 0)
                {
                    tcZonefilter = tcZonefilter.Replace("'", "''");
                    lcSqlStatement += ResourceStringTable.ReadString(333037) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    tcRegionfilter = tcRegionfilter.Replace("'", "''");
                    // If the zone clause has already been emitted, only the region condition is
                    // appended. Otherwise the region clause first adds its own opening, made of
                    // fragments 389561, 333037 and 297307, matching the connector chosen at 463.
                    if (tnEntireZone == 0)
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcSqlStatement += ResourceStringTable.ReadString(389561) + ResourceStringTable.ReadString(333037) + ResourceStringTable.ReadString(297307);
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                }
                if (tnEntirebranch == 0)
                {
                    tcBranchfilter = tcBranchfilter.Replace("'", "''");
                    // The branch condition is built from the quote-doubled tcBranchfilter. As with
                    // the firm filter, every occurrence of the text under key 809 is replaced
                    // before the value is wrapped in fragment 333189 and fragment 1158.
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(333189) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(333228)) + ResourceStringTable.ReadString(1158);
                }
                // This splices in, in order, the ho firm clause, the trade client, scrip and
                // product clause, the head-office branch-units list, and the sub-branch list.
                // Empty parts add nothing, so an unrestricted user gets only the firm clause here.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + lcProgressiveunitsho + lcConfirmationquerytrade + lcBranchunitsho + lcProgressiveunitssub;
                lcSqlStatement += ResourceStringTable.ReadString(2275255) + ResourceStringTable.ReadString(2275338);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(369114) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(1838123) + ResourceStringTable.ReadString(1838186);
                // The entry-time clause from 79 goes here. When the time-window test failed,
                // lcEntrydatetime is empty and only fragment 1838247 is added.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1838247) + lcEntrydatetime;
                lcSqlStatement += ResourceStringTable.ReadString(1838308) + ResourceStringTable.ReadString(1838397) + ResourceStringTable.ReadString(313858);
                lcSqlStatement += ResourceStringTable.ReadString(395359) + ResourceStringTable.ReadString(1125568) + ResourceStringTable.ReadString(395404);
                lcSqlStatement += ResourceStringTable.ReadString(395449) + ResourceStringTable.ReadString(1838478);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1838517);
                }
                // The block built at 280–309 is embedded here. It is empty when the pre-check
                // value was zero, or when the pre-check loop never ran because the pre-check
                // returned zero.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1444969) + lcBranchmailsettings;
                lcSqlStatement += ResourceStringTable.ReadString(120942) + ResourceStringTable.ReadString(1838566) + ResourceStringTable.ReadString(1838884);
                lcSqlStatement += ResourceStringTable.ReadString(1838965) + ResourceStringTable.ReadString(1839036) + ResourceStringTable.ReadString(1839101);
                lcSqlStatement += ResourceStringTable.ReadString(1839174) + ResourceStringTable.ReadString(1839223) + ResourceStringTable.ReadString(788395);
                lcSqlStatement += ResourceStringTable.ReadString(788482) + ResourceStringTable.ReadString(2275413) + ResourceStringTable.ReadString(2275496);
                lcSqlStatement += ResourceStringTable.ReadString(2275579) + ResourceStringTable.ReadString(2275670) + ResourceStringTable.ReadString(2275761);
                lcSqlStatement += ResourceStringTable.ReadString(2275870) + ResourceStringTable.ReadString(2275987) + ResourceStringTable.ReadString(560848);
                lcSqlStatement += ResourceStringTable.ReadString(1839308) + ResourceStringTable.ReadString(1839504) + ResourceStringTable.ReadString(1839627);
                lcSqlStatement += ResourceStringTable.ReadString(1839789) + ResourceStringTable.ReadString(1839967) + ResourceStringTable.ReadString(473706);
                lcSqlStatement += ResourceStringTable.ReadString(1840004) + ResourceStringTable.ReadString(1840067) + ResourceStringTable.ReadString(560848);
                lcSqlStatement += ResourceStringTable.ReadString(1840110) + ResourceStringTable.ReadString(1840246) + ResourceStringTable.ReadString(1840371);
                lcSqlStatement += ResourceStringTable.ReadString(1840488) + ResourceStringTable.ReadString(345021) + ResourceStringTable.ReadString(1840708);
                lcSqlStatement += ResourceStringTable.ReadString(1840936) + ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(73403);
                lcSqlStatement += ResourceStringTable.ReadString(9104) + ResourceStringTable.ReadString(1839967) + ResourceStringTable.ReadString(345021);
                lcSqlStatement += ResourceStringTable.ReadString(1841017) + ResourceStringTable.ReadString(1841147) + ResourceStringTable.ReadString(73403);
                lcSqlStatement += ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1840936) + ResourceStringTable.ReadString(9104);
                lcSqlStatement += ResourceStringTable.ReadString(1841297) + ResourceStringTable.ReadString(1841358) + ResourceStringTable.ReadString(560848);
                lcSqlStatement += ResourceStringTable.ReadString(1840110) + ResourceStringTable.ReadString(1840246) + ResourceStringTable.ReadString(1840371);
                lcSqlStatement += ResourceStringTable.ReadString(1841401) + ResourceStringTable.ReadString(1841559) + ResourceStringTable.ReadString(345021);
                lcSqlStatement += ResourceStringTable.ReadString(1841705) + ResourceStringTable.ReadString(1841935) + ResourceStringTable.ReadString(8956);
                lcSqlStatement += ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(9104) + ResourceStringTable.ReadString(1839967);
                lcSqlStatement += ResourceStringTable.ReadString(345021) + ResourceStringTable.ReadString(1842022) + ResourceStringTable.ReadString(1842176);
                lcSqlStatement += ResourceStringTable.ReadString(1842318) + ResourceStringTable.ReadString(1842452) + ResourceStringTable.ReadString(1842680);
                lcSqlStatement += ResourceStringTable.ReadString(1842777) + ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(403298);
                lcSqlStatement += ResourceStringTable.ReadString(1842864) + ResourceStringTable.ReadString(406032) + ResourceStringTable.ReadString(1843104);
                lcSqlStatement += ResourceStringTable.ReadString(1843175) + ResourceStringTable.ReadString(1843278) + ResourceStringTable.ReadString(9104);
                lcSqlStatement += ResourceStringTable.ReadString(1843341) + ResourceStringTable.ReadString(560848) + ResourceStringTable.ReadString(1843400);
                lcSqlStatement += ResourceStringTable.ReadString(1839504) + ResourceStringTable.ReadString(1843534) + ResourceStringTable.ReadString(1843708);
                lcSqlStatement += ResourceStringTable.ReadString(1843823) + ResourceStringTable.ReadString(1839967) + ResourceStringTable.ReadString(473706);
                lcSqlStatement += ResourceStringTable.ReadString(1843916) + ResourceStringTable.ReadString(1843977) + ResourceStringTable.ReadString(560848);
                lcSqlStatement += ResourceStringTable.ReadString(1843400) + ResourceStringTable.ReadString(1839504) + ResourceStringTable.ReadString(1844018);
                lcSqlStatement += ResourceStringTable.ReadString(1844133) + ResourceStringTable.ReadString(1843823) + ResourceStringTable.ReadString(1839967);
                lcSqlStatement += ResourceStringTable.ReadString(473706) + ResourceStringTable.ReadString(1844248) + ResourceStringTable.ReadString(1844309);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1844414);
                }
                // This starts a second section with its own zone, region and branch filters. These
                // filters use fragment 2276224 where the first section used fragment 333037, and
                // fragments 2276376/2276415 for the branch. Later sections use fragments 2276565
                // and 297967/298008.
                lcSqlStatement += ResourceStringTable.ReadString(1844495) + ResourceStringTable.ReadString(2276074);
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(296763);
                }
                if (tnEntireregion == 0 && tnEntireZone != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(389561);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1844748);
                // This splices in the POA firm clause, followed by fragments 1844904, 1844965 and
                // 1845074. The refresh-level head-office branch clause follows at 553.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + lcFirmpoadetails + ResourceStringTable.ReadString(1844904);
                lcSqlStatement += ResourceStringTable.ReadString(1844965) + ResourceStringTable.ReadString(1845074);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1845173) + lcConfirmationrefreshupdationho;
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(2276224) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcSqlStatement += ResourceStringTable.ReadString(389561) + ResourceStringTable.ReadString(2276224) + ResourceStringTable.ReadString(297307);
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                }
                if (tnEntirebranch == 0)
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(2276376) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(2276415)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlStatement += lcProgressiveunitssub;
                // With tnLoginfirm equal to 0 the section uses fixed text only. Otherwise
                // gcFirmnumber is embedded, closed by fragment 386, and fragment 1845491 follows.
                // The same split appears at 640, 689 and 735.
                if (tnLoginfirm == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1845264) + ResourceStringTable.ReadString(1845351);
                }
                else
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1845430) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlStatement += ResourceStringTable.ReadString(1845491);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1845576) + ResourceStringTable.ReadString(1845657);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(379411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(1845736) + ResourceStringTable.ReadString(1845803);
                lcSqlStatement += lcConfirmationqueryholoop;
                lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1526704);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1845900);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1845949) + ResourceStringTable.ReadString(120942) + ResourceStringTable.ReadString(1845992);
                lcSqlStatement += ResourceStringTable.ReadString(1846077) + ResourceStringTable.ReadString(33786) + ResourceStringTable.ReadString(33853);
                lcSqlStatement += ResourceStringTable.ReadString(33928) + ResourceStringTable.ReadString(1846158) + ResourceStringTable.ReadString(1817824);
                lcSqlStatement += ResourceStringTable.ReadString(1109964) + ResourceStringTable.ReadString(339208) + ResourceStringTable.ReadString(339293);
                lcSqlStatement += ResourceStringTable.ReadString(339653) + ResourceStringTable.ReadString(1817913) + ResourceStringTable.ReadString(339849);
                lcSqlStatement += ResourceStringTable.ReadString(339960) + ResourceStringTable.ReadString(1818006) + ResourceStringTable.ReadString(1846245);
                lcSqlStatement += ResourceStringTable.ReadString(1846296) + ResourceStringTable.ReadString(1846343) + ResourceStringTable.ReadString(1846392);
                lcSqlStatement += ResourceStringTable.ReadString(1846437) + ResourceStringTable.ReadString(1846482) + ResourceStringTable.ReadString(1846531);
                lcSqlStatement += ResourceStringTable.ReadString(1846618) + ResourceStringTable.ReadString(1846665);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1846772);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1846861) + ResourceStringTable.ReadString(2276454);
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(296763);
                }
                if (tnEntireregion == 0 && tnEntireZone != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(389561);
                }
                // The date cutoff is formatted with the pattern under key 6135 and the invariant
                // culture. The same formatting is used at 738, 748 and 768, so all four cutoffs in
                // the statement have identical text for the same tdPoaorIlliquiddate.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1847078) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcSqlStatement += ResourceStringTable.ReadString(1847151);
                // The numeric financial year is placed between two fragments under key 13298. The
                // impact-file branch list and the sub-branch list follow, and the zone, region and
                // branch filters come after them.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcImpactfileupdationho + lcProgressiveunitssub;
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcSqlStatement += ResourceStringTable.ReadString(389561) + ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307);
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                }
                if (tnEntirebranch == 0)
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }
                if (tnLoginfirm == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1847375) + ResourceStringTable.ReadString(1847472);
                }
                else
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1847561) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    lcSqlStatement += ResourceStringTable.ReadString(1847624);
                }
                // This appends the trade-loop client, scrip and product clause. The firm charge
                // clause follows, framed by fragments under key 13298, and then the fixed text
                // that opens the next section.
                lcSqlStatement += lcConfirmationquerytradeloop;
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + lcFirmchargeupdation + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1847719) + ResourceStringTable.ReadString(1847772);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1847823);
                }
                lcSqlStatement += ResourceStringTable.ReadString(120942) + ResourceStringTable.ReadString(1847880) + ResourceStringTable.ReadString(1847905);
                lcSqlStatement += ResourceStringTable.ReadString(1848024) + ResourceStringTable.ReadString(25179) + ResourceStringTable.ReadString(1848091);
                lcSqlStatement += ResourceStringTable.ReadString(1848156) + ResourceStringTable.ReadString(1848211) + ResourceStringTable.ReadString(33786);
                lcSqlStatement += ResourceStringTable.ReadString(33853) + ResourceStringTable.ReadString(33928) + ResourceStringTable.ReadString(340698);
                lcSqlStatement += ResourceStringTable.ReadString(1817824) + ResourceStringTable.ReadString(1109964) + ResourceStringTable.ReadString(339208);
                lcSqlStatement += ResourceStringTable.ReadString(339293) + ResourceStringTable.ReadString(339653) + ResourceStringTable.ReadString(1817913);
                lcSqlStatement += ResourceStringTable.ReadString(339849) + ResourceStringTable.ReadString(339960) + ResourceStringTable.ReadString(1818006);
                lcSqlStatement += ResourceStringTable.ReadString(1846245) + ResourceStringTable.ReadString(1846296) + ResourceStringTable.ReadString(24933);
                lcSqlStatement += ResourceStringTable.ReadString(1848290) + ResourceStringTable.ReadString(1848339) + ResourceStringTable.ReadString(73403);
                lcSqlStatement += ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1848481) + ResourceStringTable.ReadString(1848572);
                lcSqlStatement += ResourceStringTable.ReadString(584198) + ResourceStringTable.ReadString(1848339) + ResourceStringTable.ReadString(73403);
                lcSqlStatement += ResourceStringTable.ReadString(8956) + ResourceStringTable.ReadString(1848481) + ResourceStringTable.ReadString(567750);
                lcSqlStatement += ResourceStringTable.ReadString(25179) + ResourceStringTable.ReadString(25210) + ResourceStringTable.ReadString(1848635);
                lcSqlStatement += ResourceStringTable.ReadString(1846392) + ResourceStringTable.ReadString(24933) + ResourceStringTable.ReadString(1848290);
                lcSqlStatement += ResourceStringTable.ReadString(1848688) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(8956);
                lcSqlStatement += ResourceStringTable.ReadString(1848832) + ResourceStringTable.ReadString(1848933) + ResourceStringTable.ReadString(584198);
                lcSqlStatement += ResourceStringTable.ReadString(1848688) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(8956);
                lcSqlStatement += ResourceStringTable.ReadString(1848832) + ResourceStringTable.ReadString(567750) + ResourceStringTable.ReadString(25179);
                lcSqlStatement += ResourceStringTable.ReadString(25210) + ResourceStringTable.ReadString(1848996) + ResourceStringTable.ReadString(1846482);
                lcSqlStatement += ResourceStringTable.ReadString(1849047) + ResourceStringTable.ReadString(1849090) + ResourceStringTable.ReadString(1846665);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1832325);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1846861) + ResourceStringTable.ReadString(2276721);
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(296763);
                }
                if (tnEntireregion == 0 && tnEntireZone != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(389561);
                }
                // The follow-up firm clause is always appended. With a nonzero tnLoginfirm, it is
                // preceded by a condition on gcFirmnumber and followed by fragment 1849469 instead
                // of fragment 1849315.
                if (tnLoginfirm == 0)
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1849218) + lcFolliowupdetails;
                    lcSqlStatement += ResourceStringTable.ReadString(1849315);
                }
                else
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1849404) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + lcFolliowupdetails;
                    lcSqlStatement += ResourceStringTable.ReadString(1849469);
                }
                // If tnAngleselection is 3, the scrip utilisation clause is appended on its own;
                // when that clause is empty, only fragment 13298 is added. For any other value,
                // text is added only when both the utilisation and impact clauses are non-empty.
                // They are then joined by fragment 391 and framed by fragment 13298. If only one
                // of them is non-empty, nothing is added.
                if (tnAngleselection == 3)
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + lcScriputilisation;
                }
                else if (!string.IsNullOrEmpty(lcScriputilisation))
                {
                    if (!string.IsNullOrEmpty(lcConfirmationimpact))
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(13298) + lcScriputilisation + ResourceStringTable.ReadString(391) + lcConfirmationimpact + ResourceStringTable.ReadString(13298);
                    }
                }
                // This section repeats the zone, region and branch filters of 619–638 with the
                // same keys and the already quote-doubled filter values. It is preceded by the
                // numeric financial year and the impact-file and sub-branch lists.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1849564) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298) + lcImpactfileupdationho + lcProgressiveunitssub;
                if (tnEntireZone == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307) + ResourceStringTable.ReadString(297497) + ResourceStringTable.ReadString(297618);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297723) + tcZonefilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297784)) + ResourceStringTable.ReadString(1158);
                }
                if (tnEntireregion == 0)
                {
                    if (tnEntireZone == 0)
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                    else
                    {
                        lcSqlStatement += ResourceStringTable.ReadString(389561) + ResourceStringTable.ReadString(2276565) + ResourceStringTable.ReadString(297307);
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297843) + tcRegionfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(297906)) + ResourceStringTable.ReadString(1158);
                    }
                }
                if (tnEntirebranch == 0)
                {
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(297967) + tcBranchfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(298008)) + ResourceStringTable.ReadString(1158);
                }
                lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(777809) + ResourceStringTable.ReadString(1849778);
                lcSqlStatement += ResourceStringTable.ReadString(1849895) + ResourceStringTable.ReadString(119114) + ResourceStringTable.ReadString(1849960);
                lcSqlStatement += ResourceStringTable.ReadString(1850023) + ResourceStringTable.ReadString(1850046);
                // Both branches add the same four opening fragments and a date cutoff. With
                // tnLoginfirm equal to 0 the cutoff uses prefix 1850477; otherwise it uses prefix
                // 1851054. The two branches then differ in how the bill clause is attached.
                if (tnLoginfirm == 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1850119) + ResourceStringTable.ReadString(1850220) + ResourceStringTable.ReadString(1850317) + ResourceStringTable.ReadString(1850434);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1850477) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcSqlStatement += ResourceStringTable.ReadString(1850641) + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(166694);
                    lcSqlStatement += ResourceStringTable.ReadString(1850746) + ResourceStringTable.ReadString(1850821);
                    // The connector before the bill clause depends on that clause. A non-blank
                    // bill clause is preceded by fragment 287664; a blank one is preceded by
                    // fragment 13298. The bill clause itself, which may be empty, and a closing
                    // fragment 13298 follow at 742.
                    lcSqlStatement = lcSqlStatement + lcOrderupdation + (lcConfirmationbill.Trim() != string.Empty ? ResourceStringTable.ReadString(287664) : ResourceStringTable.ReadString(13298));
                    lcSqlStatement = lcSqlStatement + lcConfirmationbill + ResourceStringTable.ReadString(13298);
                    lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1850888) + ResourceStringTable.ReadString(1850955);
                }
                else
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1850119) + ResourceStringTable.ReadString(1850220) + ResourceStringTable.ReadString(1850317) + ResourceStringTable.ReadString(1850434);
                    lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1851054) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1850596);
                    lcSqlStatement += ResourceStringTable.ReadString(1851181) + ResourceStringTable.ReadString(451680) + ResourceStringTable.ReadString(535948);
                    lcSqlStatement += ResourceStringTable.ReadString(1851294) + ResourceStringTable.ReadString(1850821);
                    // With a login firm and a non-empty bill clause, the firm number is closed by
                    // fragment 168322 and the bill clause follows. Without a bill clause, the firm
                    // number is closed by fragment 386 and nothing else is added.
                    if (!string.IsNullOrEmpty(lcConfirmationbill))
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSqlStatement = lcSqlStatement + lcConfirmationbill + ResourceStringTable.ReadString(13298);
                    }
                    else
                    {
                        lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1851385) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                    }
                    lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1850888) + ResourceStringTable.ReadString(1850955);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1851462) + ResourceStringTable.ReadString(1851557) + ResourceStringTable.ReadString(1851602);
                lcSqlStatement += ResourceStringTable.ReadString(1851766) + ResourceStringTable.ReadString(1851877) + ResourceStringTable.ReadString(69306);
                lcSqlStatement += ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(1851932) + ResourceStringTable.ReadString(1682417);
                // The trade firm clause, the firm closing clause at 770, the illiquid-security
                // clause at 773 and the modify clause at 776 are each spliced into their own
                // fixed-text sections. Each section has its own closing fragment.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1852009) + lcTradeupdation + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(1852088) + ResourceStringTable.ReadString(1852173);
                lcSqlStatement += ResourceStringTable.ReadString(1852280) + ResourceStringTable.ReadString(1852407) + ResourceStringTable.ReadString(1852532);
                // This is the last use of tdPoaorIlliquiddate. The numeric financial year and the
                // firm closing clause follow, in that order.
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1852619) + tdPoaorIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1852726) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlStatement = lcSqlStatement + lcFirmclosingupdation + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(1852821) + ResourceStringTable.ReadString(1852922);
                lcSqlStatement += ResourceStringTable.ReadString(1852999) + ResourceStringTable.ReadString(1853082);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1853117) + lcIllliquidsecuritycloseupdation;
                lcSqlStatement += ResourceStringTable.ReadString(1853190) + ResourceStringTable.ReadString(1853279) + ResourceStringTable.ReadString(1853304);
                lcSqlStatement += ResourceStringTable.ReadString(1853371) + ResourceStringTable.ReadString(1853430) + ResourceStringTable.ReadString(1674995);
                lcSqlStatement = lcSqlStatement + ResourceStringTable.ReadString(1853505) + lcModifyupdation + ResourceStringTable.ReadString(13298);
                lcSqlStatement += ResourceStringTable.ReadString(348722) + ResourceStringTable.ReadString(1853568) + ResourceStringTable.ReadString(1853621);
                lcSqlStatement += ResourceStringTable.ReadString(1853710) + ResourceStringTable.ReadString(1853833) + ResourceStringTable.ReadString(1853952);
                lcSqlStatement += ResourceStringTable.ReadString(1854069) + ResourceStringTable.ReadString(1854182) + ResourceStringTable.ReadString(313858);
                lcSqlStatement += ResourceStringTable.ReadString(1854287);
                if (tnProductgroup != 0)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(1854346);
                }
                lcSqlStatement += ResourceStringTable.ReadString(1854403) + ResourceStringTable.ReadString(1854460) + ResourceStringTable.ReadString(1854620);
                lcSqlStatement += ResourceStringTable.ReadString(1854675) + ResourceStringTable.ReadString(1854756) + ResourceStringTable.ReadString(1854833);
                lcSqlStatement += ResourceStringTable.ReadString(1854912) + ResourceStringTable.ReadString(1854987) + ResourceStringTable.ReadString(1855064);
                lcSqlStatement += ResourceStringTable.ReadString(1855137);
                // The statement ends with one of two tails, chosen by the same tnAngleselection ==
                // 3 test used at 699. The two places must stay consistent with each other.
                if (tnAngleselection == 3)
                {
                    lcSqlStatement += ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(1855210) + ResourceStringTable.ReadString(1855267);
                }
                else
                {
                    lcSqlStatement += ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(1854287) + ResourceStringTable.ReadString(1855334) + ResourceStringTable.ReadString(1855429);
                }

                // This runs the finished statement. Fill adds the returned rows to the empty
                // loDatatable, and the columns of the result are whatever the assembled SQL
                // selects.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // The connection is closed after a successful fill. A caller that runs this method
                // again, or queries through loVelmera afterwards, must reopen gcConn first.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                loVelmera.gcErrormessage = "Finished fetching folio details.";

                return loDatatable;
            }

            catch (Exception e)
            {
                // lcLineno stays empty unless the stack trace matches the pattern under key 16693
                // at a position after the first character. Stack traces carry line information
                // only when debug symbols are available, so the reported line number is often
                // blank.
                String lcLineno = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(e.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(e.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Substring with only a start index takes everything from six characters
                        // past the position of the text under key 16704 to the end of the trace.
                        // lcLineno can therefore contain more than a number.
                        lcLineno = e.StackTrace.Substring(e.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }
                // The message names this method through reflection and appends whatever line text
                // was found. Callers read it from gcErrormessage after receiving null.
                loVelmera.gcErrormessage = "Procedue : " + e.Message + System.Environment.NewLine + "Stack Trace : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " In Line number : " + lcLineno;
                // The log entry includes the full stack trace and lcSqlStatement. This lets the
                // failing or partly built statement be inspected later, along with the firm
                // number.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(1855494), e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcSqlStatement);
                // The connection is closed on the error path as well, so each exit after the
                // initial state check leaves gcConn closed. The method then returns null.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }
}
