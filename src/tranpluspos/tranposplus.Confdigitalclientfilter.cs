/*
 * Builds one large Oracle SQL statement from the branch settings held on loVelmera and from the
 * caller's client, settlement, contract and mode arguments, runs it over loVelmera.gcConn, and
 * turns each returned client row into a row of a second table whose schema comes from
 * Tblmodificationinfo. Control runs through connection and process-bitness guards, then default
 * settlement predicates and branch and sub-broker IN lists. Next comes one inner query chosen by
 * tnPrintonlybounced, tnPrintonlyFailures, tnMergecontract and tcClientnamefilter, an outer query
 * wrapping it, and the fill. Last, each row gets an output file name chosen from tcDigitalprovider
 * and a Y/N flag for whether that file already exists. The caller must open gcConn first; after
 * that guard, every exit closes it if it is still open. Failures inside the try block are reported
 * through loVelmera.gcErrormessage and a null return.
 */
#pragma warning disable 108, 114, 219, 162
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Security;
using Velmera;
using AldeRia;
using System.Diagnostics;
using Oracle.DataAccess.Client;

namespace tranpluspos
{    
	public partial class tranposplus {
		/// <summary>
		/// Returns the built output table, or null with loVelmera.gcErrormessage set in four cases:
		/// the connection is not open, the process is 32-bit on a 64-bit OS, the query returns no
		/// rows, or anything inside the try block throws. Integer flags are compared against
		/// specific values: mostly 1, with 0 also tested for tnMergecontract and tnEntirecontract,
		/// and 1 or 2 for tnIgnoreeconfirm. Any other value takes the fall-through path of that
		/// test.
		/// </summary>
		public DataTable Confdigitalclientfilter(System.DateTime tdTransactiondate, Velmera.branomex loVelmera, int tnAngleselection, int tnDatasessionid, string tcClientfilter, string tcClientnamefilter, string tcDigitalprovider, string tcFilepath, int tnPrintonlybounced, int tnPrintonlyFailures, AldeRia.branomex loAldeRia, string tcCashsettlementfilter, string tcFosettlementfilter, int tnIgnoreeconfirm, int tnIgnoreFamily, int tnMergecontract, int tnEntirecontract, double tnStartcontractno, double tnEndcontractno, string tcContractselfilter, int tnIgnoresubbroker)
		{
            // Starts as null so the catch block can still hand it to the error log when a failure
            // happens before any SQL text is assigned; later it holds whichever statement was
            // built last, the main query or the Tblmodificationinfo query.
            string lcSql = null;
			// Receives the rows of the main query; the loop near the end produces exactly one
			// output row for each row held here.
			DataTable loTable;
			string lcSubbranchfilter, lcInnersql;
			// Client fragments: lcClientfilterstring goes into first halves of the queries,
			// lcClientnamefilterstring into second halves, and lcfamilysubbrokerfilterstring into
			// the outer query.
			string lcClientfilterstring, lcClientnamefilterstring, lcfamilysubbrokerfilterstring;
			int i;
			string lctran_sett_norfilterstring, lcPartycodefilter;
			// Output table whose columns come from the Tblmodificationinfo query; the loop appends
			// rows to it and it is copied into loResulttable at the end.
			DataTable loOutputset;
			string lcfilename;
			DataRow loDr;
			// Holds the part of the stack trace kept for the error message; stays empty when no
			// drive-letter path is found in the trace.
			string lcErrorline;
            // Assigned only at the end of the try block or in the catch, so the single return at
            // the bottom sees either the copied output or null; the earlier guard returns bypass
            // it.
            DataTable loResulttable;

            try
            {
                // Guard before anything else: the method never opens gcConn itself, so the caller
                // must open it; this return leaves the connection state untouched since it is not
                // open.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "49~Database not connected";
                    return null;
                }

                // The bitness check applies only on a 64-bit OS; on a 32-bit OS a 32-bit process
                // passes straight through.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    if (!System.Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "205~This is 64Bit genrator. Configure this genrator in 64Bit environment.";
                        // The connection is closed before this return, so a caller that retries
                        // must open it again.
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // An empty or null cash settlement filter becomes an always-true predicate led by
                // "and", so splicing it into a condition list continues the condition and removes
                // no rows. Caller-supplied text is inserted as is and must likewise start with a
                // connective.
                if (string.IsNullOrEmpty(tcCashsettlementfilter))
					tcCashsettlementfilter = "and 93=93";

                // Same default for tcFosettlementfilter; it is spliced only into the second halves
                // of the Union All queries, while the cash filter goes into the first halves.
                if (string.IsNullOrEmpty(tcFosettlementfilter))
					tcFosettlementfilter = "and 94=94";

				// Every filter fragment starts empty so that, when the branch test below is false,
				// appending them later adds no text and the query is not narrowed by branch, party
				// or sub-broker.
				loTable = new DataTable();
				lcInnersql = string.Empty;
				lcPartycodefilter = string.Empty;
				lcfamilysubbrokerfilterstring = string.Empty;
				lcSubbranchfilter = string.Empty;
				lctran_sett_norfilterstring = string.Empty;

				// Branch narrowing happens only for branch ids whose first character is "T",
				// excluding the exact id "TBRS". The single & evaluates both sides; an empty
				// gcBranchid makes Substring(0, 1) throw, and that lands in the catch block.
				if (loVelmera.gcBranchid.Substring(0, 1) == "T" & loVelmera.gcBranchid != "TBRS") {
					// With gnSubho equal to 1 the lists come from the gaSubbranchho array; with
					// any other value a single equality filter on gcBranchcode is used instead.
					if (loVelmera.gnSubho == 1) {
						i = 1;
						// Three IN lists are built in step from the same array: branch codes
						// tested on X.BRANCH_CD, settlement numbers on Tran_Sett_No, and the same
						// codes again on Party_Code.
						lcSubbranchfilter = "And X.BRANCH_CD IN (";
						lctran_sett_norfilterstring = "And Tran_Sett_No IN (";
						lcPartycodefilter = "And Party_Code IN (";

						// Each entry is appended as a quoted literal, then the lookahead below
						// decides whether more follow. Scanning stops at the first blank entry:
						// with {"B1","B2"," ","B4"} the loop adds B1 and B2, sees the blank at
						// index 2 while on index 1, closes the lists and breaks, so B4 is never
						// included.
						for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++) {
							lcSubbranchfilter = lcSubbranchfilter + "'" + loVelmera.gaSubbranchho[i] + "',";
							// Each sub-branch contributes a subquery listing the distinct
							// tran_sett_no values recorded for that branch in
							// trcash_settlement_norms, so the settlement filter follows the
							// branches rather than fixed numbers.
							lctran_sett_norfilterstring = lctran_sett_norfilterstring + "(Select distinct tran_sett_no from trcash_settlement_norms where branch_cd='" + loVelmera.gaSubbranchho[i] + "'),";
							lcPartycodefilter = lcPartycodefilter + "'" + loVelmera.gaSubbranchho[i] + "',";

							// Lookahead: the next element is inspected only when one exists; on
							// the last element nothing is appended here and the loop ends by its
							// own bound.
							if ((i + 1) <= (loVelmera.gaSubbranchho.Length - 1)) {
								// Trim makes entries made only of spaces count as blank; a null
								// entry would throw here and go to the catch block.
								if (!(loVelmera.gaSubbranchho[i + 1].Trim() == string.Empty)) {
									lcSubbranchfilter += ",";
									lctran_sett_norfilterstring += ",";
									lcPartycodefilter += ",";
								}
                                else
                                {
									// The closing entries are placeholders: a literal 0 for
									// branch, a select on DUAL for settlement numbers, and '0' for
									// party code, each followed by the closing parenthesis.
									lcSubbranchfilter = lcSubbranchfilter + "0)";
									lctran_sett_norfilterstring = lctran_sett_norfilterstring + " Select Distinct Tran_Sett_No From Dual) ";
									lcPartycodefilter = lcPartycodefilter + " '0') ";
                                    // Breaking here means entries after the first blank are
                                    // ignored even when they are not blank.
                                    break;
                                }
							}
						}

						// The Sub_Broker list is built when any of eight flags equals 1; the |
						// operator evaluates them all. Its codes come from gaSubbranchcode, not
						// from gaSubbranchho.
						if (loVelmera.gnFamilyfilter == 1 | loVelmera.gnSubFamilyfilter == 1 | loVelmera.gnDealerfilter == 1 | loVelmera.gnTeamleaderfilter == 1 | loVelmera.gnIntroducerfilter == 1 | loVelmera.gnRelationshipfilter == 1 | loVelmera.gnCurDealerfilter == 1 | loVelmera.gnCrossdealerfilter == 1) {
							i = 0;
							lcfamilysubbrokerfilterstring  = lcfamilysubbrokerfilterstring + "And Sub_Broker IN (";

							for (i = 0; i <= loVelmera.gaSubbranchcode.Length - 1; i++) {
								// The branch taken is the first flag set, in the order family,
								// sub-family, dealer, current dealer, cross dealer, team leader,
								// introducer; when only the relationship flag is set, the else
								// branch runs. Every branch appends the current code as a quoted
								// literal, and the cross-dealer branch appends it twice.
								if (loVelmera.gnFamilyfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else if (loVelmera.gnSubFamilyfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else if (loVelmera.gnDealerfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else if (loVelmera.gnCurDealerfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else if (loVelmera.gnCrossdealerfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
                                    lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
                                } else if (loVelmera.gnTeamleaderfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else if (loVelmera.gnIntroducerfilter == 1) {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								} else {
									lcfamilysubbrokerfilterstring = lcfamilysubbrokerfilterstring + "'" + loVelmera.gaSubbranchcode[i] + "',";
								}

								// Same stop-at-first-blank rule as the sub-branch loop, but this
								// list is closed with a quoted '0' placeholder: {"S1"," "} adds
								// S1, sees the blank next and closes.
								if ((i + 1) <= (loVelmera.gaSubbranchcode.Length - 1)) {
									if (!(loVelmera.gaSubbranchcode[i + 1].Trim() == string.Empty)) {
										lcfamilysubbrokerfilterstring  = lcfamilysubbrokerfilterstring + ",";
									} else {
										lcfamilysubbrokerfilterstring  = lcfamilysubbrokerfilterstring + "'0')";
										break;
									}
								}
							}
						}
					} else {
						// Single-branch case uses equality tests against gcBranchcode. The
						// settlement test compares with a subquery using =, so Oracle needs that
						// subquery to return at most one tran_sett_no for the branch; more than
						// one raises an error, which the catch block reports.
						lcSubbranchfilter = "AND X.BRANCH_CD = '" + loVelmera.gcBranchcode + "'";
						lctran_sett_norfilterstring = "AND Tran_Sett_No = (Select distinct tran_sett_no from trcash_settlement_norms where branch_cd='" + loVelmera.gcBranchcode + "')";
						lcPartycodefilter = "AND Party_Code = '" + loVelmera.gcBranchcode + "'";
					}
				}

				// Client fragments and the file name start empty so that, without a client filter,
				// nothing is appended for them.
				lcClientfilterstring = string.Empty;
				lcClientnamefilterstring = string.Empty;
				lcfilename = string.Empty;

				// Mode priority: the bounced flag is tested first, then failures, then the
				// default; if both flags are 1, only the bounced query is built.
				if (tnPrintonlybounced == 1) {
					if (!string.IsNullOrEmpty(tcClientfilter)) {
						// tcClientfilter is a comma-separated list. Replace inserts
						// quote-comma-quote between items but adds no outer quotes, so the caller
						// supplies them: "'C01,C02'" becomes IN ('C01','C02'). Here the values are
						// matched against DPM.CLIENT_NAME1.
						lcClientfilterstring = "AND DPM.CLIENT_NAME1 IN (" + tcClientfilter.Replace(",", "','") + ")";
					}

					// Bounced query: per client it selects branch, party, member code and latest
					// transaction date. Its display columns are each Max over a concatenation that
					// begins with branch, sub-broker, party, direction, date and name, so Max
					// takes the value from the row whose prefix sorts highest in the group.
					lcInnersql = lcInnersql + "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))CPartyCode," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))CPartyCode1,";
                    lcInnersql = lcInnersql + "   Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId" + loVelmera.gcFirmnumber + "'";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||BD.Bank_Acct_No)BankAcctNo,";
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2," + tdTransactiondate.ToString("dd-MM-yyyy");
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                    lcInnersql = lcInnersql + "   ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                    // Derived table X pairs each trcash_settlement_norms row with its Tran_Mast
                    // entry on both Tran_No and Sett_Type and exposes the direction as CrDr, which
                    // the net-amount test uses.
                    lcInnersql = lcInnersql + "   From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                    lcInnersql = lcInnersql + "   trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                    lcInnersql = lcInnersql + "   Tran_Mast.cr_dr CrDr " + lcClientfilterstring;
                    lcInnersql = lcInnersql + "   From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type " + tdTransactiondate.ToString("dd-MM-yyyy");
					lcInnersql = lcInnersql + ") X,";
                    lcInnersql = lcInnersql + " DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                    // The (+) marks are Oracle's outer-join notation: a party with no DP_Mstr row,
                    // or a client master with no IFSC or MICR entry, still yields a row with nulls
                    // on the optional side. Party codes are trimmed on both sides so padded codes
                    // still match.
                    lcInnersql = lcInnersql + " Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                    lcInnersql = lcInnersql + " And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                    lcInnersql = lcInnersql + " And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code " + loVelmera.gcFirmnumber + "'";
                    lcInnersql = lcInnersql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No " + lcClientfilterstring + "' ";
					// Grouping includes direction, transaction date and settlement number, so a
					// client gets one group per date, settlement and CrDr value rather than one
					// overall.
					lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr,X.Tran_Date,X.tran_sett_no  " ;
					lcInnersql = lcInnersql + "   HAVING SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE (0-Nvl(Trdebit,0)) END))<0 " + tdTransactiondate.ToString("dd-MM-yyyy");
					lcInnersql = lcInnersql + "   Order by X.Branch_cd,X.Party_Code ";
				} else if (tnPrintonlyFailures == 1) {
					if (!string.IsNullOrEmpty(tcClientfilter)) {
						lcClientfilterstring = "AND DPM.CLIENT_NAME1 IN (" + tcClientfilter.Replace(",", "','") + ")";
					}

					lcInnersql = "";
					lcInnersql = lcInnersql + "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))CPartyCode," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))CPartyCode1,";
                    lcInnersql = lcInnersql + "   Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId" + loVelmera.gcFirmnumber + "'";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||BD.Bank_Acct_No)BankAcctNo,";
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,";
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo," ;
                    lcInnersql = lcInnersql + "   Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                    lcInnersql = lcInnersql + "   ,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                    lcInnersql = lcInnersql + "   ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                    lcInnersql = lcInnersql + "   From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                    lcInnersql = lcInnersql + "   trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                    lcInnersql = lcInnersql + "   Tran_Mast.cr_dr CrDr " + lcClientfilterstring;
                    // Under SQL's NOT IN rules, a row whose Tran_Cat is null is also excluded,
                    // since its comparison is unknown rather than true.
                    lcInnersql = lcInnersql + "   From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Tran_Mast.Tran_Cat Not In('BOUNCE','OBC')  And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type " + tdTransactiondate.ToString("dd-MM-yyyy");
					lcInnersql = lcInnersql + ") X ,";
                    lcInnersql = lcInnersql + " DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                    lcInnersql = lcInnersql + " Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                    lcInnersql = lcInnersql + " And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                    lcInnersql = lcInnersql + " And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                    // Only the mapping flagged as default (Def_Bank_Acct 'Y') whose account number
                    // matches a Client_Bank_Detail row joins, so a client without such an account
                    // drops out of the result.
                    lcInnersql = lcInnersql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
					lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr,X.Tran_Date,X.tran_sett_no " ;
					// Net test: credits add Trdebit, other directions subtract it, and nulls count
					// as zero. Because CrDr is a grouping column here, each group holds one
					// direction. A 'D' group with Trdebit 250 sums to −250 and is kept; a 'C'
					// group with 100 sums to +100 and is dropped.
					lcInnersql = lcInnersql + "   HAVING SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE (0-Nvl(Trdebit,0)) END))<0 ";
					lcInnersql = lcInnersql + "   Order by X.Branch_cd,X.Party_Code ";
				} else {
					// The default mode builds two client fragments from the same list: one on
					// DPM.CLIENT_NAME1 for first halves and a WHERE on CLTCODE for second halves.
					// The same outer-quote rule applies.
					if (!string.IsNullOrEmpty(tcClientfilter)) {
						lcClientfilterstring = "AND DPM.CLIENT_NAME1 IN (" + tcClientfilter.Replace(",", "','") + ")";
						lcClientnamefilterstring = "WHERE CLTCODE IN (" + tcClientfilter.Replace(",", "','") + ")";
					}

					// Merged-contract queries outer-join TRPARTY_SHARE on party code and expose
					// its Party_Code1 as Party_Code. They then stack two selects with Union All:
					// the first keyed by settlement type and series, the second by direction with
					// a fixed literal in place of type and series.
					if (tnMergecontract == 1) {
                        // The two merged variants differ only in whether tcClientnamefilter is
                        // spliced into both halves; empty or null text selects this variant,
                        // without it.
                        if (string.IsNullOrEmpty(tcClientnamefilter))
                        {
                            lcInnersql = "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                            // The first-half key joins branch, sub-broker, party and shared party
                            // code with the category and the trade date, which falls back to the
                            // transaction date when Sauda_Date is null. Then come the name, 'B-',
                            // settlement type, series and 'S'.
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'S')CPartyCode1," ;
                            lcInnersql = lcInnersql + "Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'RT'||'" + loVelmera.gcFirmnumber + "'";
                            // The first half receives the cash settlement filter, the client-name
                            // list and the settlement-number list, in that order.
                            lcInnersql = lcInnersql + tcCashsettlementfilter + lcClientfilterstring + lctran_sett_norfilterstring;
                            lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                            lcInnersql = lcInnersql + "Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                            // All three CASE arms yield 'PPD', so BenAcctType is 'PPD' whatever
                            // the client name contains.
                            lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                            // BatchDate is the latest transaction date as YYYYMMDD;
                            // Instruction_Code falls back to '11' when no instrument code is
                            // found.
                            lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                            // Fallbacks when values are missing: FileRef becomes the latest
                            // transaction date as DDMMYYYY, FileRefType '11', clientmaintype 'I'
                            // and introducername 'HO'.
                            lcInnersql = lcInnersql + " ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                            lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                            lcInnersql = lcInnersql + "trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                            // The (+) on TRPARTY_SHARE keeps settlement rows that have no share
                            // entry; their Party_Code is then null.
                            lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr,TRPARTY_SHARE.Party_Code1 Party_Code From Trcash_Settlement_Norms,Tran_Mast,TRPARTY_SHARE Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type and Trcash_Settlement_Norms.party_code=TRPARTY_SHARE.Party_Code(+) ";
						lcInnersql = lcInnersql + ") X," ;
                        lcInnersql = lcInnersql + "   DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Series,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN nvl(Party_Code,'XXX') = 'XXX' THEN Nvl(X.Trdebit,0) ELSE Nvl(X.Trdebit,0)-Nvl(X.Trdebit,0) END))=0 ";
                        // Union All stacks both result sets without removing duplicates, so a
                        // client returned by both halves appears twice.
                        lcInnersql = lcInnersql + "   Union All ";
                        // Union All takes its column names from the first select, so this half's
                        // differently spelled member-code alias still lands in the MemberCode
                        // column.
                        lcInnersql = lcInnersql + "   Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 Memebercode,Max(X.Tran_Date) TranDate," ;
                        // The second half puts a fixed run of zeros after 'B-' where the first
                        // half puts settlement type and series, so its keys carry that literal
                        // instead of settlement data.
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'S')CPartyCode1," ;
                        lcInnersql = lcInnersql + "   Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'RT'||'" + loVelmera.gcFirmnumber + "'";
                        // The second half receives tcFosettlementfilter, the CLTCODE list and the
                        // sub-branch list; when the branch test at the top was false, the last of
                        // these adds nothing.
                        lcInnersql = lcInnersql + tcFosettlementfilter + lcClientnamefilterstring + lcSubbranchfilter + "' ";
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                        lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                        lcInnersql = lcInnersql + "   ,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                        lcInnersql = lcInnersql + "   TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                        lcInnersql = lcInnersql + "   ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                        lcInnersql = lcInnersql + "   From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                        // Unlike the first half, this derived table takes Bankrefno from Tran_Mast
                        // rather than from the settlement table.
                        lcInnersql = lcInnersql + "   Tran_Mast.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                        lcInnersql = lcInnersql + "   Tran_Mast.cr_dr CrDr,TRPARTY_SHARE.Party_Code1 Party_Code From Trcash_Settlement_Norms,Tran_Mast,TRPARTY_SHARE Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type and Trcash_Settlement_Norms.party_code=TRPARTY_SHARE.Party_Code(+) ";
						lcInnersql = lcInnersql + ") X ";
                        lcInnersql = lcInnersql + "   ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        // Grouping here includes CrDr and leaves out Series, unlike the first
                        // half, so settlements are split by direction instead of by series.
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN CrDr = 'C' THEN Nvl(X.Trdebit,0) ELSE 0-Nvl(X.Trdebit,0) END))<0 ";
                        }
                        else
                        {
                            // Same merged query as above, with the caller's client-name text
                            // inserted into both halves.
                            lcInnersql = "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'S')CPartyCode1," ;
                            lcInnersql = lcInnersql + "Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'RT'||'" + loVelmera.gcFirmnumber + "'";
                            // tcClientnamefilter is spliced in verbatim after three spaces, so it
                            // must be a complete SQL fragment with its own leading connective;
                            // nothing here quotes or checks it.
                            lcInnersql = lcInnersql + "   " + tcClientnamefilter;
                            lcInnersql = lcInnersql + tcCashsettlementfilter + lcClientfilterstring + lctran_sett_norfilterstring;
                            lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                            lcInnersql = lcInnersql + "Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                            lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                            lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                            lcInnersql = lcInnersql + ",nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                            lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                            lcInnersql = lcInnersql + "trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                            lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr,TRPARTY_SHARE.Party_Code1 Party_Code From Trcash_Settlement_Norms,Tran_Mast,TRPARTY_SHARE Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type and Trcash_Settlement_Norms.party_code=TRPARTY_SHARE.Party_Code(+) ";
						lcInnersql = lcInnersql + ") X," ;
                        lcInnersql = lcInnersql + "   DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Sett_Type,X.Series,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN nvl(Party_Code,'XXX') = 'XXX' THEN Nvl(X.Trdebit,0) ELSE Nvl(X.Trdebit,0)-Nvl(X.Trdebit,0) END))=0 ";
                        lcInnersql = lcInnersql + "   Union All ";
                        lcInnersql = lcInnersql + "   Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 Memebercode,Max(X.Tran_Date) TranDate," ;
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'S')CPartyCode1," ;
                        lcInnersql = lcInnersql + "   Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'RT'||'" + loVelmera.gcFirmnumber + "'";
                        // The same raw client-name text goes into the second half, ahead of
                        // tcFosettlementfilter and the CLTCODE and sub-branch lists.
                        lcInnersql = lcInnersql + " " + tcClientnamefilter;
                        lcInnersql = lcInnersql + tcFosettlementfilter + lcClientnamefilterstring + lcSubbranchfilter + "' ";
                        lcInnersql = lcInnersql + "   Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                        lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                        lcInnersql = lcInnersql + "   ,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                        lcInnersql = lcInnersql + "   TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                        lcInnersql = lcInnersql + "   ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                        lcInnersql = lcInnersql + "   From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                        lcInnersql = lcInnersql + "   Tran_Mast.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                        lcInnersql = lcInnersql + "   Tran_Mast.cr_dr CrDr,TRPARTY_SHARE.Party_Code1 Party_Code From Trcash_Settlement_Norms,Tran_Mast,TRPARTY_SHARE Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type and Trcash_Settlement_Norms.party_code=TRPARTY_SHARE.Party_Code(+) ";
						lcInnersql = lcInnersql + ") X " ;
                        lcInnersql = lcInnersql + "   ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE 0-Nvl(Trdebit,0) END))<0 ";
                    }
                }
                else
                {
                        // Non-merged queries read only the settlement table and Tran_Mast, with no
                        // share table, and both halves keep only settlement rows whose category is
                        // BOUNCE.
                        if (string.IsNullOrEmpty(tcClientnamefilter))
                        {
                            lcInnersql = "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'S')CPartyCode1," ;
                            lcInnersql = lcInnersql + "Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                            lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                            lcInnersql = lcInnersql + "Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                            lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'RT'||'" + loVelmera.gcFirmnumber + "'";
                            lcInnersql = lcInnersql + tcCashsettlementfilter + lcClientfilterstring + lctran_sett_norfilterstring;
                            lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                            lcInnersql = lcInnersql + " ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                            lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                            lcInnersql = lcInnersql + "trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                            // The category test is on Trcash_Settlement_Norms.Tran_Cat, so rows
                            // are kept by the settlement record's own category, not by
                            // Tran_Mast's.
                            lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type And Trcash_Settlement_Norms.Tran_Cat='BOUNCE' ";
						lcInnersql = lcInnersql + "  )X" ;
                        lcInnersql = lcInnersql + " ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + " Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + " And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + " And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + " Group By X.Branch_Cd,X.Party_Code,Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Series,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid ";
                        lcInnersql = lcInnersql + " ORDER BY SUM((CASE WHEN nvl(Party_Code,'ZZZ') = 'ZZZ' THEN Nvl(Trdebit,0) ELSE Nvl(Trdebit,0)-Nvl(Trdebit,0) END))=0 ";
                        lcInnersql = lcInnersql + " Union All";
                        // As in the merged queries, this second half's member-code alias takes the
                        // first select's column name in the Union All result.
                        lcInnersql = lcInnersql + " Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 Memebercode,Max(X.Tran_Date) TranDate," ;
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'S')CPartyCode1," ;
                        lcInnersql = lcInnersql + " Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                        lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                        lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'RT'||'" + loVelmera.gcFirmnumber + "'";
                        lcInnersql = lcInnersql + tcFosettlementfilter + lcClientnamefilterstring + lcSubbranchfilter + "' ";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                        lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                        lcInnersql = lcInnersql + ",nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                        lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                        lcInnersql = lcInnersql + "Tran_Mast.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                        lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type  And Trcash_Settlement_Norms.Tran_Cat='BOUNCE' ";
						lcInnersql = lcInnersql + "  )X  " ;
                        lcInnersql = lcInnersql + "   ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        // Second-half grouping adds CrDr and drops Series, matching the split used
                        // by the merged variants.
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE 0-Nvl(Trdebit,0) END))<0 ";
                        }
                        else
                        {
                            lcInnersql = "Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 MemberCode,Max(X.Tran_Date) TranDate," ;
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'S')CPartyCode1," ;
                            lcInnersql = lcInnersql + "Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                            lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                            lcInnersql = lcInnersql + "Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                            lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                            lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||Tran_Cat||To_Char(Nvl(Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                            lcInnersql = lcInnersql + "Max(X.Branch_Cd||Sub_Broker||X.Party_Code||Party_Code||X.Tran_Cat||To_Char(Nvl(X.Sauda_Date,Tran_Date),'DD-MM-YYYY')||DPM.Client_Name1||'B-'||X.sett_type||X.Series||'RT'||'" + loVelmera.gcFirmnumber + "'";
                            lcInnersql = lcInnersql + "   " + tcClientnamefilter;
                            lcInnersql = lcInnersql + tcCashsettlementfilter + lcClientfilterstring + lctran_sett_norfilterstring;
                            lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                            lcInnersql = lcInnersql + " ,nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                            lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                            lcInnersql = lcInnersql + "trcash_settlement_norms.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                            lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type And Trcash_Settlement_Norms.Tran_Cat='BOUNCE' ";
						lcInnersql = lcInnersql + "  )X" ;
                        lcInnersql = lcInnersql + " ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + " Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + " And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + " And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + " Group By X.Branch_Cd,X.Party_Code,Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Series,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid ";
                        lcInnersql = lcInnersql + " ORDER BY SUM((CASE WHEN nvl(Party_Code,'ZZZ') = 'ZZZ' THEN Nvl(Trdebit,0) ELSE Nvl(Trdebit,0)-Nvl(Trdebit,0) END))=0 ";
                        lcInnersql = lcInnersql + " Union All";
                        lcInnersql = lcInnersql + " Select Distinct X.Branch_Cd BranchCode,X.Party_Code PartyCode,DPM.Clause_15 Memebercode,Max(X.Tran_Date) TranDate," ;
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'S')CPartyCode1," ;
                        lcInnersql = lcInnersql + " Max(Sub_Broker) Sub_Broker,Max(DPM.Client_Name1) ClientName,DPM.Bo_DpId DpId,DPM.Loginid LoginId,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(DPM.Email_Id,X.Party_Code))EmailId";
                        lcInnersql = lcInnersql + ",Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Nvl(BD.Bank_Acct_No,X.Party_Code))BankAcctNo,Max(Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Client_Name2||DPM.Client_Name3) ClientName2,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||DPM.Trd_Pan_Nseculcm) PanNo,";
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Tran_Cat)Tran_Cat,Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||Mobile_Pager)Mobile_Pager";
                        lcInnersql = lcInnersql + ",CASE WHEN Max(DPM.Client_Name1) Like '% && %' THEN 'PPD' WHEN Max(DPM.Client_Name1) Like '% & %' THEN 'PPD' ELSE 'PPD' END BenAcctType ";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.IFSC_Code)IfsccodeOrSuferrcode";
                        lcInnersql = lcInnersql + " Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||'B-00000000000000000000'||'RT'||'" + loVelmera.gcFirmnumber + "'";
                        lcInnersql = lcInnersql + " " + tcClientnamefilter;
                        lcInnersql = lcInnersql + tcFosettlementfilter + lcClientnamefilterstring + lcSubbranchfilter + "' ";
                        lcInnersql = lcInnersql + ",Max(X.Branch_Cd||Sub_Broker||X.Party_Code||CrDr||Tran_Cat||To_Char(Tran_Date,'DD-MM-YYYY')||DPM.Client_Name1||MC.MICR_Code)MicrcodeOrSwiftCodeAndLegalid,";
                        lcInnersql = lcInnersql + "TO_CHAR(Max(tran_date),'YYYYMMDD')BatchDate,nvl(max(MC.Instrumentcode),'11')Instruction_Code";
                        lcInnersql = lcInnersql + ",nvl(max(tc_file_name),to_char(max(tran_date),'DDMMYYYY'))FileRef,nvl(max(Tc_File_Type),'11')FileRefType,nvl(max(CI.client_main_type),'I')clientmaintype,nvl(max(dpm.introducer),'HO')introducername";
                        lcInnersql = lcInnersql + " From (Select trcash_settlement_norms.Branch_Cd,trcash_settlement_norms.Party_Code,trcash_settlement_norms.Sub_Broker,Min(trcash_settlement_norms.Trdebit)Trdebit ,Min(trcash_settlement_norms.Sauda_Date)Sauda_Date,Max(trcash_settlement_norms.Tran_Date)Tran_Date,Tran_Mast.Tran_Desc,";
                        lcInnersql = lcInnersql + "Tran_Mast.Bankrefno,Trcash_Settlement_Norms.Tran_Cat Tran_Cat,Trcash_Settlement_Norms.term_loc_id Term_Loc_Id,Trcash_Settlement_Norms.Sett_No Sett_No,Trcash_Settlement_Norms.Sett_Type Sett_Type,Trcash_Settlement_Norms.tran_sett_no Tran_Sett_No,Trcash_Settlement_Norms.series Series,";
                        lcInnersql = lcInnersql + "Tran_Mast.cr_dr CrDr From Trcash_Settlement_Norms,Tran_Mast Where Trcash_Settlement_Norms.Tran_No=Tran_Mast.Tran_No And Trcash_Settlement_Norms.Sett_Type=Tran_Mast.Sett_Type  And Trcash_Settlement_Norms.Tran_Cat='BOUNCE' ";
						lcInnersql = lcInnersql + "  )X  " ;
                        lcInnersql = lcInnersql + "   ,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                        lcInnersql = lcInnersql + "   Where Trim(X.Party_code)= Trim(DPM.Cltcode)(+) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                        lcInnersql = lcInnersql + "   And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                        lcInnersql = lcInnersql + "   And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                        lcInnersql = lcInnersql + "   And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                        lcInnersql = lcInnersql + "   Group By X.Branch_Cd,X.Party_Code,DPM.Login_Cd,DPM.Client_Name1,DPM.Client_Name2,DPM.Client_Name3,DPM.Teleph_Off_No,DPM.Email_Id,X.Tran_Cat,X.Term_Loc_Id,X.Sett_No,X.Sett_Type,X.Tran_Sett_No,MC.Instrumentcode,DPM.Bo_DpId,DPM.Loginid,CrDr ";
                        lcInnersql = lcInnersql + "   ORDER BY SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE 0-Nvl(Trdebit,0) END))<0 ";
                        }
                    }
				}

                // The outer query derives the output columns from the grouped subquery. DRAMT
                // comes from TRDEBIT, VALUEDATE from TRADE_DATE as YYYYMMDD, PARTICULAR is a
                // constant, and BILLNO is FILE_SUFFIX1 || 'S' || FILE_SUFFIX2 || '1'. With
                // settlement type N, series A and settlement 45, the suffixes are 'NA' and
                // '45/DDMMYY', giving 'NAS45/DDMMYY1'. In merged mode they are 'ZERO' and 'ZEROS',
                // giving 'ZEROSZEROS1'.
                lcSql = " SELECT CLTCODE, SHORT_NAME AS CLIENT_NAME1,BANK_ACCT_NO,BANK_NAME,MICR_CODE,IFSC_CODE,BRANCH_CD,ACCT_TYPE,TRDEBIT AS DRAMT,TO_CHAR(TRADE_DATE,'YYYYMMDD') AS VALUEDATE,'DENTRY' AS PARTICULAR, FILE_SUFFIX1||'S'||FILE_SUFFIX2||'1' AS BILLNO,GROUP_DESCRIPTION1,  ifsc_gift_sett, ifsc_digital_sett, ifsc_dp_debit, sauda_date, trade_date, remarks from ( ";
                lcSql = lcSql + " Select Distinct X.Party_Code CLTCODE,Max(DPM.Sht_Name) SHORT_NAME,Max(BD.Bank_Acct_No) BANK_ACCT_NO,MAX(BD.Bank_Name) AS Bank_Name,";
                // Acct_Type is '10' only when User_Id is null or blank and Pran_no is null; any
                // other combination gives '11'.
                lcSql = lcSql + " Max(MC1.Micr_Code) MICR_CODE,Max(MC.Ifsc_Code) IFSC_CODE,Max(DPM.Branch_Cd) Branch_Cd,CASE WHEN NVL(User_Id,' ')=' ' AND Pran_no is Null THEN '10' else '11' end Acct_Type,";
                // For settlement type N the reported date comes from Sauda_Date; for any other
                // type it comes from Tran_Date.
                lcSql = lcSql + " ' ' ITEM_REF_NO,Max(DPM.Cli_Dp_Short_Name) CLIENTDESC,' ' Group_Description2,Max(X.Term_Loc_Id) Term_Loc_Id,Max(X.Sett_No) Sett_No,CASE WHEN X.Sett_Type = 'N' THEN Max(X.Sauda_Date) ELSE MAX(X.Tran_Date) END Sauda_Date,";
                lcSql = lcSql + " Max(X.Tran_Date) Trade_date,Min(X.Series) Series,Max(X.Sett_Type) Sett_Type,DPM.Pran_no,'Q' Calc_Type,Min(X.Tran_Cat) Tran_Cat,Max(X.sett_no) Sett_No,Max(X.sett_type) Sett_Type,Max(X.Sauda_Date) Sauda_Date,Max(X.Tran_Date) Tran_Date,Max(X.Series) Series,";
                lcSql = lcSql + " From Trcash_Settlement_Norms X, DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " ;
                lcSql = lcSql + " And Trim(X.Party_code)= Trim(DPM.Cltcode) And Cm.Ifsc_Code=MC.Ifsc_Code(+) ";
                lcSql = lcSql + " And Cm.Micr_Code=MC1.Micr_Code(+) And Cm.User_Id=MC2.Micr_Code(+) ";
                lcSql = lcSql + " And CTCL.Cltcode(+) = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code And CTCL.Cltcode = CM.Party_Code ";
                lcSql = lcSql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                lcSql = lcSql + " Group By X.Party_Code,DPM.Loginid,MC.Ifsc_Code,DPM.Pran_no,MC1.Micr_Code,BD.Bank_Acct_No,DPM.Cli_Dp_Short_Name ";
                // Net test: credits add Trdebit, other directions subtract it, and nulls count as
                // zero; a party is kept only when the net is below zero. CrDr is not a grouping
                // column here, so C 100 and D 250 for one party give −150 and the party is kept,
                // while C 300 and D 250 give +50 and it is dropped.
                lcSql = lcSql + " HAVING SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE (0-Nvl(Trdebit,0)) END))<0 ";
                // Non-merged output carries settlement-derived suffixes, the smallest Trdebit and
                // remarks 'BNKRCPT'. Merged output (any value other than 0) carries fixed
                // suffixes, a zero amount from MAX(1*0) and remarks 'ZEROSETT'. The remarks value
                // is what the file-naming switch below tests.
                if (tnMergecontract == 0) {
                    lcSql = lcSql + " Max(X.Sett_Type)||Max(X.Series) FILE_SUFFIX1,Max(Sett_no)||'/'||TO_CHAR(Max(Sauda_Date),'DDMMYY') FILE_SUFFIX2,";
                    lcSql = lcSql + " Min(X.Trdebit) TRDEBIT, 'BNKRCPT' Remarks, ";
                } else {
                    lcSql = lcSql + " 'ZERO' FILE_SUFFIX1,'ZEROS' FILE_SUFFIX2,";
                    lcSql = lcSql + " MAX(1*0) TRDEBIT,'ZEROSETT' Remarks, ";
                }
                // The outer select takes the client code from XX1, the short name from XX2, bank
                // details from XX3, the branch from XX4 and the account type from XX5.
                lcSql = lcSql + " Select XX1.cltcode, XX2.short_name, XX3.bank_acct_no, XX3.bank_name, XX3.micr_code, XX3.ifsc_code, XX4.branch_cd,XX5.acct_type, ";
                lcSql = lcSql + " Max(XX1.Tran_Date) Trade_date,Min(XX1.Series) Series,Max(XX1.Sett_Type) Sett_Type, XX6.pran_no, XX6.calc_type, Min(XX1.Tran_Cat) Tran_Cat,Max(XX1.sett_no) Sett_No,Max(XX1.sett_type) Sett_Type,Max(XX1.Sauda_Date) Sauda_Date,Max(XX1.Tran_Date) Tran_Date,Max(XX1.Series) Series, ";
                lcSql = lcSql + " Select Distinct X.Party_Code cltcode,DPM.Loginid LoginId ";
                lcSql = lcSql + " And Trim(X.Party_code)= Trim(DPM.Cltcode)  ";
                lcSql = lcSql + " And CTCL.Cltcode = DPM.Cltcode And Ctcl.Bank_Id = BD.Bank_Id And CM.Party_Code = BD.Party_Code ";
                lcSql = lcSql + " And CTCL.Def_Bank_Acct = 'Y' And CTCL.Bank_Acct_No = BD.Bank_Acct_No ";
                lcSql = lcSql + " Group By X.Party_Code,DPM.Loginid,MC.Ifsc_Code,DPM.Pran_no  ";
                lcSql = lcSql + " HAVING SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE (0-Nvl(Trdebit,0)) END))<0 ";
                // XX1 is inner-joined to the chosen inner query on party code, so only clients
                // returned by that query survive. Each settlement row of such a client joins once
                // per matching inner row.
                lcSql = lcSql + " From Trcash_Settlement_Norms XX1 inner join ( " + lcInnersql + " ) XX2 On XX1.Party_Code = XX2.CltCode ";
                lcSql = lcSql + " Left outer join ";
                // Branch code '00' is rewritten to '0200' before Login_Cd is appended: branch '00'
                // with login '17' gives '020017', while branch '05' gives '0517'.
                lcSql = lcSql + " (Select Cltcode, Short_Name, CASE Branch_Cd WHEN '00' THEN '0200' ELSE Branch_Cd END ||Login_Cd LOGIN_CD, CLIENT_NAME1, CLIENT_NAME2, CLIENT_NAME3,  TELEPH_OFF_NO, EMAIL_ID,  BO_DPID, LOGINID, Cli_Dp_Short_Name  ";
                lcSql = lcSql + " ' ' ITEM_REF_NO,XX6.Cli_Dp_Short_Name CLIENTDESC,'Trading A/c-" + loVelmera.gcFirmnumber + "'";
                lcSql = lcSql + "-" + loVelmera.gnFinancialyear + "' ";
                lcSql = lcSql + " Group_Description1,' ' Group_Description2,Max(XX1.Term_Loc_Id) Term_Loc_Id,Max(XX1.Sett_No) Sett_No,CASE WHEN XX1.Sett_Type = 'N' THEN Max(XX1.Sauda_Date) ELSE MAX(XX1.Tran_Date) END Sauda_Date,";
                // ifsc_gift_sett is '11' when the IFSC code is present and not blank, otherwise
                // '15'.
                lcSql = lcSql + " CASE WHEN NVL(XX3.Ifsc_Code,' ') <> ' ' THEN '11' ELSE '15' END ifsc_gift_sett,'" + loVelmera.gcFirmnumber + "'";
                lcSql = lcSql + " ifsc_digital_sett,'ZERO' ifsc_dp_debit ";
                // The party-code and sub-broker fragments built at the top are appended here; both
                // are empty when the branch test was false.
                lcSql = lcSql + " From Trcash_Settlement_Norms X,DP_Mstr DPM, Client_CTCL_Mapping CTCL,Client_Bank_Detail BD,Client_Mstr CM,Client_Ifsc_Mstr MC,Client_Ifsc_Mstr MC1,Client_Ifsc_Mstr MC2 " + lcPartycodefilter + lcfamilysubbrokerfilterstring;
                // gnFinancialyear is inlined as a number when the text is built, so Calc_Type is
                // fixed for the call: 'DIG' when it is 0, 'NONDIG' otherwise.
                lcSql = lcSql + " , CASE WHEN " + loVelmera.gnFinancialyear + " = 0 THEN 'DIG' ELSE 'NONDIG' END Calc_Type ";
                // XX7 collapses the client mapping to one row per client code by taking the
                // maximum def_dp and Use_Lien, so joining it adds at most one row per client.
                lcSql = lcSql + " left outer join (SELECT CltCode, Max(def_dp) def_dp, Max(Use_Lien) Use_Lien from Client_Ctcl_Mapping GROUP BY CltCode) XX7 on XX1.Party_Code=xx7.CltCode " + loVelmera.gnFinancialyear + " ";
                lcSql = lcSql + " left outer join ";
                lcSql = lcSql + " (select trn_cltcode, trn_CltDpId, trn_BenAccno, Trn_Sr_No, trn_Totqty, Max(TRANS_TYPE), Max(TABLE_TYPE) ";
                // XX8 matches transfer records on client code, depository id and beneficiary
                // account taken from XX7; as a left join, clients with no match keep nulls.
                lcSql = lcSql + " from mtftrans GROUP By trn_cltcode, trn_CltDpId, trn_BenAccno, Trn_Sr_No, trn_Totqty ) XX8 on XX2.CltCode = XX8.trn_CltCode and XX7.def_dp = XX8.trn_CltDpId and XX7.Use_Lien = XX8.trn_BenAccno " + loVelmera.gnFinancialyear + " ";
                lcSql = lcSql + " left outer join ";
                // XX4 gives at most one branch per account id, the maximum branch code found in
                // accbal.
                lcSql = lcSql + " (select accid, max(branch_cd) branch_cd from accbal GROUP By accid ) XX4 on XX2.Cltcode=XX4.Accid ";
                lcSql = lcSql + " Left outer join " + tcClientnamefilter;
                // Both CASE arms give '10', so ACCT_TYPE from XX5 is '10' for every bank row.
                lcSql = lcSql + " (Select Bank_Id, ACCT_CR, ACCT_NRE, ACCT_NRI, ACCT_NRO, CASE WHEN UPPER(ACCT_CR) = 'Y' THEN '10' ELSE '10' END ACCT_TYPE from client_bank_detail ) XX5 on XX5.Bank_Id = XX6.Bank_Id ";
                lcSql = lcSql + " left outer join ";
                lcSql = lcSql + " (Select Party_Code,Bank_Acct_No From Client_Bank_Detail) XX9 on XX2.Cltcode = XX9.Party_Code and XX5.Bank_Acct_No = XX9.Bank_Acct_No ";
                lcSql = lcSql + " left outer join ";
                // With tnIgnoreeconfirm 1, IFSC codes listed in the block table are replaced by an
                // empty literal in the XX3 lookup, which then matches on MICR code.
                if (tnIgnoreeconfirm == 1) {
                    lcSql = lcSql + " (Select CASE WHEN Ifsc_Code in (SELECT Ifsc_Code FROM tbliciciblock) THEN '' ELSE Ifsc_Code END Ifsc_Code,Micr_Code From Client_IFSC_Mstr) XX3 on XX5.Micr_code = XX3.Micr_Code ";
                }
                // With tnIgnoreeconfirm 2, a Pran_No expression built from BO_DPID and LOGINID is
                // added, with a blank substituted for either when null. The values 1 and 2 are
                // exclusive, and any other value adds neither piece.
                if (tnIgnoreeconfirm == 2) {
                    lcSql = lcSql + ", case when Trim(Bo_dpid)<>'' then '12'||Bo_dpid else NVL(BO_DPID,' ')||NVL(LOGINID,' ') end as Pran_No";
                }
                if (tnIgnoresubbroker == 1) {
                    lcSql = lcSql + " Left outer join ";
                }
                // XX10 yields one branch per party from trparty_share, the maximum branch code.
                if (tnIgnoreFamily == 1) {
                    lcSql = lcSql + " (Select party_code, max(Branch_Cd) Branch_cd FROM trparty_share GROUP By party_code) XX10 on XX1.party_code = XX10.party_code "; 
                }
                lcSql = lcSql + " Group By XX1.Cltcode, XX2.Short_Name, XX3.Bank_Acct_No, XX3.Bank_Name, XX3.Micr_Code, XX3.Ifsc_Code,XX4.Branch_Cd, XX5.Acct_Type, XX9.Bank_Acct_No, XX6.Cli_Dp_Short_Name, ";
                lcSql = lcSql + " Pran_No, XX6.Calc_Type, XX10.Branch_Cd ";
                // When the whole contract range is not requested, settlement numbers are limited
                // inclusively: start 100 and end 200 append ">=100" and "<=200". The doubles go
                // through ToString with the current culture, so whole values print without
                // decimals.
                if (tnEntirecontract == 0)
                {
                    lcSql = lcSql + " And trcash_settlement_norms.sett_no >=" + tnStartcontractno.ToString() + " ";
                    lcSql = lcSql + " And trcash_settlement_norms.sett_no <=" + tnEndcontractno.ToString() + " ";
                }
                if (tnMergecontract == 1)
                {
                    lcSql = lcSql + ", Table_Type From Dp_Mstr ) XX6 on XX2.CltCode = XX6.CltCode ";
                    lcSql = lcSql + " , 'NONDIG' Calc_Type ";
                }
                lcSql = lcSql + " HAVING SUM((CASE WHEN CrDr = 'C' THEN Nvl(Trdebit,0) ELSE (0-Nvl(Trdebit,0)) END))<0 ";
                lcSql = lcSql + " ) GROUP BY CLTCODE,TRDEBIT,GROUP_DESCRIPTION1,FILE_SUFFIX2,FILE_SUFFIX1,FILE_SUFFIX1,FILE_SUFFIX2, BANK_ACCT_NO,BANK_NAME,MICR_CODE,IFSC_CODE,BRANCH_CD,ACCT_TYPE,TRDEBIT,GROUP_DESCRIPTION1,SHORT_NAME, ifsc_gift_sett, Calc_Type, sauda_date, trade_date, remarks ";

                // The adapter is kept on loVelmera.moDataadapter, replacing any earlier one;
                // because gcConn is already open, Fill runs on it and leaves it open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(loTable);
                // An empty result ends the call here with the no-data message; the connection is
                // closed first.
                if (loTable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "204~No data found";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                loOutputset = new DataTable();
                // The output table gets its columns, and any rows, from this Tblmodificationinfo
                // query. The names assigned below must exist as its columns, since setting a
                // missing column throws and the catch block reports it.
                lcSql = "Select gfpModname ProductName,gnsubProdName SubProduct,gcVendorname VendorName,gcVendorversion VendorVersion,gcVendorrelease ReleaseVersion,gcFirmname FirmName,gnFinancialyear FinYear,gcBranchid BranchId,gcLoginid LoginId,gcMpath,gcRights,gcStartval,gnChangeval,gnSubho,gcFamilyfilter,gcSubFamilyfilter,gcDealerfilter,gcTeamleaderfilter,gcIntroducerfilter,gcRelationshipfilter,gcCrossdealerfilter,gcCurDealerfilter,gcBranchcode,gcErrormessage,gcBranchselectoption,gcregusertype,gctotusertype,gcRelsmname,gcIntsmname,gloMenu,gcGridinifilename,gaActions,gaActionsname,gaSubbranchcode,gcMstrDbPath,gcMstrDbPathbackup,gcMstrDbname,gcMstrDbFolderPath,gcMstrDbFolderPathbackup,gadtFinancialyear,gaSubbranchho,gatradedatestartdate,gatradedateenddate,lcIdListmodname,gafromdatestring,gatodatestring,gcMtfLedgeraccId,gcBsaccid,gcSysadmpath,gcReportsettpath,gcRestockpath,gcElevePath,gcTmpinipath,gcMstrDbPathbkpTimeStamp,gcRestorepath,gcOraConnect,gcnoOftran,gcpdcfilepath,gcpdcarchivepath,gcSmMtpStatus,gcAdminEmailId,gcDefaultAccNo, From Tblmodificationinfo";

                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);

                // Rows loaded here stay in the table, so the returned copy holds them ahead of the
                // rows the loop appends.
                loVelmera.moDataadapter.Fill(loOutputset);

                // One output row is built for each main-query row, in the order the rows came
                // back.
                for (i = 0; i <= (loTable.Rows.Count - 1); i++)
                {
                    // Cleared for each row; every path of the switch below assigns it again.
                    lcfilename = string.Empty;

                    // Per-client names are built only when tnMergecontract is 0; any other value
                    // produces one per-branch path instead.
                    if (tnMergecontract == 0)
                    {
                        // Trim lets padded provider codes match, and a null tcDigitalprovider
                        // throws here into the catch block. string.Format ignores arguments that
                        // have no placeholder, so trailing arguments in the calls below do not
                        // appear in the names.
                        switch (tcDigitalprovider.Trim())
                        {
                            case "CITI":
                                // First provider: date, 'CB', branch and client code, then
                                // 'IN1_SL' and the category. Branch 01, client C9 and category
                                // BOUNCE give the date followed by 'CB01C9IN1_SLBOUNCE.txt'. Names
                                // in this switch carry no directory, so File.Exists resolves them
                                // against the process's current directory.
                                lcfilename = string.Format("{0}CB{1}{2}IN1_SL{3}.txt", tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["branch_cd"], loTable.Rows[i]["cltcode"], loTable.Rows[i]["tran_cat"], 0);
                                break;

                            case "SCR1":
                                // Second provider: branch, date and client code, then 'IN1_SL',
                                // the series and '.csv'.
                                lcfilename = string.Format("{0}{1}{2}IN1_SL{3}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["cltcode"], loTable.Rows[i]["series"], 0);
                                break;
                            case "KOTAK":
                            case "HDFC":
                                // These two provider codes share one pattern that places only the
                                // first four arguments. Branch 01, login 1234567, client C9 and
                                // series A give '011234567C9IN1_SLA.csv'; category and date do not
                                // appear in the name.
                                lcfilename = string.Format("{0}{1}{2}IN1_SL{3}.csv", loTable.Rows[i]["branch_cd"], loTable.Rows[i]["loginid"], loTable.Rows[i]["cltcode"], loTable.Rows[i]["series"], loTable.Rows[i]["tran_cat"], tdTransactiondate.ToString("ddMMyyyy"), 0);
                                break;
                            case "HDFC-CSV":
                                // For the hyphenated CSV provider, the name depends first on the
                                // remarks column set by the outer query, then on the series.
                                switch (Convert.ToString(loTable.Rows[i]["remarks"]).Trim())
                                {
                                    case "BNKRCPT":
                                        switch (Convert.ToString(loTable.Rows[i]["series"]))
                                        {
                                            case "D":
                                            case "DZ":
                                            case "F":
                                            case "FS":
                                                // The pattern is IN1_branch_date_remarks_series_SL
                                                // plus characters five and six of gcFinancialyear.
                                                // All arguments are evaluated even when not placed,
                                                // so gcFinancialyear needs at least six characters
                                                // and the trimmed login id at least four, or
                                                // Substring throws into the catch block.
                                                lcfilename = string.Format("IN1_{0}_{1}_{2}_{3}_SL{4}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loTable.Rows[i]["series"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                            case "W":
                                                // Series W uses only branch and date, so all W rows
                                                // of one branch share one name for the transaction
                                                // date.
                                                lcfilename = string.Format("IN1_{0}_{1}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"));
                                                break;
                                            default:
                                                // Other series: branch, date, remarks and the two
                                                // financial-year characters, joined by underscores,
                                                // then SL and the login id from its fifth character
                                                // on; login '1234567' contributes '567'.
                                                lcfilename = string.Format("{0}_{1}_{2}_{3}_SL{4}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                        }
                                        break;
                                    // Rows with remarks ZEROSETT follow the same series rules as
                                    // BNKRCPT.
                                    case "ZEROSETT":
                                        switch (Convert.ToString(loTable.Rows[i]["series"]))
                                        {
                                            case "D":
                                            case "DZ":
                                            case "F":
                                            case "FS":
                                                lcfilename = string.Format("IN1_{0}_{1}_{2}_{3}_SL{4}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loTable.Rows[i]["series"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                            case "W":
                                                lcfilename = string.Format("IN1_{0}_{1}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"));
                                                break;
                                            default:
                                                lcfilename = string.Format("{0}_{1}_{2}_{3}_SL{4}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                        }
                                        break;
                                    // Any other remarks value: series F and FS use the IN1_
                                    // pattern, and every other series uses the compact form below.
                                    default:
                                        switch (Convert.ToString(loTable.Rows[i]["series"]))
                                        {
                                            case "F":
                                            case "FS":
                                                lcfilename = string.Format("IN1_{0}_{1}_{2}_{3}_SL{4}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loTable.Rows[i]["series"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                            default:
                                                // Compact form with no separators: branch, date,
                                                // remarks, 'IN1_SL', then the financial-year
                                                // characters.
                                                lcfilename = string.Format("{0}{1}{2}IN1_SL{3}.csv", loTable.Rows[i]["branch_cd"], tdTransactiondate.ToString("ddMMyyyy"), loTable.Rows[i]["remarks"], loVelmera.gcFinancialyear.Substring(4, 2), Convert.ToString(loTable.Rows[i]["loginid"]).Trim().Substring(4), 0);
                                                break;
                                        }
                                        break;
                                }
                                break;

                            default:
                                // Default provider: the login id is trimmed, left-padded with
                                // zeros to seven characters and cut from index 4, so '42' becomes
                                // '0000042' and then '042', while a longer '123456789' is not
                                // padded and gives '56789'. With branch 01, client C9 and series A
                                // the name is '01042C9IN1_SLA.csv'.
                                lcfilename = string.Format("{0}{1}{2}IN1_SL{3}.csv", loTable.Rows[i]["branch_cd"], Convert.ToString(loTable.Rows[i]["loginid"]).Trim().PadLeft(7, '0').Substring(4), loTable.Rows[i]["cltcode"], loTable.Rows[i]["series"], 0);
                                break;
                        }
                    }
                    else
                    {
                        // Both arms build the same path: tcFilepath, 'TPIN\', the date, 'CB', the
                        // trimmed branch and '.txt'. string.Concat adds no separator, so
                        // tcFilepath must end with one, and every row of a branch gets the same
                        // path.
                        if (tcDigitalprovider == "CITI")
                        {
                            lcfilename = string.Concat(tcFilepath, @"TPIN\", tdTransactiondate.ToString("ddMMyyyy"), "CB", Convert.ToString(loTable.Rows[i]["branch_cd"]).Trim(), ".txt");
                        }
                        else
                        {
                            lcfilename = string.Concat(tcFilepath, @"TPIN\", tdTransactiondate.ToString("ddMMyyyy"), "CB", Convert.ToString(loTable.Rows[i]["branch_cd"]).Trim(), ".txt");
                        }
                    }

                    // The new row takes the output table's schema; it is filled from the
                    // main-query row and the computed name.
                    loDr = loOutputset.NewRow();
                    loDr["firmnumber"] = loVelmera.gcFirmnumber;
                    loDr["fy"] = loVelmera.gcFinancialyear;
                    loDr["branch_cd"] = loTable.Rows[i]["branch_cd"];
                    // printpath is copied from the gcrights column of the main-query row.
                    loDr["printpath"] = loTable.Rows[i]["gcrights"];
                    loDr["Printer_Name"] = "PDF";
                    // clntdesc carries the transaction date passed in.
                    loDr["clntdesc"] = tdTransactiondate;

                    // Merged rows blank the client fields and set loginid to 0, matching the
                    // per-branch file name built above.
                    if (tnMergecontract == 1)
                    {
                        loDr["cltcode"] = "";
                        loDr["client_name2"] = "";
                        loDr["loginid"] = 0;
                    }
                    else
                    {
                        loDr["cltcode"] = loTable.Rows[i]["cltcode"];
                        loDr["client_name2"] = loTable.Rows[i]["client_name2"];
                        loDr["loginid"] = loTable.Rows[i]["loginid"];
                    }

                    // The err column carries the computed file name.
                    loDr["err"] = lcfilename;
                    loDr["usid"] = "";
                    loDr["email_id"] = "";
                    loDr["short_name"] = loTable.Rows[i]["short_name"];
                    loDr["bo_dpid"] = loTable.Rows[i]["bo_dpid"];
                    loDr["mobile_pager"] = loTable.Rows[i]["mobile_pager"];
                    loDr["bill_flag"] = 0;
                    loDr["ifsccode"] = loTable.Rows[i]["ifsccodeorsuferrcode"];
                    loDr["micrcode"] = loTable.Rows[i]["micrcodeorswiftcodeandlegalid"];
                    loDr["panno"] = loTable.Rows[i]["panno"];

                    // client_name1 holds the existence flag: 'Y' when the file is found, 'N'
                    // otherwise. File.Exists returns false for an empty path or one it cannot
                    // check, rather than throwing.
                    if (File.Exists(lcfilename))
                    {
                        loDr["client_name1"] = "Y";
                    }
                    else
                    {
                        loDr["client_name1"] = "N";
                    }

                    loOutputset.Rows.Add(loDr);
                }

                // The connection is closed once all rows are built, before the copy below.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                // DefaultView has no filter or sort set here, so ToTable copies every row in its
                // current order into a new table, which the caller receives.
                loResulttable = loOutputset.DefaultView.ToTable();
			} catch (Exception exp) {
				lcErrorline = string.Empty;

				// The trace is tested for a drive-letter path (a letter, a colon, a backslash,
				// then non-colon characters); only when one is found past index 0 is part of the
				// trace kept.
				if (System.Text.RegularExpressions.Regex.IsMatch(exp.StackTrace, @"[A-Za-z]:\\[^:]+")) {
					if (System.Text.RegularExpressions.Regex.Match(exp.StackTrace, @"[A-Za-z]:\\[^:]+").Index > 0) {
						// The kept part starts six characters after the first 'at': with three
						// leading spaces 'at' sits at index 3, so the text from index 9 to the end
						// is kept.
						lcErrorline = exp.StackTrace.Substring(exp.StackTrace.IndexOf("at", 0) + 6);
					}
				}

				// The message joins numbered segments with the exception text, this method's name
				// taken through reflection, and the kept trace part; callers read it from
				// gcErrormessage.
				loVelmera.gcErrormessage = "386~\nFound Problem in " + exp.Message + Environment.NewLine + "80~\nFound error Module Name :- " + System.Reflection.MethodBase.GetCurrentMethod().Name + "\n570~\nFound error Method In Line No. :- " + lcErrorline;

				// The log entry receives the method name, the full stack trace, the composed
				// message, two empty values and lcSql. lcSql is null, the main query or the
				// Tblmodificationinfo query, depending on where the failure occurred.
				loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, Convert.ToString(exp.StackTrace), loVelmera.gcErrormessage, "", "", lcSql);

				// The connection is closed on this path too, so every failure after the first
				// guard leaves it closed.
				if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
					loVelmera.gcConn.Close();
				}

				// A null result tells the caller to read gcErrormessage.
				loResulttable = null;
			}
            return loResulttable;
        }
	}
}
