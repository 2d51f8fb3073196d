/*
 * Writes reversal log rows for the bills listed in an exported XML file, copying them from
 * company-prefixed Oracle master tables into log tables. SaveBuyreversal first checks the open
 * connection, the process bitness and the file. It can also resolve a base bill by invoice code.
 * It then checks every XML row against its settlement master and the financial year of the
 * reversal date, collecting two entries per row (status A, then M) into parallel lists. Those
 * lists are array-bound to two INSERT...SELECT statements in one transaction: bill headers go from
 * _mas1010 into _LOG1010, and item lines from _mas11102 into _log11103 with quantity and amount
 * negated. Failures set gcErrormessage on the shared loVelmera object, close its connection and
 * return null; success returns "Success".
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Shortage
{
    /// <summary>
    /// Class having function for saving Challan Based Purchase Reversal
    /// </summary>
    public partial class Shortdelivery
    {
        /// <summary>
        /// New Purchase Reversal Supporting Challan Based Purchase Entry
        /// </summary>
        public string SaveBuyreversal(Velmera.branomex loVelmera, string tcXmlFilename, DateTime tdReversalDate, string tcBuyBooktypecode
            , AldeRia.branomex loAldeRia, string tcBuyincode)
        {
            #region Variable declaration
            // Stays null until the inserts start, so the catch block rolls back only when a
            // transaction was actually begun.
            OracleTransaction loOratransaction = null;
            // The command is created from the shared connection and reused for both array-bound
            // inserts; its Transaction is attached just before the first one.
            OracleCommand loOracommand = loVelmera.gcConn.CreateCommand();
            DataTable loBuyimport = new DataTable();
            string lcSqlcommand = string.Empty;
            #endregion

            try
            {
                // Every failure path returns null and leaves the reason in
                // loVelmera.gcErrormessage, so callers must read that field rather than expect an
                // exception.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "gcConn Not Open";
                    return null;
                }

                #region create datatable
                // Rejected only when a 32-bit process runs on a 64-bit operating system; a 64-bit
                // process, or any process on a 32-bit OS, passes. Like each later early exit, it
                // closes the connection before returning null.
                if (Environment.Is64BitProcess == false && Environment.Is64BitOperatingSystem == true)
                {
                    loVelmera.gcErrormessage = "Install 64 bit dll or set 32 bit application";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                // A null or empty path fails here, before File.Exists is consulted below.
                if (string.IsNullOrEmpty(tcXmlFilename))
                {
                    loVelmera.gcErrormessage = "Select Exported XML filename";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                if (System.IO.File.Exists(tcXmlFilename) == false)
                {
                    loVelmera.gcErrormessage = "Specified XML is not found" + tcXmlFilename.Trim() + "do you want to continue ?";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // ReadXml fills loBuyimport from the file. Every column the loop reads (igst,
                // cgst, CESS, userid, bbillcode, bbillno, custcode, invserial, billamount,
                // rateperunit, incode) has to exist in it, or the DataRow indexer throws and the
                // catch path reports the error.
                loBuyimport.ReadXml(tcXmlFilename);
                DataTable dtCustvend = new DataTable();
                // When an invoice code is passed, each status-A entry later takes tcBuyincode as
                // its userid and this base bill's invserial as its IncodeList value. Without one,
                // both come from the XML row's userid and invserial columns.
                if (!string.IsNullOrEmpty(tcBuyincode))
                {
                    // The bill book code is taken from the _fin0070 row with finbook '01' for the
                    // current financial year, and that subquery must return one row for the
                    // equality test to work. Firm, year and invoice code are bound by name.
                    lcSqlcommand = "Select custcode,invserial from " + loVelmera.gcCompanyprefix + "_mas1010 where  " +
                                   "firmcode = :firmcode  and  bookcode = (select billbookcode from " +
                                    loVelmera.gcCompanyprefix + "_fin0070 where finbook = '01' " +
                                    "and  finyear = :finyear)  and incode = :incode";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                    loVelmera.moDataadapter.SelectCommand.BindByName = true;
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add("firmcode", Convert.ToString(loVelmera.gcFirmnumber));
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add("finyear", loVelmera.gnFinancialyear);
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add("incode", tcBuyincode);
                    loVelmera.moDataadapter.Fill(dtCustvend);
                    // A missing base bill stops the whole reversal before any XML row is processed
                    // or anything is written.
                    if (dtCustvend.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = "Basebill details not Found.Invoice Serial: " + tcBuyincode + "Do you want continue";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }

                // These are parallel lists: index k of each one describes the same entry of the
                // array-bound inserts, so they must grow in step. Each XML row adds two entries (A
                // then M) to most lists, while the four tax lists and oldserial1 get one per row.
                List<string> users = new List<string>();
                List<long> oldserial = new List<long>();
                List<long> newserial = new List<long>();
                List<long> oldserial1 = new List<long>();
                List<long> newserial1 = new List<long>();
                List<string> BuyBookCode = new List<string>();
                List<string> userid = new List<string>();
                List<double> billamount = new List<double>();
                List<string> IncodeList = new List<string>();
                List<int> inserialList = new List<int>();
                List<string> status = new List<string>();
                List<double> nethcfcsamt = new List<double>();
                List<double> rateperunit = new List<double>();
                List<string> igst = new List<string>();
                List<string> cgst = new List<string>();
                List<string> cess = new List<string>();
                List<string> sgst = new List<string>();
                // The parameter objects are built once and reused by both inserts. With BindByName
                // on, ODP.NET matches them to placeholders by ParameterName, not by variable name,
                // so loOraser1 (named newserial) is the one that fills :newserial.
                OracleParameter loOraser = new OracleParameter("oldserial", OracleDbType.NChar);
                OracleParameter loOraser1 = new OracleParameter("newserial", OracleDbType.NChar);
                OracleParameter loOrasbBillcode = new OracleParameter("sbBillcode", OracleDbType.Char);
                OracleParameter loOrauser = new OracleParameter("userid", OracleDbType.NChar);
                OracleParameter loOrabBillcode = new OracleParameter("bBillcode", OracleDbType.Char);
                OracleParameter loOrasBillcode = new OracleParameter("sBillcode", OracleDbType.Char);
                OracleParameter loOrabillamount = new OracleParameter("billamount", OracleDbType.NChar);
                OracleParameter loOranethcfcsamt = new OracleParameter("nethcfcsamt", OracleDbType.NChar);
                OracleParameter loOrabSupplierbillno = new OracleParameter("bSupplierbillno", OracleDbType.Char);
                OracleParameter loOrarateperunit = new OracleParameter("rateperunit", OracleDbType.Char);
                OracleParameter loOrausr = new OracleParameter("usr", OracleDbType.Double);
                OracleParameter loORAUNIT = new OracleParameter("UNIT", OracleDbType.Double);
                OracleParameter loOraigst = new OracleParameter("igst", OracleDbType.Char);
                OracleParameter loOracgst = new OracleParameter("cgst", OracleDbType.Char);
                OracleParameter loORACESS = new OracleParameter("CESS", OracleDbType.Char);
                OracleParameter loOrasgst = new OracleParameter("sgst", OracleDbType.Char);
                OracleParameter loOrafirmcode = new OracleParameter("firmcode", OracleDbType.Varchar2);
                OracleParameter loOrabookcode = new OracleParameter("bookcode", OracleDbType.Varchar2);
                DataTable dtInvamt = new DataTable();

                // Each row is fully checked before the next and nothing is written during the
                // loop, so a rejected row leaves the database untouched.
                for (int i = 0; i < loBuyimport.Rows.Count; i++)
                {
                    // Null or empty tax values become empty strings, which keeps exactly one tax
                    // entry per XML row.
                    igst.Add(!string.IsNullOrEmpty(Convert.ToString(loBuyimport.Rows[i]["igst"])) ? Convert.ToString(loBuyimport.Rows[i]["igst"]) : "");
                    cgst.Add(!string.IsNullOrEmpty(Convert.ToString(loBuyimport.Rows[i]["cgst"])) ? Convert.ToString(loBuyimport.Rows[i]["cgst"]) : "");
                    cess.Add(!string.IsNullOrEmpty(Convert.ToString(loBuyimport.Rows[i]["CESS"])) ? Convert.ToString(loBuyimport.Rows[i]["CESS"]) : "");
                    sgst.Add(Convert.ToString(loBuyimport.Rows[i]["userid"]));

                    // These are the first entry's bill code, bill number and custcode; the same
                    // three values are appended again below for the status-M entry.
                    users.Add(Convert.ToString(loBuyimport.Rows[i]["bbillcode"]));
                    oldserial.Add(Convert.ToInt32(loBuyimport.Rows[i]["bbillno"]));
                    BuyBookCode.Add(Convert.ToString(loBuyimport.Rows[i]["custcode"]));
                    DataTable dtserial1 = new DataTable();
                    // Fetches the settlement master for this bill under the given book type. The
                    // outcome of the call is then read from loVelmera.gcErrormessage rather than
                    // from the returned table.
                    dtserial1 = loAldeRia.getSettlementmaster(1, 5, Convert.ToString(loBuyimport.Rows[i]["bbillcode"]),
                        tcBuyBooktypecode, Convert.ToInt32(loBuyimport.Rows[i]["bbillno"]), DateTime.Now, loVelmera);
                    // Only a message starting with "No" lets the row through; any other text stays
                    // in gcErrormessage as the reason for returning null. The message must be at
                    // least two characters long, since Substring(0, 2) throws otherwise and the
                    // catch path takes over.
                    if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                    {
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                    // Only the first settlement row is consulted, and the reversal date must lie
                    // between fydatefr and fydateto inclusive. For example, a reversal date one
                    // day after fydateto fails the second test, and the row is rejected with its
                    // bill code, number and book type in the message.
                    if (Convert.ToDateTime(dtserial1.Rows[0]["fydatefr"]) > tdReversalDate || Convert.ToDateTime(dtserial1.Rows[0]["fydateto"]) < tdReversalDate)
                    {
                        loVelmera.gcErrormessage = "Buy Number " + Convert.ToString(loBuyimport.Rows[i]["bbillcode"]) +
                            "-" + Convert.ToInt32(loBuyimport.Rows[i]["bbillno"]) + " Booktype Code : " +
                            Convert.ToString(tcBuyBooktypecode) + " Financila From Date : " +
                            Convert.ToString(dtserial1.Rows[0]["fydatefr"])
                            + " And Reverse date is not in finacial year date : " + tdReversalDate.ToString(loVelmera.gcDatepattern);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                    // Start of this row's status-A entry.
                    status.Add("A");
                    if (!string.IsNullOrEmpty(tcBuyincode))
                    {
                        userid.Add(tcBuyincode);
                        IncodeList.Add(Convert.ToString(dtCustvend.Rows[0]["invserial"]));
                    }
                    else
                    {
                        userid.Add(Convert.ToString(loBuyimport.Rows[i]["userid"]));
                        IncodeList.Add(Convert.ToString(loBuyimport.Rows[i]["invserial"]));
                    }
                    billamount.Add(Convert.ToDouble(loBuyimport.Rows[i]["billamount"]));
                    nethcfcsamt.Add(Convert.ToDouble(loBuyimport.Rows[i]["rateperunit"]));
                    rateperunit.Add(Convert.ToDouble(loBuyimport.Rows[i]["rateperunit"]));
                    // inserialList always holds the XML invserial, even when IncodeList took the
                    // base bill's value. So in the item insert, :invserial and :incode can come
                    // from different sources.
                    inserialList.Add(Convert.ToInt32(loBuyimport.Rows[i]["invserial"]));

                    dtInvamt = new DataTable();
                    // NEXTVAL is selected twice in one statement, but Oracle advances a sequence
                    // once per row of a statement. So both columns return the same value, and the
                    // A entry's newserial and newserial1 are equal.
                    lcSqlcommand = " SELECT " + loVelmera.gcCompanyprefix + "_LOG1010_ID_SEQ.NEXTVAL newserial, " + loVelmera.gcCompanyprefix + "_LOG1010_ID_SEQ.NEXTVAL newserial1 FROM dual ";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(dtInvamt);
                    newserial.Add(Convert.ToInt64(dtInvamt.Rows[0]["newserial"]));
                    newserial1.Add(Convert.ToInt64(dtInvamt.Rows[0]["newserial1"]));
                    // This is the status-M entry for the same bill. It repeats the bill code,
                    // number and custcode, but uses custcode as its userid and the row's incode as
                    // its IncodeList value.
                    users.Add(Convert.ToString(loBuyimport.Rows[i]["bbillcode"]));
                    oldserial.Add(Convert.ToInt32(loBuyimport.Rows[i]["bbillno"]));
                    BuyBookCode.Add(Convert.ToString(loBuyimport.Rows[i]["custcode"]));
                    status.Add("M");
                    userid.Add(Convert.ToString(loBuyimport.Rows[i]["custcode"]));
                    IncodeList.Add(Convert.ToString(loBuyimport.Rows[i]["incode"]));
                    billamount.Add(Convert.ToDouble(loBuyimport.Rows[i]["billamount"]));
                    nethcfcsamt.Add(Convert.ToDouble(loBuyimport.Rows[i]["rateperunit"]));
                    rateperunit.Add(Convert.ToDouble(loBuyimport.Rows[i]["rateperunit"]));
                    inserialList.Add(Convert.ToInt32(loBuyimport.Rows[i]["invserial"]));
                    // The M entry reuses the A entry's newserial value, and oldserial1 records
                    // that value once per XML row.
                    newserial.Add(Convert.ToInt64(dtInvamt.Rows[0]["newserial"]));
                    oldserial1.Add(Convert.ToInt64(dtInvamt.Rows[0]["newserial"]));

                    // A fresh sequence value becomes the M entry's newserial1, and so its logsno
                    // in both inserts. For example, if the first select returned 101 and this one
                    // returns 102, the A entry logs as 101 and the M entry as 102.
                    dtInvamt = new DataTable();
                    lcSqlcommand = " SELECT " + loVelmera.gcCompanyprefix + "_log1010_id_seq.nextval newserial1 FROM dual ";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(dtInvamt);
                    newserial1.Add(Convert.ToInt64(dtInvamt.Rows[0]["newserial1"]));
                }
                #endregion
                #region Transaction
                // With an empty XML table, no transaction is started and the method still returns
                // "Success".
                if (users.Count() > 0)
                {
                    // Both inserts run in this one transaction, so header and item log rows are
                    // committed together or, through the catch block, rolled back together.
                    loOratransaction = loVelmera.gcConn.BeginTransaction();
                    loOracommand.Transaction = loOratransaction;
                    #region Insert statement for sales Challan Entry log
                    // Copies the bill header from _mas1010 into _LOG1010 for each batch entry.
                    // logsno, status and userid come from the entry, billdate is the reversal date
                    // and billamount the entry's XML amount; the other columns are copied from the
                    // matched bill.
                    lcSqlcommand = " INSERT INTO " + loVelmera.gcCompanyprefix + "_LOG1010 (";
                    lcSqlcommand = lcSqlcommand + " firmcode,logsno,logdate,logtime,modid,status,remarks,";
                    lcSqlcommand = lcSqlcommand + " period,prefix ,bookcode,invserial,incode,inwno,userid";
                    lcSqlcommand = lcSqlcommand + " ,custcode,billdate,billamount,cscustcode ";
                    lcSqlcommand = lcSqlcommand + " ,custdiscamt,costdiscamt,taxamount,challanqty,duenodays ";
                    lcSqlcommand = lcSqlcommand + " ,discode,remarks1,remarks2,remarks3,refno , totalqty ";
                    lcSqlcommand = lcSqlcommand + ",deptcode,bpmcode,extra,linecount , ";
                    lcSqlcommand = lcSqlcommand + " usercode,lockdate,proformaitnvs,pendingmailstatus ";
                    lcSqlcommand = lcSqlcommand + " ,printstatus,apprdby,apprdon,apprdtime,apprstatus ";
                    lcSqlcommand = lcSqlcommand + " ,acccode,accserial,dispatchyn,gstamount ";
                    lcSqlcommand = lcSqlcommand + " ,basebookcode,baseinvserial,ordbookcode,ordinvserial ";
                    lcSqlcommand = lcSqlcommand + " ,basepayamount,cstpayamount,vatpayamount,custshortname,targetstatus,accyear,firmcodewithdata,finyear) ";
                    lcSqlcommand = lcSqlcommand + " SELECT firmcode,:newserial,LDX_SYSDATE,LDX_TIME,modid,:status1,remarks,period,prefix,";
                    lcSqlcommand = lcSqlcommand + " bookcode,invserial,incode,inwno,:userid ";
                    // The reversal date is embedded as text in gcDatepattern, so the session's
                    // date conversion must accept that format for the billdate column.
                    lcSqlcommand = lcSqlcommand + " ,custcode, '" + tdReversalDate.ToString(loVelmera.gcDatepattern)  + "' ,:sbillamount ";
                    lcSqlcommand = lcSqlcommand + " ,cscustcode,custdiscamt,costdiscamt ";
                    // The logged header always carries a taxamount of 0.
                    lcSqlcommand = lcSqlcommand + " ,0,challanqty,duenodays,discode,remarks1,remarks2,remarks3,refno,totalqty";
                    lcSqlcommand = lcSqlcommand + ",deptcode,bpmcode,extra,linecount,";
                    lcSqlcommand = lcSqlcommand + " usercode,lockdate,proformaitnvs,pendingmailstatus ";
                    lcSqlcommand = lcSqlcommand + " ,printstatus,apprdby,apprdon,apprdtime,apprstatus ";
                    lcSqlcommand = lcSqlcommand + " ,acccode,accserial,dispatchyn,gstamount ";
                    lcSqlcommand = lcSqlcommand + " ,basebookcode,baseinvserial,ordbookcode,ordinvserial ";
                    lcSqlcommand = lcSqlcommand + " ,basepayamount,cstpayamount,vatpayamount ,custshortname,targetstatus,accyear,firmcodewithdata,finyear ";
                    // This is an INSERT...SELECT, so an entry whose incode matches several
                    // _mas1010 rows for the firm and book logs each of them, and one that matches
                    // none logs nothing without error.
                    lcSqlcommand = lcSqlcommand + " FROM " + loVelmera.gcCompanyprefix + "_mas1010  WHERE firmcode =:firmcode and bookcode =:bookcode ";
                    lcSqlcommand = lcSqlcommand + " and incode =:incode";
                    #endregion

                    loOracommand.CommandType = CommandType.Text;
                    loOracommand.CommandText = lcSqlcommand;
                    loOracommand.BindByName = true;
                    // ArrayBindCount makes ODP.NET execute the statement once per array element. A
                    // file with 3 rows therefore runs as 6 executions, two per row.
                    loOracommand.ArrayBindCount = users.Count();
                    // Clearing first lets the same parameter objects be added again for the second
                    // statement without duplicates in the collection.
                    loOracommand.Parameters.Clear();
                    // loOraser, named oldserial, receives the newserial list, while loOraser1,
                    // named newserial, receives newserial1. The :newserial placeholder therefore
                    // takes its logsno values from newserial1.
                    loOraser.Value = newserial.ToArray();
                    loOraser1.Value = newserial1.ToArray();
                    loOrasbBillcode.Value = users.ToArray();
                    loOrauser.Value = userid.ToArray();
                    loOrabBillcode.Value = BuyBookCode.ToArray();
                    loOrasBillcode.Value = userid.ToArray();
                    loOrabillamount.Value = billamount.ToArray();
                    loOrarateperunit.Value = status.ToArray();
                    loOrausr.Value = nethcfcsamt.ToArray();
                    loORAUNIT.Value = rateperunit.ToArray();
                    loOrabSupplierbillno.Value = IncodeList.ToArray();
                    loOranethcfcsamt.Value = inserialList.ToArray();
                    // Array binding needs an array for every bound parameter, so the firm number
                    // and book type code are repeated to the batch length.
                    loOrafirmcode.Value = Enumerable.Repeat(Convert.ToString(loVelmera.gcFirmnumber), users.Count()).ToArray();
                    loOrabookcode.Value = Enumerable.Repeat(tcBuyBooktypecode, users.Count()).ToArray();
                    loOracommand.Parameters.Add(loOraser);
                    loOracommand.Parameters.Add(loOraser1);
                    loOracommand.Parameters.Add(loOrasbBillcode);
                    loOracommand.Parameters.Add(loOrauser);
                    loOracommand.Parameters.Add(loOrabBillcode);
                    loOracommand.Parameters.Add(loOrasBillcode);
                    loOracommand.Parameters.Add(loOrabillamount);
                    loOracommand.Parameters.Add(loOrarateperunit);
                    loOracommand.Parameters.Add(loOrausr);
                    loOracommand.Parameters.Add(loORAUNIT);
                    loOracommand.Parameters.Add(loOrabSupplierbillno);
                    loOracommand.Parameters.Add(loOranethcfcsamt);
                    loOracommand.Parameters.Add(loOrafirmcode);
                    loOracommand.Parameters.Add(loOrabookcode);
                    // :status1 takes the status list, so each entry writes A or M into the status
                    // column; :sbillamount and :incode are filled from billamount and IncodeList
                    // the same way.
                    loOracommand.Parameters.Add("status1", OracleDbType.Char, status.ToArray(), ParameterDirection.Input);
                    loOracommand.Parameters.Add("sbillamount", OracleDbType.Double, billamount.ToArray(), ParameterDirection.Input);
                    loOracommand.Parameters.Add("incode", OracleDbType.Varchar2, IncodeList.ToArray(), ParameterDirection.Input);
                    // Runs the header batch. An error here goes to the catch block, which rolls
                    // back the transaction.
                    loOracommand.ExecuteNonQuery();
                    #region Insert statementBuysales item Detail log

                    // Copies the matched bill's item lines from _mas11102 into _log11103, under
                    // the same logsno as the entry's header row.
                    lcSqlcommand = " INSERT INTO " + loVelmera.gcCompanyprefix + "_log11103 ";
                    lcSqlcommand = lcSqlcommand + " ( firmcode,logsno,logdate,logtime,modid,status  ";
                    lcSqlcommand = lcSqlcommand + " , remarks,period,prefix,bookcode,invserial   ";
                    lcSqlcommand = lcSqlcommand + " ,incode,inwno,userid,custcode,billdate,slcdeptcode1,slcdeptcode2";
                    lcSqlcommand = lcSqlcommand + ",stockcode,hcfcs,nethcfcs,qty,autogengrnyn,reasoncode,syscode,purfinyear,stockinsurance,lastbilldate ";
                    lcSqlcommand = lcSqlcommand + ",grade,rate,billamount , totaldisc                 ";
                    lcSqlcommand = lcSqlcommand + ",accitem,stocktype,schregister,taxcode              ";
                    lcSqlcommand = lcSqlcommand + " ,storagesize,maintaincost,refno,refano ,refserial";
                    lcSqlcommand = lcSqlcommand + ",prepositioningyn,refreasoncode,transregcode,transyear";
                    lcSqlcommand = lcSqlcommand + ",transmonth,collateralcode,remarks1,remarks2,remarks3        ";
                    lcSqlcommand = lcSqlcommand + ",runbookcode,runinvserial,rundeptcode1  ";
                    lcSqlcommand = lcSqlcommand + ",rundeptcode2,lodingoppncost,unloadingoppncost             ";
                    lcSqlcommand = lcSqlcommand + ",demurrageratetype,demurragetype,extra,linecount            ";
                    lcSqlcommand = lcSqlcommand + ",lock,usercode,lockdate,acccode,postsatus            ";
                    lcSqlcommand = lcSqlcommand + "  ,jobserial,refbookcode,refinvserial,prodjoborder ";
                    lcSqlcommand = lcSqlcommand + ",prodjoborderapprdby,prodjoborderapprdon,prodjoborderapprdtime  ";
                    lcSqlcommand = lcSqlcommand + ",bomcode,mrpcode,demisitequality,qltygrade,qltyremarks           ";
                    lcSqlcommand = lcSqlcommand + ",lotno,batchno,recipeno                        ";
                    lcSqlcommand = lcSqlcommand + ",dimension,boxsize,weight,noofbox,paltsize     ";
                    lcSqlcommand = lcSqlcommand + ",compochargeqty,expiredate,manufacturedate   ";
                    lcSqlcommand = lcSqlcommand + ",monthsvaild,monthsused,availablemonth         ";
                    lcSqlcommand = lcSqlcommand + ",repairby,critical,avgperday,rules,acctype          ";
                    lcSqlcommand = lcSqlcommand + " ,postingtype, URDYN, makeitemno,materialcost  ";
                    lcSqlcommand = lcSqlcommand + ",othercost,expenseamt,totaldiscamt , itemcode  ";
                    lcSqlcommand = lcSqlcommand + ",extramaterialcost,boulitycostatus,expectedstatus ,avlispc,avldesc,custshortname,targetstatus,accyear,firmcodewithdata,finyear)    ";
                    // :newserial1 is bound further down from the newserial1 list, the same values
                    // :newserial took in the header insert, which ties each item row to its
                    // header.
                    lcSqlcommand = lcSqlcommand + " (SELECT firmcode, :newserial1,LDX_SYSDATE,LDX_TIME " 
                                                  + ",modid,:status2,remarks,period,prefix,bookcode,invserial      ";
                    lcSqlcommand = lcSqlcommand + " ,incode,inwno,:userid,custcode,";
                    lcSqlcommand = lcSqlcommand + " billdate,slcdeptcode1,slcdeptcode2";
                    // nethcfcs takes the source rateperunit column, qty is stored as its negative,
                    // and lastbilldate repeats the source billdate.
                    lcSqlcommand = lcSqlcommand + ",stockcode,hcfcs,rateperunit,-1*qty,autogengrnyn,reasoncode,syscode,purfinyear,stockinsurance,billdate ";
                    // rate takes the entry's rateperunit and billamount its negative, so a rate of
                    // 250 logs a billamount of -250. totaldisc copies bemamount.
                    lcSqlcommand = lcSqlcommand + ",grade,:rateperunit,:rateperunit*-1,bemamount                     ";
                    lcSqlcommand = lcSqlcommand + ",accitem,stocktype,schregister,taxcode                 ";
                    lcSqlcommand = lcSqlcommand + " ,storagesize,maintaincost,refno,refano,refserial ";
                    lcSqlcommand = lcSqlcommand + ",prepositioningyn,refreasoncode,transregcode,transyear";
                    lcSqlcommand = lcSqlcommand + ",transmonth,collateralcode,remarks1,remarks2,remarks3             ";
                    lcSqlcommand = lcSqlcommand + ",runbookcode,runinvserial,rundeptcode1  ";
                    lcSqlcommand = lcSqlcommand + ",rundeptcode2,lodingoppncost,unloadingoppncost                ";
                    lcSqlcommand = lcSqlcommand + ",demurrageratetype,demurragetype,extra,linecount               ";
                    lcSqlcommand = lcSqlcommand + ",lock,usercode,lockdate,acccode,postsatus              ";
                    lcSqlcommand = lcSqlcommand + "  ,jobserial,refbookcode,refinvserial,prodjoborder ";
                    lcSqlcommand = lcSqlcommand + ",prodjoborderapprdby,prodjoborderapprdon,prodjoborderapprdtime  ";
                    lcSqlcommand = lcSqlcommand + ",bomcode,mrpcode,demisitequality,qltygrade,qltyremarks              ";
                    lcSqlcommand = lcSqlcommand + ",lotno,batchno,recipeno                        ";
                    lcSqlcommand = lcSqlcommand + ",dimension,boxsize,weight,noofbox,paltsize        ";
                    lcSqlcommand = lcSqlcommand + ",compochargeqty,expiredate,manufacturedate   ";
                    lcSqlcommand = lcSqlcommand + ",monthsvaild,monthsused,availablemonth            ";
                    lcSqlcommand = lcSqlcommand + ",repairby,critical,avgperday,rules,acctype             ";
                    lcSqlcommand = lcSqlcommand + " ,postingtype, URDYN, makeitemno,materialcost     ";
                    lcSqlcommand = lcSqlcommand + ",othercost,expenseamt,totaldiscamt  , itemcode ";
                    lcSqlcommand = lcSqlcommand + ",extramaterialcost,boulitycostatus,expectedstatus,avlispc,avldesc,custshortname,targetstatus,accyear,firmcodewithdata,finyear   ";
                    lcSqlcommand = lcSqlcommand + " FROM " + loVelmera.gcCompanyprefix + "_mas11102                ";
                    lcSqlcommand = lcSqlcommand + " WHERE firmcode = :firmcode  and bookcode = :bookcode          ";
                    // Only item lines whose logdate equals Ldx_sysdate are copied. Lines with any
                    // other logdate produce no rows for that entry, and no error is raised.
                    lcSqlcommand = lcSqlcommand + " and invserial = :invserial and incode = :incode  and logdate = Ldx_sysdate)    ";
                    #endregion
                    loOracommand.CommandType = CommandType.Text;
                    loOracommand.CommandText = lcSqlcommand;
                    loOracommand.BindByName = true;
                    // The batch length is still the users count, so this insert also runs twice
                    // per XML row.
                    loOracommand.ArrayBindCount = users.Count();
                    loOracommand.Parameters.Clear();
                    // loOraser is reused under its oldserial name with the oldserial1 values. The
                    // tax parameters carry the per-row tax lists.
                    loOraser.Value = oldserial1.ToArray();
                    loOrasbBillcode.Value = users.ToArray();
                    loOrauser.Value = userid.ToArray();
                    loOraigst.Value = igst.ToArray();
                    loOracgst.Value = cgst.ToArray();
                    loOrasgst.Value = sgst.ToArray();
                    loORACESS.Value = cess.ToArray();
                    loOrafirmcode.Value = Enumerable.Repeat(Convert.ToString(loVelmera.gcFirmnumber), users.Count()).ToArray();
                    loOrabookcode.Value = Enumerable.Repeat(tcBuyBooktypecode, users.Count()).ToArray();

                    loOracommand.Parameters.Add(loOraser);
                    loOracommand.Parameters.Add(loOrasbBillcode);
                    loOracommand.Parameters.Add(loOrauser);
                    loOracommand.Parameters.Add(loOraigst);
                    loOracommand.Parameters.Add(loOracgst);
                    loOracommand.Parameters.Add(loORACESS);
                    loOracommand.Parameters.Add(loOrasgst);
                    loOracommand.Parameters.Add(loOrafirmcode);
                    loOracommand.Parameters.Add(loOrabookcode);
                    // The newserial1 list is bound again so that each entry's item rows get the
                    // logsno used for its header row.
                    loOracommand.Parameters.Add("newserial1", OracleDbType.NChar, newserial1.ToArray(), ParameterDirection.Input);
                    loOracommand.Parameters.Add("status2", OracleDbType.Char, status.ToArray(), ParameterDirection.Input);
                    loOracommand.Parameters.Add("rateperunit", OracleDbType.Double, rateperunit.ToArray(), ParameterDirection.Input);
                    // :invserial takes the XML invserial for both entries of a row, while :incode
                    // takes each entry's own IncodeList value.
                    loOracommand.Parameters.Add("invserial", OracleDbType.Int32, inserialList.ToArray(), ParameterDirection.Input);
                    loOracommand.Parameters.Add("incode", OracleDbType.Varchar2, IncodeList.ToArray(), ParameterDirection.Input);
                    loOracommand.ExecuteNonQuery();
                    // Commit happens only after both batches succeed; this method commits nothing
                    // earlier.
                    loOratransaction.Commit();
                }
                // The connection is closed on success as on every failure path, and the opening
                // check rejects a closed connection, so a caller has to reopen it before calling
                // again.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return "Success";
                #endregion
            }
            catch (Exception ex)
            {
                // Stays 0 when the stack trace carries no line information.
                int ln_LineNumber = 0;

                if (Regex.IsMatch(ex.StackTrace, @":line \d+"))
                {
                    // Match the regex in the stacktrace and get the value
                    if (Regex.Match(ex.StackTrace, @":line \d+").Index > 0)
                        ln_LineNumber = Convert.ToInt32(Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line", 0) + 6), @"\d+").Value);
                }

                // Replaces whatever gcErrormessage held. GetCurrentMethod runs inside this method,
                // so the reported name is SaveBuyreversal.
                loVelmera.gcErrormessage = "Exception Message : " + ex.Message + Environment.NewLine + "Function Name : " + System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Line No : " + ln_LineNumber;

                // Rolls back only if BeginTransaction was reached; failures during the checks and
                // the row loop have written nothing.
                if (loOratransaction != null)
                    loOratransaction.Rollback();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                // The user id and login IP address are joined into a single argument of the log
                // entry.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, "");
                // Returns null like the other failure paths, with the details left in
                // gcErrormessage.
                return null;
            }
        }
    }
}
