/*
 * Aggregates one client's settlement transactions into a table keyed by security in two passes.
 * The first pass filters the rows by client code and adds each quantity and amount to the buy or
 * sell side of that security's row, creating the row the first time the security appears. The
 * second pass derives the net columns and sums them into the ref totals. Any exception becomes a
 * null table, with the message left in loVelmera.gcErrormessage.
 */
using System;
using System.Data;

namespace Billdetails
{
    public partial class clientbill
    {
        // The last step of Olebilldisplay: the settlement distribution of the client's bill. One row a security
        // from the client's transactions of the settlement (toTransactiondetails): bought and sold quantity and
        // value, net quantity (bought - sold) and net value (sold - bought). tnNetqty and tnNetamt come back as the
        // totals over all securities; gcErrormessage starts with "No" on success, as Olebilldisplay checks.
        private DataTable BillFinalprocess(string tcClientcode, ref double tnNetqty, ref double tnNetamt, string tcBooktypecode, int tnFirst, int tnSecond,
            bool tlFirst, bool tlSecond, bool tlThird, string tcOperationtype, DataSet toBoth, DataTable toBilldetails, DataTable toTransactiondetails,
            Velmera.branomex loVelmera, AldeRia.branomex loAldeRia)
        {
            DataTable loSettdistribdetail = new DataTable("Settdistribdetail");
            DataRow loRow;
            double lnQuantity, lnAmount;
            try
            {
                loSettdistribdetail.Columns.Add("cl_code", typeof(string));
                loSettdistribdetail.Columns.Add("book_type", typeof(string));
                loSettdistribdetail.Columns.Add("security_cd", typeof(string));
                loSettdistribdetail.Columns.Add("buy_qty", typeof(double));
                loSettdistribdetail.Columns.Add("buy_amt", typeof(double));
                loSettdistribdetail.Columns.Add("sell_qty", typeof(double));
                loSettdistribdetail.Columns.Add("sell_amt", typeof(double));
                loSettdistribdetail.Columns.Add("net_qty", typeof(double));
                loSettdistribdetail.Columns.Add("net_amt", typeof(double));
                // Rows.Find relies on this key to merge every transaction of one security into a
                // single row. The match is exact and untrimmed, so "ABC" and "ABC " become
                // separate rows. A null security_cd makes Rows.Add throw, because key columns
                // reject nulls.
                loSettdistribdetail.PrimaryKey = new DataColumn[] { loSettdistribdetail.Columns["security_cd"] };

                // The totals are reset here, so whatever the caller passed in is overwritten
                // rather than added to.
                tnNetqty = 0;
                tnNetamt = 0;
                foreach (DataRow loTransaction in toTransactiondetails.Rows)
                {
                    // Both codes are trimmed, so padded values still match. A null tcClientcode
                    // throws and ends in the catch below.
                    if (Convert.ToString(loTransaction["cl_code"]).Trim() != tcClientcode.Trim())
                    {
                        continue;
                    }
                    loRow = loSettdistribdetail.Rows.Find(loTransaction["security_cd"]);
                    if (loRow == null)
                    {
                        loRow = loSettdistribdetail.NewRow();
                        loRow["cl_code"] = tcClientcode;
                        loRow["book_type"] = tcBooktypecode;
                        loRow["security_cd"] = loTransaction["security_cd"];
                        loRow["buy_qty"] = 0;
                        loRow["buy_amt"] = 0;
                        loRow["sell_qty"] = 0;
                        loRow["sell_amt"] = 0;
                        loSettdistribdetail.Rows.Add(loRow);
                    }
                    lnQuantity = Convert.ToDouble(loTransaction["quantity"]);
                    lnAmount = Convert.ToDouble(loTransaction["amount"]);
                    // Only a trimmed, upper-case "B" counts as a buy. Any other value, including
                    // "b" or a blank, is added to the sell side.
                    if (Convert.ToString(loTransaction["buy_sell"]).Trim() == "B")
                    {
                        loRow["buy_qty"] = Convert.ToDouble(loRow["buy_qty"]) + lnQuantity;
                        loRow["buy_amt"] = Convert.ToDouble(loRow["buy_amt"]) + lnAmount;
                    }
                    else
                    {
                        loRow["sell_qty"] = Convert.ToDouble(loRow["sell_qty"]) + lnQuantity;
                        loRow["sell_amt"] = Convert.ToDouble(loRow["sell_amt"]) + lnAmount;
                    }
                }
                foreach (DataRow loSecurity in loSettdistribdetail.Rows)
                {
                    // For example, buys of 100 units for 5000 and sells of 40 units for 2200 give
                    // net_qty 60 and net_amt -2800. The quantity is bought minus sold, while the
                    // amount is sold minus bought.
                    loSecurity["net_qty"] = Convert.ToDouble(loSecurity["buy_qty"]) - Convert.ToDouble(loSecurity["sell_qty"]);
                    loSecurity["net_amt"] = Convert.ToDouble(loSecurity["sell_amt"]) - Convert.ToDouble(loSecurity["buy_amt"]);
                    tnNetqty = tnNetqty + Convert.ToDouble(loSecurity["net_qty"]);
                    tnNetamt = tnNetamt + Convert.ToDouble(loSecurity["net_amt"]);
                }

                loVelmera.gcErrormessage = "No Errors";
                return loSettdistribdetail;
            }
            catch (Exception err)
            {
                // On failure the ref totals keep whatever the second pass had already summed.
                loVelmera.gcErrormessage = "Error: " + err.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name;
                return null;
            }
        }
    }
}
