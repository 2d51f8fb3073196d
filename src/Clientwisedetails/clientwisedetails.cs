/*
 * Builds and runs read-only Oracle queries for client-wise report data: branch client counts,
 * branch and zone masters, client master details, exchange-segment settings, brokerage and bank
 * details, ISIN lists and scrip-ISIN pairs. Every public method takes a Velmera.branomex object
 * whose open connection gcConn it uses. It fills a DataTable through that object's moDataadapter
 * and reports the outcome in its gcErrormessage field, which is the only status channel besides a
 * null return. Each method first checks that the connection is open and that the process is not
 * 32-bit on a 64-bit OS. It then builds a firm filter, either an IN-list from Getfirm or the
 * single firm in gcFirmnumber, and appends it to hand-built SQL. Most methods close the shared
 * connection before returning, so a caller must reopen it before the next call.
 */
using System;
using System.Linq;
using Oracle.DataAccess.Client;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using AldeRia;
using Getfirm;
using Microsoft.VisualBasic;

namespace Clientwisedetails
{
    /// <summary>
    /// Stateless report-query helper: it keeps no fields, so all state flows through the
    /// Velmera.branomex argument (connection, firm number, financial year, adapter and status
    /// message).
    /// </summary>
    public class clientwisedetails
    {
        public clientwisedetails() { }
        /// <summary>
        /// Returns one row per firm and branch with total, non-custody and custody client counts.
        /// Unlike the other queries it returns null, not an empty table, when nothing matches.
        /// </summary>
        public DataTable getbranchdetail(Velmera.branomex loVelmera, string tcFirmFilter, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                // Precondition: the caller must open gcConn first. This early exit returns null
                // without closing anything, and gcErrormessage tells the caller which failure
                // happened.
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused with its own message, and the
                // connection is closed before returning null.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                // When tnIgnorefirm is 1 the query covers every firm that Getfirmlist returns for
                // this session; any other value restricts it to gcFirmnumber alone.
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // Single quotes are removed from the firm list before it goes inside IN ( ...
                    // ), so the codes appear there as bare values. The filter starts with AND
                    // because it is spliced in after the last join condition of the WHERE clause.
                    lcFirmFilter = @" AND Cldbf_acct.firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    // The single-firm value is passed through Sqlquote, which doubles embedded
                    // quotes before it is wrapped in quotes.
                    lcFirmFilter = lcFirmFilter + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // Joins accounts to branch, party and firm masters, keeping only master rows
                // current today: Eff_Fr_Dt < SYSDATE and Eff_To_Dt+1 > SYSDATE, so a row whose end
                // date is today still counts until midnight. The Decode sums split the count:
                // three clients flagged NO, YES, NO give Clients 3, WCClient 2, Custodyclient 1. A
                // client with any other value is counted only in Clients.
                lcSqlQuery = @" SELECT  Distinct Cldbf_acct.firm_cd Trn_Firmcd,
     g.Firm_Name Firm_Name1,
     Pqr_Acct_b.Branch_Name Trn_BranchName,
     COUNT(Cldbf_acct.Branch_Cd) Clients,
     Sum(Decode(custodyclient , 'NO',1,0) ) WCClient,
     Sum(Decode(custodyclient , 'YES',1,0) ) Custodyclient from Cldbf_acct,
     Pqr_Acct_b,
     Party_mst,
     Mstapp.Mst_Firm g
     WHERE Cldbf_acct.Branch_Cd  = Pqr_Acct_b.Acc_Code 
     AND Pqr_Acct_b.Eff_Fr_Dt             < SYSDATE
     AND Pqr_Acct_b.Eff_To_Dt+1           > SYSDATE
     AND Party_mst.Acc_Cd                 = Cldbf_acct.Cl_Code 
     AND Party_mst.Eff_Fr_Dt              < SYSDATE
     AND Party_mst.Eff_To_Dt+1            > SYSDATE
     AND g.Firm_Cd                       = Cldbf_acct.Firm_Cd " + lcFirmFilter + @"
     GROUP BY  Cldbf_acct.firm_cd,
     g.Firm_Name,
     Pqr_Acct_b.Branch_Name
     ORDER BY  Cldbf_acct.firm_cd ";
                // The adapter is stored on loVelmera, replacing whatever adapter an earlier call
                // left there, so the caller can see the last one used.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty result is reported as no records found and returned as null, with the
                // connection closed first.
                if (loDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_NO_RECORDS_FOUND;
                    if ((loVelmera.gcConn.State == ConnectionState.Open))
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // On success gcErrormessage holds the record-found constant followed by the row
                // count, for example the constant then "12" for twelve rows.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                // ToTable copies the default view into a new table; no filter or sort is set on
                // the view here, so the copy carries the same rows in query order.
                return loDatatable.DefaultView.ToTable(); ;
            }
            catch (Exception loError)
            {
                // Failure path: all exceptions inside the try, including Oracle errors from Fill,
                // end here and the method returns null.
                string lcStackTrace = string.Empty;
                // The location tail is taken only when the stack trace contains "line" followed by
                // digits, and that match is not at the very start of the trace. Otherwise
                // lcStackTrace stays empty.
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        // Keeps the text that starts six characters past the first "line" in the
                        // trace.
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                // The message has the form "Error : <message>", a newline, two literal backslashes
                // (this is a verbatim string), then the method name, "--" and the location tail.
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                // The log entry carries the SQL text built so far; if the failure came before the
                // query was assigned, that text is empty.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Lists the branch and zone master rows with their Invisible and Exchdisplay flags for the
        /// selected firms, ordered by firm and zone.
        /// </summary>
        public DataTable getclzonedetail(Velmera.branomex loVelmera, string tcFirmFilter, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                // Same firm choice as in getbranchdetail, but here the filter opens the WHERE
                // clause itself.
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // This filter must begin with WHERE because the query text right after it adds
                    // the firm join with AND; reordering the two would break the SQL.
                    lcFirmFilter = @" WHERE Pqr_Cm_Master.Firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" WHERE Pqr_Cm_Master.Firm_Cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // The inner select joins Pqr_Cm_Master to the firm master only through the firm
                // filter and the trailing AND condition. The outer select renames columns to the
                // Trn_ names the report expects, and sorts on the Trn_Zonecd alias.
                lcSqlQuery = @" SELECT firm_cd  Trn_Firmcd,
 Firm_Name Firm_Name1,
 Zone_code Trn_Zonecd,
 branch_cd Trn_Branchcd,
 branch_name Trn_BranchName,
 Invisible,
 Exchdisplay

FROM
 (SELECT Pqr_Cm_Master.firm_cd ,
   g.FirmName Firm_Name,
   Pqr_Cm_Master.indcd Zone_code,
   Pqr_Cm_Master.branch_cd,
   Pqr_Cm_Master.branch_name,
   Pqr_Cm_Master.Invisible,
   Pqr_Cm_Master.Exchdisplay
   
  FROM Pqr_Cm_Master ,
  Mstapp.Mst_Firm G  " + lcFirmFilter +
@" AND G.Firm_Cd = Pqr_Cm_Master.Firm_Cd ) tClient
 
ORDER  BY firm_cd, Trn_Zonecd ";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // Unlike getbranchdetail, zero rows still count as success here: the message shows
                // a count of 0 and an empty table is returned.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loError)
            {
                // Error handling mirrors getbranchdetail: a message with the method name and
                // location tail, a log entry with the query text, the connection closed, and a
                // null result.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Lists zone, region and head codes with their names from Pqr_Zn_Master for the selected
        /// firms, sorted by firm, zone, region and head.
        /// </summary>
        public DataTable getclregiondetail(Velmera.branomex loVelmera, string tcFirmFilter, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // WHERE-led filter, as in getclzonedetail, because the firm join follows with
                    // AND.
                    lcFirmFilter = @" WHERE Pqr_Zn_Master.Firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" WHERE Pqr_Zn_Master.Firm_Cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // Region columns are exposed under the Trn_Brancd and Trn_Brandesc aliases, and
                // head columns under Trn_Hocd and Trn_Hodesc. Code that reads the result must use
                // these aliases, not the table's own column names.
                lcSqlQuery = @" SELECT firm_cd  Trn_Firmcd,
 Firm_Name Firm_Name1,                                                        
 Zone_Cd Trn_Zonecd,                                                               
 Zone_Name Trn_ZoneName,                                                                   
 Region_Cd Trn_Brancd,                                        
 Region_Name Trn_Brandesc,                                                        
 Head_Cd Trn_Hocd,                                                            
 Head_Name Trn_Hodesc
 
  FROM
 (SELECT Pqr_Zn_Master.firm_cd ,
   g.FirmName Firm_Name,
   Pqr_Zn_Master.Zone_Cd,
   Pqr_Zn_Master.Zone_Name,
   Pqr_Zn_Master.Region_Cd,
   Pqr_Zn_Master.Region_Name,
   Pqr_Zn_Master.Head_Cd,
   Pqr_Zn_Master.Head_Name
   
  FROM Pqr_Zn_Master,
  Mstapp.Mst_Firm G  " + lcFirmFilter +
 @" AND G.Firm_Cd = Pqr_Zn_Master.Firm_Cd )tZOne
  ORDER BY firm_cd, Zone_Cd, Region_Cd, Head_Cd ";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // Zero rows give an empty table with a count of 0 in the message, not a null.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loError)
            {
                // Same failure handling as the other queries; the caller sees null and reads
                // gcErrormessage for the reason.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns full client master rows: address, contacts, bank, UCC and PAN data and flag
        /// columns. It first validates a named client through loaldeRia, then queries either one
        /// client or all clients of the selected firms. loaldeRia is used only for that validation
        /// call.
        /// </summary>
        public DataTable getclmastdetail(Velmera.branomex loVelmera, AldeRia.branomex loaldeRia, int tnEntireclient, string tcClientcode,
        string tcFirmFilter,DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            DataTable loDatatableclient;
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                // Validation runs whenever a client code is given, whatever tnEntireclient is; a
                // blank or null code skips it.
                if (!(string.IsNullOrWhiteSpace(tcClientcode)))
                {
                    loDatatableclient = new DataTable();
                    // The client condition is passed to getClientlisttable as ready-made WHERE
                    // text, with the code quote-doubled by Sqlquote.
                    loDatatableclient = loaldeRia.getClientlisttable(17, 1, "", "", " WHERE Party_mst.Acc_Cd = '" + Sqlquote(tcClientcode) + "'", "", "", loVelmera);
                    // getClientlisttable reports through the same gcErrormessage field; unless it
                    // starts with "OK" that message is left in place for the caller, the
                    // connection is closed and null is returned.
                    if (loVelmera.gcErrormessage.Substring(0, 2) != "OK")
                    {
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                    // A valid call that finds no client replaces the message with "No clients
                    // found for <code> code." and returns null.
                    if (loDatatableclient.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = @"No clients found for " + tcClientcode + " " + @"code.";
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                // Firm filter is built as in getbranchdetail, with a leading AND, and is appended
                // after the join below.
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    lcFirmFilter = @" AND Cldbf_acct.firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // T1 gathers one row per client with derived text columns. Company_Art joins a
                // label for each Company_Mst flag set to 'Y'; every label but the first begins
                // with a comma, so tds and gst set gives ",TDS,GST", while derivativetrtd and tds
                // set gives "Trading Done with Derivatives,TDS". Categorystatus is 'Promoter' only
                // when categorycd is '01' and the firm equals consst.code, which makes the string
                // '01P'. AutoClosingDone checks Tranpennotsynchorised, then selfclosing, then
                // promoterclosing, and otherwise gives 'Auto Closing'. date10 is blanked when it
                // is null or a fixed sentinel date.
                lcSqlQuery = @"WITH T1 AS
             (SELECT DISTINCT cln_cd Cl_Code,
                      Cl_Name,
                      Cldbf_Addr.Addr1,
                      Cldbf_Addr.Addr2,
                      Cldbf_Addr.Addr3,
                      Film.Firm_Name, 
                      Regn_No, 
                      Firm_Mst.Addr1 FirmAddr1, 
                      Firm_Mst.Addr2 FirmAddr2, 
                      Firm_Mst.Addr3 FirmAddr3, 
                      Firm_Mst.City FirmCity, 
                      Firm_Mst.State FirmState, 
                      Firm_Mst.ExSeg, 
                      decode(Company_Mst.derivativetrtd,'Y','Trading Done with Derivatives','') ||  
                        decode(Company_Mst.comparbrokmethod,'Y',',Compare Brokerage Method','') ||  
                        decode(Company_Mst.tds,'Y',',TDS','') ||  
                        decode(Company_Mst.spot_cash_itt,'Y',',Spot Cash ITT','') ||  
                        decode(Company_Mst.gst,'Y',',GST','') ||  
                        decode(Company_Mst.contclclientallowd,'Y',',Contract closing of clients allowed','') ||  
                        decode(Company_Mst.commoditytrtd,'Y',',Commodity traded','') ||  
                        decode(Company_Mst.custodyproc,'Y',',Custody Process','') ||  
                        decode(Company_Mst.fortgttradein,'Y',',Authorised for trading in scrips from Toutout list','') ||  
                        decode(Company_Mst.lockinperiod,'Y',',Lockin Period ','') ||  
                        decode(Company_Mst.maxlockinday,'Y',',Maximum Days of Lockindays','') ||  
                        decode(Company_Mst.dpyamentdone,'Y',',DP Payment Done','') ||  
                        decode(Company_Mst.epiinsptrallw,'Y',',EPI Inspection of Trade Allowed','') ||  
                        decode(Company_Mst.onlyselfclints,'Y',',Self Clients Only','') ||  
                        decode(Company_Mst.closedashare_isin_regdoffice,'Y',',Closed Share Transfer Registrar and Transfer agents are less than the prescribed limit a SEBI Circluar','') ||  
                        decode(Company_Mst.commisionrettodn,'Y',',Commision retained to Continuing on SEBI circular dated 17TH November 2005','') ||  
                        decode(Company_Mst.transwithoutpan,'Y',',Transactions without pan information','') AS Company_Art,  
                      decode(cldbf.SubBroker,'NO','NO','YES') SubBroker,  
                      decode(decode(Company_Mst.Firm_Cd ,alt_rgn.code ,1,0),1,'YES','NO') as TAYN,  
                      Firm_Mst.WebSite,  
                      Firm_Mst.State ,  
                      decode(cldbf.Instructionexch,NULL,'NO','YES') Instructionexch,  
                      decode(cldbf.instructionsp,NULL,'NO','YES') instructionsp,  
                      decode(cldbf.instructioncm,NULL,'NO','YES') instructioncm,  
                      decode(cldbf.exettd,'NO','NO','YES') exettd,  
                      decode(cldbf.categorycd||decode(company_mst.firm_cd ,consst.code ,'P',''),'01P','Promoter','') Categorystatus,  
                      decode(style.Tranpennotsynchorised,'Y','Transaction Penetration date is not synchronised with Contract Closing Date',decode(style.selfclosing,'Y','Self Closing',decode(style.promoterclosing,'Y','Promoter Closing','Auto Closing'))) AutoClosingDone,  
                      cldbf.FathHusfname ,  
                      decode(cldbf.date10,NULL,'',decode(cldbf.date10,TO_DATE('01/01/1950','DD/MM/YYYY'),'',cldbf.date10)) date10,  
                      cldbf.name2  
                 from Cldbf_Acct cldbf,
                      Party_mst,
                      Party_Addr Cldbf_Addr,
                      Cldbf_General,
                      Party_Uccdetails Uccdetails,
                      Style,
                      Company_Mst,
                      alt_rgn,
                      Consst Consst,
                      Mstapp.Mst_Firm Film,
                      Firm_Mst ,
                      Pqr_Acct_b,
                      Pqr_Cm_Master  
                WHERE cldbf.cl_code = Party_mst.Acc_Cd 
                  AND cldbf.cl_code = Cldbf_General.party_code (+) 
                  AND Party_mst.Eff_Fr_Dt < SYSDATE
                  AND Party_mst.Eff_To_Dt+1 > SYSDATE
                  AND Party_Addr.Acc_Cd (+) = Party_mst.Acc_Cd 
                  AND Uccdetails.Party_Code (+) = Party_mst.Acc_Cd 
                  AND Uccdetails.Eff_Fr_Dt (+) < SYSDATE
                  AND Uccdetails.Eff_To_Dt (+)+1 > SYSDATE
                  AND Style.Firm_cd (+) = Cldbf.firm_cd 
                  AND Style.branch_cd (+) = Cldbf.branch_cd 
                  AND Cldbf.firm_cd = Company_Mst.Firm_cd 
                  AND alt_rgn.effdt_fr (+) = '01-Jul-2022' 
                  AND Consst.get_start_date (+) < SYSDATE 
                  AND Consst.get_end_date (+)+1 > SYSDATE 
                  AND Consst.OBJ_ID (+) = '3' 
                  AND Consst.OPERATIONCAT (+) = 'PROMOTOR' 
                  AND Film.Firm_Cd = Cldbf.Firm_Cd 
                  AND Firm_Mst.Firm_cd = Company_Mst.Firm_cd 
                  AND Pqr_Acct_b.Acc_Code = cldbf.branch_cd 
                  AND Pqr_Cm_Master.Firm_Cd = cldbf.Firm_Cd AND Pqr_Cm_Master.branch_cd = Cldbf.tcode  AND Pqr_Cm_Master.branch_cd = Pqr_Acct_b.Acc_Code 
                  AND Pqr_Acct_b.Eff_Fr_Dt < SYSDATE 
                  AND Pqr_Acct_b.Eff_To_Dt+1 > SYSDATE
                ORDER BY cldbf.cl_code) 
                SELECT  cldbf.firm_cd Trn_Firmcd,
                              Film.FirmName1,
                              cldbf.branch_cd Branch_cd,
                              cldbf.cl_code Cl_code,
                              Party_mst.l_name Cl_name,
                              Cldbf_Addr.btype_ind||'-'||Cldbf_Addr.ccountry Trn_Addtype,
                              Cldbf_Addr.Add1,
                              Cldbf_Addr.Add2,
                              Cldbf_Addr.Add3,
                              Cldbf_Addr.City1 City ,
                              Cldbf_Addr.Pin Pincode,
                              Cldbf_Addr.state1 State1,
                              Cldbf_Addr.nationality ,
                              Party_mst.Tel,
                              Party_mst.Tel_Mob,
                              Cldbf_Addr.Fax Fax1,
                              Party_mst.Email,
                              Party_mst.Website_Add,
                              Cldbf_General.MSEI_memb_no,
                              Cldbf_General.USE2_memb_no,
                              Cldbf_General.kya_sr_no,
                              Party_mst.Bank_Name Party_BankName,Party_mst.Ac_nmbr Party_AcNmbr,Party_mst.br_name Party_BrName,Party_mst.br_add1 Party_Branch_Add,
                              Uccdetails.uccid,
                              Uccdetails.pan_number,
                              cldbf.SubBroker,         
                              cldbf.Instructionexch Instructionexch,
                              cldbf.instructionsp Instructionsp,
                              cldbf.instructioncm instructioncm,
                              cldbf.exettd exettd,
                              cldbf.categorycd Categorystatus,
                              Cldbf_General.account_no Account_No,
                              Cldbf_General.feedtype Broker_Type,
                              cldbf.user_id Creater_ID,
                              cldbf.FathHusfname ,
                              cldbf.date10,
                              cldbf.name2  ";
                // The schema name is built from the financial year, so a gnFinancialyear of 2023
                // reads Dealmkrp2023.FirmMaster. No WHERE is written after this join, so the firm
                // filter and the optional client condition that follow extend its ON clause.
                lcSqlQuery = lcSqlQuery + @"
                          FROM T1 LEFT OUTER JOIN Dealmkrp" + loVelmera.gnFinancialyear + @".FirmMaster Film ON T1.Firm_Cd = Film.Firm_Cd " + lcFirmFilter;
                // tnEntireclient of 0 limits the result to tcClientcode; any other value leaves
                // every client.
                if (tnEntireclient.Equals(0))
                {
                    lcSqlQuery = lcSqlQuery + @" AND T1.Cl_Code = '" + Sqlquote(tcClientcode) + @"'";
                }
                // Ordering is applied last, after all conditions, so any new condition must be
                // appended before this line.
                lcSqlQuery = lcSqlQuery + @" 
                          ORDER  BY Cl_code  ";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // Success is reported the same way as in the sibling queries, and an empty table
                // is a valid result.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loError)
            {
                // Same failure handling as the other queries; the logged SQL shows how far the
                // query was assembled.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns exchange-segment settings per client account: tax, insurance, brokerage scheme
        /// and mode, client type and fee-type descriptions. Only accounts whose brokerage scheme
        /// overlaps the requested date range are kept, optionally narrowed to one exchange and one
        /// client.
        /// </summary>
        public DataTable getclExchsegmentdetail(Velmera.branomex loVelmera, int tnEntireclient, string tcClientcode,
        string tcFirmFilter, DateTime tdStartdate, DateTime tdEnddate,int tnEntireExch, string tcExchange, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // The firm filter built here is appended near the end of the query, after the
                    // financial-year condition.
                    lcFirmFilter = @" AND Cldbf_acct.firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }


                // The SELECT exposes Trade_Brokerage_mode three times under different aliases
                // (Trn_BrokMode, TradeBrokerageMode, TradeBrokagemode). Renaming or dropping one
                // could break report fields bound to that alias.
                lcSqlQuery = @"  SELECT  Cldbf_acct.Branch_Cd Trn_Branchcd,
Cldbf_acct.firm_cd Trn_Firmcd,
Cldbf_acct.Cl_Code Trn_Client,
exch.Exchange_Name Trn_Exchangecd,
Exch.Exchange_Cd Trn_Exchcode,
Cldbf_acct.TCode Trn_Entity,
dp.CLIENT_TYPE DP_Clienttype,
Cldbf_Acct.Service_Tax ServiceTax,
Cldbf_acct.service_tax_type ServiceTaxTypeCD,
STiss.Service_Tax_Type ServiceTaxType, 
Cldbf_acct.insurance_chrg_type InsuranceChargeType, 
IChtype.IChargeType ICType, 
Cldbf_acct.insurance_Perc InsurancePerc, 
Cldbf_acct.Ins_Upto InsuranceUpto, 
Cldbf_acct.Sebi_Tax SEBITax, 
Cldbf_acct.Brok_App_Id BrokerApplicable, 
Cldbf_acct.Brok_Sch_Fr_Dt BrokerageSchFromDt, 
Cldbf_acct.Brok_Sch_Tot_Dt BrokerSchToDt, 
Cldbf_acct.Stt_Applicable STTApp, 
Cldbf_acct.Client_Type ClientType, 
Cclientty.Client_Type ClientTypeDesc,
Cldbf_acct.Exp_Dt_Date Expirydt, 
Cldbf_acct.Minimum_Brok_App_AMC MinBroagreeAmc, 
Cldbf_acct.ExAccGrpCd EXACTGRPCD,
Cldbf_acct.Trade_Brokerage_mode Trn_BrokMode, 
Cldbf_acct.Trade_Brokerage_mode TradeBrokerageMode, 
tradebrmode.Trade_Brok_Mode Trn_BrokModedesc,
Cldbf_acct.branch_cd Branch_cd, 
Cldbf_acct.tcode Tcode,
Cldbf_acct.cl_code Cl_Code,
Cldbf_acct.Trade_Brokerage_mode TradeBrokagemode,
Cldbf_acct.user_id Creater_ID,
party_Mst.l_name Cl_name, 
Cldbf_Addr.Add1 Add1,
Cldbf_Addr.Add2 Add2,
Cldbf_Addr.Add3 Add3,
Cldbf_Addr.City1 City, 
Cldbf_Addr.Pin Pincode,
Cldbf_Addr.state1 State1,
party_mst.Tel Tel,
party_mst.Tel_Mob,
Cldbf_Addr.Fax1 Fax1,
party_mst.EMail EMail,
party_mst.Website_Add WebsiteAdd,
Party_mst.Party_pan_gir_no Pannumber,
Party_mst.Party_pan_Gir_Date PanGirDate,
Cldbf_General.feedtype ID,
Cldbf_General.feedtype Brokerfeedtype,
abc.descrip Trn_Brokfeeddesc,
Cldbf_General.account_no Account_No,
g.Firm_Name Firm_Name1,
Pqr_Acct_b.Branch_Name

                FROM A,
                     Pqr_Acct_b,
Exch,
abc abc,
g, 
Party_General Cldbf_General,
Cldbf_Acct,
Party_mst,
Party_Addr Cldbf_Addr,
Abcparam cclientty,
Abcparam iChtype,
Abcparam stiss,
Abcparam tradebrmode
WHERE Cldbf_acct.cl_code = Cldbf_General.party_code (+)
AND Cldbf_Acct.Branch_Cd = g.FirmCode ";
                // This single-firm condition is added whatever tnIgnorefirm is; the lcFirmFilter
                // appended later adds to it and does not replace it.
                lcSqlQuery = lcSqlQuery + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'";
                lcSqlQuery = lcSqlQuery + @"
AND Cldbf_acct.Branch_Cd = Pqr_Acct_b.Acc_Code ";
                // Both dates are formatted with the invariant culture so month names stay in
                // English and match TO_DATE 'DD-MON-YYYY' under any UI culture.
                lcSqlQuery = lcSqlQuery + @"
AND Cldbf_acct.Brok_Sch_Tot_Dt >= TO_DATE('" + tdStartdate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','DD-MON-YYYY')";
                // Together with the previous condition this keeps schemes that overlap the report
                // range, including its last day: for a range of day 1 to day 10, a scheme from day
                // 10 to day 20 passes, since day 10 is before day 10 + 1 and day 20 is on or after
                // day 1.
                lcSqlQuery = lcSqlQuery + @"
AND Cldbf_acct.Brok_Sch_Fr_Dt < TO_DATE('" + tdEnddate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + @"','DD-MON-YYYY')+1";
                // The (+) marks make address, exchange, fee-type and client-type lookups optional,
                // so a missing lookup row leaves nulls instead of dropping the account. The fee
                // type maps '0' to '0' and every other value, null included, to '1' before the
                // BROKFEE lookup.
                lcSqlQuery = lcSqlQuery + @"
AND Pqr_Acct_b.Eff_Fr_Dt  < SYSDATE
AND Pqr_Acct_b.Eff_To_Dt+1 > SYSDATE
AND party_mst.Acc_Cd = Cldbf_Acct.Cl_Code AND party_mst.Eff_Fr_Dt < SYSDATE AND party_mst.Eff_To_Dt+1 > SYSDATE
AND Cldbf_Addr.Acc_Cd (+) = party_mst.Acc_Cd AND Cldbf_Addr.Eff_Fr_Dt (+) < SYSDATE AND Cldbf_Addr.Eff_To_Dt (+)+1 > SYSDATE
AND Cldbf_acct.Exp_Dt_Date < SYSDATE
AND Exch.Exchange_Cd(+) = Cldbf_acct.Exc_Cd
AND Exch.Exchange_Cd(+) = A.Exchange_Cd
AND abc.paramtname(+) = 'BROKFEE' 
AND decode(Cldbf_General.feedtype,'0','0','1') = abc.paramvalue(+) 
AND cclientty.paramvalue (+) = decode(Cldbf_acct.Client_Type,'','0',Cldbf_acct.Client_Type) 
AND cclientty.paramtname (+) = 'CLIENTTYPE' ";
                // A second, separate firm condition on the firm master, again built from
                // gcFirmnumber with quote doubling.
                lcSqlQuery = lcSqlQuery + @"
AND g.Firm_Cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'";
                // These lookups carry no (+), so an account without a matching insurance type,
                // service-tax type or trade-brokerage mode row is left out of the result.
                lcSqlQuery = lcSqlQuery + @"
AND iCharge_Code = Cldbf_acct.insurance_chrg_type 
AND iChtype.paramtname = 'INSTYPE' 
AND Stiss.Service_Tax_Code = Cldbf_acct.service_tax_type 
AND Stiss.Service_Tax_type = 'STTYPE' 
AND tradebrmode.Trade_Brok_Mode = Cldbf_acct.Trade_Brokerage_mode 
AND tradebrmode.Trade_Brok_Type = 'TBMODE' 
AND g.Firm_Cd = Cldbf_Acct.Firm_Cd(+) 
AND Exch.Eff_Fr_Dt < SYSDATE
AND Exch.Eff_To_Dt+1 >= SYSDATE
AND A.Eff_Fr_Dt < SYSDATE
AND A.Eff_To_Dt+1 >= SYSDATE
AND abc.Eff_Fr_Dt(+) < SYSDATE
AND abc.Eff_To_Dt(+)+1 >= SYSDATE
AND cclientty.Eff_Fr_Dt(+) < SYSDATE 
AND cclientty.Eff_To_Dt(+)+1 >= SYSDATE
AND iChtype.Eff_Fr_Dt < SYSDATE
AND iChtype.ICEff_To_Dt+1 >= SYSDATE 
AND Stiss.Eff_Fr_Dt < SYSDATE
AND Stiss.Eff_To_Dt+1 >= SYSDATE ";

                // tnEntireExch of 0 restricts the result to the exchange code in tcExchange; any
                // other value keeps all exchanges.
                if (tnEntireExch.Equals(0))
                {
                    lcSqlQuery = lcSqlQuery +@" AND Cldbf_acct.Exc_Cd = '" + Sqlquote(tcExchange) + @"'";
                }
                lcSqlQuery = lcSqlQuery + @"
AND tradebrmode.Eff_Fr_Dt < SYSDATE
AND tradebrmode.Eff_To_Dt+1 >= SYSDATE";
                // The financial year is inserted as is, without quotes, followed by the firm
                // filter.
                lcSqlQuery = lcSqlQuery + @" AND Cldbf_acct.Fin_Year = " + loVelmera.gnFinancialyear + @" " + lcFirmFilter;
                // Client restriction uses the same 0-means-one-client rule as tnEntireclient in
                // the other methods.
                if (tnEntireclient.Equals(0))
                {
                    lcSqlQuery = lcSqlQuery +@" AND Cldbf_acct.cl_code = '" + Sqlquote(tcClientcode) + @"'";
                }
                // Rows come sorted by exchange, branch, client and tcode, which a report grouping
                // on those keys relies on.
                lcSqlQuery = lcSqlQuery +@" ORDER BY Cldbf_acct.Exc_Cd, Cldbf_acct.Branch_Cd, Cldbf_acct.Cl_Code, Cldbf_acct.tcode";


                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty table with a zero count is a normal result here.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loError)
            {
                // Failure handling matches the other queries and closes the connection before
                // returning null.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the brokerage master rows per client account with their type name and rate, for
        /// accounts past Exp_Dt_Date, optionally for one client.
        /// </summary>
        public DataTable getclientBrdetail(Velmera.branomex loVelmera, int tnEntireclient, string tcClientcode, string tcFirmFilter,
        DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // The filter starts with AND and is appended after the client condition, just
                    // before ORDER BY.
                    lcFirmFilter = @" AND Cldbf_acct.firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }
                // Party_mst and the branch master are matched on their current effective rows.
                // Brmast.br_type must match a Brtyp code without (+), so a brokerage row with an
                // unknown type drops out.
                lcSqlQuery = @" SELECT  Cldbf_acct.Branch_Cd Trn_Branchcd,
Cldbf_acct.firm_cd Trn_Firmcd,
Cldbf_acct.Cl_Code Trn_Client,
Cldbf_acct.TCode Trn_Entity,
Brmast.Br_Type BrType, 
Brtyp.Br_Typ_Name BrTypeName, 
Brmast.Br_Cd BrCd,
Brmast.Br_name BrName, 
Brmast.Apply_Min_Brok ApMinbrok,
n_brok Trn_Frate,
Cldbf_acct.branch_cd Branch_cd, 
Cldbf_acct.tcode Tcode,
Cldbf_acct.cl_code Cl_Code,
Cldbf_acct.user_id Creater_ID,
Party_mst.l_name Cl_name,
g.Firm_Name Firm_Name1,
Pqr_Acct_b.Branch_Name
 FROM
Party_Br_Mast Brmast,
Party_Br_Type Brtyp,
Party_General Cldbf_General,
Cldbf_Acct,
Party_mst,
Pqr_Acct_b,
Mstapp.Mst_Firm g
WHERE Cldbf_acct.cl_code = Cldbf_General.party_code (+) 
AND g.Firm_Cd = Cldbf_acct.Firm_Cd AND Party_mst.Acc_Cd (+) = Cldbf_Acct.Cl_Code 
AND Cldbf_Acct.Cl_Code = Brmast.Party_Code 
AND Cldbf_acct.Branch_Cd = Pqr_Acct_b.Acc_Code 
AND Pqr_Acct_b.Eff_Fr_Dt  < SYSDATE
AND Pqr_Acct_b.Eff_To_Dt+1 > SYSDATE 
AND Brmast.Party_Code(+) = Cldbf_Acct.Cl_Code 
AND party_mst.Eff_Fr_Dt (+) < SYSDATE 
AND party_mst.Eff_To_Dt (+)+1 > SYSDATE 
AND Cldbf_acct.Exp_Dt_Date < SYSDATE
AND Brmast.br_type = Brtyp.br_cd
";
                // Single-client restriction applies only when tnEntireclient is 0.
                if (tnEntireclient.Equals(0))
                {
                    lcSqlQuery = lcSqlQuery +@" AND Cldbf_acct.cl_code = '" + Sqlquote(tcClientcode) + @"'";
                }
                // Appended after the optional client condition; both begin with AND, so their
                // order does not change the result.
                lcSqlQuery = lcSqlQuery + @" " + lcFirmFilter;
                lcSqlQuery = lcSqlQuery +@" ORDER BY Cldbf_acct.branch_cd, Cldbf_acct.Cl_Code ";

                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // Success sets the usual count message. This path returns without closing gcConn,
                // so the connection is still open for the caller.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                return loDatatable;

            }
            catch (Exception loError)
            {
                // On failure, unlike on success, the connection is closed.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns bank account rows per client from Cldbf_bankdet with optional Bank_Upd details
        /// matched on MICR number, for accounts past Exp_Dt_Date and in the current financial year.
        /// </summary>
        public DataTable getclientbankdet(Velmera.branomex loVelmera, int tnEntireclient, string tcClientcode, string tcFirmFilter,
        DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            DataTable loDatatable = new DataTable();
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // Leading-AND filter, appended after the financial-year condition.
                    lcFirmFilter = @" AND Cldbf_acct.firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" AND Cldbf_acct.firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // definalbank is a constant 'Y' on every row. Bank_Upd is joined with (+) on the
                // MICR number, so a bank account with no matching bank row still appears with a
                // null bank name and code.
                lcSqlQuery = @" SELECT  Cldbf_acct.Branch_Cd Trn_Branchcd,
Cldbf_acct.firm_cd Trn_Firmcd,
Cldbf_acct.Cl_Code Trn_Client,
Cldbf_acct.TCode Trn_Entity,
a.Party_Code Trn_BankClientcd,
b.BANK_NAME Trn_Bankname,
a.MICR_No Trn_micrcd,
a.Bank_Acct_No Trn_Bankacctno,
a.Bank_Acct_Type Trn_Bankacctype,
'Y' definalbank,
a.MICR_No MICRNo, 
b.Bank_Code BankCode, 
a.Other_Bank_Ac_No BankAccNo, 
a.Other_Bank_Ac_Type BankAccType, 
a.Def_Acc_Flag DefAccFlag, 
a.User_ID CloseDate,
b.BANK_NAME BankName, 
b.Ac_Cd AccCode ,
party_mst.l_name Cl_name,
g.Firm_Name Firm_Name1,
Pqr_Acct_b.Branch_Name
 FROM 
Cldbf_bankdet a, 
Bank_Upd b, 
Party_General Cldbf_General,
Cldbf_Acct,
Party_mst,
Pqr_Acct_b,
Mstapp.Mst_Firm g
WHERE Cldbf_acct.cl_code = Cldbf_General.party_code (+) 
AND g.Firm_Cd = Cldbf_acct.Firm_Cd AND Party_mst.Acc_Cd (+) = Cldbf_Acct.Cl_Code 
AND Cldbf_Acct.Cl_Code = a.Party_Code 
AND Cldbf_Acct.Branch_Cd = Pqr_Acct_b.Acc_Code 
AND Pqr_Acct_b.Eff_Fr_Dt (+) < SYSDATE
AND Pqr_Acct_b.Eff_To_Dt (+)+1 > SYSDATE
AND b.Ac_Cd(+) = a.MICR_No 
AND party_mst.Eff_Fr_Dt (+) < SYSDATE
AND party_mst.Eff_To_Dt (+)+1 > SYSDATE
AND Cldbf_acct.Exp_Dt_Date < SYSDATE";
                // Restricts to tcClientcode when tnEntireclient is 0.
                if (tnEntireclient.Equals(0))
                {
                    lcSqlQuery = lcSqlQuery +@" AND Cldbf_acct.cl_code = '" + Sqlquote(tcClientcode) + @"'";
                }
                // The year is written unquoted, then the firm filter.
                lcSqlQuery = lcSqlQuery + @" AND Cldbf_acct.Fin_Year = " + loVelmera.gnFinancialyear + @" " + lcFirmFilter;
                // Within each branch and client, rows are sorted by Def_Acc_Flag descending, which
                // fixes the order in which a client's bank accounts appear.
                lcSqlQuery = lcSqlQuery +@" ORDER BY Cldbf_acct.branch_cd,Cldbf_acct.Cl_Code,a.Def_Acc_Flag desc ";


                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // As in getclientBrdetail, success returns with gcConn still open.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception loError)
            {
                // The failure path closes the connection and returns null.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the distinct non-null ISIN codes and descriptions for the selected firms, sorted
        /// by ISIN.
        /// </summary>
        public DataTable getIsinnast(Velmera.branomex loVelmera, string tcFirmFilter, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            DataTable loDatatable = new DataTable();
            try
            {
                if ((loVelmera.gcConn.State != ConnectionState.Open))
                {
                    loVelmera.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        loVelmera.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((loVelmera.gcConn.State == ConnectionState.Open))
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(loVelmera);
                    // WHERE-led filter, because the query adds "AND ISIN IS NOT NULL" straight
                    // after it.
                    lcFirmFilter = " WHERE " + @" firm_cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + " WHERE firm_cd = '" + Sqlquote(loVelmera.gcFirmnumber) + @"'"; ;
                }

                // DISTINCT applies to the code and description pair, so one ISIN with two
                // different descriptions gives two rows.
                lcSqlQuery = @"SELECT DISTINCT ISIN isin_cd,ISIN_Desc isin_desc
FROM T
"+ lcFirmFilter+@"
AND ISIN IS NOT NULL
ORDER BY ISIN ";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty table is returned as success with a zero count.
                loVelmera.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return loDatatable;
               }
            catch (Exception loError)
            {
                // Same failure handling as the other queries.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((loVelmera.gcConn.State == ConnectionState.Open))
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Runs caller-built SQL: the query opens a subquery, writes the financial year, then the
        /// text in tcMainstring, then the firm filter, and returns the distinct Scrip_Cd and ISIN
        /// pairs. Note the lowercase-mixed parameter name lovelmeRa here.
        /// </summary>
        public DataTable getScripVardetail(Velmera.branomex lovelmeRa, string tcMainstring, int tnIgnorefirm)
        {
            string lcSqlQuery = string.Empty;
            DataTable loDatatable = new DataTable();
            string lcfirmlist = string.Empty;
            string lcFirmFilter = string.Empty;
            try
            {
                if ((lovelmeRa.gcConn.State != ConnectionState.Open))
                {
                    lovelmeRa.gcErrormessage = CommonConstants.CON_CONNECTION_OPEN_FAIL;
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!(Environment.Is64BitProcess))
                    {
                        lovelmeRa.gcErrormessage = CommonConstants.CON_REPORT_CLICK_ISSUE;
                        if ((lovelmeRa.gcConn.State == ConnectionState.Open))
                        {
                            lovelmeRa.gcConn.Close();
                        }
                        return null;
                    }

                }
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();
                    lcfirmlist = loGetfirm.Getfirmlist(lovelmeRa);
                    // The filter opens with WHERE, so it must follow text in tcMainstring that has
                    // no WHERE of its own at that level.
                    lcFirmFilter = @" WHERE Firm_Cd IN ( " + lcfirmlist.Replace("'", "") + " ) ";
                }
                else
                {
                    lcFirmFilter = lcFirmFilter + @" WHERE  Firm_Cd = '" + Sqlquote(lovelmeRa.gcFirmnumber) + @"'"; ;
                }
                // The opening parenthesis is not closed in this text, so tcMainstring must supply
                // the rest of the inner query, including its closing parenthesis. tcMainstring is
                // inserted as is, with no quoting.
                lcSqlQuery = @"
 SELECT DISTINCT Scrip_Cd,ISIN
FROM
(
" + lovelmeRa.gnFinancialyear + @" " + tcMainstring + lcFirmFilter;
                lovelmeRa.moDataadapter = new OracleDataAdapter(lcSqlQuery, lovelmeRa.gcConn);
                lovelmeRa.moDataadapter.Fill(loDatatable);

                // Success sets the count message, closes the connection and returns the table,
                // which may be empty.
                lovelmeRa.gcErrormessage = CommonConstants.CON_RECORD_FOUND + loDatatable.Rows.Count.ToString();
                if ((lovelmeRa.gcConn.State == ConnectionState.Open))
                {
                    lovelmeRa.gcConn.Close();
                }
                return loDatatable;
            }
            catch (Exception loError)
            {
                // Failure handling as elsewhere; the logged SQL includes the caller's tcMainstring
                // text.
                string lcStackTrace = string.Empty;
                if (Regex.IsMatch(loError.StackTrace, @"line\s(\d+)"))
                {

                    if (Regex.Match(loError.StackTrace, @"line\s(\d+)").Index > 0)
                    {
                        lcStackTrace = loError.StackTrace.Substring(loError.StackTrace.IndexOf(@"line", 0) + 6);
                    }
                }
                lovelmeRa.gcErrormessage = @"Error : " + loError.Message + Environment.NewLine + @"\\" + System.Reflection.MethodBase.GetCurrentMethod().Name + @"--" + lcStackTrace;
                lovelmeRa.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loError.StackTrace, lovelmeRa.gcErrormessage, "", CommonConstants.CON_REPORT_SELECTION_ERROR, lcSqlQuery);
                if ((lovelmeRa.gcConn.State == ConnectionState.Open))
                {
                    lovelmeRa.gcConn.Close();
                }
                return null;
            }
        }
        /// <summary>
        /// Quotes a value for use inside a single-quoted SQL literal by doubling each single quote:
        /// AB'C becomes AB''C. Null passes through as null, and string concatenation then adds
        /// nothing, so the literal becomes ''.
        /// </summary>
        private static string Sqlquote(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
