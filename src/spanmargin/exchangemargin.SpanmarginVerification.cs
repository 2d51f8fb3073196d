/*
 * Builds and runs two Oracle reporting queries over margin data for a firm and a date range, and
 * returns each result as a DataTable, or null on failure. Both public methods follow the same
 * pattern. They check that the connection held by the passed object is already open and that a
 * 32-bit process is not running on a 64-bit OS. They then concatenate the SQL text, fill a table
 * through an adapter stored back on that object, and report status or error text through its
 * gcErrormessage. The verification query also narrows rows by branch or by a party mapping chosen
 * from flags on the passed object. On a caught exception the connection is closed, so the caller
 * must reopen it before the next call.
 */
using System;
using Oracle.DataAccess.Client;
using System.Data;
using System.Text.RegularExpressions;
using Velmera;
using System.Reflection;


namespace spanmargin
{
    public partial class exchangemargin
    {
        /// <summary>
        /// Returns margin totals per day, party, run, exchange and segment, plus several derived
        /// requirement columns. The caller opens loVelmera.gcConn beforehand and reads
        /// gcErrormessage afterwards, which holds either a row-count message or the error text.
        /// </summary>
        public DataTable getSpanmarginVerification(DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection, branomex loVelmera)
        {
            // Declared outside the try so the catch can pass the partly or fully built SQL to the
            // error log.
            string lcSqlstrnew = "";


            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    // The lone case always matches, so any connection state other than Open
                    // returns null with this message and leaves the connection untouched.
                    switch (true)
                    {
                        case true:
                            loVelmera.gcErrormessage = "Database Connection failed which is required for the operation.";
                            return null;
                    }
                };

                // Only a 32-bit process on a 64-bit OS is rejected; on a 32-bit OS the check
                // passes. Unlike the closed-connection check above, this path closes the
                // connection before returning null.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "This utility required running from 64-bit client.";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }
                }

                // Both fragments stay empty unless the branch id starts with "H" and is not
                // exactly "HO", so every other id gets no branch or party restriction.
                String lcSubbranchho = "";
                String lcSubbranchcode = "";


