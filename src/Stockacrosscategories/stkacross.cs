/*
 * Builds one large Oracle SQL statement from fragments read out of ResourceStringTable, adds
 * filter clauses derived from the arguments and the branch settings on loVelmera, and runs it on
 * loVelmera.gcConn to fill a DataTable. getStockacrosscategories first builds the filter strings
 * (date, exchange, DP, client, scrip, branch and the lcPerPoastring block). It then picks one of
 * four query layouts from tnLastvaluation and tnIlliquidpickup and splices those filters in. After
 * the fill it fills in PARTYNAME for each row from the table returned by loCytarel.getIsinmaster.
 * getStockLimitDetails is a short lookup on ldlimitbal_tmp. Both methods report status through
 * loVelmera.gcErrormessage ("OK: n" or "ERROR : ...") and return null on failure, and the
 * connection must already be open when either is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Oracle.DataAccess.Client;
using Brokerage;

namespace Stockacrosscategories
{
    /// <summary>
    /// Has no fields of its own. Each method works only through the branomex objects passed in,
    /// which carry the connection, firm number, financial year and branch settings. Status goes
    /// back by writing loVelmera.gcErrormessage instead of by throwing, so callers must read that
    /// field after each call.
    /// </summary>
    public class stkacross
    {
        /// <summary>
        /// Sets nothing, so one instance can be reused across calls. Every value a method needs is
        /// a parameter or lives on the passed-in objects.
        /// </summary>
        public stkacross()
        {
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example
        /// AB'C becomes AB''C, and a value with no quotes comes back unchanged. A null input
        /// returns null rather than an empty string, so the later Contains and Split calls on these
        /// values still get null.
        /// </summary>
        private static string EscapeSqlValue(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs in fixed stages. It checks the connection and process bitness, escapes the code
        /// arguments and builds lcWherestring and lcWherestringGrp from the tnEntire flags. It then
        /// builds the branch restriction (lcSubstring, lcSubstring1) and lcPerPoastring,
        /// concatenates one of four query layouts and fills a table. The last stage copies party
        /// names into each row. On success it returns the table with gcErrormessage "OK: n" and the
        /// connection closed. On any failure it returns null with the reason in gcErrormessage.
        /// </summary>
        public DataTable getStockacrosscategories(string tcExchangecode, string tcBendpcode, string tcBendpid, DateTime tdStartdate, DateTime tdEnddate, DateTime tdPoadate, DateTime tdMarketdate, string tcStartcode, string tcEndcode, string tcBackend, int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, int tnEntireexchange, int tnEntiredp, int tnEntiredate, int tnEntireclients, int tnLasclients, int tnLastvaluation, int tnIlliquidpickup, DateTime tdIlliquiddate, string tcPerPoastring, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, Cytarel.branomex loCytarel, int tnEntirescrips, string tcStartscripcode, string tcEndscripcode)
        {
            // Declared outside the try so the catch block can pass the query text, complete or
            // partly built, to WriteToErrorLog.
            string lcQuery = string.Empty;
            try
            {
                // The caller must open gcConn first. When it is not open, the method sets message
                // 1 and returns null without touching the connection, since there is nothing to
                // close.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit operating system is rejected before any SQL is
                // built. The connection is closed here, because from this point on every exit
                // leaves gcConn closed.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // The table starts with no columns. Its schema comes entirely from the query
                // result, so every column the row loop reads or writes later (CLIENTCODE,
                // PARTYNAME) has to be produced by the query.
                DataTable lodataTable = new DataTable();
                string lcWherestring = string.Empty;
                string lcWherestringGrp = string.Empty;
                string lctempExchangefillers = string.Empty;
                string lcSeriescode = string.Empty;

                // Only these seven code arguments get quote doubling. tcMainstring, tcSubstring
                // and tcPerPoastring do not pass through EscapeSqlValue and go into the query text
                // unchanged. Escaping happens before the Contains and Split checks below, so a
                // doubled quote stays part of each list entry.
                tcExchangecode = EscapeSqlValue(tcExchangecode);
                tcBendpcode = EscapeSqlValue(tcBendpcode);
                tcBendpid = EscapeSqlValue(tcBendpid);
                tcStartcode = EscapeSqlValue(tcStartcode);
                tcEndcode = EscapeSqlValue(tcEndcode);
                tcStartscripcode = EscapeSqlValue(tcStartscripcode);
                tcEndscripcode = EscapeSqlValue(tcEndscripcode);

                // The three tnEntire flags select the base filter, and a flag of 0 adds that
                // filter. tnEntiredate adds the start–end date range, tnEntireexchange adds the
                // exchange match and tnEntiredp adds bEndpcode and Bendpid. The chain has a branch
                // for each of the eight 0/1 combinations. A flag with any other value matches no
                // branch and leaves lcWherestring empty.
                if (tnEntireexchange == 1 && tnEntiredp == 1 && tnEntiredate == 0)
                {
                    // Dates are written with the format string from resource 6135 and
                    // InvariantCulture, so the text, including any month names, does not change
                    // with the machine's regional settings. The start and end conditions are each
                    // wrapped by their own resource prefix and suffix.
                    lcWherestring = ResourceStringTable.ReadString(1493494) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + ResourceStringTable.ReadString(1523121) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                }
                else if (tnEntireexchange == 1 && tnEntiredp == 0 && tnEntiredate == 1)
                {
                    // Only the DP pair is filtered here. Resource 1523082 supplies the text before
                    // the bEndpcode value, and the Bendpid condition is appended as a literal.
                    lcWherestring = ResourceStringTable.ReadString(1523082) + tcBendpcode + "' and Bendpid = '" + tcBendpid + "'";
                }
                else if (tnEntireexchange == 0 && tnEntiredp == 1 && tnEntiredate == 1)
                {
                    // Decides between a list of exchanges and a single exchange. When the code
                    // contains the resource 2213880 text it is split on ';'. For a non-null string
                    // Split returns at least one element, so the Length check below passes
                    // whenever this branch runs.
                    if (tcExchangecode.Contains(ResourceStringTable.ReadString(2213880)))
                    {
                        string[] _exchange = tcExchangecode.Split(';');

                        if (_exchange.Length > 0)
                        {
                            foreach (string s1 in _exchange)
                            {
                                // Each entry becomes a quoted item followed by a comma. For "X;Y"
                                // the loop gives " 'X', 'Y',". The Remove below then cuts the last
                                // two characters, leaving " 'X', 'Y", which goes into the resource
                                // 2213934 template.
                                lctempExchangefillers = lctempExchangefillers + string.Format(" '{0}',", s1);
                            }
                            lctempExchangefillers = string.Format(ResourceStringTable.ReadString(2213934), lctempExchangefillers.Remove(lctempExchangefillers.Length - 2, 2));
                        }
                        lcWherestring += lctempExchangefillers;
                    }
                    else
                    {
                        // A single exchange is compared by plain equality. Plain assignment is
                        // used because lcWherestring is still empty in this combination.
                        lcWherestring = " and EXCHANGE = '" + tcExchangecode + "'";
                    }
                }
                else if (tnEntireexchange == 0 && tnEntiredp == 1 && tnEntiredate == 0)
                {
                    // Date range plus exchange. Both date conditions end with resource 388049
                    // here, while the all-exchanges date case ends the end-date condition with
                    // resource 314563. Keep each combination's suffixes as they are when editing.
                    lcWherestring = ResourceStringTable.ReadString(1493494) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + ResourceStringTable.ReadString(1523121) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + ResourceStringTable.ReadString(2213959) + tcExchangecode + "'";
                }
                else if (tnEntireexchange == 1 && tnEntiredp == 0 && tnEntiredate == 0)
                {
                    // Date range plus the bEndpcode and Bendpid pair, with every exchange
                    // included.
                    lcWherestring = ResourceStringTable.ReadString(1493494) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + ResourceStringTable.ReadString(1523121) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + " and bEndpcode = '" + tcBendpcode + "' and Bendpid = '" + tcBendpid + "'";
                }
                else if (tnEntireexchange == 0 && tnEntiredp == 0 && tnEntiredate == 1)
                {
                    // Exchange plus DP filter without dates. In the list case the DP clause is
                    // appended first and the exchange list second. The list is wrapped in the
                    // resource 2214021 template rather than the 2213934 one used when the exchange
                    // list is the only filter.
                    if (tcExchangecode.Contains(ResourceStringTable.ReadString(2213880)))
                    {
                        string[] _exchange = tcExchangecode.Split(';');

                        if (_exchange.Length > 0)
                        {
                            foreach (string s1 in _exchange)
                            {
                                lctempExchangefillers = lctempExchangefillers + string.Format(" '{0}',", s1);
                            }
                            lctempExchangefillers = string.Format(ResourceStringTable.ReadString(2214021), lctempExchangefillers.Remove(lctempExchangefillers.Length - 2, 2));

                            lcWherestring += string.Format(" and bEndpcode = '{0}' and Bendpid = '{1}'", tcBendpcode, tcBendpid);
                        }
                        lcWherestring += lctempExchangefillers;
                    }
                    else
                    {
                        // Single exchange plus the DP pair, written as one literal clause.
                        lcWherestring = " and EXCHANGE = '" + tcExchangecode + "' and bEndpcode = '" + tcBendpcode + "' and Bendpid = '" + tcBendpid + "'";
                    }
                }
                else if (tnEntireexchange == 0 && tnEntiredp == 0 && tnEntiredate == 0)
                {
                    // All three filters at once. The date range comes first, then the DP pair,
                    // then the exchange list or single exchange, each appended with += so none
                    // overwrites the others.
                    lcWherestring = ResourceStringTable.ReadString(1493494) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + ResourceStringTable.ReadString(1523121) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcWherestring = lcWherestring + " and bEndpcode = '" + tcBendpcode + "' and Bendpid = '" + tcBendpid + "'";

                    if (tcExchangecode.Contains(ResourceStringTable.ReadString(2213880)))
                    {
                        string[] _exchange = tcExchangecode.Split(';');

                        if (_exchange.Length > 0)
                        {
                            foreach (string s1 in _exchange)
                            {
                                lctempExchangefillers = lctempExchangefillers + string.Format(" '{0}',", s1);
                            }
                            lctempExchangefillers = string.Format(ResourceStringTable.ReadString(2214021), lctempExchangefillers.Remove(lctempExchangefillers.Length - 2, 2));
                        }
                        lcWherestring += lctempExchangefillers;
                    }
                    else
                    {
                        lcWherestring += " and EXCHANGE = '" + tcExchangecode + "'";
                    }
                }
                else if (tnEntireexchange == 1 && tnEntiredp == 1 && tnEntiredate == 1)
                {
                    // Nothing is restricted, and lcWherestring becomes only the resource 13298
                    // text.
                    lcWherestring = ResourceStringTable.ReadString(13298);
                }

                lcSeriescode = string.Empty;
                // Adds client and scrip filters to both lcWherestring and lcWherestringGrp. The
                // illiquid branch and the else branch below contain the same client and scrip
                // code, so a change to one belongs in the other too. The only difference between
                // them lies later, in how lcPerPoastring and the main query are built.
                if (tnIlliquidpickup == 1)
                {
                    // The client filter applies only when tnEntireclients is 0. A comma in
                    // tcStartcode makes it a list and tcEndcode is then ignored. Without a comma,
                    // the filter is the range from tcStartcode to tcEndcode.
                    if (tnEntireclients == 0)
                    {
                        if (tcStartcode.Contains(","))
                        {
                            string lcTempClientfillers = string.Empty;
                            string lcTempClientfillersGrp = string.Empty;

                            // Entries that are all whitespace are skipped, but kept entries go in
                            // untrimmed. For "C1,C2" the loop builds " A.ACCODE = 'C1' OR A.ACCODE
                            // = 'C2' OR", the Remove drops the trailing "OR", and the result goes
                            // into the resource 2214021 template. The grouped version uses the
                            // per-code template from resource 2214231 and is trimmed by the same
                            // two characters, so that template must end in two removable
                            // characters.
                            string[] _whereClient = tcStartcode.Split(',');

                            if (_whereClient.Length > 0)
                            {
                                foreach (string s1 in _whereClient)
                                {
                                    if (s1.Trim() != string.Empty)
                                    {
                                        lcTempClientfillers = lcTempClientfillers + string.Format(" A.ACCODE = '{0}' OR", s1);
                                        lcTempClientfillersGrp = lcTempClientfillersGrp + string.Format(ResourceStringTable.ReadString(2214231), s1);
                                    }
                                }
                                lcTempClientfillers = string.Format(ResourceStringTable.ReadString(2214021), lcTempClientfillers.Remove(lcTempClientfillers.Length - 2, 2));
                                lcTempClientfillersGrp = string.Format(ResourceStringTable.ReadString(2214021), lcTempClientfillersGrp.Remove(lcTempClientfillersGrp.Length - 2, 2));

                                lcWherestring += lcTempClientfillers;
                                lcWherestringGrp += lcTempClientfillersGrp;
                            }
                        }
                        else
                        {
                            // Range form of the client filter. lcWherestring uses the resource
                            // 1855766 and 1855817 pieces and lcWherestringGrp uses 2214288 and
                            // 2214341, so the two strings can target different column names in
                            // their parts of the query.
                            lcWherestring = lcWherestring + ResourceStringTable.ReadString(1855766) + tcStartcode + ResourceStringTable.ReadString(1855817) + tcEndcode + "'";
                            lcWherestringGrp = lcWherestringGrp + ResourceStringTable.ReadString(2214288) + tcStartcode + ResourceStringTable.ReadString(2214341) + tcEndcode + "'";
                        }
                    }

                    // The scrip filter follows the same rules as the client filter. It applies
                    // only when tnEntirescrips is 0, a comma in tcStartscripcode means a list, and
                    // otherwise it is a range up to tcEndscripcode.
                    if (tnEntirescrips == 0)
                    {
                        if (tcStartscripcode.Contains(","))
                        {
                            string lcTempScripfillers = string.Empty;
                            string lcTempScripfillersGrp = string.Empty;

                            string[] _whereScrips = tcStartscripcode.Split(',');

                            if (_whereScrips.Length > 0)
                            {
                                foreach (string s1 in _whereScrips)
                                {
                                    if (s1.Trim() != string.Empty)
                                    {
                                        // Per-scrip templates come from resources 2214396 (main
                                        // filter) and 2214445 (grouped filter). Each built string
                                        // is then cut by two characters and wrapped in resource
                                        // 2214021, the same as the client list.
                                        lcTempScripfillers = lcTempScripfillers + string.Format(ResourceStringTable.ReadString(2214396), s1);
                                        lcTempScripfillersGrp = lcTempScripfillersGrp + string.Format(ResourceStringTable.ReadString(2214445), s1);
                                    }
                                }
                                lcTempScripfillers = string.Format(ResourceStringTable.ReadString(2214021), lcTempScripfillers.Remove(lcTempScripfillers.Length - 2, 2));
                                lcTempScripfillersGrp = string.Format(ResourceStringTable.ReadString(2214021), lcTempScripfillersGrp.Remove(lcTempScripfillersGrp.Length - 2, 2));

                                lcWherestring += lcTempScripfillers;
                                lcWherestringGrp += lcTempScripfillersGrp;
                            }
                        }
                        else
                        {
                            lcWherestring = lcWherestring + ResourceStringTable.ReadString(1856207) + tcStartscripcode + ResourceStringTable.ReadString(1856252) + tcEndscripcode + "'";
                            lcWherestringGrp = lcWherestringGrp + ResourceStringTable.ReadString(2214502) + tcStartscripcode + ResourceStringTable.ReadString(2214555) + tcEndscripcode + "'";
                        }
                    }
                }
                else
                {
                    // Same client-list and client-range handling as the illiquid branch, using the
                    // same resource templates.
                    if (tnEntireclients == 0)
                    {
                        if (tcStartcode.Contains(","))
                        {
                            string lcTempClientfillers = string.Empty;
                            string lcTempClientfillersGrp = string.Empty;

                            string[] _whereClient = tcStartcode.Split(',');

                            if (_whereClient.Length > 0)
                            {
                                foreach (string s1 in _whereClient)
                                {
                                    if (s1.Trim() != string.Empty)
                                    {
                                        lcTempClientfillers = lcTempClientfillers + string.Format(" A.ACCODE = '{0}' OR", s1);
                                        lcTempClientfillersGrp = lcTempClientfillersGrp + string.Format(ResourceStringTable.ReadString(2214231), s1);
                                    }
                                }
                                lcTempClientfillers = string.Format(ResourceStringTable.ReadString(2214021), lcTempClientfillers.Remove(lcTempClientfillers.Length - 2, 2));
                                lcTempClientfillersGrp = string.Format(ResourceStringTable.ReadString(2214021), lcTempClientfillersGrp.Remove(lcTempClientfillersGrp.Length - 2, 2));

                                lcWherestring += lcTempClientfillers;
                                lcWherestringGrp += lcTempClientfillersGrp;
                            }
                        }
                        else
                        {
                            lcWherestring = lcWherestring + ResourceStringTable.ReadString(1855766) + tcStartcode + ResourceStringTable.ReadString(1855817) + tcEndcode + "'";
                            lcWherestringGrp = lcWherestringGrp + ResourceStringTable.ReadString(2214288) + tcStartcode + ResourceStringTable.ReadString(2214341) + tcEndcode + "'";
                        }
                    }

                    // Same scrip-list and scrip-range handling as the illiquid branch.
                    if (tnEntirescrips == 0)
                    {
                        if (tcStartscripcode.Contains(","))
                        {
                            string lcTempScripfillers = string.Empty;
                            string lcTempScripfillersGrp = string.Empty;

                            string[] _whereScrips = tcStartscripcode.Split(',');

                            if (_whereScrips.Length > 0)
                            {
                                foreach (string s1 in _whereScrips)
                                {
                                    if (s1.Trim() != string.Empty)
                                    {
                                        lcTempScripfillers = lcTempScripfillers + string.Format(ResourceStringTable.ReadString(2214396), s1);
                                        lcTempScripfillersGrp = lcTempScripfillersGrp + string.Format(ResourceStringTable.ReadString(2214445), s1);
                                    }
                                }
                                lcTempScripfillers = string.Format(ResourceStringTable.ReadString(2214021), lcTempScripfillers.Remove(lcTempScripfillers.Length - 2, 2));
                                lcTempScripfillersGrp = string.Format(ResourceStringTable.ReadString(2214021), lcTempScripfillersGrp.Remove(lcTempScripfillersGrp.Length - 2, 2));

                                lcWherestring += lcTempScripfillers;
                                lcWherestringGrp += lcTempScripfillersGrp;
                            }
                        }
                        else
                        {
                            lcWherestring = lcWherestring + ResourceStringTable.ReadString(1856207) + tcStartscripcode + ResourceStringTable.ReadString(1856252) + tcEndscripcode + "'";
                            lcWherestringGrp = lcWherestringGrp + ResourceStringTable.ReadString(2214502) + tcStartscripcode + ResourceStringTable.ReadString(2214555) + tcEndscripcode + "'";
                        }
                    }
                }

                string lcLClientstr = string.Empty;
                // When tnLasclients is 1, this clause is appended after lcWherestring, after
                // lcWherestringGrp and inside lcPerPoastring, so every part of the query gets the
                // same Noncmvdate restriction.
                if (tnLasclients == 1)
                {
                    lcLClientstr = lcLClientstr + " and Noncmvdate is null";
                }

                // Branch restriction strings. lcSubstring is spliced where columns are unaliased
                // and lcSubstring1 where they are prefixed with A. Both stay empty, so there is no
                // branch restriction, unless gcBranchid starts with "U" and is not exactly "UUUU".
                string lcSubstring = string.Empty;
                string lcSubstring1 = string.Empty;
                if (loVelmera.gcBranchid.Substring(0, 1) == "U")
                {
                    if (loVelmera.gcBranchid != "UUUU")
                    {
                        // With gnSubho equal to 1, both strings list the sub-branch head-office
                        // codes from gaSubbranchho. Otherwise they restrict to the single
                        // gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            // The condition opens with the always-false 1=2 so each branch term
                            // can follow it using the same resource prefix, with no special first
                            // entry.
                            lcSubstring = "And ( 1=2";
                            lcSubstring1 = "And ( 1=2";
                            // The codes in gaSubbranchho are read in order, and the first blank
                            // entry ends the list. For {"B1","B2",""} the result is "And ( 1=2" +
                            // prefix + "B1'" + separator(391) + prefix + "B2'" + ")" before the
                            // break. A closing parenthesis is appended only when a blank entry
                            // follows. For the final array element the look-ahead test fails and
                            // nothing is appended after it.
                            for (int lnBranch = 0; lnBranch <= loVelmera.gaSubbranchho.Length - 1; lnBranch++)
                            {
                                lcSubstring = lcSubstring + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[lnBranch] + "'";
                                lcSubstring1 = lcSubstring1 + ResourceStringTable.ReadString(355) + loVelmera.gaSubbranchho[lnBranch] + "'";
                                if ((lnBranch + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnBranch + 1].Trim() != string.Empty)
                                    {
                                        lcSubstring = lcSubstring + ResourceStringTable.ReadString(391);
                                        lcSubstring1 = lcSubstring1 + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubstring = lcSubstring + ")";
                                        lcSubstring1 = lcSubstring1 + ")";
                                        break;
                                    }
                                }
                            }

                            // Any of the eight filter flags adds a second OR group, to lcSubstring
                            // only, over the codes in gaSubbranchcode. The column is picked by the
                            // first set flag in this order: family, sub-family, dealer, current
                            // dealer, cross dealer, team leader, introducer. The final else, which
                            // uses resource 672, runs when only gnRelationshipfilter is set.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                int lnBranch = 0;
                                lcSubstring = lcSubstring + "and (1=2 ";
                                for (lnBranch = 0; lnBranch <= loVelmera.gaSubbranchcode.Length - 1; lnBranch++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or  DPFAMILYCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or DPSUBFAMILYCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or  DPCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or  CURRENTDEALER = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form puts the same code on both sides
                                        // of the resource 174760 text, so one entry matches
                                        // through DPCODE and through whatever column that fragment
                                        // names.
                                        lcSubstring = lcSubstring + " or  DPCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or  DPTEAMCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubstring = lcSubstring + " or  DPINTRODUCERCODE = '" + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    else
                                    {
                                        lcSubstring = lcSubstring + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[lnBranch] + "'";
                                    }
                                    // Uses the same stop-at-first-blank look-ahead as the
                                    // head-office loop, with resource 391 between terms and ")"
                                    // then break when the next code is blank.
                                    if ((lnBranch + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnBranch + 1].Trim() != string.Empty)
                                        {
                                            lcSubstring = lcSubstring + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubstring = lcSubstring + ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // These strings open "( 1=1" with a branch match but append no closing
                            // parenthesis here. The text spliced after them in the query has to
                            // supply it.
                            lcSubstring = " And ( 1=1 and HBRANCH = '" + loVelmera.gcBranchcode + "'";
                            lcSubstring1 = " And ( 1=1 and A.HBRANCH = '" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                // lcPerPoastring is spliced only into the grouped part of the query, right after
                // lcWherestringGrp and lcLClientstr. Its variant has to match the query variant,
                // and both are chosen by the same tnIlliquidpickup test.
                string lcPerPoastring = string.Empty;

                if (tnIlliquidpickup == 1)
                {
                    // The illiquid variant inserts the financial year twice and wraps
                    // tcPerPoastring plus lcSubstring. It then adds the POA-date condition with
                    // lcLClientstr and ends with the illiquid-date condition.
                    lcPerPoastring = ResourceStringTable.ReadString(120942);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2214673) + ResourceStringTable.ReadString(2214690) + ResourceStringTable.ReadString(2214793) + ResourceStringTable.ReadString(769646);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(769386) + ResourceStringTable.ReadString(2214868) + ResourceStringTable.ReadString(2214961) + ResourceStringTable.ReadString(2215058);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2215163) + ResourceStringTable.ReadString(2215272) + ResourceStringTable.ReadString(2215383) + ResourceStringTable.ReadString(2215510);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2215646) + ResourceStringTable.ReadString(151911) + ResourceStringTable.ReadString(2215745) + ResourceStringTable.ReadString(1837406);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2215784) + ResourceStringTable.ReadString(2215835) + ResourceStringTable.ReadString(2215926) + ResourceStringTable.ReadString(2215997);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216094) + ResourceStringTable.ReadString(2216185) + ResourceStringTable.ReadString(2216264) + ResourceStringTable.ReadString(2216359);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216472) + ResourceStringTable.ReadString(2216553) + ResourceStringTable.ReadString(2216640) + ResourceStringTable.ReadString(2216757);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216931);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217050) + tcPerPoastring + lcSubstring + ResourceStringTable.ReadString(287664);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217155) + ResourceStringTable.ReadString(2217276) + ResourceStringTable.ReadString(2217393) + ResourceStringTable.ReadString(2217537);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217677) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217762) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563) + lcLClientstr + ResourceStringTable.ReadString(287664);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217849) + tdIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                }
                else
                {
                    // The non-illiquid variant inserts the financial year once and closes the
                    // tcPerPoastring plus lcSubstring part with resource 13298. It ends at the
                    // POA-date condition followed by lcLClientstr, and it has no illiquid date.
                    lcPerPoastring = ResourceStringTable.ReadString(120942);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(150949) + ResourceStringTable.ReadString(2217944) + ResourceStringTable.ReadString(46987) + ResourceStringTable.ReadString(768435);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(768370) + ResourceStringTable.ReadString(2218051) + ResourceStringTable.ReadString(2218148) + ResourceStringTable.ReadString(2119037);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2119146) + ResourceStringTable.ReadString(2119259) + ResourceStringTable.ReadString(2119374) + ResourceStringTable.ReadString(2119506);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2218249) + ResourceStringTable.ReadString(46908) + ResourceStringTable.ReadString(2218352) + ResourceStringTable.ReadString(1849047);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2218395) + ResourceStringTable.ReadString(2218450) + ResourceStringTable.ReadString(2218545) + ResourceStringTable.ReadString(2218620);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2218699) + ResourceStringTable.ReadString(2218794) + ResourceStringTable.ReadString(2218877) + ResourceStringTable.ReadString(2216359);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2218922) + ResourceStringTable.ReadString(2219001) + ResourceStringTable.ReadString(2219110);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2216931);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217050) + tcPerPoastring + lcSubstring + ResourceStringTable.ReadString(13298);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2219231) + ResourceStringTable.ReadString(2217276);
                    lcPerPoastring = lcPerPoastring + ResourceStringTable.ReadString(2217762) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563) + lcLClientstr;
                }

                // Common head shared by all four layouts below. Anything that has to appear in
                // every variant belongs here.
                lcQuery = lcQuery + ResourceStringTable.ReadString(2219361) + ResourceStringTable.ReadString(2219450) + ResourceStringTable.ReadString(2219549) + ResourceStringTable.ReadString(2219640);
                lcQuery = lcQuery + ResourceStringTable.ReadString(2219719) + ResourceStringTable.ReadString(2219802) + ResourceStringTable.ReadString(2219889) + ResourceStringTable.ReadString(2219984);
                lcQuery = lcQuery + ResourceStringTable.ReadString(2220083) + ResourceStringTable.ReadString(2220182) + ResourceStringTable.ReadString(2220297) + ResourceStringTable.ReadString(2220420);
                lcQuery = lcQuery + ResourceStringTable.ReadString(2220505) + ResourceStringTable.ReadString(2220600) + ResourceStringTable.ReadString(2220707) + ResourceStringTable.ReadString(2220802);
                lcQuery = lcQuery + ResourceStringTable.ReadString(2220885) + ResourceStringTable.ReadString(2220968) + ResourceStringTable.ReadString(2221055) + ResourceStringTable.ReadString(2221162);

                // Four layouts are chosen by tnLastvaluation (0 or other) and tnIlliquidpickup (1
                // or other). All four splice the same filters in the same order: financial year,
                // lcSubstring1, tcSubstring with lcSubstring, lcWherestring with lcLClientstr,
                // then tcMainstring with lcSubstring, lcWherestringGrp, lcLClientstr,
                // lcPerPoastring and the firm number.
                if (tnLastvaluation == 0)
                {
                    if (tnIlliquidpickup == 1)
                    {
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2221231) + ResourceStringTable.ReadString(2221322) + ResourceStringTable.ReadString(2221468) + ResourceStringTable.ReadString(2221553);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2221646) + ResourceStringTable.ReadString(2221824) + ResourceStringTable.ReadString(2221947) + ResourceStringTable.ReadString(2222070);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2222212) + ResourceStringTable.ReadString(2222344) + ResourceStringTable.ReadString(2221553) + ResourceStringTable.ReadString(2222431);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2222550) + ResourceStringTable.ReadString(2222700) + ResourceStringTable.ReadString(2222868) + ResourceStringTable.ReadString(2223036);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2223216) + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2223483) + ResourceStringTable.ReadString(2223647);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2223783) + ResourceStringTable.ReadString(2223933) + ResourceStringTable.ReadString(2223392);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2224131) + ResourceStringTable.ReadString(2224285) + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2224131);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2224441) + ResourceStringTable.ReadString(2224641) + ResourceStringTable.ReadString(2224732) + ResourceStringTable.ReadString(2223783);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2224815) + ResourceStringTable.ReadString(2225005) + ResourceStringTable.ReadString(2225088) + ResourceStringTable.ReadString(2225268);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225418) + ResourceStringTable.ReadString(2225552);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225728) + lcSeriescode + ResourceStringTable.ReadString(2225755);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225826) + ResourceStringTable.ReadString(788482) + ResourceStringTable.ReadString(2225903) + ResourceStringTable.ReadString(2225976);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2226081) + ResourceStringTable.ReadString(2226190) + ResourceStringTable.ReadString(2226307) + ResourceStringTable.ReadString(2226428);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2226551) + ResourceStringTable.ReadString(2226691) + ResourceStringTable.ReadString(2226839) + ResourceStringTable.ReadString(809033);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(560848) + ResourceStringTable.ReadString(2226912) + ResourceStringTable.ReadString(2227023) + ResourceStringTable.ReadString(424591);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(473706) + ResourceStringTable.ReadString(2227112) + ResourceStringTable.ReadString(2227167) + ResourceStringTable.ReadString(560848);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2227236) + ResourceStringTable.ReadString(2227023) + ResourceStringTable.ReadString(424591) + ResourceStringTable.ReadString(473706);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2227347) + ResourceStringTable.ReadString(2227442) + ResourceStringTable.ReadString(2227515) + ResourceStringTable.ReadString(2227612);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2227705) + ResourceStringTable.ReadString(2227786) + ResourceStringTable.ReadString(2227883) + ResourceStringTable.ReadString(2228000);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228156) + ResourceStringTable.ReadString(2228247);
                        // gnFinancialyear is joined by string concatenation, so it appears in the
                        // SQL exactly as its ToString form.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        // lcSubstring1 applies the branch restriction to the A-aliased columns.
                        // The unaliased lcSubstring comes a line later, after tcSubstring, in the
                        // next subquery.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228336) + lcSubstring1 + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228399) + ResourceStringTable.ReadString(2228492) + ResourceStringTable.ReadString(2228577) + ResourceStringTable.ReadString(2228682);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228777) + tcSubstring + ResourceStringTable.ReadString(13298) + lcSubstring + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228856) + ResourceStringTable.ReadString(2228951) + ResourceStringTable.ReadString(2229044) + ResourceStringTable.ReadString(2229161);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2217677) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        // This layout checks the illiquid date before lcWherestring, so the date
                        // filter, exchange, DP, client and scrip conditions all follow that
                        // condition.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2217849) + tdIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                        lcQuery = lcQuery + lcWherestring + lcLClientstr + ResourceStringTable.ReadString(13298);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(635659) + ResourceStringTable.ReadString(2229272) + ResourceStringTable.ReadString(2229333) + ResourceStringTable.ReadString(1884331);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(1208928) + ResourceStringTable.ReadString(2229390) + ResourceStringTable.ReadString(2229475) + ResourceStringTable.ReadString(2229542);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2229605) + ResourceStringTable.ReadString(2229686) + ResourceStringTable.ReadString(2229711) + ResourceStringTable.ReadString(1481967);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2229800) + ResourceStringTable.ReadString(2229887) + ResourceStringTable.ReadString(2225826) + ResourceStringTable.ReadString(757358);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(288002) + ResourceStringTable.ReadString(2229970) + ResourceStringTable.ReadString(2230065) + ResourceStringTable.ReadString(2230164);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(1634878) + ResourceStringTable.ReadString(2230271) + ResourceStringTable.ReadString(1635100) + ResourceStringTable.ReadString(1635230);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2230384) + ResourceStringTable.ReadString(809033) + ResourceStringTable.ReadString(2230465) + ResourceStringTable.ReadString(2230506);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2230581) + ResourceStringTable.ReadString(2230634) + ResourceStringTable.ReadString(2227442) + ResourceStringTable.ReadString(2230677);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2227612) + ResourceStringTable.ReadString(2227705) + ResourceStringTable.ReadString(2227786) + ResourceStringTable.ReadString(2230776);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228000) + ResourceStringTable.ReadString(2230857) + ResourceStringTable.ReadString(2230956);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231047);
                        // The second section uses tcMainstring where the first used tcSubstring,
                        // with the same lcSubstring branch restriction appended after it.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231148) + tcMainstring + lcSubstring + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231233) + ResourceStringTable.ReadString(2231336) + ResourceStringTable.ReadString(2231431) + ResourceStringTable.ReadString(2231556);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2217677) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231675) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                        // The grouped filters follow the illiquid-date condition here:
                        // lcWherestringGrp, then lcLClientstr, then the whole lcPerPoastring
                        // block, closed by resource 2231744.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2217849) + tdIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563) + lcWherestringGrp + lcLClientstr + lcPerPoastring + ResourceStringTable.ReadString(2231744);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231769) + ResourceStringTable.ReadString(2231854) + ResourceStringTable.ReadString(2231935);
                        // The result is limited to the current firm through gcFirmnumber.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232002) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232077) + ResourceStringTable.ReadString(2232160);
                        // tdMarketdate is used only here and in the matching spots of two of the
                        // other layouts. It is formatted the same way as the other dates.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(1337100) + tdMarketdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2232223);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(387132) + ResourceStringTable.ReadString(2232278) + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2232375);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232432) + ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(2232485) + ResourceStringTable.ReadString(2232550);
                    }
                    else
                    {
                        // Layout for the last-valuation and non-illiquid case. It keeps the same
                        // splice order but has no illiquid-date conditions. The firm number is
                        // closed with a literal quote instead of resource 168322.
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2221231) + ResourceStringTable.ReadString(2232615) + ResourceStringTable.ReadString(2221468) + ResourceStringTable.ReadString(2221553);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232753) + ResourceStringTable.ReadString(2221824) + ResourceStringTable.ReadString(2221947) + ResourceStringTable.ReadString(2222070);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2222212) + ResourceStringTable.ReadString(2222344) + ResourceStringTable.ReadString(2221553) + ResourceStringTable.ReadString(2232921);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2233030) + ResourceStringTable.ReadString(2222700) + ResourceStringTable.ReadString(2222868) + ResourceStringTable.ReadString(2223036);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2223216) + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2225088) + ResourceStringTable.ReadString(2233170);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2225088) + ResourceStringTable.ReadString(2233279) + ResourceStringTable.ReadString(2233433);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225088) + ResourceStringTable.ReadString(2233528) + ResourceStringTable.ReadString(2233433) + ResourceStringTable.ReadString(2225088);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2233639) + ResourceStringTable.ReadString(2224641) + ResourceStringTable.ReadString(2224732) + ResourceStringTable.ReadString(2233795);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2233979) + ResourceStringTable.ReadString(2225005) + ResourceStringTable.ReadString(2234123) + ResourceStringTable.ReadString(2225268);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225418) + ResourceStringTable.ReadString(2225552);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2225728) + lcSeriescode + ResourceStringTable.ReadString(13298);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2234271) + ResourceStringTable.ReadString(2234348) + ResourceStringTable.ReadString(2234421) + ResourceStringTable.ReadString(2234502);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2234571) + ResourceStringTable.ReadString(2234672) + ResourceStringTable.ReadString(2234777) + ResourceStringTable.ReadString(2234890);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2235007) + ResourceStringTable.ReadString(2235126) + ResourceStringTable.ReadString(2235262) + ResourceStringTable.ReadString(2235406);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2235475) + ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(2235546) + ResourceStringTable.ReadString(2235653);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2235738) + ResourceStringTable.ReadString(2235787);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(2235852) + ResourceStringTable.ReadString(2235653) + ResourceStringTable.ReadString(299997);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2235959) + ResourceStringTable.ReadString(2236022) + ResourceStringTable.ReadString(2236091);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2236160) + ResourceStringTable.ReadString(2236233) + ResourceStringTable.ReadString(2236322) + ResourceStringTable.ReadString(2236399);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2227883) + ResourceStringTable.ReadString(2218922) + ResourceStringTable.ReadString(2228156) + ResourceStringTable.ReadString(2228247);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228336) + lcSubstring1 + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228399) + ResourceStringTable.ReadString(2228492) + ResourceStringTable.ReadString(2228577) + ResourceStringTable.ReadString(2236438);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228777) + tcSubstring + ResourceStringTable.ReadString(13298) + lcSubstring + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2228856) + ResourceStringTable.ReadString(2236533);
                        lcQuery = lcQuery + lcWherestring + lcLClientstr + ResourceStringTable.ReadString(13298);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2236618) + ResourceStringTable.ReadString(2132132) + ResourceStringTable.ReadString(1526659);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(835604) + ResourceStringTable.ReadString(2236669) + ResourceStringTable.ReadString(2236722) + ResourceStringTable.ReadString(2236781);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(352550) + ResourceStringTable.ReadString(2236832) + ResourceStringTable.ReadString(1481967) + ResourceStringTable.ReadString(2229800);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2236911) + ResourceStringTable.ReadString(2214793) + ResourceStringTable.ReadString(769646) + ResourceStringTable.ReadString(769386);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2214868) + ResourceStringTable.ReadString(2214961) + ResourceStringTable.ReadString(2215058) + ResourceStringTable.ReadString(2215163);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2215272) + ResourceStringTable.ReadString(2215383) + ResourceStringTable.ReadString(2215510) + ResourceStringTable.ReadString(2236992);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(151911) + ResourceStringTable.ReadString(2215745) + ResourceStringTable.ReadString(2237071) + ResourceStringTable.ReadString(2215784);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2237144) + ResourceStringTable.ReadString(2215926) + ResourceStringTable.ReadString(2237185) + ResourceStringTable.ReadString(2216094);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2237260) + ResourceStringTable.ReadString(2237339) + ResourceStringTable.ReadString(2230776) + ResourceStringTable.ReadString(2218922);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2230857) + ResourceStringTable.ReadString(2230956);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231047);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231148) + tcMainstring + lcSubstring + ResourceStringTable.ReadString(287664);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231233) + ResourceStringTable.ReadString(2231336);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231675) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563) + lcWherestringGrp + lcLClientstr + lcPerPoastring + ResourceStringTable.ReadString(2231744);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2231769) + ResourceStringTable.ReadString(2231854) + ResourceStringTable.ReadString(2231935);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232002) + loVelmera.gcFirmnumber + "'";
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2237380);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2237461) + tdMarketdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2232223);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(387132) + ResourceStringTable.ReadString(2232278) + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2232375);
                        lcQuery = lcQuery + ResourceStringTable.ReadString(2232432) + ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(2232485) + ResourceStringTable.ReadString(2232550);
                    }
                }
                else if (tnIlliquidpickup == 1)
                {
                    // Layout for the case where tnLastvaluation is not 0 and tnIlliquidpickup is
                    // 1. Here the grouped part puts the illiquid-date condition before the
                    // POA-date condition, the reverse of the valuation-0 illiquid layout.
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2237548) + ResourceStringTable.ReadString(2221468) + ResourceStringTable.ReadString(2237752) + ResourceStringTable.ReadString(2237892);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2221824) + ResourceStringTable.ReadString(2221947) + ResourceStringTable.ReadString(2222070) + ResourceStringTable.ReadString(2222212);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2222344) + ResourceStringTable.ReadString(2237752) + ResourceStringTable.ReadString(2238022) + ResourceStringTable.ReadString(2222700);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2222868) + ResourceStringTable.ReadString(2223036) + ResourceStringTable.ReadString(2223216) + ResourceStringTable.ReadString(2223392);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2238196) + ResourceStringTable.ReadString(2238342) + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2238196);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2223933) + ResourceStringTable.ReadString(2233433) + ResourceStringTable.ReadString(2238196) + ResourceStringTable.ReadString(2224285);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2233433) + ResourceStringTable.ReadString(2238196) + ResourceStringTable.ReadString(2224441) + ResourceStringTable.ReadString(2224641);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2224732) + ResourceStringTable.ReadString(2238196) + ResourceStringTable.ReadString(2238496) + ResourceStringTable.ReadString(2225005);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2238196) + ResourceStringTable.ReadString(2238684) + ResourceStringTable.ReadString(2225418) + ResourceStringTable.ReadString(2225552);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2225728) + lcSeriescode + ResourceStringTable.ReadString(2225755);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(46987) + ResourceStringTable.ReadString(1109964) + ResourceStringTable.ReadString(2238878) + ResourceStringTable.ReadString(2238953);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2239060) + ResourceStringTable.ReadString(2239171) + ResourceStringTable.ReadString(2239290) + ResourceStringTable.ReadString(2239413);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2239538) + ResourceStringTable.ReadString(2239680) + ResourceStringTable.ReadString(2239830) + ResourceStringTable.ReadString(46908);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(340896) + ResourceStringTable.ReadString(2239905) + ResourceStringTable.ReadString(2240018) + ResourceStringTable.ReadString(341206);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(2240109) + ResourceStringTable.ReadString(2240172) + ResourceStringTable.ReadString(340896);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2240243) + ResourceStringTable.ReadString(2240018) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(341245);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2240356) + ResourceStringTable.ReadString(2240425) + ResourceStringTable.ReadString(2218545) + ResourceStringTable.ReadString(2240480);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2218699) + ResourceStringTable.ReadString(2240581) + ResourceStringTable.ReadString(2240664) + ResourceStringTable.ReadString(2227883);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228000) + ResourceStringTable.ReadString(2228156) + ResourceStringTable.ReadString(2228247);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228336) + lcSubstring1 + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228399) + ResourceStringTable.ReadString(2228492) + ResourceStringTable.ReadString(2228577) + ResourceStringTable.ReadString(2228682);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228777) + tcSubstring + ResourceStringTable.ReadString(13298) + lcSubstring + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228856) + ResourceStringTable.ReadString(2228951) + ResourceStringTable.ReadString(2229044) + ResourceStringTable.ReadString(2229161);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2217677) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2217849) + tdIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    lcQuery = lcQuery + lcWherestring + lcLClientstr + ResourceStringTable.ReadString(13298);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2236618) + ResourceStringTable.ReadString(2132132) + ResourceStringTable.ReadString(1526659);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(835604) + ResourceStringTable.ReadString(2240763) + ResourceStringTable.ReadString(2236722) + ResourceStringTable.ReadString(2240838);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2240891) + ResourceStringTable.ReadString(352550) + ResourceStringTable.ReadString(2236832) + ResourceStringTable.ReadString(1481967);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2229800) + ResourceStringTable.ReadString(2229887) + ResourceStringTable.ReadString(2225826) + ResourceStringTable.ReadString(757358);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(288002) + ResourceStringTable.ReadString(2229970) + ResourceStringTable.ReadString(2230065) + ResourceStringTable.ReadString(2230164);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(1634878) + ResourceStringTable.ReadString(2230271) + ResourceStringTable.ReadString(1635100) + ResourceStringTable.ReadString(1635230);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2230384) + ResourceStringTable.ReadString(809033) + ResourceStringTable.ReadString(2230465) + ResourceStringTable.ReadString(2230506);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2230581) + ResourceStringTable.ReadString(2230634) + ResourceStringTable.ReadString(2227442) + ResourceStringTable.ReadString(2230677);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2227612) + ResourceStringTable.ReadString(2227705) + ResourceStringTable.ReadString(2227786) + ResourceStringTable.ReadString(2230776);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2228000) + ResourceStringTable.ReadString(2230857) + ResourceStringTable.ReadString(2230956);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2216870) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231047);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231148) + tcMainstring + lcSubstring + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231233) + ResourceStringTable.ReadString(2231336) + ResourceStringTable.ReadString(2231431) + ResourceStringTable.ReadString(2231556);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2217677) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2217849) + tdIlliquiddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(388049);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231675) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    lcQuery = lcQuery + lcWherestringGrp + lcLClientstr + lcPerPoastring + ResourceStringTable.ReadString(2231744);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231769) + ResourceStringTable.ReadString(2231854) + ResourceStringTable.ReadString(2240962);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2232002) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2241029);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2241118) + tdMarketdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2232223);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(387132) + ResourceStringTable.ReadString(2232278) + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2232375);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2232432) + ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(2232485) + ResourceStringTable.ReadString(2232550);
                }
                else
                {
                    // Layout for the case where tnLastvaluation is not 0 and the pickup is not
                    // illiquid. It reads the financial-year and branch pieces from different
                    // resources (2243776, 2243835, 2244266). Its final date splice uses tdPoadate
                    // instead of tdMarketdate, so tdMarketdate plays no part in this variant.
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2241205) + ResourceStringTable.ReadString(2241343) + ResourceStringTable.ReadString(2221468) + ResourceStringTable.ReadString(2237752);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2241440) + ResourceStringTable.ReadString(2221824) + ResourceStringTable.ReadString(2221947) + ResourceStringTable.ReadString(2222070);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2222212) + ResourceStringTable.ReadString(2222344) + ResourceStringTable.ReadString(2237752) + ResourceStringTable.ReadString(2241563);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2222700) + ResourceStringTable.ReadString(2222868) + ResourceStringTable.ReadString(2223036) + ResourceStringTable.ReadString(2223216);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2241731) + ResourceStringTable.ReadString(2241873) + ResourceStringTable.ReadString(2223392);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2241731) + ResourceStringTable.ReadString(2242019) + ResourceStringTable.ReadString(2223392) + ResourceStringTable.ReadString(2242209);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2242355) + ResourceStringTable.ReadString(2233433) + ResourceStringTable.ReadString(2241731) + ResourceStringTable.ReadString(2242503);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2224641) + ResourceStringTable.ReadString(2224732) + ResourceStringTable.ReadString(2241731) + ResourceStringTable.ReadString(2242695);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2225005) + ResourceStringTable.ReadString(2242875) + ResourceStringTable.ReadString(2243019) + ResourceStringTable.ReadString(2225418);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2225552);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2225728) + lcSeriescode + ResourceStringTable.ReadString(13298);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2234271) + ResourceStringTable.ReadString(2234348) + ResourceStringTable.ReadString(2234421) + ResourceStringTable.ReadString(2234502);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2234571) + ResourceStringTable.ReadString(2234672) + ResourceStringTable.ReadString(2234777) + ResourceStringTable.ReadString(2234890);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2235007) + ResourceStringTable.ReadString(2235126) + ResourceStringTable.ReadString(2235262) + ResourceStringTable.ReadString(2235406);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(316160) + ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(2235546) + ResourceStringTable.ReadString(2235653);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(299997) + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2243167) + ResourceStringTable.ReadString(2235787);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(299740) + ResourceStringTable.ReadString(2235852) + ResourceStringTable.ReadString(2235653) + ResourceStringTable.ReadString(299997);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(166694) + ResourceStringTable.ReadString(2235959) + ResourceStringTable.ReadString(2243218) + ResourceStringTable.ReadString(2236091);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243263) + ResourceStringTable.ReadString(2243429) + ResourceStringTable.ReadString(2236233) + ResourceStringTable.ReadString(2236322);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2236399) + ResourceStringTable.ReadString(2227883) + ResourceStringTable.ReadString(2243464) + ResourceStringTable.ReadString(387132);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243600) + ResourceStringTable.ReadString(2243689);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243776) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243835) + lcSubstring1 + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243896) + ResourceStringTable.ReadString(2243987) + ResourceStringTable.ReadString(2244070) + ResourceStringTable.ReadString(2244173);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2244266) + tcSubstring + ResourceStringTable.ReadString(13298) + lcSubstring + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2244343) + ResourceStringTable.ReadString(2244436) + ResourceStringTable.ReadString(2244527) + ResourceStringTable.ReadString(2244640);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2244755);
                    lcQuery = lcQuery + lcWherestring + lcLClientstr + ResourceStringTable.ReadString(13298);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2236618) + ResourceStringTable.ReadString(2132132) + ResourceStringTable.ReadString(1526659);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(835604) + ResourceStringTable.ReadString(2244854) + ResourceStringTable.ReadString(2236722) + ResourceStringTable.ReadString(2236781);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(352550) + ResourceStringTable.ReadString(2236832) + ResourceStringTable.ReadString(1481967) + ResourceStringTable.ReadString(2229800);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2236911) + ResourceStringTable.ReadString(2214793) + ResourceStringTable.ReadString(769646) + ResourceStringTable.ReadString(769386);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2214868) + ResourceStringTable.ReadString(2214961) + ResourceStringTable.ReadString(2215058) + ResourceStringTable.ReadString(2215163);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2215272) + ResourceStringTable.ReadString(2215383) + ResourceStringTable.ReadString(2215510) + ResourceStringTable.ReadString(2236992);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(151911) + ResourceStringTable.ReadString(2215745) + ResourceStringTable.ReadString(2237071) + ResourceStringTable.ReadString(2215784);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2245026) + ResourceStringTable.ReadString(2245073) + ResourceStringTable.ReadString(2245142) + ResourceStringTable.ReadString(2245225);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2216094) + ResourceStringTable.ReadString(2237260) + ResourceStringTable.ReadString(2237339) + ResourceStringTable.ReadString(2230776);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243464) + ResourceStringTable.ReadString(387132) + ResourceStringTable.ReadString(2245359) + ResourceStringTable.ReadString(2245456);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2243776) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2245545);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2245644) + tcMainstring + lcSubstring + ResourceStringTable.ReadString(287664);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2245727) + ResourceStringTable.ReadString(2245828) + ResourceStringTable.ReadString(2245921) + ResourceStringTable.ReadString(2246042);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246157);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246270) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    lcQuery = lcQuery + lcWherestringGrp + lcLClientstr + lcPerPoastring + ResourceStringTable.ReadString(2231744);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2231769) + ResourceStringTable.ReadString(2246337) + ResourceStringTable.ReadString(2246428) + ResourceStringTable.ReadString(387132);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246485) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246546);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246621) + tdPoadate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(664570);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(2246694) + ResourceStringTable.ReadString(313858) + ResourceStringTable.ReadString(2232375) + ResourceStringTable.ReadString(2232432);
                    lcQuery = lcQuery + ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(2232485) + ResourceStringTable.ReadString(2232550);
                }

                // Runs the finished query on the shared connection. The adapter is stored on
                // loVelmera.moDataadapter, replacing any earlier one, and Fill adds the result
                // columns and rows to lodataTable.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(lodataTable);

                int lnEntityType = 1;

                // Gets the client lookup used for party names, passing entity type 1, the field
                // name "unique_client", the session id and tcBackend. The call reports through
                // loVelmera.gcErrormessage, which replaces the status text.
                DataTable lodtClientMaster = loCytarel.getIsinmaster(lnEntityType, tnDatasessionid, "unique_client", String.Empty, String.Empty, tcBackend, 1, loVelmera);

                // Only a status starting with "OK" continues. Otherwise the connection is closed
                // and null is returned, and the message set by getIsinmaster stays in
                // gcErrormessage for the caller.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "OK")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // For each result row, the lookup rows whose Unique_client equals the row's
                // CLIENTCODE are found. The name is taken from a matching row with PARTYTYPE 1,
                // and when several match, the last one wins. For matches with PARTYTYPE 2 then 1,
                // the type-1 name is used. With no match, or no type-1 match, PARTYNAME becomes an
                // empty string. Each Select scans the whole lookup table, so the cost grows with
                // rows times lookup size.
                for (int lnRowCtr = 0; lnRowCtr <= lodataTable.Rows.Count - 1; lnRowCtr++)
                {
                    DataRow[] dr = lodtClientMaster.Select("Unique_client = '" + lodataTable.Rows[lnRowCtr]["CLIENTCODE"] + "'");
                    string lcPartyname = string.Empty;

                    if (dr.Length > 0)
                    {
                        for (int ln = 0; ln <= dr.Length - 1; ln++)
                        {
                            if (Convert.ToInt32(dr[ln]["PARTYTYPE"]) == 1)
                            {
                                lcPartyname = Convert.ToString(dr[ln]["PARTYNAME"]);
                            }
                        }
                    }

                    // Overwrites PARTYNAME with the name found or with an empty string. The query
                    // therefore has to return a writable PARTYNAME column, and any exception
                    // raised here is handled by the catch block.
                    lodataTable.Rows[lnRowCtr]["PARTYNAME"] = lcPartyname;

                }

                // On success the status becomes "OK: " plus the row count. For 25 rows that is
                // "OK: 25", and an empty result still returns an empty table with "OK: 0". The
                // connection is closed before the table is returned.
                loVelmera.gcErrormessage = "OK: " + lodataTable.Rows.Count.ToString();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return lodataTable;

             }
             catch (Exception ex)
             {
                 // Pulls location text out of the stack trace when it contains "0x" followed by
                 // eight characters at a position after the start. The text kept begins six
                 // characters past the first "+", which skips the "+" and the five characters
                 // after it. Otherwise lcStackTrace stays empty and the message ends at "Line
                 // No:".
                 string lcStackTrace = string.Empty;
                 if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @"0x........"))
                 {
                     if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"0x........").Index > 0)
                     {
                         lcStackTrace = ex.StackTrace.Substring(ex.StackTrace.IndexOf("+", 0) + 6);
                     }
                 }

                 // The message begins with "ERROR : " so callers can tell it apart from "OK: n".
                 // It holds the exception text and, after a newline, this method's name and the
                 // extracted stack fragment.
                 loVelmera.gcErrormessage = "ERROR : " + ex.Message + System.Environment.NewLine + "Error Trap On : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "-> Line No:" + lcStackTrace;

                 if (loVelmera.gcConn.State == ConnectionState.Open)
                 {
                     loVelmera.gcConn.Close();
                 }

                 // Writes the log after the connection is closed. gcUserid and gcLoginipaddress
                 // are joined with no separator, and lcQuery holds whatever part of the SQL was
                 // built before the failure.
                 loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcQuery);


                 return null;
             }
        }

        /// <summary>
        /// Reads firmcode, accode, scripcode and tranrdate from ldlimitbal_tmp for the current
        /// firm, one transaction date and the login returned by Loginoperatorfilter. Unlike
        /// getStockacrosscategories, it does not check the connection first and does not close it
        /// on success. Only the catch block closes it, so on the success path the caller manages
        /// the connection.
        /// </summary>
        public DataTable getStockLimitDetails(DateTime tdTransactionDate,Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, Cytarel.branomex loCytarel)
        {
            DataTable lodataTable = new DataTable();
            string lcQuery = string.Empty;

            try
            {

                // The date is written as "dd/MMM/yyyy" with InvariantCulture and read back with
                // Oracle's 'DD/MON/YYYY'. The two formats match as day, three-letter English month
                // and four-digit year, whatever the machine's culture. The LOGINID value comes
                // from loVelmera.Loginoperatorfilter("", "", 1, true) and is placed in quotes
                // without escaping.
                lcQuery = " select firmcode,accode,scripcode,tranrdate from ldlimitbal_tmp where firmcode = '" + loVelmera.gcFirmnumber + "'  and tranrdate = to_date('" + tdTransactionDate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/MON/YYYY') and LOGINID = '"+loVelmera.Loginoperatorfilter("", "", 1, true) + "'";


                /**Filling the primary datatable **/

                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(lodataTable);


                // An empty result still returns the empty table, not null, with the resource
                // 2259108 message in place of "OK". Callers have to check gcErrormessage, not just
                // test the returned table for null.
                if (lodataTable.Rows.Count <= 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2259108);
                }
                else
                {
                    loVelmera.gcErrormessage = "OK: " + lodataTable.Rows.Count.ToString();
                }
                return lodataTable;

            }
            catch (Exception ex)
            {
                // Extracts the stack fragment with the same "0x" and "+" rule as
                // getStockacrosscategories, so both methods produce messages in one format.
                string lcStackTrace = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @"0x........"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"0x........").Index > 0)
                    {
                        lcStackTrace = ex.StackTrace.Substring(ex.StackTrace.IndexOf("+", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = "ERROR : " + ex.Message + System.Environment.NewLine + "Error Trap On : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "-> Line No:" + lcStackTrace;

                // This is the only place this method closes the connection, and it closes it
                // before logging.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Logs the method name, stack trace, message, firm, user id joined with IP, and
                // the query text, then returns null so callers can tell failure apart from the
                // empty-table case.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcQuery);

                return null;
            }
        }

    }
}
