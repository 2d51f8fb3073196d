/*
 * Builds one SQL report over acccodes and vouchdetail, runs it on the Oracle connection held by a
 * branomex object, and returns the rows, or null on failure. getBooktypeTurn checks the connection
 * and process bitness, then turns the user's branch and client limits into three branch fragments.
 * It builds firm, date, tcExchBooktypeFilter and option-type filters. It then splices them into a
 * union of constant marker rows and several selects. Branch, client and firm codes pass through
 * EscapeSqlValue before being quoted. Errors go to loVelmera.gcErrormessage and the error log.
 */
using Velmera;
using Oracle.DataAccess.Client;
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace brokerage
{
	public partial class brokqry
	{
		/// <summary>
		/// Returns null when the connection is not open, a 32-bit process runs on a 64-bit OS,
		/// tnIgnorefirmnumber is 1 with a blank tcFirmfilter, or an exception occurs. With
		/// tnEntiredate 0, rows are limited to tdStartdate..tdEnddate; other values leave both
		/// dates unused. tcExchBooktypeFilter is appended as raw SQL after other conditions, so it
		/// must carry its own leading connective such as " and".
		/// </summary>
		public DataTable getBooktypeTurn(string tcExchBooktypeFilter, int tnEntiredate, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, string tcFirmfilter, int tnEntireproduct, int tnProductcode, int tnOptTurn, String tcMainstring, String tcSubstring, branomex loVelmera)
		{
			string lcSql = string.Empty;
			DataTable loDatatable = new DataTable();
			try
			{
				// Returns at once without logging; no query text exists yet.
				if (loVelmera.gcConn.State != ConnectionState.Open)
				{
					loVelmera.gcErrormessage = "Database connection not available, Please try after sometime.";
					return null;
				}

				if (Environment.Is64BitOperatingSystem)
				{
					if (!Environment.Is64BitProcess)
					{
						loVelmera.gcErrormessage = "Please Use the 64-bit version of DATUM.";
						if (loVelmera.gcConn.State == ConnectionState.Open)
						{
							loVelmera.gcConn.Close();
						}
						return null;
					}
				}

				string lcBranchcode = "", lcBranchcode1 = "", lcBranchcode2 = "";
				string lcClientfilter = String.Empty;

				// Branch limits apply only to ids starting with "S" other than "SOFTWARE"; for any
				// other id the three fragments stay empty and no branch condition is added. An
				// empty gcBranchid makes Substring throw, and the catch block returns null.
				if (loVelmera.gcBranchid.Substring(0, 1) == "S" && loVelmera.gcBranchid != "SOFTWARE")
				{
					if (loVelmera.gnSubho == 1)
					{
						int i;
						lcBranchcode = " and (";
						lcBranchcode1 = " and (";
						lcBranchcode2 = " and (";
						// Builds three OR lists over the same sub-branch heads, against
						// acccodes.branchho, acccodes.branchhoc and vouchdetail.hddcbranchcode;
						// nvl maps null columns to '*' and trim drops padding before comparing. A
						// blank next slot closes all three lists and stops the loop. Example with
						// {"01","02",""}: lcBranchcode becomes " and (
						// trim(nvl(acccodes.branchho,'*'))='01'  or
						// trim(nvl(acccodes.branchho,'*'))='02' )".
						for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
						{
							lcBranchcode += " trim(nvl(acccodes.branchho,'*'))='" + EscapeSqlValue(loVelmera.gaSubbranchho[i]) + "' ";
							lcBranchcode1 += " trim(nvl(acccodes.branchhoc,'*'))='" + EscapeSqlValue(loVelmera.gaSubbranchho[i]) + "' ";
							lcBranchcode2 += " trim(nvl(vouchdetail.hddcbranchcode,'*'))='" + EscapeSqlValue(loVelmera.gaSubbranchho[i]) + "' ";
							if (i + 1 <= loVelmera.gaSubbranchho.Length - 1)
							{
								if (loVelmera.gaSubbranchho[i + 1].Trim() != string.Empty)
								{
									lcBranchcode += " or";
									lcBranchcode1 += " or";
									lcBranchcode2 += " or";
								}
								else
								{
									lcBranchcode += ")";
									lcBranchcode1 += ")";
									lcBranchcode2 += ")";
									break;
								}
							}
						}
						// Any of eight flags adds a client condition; the first set flag in the
						// chain below picks the column for every entry, and gnRelationshipfilter
						// falls to the final else on acccodes.relation.
						if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
						{
							// Starting with the always-false 1=0 lets every entry begin with " or"
							// without a first-entry case. Example with the dealer flag and
							// {"D1","D2",""}: "(1=0 or acccodes.dealer='D1'   or
							// acccodes.dealer='D2' )".
							lcClientfilter += "(1=0";
							for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++)
							{
								if (loVelmera.gnFamilyfilter == 1)
								{
									lcClientfilter += " or acccodes.family='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnSubFamilyfilter == 1)
								{
									lcClientfilter += " or acccodes.subfamily='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnDealerfilter == 1)
								{
									lcClientfilter += " or acccodes.dealer='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnCurDealerfilter == 1)
								{
									lcClientfilter += " or acccodes.curdealer='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnCrossdealerfilter == 1)
								{
									lcClientfilter += " or acccodes.dealer='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' or acccodes.curdealer='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnTeamleaderfilter == 1)
								{
									lcClientfilter += " or acccodes.branchteamleader='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else if (loVelmera.gnIntroducerfilter == 1)
								{
									lcClientfilter += " or acccodes.branchintroducer='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								else
								{
									lcClientfilter += " or acccodes.relation='" + EscapeSqlValue(loVelmera.gaSubbranchcode[i]) + "' ";
								}
								if (i + 1 <= loVelmera.gaSubbranchcode.Length - 1)
								{
									if (loVelmera.gaSubbranchcode[i + 1].Trim() != string.Empty)
									{
										lcClientfilter += " ";
									}
									else
									{
										lcClientfilter += ")";
										break;
									}
								}
							}
							// The client condition joins only the two acccodes fragments;
							// lcBranchcode2, used on vouchdetail, keeps just the branch list.
							lcBranchcode += " and " + lcClientfilter;
							lcBranchcode1 += " and " + lcClientfilter;
						}
					}
					else
					{
						lcBranchcode = " and acccodes.branchho= '" + EscapeSqlValue(loVelmera.gcBranchcode) + "' ";
						lcBranchcode1 = " and acccodes.branchhoc= '" + EscapeSqlValue(loVelmera.gcBranchcode) + "' ";
						lcBranchcode2 = " and trim(nvl(vouchdetail.hddcbranchcode,'*'))='" + EscapeSqlValue(loVelmera.gcBranchcode) + "' ";
					}
				}
				string lcRptfilter = string.Empty;
				string lcRptfilter2 = string.Empty;
				string lcFirmfilter = string.Empty;
				string lcFirmfilter2 = string.Empty;

				// tnIgnorefirmnumber 1 takes the firm from tcFirmfilter instead of gcFirmnumber
				// and refuses a blank value; a null tcFirmfilter throws on Trim and ends in the
				// catch block. Four copies of the firm condition exist because each gets different
				// extra clauses below.
				if (tnIgnorefirmnumber == 1)
				{
					if (string.IsNullOrWhiteSpace(tcFirmfilter.Trim()))
					{
						loVelmera.gcErrormessage = "Appropriate filter needs to be selected";
						return null;
					}
					else
					{
						// Every capital P is removed before quoting, e.g. "P12" gives
						// firmcode='12'.
						lcRptfilter2 += " and acccodes.firmcode= '" + EscapeSqlValue(tcFirmfilter.Replace("P", "")) + "'";
						lcFirmfilter += " and acccodes.firmcode='" + EscapeSqlValue(tcFirmfilter.Replace("P", "")) + "'";
						lcRptfilter += " and acccodes.firmcode='" + EscapeSqlValue(tcFirmfilter.Replace("P", "")) + "'";
						lcFirmfilter2 += " and acccodes.firmcode='" + EscapeSqlValue(tcFirmfilter.Replace("P", "")) + "'";
					}
				}
				else
				{
					lcRptfilter2 += " and acccodes.firmcode= '" + EscapeSqlValue(loVelmera.gcFirmnumber) + "' ";
					lcFirmfilter += " and acccodes.firmcode='" + EscapeSqlValue(loVelmera.gcFirmnumber) + "' ";
					lcRptfilter += " and acccodes.firmcode='" + EscapeSqlValue(loVelmera.gcFirmnumber) + "' ";
					lcFirmfilter2 += " and acccodes.firmcode='" + EscapeSqlValue(loVelmera.gcFirmnumber) + "' ";
				}
				// Only tnEntiredate 0 adds the period, compared with >= and <=. It uses
				// authoriseddate in lcRptfilter and lcFirmfilter, and vouchdetail.voucherdate in
				// lcRptfilter2, with yyyy-MM-dd text matching the to_date mask. lcFirmfilter2
				// never gets dates, so the seqnumber subquery is bounded by firm and financial
				// year only.
				if (tnEntiredate == 0)
				{
					lcRptfilter += " and acccodes.authoriseddate>= to_date('" + tdStartdate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd')";
					lcRptfilter += " and acccodes.authoriseddate<= to_date('" + tdEnddate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd') ";

					lcFirmfilter += " and acccodes.authoriseddate>= to_date('" + tdStartdate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd')";
					lcFirmfilter += " and acccodes.authoriseddate<= to_date('" + tdEnddate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd') ";

					lcRptfilter2 += " and vouchdetail.voucherdate>= to_date('" + tdStartdate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd')";
					lcRptfilter2 += " and vouchdetail.voucherdate<= to_date('" + tdEnddate.ToString("yyyy-MM-dd") + "','yyyy-mm-dd') ";
				}

				// Added as given to lcRptfilter. In lcRptfilter2 "acccodes." is replaced by a
				// space, and in lcFirmfilter it is removed, leaving column names unqualified
				// there. Example: " and acccodes.exchange='X'" becomes " and  exchange='X'" in
				// lcRptfilter2.
				if (!string.IsNullOrWhiteSpace(tcExchBooktypeFilter))
				{
					lcRptfilter += tcExchBooktypeFilter;
					lcRptfilter2 += tcExchBooktypeFilter.Replace("acccodes.", " ");
					lcFirmfilter += tcExchBooktypeFilter.Replace("acccodes.", "");
				}

				string lcTrail = string.Empty;
				string lcTrail1 = string.Empty;
				string lcTrail2 = string.Empty;
				string lcStyle = "style='border-right: solid 1px #000000;border-bottom: solid 1px #000000;'";
				string lcParameter = "align='center' valign='middle' class='table_result_tr' ";
				string lcParameter2 = "align='left' valign='middle' class='table_result_tr' ";
				string lcParameter3 = "align='Right' valign='middle' class='table_result_tr' ";
				string lcCommonBack = "<tr>";
				string tbltag = "</table>";
				string tdtag = "</td>";
				string trtag = "</tr>";
				string lcKeypress = "onkeydown='' style='width: 95px' onkeypress='return tabE(this, event)'";
				string lcKeyup = string.Empty;
				string lcOptfilter = "";

				// Drops rows whose remarks equal lcKeypress (null remarks count as '*'). tnOptTurn
				// 0 then excludes option types AP, AC, AS and AW, and any other value keeps only
				// those. This filter is applied only to the record_no 3 selects.
				if (tnOptTurn == 0)
				{
					lcOptfilter = " and nvl(acccodes.remarks,'*') not in ('" + EscapeSqlValue(lcKeypress) + "'" + (string.IsNullOrEmpty(lcKeyup) ? "" : ",'" + lcKeyup + "'") + ") and acccodes.optiontype not in ('AP','AC','AS','AW')";
				}
				else
				{
					lcOptfilter = " and nvl(acccodes.remarks,'*') not in ('" + EscapeSqlValue(lcKeypress) + "'" + (string.IsNullOrEmpty(lcKeyup) ? "" : ",'" + lcKeyup + "'") + ") and acccodes.optiontype in ('AP','AC','AS','AW')";
				}

				// The outer select fixes the column order for the union. Every branch below must
				// yield the same number of columns in that order, which is why rows without data
				// pad with '' and 0. Rows are sorted by record_no only.
				lcSql = string.Empty;
				lcSql += " select record_no,rectype,datesort,voucher_no,family,trandate,deliverydate,trantype,particulars,optiontype,patype,instrument,assetcode,firmcode,";
				lcSql += " strategy,strategyname,maturity,maturitydate,exercisedate,optionname" + lcTrail + "";
				lcSql += ",scriptname,contract_size,Buycontractqty,Buybookvalue,Sellcontractqty,Sellbookvalue,contractqty,";
				lcSql += " Closecontractqty,close_rate,Closebookvalue,exchange_rate_difference,variation_difference,mtm_difference,";
				lcSql += " totalbrokerage,narration,row_order,distinctord,curmaturity,matitle,mainstring,substring from ( ";
				// Records 1 and 2 are constant rows from dual carrying markup text and the current
				// time in matitle, so they are returned even when no data row matches.
				lcSql += " select 1 as record_no, 2 as rectype, 1 datesort, '" + tbltag + "' voucher_no, '" + tdtag + "' family,";
				lcSql += " trunc(sysdate) trandate, '' deliverydate, '' trantype, '' particulars, TO_CHAR(' ') optiontype, TO_CHAR(' ') patype, '' instrument, '' assetcode, TO_CHAR(' ') firmcode,";
				lcSql += " '' strategy, '' strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, '' scriptname, 0 contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, 0 totalbrokerage, '' narration, 1 row_order, 0 distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from dual ";
				lcSql += " union all ";
				lcSql += " select 2 as record_no, 2 as rectype, 1 datesort, '" + EscapeSqlValue(lcParameter2) + "' voucher_no, '" + tdtag + "' family, trunc(sysdate) trandate, '' deliverydate, '" + trtag + "' trantype,";
				lcSql += " '' particulars, TO_CHAR(' ') optiontype, TO_CHAR(' ') patype, '' instrument, '' assetcode, TO_CHAR(' ') firmcode,";
				lcSql += " '' strategy, '' strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, '' scriptname, 0 contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, 0 totalbrokerage, '' narration, 1 row_order, 0 distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from dual ";
				lcSql += " union all ";
				// Record 4 lists acccodes rows with balanceqty above 0, audited 0 or 1 and a
				// non-null family, limited by lcBranchcode1 and lcRptfilter. nvl turns a null
				// orderstatus into '*', because a bare null would make the <> checks unknown and
				// drop the row.
				lcSql += " select 4 as record_no, 5 as rectype, 1 datesort, acccodes.vouchercode voucher_no, acccodes.family, acccodes.authoriseddate trandate, '' deliverydate, acccodes.forexchange trantype,";
				lcSql += " rtrim(replace(acccodes.scriptname,'LONG ',''))||' - '||acccodes.contractsize particulars, acccodes.optiontype, acccodes.patype, acccodes.instrument, acccodes.assetcode, acccodes.firmcode,";
				lcSql += " acccodes.strategy, acccodes.entrydescript strategyname, 0 maturity, to_char(acccodes.expdate,'dd/mm/yyyy') maturitydate, '' exercisedate, acccodes.constitution optionname,";
				lcSql += " acccodes.scriptname, acccodes.contractsize contract_size, acccodes.noofcontracts Buycontractqty, acccodes.bookvalue_cur Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, acccodes.noofcontracts contractqty,";
				lcSql += " 0 Closecontractqty, nvl(acccodes.close_rate,0) close_rate, 0 Closebookvalue, nvl(acccodes.diffvalue_cur,0) exchange_rate_difference, nvl(acccodes.pmfpmdiff_cur,0) variation_difference, nvl(acccodes.mtmvaluefor,0) mtm_difference,";
				lcSql += " nvl(acccodes.totalbrokerage,0) totalbrokerage, acccodes.narration, 1 row_order, acccodes.seqnumber distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes where acccodes.booktype<>'" + EscapeSqlValue(lcStyle) + "' and acccodes.exchange<>'" + EscapeSqlValue(lcParameter) + "'";
				lcSql += " " + lcBranchcode1;
				lcSql += " and nvl(acccodes.orderstatus,'*')<>'" + EscapeSqlValue(lcParameter3) + "' ";
				lcSql += " and nvl(acccodes.orderstatus,'*')<>'" + lcCommonBack + "' " + lcRptfilter;
				lcSql += " and acccodes.audited in (0,1) ";
				lcSql += " and acccodes.family is not null" + lcTrail2 + "";
				lcSql += " and acccodes.balanceqty>0 ";
				lcSql += " union all ";
				// The four record 3 selects share one where clause (lcOptfilter, orderstatus other
				// than C, lcBranchcode1, lcRptfilter) and differ in family label and kept fields.
				// Sub Brokerage and Brokerage Charges use distinctord 777. A null orderstatus
				// fails <>'C' here, unlike the nvl checks in record 4.
				lcSql += " select 3 as record_no, 2 as rectype, 1 datesort, '" + EscapeSqlValue(lcParameter2) + "' voucher_no, 'Future' family,";
				lcSql += " acccodes.authoriseddate trandate, '' deliverydate, '' trantype, acccodes.scriptname particulars, acccodes.optiontype, acccodes.patype, acccodes.instrument, acccodes.assetcode, acccodes.firmcode,";
				lcSql += " acccodes.strategy, acccodes.entrydescript strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, acccodes.scriptname, acccodes.contractsize contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, nvl(acccodes.totalbrokerage,0) totalbrokerage, '' narration, 2 row_order, acccodes.seqnumber distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes where 1=1 " + lcOptfilter;
				lcSql += " and acccodes.orderstatus<>'C' " + lcBranchcode1 + lcRptfilter;
				lcSql += " union all ";
				lcSql += " select 3 as record_no, 2 as rectype, 1 datesort, '" + EscapeSqlValue(lcParameter2) + "' voucher_no, 'Option' family,";
				lcSql += " acccodes.authoriseddate trandate, '' deliverydate, '' trantype, acccodes.scriptname particulars, acccodes.optiontype, acccodes.patype, acccodes.instrument, acccodes.assetcode, acccodes.firmcode,";
				lcSql += " acccodes.strategy, acccodes.entrydescript strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, acccodes.scriptname, acccodes.contractsize contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, nvl(acccodes.totalbrokerage,0) totalbrokerage, '' narration, 2 row_order, acccodes.seqnumber distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes where 1=1 " + lcOptfilter;
				lcSql += " and acccodes.orderstatus<>'C' " + lcBranchcode1 + lcRptfilter;
				lcSql += " union all ";
				lcSql += " select 3 as record_no, 2 as rectype, 1 datesort, '" + EscapeSqlValue(lcParameter2) + "' voucher_no, 'Sub Brokerage' family,";
				lcSql += " acccodes.authoriseddate trandate, '' deliverydate, '' trantype, '' particulars, TO_CHAR(' ') optiontype, TO_CHAR(' ') patype, '' instrument, '' assetcode, acccodes.firmcode,";
				lcSql += " '' strategy, '' strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, '' scriptname, 0 contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, nvl(acccodes.totalbrokerage,0) totalbrokerage, '' narration, 2 row_order, 777 distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes where 1=1 " + lcOptfilter;
				lcSql += " and acccodes.orderstatus<>'C' " + lcBranchcode1 + lcRptfilter;
				lcSql += " union all ";
				lcSql += " select 3 as record_no, 2 as rectype, 1 datesort, '" + EscapeSqlValue(lcParameter2) + "' voucher_no, 'Brokerage Charges' family,";
				lcSql += " acccodes.authoriseddate trandate, '' deliverydate, '' trantype, '' particulars, TO_CHAR(' ') optiontype, TO_CHAR(' ') patype, '' instrument, '' assetcode, acccodes.firmcode,";
				lcSql += " '' strategy, '' strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, '' scriptname, 0 contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, 0 contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, nvl(acccodes.totalbrokerage,0) totalbrokerage, acccodes.narration, 2 row_order, 777 distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes where 1=1 " + lcOptfilter;
				lcSql += " and acccodes.orderstatus<>'C' " + lcBranchcode1 + lcRptfilter;
				lcSql += " union all ";
				// Record 10 joins vouchdetail to acccodes on voucher code and detail number. It
				// labels family by audited (0 Executed, else Closed) and takes quantity,
				// BROKERAGE1 and narration from vouchdetail. Its filters are lcBranchcode,
				// lcRptfilter2, lcFirmfilter and lcBranchcode2, so dates apply to both voucherdate
				// and authoriseddate.
				lcSql += " select 10 as record_no, 2 as rectype, 1 datesort, vouchdetail.vouchercode voucher_no, 'Brokerage Charges for '||(case when acccodes.audited=0 then 'Executed' else 'Closed' end) family,";
				lcSql += " vouchdetail.voucherdate trandate, vouchdetail.deliverydate, vouchdetail.hddcbuysell trantype, acccodes.scriptname particulars, acccodes.optiontype, acccodes.patype, acccodes.instrument, acccodes.assetcode, acccodes.firmcode,";
				lcSql += " acccodes.strategy, acccodes.entrydescript strategyname, 0 maturity, '' maturitydate, '' exercisedate, '' optionname, acccodes.scriptname, acccodes.contractsize contract_size,";
				lcSql += " 0 Buycontractqty, 0 Buybookvalue, 0 Sellcontractqty, 0 Sellbookvalue, vouchdetail.qty contractqty, 0 Closecontractqty, 0 close_rate, 0 Closebookvalue,";
				lcSql += " 0 exchange_rate_difference, 0 variation_difference, 0 mtm_difference, nvl(vouchdetail.BROKERAGE1,0) totalbrokerage, vouchdetail.narration, 2 row_order, 777 distinctord, '' curmaturity,";
				lcSql += " to_char(sysdate,'dd/mm/yyyy hh12:MI AM') matitle, '' mainstring, '' substring from acccodes inner join vouchdetail on vouchdetail.vouchercode=acccodes.vouchercode and vouchdetail.vouchdetailno=acccodes.vouchdetailno where acccodes.booktype<>'" + EscapeSqlValue(lcStyle) + "' and acccodes.exchange<>'" + EscapeSqlValue(lcParameter) + "'";
				lcSql += " " + lcBranchcode;
				lcSql += " and nvl(vouchdetail.orderstatus,'*')<>'" + EscapeSqlValue(lcParameter3) + "' ";
				lcSql += " and nvl(vouchdetail.orderstatus,'*')<>'" + lcCommonBack + "' " + lcRptfilter2;
				lcSql += " and acccodes.audited in (0,1) ";
				lcSql += " and vouchdetail.narration is not null" + lcTrail1 + "";
				lcSql += " and vouchdetail.valuedate is not null ";
				lcSql += lcFirmfilter + lcBranchcode2;
				// Keeps only seqnumbers that also appear on an acccodes row of the same firm in
				// financial year gnFinancialyear, which is spliced in unquoted.
				lcSql += " and acccodes.seqnumber in (select seqnumber from acccodes where 1=1 ";
				lcSql += " " + lcFirmfilter2;
				lcSql += " and finyear=" + loVelmera.gnFinancialyear + "";
				lcSql += " ) ";
				lcSql += " ) turn ";
				lcSql += " order by record_no ";
				// On success the connection is left open and gcErrormessage is not set, so closing
				// the connection falls to the caller.
				loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(loDatatable);
				return loDatatable;
			}
			catch (Exception ex)
			{
				int lnlineno = 0;
				if (Regex.IsMatch(ex.StackTrace, @"\:line\s\d+$"))
				{
					if (Regex.Match(ex.StackTrace, @"\:line\s\d+$").Index > 0)
					{
						lnlineno = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line") + 6)));
					}
				}

				loVelmera.gcErrormessage = "Source : " + ex.Message + System.Environment.NewLine + "Module name : " + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Line Number : " + lnlineno + ".";
				// Logs the method name, stack trace, composed message, firm number, an empty user
				// field and the SQL built so far, and only then closes the connection.
				loVelmera.WriteToErrorLog("getBooktypeTurn", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcSql);
				if (loVelmera.gcConn.State == ConnectionState.Open)
				{
					loVelmera.gcConn.Close();
				}
				return null;
			}
		}

		/// <summary>
		/// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. O'NEIL
		/// becomes O''NEIL. Null is returned as null, which string concatenation treats as empty,
		/// giving ''.
		/// </summary>
		private static string EscapeSqlValue(string tcValue)
		{
			return tcValue == null ? null : tcValue.Replace("'", "''");
		}
	}
}