                if (loVelmera.gcBranchid.Substring(0, 1) == "H")
                {
                    if (loVelmera.gcBranchid != "HO")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            // Builds an IN list from gaSubbranchho. When the entry after the
                            // current one is blank, the parenthesis is closed and the loop ends.
                            // For entries "B1","B2","" the result is " And A.Branchcode In
                            // ('B1','B2')".
                            int i;
                            lcSubbranchho += " And A.Branchcode In (";
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcSubbranchho = lcSubbranchho + "'" + SqlText(loVelmera.gaSubbranchho[i]) + "'";
                                if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[i + 1].Trim() != String.Empty)
                                        lcSubbranchho += ",";
                                    else
                                    { lcSubbranchho += ")"; break; }
                                }
                            }

                            // The party filter is added only when at least one of these flags is
                            // 1. When several are set, the first match in the if-chain below wins,
                            // in this order: family, sub-family, dealer, current dealer, cross
                            // dealer, team leader, introducer, and relationship last.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                                || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // Clauses are joined with " or 1=1", and SQL binds AND tighter
                                // than OR, so each code forms its own "1=1 and Partycode In (...)"
                                // alternative. For codes "X","Y","" with the family flag, this
                                // reads " And (1=1 and A.Partycode In (... 'X') or 1=1 and
                                // A.Partycode In (... 'Y'))", so a party mapped to either code
                                // passes.
                                lcSubbranchcode += " And (1=1";
                                for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
                                {

                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In ( Select Partycode From citrus_usr.vw_Familypartymap where branch_Code='" + SqlText(loVelmera.gaSubbranchcode[i]) + "' )";
                                    }

                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In ( Select Partycode From msajag.Vw_Subfamilypartymap where branch_Code='" + SqlText(loVelmera.gaSubbranchcode[i]) + "' )";
                                    }

                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In (Select Partycode From citrus_usr.vw_dealerpartymap where Sub_Broker='" + SqlText(loVelmera.gaSubbranchcode[i]) + "')";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In (Select Distinct Clientid From msajag.fin_brkage_Exceptions where Branchcode  ='" + SqlText(loVelmera.gaSubbranchcode[i]) + "')";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Lets a party through when it is found either in the
                                        // exception list or in the dealer mapping for the same
                                        // code.
                                        lcSubbranchcode = lcSubbranchcode + @" and  (A.Partycode In (Select Distinct Clientid From msajag.fin_brkage_Exceptions where Branchcode  ='" + SqlText(loVelmera.gaSubbranchcode[i]) + @"') or A.Partycode In (Select Partycode From citrus_usr.vw_dealerpartymap where Sub_broker='" + SqlText(loVelmera.gaSubbranchcode[i]) + "'))";
                                    }

                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In (Select Partycode   From citrus_usr.Vw_Teamleaderpartymap Where  Branch_cd ='" + SqlText(loVelmera.gaSubbranchcode[i]) + "')";

                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In (Select Partycode From citrus_usr.vw_introducerpartymap Where Branch_Cd ='" + SqlText(loVelmera.gaSubbranchcode[i]) + "')";
                                    }
                                    else
                                    {
                                        // Reached when none of the earlier flags is 1, which,
                                        // given the outer condition, means the relationship flag
                                        // is set.
                                        lcSubbranchcode = lcSubbranchcode + @" and  A.Partycode In (Select Distinct Party_Code From citrus_usr.vw_relationshippartymap Where Maintainer  ='" + SqlText(loVelmera.gaSubbranchcode[i]) + "')";
                                    }
                                    // Same blank-sentinel rule as the branch list: a blank next
                                    // entry closes the group and ends the loop.
                                    if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[i + 1].Trim() != String.Empty)
                                            lcSubbranchcode += " or 1=1";
                                        else
                                        { lcSubbranchcode += ")"; break; }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the sub-HO setting, the query is limited to the single
                            // gcBranchcode.
                            lcSubbranchho = " And A.Branchcode In ('" + SqlText(loVelmera.gcBranchcode) + "')";
                        }
                    }
                }
                // Fill below creates the columns from the query result, so the table starts with
                // no schema.
                DataTable sqldtView = new DataTable();

                // Rebuilding Summarydate through DD, MM and YYYY text drops any time of day, so
                // the output column is a plain date. The 'D' literal tags every row of this
                // dataset.
                lcSqlstrnew += "Select 'D' as Dataset, to_date(Trim(to_char(A.Summarydate,'DD'))" +
                    "|| '/' ||Trim(to_char(A.Summarydate,'MM')) ||'/' || Trim(to_char(A.Summarydate,'YYYY')),'DD/MM/YYYY') as Summarydate,";
                lcSqlstrnew += "A.Party_Code as Partycode, A.Branchcode as Branchcode,";
                lcSqlstrnew += "A.Run_No as Runno,trim(b.Exchange) as Exchange,trim(b.Segment) as Segment, F.Filename as Spanfilename";
                lcSqlstrnew += ",Sum(A.Total_Requirement) as Totalrequirement";
                lcSqlstrnew += ",Sum(A.Adhoc_Initial) as Adhocinitialmargin,Sum(A.Adhoc_VaR) as Adhocvarmargin,Sum(Adhoc_Premium) as Adhocpremiummargin,";
                lcSqlstrnew += "Sum(A.Adhoc_Cr_Total) as Adhoctotalmargin, Sum(A.Additional_Margin) as Additionalmargin, ";
                lcSqlstrnew += "Sum(A.Full_Physical_Requirement) as Bracketdiffampadjustment, ";
                // Nmcdpercentage is a correlated subquery over margin_net for the row's party, not
                // an aggregate of the joined rows.
                lcSqlstrnew += "Sum(A.Total_Requirement + a.pendingadhoc) as Totamount, (select sum(netdueamount) from msajag.margin_net where partycode=A.Party_code) as Nmcdpercentage, Sum(A.Full_Physical_Requirement) as FullphysicalRequirement, ";
                lcSqlstrnew += "Sum(A.Non_Full_Physical_Requirement) as NonfullphysicalRequirement, ";
                lcSqlstrnew += "Sum(A.Total_Physical_Requirement) as TotalphysicalRequirement, ";
                // Totalreqrd is 0 when the summed spread credit is 0. Otherwise it adds
                // additional, initial, VaR and premium margins, adds the size of a negative spread
                // credit or the whole of a positive one, and subtracts the non-full-physical
                // requirement. Example: 10 + 100 + 20 + 5 with spread -50 and non-full-physical 15
                // gives 135 + 50 - 15 = 170.
                lcSqlstrnew += "(case when sum(A.SpreadCredit)=0 Then 0 else (sum(A.Additional_Margin) + sum(Go_Initial_Margin) + sum(Go_VaR_Margin) + sum(Go_Premium_Margin) -  (case when sum(A.SpreadCredit)<0 Then sum(A.SpreadCredit) else 0 end)  - sum(A.Non_Full_Physical_Requirement)) + (case when sum(A.SpreadCredit)>0 Then sum(A.SpreadCredit) else 0 end) End) as Totalreqrd ";
                lcSqlstrnew += ", A.T1_Dummy as T1DummyAmount,SpreadCredit as spreadccdt,Sum(A.Go_Initial_Margin) as Exinitialmargin, ";
                lcSqlstrnew += "Sum(A.Go_VaR_Margin) as Exvarmargin, Sum(A.Go_Premium_Margin) as Exrequiredpremium";
                lcSqlstrnew += ", Sum(A.Go_Cr_Total) as Extotalmargin";
                lcSqlstrnew += ", Sum(A.Curr_Liq_Gross_Credits) as Totgrosscreditavl ";
                lcSqlstrnew += ", Sum(A.Delv_Mark_To_Market) as Totcredirretmtmgrosscashcomm ";
                lcSqlstrnew += ", Sum(A.Withdrawal_Amt) as Postnetintermsoftcammarkup ";
                lcSqlstrnew += ",sum(A.SPANPartoff90per) as Span3_on_7_3per,  sum(A.ExtremeLossMargin) as ELM";
                // These three exposure columns count only rows with CollapseMarginFlag = 1; other
                // rows add 0.
                lcSqlstrnew += ",sum(case when A.CollapseMarginFlag=1 Then PhyTenderedpartoff1per else 0 end) as PhyRequiredElmExposure ";
                lcSqlstrnew += ",sum(case when A.CollapseMarginFlag=1 Then DelTenderedpartoff2per else 0 end) as DelRequiredElmExposure ";
                lcSqlstrnew += ",sum(case when A.CollapseMarginFlag=1 Then Addpartoff1per else 0 end) as AdhocRequiredElmExposure ";
                lcSqlstrnew += ",sum(A.NTPCCPaid) as NtpcCredit  ,sum(A.PendingAdHoc) as PendingAdhoc ";
                // Reports the larger of two values: the summed total requirement plus pending ad
                // hoc, or the row's OrderMargin.
                lcSqlstrnew += ", (CASE WHEN SUM(TOTAL_REQUIREMENT + PendingAdHoc) > OrderMargin THEN SUM(TOTAL_REQUIREMENT + PendingAdHoc) ELSE OrderMargin END) AS OrderMargin";
                lcSqlstrnew += ",A.credits as OwnCredit,A.CollapseMarginFlag";
                lcSqlstrnew += ",";
                // SPANVarExpRequirement starts from the Totalreqrd formula when spread credit is
                // negative. Otherwise it takes exchange initial and VaR margins net of the t2
                // NSECM figures, plus premium and any positive spread. Extreme loss margin is
                // added only for NSX rows whose exchange premium exceeds the t2 premium.
                lcSqlstrnew += "(case when sum(A.SpreadCredit)<0 Then ";
                lcSqlstrnew += "(sum(A.Additional_Margin) + sum(Go_Initial_Margin) + sum(Go_VaR_Margin) + sum(Go_Premium_Margin) ";
                lcSqlstrnew += "-  (case when sum(A.SpreadCredit)<0 Then sum(A.SpreadCredit) else 0 end)  - sum(A.Non_Full_Physical_Requirement)) + (case      when sum(A.SpreadCredit)>0 Then sum(A.SpreadCredit) else 0 End) ";
                lcSqlstrnew += "Else (case when sum(A.Go_Premium_Margin)>sum(t2.premiumMargin) and b.Exchange='NSX' Then (Sum(A.Go_Initial_Margin - t2.NSECMID) + Sum(A.Go_VaR_Margin-t2.NSECMVarMargin )+Sum(A.Go_Premium_Margin)+ (case when sum(A.SpreadCredit)>0 Then Sum(A.SpreadCredit) else 0 end) + sum(A.ExtremeLossMargin)) ";
                lcSqlstrnew += "Else (Sum(A.Go_Initial_Margin - t2.NSECMID) + Sum(A.Go_VaR_Margin-t2.NSECMVarMargin  ) + Sum(A.Go_Premium_Margin)+ (case when sum(A.SpreadCredit)>0 Then Sum(A.SpreadCredit) else 0 end)) End)";
                // Adds option premium and the order-margin component less pending ad hoc. Example:
                // with requirement plus pending 120, pending 20 and OrderMargin 100, this gives
                // 120 - 20 = 100; with OrderMargin 150 it gives 150 - 20 = 130.
                lcSqlstrnew += " End) + sum(A.OptionPremium) + (CASE WHEN SUM(TOTAL_REQUIREMENT + PendingAdHoc) > OrderMargin THEN ";
                lcSqlstrnew += " SUM(TOTAL_REQUIREMENT + PendingAdHoc) - SUM(PendingAdHoc) ELSE OrderMargin - sum(pendingadhoc) END ) ";
                // Subtracts liquid gross credits plus NTPC paid, counting a negative sum as 0.
                // When CollapseMarginFlag is 0, OptionELM is subtracted as well.
                lcSqlstrnew += "-  (case when A.CollapseMarginFlag=0 then";
                lcSqlstrnew += "(sum(A.OptionELM)+ SUM (CASE WHEN (Curr_Liq_Gross_Credits + nvl(ntpccpaid,0)) > 0 THEN (Curr_Liq_Gross_Credits + nvl(ntpccpaid,0)) ELSE 0 END)) ";
                lcSqlstrnew += "Else SUM (CASE WHEN (Curr_Liq_Gross_Credits + nvl(ntpccpaid,0)) > 0 THEN (Curr_Liq_Gross_Credits + nvl(ntpccpaid,0)) ELSE 0 END) ";
                lcSqlstrnew += " End ) ";
                lcSqlstrnew += "as SPANVarExpRequirement ";
                lcSqlstrnew += "From Msajag.PROCESS_MARGIN_SUMMARY A inner join MSAJAG.ACCBILLVALUEVW_NEW B ON (A.PARTY_CODE = B.PARTYCODE) ";
                // Left join, so Spanfilename is null when no process_run row matches the date, run
                // number, exchange and segment.
                lcSqlstrnew += "LEFT OUTER JOIN (Select Filename, Exchange, Segment, Run_No,Busdate From Msajag.process_run) F on toDate(A.Summarydate) = toDate(F.Busdate) ";
                lcSqlstrnew += "And A.Run_No = F.Run_No and F.Exchange = B.Exchange and F.Segment = B.Segment ";
                // POA is a left join, but the DpMargin_Info inner join below compares against poa
                // columns, so rows without a POA match are dropped in the end.
                lcSqlstrnew += "left outer join (Select Distinct Trunc(A.Start_Date) as Summarydate,B.Exchange, B.Segment, B.Party_Code  From POA_Mapping A ";
                lcSqlstrnew += "Inner Join POA_Segments B on A.Display_Id = B.Display_Id Where A.End_Date is null) POA on trunc(A.Summarydate) = POA.Summarydate ";
                lcSqlstrnew += "And POA.Exchange = Trim(B.Exchange) And POA.Party_Code = Trim(B.Party_Code) ";

                // Only parties with sebi_dp_flag 'S' in Client2 remain.
                lcSqlstrnew += "Inner Join Msajag.Client2 t on t.party_code = a.party_code and t.sebi_dp_flag = 'S' ";
                // The dp row must be active for the firm and financial year, match the POA
                // exchange, segment and party, fall under the two listed exchanges, and have from
                // and to dates that cover the summary date.
                lcSqlstrnew += "Inner Join Msajag.DpMargin_Info dp on dp.firmnumber = '" + SqlText(loVelmera.gcFirmnumber) + "' ";
                lcSqlstrnew += "and dp.fin_year = " + loVelmera.gnFinancialyear + " ";
                lcSqlstrnew += "and dp.dpstatus = 'ACTIVE' And dp.exchange = poa.exchange and dp.segment = poa.segment ";
                lcSqlstrnew += "and dp.clientid=poa.party_code and dp.exchange in('NSE','BSX') ";
                lcSqlstrnew += "and dp.fromdate <= a.summarydate and dp.todate >= a.summarydate ";
                // t1 yields netdueamount per party and create date. It adds hedge initial,
                // exposure and premium margins plus the size of any negative spread credit, then
                // multiplies by 10/100 or 12/100 depending on create_date. Example: 100 + 50 + 10
                // with spread -40 at the 10/100 rate gives 200 * 10 / 100 = 20.
                lcSqlstrnew += "LEFT OUTER JOIN (Select create_date,PARTY_CODE specialparty, ";
                lcSqlstrnew += "(Case When create_date >= '01-apr-2021' Then sum((nvl(HEDGE_INITIAL_MARGIN,0)+ nvl(HEDGE_EXPOSURE_MARGIN,0)+ nvl(HEDGE_PREMIUM_MARGIN,0) ";
                lcSqlstrnew += "-(case when nvl(TOT_SPREAD_CREDIT,0) < 0 Then nvl(TOT_SPREAD_CREDIT,0) Else 0 End))*10/100) Else sum((nvl(HEDGE_INITIAL_MARGIN,0)+ nvl(HEDGE_EXPOSURE_MARGIN,0)+ nvl(HEDGE_PREMIUM_MARGIN,0) ";
                lcSqlstrnew += "-(case when nvl(TOT_SPREAD_CREDIT,0) < 0 Then nvl(TOT_SPREAD_CREDIT,0) Else 0 End))*12/100) End) netdueamount ";
                lcSqlstrnew += "From REP_INITIAL_MARGIN Where Exchange='NSEFO' and Segment='FUTURES' and ";
                lcSqlstrnew += "Acc_Type='P' and Extreme_Loss_Margin > 0 ";
                // Dates are written as day, three-letter English month and four-digit year using
                // the invariant culture, so the text does not depend on the machine's locale;
                // Oracle converts it back to a date.
                lcSqlstrnew += "And CREATE_DATE Between '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' And '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                lcSqlstrnew += "Group by create_date,PARTY_CODE) t1 ";
                lcSqlstrnew += "on A.PARTY_CODE=t1.specialparty and to_date(A.Summarydate)=to_date(t1.create_date) ";

                // t2 sums NSE cash-segment margins per party and business date. Its NSECMID,
                // NSECMVarMargin and premiummargin feed the SPANVarExpRequirement formula.
                lcSqlstrnew += "LEFT OUTER JOIN (Select to_date(business_date) as exbus_date,PARTY_CODE as partycode,sum(premiummargin) premiummargin,sum(TOTAL_MARGIN) as NSECMTotalMargin ";
                lcSqlstrnew += ",sum(INITIAL_MARGIN) as NSECMID,sum(VAR_MARGIN) as NSECMVarMargin ";
                lcSqlstrnew += "From Msajag.crystal_Summary_Nse2cm group by to_date(business_date),PARTY_CODE) t2 on T2.PARTYCODE=A.PARTY_CODE ";
                lcSqlstrnew += "and to_date(A.Summarydate)=to_date(t2.exbus_date) ";

                // The fixed exchange and segment lists, the firm and the date range apply to every
                // row. The branch fragments appended after them each begin with " And".
                lcSqlstrnew += "Where B.Exchange In ('NSX','NSE','BSE','MCD','NCX','NDX','MSE') ";
                lcSqlstrnew += "And B.Segment In ('FNO','CD','CURRENCY','COM','CAPITAL','DEBT') ";
                lcSqlstrnew += "And A.Firmnumber = '" + SqlText(loVelmera.gcFirmnumber) + "' ";
                lcSqlstrnew += "And A.Summarydate Between '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' And '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' ";
                lcSqlstrnew += lcSubbranchho + lcSubbranchcode + "";
                // The grouping keys set the row grain. SpreadCredit, CollapseMarginFlag and
                // OrderMargin are grouped on so they can also appear unaggregated in the select
                // list.
                lcSqlstrnew += "Group By A.Summarydate, A.Party_Code, A.Run_No, A.Branchcode ";
                lcSqlstrnew += ",b.exchange,b.segment,PartyNamee,a.T1_Dummy,F.Filename,A.SpreadCredit,A.CollapseMarginFlag ";
                lcSqlstrnew += ",A.T1_Dummy,Go_Premium_Margin,A.credits,T1_Dummy,curr_Liq_Gross_Credits,t1.netdueamount ";
                lcSqlstrnew += ",NTPCCPaid,OptionELM,OptionPremium,t2.premiummargin,OrderMargin ";
                lcSqlstrnew += " Order By A.Summarydate, A.Party_Code, A.Run_No, A.Branchcode,b.exchange,b.segment, A.PartyNamee ";

                // The adapter is stored on the passed object and replaced on each call.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstrnew, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(sqldtView);
                // On success gcErrormessage carries a row-count message rather than an error, so
                // callers must test the return value for null instead of the message.
                loVelmera.gcErrormessage = "Getting Spanmargin Verification. total record fetched :" + sqldtView.Rows.Count.ToString();
                return sqldtView;
            }
            catch (Exception exc)
            {
                // Takes the number after the first "line " in the stack trace. It stays 0 when the
                // trace has no line information or the match starts at index 0.
                int lnLineno = 0;
                if (Regex.IsMatch(exc.StackTrace, "line [0-9]+"))
                {
                    if (Regex.Match(exc.StackTrace, "line [0-9]+").Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Regex.Match(exc.StackTrace, "line ([0-9]+)").Groups[1].Value);
                    }
                }
                
            // The "Class:" label is followed by the method name obtained through reflection.
            loVelmera.gcErrormessage = "Error: " + exc.Message + Environment.NewLine + "Class: " + MethodBase.GetCurrentMethod().Name + " Line No " + lnLineno;
                // Logs the SQL built so far, so the statement that failed can be inspected.
                loVelmera.WriteToErrorLog("getSpanmarginVerification", exc.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid,lcSqlstrnew);
                // Closing here means later calls return the connection-failed message until the
                // caller reopens gcConn.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }


        /// <summary>
        /// Returns projected margin requirements per party, summary date and run from six
        /// per-segment tables stacked with UNION ALL. Each row is labelled 'Probable' and carries a
        /// fixed exchange label. Connection checks, adapter use and error handling match
        /// getSpanmarginVerification.
        /// </summary>
        public DataTable ProbableSpanmargin(DateTime tdStartdate, DateTime tdEnddate, int tnAngleselection, branomex loVelmera)
        {
            string lcSqlstrnew = "";

      
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (true)
                    {
                        case true:
                            loVelmera.gcErrormessage = "Database Connection failed which is required for the operation.";
                            return null;
                    }
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "This utility required running from 64-bit client.";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                DataTable sqldtView = new DataTable();
                // Escaped once and reused in all six WHERE clauses.
                string lcFirmnumber = SqlText(loVelmera.gcFirmnumber);

                // The first SELECT names the result columns, and every later SELECT must keep the
                // same column count and order. FILENNAME is an empty literal, which Oracle treats
                // as null.
                lcSqlstrnew = "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'Span' AS EXCHANGE,'' AS FILENNAME,SPAN_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_FUTURES A ";
                lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                // Each branch keeps only 'Current' mode rows for the firm and date range whose
                // party has checkowncredit 'Y' in setup_client_info.
                lcSqlstrnew += " WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current' and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "' ";
                // UNION ALL keeps duplicate rows across the branches instead of removing them.
                lcSqlstrnew += "UNION ALL ";
                lcSqlstrnew += "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'NSE' AS  EXCHANGE,'' AS FILENNAME,ECOM_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_COM A ";
               lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                lcSqlstrnew += "WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current'  and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "' ";
                lcSqlstrnew += "UNION ALL ";
                // The remaining four branches add ECOM_POAT and ESPAN_POAT, while the first two
                // branches each read a single column.
                lcSqlstrnew += "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'NSECD' AS EXCHANGE,'' AS FILENNAME,ECOM_POAT+ESPAN_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_CD A ";
                lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                lcSqlstrnew += "WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current'  and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "' ";
                lcSqlstrnew += "UNION ALL ";
                lcSqlstrnew += "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'MCDX' AS  EXCHANGE,'' AS FILENNAME,ECOM_POAT+ESPAN_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_MCD A ";
                lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                lcSqlstrnew += "WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current'  and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "' ";
                lcSqlstrnew += "UNION ALL ";
                lcSqlstrnew += "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'CX9' AS  EXCHANGE,'' AS FILENNAME,ECOM_POAT+ESPAN_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_20XX A ";
                lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                lcSqlstrnew += "WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current'  and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "' ";
                lcSqlstrnew += "UNION ALL ";
                lcSqlstrnew += "SELECT A.PARTY_CODE AS PARTYCODE,A.SUMMARYDATE,'Probable' AS DATASET,RUN_NO AS RUNNO,'NDX' AS  EXCHANGE,'' AS FILENNAME,ECOM_POAT+ESPAN_POAT AS REQUIREDAMOUNT FROM MSAJAG.msaj_process_margin_NDX A ";
                lcSqlstrnew += "inner join msajag.setup_client_info B on A.party_code=B.partycode ";
                lcSqlstrnew += "WHERE A.SUMMARYDATE BETWEEN '" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND '" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' AND A.MODE='Current'  and B.checkowncredit = 'Y' and A.Firmnumber = '" + lcFirmnumber + "'";


                // Any exception from building the adapter or from Fill, such as an Oracle error,
                // goes to the catch below.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstrnew, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(sqldtView);
                // Uses the same row-count status text as the verification query.
                loVelmera.gcErrormessage = "Getting Spanmargin Verification. total record fetched :" + sqldtView.Rows.Count.ToString();
                return sqldtView;
                
            }
            catch (Exception exc)
            {
                // Same line-number extraction as in getSpanmarginVerification.
                int lnLineno = 0;
                if (Regex.IsMatch(exc.StackTrace, "line [0-9]+"))
                {
                    if (Regex.Match(exc.StackTrace, "line [0-9]+").Index > 0)
                    {
                        lnLineno = Convert.ToInt32(Regex.Match(exc.StackTrace, "line ([0-9]+)").Groups[1].Value);
                    }
                }
                
                // The method name from reflection follows the "Class:" label here as well.
                loVelmera.gcErrormessage = "Error: " + exc.Message + Environment.NewLine + "Class: " + MethodBase.GetCurrentMethod().Name + " Line No " + lnLineno;
                loVelmera.WriteToErrorLog("ProbableSpanmargin", exc.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSqlstrnew);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// AB'C becomes AB''C. Null is returned as null and becomes empty text when concatenated.
        /// </summary>
        private static string SqlText(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
