/*
 * Builds one Oracle SQL statement that lists a beneficiary's demat transactions, summed per
 * account, ISIN, transaction type and system date, runs it and returns the rows as a DataTable.
 * When asked, it unions in quantity-zero 'SMS' rows. Filter fragments come from two places: the
 * caller's arguments, and the session object lobranomex, which supplies the firm number, branch id
 * and the sub-branch or family code arrays. The fragments are concatenated into a nested select
 * and filled through lobranomex's adapter and connection. The connection must already be open, is
 * not left open on any return, and every outcome is reported through lobranomex.gcErrormessage,
 * with null returned on failure.
 */
#region Namespace
using System;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
#endregion
namespace beneficiaryholding
{
    public partial class benholding
    {
        #region DematDetails
        /// <summary>
        /// Returns a DataTable object which contains the demat transactions of the beneficiaries.
        /// </summary>
        /// <remarks>
        /// To select the entire exchanges the user needs to send the value 1.
        /// </remarks>
        public DataTable getDematbentransaction(int tnAngleselection, int tnEntireexchange, string tcExchangecode,
            DateTime tdStartdate, DateTime tdEnddate,
            Velmera.branomex lobranomex, string tcBeneficiaryfilter, int tnInclDirectpayout,
            string tcUploadTrantype, string tcScripfilter, string tcClientfilter,
            int tnEntirebranch, string tcBranchfilter, int tnEntireregion, string tcRegionfilter, int tnEntirezone, string tcZonefilter)
        {
            // Declared and emptied before the try block so that the catch block can log whatever
            // part of the SQL text had been built when the failure happened.
            string lcCommand = string.Empty;
            DataTable loDatatable;
            string lcBranchfilter2;
            string lcFamilyfilter2;
            int lnCtr;
            string lcBranchfilter, lcRegionfilter, lcZonefilter;
            string lcExchangefilter;
            string lcScripfilter;
            string lcClientfilter;
            int trantype, sortvalue;
            string lctrantypefilter;
            // Set only in the catch block, from the exception's stack trace; it stays 0 when no
            // line number can be read.
            int lnErrorline;

            try
            {
                // No connection is opened here, so the caller must open gcConn first; any other
                // state returns null with a message and runs no query.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "The database is busy right now. Please try again after some time. Thank You.";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused before any query is built. The
                // connection, which is open at this point, is closed first.
                if (Environment.Is64BitOperatingSystem && Environment.Is64BitProcess == false)
                {
                    lobranomex.gcErrormessage = "Please run the code under the 64-bit execution mode for Oracle accessibility.";
                    if (lobranomex.gcConn.State == ConnectionState.Open)
                        lobranomex.gcConn.Close();
                    return null;
                }

                loDatatable = new DataTable();
                lcBranchfilter2 = "";
                lcFamilyfilter2 = "";

                // A session restriction applies only when the branch id starts with "B" and is not
                // "B000000000"; otherwise both lcBranchfilter2 and lcFamilyfilter2 stay empty. An
                // empty gcBranchid makes Substring throw, and the catch block turns that into an
                // error message and a null result.
                if (lobranomex.gcBranchid.Substring(0, 1) == "B")
                {
                    if (lobranomex.gcBranchid != "B000000000")
                    {
                        // With gnSubho set to 1, the filter is an OR list over the gaSubbranchho
                        // codes, optionally followed by a family-style list. Any other value
                        // restricts rows to the single branch in gcBranchcode.
                        if (lobranomex.gnSubho == 1)
                        {
                            lcBranchfilter2 = Brokerage.ResourceStringTable.ReadString(340);
                            // Each code is appended as a.branchcode='code'. " or " is added only
                            // when the next slot is non-blank, and a blank next slot appends ")"
                            // and stops, so trailing blank slots are ignored. Example:
                            // {"B1","B2",""} gives the resource prefix plus a.branchcode='B1' or
                            // a.branchcode='B2').
                            for (lnCtr = 0; lnCtr <= lobranomex.gaSubbranchho.Length - 1; lnCtr++)
                            {
                                lcBranchfilter2 = lcBranchfilter2 + "a.branchcode='" + lobranomex.gaSubbranchho[lnCtr] + "'";
                                if (lnCtr + 1 <= lobranomex.gaSubbranchho.Length - 1)
                                {
                                    if (lobranomex.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter2 = lcBranchfilter2 + " or ";
                                    }
                                    else
                                    {
                                        lcBranchfilter2 = lcBranchfilter2 + ")";
                                        break;
                                    }
                                }
                            }


                            // Built only on the sub-branch path, and only when at least one of the
                            // seven selector flags equals 1.
                            if ((lobranomex.gnFamilyfilter == 1) || (lobranomex.gnSubFamilyfilter == 1) || (lobranomex.gnDealerfilter == 1)
                                 || (lobranomex.gnTeamleaderfilter == 1) || (lobranomex.gnIntroducerfilter == 1) || (lobranomex.gnRelationshipfilter == 1)
                                 || (lobranomex.gnCurDealerfilter == 1))
                            {
                                lcFamilyfilter2 = lcFamilyfilter2 + Brokerage.ResourceStringTable.ReadString(403);
                                // The column for each code is picked by the first flag set, in
                                // this order: family, subfamily, dealer, current dealer, team
                                // leader, introducer (a.dealerid). The final else, a.accmanager,
                                // is reached only when the relationship flag is the one set. Codes
                                // are joined with the same blank-slot rule as the branch loop.
                                for (lnCtr = 0; lnCtr <= lobranomex.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    if (lobranomex.gnFamilyfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.familyid='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else if (lobranomex.gnSubFamilyfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.subfamilyid='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else if (lobranomex.gnDealerfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.dealercode='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else if (lobranomex.gnCurDealerfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.curdealer='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else if (lobranomex.gnTeamleaderfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.teamleaderno='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else if (lobranomex.gnIntroducerfilter == 1)
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.dealerid='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    else
                                    {
                                        lcFamilyfilter2 = lcFamilyfilter2 + "a.accmanager='" + lobranomex.gaSubbranchcode[lnCtr] + "'";
                                    }
                                    if (lnCtr + 1 <= lobranomex.gaSubbranchcode.Length - 1)
                                    {
                                        if (lobranomex.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                        {
                                            lcFamilyfilter2 = lcFamilyfilter2 + " or ";
                                        }
                                        else
                                        {
                                            lcFamilyfilter2 = lcFamilyfilter2 + ")";
                                            break;
                                        }
                                    }

                                }
                            }


                        }
                        else
                        {
                            lcBranchfilter2 = " and a.branchcode='" + lobranomex.gcBranchcode + "'";
                        }
                    }
                }

                //Branch filter
                lcBranchfilter = string.Empty;
                // A zero flag turns the semicolon list into an IN list by replacing each ";" with
                // "','". The input must therefore carry the outer quotes: 'B1;B2' becomes in
                // ('B1','B2'). Any non-zero flag means no branch restriction.
                if (tnEntirebranch == 0)
                {
                    lcBranchfilter = "and k.branchcode in (" + tcBranchfilter.Replace(";", "','") + ")";
                }

                //Region filter
                lcRegionfilter = string.Empty;
                // Same quoting rule as the branch list, applied to the region code.
                if (tnEntireregion == 0)
                {
                    lcRegionfilter = "and l.regioncode in (" + tcRegionfilter.Replace(";", "','") + ")";
                }

                //Zone filter
                lcZonefilter = string.Empty;
                // Same quoting rule, applied to the zone code.
                if (tnEntirezone == 0)
                {
                    lcZonefilter = "and m.zonecode in (" + tcZonefilter.Replace(";", "','") + ")";
                }

                //Exchange filter
                lcExchangefilter = "";
                // Any non-zero tnEntireexchange skips the exchange restriction, not only the value
                // 1 named in the remarks. The fragment is reused in the ISIN subqueries and in the
                // outer WHERE.
                if (tnEntireexchange == 0)
                {
                    lcExchangefilter = lcExchangefilter + "and b.bsecode in (" + tcExchangecode.Replace(";", "','") + ")";
                }

                //scrip filter
                lcScripfilter = "";
                // A null or empty scrip list means every ISIN. Otherwise it uses the same
                // semicolon-to-IN-list quoting on b.isin.
                if (!string.IsNullOrEmpty(tcScripfilter))
                {
                    lcScripfilter = lcScripfilter + "and b.isin in (" + tcScripfilter.Replace(";", "','") + ")";
                }

                //client filter
                lcClientfilter = "";
                // A null or empty client list means every account. Otherwise it is applied to
                // a.acno in both the inner and the outer query.
                if (!string.IsNullOrEmpty(tcClientfilter))
                {
                    lcClientfilter = lcClientfilter + "and a.acno in (" + tcClientfilter.Replace(";", "','") + ")";
                }

                trantype = 0;
                sortvalue = 0;
                // Maps the upload type code to a trantype and a topic_id value, where topic_id is
                // the negative of trantype. Example: "C" gives 3 and -3. "SMS" and any
                // unrecognised code both leave 0 and 0. A null tcUploadTrantype throws here and
                // ends in the catch block.
                switch (tcUploadTrantype.Trim())
                {
                    case "R":
                        trantype = 2; sortvalue = -2;
                        break;
                    case "C":
                        trantype = 3; sortvalue = -3;
                        break;
                    case "V":
                        trantype = 4; sortvalue = -4;
                        break;
                    case "A":
                        trantype = 5; sortvalue = -5;
                        break;
                    case "I":
                        trantype = 1; sortvalue = -1;
                        break;
                    case "N":
                        trantype = 9; sortvalue = -9;
                        break;
                    case "SMS":
                        trantype = 0; sortvalue = 0;
                        break;
                    case "RD":
                        trantype = 10; sortvalue = -10;
                        break;
                    default:
                        break;
                }

                lctrantypefilter = string.Empty;
                // Only "RD" runs without a type condition; every other code, unknown ones
                // included, adds one. For "C" the fragment is " and a.trantype='3' and
                // topic_id='-3'".
                if (tcUploadTrantype.Trim() != "RD")
                {
                    lctrantypefilter = " and a.trantype='" + trantype + "'" + " and topic_id='" + sortvalue + "'";
                }
                // The outer select sums quantity again, grouping by every other column of the
                // derived table aliased a.
                lcCommand = lcCommand + "select sum(quantity) quantity,scid_exchcd,scid_segment_desc,scrip_cd,sh_name,sc_no,sc_name";
                lcCommand = lcCommand + " ,'DEMAT' typeoftranasction ,prikey,acno,dpid,beneficiaryfilter,transerialno,displ_accsync";
                lcCommand = lcCommand + " ,trandate,sc_isin,instruction,trantype,topic_id,trandatetime,active,seqno,firmnumber";
                lcCommand = lcCommand + " ,gcomment,effchrg,gplinterest,gplstcg,gpltcg,glinterest,glstcg,gltcg";
                lcCommand = lcCommand + " ,plbf,plaf,gainonkit,lossonkit";
                lcCommand = lcCommand + " from (";
                // Constant columns such as the firm number, blank texts and zero profit fields
                // give this branch the same column list as the SMS branch, which UNION needs.
                lcCommand = lcCommand + "select sum(d.quantity) quantity,'" + lobranomex.gcFirmnumber + "' scid_exchcd,nvl(c.entityname,'') scid_segment_desc";
                lcCommand = lcCommand + " ,nvl(b.isinname,'') scrip_cd,'' sh_name,a.acno sc_no,'' sc_name";
                // The beneficiary filter appears in two roles. Passed through QuoteLiteral, it
                // becomes a literal output column. In its raw form it is appended below as SQL
                // condition text, both inside the dptran subquery and in the join query.
                lcCommand = lcCommand + " ,'DEMAT' typeoftranasction ,'' prikey,a.acno,a.dpid,'" + QuoteLiteral(tcBeneficiaryfilter) + "'beneficiaryfilter,'' transerialno,'' displ_accsync";
                lcCommand = lcCommand + " ,d.systemdate  trandate,b.isin sc_isin,b.isin instruction,d.trantype,0 topic_id,d.systemdate trandatetime,'' active,0 seqno,'"+lobranomex.gcFirmnumber+"' firmnumber";
                lcCommand = lcCommand + " ,'' gcomment,0 effchrg,0 gplinterest,0 gplstcg,0 gpltcg,0 glinterest,0 glstcg,0 gltcg";
                lcCommand = lcCommand + " ,0 plbf,0 plaf,0 gainonkit,0 lossonkit";
                lcCommand = lcCommand + " from afacmst a,isinmst b,anxproducttype c";
                // The dptran subquery totals quantity per account, ISIN, DP id, transaction type
                // and system date before the join. That keeps transactions of different types or
                // timestamps on separate rows.
                lcCommand = lcCommand + " ,(select v.acno,v.isin,v.dpid,sum(v.quantity) quantity,v.trantype,v.systemdate";
                // Dates are sent as day/month/year text without a time part, so BETWEEN covers
                // whole days from the start date through the end date.
                lcCommand = lcCommand + " from dptran v where v.slipdate between to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') and to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')";
                // Transaction types 136 and 80 are excluded. ISINs are narrowed through isinmst
                // with the scrip and exchange fragments, so only matching securities are summed.
                lcCommand = lcCommand + " and v.trantype not in (136,80) and v.firmnumber='" + lobranomex.gcFirmnumber + "' " + tcBeneficiaryfilter + " and v.isin in (select b.isin from isinmst b where 1=1 " + lcScripfilter + lcExchangefilter + ")"; // the client filter (a.acno) is applied where afacmst a is joined
                lcCommand = lcCommand + " group by v.acno,v.isin,v.dpid,v.trantype,v.systemdate ";
                //branch
                lcCommand = lcCommand + " )d,branchmst k,regionmst l,zonemst m";
                // These are inner joins, so an account whose branch, region or zone has no master
                // row is dropped from the result.
                lcCommand = lcCommand + " where a.branchcode=k.branchcode and a.regioncode=l.regioncode and a.zonecode=m.zonecode ";
                // Joining b.bsecode to c.colvalue turns the ISIN's exchange code into the entity
                // name that is shown as scid_segment_desc.
                lcCommand = lcCommand + " and a.acno=d.acno and b.isin=d.isin and (b.bsecode=c.colvalue) ";
                // Every fragment is either empty or starts with "and", so any combination of
                // filters keeps the WHERE clause well formed.
                lcCommand = lcCommand + " and a.firmnumber='" + lobranomex.gcFirmnumber + "' " + lcClientfilter + tcBeneficiaryfilter + lcScripfilter + lcExchangefilter;
                lcCommand = lcCommand + " " + lcZonefilter + lcRegionfilter + lcBranchfilter + lcBranchfilter2 + lcFamilyfilter2;
                //Branch
                lcCommand = lcCommand + " group by a.acno,a.dpid,b.isinname,b.isin,c.entityname,d.systemdate,d.trantype ";
                lcCommand = lcCommand +" )a";
                // The type filter is applied here to the derived table's columns, and the
                // exchange, scrip and client restrictions are checked again on sc_isin and acno.
                lcCommand = lcCommand + " where 1=1 " + lctrantypefilter + " and sc_isin in (select b.isin from isinmst b where 1=1 " + lcExchangefilter + lcScripfilter + ")" + lcClientfilter;
                lcCommand = lcCommand+ " group by scid_exchcd,scid_segment_desc,scrip_cd,sh_name,sc_no,sc_name";
                lcCommand = lcCommand + " ,prikey,acno,dpid,beneficiaryfilter,transerialno,displ_accsync";
                lcCommand = lcCommand + " ,trandate,sc_isin,instruction,trantype,topic_id,trandatetime,active,seqno,firmnumber";
                lcCommand = lcCommand + " ,gcomment,effchrg,gplinterest,gplstcg,gpltcg,glinterest,glstcg,gltcg";
                lcCommand = lcCommand + " ,plbf,plaf,gainonkit,lossonkit";
                //sms
                if (tnInclDirectpayout == 0)
                {
                    // With tnInclDirectpayout at 0, quantity-zero SMS rows are appended; any other
                    // value returns demat rows only. UNION also removes duplicate rows from the
                    // combined result.
                    lcCommand = lcCommand + " union";
                // The segment description for SMS rows is the firm number joined by hyphens to the
                // start and end dates, all in day/month/year form.
                lcCommand = lcCommand + " select 0 quantity,'"+lobranomex.gcFirmnumber+"' scid_exchcd,'" + lobranomex.gcFirmnumber + "-" + tdStartdate.ToString("dd/MM/yyyy") + "-" + tdEnddate.ToString("dd/MM/yyyy") + "' scid_segment_desc";
                lcCommand = lcCommand + " ,'' scrip_cd,nvl(shname,'') sh_name,'" + lobranomex.gcFirmnumber + "' sc_no,'' sc_name";
                lcCommand = lcCommand + " ,'SMS' typeoftranasction,'' prikey,a.acno,a.dpid,'" + QuoteLiteral(tcBeneficiaryfilter) + "' beneficiaryfilter,prikey transerialno,displ_accsync displ_accsync";
                // The SMS branch fills trandate with the start date as text, while the demat
                // branch uses d.systemdate.
                lcCommand = lcCommand + " ,'" + tdStartdate.ToString("dd/MM/yyyy") + "' trandate,'' sc_isin,'' instruction,0 trantype";
                lcCommand = lcCommand + " ,0 topic_id,systemdate trandatetime,active,seqno seqno,firmnumber";
                lcCommand = lcCommand + " ,gcomment,0 effchrg,0 gplinterest,0 gplstcg,0 gpltcg,0 glinterest,0 glstcg,0 gltcg";
                lcCommand = lcCommand + " ,0 plbf,0 plaf,0 gainonkit,0 lossonkit";
                lcCommand = lcCommand + " from afacmst a,smstran f,anxmktgroup g,anxmktstruct h,branchmst k,anxrelationdetails i,aspuser j";
                lcCommand = lcCommand + " where a.marketerid=g.marketerid and a.marketerid=h.marketerid and a.branchcode=k.branchcode";
                // SMS accounts come through the marketing, relationship and user tables joined on
                // marketerid. The session branch and family filters apply here, but the caller's
                // branch, region and zone lists do not.
                lcCommand = lcCommand + " and a.marketerid=i.marketerid and a.marketerid=j.marketerid and a.firmnumber='" + lobranomex.gcFirmnumber + "' " + lcClientfilter + lcBranchfilter2 + lcFamilyfilter2;
                //branch
                lcCommand = lcCommand + " and (a.firmnumber,a.acno) in (select f.firmnumber,f.acno from fmsmsdetails f where ";
                // Only accounts with fmsmsdetails rows of seqno 14 to 17 dated within the range
                // are included. The type filter is appended after this subquery.
                lcCommand = lcCommand + " f.seqno between 14 and 17 and trandate  between to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')  ";
                lcCommand = lcCommand + " and to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')  and f.firmnumber='" + lobranomex.gcFirmnumber + "')" + lctrantypefilter;
                }
                //branch
                lcCommand = lcCommand + " order by trantype,topic_id,trandatetime,seqno";

                // The adapter is stored on lobranomex and replaces any earlier one. Fill runs the
                // query on the caller's connection.
                lobranomex.moDataadapter = new OracleDataAdapter(lcCommand, lobranomex.gcConn);
                lobranomex.moDataadapter.Fill(loDatatable);
                // On success the message holds the row count; 12 rows gives "Total No. of
                // Records=12".
                lobranomex.gcErrormessage = "Total No. of Records=" + Convert.ToString(loDatatable.Rows.Count);
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();
                return loDatatable;
            }
            catch (Exception loException)
            {
                // The line number is read from the stack trace only when the pattern in resource
                // 16693 matches past index 0. Parsing then starts six characters after the
                // position of resource 16704 and keeps the leading digits; any other case leaves
                // 0.
                lnErrorline = 0;
                if (Regex.IsMatch(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        int.TryParse(Regex.Match(loException.StackTrace.Substring(loException.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6), @"^\d+").Value, out lnErrorline);
                    }
                }
                // Overwrites gcErrormessage with resource texts, the exception message, this
                // method's name and the line number read above.
                lobranomex.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + loException.Message + Environment.NewLine
                    + Brokerage.ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name
                    + Brokerage.ResourceStringTable.ReadString(16783) + lnErrorline;
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();
                // Logs the stack trace, the message, the firm number, the user id joined to the
                // login IP, and the partial SQL text. The null return tells callers to read
                // gcErrormessage.
                lobranomex.WriteToErrorLog(Brokerage.ResourceStringTable.ReadString(41317) + MethodBase.GetCurrentMethod().Name, loException.StackTrace,
                    lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcCommand);
                return null;
            }
        }
        #endregion
    }
}
