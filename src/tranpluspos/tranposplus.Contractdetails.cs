/*
 * Builds and runs one Oracle SELECT that returns contract rows joined with client, family,
 * security, instrument type and collateral data for one firm and financial year, and hands them
 * back as a DataTable. The loVelmera object carries all shared state: the connection, firm number,
 * year, branch and filter arrays, the data adapter, and gcErrormessage, which is how every null
 * return explains itself. Filter fragments are built as strings first (client filter, code and
 * name ranges, branch list, family-style list) and appended after the fixed joins and the caller's
 * settlement clauses. The caller must open gcConn before calling; each failure after the
 * connection check closes it, while a successful return leaves it open.
 */
using System.Net.Mime;
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace tranpluspos
{
    public partial class tranposplus
    {
        /// <summary>
        /// tnAngleselection values 5, 6 and 7 restrict rows to class F or O and add buy-lock and
        /// order-type clauses, with 6 and 7 also excluding or keeping suspended instruments. The
        /// cash and FO settlement filters are wrapped in parentheses as whole conditions, but
        /// tcContractsettlementfilter is appended raw, so it must start with its own " and".
        /// Returns null on any failure or when no row matches.
        /// </summary>
        public DataTable Contractdetails(Int32 tnAngleselection, string tcClientfilter, string tcContractsettlementfilter, Velmera.branomex loVelmera, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, string tcCashsettlementfilter, string tcFosettlementfilter)
        {
            string lcSQL = string.Empty;

            try
            {
                // The message is appended to any earlier text rather than replacing it, and the
                // connection is not closed here because it is already not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage + "Connection Failure!";
                    return null;
                }
                else if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    // A 32-bit process on a 64-bit OS is refused, and this message replaces any
                    // previous text.
                    loVelmera.gcErrormessage = "This transaction requires a 64-bit machine for smooth functioning. Please contact Network integrator!";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else if (string.IsNullOrEmpty(tcContractsettlementfilter))
                {
                    // The contract filter is concatenated straight into the WHERE clause, so it is
                    // required; a whitespace-only value still passes this check.
                    loVelmera.gcErrormessage = "tcContractsettlementfilter is null!";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                string lcFilter = string.Empty;
                string lcBranchcodes = string.Empty;
                string lcFamilyCodes = string.Empty;

                // Trim throws on a null client filter, which the catch turns into a null return.
                // The Replace points text written as "(lblclw.fcclientid " at this query's client
                // view; only that exact text, with the parenthesis and trailing space, is
                // rewritten.
                if (tcClientfilter.Trim() != string.Empty)
                {
                    lcFilter = lcFilter + " and (" + tcClientfilter.Replace("(lblclw.fcclientid ", "(lcc.fcclientcode ") + ")";
                }

                // A range is added only when both ends are given, and BETWEEN includes both ends.
                // Quotes are doubled, so O'Neil is sent as O''Neil.
                if (!string.IsNullOrEmpty(tcStartclientcode))
                {
                    if (!string.IsNullOrEmpty(tcEndclientcode))
                    {
                        lcFilter = lcFilter + " and lcc.fcclientcode between '" + tcStartclientcode.Replace("'", "''") + "' and '" + tcEndclientcode.Replace("'", "''") + "'";
                    }
                }

                // Same rule as the code range: both names are needed, or no name condition is
                // added.
                if (!string.IsNullOrEmpty(tcStartclientname))
                {
                    if (!string.IsNullOrEmpty(tcEndclientname))
                    {
                        lcFilter = lcFilter + " and lcc.fcclientname between '" + tcStartclientname.Replace("'", "''") + "' and '" + tcEndclientname.Replace("'", "''") + "'";
                    }
                }

                DataTable loTable = new DataTable();

                lcBranchcodes = "";
                lcFamilyCodes = "";

                // Substring throws on an empty gcBranchid. Branch and family limits apply only
                // when the id starts with "F"; otherwise both fragments stay empty and no branch
                // restriction is added.
                if (loVelmera.gcBranchid.Substring(0, 1).Equals("F"))
                {
                    if (loVelmera.gcBranchid != "Z")
                    {
                        // With gnSubho set, the branch list comes from gaSubbranchho; otherwise
                        // only gcBranchcode is used.
                        if (loVelmera.gnSubho == 1)
                        {
                            int lnLoop = 1;
                            lcBranchcodes = " and mst.fnbranchho in (";
                            // Codes are quoted and joined by commas, and the list is closed at the
                            // first blank entry after the current one. Example: {"A","B",""} gives
                            // index 0 'A' plus a comma, then index 1 'B' sees a blank next and
                            // closes, yielding " and mst.fnbranchho in ('A','B')".
                            for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchho.Length - 1; lnLoop++)
                            {
                                lcBranchcodes = lcBranchcodes + "'" + loVelmera.gaSubbranchho[lnLoop] + "'";
                                if (((lnLoop + 1) <= loVelmera.gaSubbranchho.Length - 1))
                                {
                                    if (loVelmera.gaSubbranchho[lnLoop + 1].Trim() != string.Empty)
                                    {
                                        lcBranchcodes += ",";
                                    }
                                    else
                                    {
                                        lcBranchcodes += ")";
                                        break;
                                    }
                                }
                            }

                            // The flags choose one column in priority order: family, subfamily,
                            // dealer, current dealer, cross dealer, team leader, introducer. The
                            // final else, mst.issue_dlr, is reached only when the relationship
                            // flag is the only one set.
                            if ((loVelmera.gnFamilyfilter == 1) || (loVelmera.gnSubFamilyfilter == 1) || (loVelmera.gnDealerfilter == 1) || (loVelmera.gnTeamleaderfilter == 1) || (loVelmera.gnIntroducerfilter == 1) || (loVelmera.gnRelationshipfilter == 1) || (loVelmera.gnCurDealerfilter == 1 || (loVelmera.gnCrossdealerfilter == 1)))
                            {
                                lnLoop = 0;
                                lcFamilyCodes += " and (";
                                // Each code becomes its own "column in ('code')" term joined by "
                                // or ", stopping at the first blank entry. Example: with the
                                // family flag and {"10","20",""}, the result is " and
                                // (mst.fnfamily in ('10') or mst.fnfamily in ('20'))".
                                for (lnLoop = 0; lnLoop <= loVelmera.gaSubbranchcode.Length - 1; lnLoop++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fnfamily in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fnsubfamily in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fndealer in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fnTransferType__c in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fncrossdealer in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + "," + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fnteamleader in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.fnintroducer in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    else
                                    {
                                        lcFamilyCodes = lcFamilyCodes + "mst.issue_dlr in (" + "'" + loVelmera.gaSubbranchcode[lnLoop] + "'" + ")";
                                    }
                                    if (((lnLoop + 1) <= loVelmera.gaSubbranchcode.Length - 1))
                                    {
                                        if (loVelmera.gaSubbranchcode[lnLoop + 1].Trim() != string.Empty)
                                        {
                                            lcFamilyCodes += " or ";
                                        }
                                        else
                                        {
                                            lcFamilyCodes += ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without sub-HO mode, rows are limited to the single branch code.
                            lcBranchcodes = " and mst.fnbranchho in (" + "'" + loVelmera.gcBranchcode + "'" + ")";
                        }
                    }
                }

                lcSQL = string.Empty;

                lcSQL = "select lc.fdcontractdate, lc.fccontractno, lc.fcshare, lc.fcexchcode, lcc.fcclientcode, sp.fcclasscode ,lc.fnquantity as fnquantity,lc.fdevaldate,clw.fccollateraltype, ";
                // For class C with MARGEN_SELL_ONLY='Y', the available quantity subtracts the
                // quantity of mn, the firm_location row matched on fcMainClient. Because mn is a
                // left outer join, a missing match makes the result null.
                lcSQL = lcSQL + "case when sp.fcclasscode='C' and MARGEN_SELL_ONLY='Y' then (lc.fnquantity-mn.fnquantity) else lc.fnquantity end as fnquantityavail, ";
                // For class F with a nonzero fcupdownpercent, the rate becomes the lower circuit,
                // cast to two decimals. fncircuitlower__c is preferred when it is non-null and
                // nonzero, otherwise fncircuitlower is used; all other rows keep the contract
                // rate.
                lcSQL = lcSQL + "case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then cast(case when (sp.fncircuitlower__c<>0 and sp.fncircuitlower__c is not null) then sp.fncircuitlower__c else sp.fncircuitlower end as numeric(20,2)) else lc.fnrateperunit end) else lc.fnrateperunit end as fnrateperunit,";
                // Same expression as fnrateperunit, so both columns start equal, while
                // fnrateperunitrevised starts at 0.
                lcSQL = lcSQL + "case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then cast(case when (sp.fncircuitlower__c<>0 and sp.fncircuitlower__c is not null) then sp.fncircuitlower__c else sp.fncircuitlower end as numeric(20,2)) else lc.fnrateperunit end) else lc.fnrateperunit end as fnrateperunitorg,";
                lcSQL = lcSQL + "0 as fnrateperunitrevised,";
                // For class F with a percent band, the circuits use the absolute fc circuit value
                // when the fn value is set, and otherwise index value ± percent, rounded. Example:
                // index 200 and 5% give low 190 and up 210. The delivery-month value replaces the
                // delivery date only when the expiry date falls on an earlier day and the month
                // value exists; other classes get null.
                lcSQL = lcSQL + "lc.fddeliverydate,lc.fnquantity as fnquantitydummy,lcc.fccpid,cpm.fcname as fcfamilyname,cpm.fcprettyclientcode,lsm.fcSettlementType__c as fcsettlementtype,case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then (case when (sp.fncircuitlower__c<>0 and sp.fncircuitlower__c is not null) then abs(sp.fccircuitlower__c) else abs(round(sp.fcindexvalue-(sp.fcindexvalue*sp.fcupdownpercent/100),2)) end)  else '0.00' end) else '0.00' end as lowcircuit,case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then (case when (sp.fncircuitupper__c<>0 and sp.fncircuitupper__c is not null) then abs(sp.fccircuitupper__c) else abs(round(sp.fcindexvalue+(sp.fcindexvalue*sp.fcupdownpercent/100),2))end) else '0.00' end) else '0.00' end as upcircuit,case when sp.fcclasscode='F' then (case when sp.fdexpirydate__c is not null and to_date(to_char(sp.fdexpirydate__c,'yyyy/mm/dd'),'yyyy/mm/dd') < to_date(to_char(lc.fddeliverydate,'yyyy/mm/dd'),'yyyy/mm/dd') AND sp.fddlvyexpirymth__c is not null then sp.fddlvyexpirymth__c else lc.fddeliverydate end ) else null end as fddlvyexpirymth__c ,";
                lcSQL = lcSQL + "mst.fncompanycode,lc.fccontract_source__c";
                lcSQL = lcSQL + " ,Instrument_type.fc_instrument_type__c AS Inst_Type,sp.fdbcdate ";
                // For class F with a percent band, the premium is used as both the order rate and
                // the original rate; otherwise the contract rate is used.
                lcSQL = lcSQL + ",case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then lc.frpremium else lc.fnrateperunit end) else lc.fnrateperunit end as fnorderrate";
                lcSQL = lcSQL + ",case when sp.fcclasscode='F' then (case when sp.fcupdownpercent<>0 then lc.frpremium else lc.fnrateperunit end) else lc.fnrateperunit end as fnoriginalrate";
                // FM drops padding and the mask adds thousands separators, so 1234.5 becomes
                // "1,234.50"; a null or zero value becomes '0.00'.
                lcSQL = lcSQL + ",case when (sp.fccircuitlower__c<>0 and sp.fccircuitlower__c is not null) then to_char(sp.fccircuitlower__c,'FM999,999,999,999,990.00') else '0.00' end as fccircuitlower";
                lcSQL = lcSQL + ",case when (sp.fccircuitupper__c<>0 and sp.fccircuitupper__c is not null) then to_char(sp.fccircuitupper__c,'FM999,999,999,999,990.00') else '0.00' end as fccircuitupper";
                // The quantity is zero for class O options whose main limits row has
                // fc_yes_no__c='N' and whose instrument code starts with OP, BO or C1. Otherwise
                // it is the original quantity minus client and covered quantities, with nulls
                // counted as 0.
                lcSQL = lcSQL + ",case when (sp.fcClassCode='O' AND cl.fc_yes_no__c='N' AND substr(sp.fcinstrcode,1,2) IN ('OP','BO','C1')) then 0 else (lc.fnquantityorg - nvl(lc.FNCLIQUANTITY, 0) - nvl(lc.fncoverdquantity,0)) END as fnquantityqs, lcc.CSHYRYES__C, sp.fccircuitratiolower,sp.fccircuitratioupper,sp.fcinstrcode,sp.fccircuitratiolower,sp.fccircuitratioupper,CSHYRYES__C";
                lcSQL = lcSQL + " from Tranposplus.view_location_firm lf";
                lcSQL = lcSQL + " ,Tranposplus.view_contract lc";
                // These ANSI left joins attach only to lc, while the comma-listed views are joined
                // through the WHERE conditions below.
                lcSQL = lcSQL + " left outer join Tranposplus.firm_location mst on mst.firm_id = lc.fcfirmcode and lc.fcbranchcode=mst.fcbranchcode";
                lcSQL = lcSQL + " left outer join Tranposplus.firm_location mn on mn.firm_id = lc.fcfirmcode and lc.fcMainClient=mn.fcbranchcode";
                lcSQL = lcSQL + " ,Tranposplus.view_client lcc";
                lcSQL = lcSQL + " ,Tranposplus.view_client_location_contract clw";
                lcSQL = lcSQL + " ,Tranposplus.view_family cpm";
                lcSQL = lcSQL + " ,Tranposplus.view_lov lsm";
                lcSQL = lcSQL + " ,Tranposplus.view_security sp";
                lcSQL = lcSQL + " ,Tranposplus.client_location_contract__c clw1";
                lcSQL = lcSQL + " ,Tranposplus.Instrument_type__c Instrument_type";
                lcSQL = lcSQL + " ,Tranposplus.VIEW_CLIENT_LOCATION_LIMITS cl";
                lcSQL = lcSQL + " where lc.fcfilenumber=lcc.fcfilenumber";
                lcSQL = lcSQL + " and lcc.fcclientcode=cl.fcclientcode";
                lcSQL = lcSQL + " and cl.fcmain_or_sub='M'";
                lcSQL = lcSQL + " and lc.fcMainClient=clw.fcbranchcode ";
                // Client cpid from its 4th character onward must equal the family code. Characters
                // 11–14 of the contract number are the lov code, and the same slice is matched in
                // the order-type subqueries.
                lcSQL = lcSQL + " and substr(lcc.fccpid,4)=cpm.fncode";
                lcSQL = lcSQL + " and substr(lc.fccontractno,11,4)=lsm.fncode";
                lcSQL = lcSQL + " and Instrument_type.fc_instrument_type__c=sp.fc_instrument_type__c";
                lcSQL = lcSQL + " and rtrim(ltrim(clw.fccollateraltype))='CE'";
                // Only collateral rows in effect today qualify, and an open FDDATETO is treated as
                // a far-future date.
                lcSQL = lcSQL + " and trunc(SYSDATE) between clw.fddatefrom and nvl(clw.FDDATETO, to_date('12/31/9999') )";
                // The firm number is inserted as bare text without quotes.
                lcSQL = lcSQL + " and lf.fcfirmnumber = " + loVelmera.gcFirmnumber + "";
                lcSQL = lcSQL + " and lf.fcfirmnumber=clw.fcfirmnumber";
                lcSQL = lcSQL + " and lf.fcfirmnumber=clw1.fcfirmnumber";
                lcSQL = lcSQL + " and Instrument_type.fcfirmnumber=clw1.fcfirmnumber";
                // An empty cash filter yields "and ()", which Oracle rejects; the catch then
                // reports it.
                lcSQL = lcSQL + " and (" + tcCashsettlementfilter + ")";
                lcSQL = lcSQL + " and lc.fcfirmnumber=clw1.fcfirmnumber";
                lcSQL = lcSQL + " and clw.fcbranchcode=clw1.fcbranchcode";
                lcSQL = lcSQL + " and clw.fccollateraltype=clw1.fccollateraltype";
                lcSQL = lcSQL + " and ltrim(rtrim(clw1.fccollateraltype))='CE'";
                lcSQL = lcSQL + " and clw1.fcfirmnumber=" + loVelmera.gcFirmnumber + "";
                lcSQL = lcSQL + " and (" + tcFosettlementfilter + ")";
                // Clients flagged for FO settlement are excluded, and a null flag counts as not
                // flagged.
                lcSQL = lcSQL + " and (lcc.fcsettforfocli='N' or lcc.fcsettforfocli is null)";
                if (tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 7)
                {
                    lcSQL = lcSQL + " and sp.fcclasscode in ('F','O')";
                }
                lcSQL = lcSQL + " and sp.fcfirmnumber=" + loVelmera.gcFirmnumber + "";
                lcSQL = lcSQL + " and sp.fnyear=" + loVelmera.gnFinancialyear + "";
                // lcFilter, lcBranchcodes and lcFamilyCodes each begin with " and" when set and
                // are empty when unused, so they can be appended as-is.
                lcSQL = lcSQL + tcContractsettlementfilter + lcFilter + lcBranchcodes + lcFamilyCodes;

                if (tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 7)
                {
                    // Rows need buy lock '1' and one of two conditions: leg lock 'N' with a non-F
                    // order type for this year, or an F order type for any year. Both subqueries
                    // fix fnfirmnumber=1 rather than using gcFirmnumber.
                    lcSQL = lcSQL + " and ((lc.fcrus_leg_lock='N' and lcc.fcbuylock__c='1' and substr(lc.fccontractno,11,4) IN (select fncode from lov where fclovname='ORDERTYPE' and fnfirmnumber=1 and fnyear=" + loVelmera.gnFinancialyear + " and instrument_type <> 'F')) ";
                    lcSQL = lcSQL + " or (lcc.fcbuylock__c='1' and substr(lc.fccontractno,11,4) IN (select fncode from lov where fclovname='ORDERTYPE' and fnfirmnumber=1 and instrument_type = 'F'))) ";
                    if (tnAngleselection == 6)
                    {
                        // Angle 6 drops instruments that have a suspense row with both dates set,
                        // while angle 7 keeps only those instruments.
                        lcSQL = lcSQL + " and sp.fcinstrcode not in (select fcinstrcode from suspense where fdfrom is not null and fdto is not null)";
                    }
                    else if (tnAngleselection == 7)
                    {
                        lcSQL = lcSQL + " and sp.fcinstrcode in (select fcinstrcode from suspense where fdfrom is not null and fdto is not null)";
                    }
                }

                // The adapter is stored on loVelmera, so it stays reachable after return. Fill on
                // an already open connection leaves it open.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSQL, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loTable);

                // An empty result is reported like a failure, with a null return and a message, so
                // callers can tell it apart from an exception only by gcErrormessage.
                if (loTable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No contract pending for delivery against cash settlement further!";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // The connection stays open here, so the caller is responsible for closing it.
                return loTable;
            }
            catch (Exception loEx)
            {
                var lnSourceLineNumber = 0;
                if (Regex.IsMatch(loEx.StackTrace, @":line \d+"))
                {
                    if ((Regex.Match(loEx.StackTrace, @":line \d+").Index > 0))
                    {
                        lnSourceLineNumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loEx.StackTrace.Substring(loEx.StackTrace.IndexOf(@":line ", 0) + 6)));
                    }
                }
                // This replaces any earlier message, and GetCurrentMethod names this method in it.
                loVelmera.gcErrormessage = "Error: " + loEx.Message.ToString() + Environment.NewLine + "Exception raised in " + System.Reflection.MethodBase.GetCurrentMethod().Name + "! on line number - " + lnSourceLineNumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log gets user id and IP address joined, plus the SQL as built so far, which
                // is empty if the failure happened before the query text was assembled.
                loVelmera.WriteToErrorLog("Datum", loEx.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSQL);
                return null;
            }
        }
    }
}
