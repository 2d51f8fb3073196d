/*
 * Builds the bill for one client code over a settlement range and returns it as a DataSet. It
 * loads exchange and book-type lookups, settlement summaries, delivery details, processed bill
 * data, the client's bill row and transaction details, mostly through the loAldeRia and loCytarel
 * helpers and partly by direct Oracle queries on the shared loVelmera.gcConn. For modes 1 and 7 it
 * then calls BillFinalprocess, and it stores the net quantity and amount in a settlement-detail
 * row. Status passes through loVelmera.gcErrormessage, whose first two characters are checked
 * after each helper call; any failure returns null. QuoteSqlValue escapes text before it is placed
 * inside SQL literals.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using Brokerage;
namespace Billdetails
{
    public partial class clientbill
    {


        /// <summary>
        /// Parameterless constructor with no setup; all state used by Olebilldisplay arrives
        /// through its arguments.
        /// </summary>
        public clientbill()
        {
        }
        /// <summary>
        /// Returns null on any failure, with the reason left in loVelmera.gcErrormessage; on
        /// success that message is "No Errors". tnAngleselection picks the mode: 2 and 3 use a
        /// negative summary selector and a five-column delivery key, while 1 and 7 also load
        /// transaction details for exchange, book type and start settlement and run
        /// BillFinalprocess.
        /// </summary>
        public DataSet Olebilldisplay(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, String tcBackend, String tcDbfalias, String tcMainstring, int tnIgnoreexchange, Boolean tlJustdownload, Boolean tlFullscripname, String tcClientcode,string tcOperationtype, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, Cytarel.branomex loCytarel)
        {


            DataSet resultDataSet = new DataSet();

            string lcSql = String.Empty, lcBooktypefilter;
            DataTable loExchangetable, loCommontable, loTransactiondetails, loBilldetailstable, loSettlementtable, loSettdistribdetail;
            DataSet loBoth;
            DataTable loclientbill, loSettledetail;

            string lcStockexch;
            int lnSelect = 1;
            double lnNetqty, lnNetamt;
            DataRow loNewrow;
            int lnLinenumber;

            try
            {

                // The connection must already be open from login; this method never opens it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Please Login again";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected before any query runs, and the open
                // connection is closed on the way out.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Please turnon Is64bitprocess from compiler";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                loExchangetable = new DataTable();
                loCommontable = new DataTable();
                loTransactiondetails = new DataTable();
                loBilldetailstable = new DataTable();
                loSettlementtable = new DataTable();
                loSettdistribdetail = new DataTable();
                loBoth = new DataSet();
                loclientbill = new DataTable();
                loSettledetail = new DataTable();

                // Helper calls report success with a message starting "No". A message shorter than
                // two characters makes Substring throw, which lands in the catch block.
                loExchangetable = loCytarel.getExchangebooktype(tnDatasessionid, "security_cd", loVelmera);

                if (loVelmera.gcErrormessage.Substring(0,2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // Setting a primary key throws if the loaded rows repeat EXCHANGE_CD, and that
                // error is handled by the catch.
                loExchangetable.PrimaryKey = new DataColumn[] { loExchangetable.Columns["EXCHANGE_CD"] };

                loCommontable = getExchangemaster(1, "cl_code", loVelmera);

                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                loCommontable.PrimaryKey = new DataColumn[] { loCommontable.Columns["exmcode"] };

                // Later compared with tcClientcode. When they match, the client bill query may
                // legitimately return no rows, so a blank row is added.
                lcStockexch = loVelmera.getStockexchangecode(tcOperationtype);

                // Default summary selector for every mode except 2 and 3.
                lnSelect = 1;

                // Example: tnAngleselection 2 gives lnSelect -6 and keeps the caller's book type
                // filter. A value of 3 gives -7 and passes 0 and "" so that book type is not
                // filtered.
                if (tnAngleselection==2 || tnAngleselection==3)
                {
                        if (tnAngleselection == 2)
                        {
                            lnSelect = -6;
                        }
                        else
                        {
                            lnSelect = -7;
                        }

                        if(tnAngleselection==2)
                        {
                            loSettlementtable = loAldeRia.getBillsummaryInformation(tnEntireexchange, tcExchangecode, tnEntirebooktype, tcBooktypecode, tnStartsettlement, tnEndSettlement, lnSelect, 1, tcBackend, "", "and book_type='" + QuoteSqlValue(tcClientcode) + "'", loVelmera);
                        }
                        else
                        {
                            loSettlementtable = loAldeRia.getBillsummaryInformation(tnEntireexchange, tcExchangecode, 0, "", tnStartsettlement, tnEndSettlement, lnSelect, 1, tcBackend, "", "and book_type='" + QuoteSqlValue(tcClientcode) + "'", loVelmera);
                        }

                        if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                        {
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                                loVelmera.gcConn.Close();
                            return null;
                        }
                }
                else
                {
                    // In other modes the entire-exchange and entire-book-type flags are forced to
                    // 0, and the caller's exchange and book type codes are used directly.
                    loSettlementtable=loAldeRia.getBillsummaryInformation(0, tcExchangecode, 0, tcBooktypecode, tnStartsettlement, tnEndSettlement, lnSelect, 1, tcBackend, "", "and book_type='" + QuoteSqlValue(tcClientcode) + "'", loVelmera);
                    if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                    {
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }

                // The leading space lets the helper append this clause to its own WHERE text; the
                // client code is escaped first.
                lcBooktypefilter = " and book_type ='" + QuoteSqlValue(tcClientcode) + "'";

                            if (tnAngleselection == 2 || tnAngleselection == 3)
                            {
                                loBilldetailstable = loAldeRia.getActualdeliverydetails(tnEntireexchange, tcExchangecode, tnEntirebooktype, tcBooktypecode, tnStartsettlement, tnEndSettlement, 2, tnDatasessionid, tcBackend, "byparty", lcBooktypefilter, loVelmera);
                            }
                            else
                            {
                                loBilldetailstable = loAldeRia.getActualdeliverydetails(0, tcExchangecode, 0, tcBooktypecode, tnStartsettlement, tnEndSettlement, tnAngleselection, tnDatasessionid, tcBackend, "byparty", lcBooktypefilter, loVelmera);
                            }

                            // Unlike the other helpers, getActualdeliverydetails signals success
                            // with a message starting "RE".
                            if (loVelmera.gcErrormessage.Substring(0,2) != "RE")
                            {
                                return null;
                            }

                            if (tnAngleselection == 2 || tnAngleselection == 3)
                            {
                                // If two rows share the same five key values, setting the key
                                // throws and control goes to the catch.
                                loBilldetailstable.PrimaryKey = new DataColumn[] { loBilldetailstable.Columns["settlement_prd"], loBilldetailstable.Columns["book_type"], loBilldetailstable.Columns["cl_code"], loBilldetailstable.Columns["security_cd"], loBilldetailstable.Columns["pay_pool_dt"] };
                            }
                            else
                            {
                                loBilldetailstable.PrimaryKey = new DataColumn[] { loBilldetailstable.Columns["settlement_prd"], loBilldetailstable.Columns["book_type"] };
                            }

                             // Zeroed before being passed by ref to BillFinalprocess. In modes
                             // other than 1 and 7 that call is skipped, so the detail row gets 0
                             // and 0.
                             lnNetqty=0;
                             lnNetamt=0;

                            // The returned DataSet is handed unchanged to BillFinalprocess.
                            loBoth = loAldeRia.getBillprocesseddata(tnEntireexchange, tcExchangecode, tnEntirebooktype, tcBooktypecode, tnStartsettlement, tnEndSettlement, tnIgnorefirmnumber, tnAngleselection, tnDatasessionid, tcBackend, tcMainstring, tnIgnoreexchange, false, false, loVelmera, loCytarel);


                            if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                            {
                                return null;
                            }

                            lcSql = ResourceStringTable.ReadString(167975);
                            lcSql = lcSql + ResourceStringTable.ReadString(168054);
                            lcSql = lcSql + ResourceStringTable.ReadString(168135);
                            lcSql = lcSql + ResourceStringTable.ReadString(168210);
                            // The firm number is inserted without escaping, between two resource
                            // fragments; only the client code on the next line goes through
                            // QuoteSqlValue.
                            lcSql = lcSql + ResourceStringTable.ReadString(168257) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                            lcSql = lcSql + " and a.cl_code ='" + QuoteSqlValue(tcClientcode) + "'";
                            loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                            loVelmera.moDataadapter.Fill(loclientbill);
                            // The blank row supplies empty values for the three columns that
                            // BillFinalprocess later reads from row 0. Its flags then compare ""
                            // against the resource value.
                            if (lcStockexch == tcClientcode)
                            {
                                loNewrow = loclientbill.NewRow();
                                loNewrow[ResourceStringTable.ReadString(168396)] = "";
                                loNewrow[ResourceStringTable.ReadString(168418)] = "";
                                loNewrow[ResourceStringTable.ReadString(168439)] = "";
                                loclientbill.Rows.Add(loNewrow);
                            }

                            // A missing client row means no address record for the client, so the
                            // bill cannot be produced.
                            if (loclientbill.Rows.Count == 0)
                            {
                                loVelmera.gcErrormessage = "Address for client code " + tcClientcode + " does not exist. Please update Address on Participants master and then generate bill. " + lcStockexch;
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                               { loVelmera.gcConn.Close();}
                                return null;

                            }

                                // Modes 1 and 7 narrow transactions by exchange code, book type
                                // code and start settlement. Other modes filter only by firm
                                // number.
                                if (tnAngleselection == 1 || tnAngleselection == 7)
                                {
                                    lcSql = ResourceStringTable.ReadString(168576);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168651);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168734);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168807);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168882);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168959);
                                    lcSql = lcSql + ResourceStringTable.ReadString(169034);
                                    lcSql = lcSql + ResourceStringTable.ReadString(169073) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                                    lcSql = lcSql + ResourceStringTable.ReadString(169136) + QuoteSqlValue(tcExchangecode) + "'";
                                    lcSql = lcSql + ResourceStringTable.ReadString(169195) + QuoteSqlValue(tcBooktypecode) + "'";
                                    lcSql = lcSql + ResourceStringTable.ReadString(169252) + tnStartsettlement;

                                    loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                                    loVelmera.moDataadapter.Fill(loTransactiondetails);

                                        if (loTransactiondetails.Rows.Count == 0)
                                        {

                                            // The message joins the exchange code, book type and
                                            // start settlement so the user can see which
                                            // combination had no data.
                                            loVelmera.gcErrormessage = "Transaction details not found for " + tcExchangecode + ResourceStringTable.ReadString(13298);
                                            loVelmera.gcErrormessage = loVelmera.gcErrormessage + ResourceStringTable.ReadString(169402) + tcBooktypecode + ResourceStringTable.ReadString(169433) + tnStartsettlement;
                                            if (loVelmera.gcConn.State == ConnectionState.Open)
                                                loVelmera.gcConn.Close();

                                            return null;
                                        }
                                }
                                else
                                {
                                    lcSql = ResourceStringTable.ReadString(168576);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168651);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168734);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168807);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168882);
                                    lcSql = lcSql + ResourceStringTable.ReadString(168959);
                                    lcSql = lcSql + ResourceStringTable.ReadString(169034);
                                    lcSql = lcSql + ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + "'";

                                    loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                                    loVelmera.moDataadapter.Fill(loTransactiondetails);
                                    if (loTransactiondetails.Rows.Count == 0)
                                    {
                                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(169519);
                                        if (loVelmera.gcConn.State == ConnectionState.Open)
                                            loVelmera.gcConn.Close();
                                        return null;
                                    }
                                }

                                // A three-column key, with two column names read from resources.
                                // Duplicate key combinations in the fetched rows throw here.
                                loTransactiondetails.PrimaryKey = new DataColumn[] { loTransactiondetails.Columns[ResourceStringTable.ReadString(169592)], loTransactiondetails.Columns["EXCHANGE_CD"], loTransactiondetails.Columns[ResourceStringTable.ReadString(169611)] };

                                if (tnAngleselection == 1 || tnAngleselection == 7)
                                {
                                    // Each flag is true when the matching column of the client's
                                    // first bill row equals the resource value 169634. Net
                                    // quantity and amount come back through the ref arguments.
                                    loSettdistribdetail = BillFinalprocess(tcClientcode, ref lnNetqty, ref lnNetamt, tcBooktypecode, 0, 0,
                                        loclientbill.Rows[0][ResourceStringTable.ReadString(168396)].ToString() == ResourceStringTable.ReadString(169634),
                                        loclientbill.Rows[0][ResourceStringTable.ReadString(168418)].ToString() == ResourceStringTable.ReadString(169634),
                                        loclientbill.Rows[0][ResourceStringTable.ReadString(168439)].ToString() == ResourceStringTable.ReadString(169634),
                                        tcOperationtype, loBoth, loBilldetailstable, loTransactiondetails, loVelmera, loAldeRia);
                                }

                                // In modes other than 1 and 7 nothing has changed the message
                                // since the check after getBillprocesseddata, so this check
                                // passes.
                                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                                {

                                    if (loVelmera.gcConn.State == ConnectionState.Open)
                                        loVelmera.gcConn.Close();
                                    return null;
                                }

                                lcSql = ResourceStringTable.ReadString(169637);
                                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                                // The query must return at least one row, because row 0 is written
                                // next; an empty result throws and is handled by the catch.
                                loVelmera.moDataadapter.Fill(loSettledetail);
                                loSettledetail.Rows[0]["stt_stckex_amt"] = lnNetqty;
                                loSettledetail.Rows[0]["stt_custom_amt"] = lnNetamt;

                                // In modes other than 1 and 7 this is still the empty table
                                // created earlier, so callers always find a table in this
                                // position.
                                resultDataSet.Tables.Add(loSettdistribdetail);
                                loSettlementtable.TableName = "transactions";
                                resultDataSet.Tables.Add(loSettlementtable);
                                loSettledetail.TableName = "Sttsettledetail";
                                resultDataSet.Tables.Add(loSettledetail);


                                // Resets the status so callers checking for the "No" prefix treat
                                // the call as successful.
                                loVelmera.gcErrormessage = "No Errors";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                    loVelmera.gcConn.Close();

                                return resultDataSet;


            }
            catch (Exception err)
            {

                // Stays 0 unless a line number can be read from the stack trace.
                lnLinenumber = 0;

                // Only when the resource pattern matches past index 0 is the text after the first
                // "line" parsed. The +5 skips that word and the character after it, and Val reads
                // the leading number, giving 0 if none is found.
                if (System.Text.RegularExpressions.Regex.IsMatch(err.StackTrace, ResourceStringTable.ReadString(16693)) == true)
                {
                    if (Microsoft.VisualBasic.Conversion.Val(System.Text.RegularExpressions.Regex.Match(err.StackTrace, ResourceStringTable.ReadString(16693)).Index) > 0)
                    {
                        lnLinenumber = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(err.StackTrace.Substring(err.StackTrace.IndexOf("line", 0) + 5)));
                    }
                }


                // GetCurrentMethod().Name yields this method's name, so the log entry identifies
                // Olebilldisplay.
                loVelmera.gcErrormessage = "Error: " + err.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // lcSql holds the last SQL text built before the failure, or an empty string if
                // the error happened before any query text was assembled.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, err.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);

                return null;

            }



        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted Oracle literal: A'B becomes
        /// A''B. Null returns null, which string concatenation turns into empty text.
        /// </summary>
        private static string QuoteSqlValue(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }


    }
}
