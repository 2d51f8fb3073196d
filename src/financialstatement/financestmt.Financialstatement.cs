/*
 * Builds and runs one Oracle query that returns ledger lines for a financial statement, then
 * reshapes the result into a DataSet. getFinancialstatement first checks that the shared
 * connection on loVelmera is open and that a 64-bit OS is running a 64-bit process. It then turns
 * its date, firm, exchange, branch and sub-branch arguments into SQL fragments. The absolute value
 * of tnAngleselection picks one of three query shapes, and each shape may append a '_P_'
 * prior-period block with union all. After Fill, each non-'_P_' row's ledger code, description and
 * amounts are folded into belvevikcode and those four columns are dropped; status and errors
 * travel back through loVelmera.gcErrormessage, and a null return means failure.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Velmera;
using System.Diagnostics;

namespace financialstatement
{
	public partial class financestmt
	{
        /// <summary>
        /// Returns a DataSet holding one table named datumfinancialstatementtable1, or null when
        /// the connection is closed, the bitness check fails or any exception is thrown. The caller
        /// must open loVelmera.gcConn beforehand; on success it is left open, while the bitness and
        /// exception paths close it. tcMainstring and tcSubstring are appended to the SQL verbatim,
        /// right after the firm clause, with no connector added between them.
        /// </summary>
        public DataSet getFinancialstatement(DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, int tnIgnorestartdate, int tnIgnoreExchange, int tnParticularexchange, string tcExchangecode, int tnParticularbranch, string tcBranchcode, string tcFirmfilter, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch block can log whatever SQL text had been built
            // when the exception occurred.
            string lcCommand = string.Empty;
            string lcStmt;
            string lcStmt1;
            string lcFirmStmt;
            string lcIgnoreExchStmt;
            string lcExchStmt;
            string lcBranchStmt;
            string lcFinancialsorting;
            string lcFinanceview;
            DataSet loDataset;
            DataTable loDatatable = new DataTable();
            string lcLedgercode;
            string lcDescription;
            string lcDebitamount;
            string lcCreditamount;
            int lnSubbrcnt;
            int lnFinancialcnt;
            string lcSubbranchdec = string.Empty;
            string lcFinacialdec = string.Empty;
            try
            {

                // Nothing is closed here because the connection is not open; gcErrormessage
                // carries a short code for the caller to interpret.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "x0007";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is rejected and the connection is closed before
                // returning null; on a 32-bit OS this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "x0205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Each fragment defaults to empty so that any filter not requested adds nothing
                // when the pieces are concatenated into lcCommand below.
                lcStmt = "";
                lcStmt1 = "";
                lcFirmStmt = "";
                lcIgnoreExchStmt = "";
                lcExchStmt = "";
                lcBranchStmt = "";

                // Trimmed so that a padded setting still equals "ORIGINALORDER" when the view is
                // chosen; the comparison stays case-sensitive.
                lcFinancialsorting = loVelmera.gcFinancialsorting.Trim();

                lcFinanceview = null;
                lcLedgercode = "";
                lcDescription = "";
                lcDebitamount = "";
                lcCreditamount = "";


                loDataset = new DataSet();
                loDatatable = new DataTable();
                //fieldnames
                string lcFlddateflightopen = "FLIGHTDT";
                string lcFldDatecontractclose = "CONTRCLSDT";
                string lcFldeffectivedt = "EFFECTIVDT";
                string lcFldexectndate = "EXECUTEDT";
                string lcFldexpdaccountingdt = "EXPACCDT";
                string lcFldofflinecommdate = "OFFLCOMMDT";
                string lcFldonlinecommdate = "ONLCOMDATE";
                string lcFldproducedt = "PRODUCEDT";
                string lcFldreceivingdate = "RECEIVDATE";
                string lcFldtransdate = "TRANSDATE";
                string lcFldallotmentdate = "ALLOTDATE";
                string lcFldflightdutyeffectdate = "DUTYEFDT";
                string lcFldflightenddate = "EFFECTDT";
                string lcFldflightstartdate = "EFFECSTDT";
                string lcFldformoneffdate = "FORM1EFDT";
                // With tnIgnorestartdate == 1 the statement is cumulative: everything on or before
                // tdStartdate, tdEnddate is ignored, lcStmt1 stays empty and no prior-period block
                // is added later.
                if (tnIgnorestartdate == 1)
                {
                    lcStmt = " where (work.transdate <= TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "'))";
                }
                else
                {
                    // Both bounds are inclusive and only the date part of each DateTime is written
                    // with the custom MM/dd/yyyy format, whose slash is the current culture's date
                    // separator.
                    lcStmt = " where (work.transdate >= TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "')) and (work.transdate <= TIMESTAMP('" + tdEnddate.ToString("MM/dd/yyyy") + "'))";
                    // lcStmt1 keeps rows strictly before tdStartdate and is used only by the
                    // prior-period union, which is built only when this branch ran, so it is never
                    // empty where it is used.
                    lcStmt1 = " where (work.transdate < TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "'))";
                }
                // tnIgnorefirmnumber == 0 restricts to the session firm gcFirmnumber; any other
                // value uses tcFirmfilter with each single quote doubled, so ab'c becomes ab''c
                // inside the literal.
                lcFirmStmt = tnIgnorefirmnumber == 0 ? " and (work.firmid='" + loVelmera.gcFirmnumber + "')" : " and (work.firmid='" + tcFirmfilter.Replace("'", "''") + "')";
                if (tnParticularexchange == 1)
                {
                    // Only the value 1 turns the exchange filter on; the code is quoted with
                    // single quotes doubled, like the firm filter.
                    lcExchStmt = " and (work.exchangeid='" + tcExchangecode.Replace("'", "''") + "')";
                }
                if (tnParticularbranch == 1)
                {
                    // Only the value 1 turns the branch filter on, with the same quote doubling.
                    lcBranchStmt = " and (work.branchid='" + tcBranchcode.Replace("'", "''") + "')";
                }
                // When set, a row passes only if all fifteen listed date columns on work equal the
                // 9999-12-31 midnight timestamp.
                if (tnIgnoreExchange == 1)
                {
                    lcIgnoreExchStmt = " and (work." + lcFldDatecontractclose
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFlddateflightopen
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldofflinecommdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldonlinecommdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldproducedt
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldreceivingdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldtransdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldallotmentdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldflightdutyeffectdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldflightenddate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldflightstartdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldexectndate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldformoneffdate
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldeffectivedt
                                     + ")=TIMESTAMP('9999-12-31 00:00:00') and (work." + lcFldexpdaccountingdt
                                     + ")=TIMESTAMP('9999-12-31 00:00:00')";
                }

                // Both are reset on every call and stay empty unless the branch checks below fill
                // them.
                lcSubbranchdec = string.Empty;
                lcFinacialdec = string.Empty;

                // Becomes true for any branch id starting with C other than CMAIN01; the query
                // cases then add fndealercode and belvevikcode conditions and, in cases 3, 8 and
                // 9, a descending last sort key.
                bool llSubBalsheetrequired = false;
                // Substring(0, 1) throws ArgumentOutOfRangeException for an empty gcBranchid,
                // which ends in the catch block and a null return.
                if (loVelmera.gcBranchid.Substring(0, 1) == "C")
                {
                    if (loVelmera.gcBranchid != "CMAIN01")
                    {
                        llSubBalsheetrequired = true;
                        // With gnSubho == 1 the dealer filter is an OR list over gaSubbranchho;
                        // any other value filters on the single gcBranchcode instead.
                        if (loVelmera.gnSubho == 1)
                        {
                            lcSubbranchdec = " and (";
                            // A blank entry ends the list: for entries A, B, blank the loop yields
                            // " and ((fndealercode='A') or (fndealercode='B') or 1=2)", the
                            // always-false 1=2 letting the closing parenthesis follow an or.
                            for (lnSubbrcnt = 0; lnSubbrcnt <= loVelmera.gaSubbranchho.Length - 1; lnSubbrcnt++)
                            {
                                lcSubbranchdec = lcSubbranchdec + "(fndealercode='" + loVelmera.gaSubbranchho[lnSubbrcnt] + "')";
                                // Looks one entry ahead; the closing parenthesis is written only
                                // here, when the next entry is blank.
                                if (lnSubbrcnt + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[(lnSubbrcnt + 1)].Trim() != string.Empty)
                                    {
                                        lcSubbranchdec = lcSubbranchdec + " or ";
                                    }
                                    else
                                    {
                                        lcSubbranchdec = lcSubbranchdec + " or 1=2)";
                                        break;
                                    }
                                }
                            }
                            // The financial filter is built only when at least one of these eight
                            // flags is 1, and only under gnSubho == 1; it follows the same
                            // blank-terminated list pattern over gaSubbranchcode.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                                loVelmera.gnDealerfilter == 1 ||
                                loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lcFinacialdec = lcFinacialdec + "(";
                                for (lnFinancialcnt = 0; lnFinancialcnt <= loVelmera.gaSubbranchcode.Length - 1; lnFinancialcnt++)
                                {
                                    // The first flag set wins in the order gnFamilyfilter,
                                    // gnSubFamilyfilter, gnDealerfilter, gnCurDealerfilter,
                                    // gnCrossdealerfilter, gnTeamleaderfilter, gnIntroducerfilter,
                                    // so every entry of one loop uses the same column.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(firmid='"
                                                + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(f2firmid='"
                                            + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(f3firmid='"
                                         + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(f4firmid='"
                                         + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // This case matches either f3firmid or f8firmid, so each
                                        // entry contributes two OR-ed terms instead of one.
                                        lcFinacialdec = lcFinacialdec + "(f3firmid='"
                                         + loVelmera.gaSubbranchcode[lnFinancialcnt] + "') or (f8firmid='"
                                         + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(f5firmid='"
                                            + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcFinacialdec = lcFinacialdec + "(f9firmid='"
                                            + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }
                                    else
                                    {
                                        // Reached only when gnRelationshipfilter is the sole flag
                                        // set among the eight, since the enclosing if requires one
                                        // of them.
                                        lcFinacialdec = lcFinacialdec + "(intfirmid='"
                                              + loVelmera.gaSubbranchcode[lnFinancialcnt] + "')";
                                    }

                                    // Same look-ahead as the dealer list: codes X, blank under
                                    // gnFamilyfilter give "((firmid='X') or 1=2)".
                                    if (lnFinancialcnt + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[(lnFinancialcnt + 1)].Trim() != string.Empty)
                                        {
                                            lcFinacialdec = lcFinacialdec + " or ";
                                        }
                                        else
                                        {
                                            lcFinacialdec = lcFinacialdec + " or 1=2)";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the sub-branch lists the dealer filter is just this branch's
                            // gcBranchcode, and lcFinacialdec stays empty.
                            lcSubbranchdec = " and (fndealercode='" + loVelmera.gcBranchcode + "')";
                        }
                    }
                }
                // The sign of tnAngleselection does not change which case runs, but the later
                // checks for 9 and 19 compare the raw value, so -9 runs case 9 without forcing the
                // belvevikcode not-null condition.
                int lnStmtreq = Math.Abs(tnAngleselection);
                switch (lnStmtreq)
                {
                    // Cases 3, 8 and 9 keep rows whose balsheetty is D or U and return seven
                    // columns, with no sortcolumn.
                    case 3:
                    case 8:
                    case 9:
                        // Any sorting value other than ORIGINALORDER, including empty, selects the
                        // sorted view; the prior-period block below always reads incmstmtviewall.
                        lcFinanceview = (lcFinancialsorting == "ORIGINALORDER") ? "incmstmtviewall" : "incmstmtviewallsorted";
                        // The order of this select list fixes the positions used by order by
                        // 5,1,2: 1 is ledgercode, 2 ledgername and 5 belvevikcode.
                        lcCommand = lcCommand + "(select ltrim(rtrim(ledgercode)) ledgercode,";
                        lcCommand = lcCommand + "ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH from ";
                        // ledgername comes from ldledgers when a matching ledgercode exists there
                        // and from the view otherwise; ledgerfound records 1 or 0 for the same
                        // test.
                        lcCommand = lcCommand + "(select ledgercode,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then (select ldledgers.ledgername from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) else " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgername end) as ledgername,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then 1 else 0 end) as ledgerfound from " + lcFinanceview;
                        lcCommand = lcCommand + ",work where work.lnref = 1";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".balsheetty in ('D','U')";
                        // Sub-branch users never see rows booked under the CMAIN01 dealer code.
                        if (llSubBalsheetrequired)
                        {
                            lcCommand = lcCommand + " and " + lcFinanceview + ".fndealercode <> 'CMAIN01'";
                        }
                        // Rows whose debit and credit sum to zero are dropped, so a ledger with
                        // 100 debit and -100 credit is excluded just like one with both zero.
                        lcCommand = lcCommand + " and " + lcFinanceview + ".debitamount + " + lcFinanceview + ".creditamount <> 0";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".balsheetty <> 'X'";
                        if (llSubBalsheetrequired)
                        {
                            lcCommand = lcCommand + " and " + lcFinanceview + ".fndealercode is not null";
                        }
                        lcCommand = lcCommand + " and " + lcFinanceview + ".description is not null";
                        // belvevikcode must be present for sub-branch users, when tcMainstring is
                        // non-empty, or when tnAngleselection is exactly 9; the same three-part
                        // test gates lcFinacialdec below.
                        if (llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                        {
                            lcCommand = lcCommand + " and " + lcFinanceview + ".belvevikcode is not null";
                        }
                        // Filters are appended in this order: date range, firm, caller fragments,
                        // ignore-exchange, exchange, sub-branch dealer list, branch; each optional
                        // piece adds nothing when empty.
                        lcCommand = lcCommand + " " + lcStmt + lcFirmStmt;
                        lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                        lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                        lcCommand = lcCommand + ") incmstmt where finyear = " + loVelmera.gnFinancialyear;
                        // The financial filter goes on the outer query, after the inner select is
                        // closed as incmstmt, and only when the belvevikcode test held and the
                        // filter is non-empty.
                        if ((llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9) && !string.IsNullOrEmpty(lcFinacialdec))
                        {
                            lcCommand = lcCommand + " and " + lcFinacialdec;
                        }
                        /* Adding these values for Prior Period Component */
                        if (tnIgnorestartdate == 0)
                        {
                            // The prior-period block reuses the firm, caller, exchange, dealer and
                            // branch fragments but swaps lcStmt for lcStmt1.
                            lcCommand = lcCommand + " union all ";
                            // Every row of this block gets ledgercode '_P_', which is how the loop
                            // after Fill tells it apart; PRIOR_MONTH is 1 for transdate before
                            // tdStartdate, and with lcStmt1 keeping only earlier rows it comes out
                            // 1 here.
                            lcCommand = lcCommand + "(select '_P_' as ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH from (select ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,(case when work.transdate < TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "') then 1 else 0 end) as PRIOR_MONTH";
                            // Unlike the main block, no zero-sum test and no ldledgers name lookup
                            // are applied here.
                            lcCommand = lcCommand + " from incmstmtviewall,work where work.lnref = 1 and incmstmtviewall.balsheetty in ('D','U')";
                            if (llSubBalsheetrequired)
                            {
                                lcCommand = lcCommand + " and incmstmtviewall.fndealercode <> 'CMAIN01'";
                            }
                            lcCommand = lcCommand + " and incmstmtviewall.description is not null";
                            if (llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9)
                            {
                                lcCommand = lcCommand + " and incmstmtviewall.belvevikcode is not null";
                            }
                            lcCommand = lcCommand + " " + lcStmt1 + lcFirmStmt;
                            lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                            lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                            if ((llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 9) && !string.IsNullOrEmpty(lcFinacialdec))
                            {
                                lcCommand = lcCommand + " and " + lcFinacialdec;
                            }
                            lcCommand = lcCommand + ") incmstmtprior)";
                        }
                        // order by 5,1,2 sorts by belvevikcode, then ledgercode, then ledgername;
                        // a desc added for sub-branch users applies only to the last key,
                        // ledgername.
                        lcCommand = lcCommand + ") order by 5,1,2";
                        if (llSubBalsheetrequired)
                        {
                            lcCommand = lcCommand + " desc ";
                        }
                        else
                        {
                            lcCommand = lcCommand + " ";
                        }
                        break;
                    case 13:
                    case 18:
                    case 19:
                        lcFinanceview = (lcFinancialsorting == "ORIGINALORDER") ? "incmstmtviewall" : "incmstmtviewallsorted";
                        lcCommand = lcCommand + "(select ltrim(rtrim(ledgercode)) ledgercode,";
                        lcCommand = lcCommand + "ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH,sortcolumn from ";
                        lcCommand = lcCommand + "(select ledgercode,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then (select ldledgers.ledgername from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) else " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgername end) as ledgername,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then 1 else 0 end) as ledgerfound from " + lcFinanceview;
                        lcCommand = lcCommand + ",work where work.lnref = 1";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".balsheetty in ('I','E')";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".debitamount + " + lcFinanceview + ".creditamount <> 0";
                        // sortcolumn, description and ledgercode must all be non-null in this
                        // shape, and no fndealercode condition is added even for sub-branch users.
                        lcCommand = lcCommand + " and " + lcFinanceview + ".sortcolumn is not null";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".description is not null";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".ledgercode is not null";
                        if (llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                        {
                            lcCommand = lcCommand + " and " + lcFinanceview + ".belvevikcode is not null";
                        }
                        lcCommand = lcCommand + " " + lcStmt + lcFirmStmt;
                        lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                        lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                        lcCommand = lcCommand + ") incmstmt";
                        // The outer filter lists finyear in (year, 0) and then finyear = year, so
                        // only rows of gnFinancialyear remain in the main block; the prior block
                        // keeps only the in list, which also admits finyear 0.
                        lcCommand = lcCommand + " where finyear in (" + loVelmera.gnFinancialyear + ",";
                        lcCommand = lcCommand + " 0)";
                        lcCommand = lcCommand + " and finyear = " + loVelmera.gnFinancialyear;
                        if ((llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19) && !string.IsNullOrEmpty(lcFinacialdec))
                        {
                            lcCommand = lcCommand + " and " + lcFinacialdec;
                        }
                        /* Adding these values for Prior Period Component */
                        if (tnIgnorestartdate == 0)
                        {
                            lcCommand = lcCommand + " union all ";
                            lcCommand = lcCommand + "(select '_P_' as ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH,sortcolumn from (select ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,(case when work.transdate < TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "') then 1 else 0 end) as PRIOR_MONTH";
                            lcCommand = lcCommand + " from incmstmtviewall,work where work.lnref = 1 and incmstmtviewall.balsheetty in ('I','E')";
                            lcCommand = lcCommand + " and incmstmtviewall.description is not null";
                            if (llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19)
                            {
                                lcCommand = lcCommand + " and incmstmtviewall.belvevikcode is not null";
                            }
                            lcCommand = lcCommand + " " + lcStmt1 + lcFirmStmt;
                            lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                            lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                            // Here the prior-period inner select is aliased incmstmt and filtered
                            // by finyear before being wrapped again as incmstmtprior.
                            lcCommand = lcCommand + ") incmstmt";
                            lcCommand = lcCommand + " where finyear in (" + loVelmera.gnFinancialyear + ",";
                            lcCommand = lcCommand + " 0)";
                            if ((llSubBalsheetrequired || !string.IsNullOrEmpty(tcMainstring) || tnAngleselection == 19) && !string.IsNullOrEmpty(lcFinacialdec))
                            {
                                lcCommand = lcCommand + " and " + lcFinacialdec;
                            }
                            lcCommand = lcCommand + ") incmstmtprior)";
                        }
                        // Unlike cases 3, 8 and 9, desc is always appended, so ledgername sorts
                        // descending within each belvevikcode and ledgercode for every user.
                        lcCommand = lcCommand + ") order by 5,1,2";
                        lcCommand = lcCommand + " desc ";
                        break;
                    // Case 23 applies no balsheetty filter, always requires fndealercode, adds
                    // lcFinacialdec whenever it is non-empty without the belvevikcode gating of
                    // the other cases, and never sorts descending.
                    case 23:
                        lcFinanceview = (lcFinancialsorting == "ORIGINALORDER") ? "incmstmtviewall" : "incmstmtviewallsorted";
                        lcCommand = lcCommand + "(select ltrim(rtrim(ledgercode)) ledgercode,";
                        lcCommand = lcCommand + "ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH,sortcolumn from ";
                        lcCommand = lcCommand + "(select ledgercode,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then (select ldledgers.ledgername from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) else " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgername end) as ledgername,(case when (select count(*) from ldledgers where ldledgers.ledgercode = " + lcFinanceview;
                        lcCommand = lcCommand + ".ledgercode) > 0 then 1 else 0 end) as ledgerfound from " + lcFinanceview;
                        lcCommand = lcCommand + ",work where work.lnref = 1";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".debitamount + " + lcFinanceview + ".creditamount <> 0";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".description is not null";
                        lcCommand = lcCommand + " and " + lcFinanceview + ".fndealercode is not null";
                        lcCommand = lcCommand + " " + lcStmt + lcFirmStmt;
                        lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                        lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                        lcCommand = lcCommand + ") incmstmt where finyear = " + loVelmera.gnFinancialyear;
                        lcCommand = lcCommand + (string.IsNullOrEmpty(lcFinacialdec) ? "" : " and " + lcFinacialdec);
                        lcCommand = lcCommand + " and finyear in (" + loVelmera.gnFinancialyear + ",";
                        lcCommand = lcCommand + " 0)";
                        /* Adding these values for Prior Period Component */
                        if (tnIgnorestartdate == 0)
                        {
                            // The prior block for case 23 nests one level deeper, applying the
                            // financial filter and the finyear list to an inner select aliased
                            // incmstmt before the incmstmtprior alias.
                            lcCommand = lcCommand + " union all ";
                            lcCommand = lcCommand + "(select '_P_' as ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,PRIOR_MONTH,sortcolumn from (select ledgercode,ledgername,debitamount,creditamount,belvevikcode,description,(case when work.transdate < TIMESTAMP('" + tdStartdate.ToString("MM/dd/yyyy") + "') then 1 else 0 end) as PRIOR_MONTH";
                            lcCommand = lcCommand + " from incmstmtviewall,work where work.lnref = 1";
                            lcCommand = lcCommand + " and incmstmtviewall.description is not null";
                            lcCommand = lcCommand + " and incmstmtviewall.fndealercode is not null";
                            lcCommand = lcCommand + " " + lcStmt1 + lcFirmStmt;
                            lcCommand = lcCommand + tcMainstring + tcSubstring + lcIgnoreExchStmt;
                            lcCommand = lcCommand + lcExchStmt + lcSubbranchdec + lcBranchStmt;
                            // When lcFinacialdec is empty, the always-true 1=1 keeps the where
                            // clause well formed.
                            lcCommand = lcCommand + ") incmstmt where " + (string.IsNullOrEmpty(lcFinacialdec) ? "1=1" : lcFinacialdec);
                            lcCommand = lcCommand + " and finyear in (" + loVelmera.gnFinancialyear + ",";
                            lcCommand = lcCommand + " 0))";
                            lcCommand = lcCommand + ") incmstmtprior)";
                        }
                        lcCommand = lcCommand + ") order by 5,1,2";
                        lcCommand = lcCommand + " ";
                        break;
                    // Any other absolute value leaves lcCommand empty, and that empty text is
                    // still passed to the adapter below.
                    default:
                        break;
                }
                // The adapter is stored on loVelmera.moDataadapter, replacing any adapter kept
                // there, and runs on the shared connection.
                loVelmera.moDataadapter = new OracleDataAdapter(lcCommand, loVelmera.gcConn);

                // Fill creates the query's columns on the fresh loDatatable; any database error is
                // raised here and handled by the catch block.
                loVelmera.moDataadapter.Fill(loDatatable);
                // Rows whose trimmed ledgercode is '_P_' are left as they are and keep the
                // belvevikcode returned by the database.
                for (int uIndex = 0; uIndex <= loDatatable.Rows.Count - 1; uIndex++)
                {
                    if (Convert.ToString(loDatatable.Rows[uIndex]["ledgercode"]).Trim() != "_P_")
                    {
                        // Convert.ToInt32 throws on a DBNull PRIOR_MONTH, sending the call into
                        // the catch block. Rows flagged 1 pass each field through
                        // TranslateToProperCase with the session id; the others use the raw text.
                        if (Convert.ToInt32(loDatatable.Rows[uIndex]["PRIOR_MONTH"]) == 1)
                        {
                            lcLedgercode = TranslateToProperCase(loDatatable.Rows[uIndex]["ledgercode"].ToString(), tnDatasessionid, loVelmera);
                            lcDescription = TranslateToProperCase(loDatatable.Rows[uIndex]["description"].ToString(), tnDatasessionid, loVelmera);
                            lcDebitamount = TranslateToProperCase(loDatatable.Rows[uIndex]["debitamount"].ToString(), tnDatasessionid, loVelmera);
                            lcCreditamount = TranslateToProperCase(loDatatable.Rows[uIndex]["creditamount"].ToString(), tnDatasessionid, loVelmera);
                        }
                        else
                        {
                            lcLedgercode = Convert.ToString(loDatatable.Rows[uIndex]["ledgercode"]);
                            lcDescription = Convert.ToString(loDatatable.Rows[uIndex]["description"]);
                            lcDebitamount = Convert.ToString(loDatatable.Rows[uIndex]["debitamount"]);
                            lcCreditamount = Convert.ToString(loDatatable.Rows[uIndex]["creditamount"]);
                        }
                        // belvevikcode is overwritten with the four trimmed values, each followed
                        // by a comma; code 4000, description Sales, debit 0 and credit 150 give
                        // "4000,Sales,0,150,".
                        loDatatable.Rows[uIndex]["belvevikcode"] = lcLedgercode.Trim() + "," + lcDescription.Trim() + "," + lcDebitamount.Trim() + "," + lcCreditamount.Trim() + ",";
                    }

                }
                // AcceptChanges marks the edited rows as unchanged before the columns are removed,
                // so the returned table carries no pending modifications.
                loDatatable.AcceptChanges();
                // Each name must match a result column, or Remove throws; afterwards these values
                // survive only inside belvevikcode of non-'_P_' rows.
                loDatatable.Columns.Remove("ledgercode");
                loDatatable.Columns.Remove("description");
                loDatatable.Columns.Remove("debitamount");
                loDatatable.Columns.Remove("creditamount");

                // The table is renamed after being added; callers find it as Tables[0] under
                // datumfinancialstatementtable1.
                loDataset.Tables.Add(loDatatable);
                loDataset.Tables[0].TableName = "datumfinancialstatementtable1";

                // On success gcErrormessage holds a row-count message such as "Number of Records
                // Fetched 12" rather than an error.
                loVelmera.gcErrormessage = "Number of Records Fetched " + loDatatable.Rows.Count;

                return loDataset;
            }


            catch (System.Exception ex)
            {
                // lnLinenumber stays 0 unless the stack trace contains datumcal at a position
                // after its first character.
                int lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "datumcal"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "datumcal").Index > 0)
                    {
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf("datumcal", 0)), "\\d+").Value, out lnLinenumber);
                    }
                }

                // The message combines the exception text, this method's name obtained through
                // reflection, and the parsed line number.
                loVelmera.gcErrormessage = "Error in " + ex.Message + " at module " + System.Reflection.MethodBase.GetCurrentMethod().Name + " in line " + lnLinenumber;
                // The connection is closed on every exception path, so a caller that retries must
                // reopen it first.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs the partial SQL in lcCommand together with the stack trace, the firm
                // number, and the user id joined directly to the login IP address.
                loVelmera.WriteToErrorLog("Datum-financialstatement-datumcal", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcCommand);
                // Callers tell failure apart from an empty result by null versus a DataSet whose
                // table has zero rows.
                return null;
            }
        }
	}
}
