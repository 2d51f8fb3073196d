/*
 * Loads client master rows, with bank, address, KYC, beneficiary and lookup details, into a
 * DataTable through one Oracle query built as text. The caller must pass an already open
 * connection in loVelmera.gcConn, and the method reports every outcome through
 * loVelmera.gcErrormessage. A branch filter is built first from the branch, sub-branch and filter
 * settings on loVelmera. It is joined with the caller's tcMainstring, the firm number and the
 * financial year in the WHERE clause. Any failure returns null, and most failure paths close the
 * shared connection.
 */
using System;
using System.Data;
using System.Diagnostics;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Chilkat;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// To Get Client details
        /// </summary>
        /// <param name="tnAngleselection"></param>
        /// <param name="tnDatasessionid"></param>
        /// <param name="tcDbfalias"></param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable getClientbankdetails(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            string lcSqlsentence = string.Empty;
            System.Data.DataTable loDatatable;
            string lcSubbranch;
            int lnTempsubho, lnLinenumber;
            try
            {
                // On a 64-bit OS a 32-bit process is rejected before any query runs, and the
                // connection is closed. On a 32-bit OS this check is skipped entirely.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    switch (Environment.Is64BitProcess)
                    {
                        case true:
                            break;
                        default:
                            loVelmera.gcErrormessage = "Application Running on 32bit, Try with 64bit Client";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                    }
                }

                // The method never opens the connection itself. A closed connection ends the call
                // here, and since the connection is not open there is nothing to close.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection Error";
                    return null;
                }
                // Extra SQL text that restricts rows by branch, or stays empty. The WHERE clause
                // concatenates it directly after the firm condition, so each piece starts with
                // "And" or "Or".
                loDatatable = new DataTable();

                lcSubbranch = string.Empty;
                // Only branch ids that start with "0", other than "00" itself, get a branch
                // filter. Every other branch id leaves lcSubbranch empty.
                if (loVelmera.gcBranchid.Substring(0, 1) == "0" && loVelmera.gcBranchid != "00")
                {
                    if (loVelmera.gnSubho == 1)
                    {
                        lnTempsubho = 0;
                        lcSubbranch = lcSubbranch + "And (mst.cstsubho ";
                        // The loop chains one equality per gaSubbranchho entry and stops at the
                        // first blank following entry. For {"A","B",""} it yields "And
                        // (mst.cstsubho = 'A') Or (mst.cstsubho = 'B')  ".
                        for (lnTempsubho = 0; lnTempsubho <= loVelmera.gaSubbranchho.Length - 1; lnTempsubho++)
                        {
                            lcSubbranch = lcSubbranch + "= '" + loVelmera.gaSubbranchho[lnTempsubho] + "') ";
                            if (lnTempsubho + 1 <= loVelmera.gaSubbranchho.Length - 1)
                            {
                                if (loVelmera.gaSubbranchho[lnTempsubho + 1].Trim() != string.Empty)
                                {
                                    lcSubbranch = lcSubbranch + "Or (mst.cstsubho ";
                                }
                                else
                                {
                                    lcSubbranch = lcSubbranch + " ";
                                    break;
                                }
                            }
                        }
                        // The second group of conditions runs only if at least one filter flag
                        // equals 1. The column is then picked by the first flag set, in this
                        // order: family, sub-family, dealer, current dealer, cross dealer, team
                        // leader, introducer, and otherwise relationship.
                        if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1
                           || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                        {

                            lnTempsubho = 0;
                            lcSubbranch = lcSubbranch + "\n And (";
                            for (lnTempsubho = 0; lnTempsubho <= loVelmera.gaSubbranchcode.Length - 1; lnTempsubho++)
                            {
                                if (loVelmera.gnFamilyfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstfamilycode ";
                                }
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstsubfamilycode ";
                                }
                                else if (loVelmera.gnDealerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstdealercd ";
                                }
                                else if (loVelmera.gnCurDealerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(oth.cstcurdealercd ";
                                }
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                {
                                    // In the cross-dealer case, each code is matched against both
                                    // the dealer code and the branch code. For code "X" the text
                                    // becomes "(mst.cstdealercd = 'X' Or mst.cstbranchcode = 'X')
                                    // ".
                                    lcSubbranch = lcSubbranch + "(mst.cstdealercd = '" + loVelmera.gaSubbranchcode[lnTempsubho] + "' Or mst.cstbranchcode ";
                                }
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstteamleadercode ";
                                }
                                else if (loVelmera.gnIntroducerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstintroducerid ";
                                }
                                else
                                {
                                    lcSubbranch = lcSubbranch + "(mst.cstrelationship ";
                                }

                                lcSubbranch = lcSubbranch + "= '" + loVelmera.gaSubbranchcode[lnTempsubho] + "') ";
                                // This uses the same stopping rule as the sub-branch loop. Codes
                                // are joined with " Or " until the next entry is blank or the
                                // array ends.
                                if (lnTempsubho + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchcode[lnTempsubho + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranch = lcSubbranch + " Or ";
                                    }
                                    else
                                    {
                                        lcSubbranch = lcSubbranch + " ";
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    else
                    {
                        // When gnSubho is not 1, the filter is a single match of mst.cstsubho
                        // against gcBranchcode, and the gaSubbranch arrays are not read.
                        lcSubbranch = "And (mst.cstsubho ";
                        lcSubbranch = lcSubbranch + "= '" + loVelmera.gcBranchcode + "') ";
                    }

                }
                // The SELECT is built only when the absolute value of tnAngleselection is 1, so
                // both 1 and -1 build the same query.
                if (System.Math.Abs(tnAngleselection) == 1)
                {

                    // tcMainstring is appended right after the branch filter without a connector.
                    // It must therefore be non-empty and begin with its own "And" or similar.
                    if (tcMainstring == string.Empty)
                    {
                        loVelmera.gcErrormessage = "Select String cannot be empty";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                    lcSqlsentence = "Select mst.cstaccno,mst.cstname1,mst.cstname2,mst.cstname3,mst.cstaddr1,mst.cstaddr2,mst.cstaddr3,mst.cstcity,";
                    lcSqlsentence += "frm.frmcity With_city,State.frmstate,mst.cstzip,mst.cstintrostatus,intbank.intbedpname,intbran.intbdptname,mst.cstpan";
                    lcSqlsentence += ",odis.actmisno3,mst.cstkycst,nvl(stk.picstatus,'NA') kycstatus,stk.kycagreedtvalue kycactvaldt,tagot.tagstr208 cstcommcode";
                    lcSqlsentence += ",tagot.tagstr209 cstcommdesc,mst.cstscheme";
                    // The short name is returned in parentheses only when it differs, ignoring
                    // case, from the three name parts joined by spaces. Otherwise the column is
                    // null.
                    lcSqlsentence += ",Case when upper(mst.cstname1||' '||mst.cstname2||' '||mst.cstname3) <> upper(mst.cstshortname) then  '(' || mst.cstshortname || ')' end cstshortname,";
                    lcSqlsentence += "mst.cstbranchcode,mst.cstaadharno";
                    lcSqlsentence += "\n, anx.INDDOB,mst.CSTAREA,mst.CSTLEADSCODE,tagot.tagstr151  ca_staus_desc ";
                    // nvl returns the account number itself when it is present and 'L' only when
                    // it is null.
                    lcSqlsentence += "\n, nvl(mst.cstaccno,'L') cst_indv_yn,mst.cststatus,mst.cstpin,cln.cstdealercd,cln.cstsubdealer,cln.cstintroducer ";
                    lcSqlsentence += ",cln.cstcurdealercd,tagot.tagstr175";
                    lcSqlsentence += ",tagot.tagstr211 cstdeactreason";
                    lcSqlsentence += "\n ,tagot.tagstr187 choseoggener,tagot.tagstr165 cst_endorsment";
                    lcSqlsentence += "\n ,ltrim(rtrim(cln.cstbenname)) cstbenname";
                    lcSqlsentence += "\n ,CSTMOBILE ";
                    lcSqlsentence += "\n ,R.Parameter_Desc_1 CLIENT_TYPE, '' CFWT, CLN.CSTBENREL, CLN.CSTBENPAN, CLN.CSTBENADDR1, CLN.CSTBENADDR2, CLN.CSTBENADDR3, ";
                    // Oracle DECODE maps the stored sex codes to words. Any other code yields
                    // null.
                    lcSqlsentence += "\n CLN.CSTBENZIP, CLN.CSTBENPHONE1, CLN.CSTBENPHONE2, CLN.CSTBENEMAIL, BC.TABACODESC CLN_BENCITY, DECODE(CLN.CSTBENSEX, 'M', 'Male', 'F', 'Female', 'T', 'Transgender') CSTBENSEX, CLN.CSTBENTOT, ";
                    // DENSE_RANK gives each distinct branch or team code a gapless sequence number
                    // across the whole result. For example, branch codes B1, B1, B7 get 1, 1, 2.
                    lcSqlsentence += "\n  DENSE_RANK() OVER(ORDER BY CLN.CSTBRANCHCODE) LEG_CODE, DENSE_RANK() OVER(ORDER BY CLN.CSTTEAMSCODE) BA_CODE,CLN.CSTSUBBROKER SUB_BROKER,CLN.CSTAGREEDTDT AGREE_DATE ";
                    lcSqlsentence += "\n ,TR.TAGSTR200 BENPAN_DESC";
                    lcSqlsentence += "\n ,CLN.CSTREMARKS ";
                    // gnSchema is prefixed to table names with no separator added, so it must
                    // carry its own trailing dot or be empty. gnDpmaster, by contrast, gets
                    // ".cltstock" with the dot supplied here.
                    lcSqlsentence += "From " + loVelmera.gnSchema + "clientmst mst ";
                    lcSqlsentence += "\n Left Outer Join  " + loVelmera.gcPartymst + " frm  On frm.frmparty = mst.cstfmcode";
                    lcSqlsentence += "\n Left Outer Join  " + loVelmera.gcStatemst + " State  On mst.cststate = State.frmcode";
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gnSchema + "intb";
                    lcSqlsentence += "  intbank On mst.cstbankid = intbank.intbencrypt";
                    lcSqlsentence += "\n Left Outer Join  ";
                    lcSqlsentence += loVelmera.gnSchema + "intE intbran On mst.cstbankid = intbran.intebedpid and mst.cstbrnid = intbran.inteedptid ";
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gnSchema + "odis odis On mst.cststate = odis.actmisno2";
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gnSchema + "tagot tagot On mst.cstintrostatus = tagot.tagstr207";
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gcClientother + " oth On mst.cstaccno = oth.cstaccno ";
                    // The stock row is matched on the concatenation of stk.id and stk.accno, not
                    // on a single column.
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gnDpmaster + ".cltstock stk On mst.cstaccno = stk.id || stk.accno ";
                    lcSqlsentence += "\n Left Outer Join " + loVelmera.gnSchema + "SOVEREIGN_OBEN_STKINFO anx on mst.CSTACCNO=anx.AN_ACCNO ";
                    lcSqlsentence += "\n LEFT OUTER JOIN " + loVelmera.gnSchema + "TBLCITY B ON B.TABACODE=MST.CSTCITY ";
                    lcSqlsentence += "\n LEFT OUTER JOIN " + loVelmera.gcClientbeneficiary + " cln on MST.cstaccno= cln.cstaccno ";
                    lcSqlsentence += "\n LEFT OUTER JOIN " + loVelmera.gnSchema + "TBLCITY BC ON BC.TABACODE=CLN.CSTBENCITY  ";
                    // Only parameter rows under the REMISIER_TYPE main code can supply
                    // CLIENT_TYPE.
                    lcSqlsentence += "\n LEFT OUTER JOIN " + loVelmera.gnSchema + "vierstpr R ON MST.CSTMISC18 = R.Parameter_code AND R.Main_Code='REMISIER_TYPE' ";
                    lcSqlsentence += "\n LEFT OUTER JOIN " + loVelmera.gnSchema + "tagot TR ON TR.TAGSTR208 = CLN.CSTBENTYPEORG ";
                    lcSqlsentence += "Where ";
                    // The firm condition comes first, followed directly by the branch filter text
                    // and then the caller's condition string.
                    lcSqlsentence += "(mst.cstfirmnumber = '" + loVelmera.gcFirmnumber + "') " + lcSubbranch + tcMainstring;
                    lcSqlsentence += " And mst.cstfinyear = " + loVelmera.gnFinancialyear + " ";
                }

                // The adapter is stored on loVelmera, so it remains reachable after this call
                // returns.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlsentence, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty result counts as an error only when tnAngleselection is not 1. With 1
                // the empty table is returned. With -1 the method returns null and leaves the
                // connection open.
                if (loDatatable.Rows.Count == 0 && tnAngleselection != 1)
                {
                    loVelmera.gcErrormessage = "No Data Found [BranoMex-getClientbankdetails.]";
                    return null;
                }
                // On success, gcErrormessage carries the row count, for example "Total Records Got
                // :25".
                loVelmera.gcErrormessage = "Total Records Got :" + Convert.ToString(loDatatable.Rows.Count);

                // Only a selection value of exactly 1 closes the connection after a successful
                // fill. Other values leave it open for the caller.
                if (tnAngleselection == 1)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                }
                return loDatatable;
            }
            catch (Exception loException)
            {
                lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(loException.StackTrace, @"line"))
                {
                    if (Conversion.Val(System.Text.RegularExpressions.Regex.Match(loException.StackTrace, @"line").Index) > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Conversion.Val(loException.StackTrace.Substring(loException.StackTrace.IndexOf(@"line", 0) + 5)));
                    }
                }
                loVelmera.gcErrormessage = "Error in: " + loException.Message + Environment.NewLine
                    + " CLASS=BRANOMEX METHOD= "
                    + System.Reflection.MethodBase.GetCurrentMethod().Name + "\n LINE=" + lnLinenumber;
                // The connection is closed on any exception, whatever tnAngleselection was.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The error log receives the SQL text built so far, which is empty if the failure
                // happened before the query was composed. The user id and login IP address are
                // concatenated into one argument.
                loVelmera.WriteToErrorLog("FE1101180011-AldeRia/branomex.cs", loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlsentence);
                return null;
            }
        }
    }
}
