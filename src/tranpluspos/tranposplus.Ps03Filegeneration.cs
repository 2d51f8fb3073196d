/*
 * Builds a CSV position file for one exchange code, book type and minimum settlement number from
 * an Oracle query, and returns the queried rows together with a table of file names. The single
 * method first checks the shared connection and the process bitness, then builds a branch filter
 * and a two-part UNION ALL query whose values are partly inlined as text and partly bound by name.
 * The filled rows are rescaled in place by transaction code and filtered by a buy/sell comparison.
 * Rows that pass are written to the CSV, last row first. The passed object supplies the
 * connection, user settings, error text and the adapter slot, and every exit that finds the
 * connection open closes it. On failure the result is null and the reason is left in the object's
 * error text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Reflection;
using Microsoft.VisualBasic;


using System.Security.Cryptography;

namespace tranpluspos
{
    public partial class tranposplus
    {
        /// <summary>
        /// Returns a DataSet whose first table holds the query rows and whose second holds the
        /// PSVERSIONTYPE file names plus the new CSV path, or null on any failure. tnSettlement is
        /// both the lower bound on settlement numbers and part of the file name. tdCloseoutdate is
        /// an exclusive upper bound on dates and is also emitted as a literal column.
        /// </summary>
        public DataSet Ps03Filegeneration(int tnAngleselection, DateTime tdCloseoutdate, string tcFohavingfilter, string tcExchangecode, string tcBooktypecode, int tnSettlement, string tcFilepath, Velmera.branomex loVelmera)
        {

            // Declared outside the try so the catch block can close a partly written file.
            StreamWriter loSw = null;

            string lcSqlValue = string.Empty;
            // Receives both result tables only on success; every early exit returns null instead.
            DataSet tmpDs = new DataSet();
            string lcFolderpath = default(string);
            DataTable loDt;
            DataTable loDtver;
            string lcFilename = default(string);
            DataRow loDr;
            // Collects every bind variable for the adapter below; the lambda substitutes
            // DBNull.Value for a null value so the parameter carries an explicit database NULL.
            List<OracleParameter> loParameters = new List<OracleParameter>();
            Action<string, object> loAddParameter = (tcName, toValue) => loParameters.Add(new OracleParameter(tcName, toValue ?? DBNull.Value));

            // These hold the converted quantity, settled quantity and turnover of the current row
            // before they are written back into that row.
            double lnQuantity = default(double);
            double lnPurificationquantity = default(double);
            double lnTurnover = default(double);
            Boolean lbWritestring;
            string lcTransactiondate;
            string lcTransactiontype;
            try
            {
                // Nothing is attempted without an open connection; this message is appended to any
                // earlier error text, while the later exits replace it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + Environment.NewLine + "InValid Database Connection";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is refused before any query runs, and the
                // connection is closed; on a 32-bit OS the check is skipped.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Invalid Application, Use x64 Exe file";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }
                // The firm number is inlined as literal text in several SQL fragments and also
                // bound as :pFirmnumber, so both forms compare against the same value.
                var firmNoString = Convert.ToString(loVelmera.gcFirmnumber);

                string lcBranchfilter = string.Empty;
                // A branch restriction applies only when the branch id starts with "1" and is not
                // "1335"; any other id leaves lcBranchfilter empty, so all branches are covered.
                // An empty branch id makes Substring throw, which lands in the outer catch.
                if (loVelmera.gcBranchid.Substring(0, 1) == "1")
                {
                    if (loVelmera.gcBranchid != "1335")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            // Builds an OR group over the sub-branch list, binding each entry as
                            // :pSubbranch0, :pSubbranch1 and so on, and closes the group when the
                            // next entry is blank. Example: {"A","B",""} binds A and B and yields
                            // " and ( GLOBALMAST.BRANCHCODE=:pSubbranch0 or
                            // GLOBALMAST.BRANCHCODE=:pSubbranch1)", then stops.
                            lcBranchfilter = " and (";
                            for (int h = 0; h <= loVelmera.gaSubbranchho.Length - 1; h++)
                            {
                                lcBranchfilter += " GLOBALMAST.BRANCHCODE=:pSubbranch" + h;
                                loAddParameter("pSubbranch" + h, loVelmera.gaSubbranchho[h]);
                                if (h + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[h + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter += " or ";
                                    }
                                    else
                                    {
                                        lcBranchfilter += ")";
                                        break;
                                    }
                                }
                            }
                            // Reached when the list ran to its end without a blank successor, so
                            // the loop never added the closing parenthesis.
                            if (!lcBranchfilter.EndsWith(")"))
                                lcBranchfilter += ")";
                        }
                        else
                        {
                            // Without sub-branches, only the user's own branch code is matched.
                            lcBranchfilter = " and GLOBALMAST.BRANCHCODE=:pBranchcode";
                            loAddParameter("pBranchcode", loVelmera.gcBranchcode);
                        }
                    }
                }

                lcFolderpath = string.Empty;

                // A blank path falls back to the user's temp folder; otherwise the trimmed path is
                // used as given.
                if (tcFilepath.Trim() == "")
                    lcFolderpath = System.IO.Path.GetTempPath();
                else
                    lcFolderpath = tcFilepath.Trim();


                // if selected folder not available, create a folder for us
                if (!System.IO.Directory.Exists(lcFolderpath))
                {
                    // A folder that cannot be created ends the run: the failure is logged with its
                    // stack trace, the connection is closed and null is returned.
                    try
                    {
                        System.IO.Directory.CreateDirectory(lcFolderpath);
                    }
                    catch (Exception eX1)
                    {
                        loVelmera.gcErrormessage = "Invalid path: " + lcFolderpath + Environment.NewLine + "Message: Unable to create new folder";
                        loVelmera.WriteToErrorLog("PS03generation", eX1.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcSqlValue);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }


                }


                loDt = new DataTable();

                lcSqlValue = string.Empty;
                // This is the first half of the UNION ALL: posted rows from GLOBALMAST with mostly
                // constant filler columns. Typecode depends on transaction code, transaction type
                // and settlement number. N/NO/NDP give 17 at settlement 0 and 16 at settlement 1.
                // B/BO/BDP give 07 and 06. T with NT gives 18 and 15, and T with BT gives 08 and
                // 05. Anything else, including settlement numbers above 1, gives 9.
                lcSqlValue += "select 'NEW' as RecordType, 'AOS' as RecordIdentification,";
                lcSqlValue += "(case   when (nvl(GLOBALMAST.transactioncode,' ')='N' or nvl(GLOBALMAST.transactioncode,' ')='NO' or nvl(GLOBALMAST.transactioncode,' ')='NDP') and nvl(GLOBALMAST.settlementnumber,0)=0 then   '17'  when (nvl(GLOBALMAST.transactioncode,' ')='B' or nvl(GLOBALMAST.transactioncode,' ')='BO' or nvl(GLOBALMAST.transactioncode,' ')='BDP') and  nvl(GLOBALMAST.settlementnumber,0)=0 then  '07' ";
                lcSqlValue += " when (nvl(GLOBALMAST.transactioncode,' ')='T' and nvl(GLOBALMAST.transactiontype,' ')='NT') and nvl(GLOBALMAST.settlementnumber,0)=0 then  '18' when (nvl(GLOBALMAST.transactioncode,' ')='T' and nvl(GLOBALMAST.transactiontype,' ')='BT') and nvl(GLOBALMAST.settlementnumber,0)=0 then  '08'";
                lcSqlValue += " when (nvl(GLOBALMAST.transactioncode,' ')='N' or nvl(GLOBALMAST.transactioncode,' ')='NO' or nvl(GLOBALMAST.transactioncode,' ')='NDP') and nvl(GLOBALMAST.settlementnumber,0)=1 then   '16'  when (nvl(GLOBALMAST.transactioncode,' ')='B' or nvl(GLOBALMAST.transactioncode,' ')='BO' or nvl(GLOBALMAST.transactioncode,' ')='BDP') and  nvl(GLOBALMAST.settlementnumber,0)=1 then  '06' ";
                lcSqlValue += " when (nvl(GLOBALMAST.transactioncode,' ')='T' and nvl(GLOBALMAST.transactiontype,' ')='NT') and nvl(GLOBALMAST.settlementnumber,0)=1 then  '15' when (nvl(GLOBALMAST.transactioncode,' ')='T' and nvl(GLOBALMAST.transactiontype,' ')='BT') and nvl(GLOBALMAST.settlementnumber,0)=1 then  '05' else '9' end) as Typecode ";
                lcSqlValue += ",'0' as AccountNumber,";
                lcSqlValue += "'0001' as SellerMemberIdentificationNumber,";
                lcSqlValue += "'200' as SellerMemberBrokingUnit,";
                lcSqlValue += "'0001' as BuyerMemberIdentificationNumber,";
                lcSqlValue += "' 00' as BuyerMemberBrokingUnit,";

                lcSqlValue += " 'HK'  as UserType,";
                lcSqlValue += "'DEMOUSR' as NatureOfSecurityCode,";
                lcSqlValue += "'WHITE' as ApplicationCategoryCode,";
                lcSqlValue += "'WHITE' as HandiCode,";
                lcSqlValue += "' '  as Filler,";
                lcSqlValue += "trim(GLOBALMAST.BOOKCODE) as UCCCode,";
                lcSqlValue += "trim(GLOBALMAST.BOOKTYPE) as NSEBTCode,";
                lcSqlValue += "  to_char(GLOBALMAST.TRANSACTIONDATE, 'dd-MON-yyyy') as TRANSACTIONDATE,";

                lcSqlValue += "'0' as TransactionTime,";

                lcSqlValue += "GLOBALMAST.QUANTITY as QTY, ";
                lcSqlValue += "GLOBALMAST.PQTY_SETT as AVDSQTY, ";

                // A zero rate becomes an empty string, which Oracle treats as NULL, so Price is
                // blank rather than 0.
                lcSqlValue += "(case when GLOBALMAST.RATE=0.0000 then '' else GLOBALMAST.RATE end) as Price,";
                lcSqlValue += "GLOBALMAST.TURNOVER as TNO,";
                lcSqlValue += "'0.00' as MUA,";
                lcSqlValue += "GLOBALMAST.NETCONSIDERATION as NAM,";
                lcSqlValue += "' ' as DF,";
                lcSqlValue += "'        '  as PODF,";
                lcSqlValue += "trim(GLOBALMAST.INSTRUMENTID) as ScripDescription,";
                lcSqlValue += "' '    as ScripTypeCode,";
                // The close-out date is inlined as dd-MM-yyyy text, so every row of this half
                // carries the same value.
                lcSqlValue += "'" + tdCloseoutdate.ToString("dd-MM-yyyy") + "'    as CloseoutSettlementdate,";

                // These three Decode columns are filled only for settlement number 1; settlement 0
                // and any other number give NULL.
                lcSqlValue += "Decode(GLOBALMAST.settlementnumber, 0, '', 1,GLOBALMAST.NETCONSIDERATION, '') as ARM, ";
                lcSqlValue += "Decode(GLOBALMAST.settlementnumber, 0, '', 1, '0000') as IndexofCloseout, ";
                lcSqlValue += "Decode(GLOBALMAST.settlementnumber, 0, '', 1, GLOBALMAST.PQTY_LTH, '') as AQT, ";

                lcSqlValue += "trim(GLOBALMAST.settlementnumber) as SETTNO, ";


                lcSqlValue += "' ' as Filler2,";
                lcSqlValue += "'" + firmNoString + "' as TREDATE,";
                // Transaction code D is reported as BDP; other codes pass through, and a missing
                // code is shown as a single space.
                lcSqlValue += "(case  when nvl(GLOBALMAST.transactioncode,' ')='D' then 'BDP'  else nvl(GLOBALMAST.transactioncode,' ') end) as TRETIME,  ";
                lcSqlValue += "' ' as Filler3,'C' as MUAIND, ";

                // AMF is 0.00 for buyer B and AMOUNTBASIS for every other value, because the S
                // branch, the P branch and the default all return the same column.
                lcSqlValue += "DECODE('B',GLOBALMAST.BUYESELLER,'0.00',DECODE(GLOBALMAST.BUYESELLER,'S',GLOBALMAST.AMOUNTBASIS,DECODE(GLOBALMAST.BUYESELLER,'P',GLOBALMAST.AMOUNTBASIS,GLOBALMAST.AMOUNTBASIS))) as AMF, ";

                lcSqlValue += "'                         ' Filler4, ";
                lcSqlValue += "'    ' Filler5,";
                lcSqlValue += "'YYYB' DPTYPE,";
                lcSqlValue += "'        ' DPID,";
                lcSqlValue += "' ' EXCTM,";
                lcSqlValue += "decode(GLOBALMAST.EXCHANGECODE,'50','NSE',decode(GLOBALMAST.EXCHANGECODE,'01','OTCEI','')) as RECTYPE,";
                lcSqlValue += "'YC' TXN,";
                lcSqlValue += "' ' OSFLAG,";
                lcSqlValue += "' ' FILLER9,";
                lcSqlValue += "'0.000000' EXCPRATE,1 as EXCPCURRENCY,1 as EXCHCURRENCY,";
                lcSqlValue += "' ' SEBIREGNNONSEBIFIIS,' ' CATOFFIINRESPARTI,' ' STATEOFFIINRESPARTI,' ' APPROVALID, ' ' OTHERINFOOFFII,";
                // The related instruction's form number is used when the left join found one;
                // otherwise the posting's own form number is used.
                lcSqlValue += "(CASE WHEN RELATEDINST.FORMNO IS NULL THEN GLOBALMAST.FORMNO ELSE RELATEDINST.FORMNO END) as ORIGINALBOFORMNONOBRMS,'    ' FILLER10, GLOBALMAST.COWNCD as FILLER10M, ' ' FILER10C, ' ' FEE1, GLOBALMAST.CDSCCHARGES as FEE2, ' ' FEECOL, ' ' FEEONSCRIP,GLOBALMAST.USERNAME AS SOURCEDP5, GLOBALMAST.INSTRUCTIONNO AS SOURCEDP6,' ' FILLER11";
                // This scalar subquery fetches the SEBI registration number of the to-client when
                // its trimmed code is non-empty, otherwise of the from-client. It must match at
                // most one client row per firm, or Oracle raises an error that ends in the catch
                // block.
                lcSqlValue += " ,(SELECT NVL(CLIENTMAST.SEBIREGISTRATIONNO,' ')  FROM CLIENTMAST WHERE CLIENTCODE=case when length(trim(GLOBALMAST.toclientcode)) >0 then GLOBALMAST.toclientcode else GLOBALMAST.fromclientcode end AND CLIENTMAST.firmno= " + firmNoString + ") AS SEBIREGISTRATIONNO";

                lcSqlValue += " ,SYSMAST.TAXCODENO as TXNYC";
                lcSqlValue += " ,GLOBALMAST.DPTYPECODE as EXCTD";

                // SYSMAST is tied only by firm, while SLIPCASTE (type APERIOD) and RELATEDINST are
                // optional left joins on branch, firm, branch number and transaction number, so
                // postings without a match are kept.
                lcSqlValue += " from SYSMAST,GLOBALMAST LEFT JOIN SLIPCASTE ON ((CASE WHEN SLIPCASTE.BRANCHCODE IS NULL THEN GLOBALMAST.BRANCHCODE ELSE SLIPCASTE.BRANCHCODE END)=GLOBALMAST.BRANCHCODE ) AND (GLOBALMAST.TRANSACTIONNO=SLIPCASTE.TRANSACTIONNO) AND (GLOBALMAST.BRANCHNO=SLIPCASTE.BRANCHNO) and (GLOBALMAST.FIRMNO=SLIPCASTE.FIRMNO) AND SLIPCASTE.TYPE='APERIOD'  LEFT JOIN  RELATEDINST ON (GLOBALMAST.BRANCHCODE=RELATEDINST.BRANCHCODE)  AND (GLOBALMAST.FIRMNO=RELATEDINST.FIRMNO) AND (GLOBALMAST.BRANCHNO=RELATEDINST.BRANCHNO)  AND (GLOBALMAST.TRANSACTIONNO=RELATEDINST.TRANSACTIONNO) where SYSMAST.FIRMNO=" + firmNoString;

                // The financial-year value is cut into two 10-character dates: characters 0–9 form
                // the start and characters 11–20 form the end. Each is reformatted as dd-MMM-yyyy
                // with invariant month names. The bounds are inclusive, and comparing against
                // quoted text relies on Oracle's implicit date conversion. A value shorter than 21
                // characters, or one that does not parse as dates, throws into the catch block.
                lcSqlValue += " and GLOBALMAST.businessdate >= '" + (System.Convert.ToDateTime(loVelmera.gcFinancialyear.ToString().Substring(0, 10))).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                lcSqlValue += " and GLOBALMAST.businessdate <= '" + (System.Convert.ToDateTime(loVelmera.gcFinancialyear.ToString().Substring(11, 10))).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";

                lcSqlValue += " and sysmast.firmno=:pFirmnumber";
                lcSqlValue += " and GLOBALMAST.BCONFLAG='Y'";
                lcSqlValue += " and GLOBALMAST.EXCHANGECODE=:pExchangecode";
                lcSqlValue += " and GLOBALMAST.BOOKTYPE=:pBooktypecode";

                // The settlement floor and the branch filter are appended as text, and the branch
                // filter restricts only this first half.
                lcSqlValue += " and GLOBALMAST.settlementnumber>=" + tnSettlement + lcBranchfilter + "";


                // The transaction date must be strictly before the close-out date. The second half
                // that follows must supply the same number of columns in compatible types, and the
                // column names of the union come from the first half.
                lcSqlValue += " and GLOBALMAST.transactiondate < to_date('" + tdCloseoutdate.ToString("dd-MM-yyyy") + "','dd-mm-yyyy')  union all select distinct 'NEW' RECORDTYPE";
                lcSqlValue += ", '53' RECORDIDENTIFICATION";
                lcSqlValue += ",'31' typecode";
                lcSqlValue += ", '0' ACCOUNTNUMBER";
                // For CDSL instructions the member, broking unit and UCC columns come from the
                // sub-slip fields and the CDSL DP name. For other instructions they come from the
                // depository number or the client id. A non-blank ISIN makes the buyer id come
                // from the database function GetDpId.
                lcSqlValue += ",  case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(INSTRUCTIONMASTER.subslipdpid) else to_char(INSTRUCTIONMASTER.depository) end SELLERMEMBERIDENTIFICATIONNUMBER,";

                lcSqlValue += "  case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(:pCdsldpname) else to_char(INSTRUCTIONMASTER.depository) end SELLERMEMBERBROKINGUNIT,";
                lcSqlValue += "  case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(INSTRUCTIONMASTER.subslipdpid) else case when length(trim(isin))<>0 then GetDpId(:pExchangecode,DEPOSITORY, :pFirmnumber,:pBranchid) else to_char(INSTRUCTIONMASTER.depository) end end BUYERMEMBERIDENTIFICATIONNUMBER,";
                lcSqlValue += "  case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(INSTRUCTIONMASTER.subslipid) else instructionmaster.clientid end UCCCODE, ";
                lcSqlValue += "to_char(INSTRUCTIONMASTER.businessdate,'dd-Mon-yyyy') TRANSACTIONDATE,'' TRANSACTIONTIME,";


                lcSqlValue += "INSTRUCTIONMASTER.QUANTITY, ";
                lcSqlValue += "INSTRUCTIONMASTER.PQTY_SETT  as AVDSQTY,";
                lcSqlValue += "' ' price, INSTRUCTIONMASTER.turnover tno, '0.00' mua, INSTRUCTIONMASTER.netconsideration nam, ' 'DF,'        ' PODF,";
                lcSqlValue += "trim(INSTRUCTIONMASTER.instrumentid) SCRIPDESCRIPTION,";
                lcSqlValue += "instrumentgroup SCRIPTYPECODE,";
                lcSqlValue += "'' CLOSEOUTSETTLEMENTDATE,'' ARM,'0000'INDEXOFCLOSEOUT,'' AQT,trim(INSTRUCTIONMASTER.settlementnumber) SETTNO,' ' FILLER2,:pExchangecode TREDATE,";



                lcSqlValue += "' ' TRETIME,' 'FILLER3,'A'MUAIND,";
                lcSqlValue += "   case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(INSTRUCTIONMASTER.clientid) else ' ' end MFILLER4,";
                lcSqlValue += "  case when INSTRUCTIONMASTER.dptype = 'CDSL' then trim(INSTRUCTIONMASTER.slipname) else 'YYYB' end DPTYPE,";
                // Depository 2 gets the CDSL DP name; any other depository gets the NSDL DP name,
                // or '000' when that parameter is null.
                lcSqlValue += "decode(depository,2,:pCdsldpname,nvl(:pNsdldpname,'000')) DPID,";
                lcSqlValue += "'' EXCTM,case when instructionmaster.dptype='CDSL' then 'NG' else case when instructionmaster.exchangecode='50' then 'NS' else 'NG' end end RECTYPE,";

                // TXNYC is YT when the posting's internal flag is Y. Otherwise it is YV for
                // exchange 50 and YE for other exchanges when any listed condition holds, such as
                // any ISIN other than the CDSL dummy or an NSDL instruction. When none holds, the
                // CASE yields NULL.
                lcSqlValue += "DECODE(trim(GLOBALMAST.INTERNALSTT), 'Y', 'YT', (CASE WHEN (trim(GLOBALMAST.OURIDENTYTPE)='NON INTER' and trim(GLOBALMAST.SETTLEMENTTYPE)='OFF-MKT' and trim(GLOBALMAST.TRANSACTIONTYPE)='PLED' and trim(GLOBALMAST.POAFLAG)='Y') or (INSTRUCTIONMASTER.ISIN <> :pCdsldummyisin or instructionmaster.dptype='NSDL') or (substr(trim(INSTRUCTIONMASTER.isin),5,2)='AS' or substr(trim(INSTRUCTIONMASTER.isin),5,2)='IT') THEN DECODE(INSTRUCTIONMASTER.EXCHANGECODE, '50', 'YV', 'YE') END)) AS TXNYC, ";

                lcSqlValue += "INSTRUCTIONMASTER.DPTYPECODE AS EXCTD, ";
                lcSqlValue += "SYSMAST.TAXCODENO TXN,";
                lcSqlValue += "'1' POSOBR,' ' OSFLAG,' ' FILLER9,'0.000000' EXCPRATE,1 EXCPCURRENCY,1 EXCHCURRENCY,";


                lcSqlValue += "' ' SEBIREGNNONSEBIFIIS,' ' CATOFFIINRESPARTI,' ' STATEOFFIINRESPARTI,' ' APPROVALID,' ' OTHERINFOOFFII,";
                lcSqlValue += "globalmast.formno ORIGINALBOFORMNONOBRMS,'    ' FILLER10,SYSMAST.DPID FILLER10M,' ' FILLER10C,' ' FEE1,instructionmaster.cdscharges FEE2,' ' FEECOL,' ' FEEONSCRIP,'' AS SOURCEDP5,INSTRUCTIONMASTER.NRINO AS SOURCEDP6,";
                // Seven tables are joined in comma style, and only CITYMAST is outer-joined with
                // (+). ACCOUNTBANK is tied only by firm and company code, so an instruction can
                // repeat once per matching account bank row; DISTINCT collapses such repeats when
                // all output columns are equal.
                lcSqlValue += " ' ' FILLER11 from INSTRUCTIONMASTER,sysmast,GLOBALMAST,clientmast,CITYMAST,CLIENTMASTEXTRA ,ACCOUNTBANK where instructionmaster.firmno=" + firmNoString + "";

                lcSqlValue += " and GLOBALMAST.businessdate >= '" + (System.Convert.ToDateTime(loVelmera.gcFinancialyear.ToString().Substring(0, 10))).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";
                lcSqlValue += " and GLOBALMAST.businessdate <= '" + (System.Convert.ToDateTime(loVelmera.gcFinancialyear.ToString().Substring(11, 10))).ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "'";

                lcSqlValue += " and instructionmaster.firmno=sysmast.firmno ";
                lcSqlValue += " and instructionmaster.firmno=:pFirmnumber";
                lcSqlValue += " and instructionmaster.firmno=clientmast.firmno";
                lcSqlValue += " and instructionmaster.firmno=clientmastextra.firmno";
                lcSqlValue += " and instructionmaster.exchangecode=:pExchangecode";
                lcSqlValue += " and instructionmaster.citycode=citymast.citycode(+) and clientmast.clientcode=clientmastextra.clientcode";
                lcSqlValue += " and instructionmaster.slipno=globalmast.slipno";

                lcSqlValue += " and instructionmaster.settlementnumber>=" + tnSettlement + "";

                lcSqlValue += " and instructionmaster.clientcode=clientmast.clientcode and (accountbank.companycode = :pExchangecode OR accountbank.COMPANYCODE = :pExchangecode || '1') and accountbank.firmno = clientmast.firmno";


                lcSqlValue += " and instructionmaster.branchCode=globalmast.branchCode and instructionmaster.transactionno=globalmast.transactionno";
                // Only DLV and BOR postings feed this half, and instructions on either dummy ISIN
                // are excluded.
                lcSqlValue += " and globalmast.transactioncode in ('DLV','BOR')";
                lcSqlValue += " and instructionmaster.isin!=:pNsdldummyisin and instructionmaster.isin!=:pCdsldummyisin ";
                // The ORDER BY applies to the whole union, sorting both halves together by trimmed
                // slip series and then by slip number.
                lcSqlValue += "  and instructionmaster.businessdate < to_date('" + tdCloseoutdate.ToString("dd-MM-yyyy") + "','dd-mm-yyyy') order by trim(SLIPSERIES),SLIPNO";

                // These are bound after the text is complete. With BindByName set below, each name
                // is matched wherever it appears, so :pExchangecode, :pFirmnumber and
                // :pCdsldummyisin are each supplied once despite several uses.
                loAddParameter("pFirmnumber", loVelmera.gcFirmnumber);
                loAddParameter("pExchangecode", tcExchangecode);
                loAddParameter("pBooktypecode", tcBooktypecode);
                loAddParameter("pBranchid", loVelmera.gcBranchid);
                loAddParameter("pCdsldpname", loVelmera.gcCDSLDPname);
                loAddParameter("pNsdldpname", loVelmera.gcNSDLDPname);
                loAddParameter("pCdsldummyisin", loVelmera.gcCDSLDummyrajivisin);
                loAddParameter("pNsdldummyisin", loVelmera.gcNsdlDummyrajivisin);

                OracleDataAdapter loAdapter = new OracleDataAdapter(lcSqlValue, loVelmera.gcConn);
                loAdapter.SelectCommand.BindByName = true;
                foreach (OracleParameter loParameter in loParameters)
                    loAdapter.SelectCommand.Parameters.Add(loParameter);
                // The adapter is stored on the shared object and is replaced by the PSVERSIONTYPE
                // adapter further down, which is the one left there after a successful call.
                loVelmera.moDataadapter = loAdapter;
                loVelmera.moDataadapter.Fill(loDt);



                // An empty result is reported as an error instead of producing an empty file.
                if (loDt.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No records found.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                //Add files in the version file.
                loDtver = new DataTable();
                // Existing PSVERSIONTYPE file names are loaded only to be returned; the new path
                // is added to this in-memory table, and nothing is written back to the database
                // here.
                lcSqlValue = "select filename from PSVERSIONTYPE";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlValue, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDtver);

                lcFilename = string.Empty;
                // The file name is the folder, then exchange code, book type and settlement
                // number, then "p.csv". Example: folder C:\out, codes "X1" and "BT" and settlement
                // 3 give C:\out\X1BT3p.csv.
                lcFilename = lcFolderpath + "\\" + tcExchangecode.Trim() + "" + tcBooktypecode.Trim() + "" + tnSettlement + "p.csv";



                // An earlier file with the same name is removed before a fresh writer opens it;
                // the StreamWriter would overwrite it in any case.
                if (File.Exists(lcFilename))
                    File.Delete(lcFilename);

                loDr = loDtver.NewRow();
                loDr["Filename"] = lcFilename;
                loDtver.Rows.Add(loDr);

                loSw = new StreamWriter(lcFilename);
                // Rows are processed from last to first, so the CSV lists them in reverse of the
                // query's slip order. Every column named below must exist in the filled table.
                // DataRow throws when a name is absent, and Convert throws on DBNull; both end in
                // the catch block.
                for (int i = loDt.Rows.Count - 1; i >= 0; i += -1)
                {
                    // Quantity, settled quantity and turnover are rescaled in place according to
                    // the transaction code, and codes not listed keep their values.
                    switch (Convert.ToString(loDt.Rows[i]["Transactioncode"]).Trim())
                    {
                        case "B":
                        case "BO":
                        case "BR":
                        case "TR":
                            // For these codes the conversion is delegated to the shared object's
                            // unit conversion, which receives book type, instrument, denomination
                            // and the untrimmed code.
                            lnQuantity = loVelmera.Qtytounitconversion(Convert.ToDouble(loDt.Rows[i]["Quantity"]), Convert.ToString(loDt.Rows[i]["Booktype"]).Trim(), Convert.ToString(loDt.Rows[i]["Instrumentid"]).Trim(), Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]), Convert.ToString(loDt.Rows[i]["Transactioncode"]));
                            loDt.Rows[i]["Quantity"] = lnQuantity;
                            lnPurificationquantity = loVelmera.Qtytounitconversion(Convert.ToDouble(loDt.Rows[i]["Pqty_sett"]), Convert.ToString(loDt.Rows[i]["Booktype"]).Trim(), Convert.ToString(loDt.Rows[i]["Instrumentid"]).Trim(), Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]), Convert.ToString(loDt.Rows[i]["Transactioncode"]));
                            loDt.Rows[i]["Pqty_sett"] = lnPurificationquantity;
                            lnTurnover = loVelmera.Qtytounitconversion(Convert.ToDouble(loDt.Rows[i]["Turnover"]), Convert.ToString(loDt.Rows[i]["Booktype"]).Trim(), Convert.ToString(loDt.Rows[i]["Instrumentid"]).Trim(), Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]), Convert.ToString(loDt.Rows[i]["Transactioncode"]));
                            loDt.Rows[i]["Turnover"] = lnTurnover;
                            break;
                        case "N":
                        case "NO":
                        case "NDP":
                        case "NR":
                            // The value is scaled by Multiplier over Multiplierbrokenvalue times
                            // Equalto. Example: quantity 100, multiplier 2, broken value 1 and
                            // equalto 4 give 100*2/(1*4) = 50. A zero divisor yields Infinity or
                            // NaN instead of an exception, because these are doubles.
                            lnQuantity = Convert.ToDouble(loDt.Rows[i]["Quantity"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]));
                            loDt.Rows[i]["Quantity"] = lnQuantity;
                            lnPurificationquantity = Convert.ToDouble(loDt.Rows[i]["Pqty_sett"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]));
                            loDt.Rows[i]["Pqty_sett"] = lnPurificationquantity;
                            lnTurnover = Convert.ToDouble(loDt.Rows[i]["Turnover"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]));
                            loDt.Rows[i]["Turnover"] = lnTurnover;
                            break;
                        case "S":
                            // This is the N scaling with the allotted ratio applied on top.
                            // Example: 100*2*3/(1*4*2) = 75 with an allotted multiplier of 3 and
                            // an allotted broken value of 2.
                            lnQuantity = Convert.ToDouble(loDt.Rows[i]["Quantity"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplierbrokenvalue"]));
                            loDt.Rows[i]["Quantity"] = lnQuantity;
                            lnPurificationquantity = Convert.ToDouble(loDt.Rows[i]["Pqty_sett"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplierbrokenvalue"]));
                            loDt.Rows[i]["Pqty_sett"] = lnPurificationquantity;
                            lnTurnover = Convert.ToDouble(loDt.Rows[i]["Turnover"]) * Convert.ToDouble(loDt.Rows[i]["Multiplier"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplier"]) / (Convert.ToDouble(loDt.Rows[i]["Multiplierbrokenvalue"]) * Convert.ToDouble(loDt.Rows[i]["Equalto"]) * Convert.ToDouble(loDt.Rows[i]["Allotedmultiplierbrokenvalue"]));
                            loDt.Rows[i]["Turnover"] = lnTurnover;
                            break;
                        case "DLV":
                            // Delivery amounts are divided by the denomination value, e.g. 500/10
                            // = 50.
                            lnQuantity = Convert.ToDouble(loDt.Rows[i]["Quantity"]) / Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]);
                            loDt.Rows[i]["Quantity"] = lnQuantity;
                            lnPurificationquantity = Convert.ToDouble(loDt.Rows[i]["Pqty_sett"]) / Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]);
                            loDt.Rows[i]["Pqty_sett"] = lnPurificationquantity;
                            lnTurnover = Convert.ToDouble(loDt.Rows[i]["Turnover"]) / Convert.ToDouble(loDt.Rows[i]["Denominationvalue"]);
                            loDt.Rows[i]["Turnover"] = lnTurnover;
                            break;
                    }
                    // A row is written only when the buy/sell test passes. Both branches of the
                    // sign check apply identical tests, so the outcome depends only on Buyeseller.
                    // B needs Qtynetconsideration above the converted quantity, and S needs it
                    // below. Example: quantity 40 and Qtynetconsideration 50 write a B row and
                    // skip an S row; any other Buyeseller is never written.
                    lbWritestring = false;

                    if (Convert.ToDouble(loDt.Rows[i]["Quantity"]) < 0)
                    {
                        if (Convert.ToString(loDt.Rows[i]["Buyeseller"]) == "B")
                        {
                            if (Convert.ToDouble(loDt.Rows[i]["Qtynetconsideration"]) > Convert.ToDouble(loDt.Rows[i]["Quantity"]))
                            {
                                lbWritestring = true;
                            }
                        }
                        if (Convert.ToString(loDt.Rows[i]["Buyeseller"]) == "S")
                        {
                            if (Convert.ToDouble(loDt.Rows[i]["Qtynetconsideration"]) < Convert.ToDouble(loDt.Rows[i]["Quantity"]))
                            {
                                lbWritestring = true;
                            }
                        }
                    }
                    else
                    {
                        if (Convert.ToString(loDt.Rows[i]["Buyeseller"]) == "B")
                        {
                            if (Convert.ToDouble(loDt.Rows[i]["Qtynetconsideration"]) > Convert.ToDouble(loDt.Rows[i]["Quantity"]))
                            {
                                lbWritestring = true;
                            }
                        }
                        if (Convert.ToString(loDt.Rows[i]["Buyeseller"]) == "S")
                        {
                            if (Convert.ToDouble(loDt.Rows[i]["Qtynetconsideration"]) < Convert.ToDouble(loDt.Rows[i]["Quantity"]))
                            {
                                lbWritestring = true;
                            }
                        }
                    }

                    if (lbWritestring == true)
                    {
                        // Dates are written day-month-year regardless of culture, and the same
                        // text fills both the first and the seventh field.
                        DateTime ldTransactiondate = Convert.ToDateTime(loDt.Rows[i]["Transactiondate"]);
                        lcTransactiondate = ldTransactiondate.ToString("dd-MM-yyyy");
                        lcTransactiontype = string.Empty;
                        // A zero quantity gets two spaces as its type; otherwise the Buyeseller
                        // text, with any O changed to E, is used.
                        if (Convert.ToDouble(loDt.Rows[i]["Quantity"]) == 0)
                        {
                            lcTransactiontype = lcTransactiontype.PadLeft(2, ' ');
                        }
                        else
                        {
                            lcTransactiontype = Convert.ToString(loDt.Rows[i]["Buyeseller"]).Replace('O', 'E');
                        }

                        // Close-out rows end with ISIN and allotted instrument as fields 17 and
                        // 18. Other rows end after Qtynetconsideration with a trailing comma,
                        // which leaves an empty 17th field. Fields 14 and 15 split the quantity by
                        // sign: 25 gives 25,0.00, -25 gives 0.00,-25, and zero gives 0.00 in both.
                        // Numbers are formatted in the current culture by Convert.ToString.
                        if (Convert.ToInt16(loDt.Rows[i]["Closeoutcontract"]) == 1)
                        {
                            loSw.WriteLine("" + lcTransactiondate + "," + Convert.ToString(loDt.Rows[i]["Settlementnumber"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Clientcode"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Tradercode"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Transactionno"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Transactiontype"]).Trim() + "," + lcTransactiondate + "," + Convert.ToString(loDt.Rows[i]["Quantity"]).Trim() + "," + lcTransactiontype + "," + Convert.ToString(loDt.Rows[i]["Pqty_sett"]) + "," + Convert.ToString(loDt.Rows[i]["Rate"]) + "," + Convert.ToString(loDt.Rows[i]["Turnover"]) + "," + Convert.ToString(loDt.Rows[i]["Netconsideration"]) + "," + (Convert.ToDouble(loDt.Rows[i]["Quantity"]) > 0 ? Convert.ToString(loDt.Rows[i]["Quantity"]) : "0.00") + "," + (Convert.ToDouble(loDt.Rows[i]["Quantity"]) < 0 ? Convert.ToString(loDt.Rows[i]["Quantity"]) : "0.00") + "," + Convert.ToString(loDt.Rows[i]["Qtynetconsideration"]) + "," + Convert.ToString(loDt.Rows[i]["Isin"]) + "," + Convert.ToString(loDt.Rows[i]["Allottedinstrumentid"]));
                        }
                        else
                        {
                            loSw.WriteLine("" + lcTransactiondate + "," + Convert.ToString(loDt.Rows[i]["Settlementnumber"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Clientcode"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Tradercode"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Transactionno"]).Trim() + "," + Convert.ToString(loDt.Rows[i]["Transactiontype"]).Trim() + "," + lcTransactiondate + "," + Convert.ToString(loDt.Rows[i]["Quantity"]).Trim() + "," + lcTransactiontype + "," + Convert.ToString(loDt.Rows[i]["Pqty_sett"]) + "," + Convert.ToString(loDt.Rows[i]["Rate"]) + "," + Convert.ToString(loDt.Rows[i]["Turnover"]) + "," + Convert.ToString(loDt.Rows[i]["Netconsideration"]) + "," + (Convert.ToDouble(loDt.Rows[i]["Quantity"]) > 0 ? Convert.ToString(loDt.Rows[i]["Quantity"]) : "0.00") + "," + (Convert.ToDouble(loDt.Rows[i]["Quantity"]) < 0 ? Convert.ToString(loDt.Rows[i]["Quantity"]) : "0.00") + "," + Convert.ToString(loDt.Rows[i]["Qtynetconsideration"]) + ",");
                        }
                    }
                }
                // Commits the in-place rescaling, so every returned row reports Unchanged with the
                // converted values as its original version.
                loDt.AcceptChanges();
                // The connection is closed before the writer, and then both tables are moved into
                // the result DataSet, query rows first.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                if (loSw != null)
                    loSw.Close();
                tmpDs.Tables.Add(loDt);
                tmpDs.Tables.Add(loDtver);
                return tmpDs;



            }
            catch (Exception ex)
            {
                int lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "line \\d+") == true)
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line \\d+").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "line \\d+").Value.Substring(5));
                    }
                }

                // The error text replaces any previous message. The log entry records the user id
                // joined to the login IP, plus the last SQL text assigned, which may be the
                // PSVERSIONTYPE query.
                loVelmera.gcErrormessage = "StoreProc: " + ex.Message + Environment.NewLine + "StackTrace: " + MethodInfo.GetCurrentMethod().Name + ",From Line: " + lnLinenumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                loVelmera.WriteToErrorLog("PS03generation", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlValue);
                // A partly written CSV is closed and left on disk, and the caller only sees null.
                if (loSw != null)
                    loSw.Close();
                return null;
            }
        }

        
    }
}
