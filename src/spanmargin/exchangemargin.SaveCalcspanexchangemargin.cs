/*
 * Computes client margin for one exchange, book type and settlement batch from a client-level and
 * a scrip-level XML margin file, and writes the results to the database in one transaction.
 * SaveCalcspanexchangemargin first checks the open connection, the process bitness and both file
 * paths. It then looks up the working batch, the custodian and client masters and the outstanding
 * positions, and each helper reports its status through loVelmeRa.gcErrormessage. Next it builds
 * rows into DataTables and parallel lists, optionally adding reverse margin and collateral credit.
 * Finally it inserts every list set with Oracle array binding. Any failure sets gcErrormessage and
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Oracle.DataAccess.Types;
using Oracle.DataAccess.Client;
using Brokerage;

namespace spanmargin
{
    public partial class exchangemargin
    {

        /// <summary>
        /// Returns true only after the transaction commits, with tblSpantobelevied and
        /// tblCollateralused filled. On false, loVelmeRa.gcErrormessage holds the reason and both
        /// out tables are null. The flags tnApplyreversemargin, tnScripvarmargin and
        /// tnBenmargincredit take effect only when exactly 1; any other value counts as off.
        /// tnExtramargin is a percentage of the span value. loVelmeRa supplies the connection, firm
        /// number, financial year, user id and the shared data adapter that every query in the
        /// method goes through.
        /// </summary>
        public Boolean SaveCalcspanexchangemargin(Velmera.branomex loVelmeRa, String tcExchangecode, String tcBooktypecode, Int32 tnVallan, String tcExchangeOperation,DateTime tdTransactiondate,string tcClientspanxmlfile, string tcClientscripspanxmlfile,Int32 tnDatasessionid,Double tnExtramargin,Int32 tnApplyreversemargin,Int32 tnScripvarmargin,Int32 tnBenmargincredit,out DataTable tblCollateralused,out DataTable tblSpantobelevied, AldeRia.branomex loAldeRia, Cytarel.branomex loCytarel,Int32 tnIncludemtmmargin)
        {
            // Both out values are set before any check, so every early return and the catch block
            // hand back null. They receive real tables only just before the successful return.
            tblSpantobelevied = null;
            tblCollateralused = null;
            // The method expects the caller to have opened gcConn and never opens it itself. A
            // closed or broken connection ends the run at once with a database error message,
            // before any other check.
            if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State != System.Data.ConnectionState.Open)
            {
                // Every message this method writes itself starts with "Error:", which keeps it
                // apart from the "No…" and "Ro…" success prefixes that the helper calls leave
                // behind.
                loVelmeRa.gcErrormessage = "Error:Database Error - Database connection lost.";
                return false;
            }            
            else if ((Environment.Is64BitOperatingSystem == true) && (Environment.Is64BitProcess== false))
            {
                // A 32-bit process on a 64-bit system is refused with an instruction to run the
                // 64-bit build. The open connection is closed before returning false, as on the
                // later validation failures.
                loVelmeRa.gcErrormessage = "Error:Please close the application and run it using 64bit application.Please do not compile it to Any CPU.Please read procedure to install margin modules.";
                if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                {
                    ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                }
                return false;
            }
            else
            {
                // Declared outside the try block so the catch handler can log the last SQL text
                // built and the client code being processed when the failure happened.
                String lcSql = String.Empty;
                String lcRowentryerrormessage = String.Empty;
                // One command object serves every write below. Its text, parameters and binding
                // mode are reset before each statement rather than creating a new command.
                OracleCommand loCmd = loVelmeRa.gcConn.CreateCommand();
                // Stays null until the transaction begins, which lets the catch handler tell
                // whether a rollback is needed.
                OracleTransaction loTransaction = null;
                StreamReader lostreamreader = null;
                try
                {
                    // The four input checks run in order, and the first failing one decides the
                    // message: client file name empty, client file missing, scrip file name empty,
                    // scrip file missing. Each check closes the connection before returning false.
                    if (String.IsNullOrEmpty(tcClientspanxmlfile))
                    {
                        loVelmeRa.gcErrormessage = "Error:Span File For Client is not provided.";
                        if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                        {
                            ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                        }
                        return false;
                    }
                    else if (!File.Exists(tcClientspanxmlfile))
                    {
                        // The full path is quoted in the message so the caller can see exactly
                        // which file was not found.
                        loVelmeRa.gcErrormessage = "Error:'" + tcClientspanxmlfile + "' File does not exists.";
                        if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                        {
                            ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                        }
                        return false;
                    }
                    else if (String.IsNullOrEmpty(tcClientscripspanxmlfile))
                    {
                        loVelmeRa.gcErrormessage = "Error:Scrip Span File For Client is not provided.";
                        if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                        {
                            ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                        }
                        return false;
                    }
                    else if (!File.Exists(tcClientscripspanxmlfile))
                    {
                        loVelmeRa.gcErrormessage = "Error:'" + tcClientscripspanxmlfile + "' File does not exists.";
                        if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                        {
                            ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                        }
                        return false;
                    }
                    else
                    {
                        DataTable ldtbllastsetno = new DataTable();
                        // With selector 6 and a batch number of -1, the lookup goes by exchange,
                        // book type and date only. Its first row must carry nlastsetno, the batch
                        // the whole run works on.
                        ldtbllastsetno = loAldeRia.getSettlementmaster(tnDatasessionid, 6, tcExchangecode, tcBooktypecode, -1, tdTransactiondate, loVelmeRa);
                        // Helper calls in this method report success by leaving gcErrormessage
                        // starting with "No". Any other prefix means the callee recorded an error,
                        // which is passed on unchanged after the connection is closed.
                        if (loVelmeRa.gcErrormessage.Substring(0, 2) != "No")
                        {
                            if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                            {
                                ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                            }
                            return false;
                        }
                        else if (ldtbllastsetno.Rows.Count==0)
                        {
                            // An empty result means no batch exists for the date. The message
                            // names the exchange and the date so the caller can show it directly.
                            loVelmeRa.gcErrormessage = "Error:No batch is available for exchange '" + tcExchangecode.Trim() + "' and date '" + tdTransactiondate.ToString();
                            if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                            {
                                ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                            }
                            return false;
                        }
                        else if(loVelmeRa.checklockstatus("margin", tcExchangecode, tcBooktypecode,Convert.ToInt32(ldtbllastsetno.Rows[0]["nlastsetno"]),"",tdTransactiondate,false)!=1)
                        {
                            // checklockstatus receives the batch number from the first row of the
                            // lookup. Only a return value of 1 lets the run continue; any other
                            // value ends it here.
                            return false; //Error
                        }
                        else
                        {
                            // The batch number is copied out before the table is cleared and
                            // refilled, because the second lookup reuses the same variable.
                            int lnLastsetno = Convert.ToInt32(ldtbllastsetno.Rows[0]["nlastsetno"]);
                            ldtbllastsetno.Clear();
                            // The second lookup uses selector 5 with the batch number found above.
                            // Its first row supplies dlaststlmtdate, the date stamped on the
                            // settlement-dated margin rows written near the end.
                            ldtbllastsetno = loAldeRia.getSettlementmaster(tnDatasessionid, 5, tcExchangecode, tcBooktypecode, lnLastsetno, tdTransactiondate, loVelmeRa);
                            if (loVelmeRa.gcErrormessage.Substring(0, 2) != "No")
                            {
                                if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                                {
                                    ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                                }
                                return false;
                            }
                            else if (ldtbllastsetno.Rows.Count==0)
                            {
                                // Reached when the batch number from the first lookup has no
                                // matching row in the second lookup.
                                loVelmeRa.gcErrormessage = "Error:No batch is available for exchange '" + tcExchangecode.Trim() + "' and batch number '" + lnLastsetno.ToString();
                                if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                                {
                                    ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                                }
                                return false;
                            }
                            else
                            {
                                // Kept for the settlement-dated margin entries; the
                                // transaction-dated entries use tdTransactiondate instead.
                                DateTime ldtLaststlmtdate = Convert.ToDateTime(ldtbllastsetno.Rows[0]["dlaststlmtdate"]);
                                DataTable ldtblcmpmst = new DataTable();
                                Int32 lnopetype = 1;
                                // The custodian master is fetched with operation type 1. Like the
                                // settlement lookups, this call signals success with a "No"
                                // prefix.
                                ldtblcmpmst = loCytarel.getCustodianmaster(lnopetype, tnDatasessionid, "custodian", "", "", loVelmeRa);
                                if (loVelmeRa.gcErrormessage.Substring(0, 2) != "No")
                                {
                                    if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                                    {
                                        ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                                    }
                                    return false;
                                }
                                else
                                {
                                    // The composite key of firm number and default custodian slot
                                    // lets rows be found by that pair of values.
                                    ldtblcmpmst.PrimaryKey = new DataColumn[] { ldtblcmpmst.Columns["cfirmnumber"], ldtblcmpmst.Columns["cdefaultcustodianslot"] };
                                    DataTable ldtblclientmst = null;
                                    ldtblclientmst = new DataTable();
                                    // Fetches the client master list with selector 17. Unlike the
                                    // other helpers, this one signals success with a message
                                    // beginning "Ro", so the check compares against that prefix
                                    // instead.
                                    ldtblclientmst = getClientlisttable(17, loVelmeRa,"","","");
                                    if (loVelmeRa.gcErrormessage.Substring(0, 2) != "Ro")
                                    {
                                        if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                                        {
                                            ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                                        }
                                        return false;
                                    }
                                    else
                                    {
                                        // Keying on cclicode makes Rows.Find a direct client
                                        // lookup for each span row. The key is set again later
                                        // through the resource column name, before the margin loop
                                        // runs.
                                        ldtblclientmst.PrimaryKey = new DataColumn[] { ldtblclientmst.Columns["cclicode"] };
                                        DataTable ldtblcustinitial = null;
                                        ldtblcustinitial = new DataTable();
                                        tranpluspos.tranposplus loTranpos = new tranpluspos.tranposplus();
                                        Int32 lnAngleselection = 7;
                                        String lcmargincodesorclient = String.Empty;
                                        String lcmarginitem = String.Empty;
                                        String lcmarginscrip = String.Empty;
                                        String lcmarginisincode = String.Empty;
                                        String lcmargincodesorclients = String.Empty;
                                        String lcmargincodessorclient = String.Empty;
                                        String lcmargincodessorclientisincode = String.Empty;
                                        // Outstanding positions come from tranposplus with
                                        // selection 7, all item filters empty, and a filter text
                                        // built from the exchange code, book type and tnVallan
                                        // placed between resource fragments. Each returned row
                                        // belongs to one client and carries a weight column and a
                                        // set number. Both the levy loop and the margin loop use
                                        // these rows to split a client's amount across sets.
                                        ldtblcustinitial = loTranpos.cashplusfonetoutstandingposition(lnAngleselection, lcmargincodesorclient, lcmarginitem, lcmarginscrip, lcmarginisincode, lcmargincodesorclients, lcmargincodessorclient, lcmargincodessorclientisincode, ResourceStringTable.ReadString(2111080) + tcExchangecode + ResourceStringTable.ReadString(2111127) + tcBooktypecode + ResourceStringTable.ReadString(2111172) + tnVallan.ToString() + ResourceStringTable.ReadString(13298), loVelmeRa, "", true);
                                        if (loVelmeRa.gcErrormessage.Substring(0, 2) != "No")
                                        {
                                            if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                                            {
                                                ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                                            }
                                            return false;
                                        }
                                        else
                                        {
                                            // The lists below are parallel columns for one
                                            // array-bound insert: index i across all of them forms
                                            // one database row. Every branch that appends must add
                                            // exactly one entry to each list, or the arrays handed
                                            // to the parameters end up with different lengths.
                                            List<String> lcsavecfirmnumber = new List<String>();
                                            List<String> lcsavecexchangecode = new List<String>();
                                            List<String> lcsaveclicode = new List<String>();
                                            List<DateTime> ldsavedtrandate = new List<DateTime>();
                                            List<Double> lnsavenspanvalue = new List<Double>();
                                            List<Double> lnsavenexposurevalue = new List<Double>();
                                            List<int> lnsavensetnumber = new List<int>();
                                            List<Double> lnsavenbenvalue = new List<Double>();
                                            List<Double> lnsaventotalvalue = new List<Double>();
                                            List<Double> lnsavenexposuretotal = new List<Double>();

                                            // Scrip-level columns, filled with one entry per row
                                            // of the scrip file and inserted later as one
                                            // array-bound statement.
                                            List<String> lcsavecfirmnumbersc = new List<String>();
                                            List<String> lcsavecexchangecodesc = new List<String>();
                                            List<String> lcsaveclicodesc = new List<String>();
                                            List<String> lcsavecscripcodesc = new List<String>();
                                            List<DateTime> ldsavedtrandatesc = new List<DateTime>();
                                            List<Double> lnsavenspanvaluesc = new List<Double>();
                                            List<Double> lnsavenexposurevaluesc = new List<Double>();
                                            List<String> lcsavecisincodesc = new List<String>();

                                            DataTable ldtblclientspan = new DataTable();
                                            // Both files are read straight into DataTables with
                                            // ReadXml. Column names are looked up from the
                                            // resource table, so a file lacking one of those
                                            // columns fails at the first row access and ends in
                                            // the catch block.
                                            ldtblclientspan.ReadXml(tcClientspanxmlfile);
                                            DataTable ldtblscripspan = new DataTable();
                                            ldtblscripspan.ReadXml(tcClientscripspanxmlfile);
                                            // Every scrip row is copied without filtering by
                                            // client or checking the client master. The firm comes
                                            // from the session, the exchange from the call and the
                                            // date from tdTransactiondate.
                                            for (int lnI = 0; lnI <= ldtblscripspan.Rows.Count - 1; lnI++)
                                            {
                                                lcsavecfirmnumbersc.Add(loVelmeRa.gcFirmnumber);
                                                lcsavecexchangecodesc.Add(tcExchangecode);
                                                lcsaveclicodesc.Add(Convert.ToString(ldtblscripspan.Rows[lnI][ResourceStringTable.ReadString(171164)]));
                                                lcsavecscripcodesc.Add(Convert.ToString(ldtblscripspan.Rows[lnI][ResourceStringTable.ReadString(171224)]));
                                                ldsavedtrandatesc.Add(tdTransactiondate);
                                                lnsavenspanvaluesc.Add(Convert.ToDouble(ldtblscripspan.Rows[lnI][ResourceStringTable.ReadString(2109435)]));
                                                lnsavenexposurevaluesc.Add(Convert.ToDouble(ldtblscripspan.Rows[lnI][ResourceStringTable.ReadString(2109369)]));
                                                lcsavecisincodesc.Add(Convert.ToString(ldtblscripspan.Rows[lnI][ResourceStringTable.ReadString(2083440)]));
                                            }

                                            // The query result supplies the columns that new levy
                                            // rows are built on. Any rows it returns stay in the
                                            // table and go back to the caller together with the
                                            // new ones.
                                            DataTable ldtblspantobelevied = new DataTable();
                                            lcSql = ResourceStringTable.ReadString(2111215);
                                            lcSql += ResourceStringTable.ReadString(1839036);
                                            lcSql += ResourceStringTable.ReadString(803604);
                                            lcSql += ResourceStringTable.ReadString(2111288);
                                            lcSql += ResourceStringTable.ReadString(2108683);
                                            lcSql += ResourceStringTable.ReadString(2111357);
                                            lcSql += ResourceStringTable.ReadString(2111404);
                                            lcSql += ResourceStringTable.ReadString(2111455);
                                            lcSql += ResourceStringTable.ReadString(2111510);
                                            lcSql += ResourceStringTable.ReadString(2111571);
                                            lcSql += ResourceStringTable.ReadString(285542);
                                            lcSql += ResourceStringTable.ReadString(285563);
                                            loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                                            loVelmeRa.moDataadapter.Fill(ldtblspantobelevied);

                                            // Existing client margin rows are loaded first.
                                            // Clients already present are then skipped by the span
                                            // loop, and the reverse-margin step can update their
                                            // rows.
                                            DataTable ldtblclientmargin = new DataTable();
                                            lcSql = ResourceStringTable.ReadString(2108190);
                                            lcSql += ResourceStringTable.ReadString(803604);
                                            lcSql += ResourceStringTable.ReadString(2111628);
                                            lcSql += ResourceStringTable.ReadString(2111681);
                                            lcSql += ResourceStringTable.ReadString(2111764);
                                            lcSql += ResourceStringTable.ReadString(2111817);
                                            lcSql += ResourceStringTable.ReadString(2108257);
                                            lcSql += ResourceStringTable.ReadString(2111856);
                                            lcSql += ResourceStringTable.ReadString(285542);
                                            lcSql += ResourceStringTable.ReadString(285563);
                                            loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                                            loVelmeRa.moDataadapter.Fill(ldtblclientmargin);
                                            // With the client code as primary key, a duplicate
                                            // code in the query result makes this assignment
                                            // throw, and Rows.Find below becomes a keyed lookup.
                                            ldtblclientmargin.PrimaryKey = new DataColumn[] { ldtblclientmargin.Columns[ResourceStringTable.ReadString(171164)] };

                                            // One pass per row of the client span file. A client
                                            // code that appears twice is handled only once: the
                                            // first pass adds a margin row for that code, and the
                                            // Find on the second pass then sees it.
                                            for (int lnI = 0; lnI <= ldtblclientspan.Rows.Count - 1; lnI++)
                                            {
                                                String lcClicode = Convert.ToString(ldtblclientspan.Rows[lnI][ResourceStringTable.ReadString(171164)]);
                                                // Remembered for the error log, so a failure inside
                                                // this loop names the client being processed.
                                                lcRowentryerrormessage = lcClicode;
                                                DataRow ldrExisting = ldtblclientmargin.Rows.Find(lcClicode);
                                                // Clients that already hold a margin row, and
                                                // clients missing from the master list, get no new
                                                // rows here and are skipped without a message.
                                                if (ldrExisting == null)
                                                {
                                                    DataRow ldrClient = ldtblclientmst.Rows.Find(lcClicode);
                                                    if (ldrClient != null)
                                                    {
                                                        // Exposure counts only when the client's flag column
                                                        // equals the resource value. Its absolute value is
                                                        // taken, so an exposure of -2000 in the file adds
                                                        // 2000. Clients without the flag get zero exposure.
                                                        Double lnExposureabs = Convert.ToString(ldrClient[ResourceStringTable.ReadString(2111905)]) == ResourceStringTable.ReadString(169634) ? Math.Abs(Convert.ToDouble(ldtblclientspan.Rows[lnI][ResourceStringTable.ReadString(2109369)])) : 0;
                                                        Double lnSpanvalue = Convert.ToDouble(ldtblclientspan.Rows[lnI][ResourceStringTable.ReadString(2109435)]);
                                                        // Extra margin is a percentage of span, applied only
                                                        // to flagged clients: a span of 10000 with
                                                        // tnExtramargin 5 gives 500.
                                                        Double lnExtravalue = Convert.ToString(ldrClient[ResourceStringTable.ReadString(2111967)]) == ResourceStringTable.ReadString(169634) ? lnSpanvalue * tnExtramargin / 100 : 0;
                                                        DataRow ldrNew = ldtblclientmargin.NewRow();
                                                        ldrNew[ResourceStringTable.ReadString(169592)] = tcExchangecode;
                                                        ldrNew[ResourceStringTable.ReadString(171164)] = ldrClient[ResourceStringTable.ReadString(171164)];
                                                        // Total margin is span plus extra plus exposure.
                                                        // With the numbers above and an exposure of 2000,
                                                        // the stored total is 10000 + 500 + 2000 = 12500.
                                                        // The margin loop later reads this total back.
                                                        ldrNew[ResourceStringTable.ReadString(2111940)] = lnSpanvalue + lnExtravalue + lnExposureabs;
                                                        ldrNew[ResourceStringTable.ReadString(2111988)] = tdTransactiondate;
                                                        // The new client starts with the numeric columns and
                                                        // the set number at zero. The column set on the next
                                                        // line is the one the later loop subtracts from the
                                                        // total, so for a new row the net amount equals the
                                                        // full total.
                                                        ldrNew[ResourceStringTable.ReadString(2112021)] = 0;
                                                        ldrNew[ResourceStringTable.ReadString(2112048)] = 0;
                                                        ldrNew[ResourceStringTable.ReadString(286051)] = ldrClient[ResourceStringTable.ReadString(286051)];
                                                        ldrNew[ResourceStringTable.ReadString(285743)] = 0;
                                                        // Adding the row here is what lets the later margin
                                                        // loop, which walks ldtblclientmargin, pick this
                                                        // client up.
                                                        ldtblclientmargin.Rows.Add(ldrNew);
                                                        // Positions for this client are picked with a filter
                                                        // expression built around the client code. Whether
                                                        // any rows match decides if the levy is split by set
                                                        // or written as one row.
                                                        DataRow[] ldt_row = ldtblcustinitial.Select(ResourceStringTable.ReadString(171122) + Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]) + ResourceStringTable.ReadString(386));
                                                        if (ldt_row.Length != 0)
                                                        {
                                                            // TotBT sums the weight column over all of the
                                                            // client's position rows.
                                                            Double TotBT = 0;
                                                            for (int lnJb = 0; lnJb <= ldt_row.Length - 1; lnJb++)
                                                            {
                                                                TotBT = TotBT + Convert.ToDouble(ldt_row[lnJb][ResourceStringTable.ReadString(2112061)]);
                                                            }
                                                            // A zero total weight would divide by zero, so the
                                                            // divisor falls back to 1. Each row then uses its
                                                            // raw weight as the multiplier, which makes every
                                                            // share zero when all weights are zero.
                                                            Double lnDivisor = TotBT != 0 ? TotBT : 1;
                                                            for (int lnJc = 0; lnJc <= ldt_row.Length - 1; lnJc++)
                                                            {
                                                                Double lnWeight = Convert.ToDouble(ldt_row[lnJc][ResourceStringTable.ReadString(2112061)]);
                                                                // Each position row yields its own levy row, and the
                                                                // client's amounts are spread across them.
                                                                ldrNew = ldtblspantobelevied.NewRow();
                                                                ldrNew[ResourceStringTable.ReadString(2112084)] = loVelmeRa.gcFirmnumber;
                                                                ldrNew[ResourceStringTable.ReadString(169592)] = tcExchangecode;
                                                                ldrNew[ResourceStringTable.ReadString(171164)] = ldrClient[ResourceStringTable.ReadString(171164)];
                                                                ldrNew[ResourceStringTable.ReadString(171913)] = tdTransactiondate;
                                                                // Span plus extra is spread in proportion to weight:
                                                                // 10500 over weights 3 and 1 gives 7875 and 2625.
                                                                ldrNew[ResourceStringTable.ReadString(2109435)] = (lnSpanvalue + lnExtravalue) * lnWeight / lnDivisor;
                                                                // Exposure is split with the same weights, and a
                                                                // zero exposure is written as zero directly.
                                                                ldrNew[ResourceStringTable.ReadString(2109369)] = lnExposureabs != 0 ? lnExposureabs * lnWeight / lnDivisor : 0;
                                                                ldrNew[ResourceStringTable.ReadString(285743)] = ldt_row[lnJc][ResourceStringTable.ReadString(285743)];
                                                                ldrNew[ResourceStringTable.ReadString(2112107)] = 0;
                                                                // The total column comes from a separate span-file
                                                                // column, split by the same share. It is not the sum
                                                                // of the span and exposure just stored.
                                                                ldrNew[ResourceStringTable.ReadString(2112136)] = Convert.ToDouble(ldtblclientspan.Rows[lnI][ResourceStringTable.ReadString(2112171)]) * lnWeight / lnDivisor;
                                                                ldrNew[ResourceStringTable.ReadString(2112190)] = lnExposureabs != 0 ? lnExposureabs * lnWeight / lnDivisor : 0;
                                                                ldtblspantobelevied.Rows.Add(ldrNew);
                                                                // The list entries read the just-set values back
                                                                // from the row, so the database insert matches the
                                                                // returned table. The set number comes from the
                                                                // position row.
                                                                lcsavecfirmnumber.Add(loVelmeRa.gcFirmnumber);
                                                                lcsavecexchangecode.Add(tcExchangecode);
                                                                lcsaveclicode.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                                ldsavedtrandate.Add(tdTransactiondate);
                                                                lnsavenspanvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2109435)]));
                                                                lnsavenexposurevalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2109369)]));
                                                                lnsavensetnumber.Add(Convert.ToInt32(ldt_row[lnJc][ResourceStringTable.ReadString(285743)]));
                                                                lnsavenbenvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112107)]));
                                                                lnsaventotalvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112136)]));
                                                                lnsavenexposuretotal.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112190)]));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Without positions, the client gets one unsplit row
                                                            // with set number 0. Here the total column holds
                                                            // span plus extra rather than the span-file column
                                                            // used in the split case.
                                                            ldrNew = ldtblspantobelevied.NewRow();
                                                            ldrNew[ResourceStringTable.ReadString(2112084)] = loVelmeRa.gcFirmnumber;
                                                            ldrNew[ResourceStringTable.ReadString(169592)] = tcExchangecode;
                                                            ldrNew[ResourceStringTable.ReadString(171164)] = ldrClient[ResourceStringTable.ReadString(171164)];
                                                            ldrNew[ResourceStringTable.ReadString(171913)] = tdTransactiondate;
                                                            ldrNew[ResourceStringTable.ReadString(2109435)] = lnSpanvalue + lnExtravalue;
                                                            ldrNew[ResourceStringTable.ReadString(2109369)] = lnExposureabs;
                                                            ldrNew[ResourceStringTable.ReadString(285743)] = 0;
                                                            ldrNew[ResourceStringTable.ReadString(2112107)] = 0;
                                                            ldrNew[ResourceStringTable.ReadString(2112136)] = lnSpanvalue + lnExtravalue;
                                                            ldrNew[ResourceStringTable.ReadString(2112190)] = lnExposureabs;
                                                            ldtblspantobelevied.Rows.Add(ldrNew);
                                                            lcsavecfirmnumber.Add(loVelmeRa.gcFirmnumber);
                                                            lcsavecexchangecode.Add(tcExchangecode);
                                                            lcsaveclicode.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                            ldsavedtrandate.Add(tdTransactiondate);
                                                            lnsavenspanvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2109435)]));
                                                            lnsavenexposurevalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2109369)]));
                                                            lnsavensetnumber.Add(0);
                                                            lnsavenbenvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112107)]));
                                                            lnsaventotalvalue.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112136)]));
                                                            lnsavenexposuretotal.Add(Convert.ToDouble(ldrNew[ResourceStringTable.ReadString(2112190)]));
                                                        }
                                                    }
                                                }
                                            }

                                            // Reverse margin is applied only for the two operation
                                            // codes taken from the resource table, compared after
                                            // trimming, and only when tnApplyreversemargin is 1.
                                            if (tcExchangeOperation.Trim() == ResourceStringTable.ReadString(168415) || tcExchangeOperation.Trim() == ResourceStringTable.ReadString(172134))
                                            {
                                                if (tnApplyreversemargin == 1)
                                                {
                                                    for (int lnI = 0; lnI <= ldtblclientmst.Rows.Count - 1; lnI++)
                                                    {
                                                        // Only clients whose flag column matches the
                                                        // resource value receive reverse margin.
                                                        if (Convert.ToString(ldtblclientmst.Rows[lnI][ResourceStringTable.ReadString(2112223)]) == ResourceStringTable.ReadString(169634))
                                                        {
                                                            // The totals sum span and exposure over every row of
                                                            // the client span file, not only this client's rows.
                                                            // Rows of 100/10 and 200/20 give 330 for each
                                                            // flagged client.
                                                            Double lnTotalspan = 0;
                                                            Double lnTotalexposure = 0;
                                                            for (int lnJ = 0; lnJ <= ldtblclientspan.Rows.Count - 1; lnJ++)
                                                            {
                                                                lnTotalspan = lnTotalspan + Convert.ToDouble(ldtblclientspan.Rows[lnJ][ResourceStringTable.ReadString(2109435)]);
                                                                lnTotalexposure = lnTotalexposure + Convert.ToDouble(ldtblclientspan.Rows[lnJ][ResourceStringTable.ReadString(2109369)]);
                                                            }
                                                            // An existing margin row for the client is
                                                            // overwritten in place. A new row is created only
                                                            // when none exists, and it is added after all its
                                                            // fields are set, so the key column is filled when
                                                            // Rows.Add checks it.
                                                            DataRow ldrReverse = ldtblclientmargin.Rows.Find(ldtblclientmst.Rows[lnI][ResourceStringTable.ReadString(171164)]);
                                                            Boolean lbNewreverse = ldrReverse == null;
                                                            if (lbNewreverse)
                                                            {
                                                                ldrReverse = ldtblclientmargin.NewRow();
                                                            }
                                                            ldrReverse[ResourceStringTable.ReadString(169592)] = tcExchangecode;
                                                            ldrReverse[ResourceStringTable.ReadString(171164)] = ldtblclientmst.Rows[lnI][ResourceStringTable.ReadString(171164)];
                                                            // The total becomes the whole-file span plus
                                                            // exposure. It includes no extra margin, and
                                                            // exposure is not converted to its absolute value.
                                                            ldrReverse[ResourceStringTable.ReadString(2111940)] = lnTotalspan + lnTotalexposure;
                                                            ldrReverse[ResourceStringTable.ReadString(2111988)] = tdTransactiondate;
                                                            ldrReverse[ResourceStringTable.ReadString(2112021)] = 0;
                                                            ldrReverse[ResourceStringTable.ReadString(2112048)] = 0;
                                                            ldrReverse[ResourceStringTable.ReadString(286051)] = ldtblclientmst.Rows[lnI][ResourceStringTable.ReadString(286051)];
                                                            ldrReverse[ResourceStringTable.ReadString(285743)] = 0;
                                                            if (lbNewreverse)
                                                            {
                                                                ldtblclientmargin.Rows.Add(ldrReverse);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Start of a one-month window ending on the
                                            // transaction date: 15 March gives 16 February. It is
                                            // used only in the tnScripvarmargin = 1 variants of
                                            // the collateral query.
                                            DateTime ldtFromdate = tdTransactiondate.AddMonths(-1).AddDays(1);
                                            DataTable ldtblcollateral = new DataTable();
                                            // Collateral is queried only when tnBenmargincredit is
                                            // 1. Otherwise no query runs, and ldtblcollateral
                                            // holds no columns or rows.
                                            if (tnBenmargincredit == 1)
                                            {
                                                lcSql = String.Empty;
                                                lcSql += ResourceStringTable.ReadString(2112250);
                                                // tnScripvarmargin picks between two variants of the
                                                // first query part. Both embed the firm number and
                                                // the transaction date in the text; only the value 1
                                                // adds the financial year and the one-month start
                                                // date.
                                                if (tnScripvarmargin == 1)
                                                {
                                                    lcSql += ResourceStringTable.ReadString(2112295);
                                                    lcSql += ResourceStringTable.ReadString(2112392);
                                                    lcSql += ResourceStringTable.ReadString(2112590);
                                                    lcSql += ResourceStringTable.ReadString(2112760) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                    lcSql += ResourceStringTable.ReadString(2112839);
                                                    lcSql += ResourceStringTable.ReadString(2112916);
                                                    lcSql += ResourceStringTable.ReadString(2113029);
                                                    // Dates are formatted with the invariant culture and
                                                    // a format string from the resource table, so the
                                                    // SQL text does not depend on the machine's regional
                                                    // settings.
                                                    lcSql += ResourceStringTable.ReadString(2113130) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2113227);
                                                    lcSql += ResourceStringTable.ReadString(2113328) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                    lcSql += ResourceStringTable.ReadString(2113425);
                                                    lcSql += ResourceStringTable.ReadString(2113563);
                                                    lcSql += ResourceStringTable.ReadString(2113703) + loVelmeRa.gnFinancialyear;
                                                    lcSql += ResourceStringTable.ReadString(2113804) + ldtFromdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                    lcSql += ResourceStringTable.ReadString(2113919);
                                                    lcSql += ResourceStringTable.ReadString(2113946);
                                                }
                                                else
                                                {
                                                    lcSql += ResourceStringTable.ReadString(2112295);
                                                    lcSql += ResourceStringTable.ReadString(2114011);
                                                    lcSql += ResourceStringTable.ReadString(2114275);
                                                    lcSql += ResourceStringTable.ReadString(2112760) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                    lcSql += ResourceStringTable.ReadString(2112839);
                                                    lcSql += ResourceStringTable.ReadString(2112916);
                                                    lcSql += ResourceStringTable.ReadString(2113029);
                                                    lcSql += ResourceStringTable.ReadString(2113130) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2113227);
                                                    lcSql += ResourceStringTable.ReadString(2113328) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                    lcSql += ResourceStringTable.ReadString(2113919);
                                                    lcSql += ResourceStringTable.ReadString(2113946);
                                                }
                                                // This middle part is shared by both variants and
                                                // again embeds the firm number and the transaction
                                                // date as text.
                                                lcSql += ResourceStringTable.ReadString(2114368);
                                                lcSql += ResourceStringTable.ReadString(2114403);
                                                lcSql += ResourceStringTable.ReadString(2114498);
                                                lcSql += ResourceStringTable.ReadString(2114676);
                                                lcSql += ResourceStringTable.ReadString(2114852);
                                                lcSql += ResourceStringTable.ReadString(2114915) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                lcSql += ResourceStringTable.ReadString(2114992) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                lcSql += ResourceStringTable.ReadString(2115085);
                                                lcSql += ResourceStringTable.ReadString(2115271) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                lcSql += ResourceStringTable.ReadString(2115366);
                                                lcSql += ResourceStringTable.ReadString(2113946);
                                                lcSql += ResourceStringTable.ReadString(1859594);
                                                // The second query part repeats the same switch. The
                                                // financial year and start date again appear only in
                                                // the value-1 variant.
                                                if (tnScripvarmargin == 1)
                                                {
                                                    lcSql += ResourceStringTable.ReadString(2115393);
                                                    lcSql += ResourceStringTable.ReadString(2115482);
                                                    lcSql += ResourceStringTable.ReadString(2115688);
                                                    lcSql += ResourceStringTable.ReadString(2115886) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                    lcSql += ResourceStringTable.ReadString(2115951);
                                                    lcSql += ResourceStringTable.ReadString(2116034);
                                                    lcSql += ResourceStringTable.ReadString(2116113);
                                                    lcSql += ResourceStringTable.ReadString(2116226);
                                                    lcSql += ResourceStringTable.ReadString(2116329);
                                                    lcSql += ResourceStringTable.ReadString(2116424);
                                                    lcSql += ResourceStringTable.ReadString(2116517);
                                                    lcSql += ResourceStringTable.ReadString(2116616);
                                                    lcSql += ResourceStringTable.ReadString(2116699);
                                                    lcSql += ResourceStringTable.ReadString(2116818);
                                                    lcSql += ResourceStringTable.ReadString(2116943) + loVelmeRa.gnFinancialyear;
                                                    lcSql += ResourceStringTable.ReadString(2117040) + ldtFromdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                    lcSql += ResourceStringTable.ReadString(77831);
                                                    lcSql += ResourceStringTable.ReadString(77856);
                                                }
                                                else
                                                {
                                                    lcSql += ResourceStringTable.ReadString(2115393);
                                                    lcSql += ResourceStringTable.ReadString(2117151);
                                                    lcSql += ResourceStringTable.ReadString(2117335);
                                                    lcSql += ResourceStringTable.ReadString(2115886) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                    lcSql += ResourceStringTable.ReadString(2115951);
                                                    lcSql += ResourceStringTable.ReadString(2116034);
                                                    lcSql += ResourceStringTable.ReadString(2116113);
                                                    lcSql += ResourceStringTable.ReadString(2116226);
                                                    lcSql += ResourceStringTable.ReadString(2116329);
                                                    lcSql += ResourceStringTable.ReadString(2116424);
                                                    lcSql += ResourceStringTable.ReadString(2116517);
                                                    lcSql += ResourceStringTable.ReadString(2116616);
                                                    lcSql += ResourceStringTable.ReadString(2117489);
                                                    lcSql += ResourceStringTable.ReadString(2117590);
                                                    lcSql += ResourceStringTable.ReadString(77831);
                                                    lcSql += ResourceStringTable.ReadString(77856);
                                                }
                                                // The closing part embeds the firm, exchange code
                                                // and transaction date. The full text then runs once
                                                // through the shared adapter.
                                                lcSql += ResourceStringTable.ReadString(2117683);
                                                lcSql += ResourceStringTable.ReadString(2117722);
                                                lcSql += ResourceStringTable.ReadString(2117829);
                                                lcSql += ResourceStringTable.ReadString(2117948);
                                                lcSql += ResourceStringTable.ReadString(2118021) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                lcSql += ResourceStringTable.ReadString(2118106) + tcExchangecode + ResourceStringTable.ReadString(386);
                                                lcSql += ResourceStringTable.ReadString(2118189) + tdTransactiondate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                                                lcSql += ResourceStringTable.ReadString(635659);
                                                lcSql += ResourceStringTable.ReadString(2118286);
                                                lcSql += ResourceStringTable.ReadString(2118361);
                                                lcSql += ResourceStringTable.ReadString(2118631);
                                                lcSql += ResourceStringTable.ReadString(2118722);
                                                lcSql += ResourceStringTable.ReadString(2118827);
                                                lcSql += ResourceStringTable.ReadString(2118930);
                                                lcSql += ResourceStringTable.ReadString(2119037);
                                                lcSql += ResourceStringTable.ReadString(2119146);
                                                lcSql += ResourceStringTable.ReadString(2119259);
                                                lcSql += ResourceStringTable.ReadString(2119374);
                                                lcSql += ResourceStringTable.ReadString(2119506);
                                                lcSql += ResourceStringTable.ReadString(2119646);
                                                lcSql += ResourceStringTable.ReadString(2119852);
                                                lcSql += ResourceStringTable.ReadString(2120060);
                                                lcSql += ResourceStringTable.ReadString(2120198);
                                                lcSql += ResourceStringTable.ReadString(2120227);
                                                lcSql += ResourceStringTable.ReadString(2120298);
                                                lcSql += ResourceStringTable.ReadString(2120423);
                                                lcSql += ResourceStringTable.ReadString(2120494);
                                                lcSql += ResourceStringTable.ReadString(2120692);
                                                lcSql += ResourceStringTable.ReadString(2120767);
                                                lcSql += ResourceStringTable.ReadString(2121021);
                                                lcSql += ResourceStringTable.ReadString(2121078);
                                                lcSql += ResourceStringTable.ReadString(2121364) + loVelmeRa.gcFirmnumber + ResourceStringTable.ReadString(386);
                                                lcSql += ResourceStringTable.ReadString(313858);
                                                lcSql += ResourceStringTable.ReadString(2121431);
                                                lcSql += ResourceStringTable.ReadString(2121669);
                                                lcSql += ResourceStringTable.ReadString(2121728);
                                                lcSql += ResourceStringTable.ReadString(2121801);
                                                lcSql += ResourceStringTable.ReadString(2121876);
                                                lcSql += ResourceStringTable.ReadString(2121955);
                                                lcSql += ResourceStringTable.ReadString(2122034);
                                                lcSql += ResourceStringTable.ReadString(2122115);
                                                lcSql += ResourceStringTable.ReadString(2122198);
                                                lcSql += ResourceStringTable.ReadString(2122289);
                                                lcSql += ResourceStringTable.ReadString(96987);
                                                lcSql += ResourceStringTable.ReadString(2122382);
                                                loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                                                loVelmeRa.moDataadapter.Fill(ldtblcollateral);
                                            }
                                            // Keying by client code lets the margin loop find a
                                            // client's collateral row with Rows.Find.
                                            ldtblcollateral.PrimaryKey = new DataColumn[] { ldtblcollateral.Columns[ResourceStringTable.ReadString(171164)] };
                                            // The client master key is reset through the resource
                                            // column name, so the Find calls in the margin loop
                                            // match on client code.
                                            ldtblclientmst.PrimaryKey = new DataColumn[] { ldtblclientmst.Columns[ResourceStringTable.ReadString(171164)] };

                                            // Parallel lists for collateral credit: one entry per
                                            // client that receives credit, each with set number 0.
                                            List<String> lcsavecfirmnumberben = new List<String>();
                                            List<String> lcsavecexchangecodeben = new List<String>();
                                            List<String> lcsaveclicodeben = new List<String>();
                                            List<DateTime> ldsavedtrandateben = new List<DateTime>();
                                            List<Double> lnsavenbenvalueben = new List<Double>();
                                            List<int> lnsavensetnumberben = new List<int>();

                                            // Everything read or computed so far ran outside a
                                            // transaction. From here on, every command on loCmd
                                            // runs inside loTransaction, so the commit at the end
                                            // or the rollback in the catch covers all the writes
                                            // together.
                                            loCmd.CommandType = CommandType.Text;
                                            loTransaction = loVelmeRa.gcConn.BeginTransaction();
                                            loCmd.Transaction = loTransaction;
                                            // The margin source code is concatenated into two of
                                            // the statement fragments rather than bound as a
                                            // parameter.
                                            String lcMarginsource = ResourceStringTable.ReadString(171268);
                                            loCmd.CommandText = ResourceStringTable.ReadString(2122439);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2122536);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2122672) + lcMarginsource + ResourceStringTable.ReadString(2122697);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2122672) + lcMarginsource + ResourceStringTable.ReadString(2122790);
                                            // Parameters are cleared before each statement because
                                            // loCmd is reused. BindByName is still at its provider
                                            // default here, so these values bind by position and
                                            // the order of the Add calls must follow the
                                            // placeholders.
                                            loCmd.Parameters.Clear();
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667952), loVelmeRa.gcFirmnumber);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667971), tcExchangecode);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122903), lnLastsetno);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122922), tnVallan);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122941), tcBooktypecode);
                                            loCmd.ExecuteNonQuery();

                                            // The second statement takes the same five values in
                                            // the same order: firm, exchange, batch number,
                                            // tnVallan and book type.
                                            loCmd.CommandText = ResourceStringTable.ReadString(2122960);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123057);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2122672) + lcMarginsource + ResourceStringTable.ReadString(2123162);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123237) + lcMarginsource + ResourceStringTable.ReadString(2123308);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123351);
                                            loCmd.Parameters.Clear();
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667952), loVelmeRa.gcFirmnumber);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667971), tcExchangecode);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122903), lnLastsetno);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122922), tnVallan);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122941), tcBooktypecode);
                                            loCmd.ExecuteNonQuery();

                                            loCmd.CommandText = ResourceStringTable.ReadString(2123428);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123537);
                                            loCmd.Parameters.Clear();
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667952), loVelmeRa.gcFirmnumber);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667971), tcExchangecode);
                                            // The parameter name used for the batch number above
                                            // carries tdTransactiondate here. With positional
                                            // binding, only the order of the values matters.
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122903), tdTransactiondate);
                                            loCmd.ExecuteNonQuery();

                                            loCmd.CommandText = ResourceStringTable.ReadString(2123638);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123782);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2123944);
                                            loCmd.Parameters.Clear();
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667952), loVelmeRa.gcFirmnumber);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667971), tcExchangecode);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122903), tdTransactiondate);
                                            // Adds the financial year as a fourth value, after
                                            // firm, exchange and date.
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122922), loVelmeRa.gnFinancialyear);
                                            loCmd.ExecuteNonQuery();

                                            // The last preparatory statement, keyed by firm,
                                            // exchange and date like the third.
                                            loCmd.CommandText = ResourceStringTable.ReadString(2124035);
                                            loCmd.CommandText += ResourceStringTable.ReadString(2124156);
                                            loCmd.Parameters.Clear();
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667952), loVelmeRa.gcFirmnumber);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(1667971), tcExchangecode);
                                            loCmd.Parameters.Add(ResourceStringTable.ReadString(2122903), tdTransactiondate);
                                            loCmd.ExecuteNonQuery();

                                            // Two parallel list sets for margin entries. The tr
                                            // set is stamped with the transaction date and
                                            // tnVallan; the st set carries the last settlement
                                            // date, the batch number and a different currency
                                            // code. Each amount is appended to both sets, so both
                                            // inserts carry the same values and multipliers.
                                            List<String> lcsavecfirmnumbertr = new List<String>();
                                            List<Double> lnsavenbuyvaluetr = new List<Double>();
                                            List<Double> lnsavensellvaluetr = new List<Double>();
                                            List<String> lcsavecexchangecodetr = new List<String>();
                                            List<String> lcsavecbooktypecodetr = new List<String>();
                                            List<int> lnsavenvallantr = new List<int>();
                                            List<DateTime> ldsavedtrandatetr = new List<DateTime>();
                                            List<String> lcsavecmarginheadtr = new List<String>();
                                            List<String> lcsaveclicodetr = new List<String>();
                                            List<Double> lnsavenmultipliertr = new List<Double>();
                                            List<String> lcsaveccurrencytr = new List<String>();
                                            List<Double> lnsavenmarginvaluetr = new List<Double>();
                                            List<Double> lnsavenoriginalvaluetr = new List<Double>();
                                            List<String> lcsavecmarginsourcetr = new List<String>();
                                            List<String> lcsavecmargintypetr = new List<String>();
                                            List<String> lcsavecexchangememberidtr = new List<String>();
                                            List<int> lnsavensetnumbertr = new List<int>();

                                            List<String> lcsavecfirmnumberst = new List<String>();
                                            List<Double> lnsavenbuyvaluest = new List<Double>();
                                            List<Double> lnsavensellvaluest = new List<Double>();
                                            List<String> lcsavecexchangecodest = new List<String>();
                                            List<String> lcsavecbooktypecodest = new List<String>();
                                            List<int> lnsavenvallanst = new List<int>();
                                            List<DateTime> ldsavedtrandatest = new List<DateTime>();
                                            List<String> lcsavecmarginheadst = new List<String>();
                                            List<String> lcsaveclicodest = new List<String>();
                                            List<Double> lnsavenmultiplierst = new List<Double>();
                                            List<String> lcsaveccurrencyst = new List<String>();
                                            List<Double> lnsavenmarginvaluest = new List<Double>();
                                            List<Double> lnsavenoriginalvaluest = new List<Double>();
                                            List<String> lcsavecmarginsourcest = new List<String>();
                                            List<String> lcsavecmargintypest = new List<String>();
                                            List<String> lcsavecexchangememberidst = new List<String>();
                                            List<int> lnsavensetnumberst = new List<int>();

                                            // Walks every client margin row, whether loaded from
                                            // the database, added from the span file or created by
                                            // the reverse-margin step. Clients missing from the
                                            // master list are skipped.
                                            for (int lnJ = 0; lnJ <= ldtblclientmargin.Rows.Count - 1; lnJ++)
                                            {
                                                DataRow ldrClient = ldtblclientmst.Rows.Find(ldtblclientmargin.Rows[lnJ][ResourceStringTable.ReadString(171164)]);
                                                if(ldrClient!=null)
                                                {
                                                    // Only clients whose flag column matches the
                                                    // resource value produce credit or margin entries.
                                                    if(Convert.ToString(ldrClient[ResourceStringTable.ReadString(2124294)])==ResourceStringTable.ReadString(169634))
                                                    {
                                                        // The net amount is the total column minus the
                                                        // column zeroed for new rows, so for a span-file
                                                        // client it equals the whole total.
                                                        Double lnnetbenval = Convert.ToDouble(ldtblclientmargin.Rows[lnJ][ResourceStringTable.ReadString(2111940)]) - Convert.ToDouble(ldtblclientmargin.Rows[lnJ][ResourceStringTable.ReadString(2112048)]);
                                                        if (tnBenmargincredit == 1)
                                                        {
                                                            // Collateral credit is considered only when
                                                            // tnBenmargincredit is 1, and only for clients
                                                            // without the reverse-margin flag.
                                                            if(Convert.ToString(ldrClient[ResourceStringTable.ReadString(2112223)])!=ResourceStringTable.ReadString(169634))
                                                            {
                                                                DataRow ldr_row = ldtblcollateral.Rows.Find(ldtblclientmargin.Rows[lnJ][ResourceStringTable.ReadString(171164)]);
                                                                if(ldr_row!=null)
                                                                {
                                                                    // Negative collateral counts as zero. The credit is
                                                                    // the smaller of collateral and net: a net of 12500
                                                                    // with collateral of 4000 gives a credit of 4000.
                                                                    Double lnvalinitial = Convert.ToDouble(ldr_row[ResourceStringTable.ReadString(2124313)]);
                                                                    lnvalinitial= lnvalinitial<0?0:lnvalinitial;
                                                                    Double lnbenamt = 0;
                                                                    if (lnvalinitial > lnnetbenval)
                                                                    {
                                                                        lnbenamt = lnnetbenval;
                                                                    }
                                                                    else
                                                                    {
                                                                        lnbenamt = lnvalinitial;
                                                                    }
                                                                    // The credit is written into the collateral row,
                                                                    // which is the table returned as tblCollateralused.
                                                                    ldr_row[ResourceStringTable.ReadString(2124346)]= lnbenamt;
                                                                    lcsavecfirmnumberben.Add(loVelmeRa.gcFirmnumber);
                                                                    lcsavecexchangecodeben.Add(tcExchangecode);
                                                                    lcsaveclicodeben.Add(Convert.ToString(ldtblclientmargin.Rows[lnJ][ResourceStringTable.ReadString(171164)]));
                                                                    ldsavedtrandateben.Add(tdTransactiondate);
                                                                    lnsavenbenvalueben.Add(lnbenamt);
                                                                    lnsavensetnumberben.Add(0);
                                                                    // Net is reduced by the full collateral rather than
                                                                    // by the credit. Collateral of 20000 against a net
                                                                    // of 12500 leaves -7500, and no margin entries
                                                                    // follow; collateral of 4000 leaves 8500.
                                                                    lnnetbenval = lnnetbenval - lnvalinitial;
                                                                }
                                                            }
                                                        }
                                                        // Only a positive remainder is levied; a zero or
                                                        // negative net ends this client's processing.
                                                        if (lnnetbenval>0)
                                                        {
                                                            // Splits the remaining net over the client's
                                                            // position rows by weight.
                                                            DataRow[] ldt_row = ldtblcustinitial.Select(ResourceStringTable.ReadString(171122) + Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]) + ResourceStringTable.ReadString(386));
                                                            if (ldt_row.Length != 0)
                                                            {
                                                                Double TotBT = 0;
                                                                for (int lnJb = 0; lnJb <= ldt_row.Length - 1; lnJb++)
                                                                {
                                                                    TotBT = TotBT + Convert.ToDouble(ldt_row[lnJb][ResourceStringTable.ReadString(2112061)]);
                                                                }
                                                                for (int lnJc = 0; lnJc <= ldt_row.Length - 1; lnJc++)
                                                                {
                                                                    Double lnvaluesettled = 0;
                                                                    // Unlike the levy split earlier, a zero total weight
                                                                    // here falls back to equal shares: 8500 over two
                                                                    // rows gives 4250 each. Weights 3 and 1 give 6375
                                                                    // and 2125.
                                                                    if (TotBT != 0)
                                                                    {
                                                                        lnvaluesettled = lnnetbenval * Convert.ToDouble(ldt_row[lnJc][ResourceStringTable.ReadString(2112061)]) / TotBT;
                                                                    }
                                                                    else
                                                                    {
                                                                        lnvaluesettled = lnnetbenval / ldt_row.Length;
                                                                    }

                                                                    // Large amounts are scaled down and the scale is
                                                                    // stored as a multiplier. Up to 99999.99 the value
                                                                    // is kept with multiplier 1. Up to 9999999.99 it is
                                                                    // divided by 100 and rounded to four places, so
                                                                    // 250000 becomes 2500 with multiplier 100. Anything
                                                                    // larger is divided by 10000, so 12345678 becomes
                                                                    // 1234.5678 with multiplier 10000.
                                                                    Double lnMultiplier = 0;
                                                                    if (lnvaluesettled <= 99999.99)
                                                                    {
                                                                        lnMultiplier = 1;
                                                                    }
                                                                    else if (lnvaluesettled <= 9999999.99)
                                                                    {
                                                                        lnvaluesettled = lnvaluesettled / 100;
                                                                        lnvaluesettled = Math.Round(lnvaluesettled, 4);
                                                                        lnMultiplier = 100;
                                                                    }
                                                                    else
                                                                    {
                                                                        lnvaluesettled = lnvaluesettled / 10000;
                                                                        lnvaluesettled = Math.Round(lnvaluesettled, 4);
                                                                        lnMultiplier = 10000;
                                                                    }

                                                                    // The query text has no per-client part. It runs
                                                                    // again for each position row, and only its first
                                                                    // row is read, for the buy and sell values copied
                                                                    // into both list sets.
                                                                    DataTable lodtblexchange = new DataTable();
                                                                    lcSql = ResourceStringTable.ReadString(2124379);
                                                                    lcSql += ResourceStringTable.ReadString(2124509);
                                                                    lcSql += ResourceStringTable.ReadString(1947354);
                                                                    loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                                                                    loVelmeRa.moDataadapter.Fill(lodtblexchange);
                                                                    // The set number comes from the position row, so
                                                                    // each split entry is tied to its set.
                                                                    int lnSetnumber = Convert.ToInt32(ldt_row[lnJc][ResourceStringTable.ReadString(285743)]);

                                                                    // Transaction-dated entry, stamped with
                                                                    // tdTransactiondate, tnVallan and the currency from
                                                                    // one resource value.
                                                                    lcsavecfirmnumbertr.Add(loVelmeRa.gcFirmnumber);
                                                                    lnsavenbuyvaluetr.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124632)]));
                                                                    lnsavensellvaluetr.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124677)]));
                                                                    lcsavecexchangecodetr.Add(tcExchangecode);
                                                                    lcsavecbooktypecodetr.Add(tcBooktypecode);
                                                                    lnsavenvallantr.Add(tnVallan);
                                                                    ldsavedtrandatetr.Add(tdTransactiondate);
                                                                    lcsavecmarginheadtr.Add(ResourceStringTable.ReadString(2124720));
                                                                    lcsaveclicodetr.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                                    lnsavenmultipliertr.Add(lnMultiplier);
                                                                    lcsaveccurrencytr.Add(ResourceStringTable.ReadString(572227));
                                                                    lnsavenmarginvaluetr.Add(lnvaluesettled);
                                                                    lnsavenoriginalvaluetr.Add(lnvaluesettled);
                                                                    lcsavecmarginsourcetr.Add(ResourceStringTable.ReadString(171268));
                                                                    lcsavecmargintypetr.Add(ResourceStringTable.ReadString(171318));
                                                                    lcsavecexchangememberidtr.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(294136)]));
                                                                    lnsavensetnumbertr.Add(lnSetnumber);

                                                                    // Settlement-dated twin of the entry above, with the
                                                                    // same amount, multiplier and set number, but
                                                                    // lnLastsetno, ldtLaststlmtdate and another currency
                                                                    // value.
                                                                    lcsavecfirmnumberst.Add(loVelmeRa.gcFirmnumber);
                                                                    lnsavenbuyvaluest.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124632)]));
                                                                    lnsavensellvaluest.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124677)]));
                                                                    lcsavecexchangecodest.Add(tcExchangecode);
                                                                    lcsavecbooktypecodest.Add(tcBooktypecode);
                                                                    lnsavenvallanst.Add(lnLastsetno);
                                                                    ldsavedtrandatest.Add(ldtLaststlmtdate);
                                                                    lcsavecmarginheadst.Add(ResourceStringTable.ReadString(2124720));
                                                                    lcsaveclicodest.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                                    lnsavenmultiplierst.Add(lnMultiplier);
                                                                    lcsaveccurrencyst.Add(ResourceStringTable.ReadString(1673308));
                                                                    lnsavenmarginvaluest.Add(lnvaluesettled);
                                                                    lnsavenoriginalvaluest.Add(lnvaluesettled);
                                                                    lcsavecmarginsourcest.Add(ResourceStringTable.ReadString(171268));
                                                                    lcsavecmargintypest.Add(ResourceStringTable.ReadString(171318));
                                                                    lcsavecexchangememberidst.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(294136)]));
                                                                    lnsavensetnumberst.Add(lnSetnumber);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // With no positions, the whole net amount becomes
                                                                // one scaled entry in each list set, with set number
                                                                // 0.
                                                                Double lnvaluesettled = lnnetbenval;
                                                                Double lnMultiplier = 0;
                                                                if (lnvaluesettled <= 99999.99)
                                                                {
                                                                    lnMultiplier = 1;
                                                                }
                                                                else if (lnvaluesettled <= 9999999.99)
                                                                {
                                                                    lnvaluesettled = lnvaluesettled / 100;
                                                                    lnvaluesettled = Math.Round(lnvaluesettled, 4);
                                                                    lnMultiplier = 100;
                                                                }
                                                                else
                                                                {
                                                                    lnvaluesettled = lnvaluesettled / 10000;
                                                                    lnvaluesettled = Math.Round(lnvaluesettled, 4);
                                                                    lnMultiplier = 10000;
                                                                }

                                                                DataTable lodtblexchange = new DataTable();
                                                                lcSql = ResourceStringTable.ReadString(2124379);
                                                                lcSql += ResourceStringTable.ReadString(2124509);
                                                                lcSql += ResourceStringTable.ReadString(1947354);
                                                                loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                                                                loVelmeRa.moDataadapter.Fill(lodtblexchange);

                                                                lcsavecfirmnumbertr.Add(loVelmeRa.gcFirmnumber);
                                                                lnsavenbuyvaluetr.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124632)]));
                                                                lnsavensellvaluetr.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124677)]));
                                                                lcsavecexchangecodetr.Add(tcExchangecode);
                                                                lcsavecbooktypecodetr.Add(tcBooktypecode);
                                                                lnsavenvallantr.Add(tnVallan);
                                                                ldsavedtrandatetr.Add(tdTransactiondate);
                                                                lcsavecmarginheadtr.Add(ResourceStringTable.ReadString(2124720));
                                                                lcsaveclicodetr.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                                lnsavenmultipliertr.Add(lnMultiplier);
                                                                lcsaveccurrencytr.Add(ResourceStringTable.ReadString(572227));
                                                                lnsavenmarginvaluetr.Add(lnvaluesettled);
                                                                lnsavenoriginalvaluetr.Add(lnvaluesettled);
                                                                lcsavecmarginsourcetr.Add(ResourceStringTable.ReadString(171268));
                                                                lcsavecmargintypetr.Add(ResourceStringTable.ReadString(171318));
                                                                lcsavecexchangememberidtr.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(294136)]));
                                                                lnsavensetnumbertr.Add(0);

                                                                lcsavecfirmnumberst.Add(loVelmeRa.gcFirmnumber);
                                                                lnsavenbuyvaluest.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124632)]));
                                                                lnsavensellvaluest.Add(Convert.ToDouble(lodtblexchange.Rows[0][ResourceStringTable.ReadString(2124677)]));
                                                                lcsavecexchangecodest.Add(tcExchangecode);
                                                                lcsavecbooktypecodest.Add(tcBooktypecode);
                                                                lnsavenvallanst.Add(lnLastsetno);
                                                                ldsavedtrandatest.Add(ldtLaststlmtdate);
                                                                lcsavecmarginheadst.Add(ResourceStringTable.ReadString(2124720));
                                                                lcsaveclicodest.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(171164)]));
                                                                lnsavenmultiplierst.Add(lnMultiplier);
                                                                lcsaveccurrencyst.Add(ResourceStringTable.ReadString(1673308));
                                                                lnsavenmarginvaluest.Add(lnvaluesettled);
                                                                lnsavenoriginalvaluest.Add(lnvaluesettled);
                                                                lcsavecmarginsourcest.Add(ResourceStringTable.ReadString(171268));
                                                                lcsavecmargintypest.Add(ResourceStringTable.ReadString(171318));
                                                                lcsavecexchangememberidst.Add(Convert.ToString(ldrClient[ResourceStringTable.ReadString(294136)]));
                                                                lnsavensetnumberst.Add(0);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // These parameter objects are shared by every array
                                            // insert below. Each insert replaces their Value
                                            // arrays and re-adds them after Parameters.Clear, so
                                            // only parameters added again take part in the next
                                            // statement.
                                            OracleParameter Oraclecfirmnumber = new OracleParameter(ResourceStringTable.ReadString(1948046), OracleDbType.Char, 10, ParameterDirection.Input);
                                            OracleParameter Oraclecexchangecode = new OracleParameter(ResourceStringTable.ReadString(1928191), OracleDbType.Char, 4, ParameterDirection.Input);
                                            OracleParameter Oraclecclicode = new OracleParameter(ResourceStringTable.ReadString(1928289), OracleDbType.Char, 10, ParameterDirection.Input);
                                            OracleParameter Oracledtrandate = new OracleParameter(ResourceStringTable.ReadString(2124733), OracleDbType.Date);
                                            OracleParameter Oraclensetnumber = new OracleParameter(ResourceStringTable.ReadString(1948427), OracleDbType.Int32, 1, ParameterDirection.Input);
                                            // Runs only when at least one client received
                                            // collateral credit. The exchange code is concatenated
                                            // into the text, while the other columns bind from
                                            // arrays.
                                            if (lcsaveclicodeben.Count != 0)
                                            {
                                                lcSql = String.Empty;
                                                lcSql += ResourceStringTable.ReadString(2124756);
                                                lcSql += ResourceStringTable.ReadString(2124807);
                                                lcSql += ResourceStringTable.ReadString(2124957);
                                                lcSql += ResourceStringTable.ReadString(2124972) + tcExchangecode + ResourceStringTable.ReadString(2125007);
                                                loCmd.CommandText = lcSql;
                                                loCmd.CommandType = CommandType.Text;
                                                // From here on BindByName is true and stays true, so
                                                // parameter names must match the placeholders.
                                                // ArrayBindCount makes the provider run the
                                                // statement once per array element. Convert.ToInt16
                                                // throws above 32767 entries, which ends in the
                                                // catch block and rolls the transaction back.
                                                loCmd.BindByName = true;
                                                loCmd.ArrayBindCount = Convert.ToInt16(lcsavecfirmnumberben.Count);
                                                OracleParameter Oraclenbenvalue = new OracleParameter(ResourceStringTable.ReadString(2125126), OracleDbType.Double, 1, ParameterDirection.Input);
                                                Oraclecfirmnumber.Value = lcsavecfirmnumberben.ToArray();
                                                Oraclecclicode.Value = lcsaveclicodeben.ToArray();
                                                Oracledtrandate.Value = ldsavedtrandateben.ToArray();
                                                Oraclenbenvalue.Value = lnsavenbenvalueben.ToArray();
                                                Oraclensetnumber.Value = lnsavensetnumberben.ToArray();
                                                loCmd.Parameters.Clear();
                                                loCmd.Parameters.Add(Oraclecfirmnumber);
                                                loCmd.Parameters.Add(Oraclecclicode);
                                                loCmd.Parameters.Add(Oracledtrandate);
                                                loCmd.Parameters.Add(Oraclenbenvalue);
                                                loCmd.Parameters.Add(Oraclensetnumber);
                                                loCmd.ExecuteNonQuery();
                                            }

                                            OracleParameter Oraclenbenmargin = new OracleParameter(ResourceStringTable.ReadString(2125155), OracleDbType.Double, 1, ParameterDirection.Input);
                                            // Inserts the levy rows: one per position split, or
                                            // one per unsplit client. The financial year is
                                            // concatenated into the text.
                                            if (lcsavecfirmnumber.Count != 0)
                                            {
                                                lcSql = String.Empty;
                                                lcSql = ResourceStringTable.ReadString(2125188);
                                                lcSql += ResourceStringTable.ReadString(2125243);
                                                lcSql += ResourceStringTable.ReadString(2125409);
                                                lcSql += ResourceStringTable.ReadString(2125547);
                                                lcSql = lcSql + ResourceStringTable.ReadString(2125753) + loVelmeRa.gnFinancialyear + ResourceStringTable.ReadString(17334);
                                                loCmd.CommandText = lcSql;
                                                loCmd.CommandType = CommandType.Text;
                                                loCmd.BindByName = true;
                                                loCmd.ArrayBindCount = Convert.ToInt16(lcsavecfirmnumber.Count);
                                                OracleParameter Oraclenspanvalue = new OracleParameter(ResourceStringTable.ReadString(2125866), OracleDbType.Double, 1, ParameterDirection.Input);
                                                OracleParameter Oraclenexposurevalue = new OracleParameter(ResourceStringTable.ReadString(2125893), OracleDbType.Double, 1, ParameterDirection.Input);
                                                OracleParameter Oraclentotalvalue = new OracleParameter(ResourceStringTable.ReadString(2125918), OracleDbType.Double, 1, ParameterDirection.Input);
                                                OracleParameter Oraclenexposuretotal = new OracleParameter(ResourceStringTable.ReadString(2125957), OracleDbType.Double, 1, ParameterDirection.Input);
                                                Oraclecfirmnumber.Value = lcsavecfirmnumber.ToArray();
                                                Oraclecexchangecode.Value = lcsavecexchangecode.ToArray();
                                                Oraclecclicode.Value = lcsaveclicode.ToArray();
                                                Oracledtrandate.Value = ldsavedtrandate.ToArray();
                                                Oraclenspanvalue.Value = lnsavenspanvalue.ToArray();
                                                Oraclenexposurevalue.Value = lnsavenexposurevalue.ToArray();
                                                Oraclensetnumber.Value = lnsavensetnumber.ToArray();
                                                Oraclenbenmargin.Value = lnsavenbenvalue.ToArray();
                                                Oraclentotalvalue.Value = lnsaventotalvalue.ToArray();
                                                Oraclenexposuretotal.Value = lnsavenexposuretotal.ToArray();
                                                loCmd.Parameters.Clear();
                                                loCmd.Parameters.Add(Oraclecfirmnumber);
                                                loCmd.Parameters.Add(Oraclecexchangecode);
                                                loCmd.Parameters.Add(Oraclecclicode);
                                                loCmd.Parameters.Add(Oracledtrandate);
                                                loCmd.Parameters.Add(Oraclenspanvalue);
                                                loCmd.Parameters.Add(Oraclenexposurevalue);
                                                loCmd.Parameters.Add(Oraclensetnumber);
                                                loCmd.Parameters.Add(Oraclenbenmargin);
                                                loCmd.Parameters.Add(Oraclentotalvalue);
                                                loCmd.Parameters.Add(Oraclenexposuretotal);
                                                loCmd.ExecuteNonQuery();
                                            }

                                            // Inserts the scrip rows from the scrip file. They
                                            // reuse the shared firm, exchange, client and date
                                            // parameters and add scrip, ISIN, span and exposure
                                            // arrays.
                                            if (lcsavecfirmnumbersc.Count != 0)
                                            {
                                                lcSql = String.Empty;
                                                lcSql = ResourceStringTable.ReadString(2125994);
                                                lcSql += ResourceStringTable.ReadString(2126039);
                                                lcSql += ResourceStringTable.ReadString(2126203);
                                                loCmd.CommandText = lcSql;
                                                loCmd.CommandType = CommandType.Text;
                                                loCmd.BindByName = true;
                                                loCmd.ArrayBindCount = Convert.ToInt16(lcsavecfirmnumbersc.Count);
                                                OracleParameter Oraclecscripcode = new OracleParameter(ResourceStringTable.ReadString(1928264), OracleDbType.Char, 10, ParameterDirection.Input);
                                                OracleParameter Oraclecisincode = new OracleParameter(ResourceStringTable.ReadString(2126427), OracleDbType.Char, 12, ParameterDirection.Input);
                                                OracleParameter Oraclenspanvaluesc = new OracleParameter(ResourceStringTable.ReadString(2125866), OracleDbType.Double, 1, ParameterDirection.Input);
                                                OracleParameter Oraclenexposurevaluesc = new OracleParameter(ResourceStringTable.ReadString(2125893), OracleDbType.Double, 1, ParameterDirection.Input);
                                                Oraclecfirmnumber.Value = lcsavecfirmnumbersc.ToArray();
                                                Oraclecexchangecode.Value = lcsavecexchangecodesc.ToArray();
                                                Oraclecclicode.Value = lcsaveclicodesc.ToArray();
                                                Oraclecscripcode.Value = lcsavecscripcodesc.ToArray();
                                                Oracledtrandate.Value = ldsavedtrandatesc.ToArray();
                                                Oraclenspanvaluesc.Value = lnsavenspanvaluesc.ToArray();
                                                Oraclenexposurevaluesc.Value = lnsavenexposurevaluesc.ToArray();
                                                Oraclecisincode.Value = lcsavecisincodesc.ToArray();
                                                loCmd.Parameters.Clear();
                                                loCmd.Parameters.Add(Oraclecfirmnumber);
                                                loCmd.Parameters.Add(Oraclecexchangecode);
                                                loCmd.Parameters.Add(Oraclecclicode);
                                                loCmd.Parameters.Add(Oraclecscripcode);
                                                loCmd.Parameters.Add(Oracledtrandate);
                                                loCmd.Parameters.Add(Oraclenspanvaluesc);
                                                loCmd.Parameters.Add(Oraclenexposurevaluesc);
                                                loCmd.Parameters.Add(Oraclecisincode);
                                                loCmd.ExecuteNonQuery();
                                            }

                                            // Parameters for the two margin-entry inserts. Both
                                            // inserts bind the same seventeen parameters in the
                                            // same order.
                                            OracleParameter Oraclenbuyvalue = new OracleParameter(ResourceStringTable.ReadString(1948073), OracleDbType.Double, 1, ParameterDirection.Input);
                                            OracleParameter Oraclensellvalue = new OracleParameter(ResourceStringTable.ReadString(1948102), OracleDbType.Double, 1, ParameterDirection.Input);
                                            OracleParameter Oraclenvallan = new OracleParameter(ResourceStringTable.ReadString(1928245), OracleDbType.Int32, 1, ParameterDirection.Input);
                                            OracleParameter Oraclecbooktypecode = new OracleParameter(ResourceStringTable.ReadString(1928214), OracleDbType.Char, 2, ParameterDirection.Input);
                                            OracleParameter Oracledsettlementdate = new OracleParameter(ResourceStringTable.ReadString(2126446), OracleDbType.Date);
                                            OracleParameter Oraclecmarginhead = new OracleParameter(ResourceStringTable.ReadString(1928264), OracleDbType.Char, 10, ParameterDirection.Input);
                                            OracleParameter Oraclenmultiplier = new OracleParameter(ResourceStringTable.ReadString(1948148), OracleDbType.Double);
                                            OracleParameter Oracleccurrency = new OracleParameter(ResourceStringTable.ReadString(1948171), OracleDbType.Char, 1, ParameterDirection.Input);
                                            OracleParameter Oraclenmarginvalue = new OracleParameter(ResourceStringTable.ReadString(1948192), OracleDbType.Double, 1, ParameterDirection.Input);
                                            OracleParameter Oraclenoriginalvalue = new OracleParameter(ResourceStringTable.ReadString(1948219), OracleDbType.Double, 1, ParameterDirection.Input);
                                            OracleParameter Oraclecmarginsource = new OracleParameter(ResourceStringTable.ReadString(1948317), OracleDbType.Char, 10, ParameterDirection.Input);
                                            OracleParameter Oraclecmargintype = new OracleParameter(ResourceStringTable.ReadString(2126483), OracleDbType.Char, 10, ParameterDirection.Input);
                                            OracleParameter Oraclecexchangememberid = new OracleParameter(ResourceStringTable.ReadString(1948400), OracleDbType.Char, 10, ParameterDirection.Input);
                                            // Writes the transaction-dated margin entries.
                                            if (lcsaveclicodetr.Count != 0)
                                            {
                                                lcSql = String.Empty;
                                                lcSql = ResourceStringTable.ReadString(2126502);
                                                lcSql += ResourceStringTable.ReadString(1948596);
                                                lcSql += ResourceStringTable.ReadString(2126646);
                                                lcSql += ResourceStringTable.ReadString(1948925);
                                                lcSql += ResourceStringTable.ReadString(2126755);
                                                lcSql += ResourceStringTable.ReadString(2126963);
                                                loCmd.CommandText = lcSql;
                                                loCmd.CommandType = CommandType.Text;
                                                loCmd.BindByName = true;
                                                loCmd.ArrayBindCount = Convert.ToInt16(lcsavecfirmnumbertr.Count);
                                                Oraclecfirmnumber.Value = lcsavecfirmnumbertr.ToArray();
                                                Oraclenbuyvalue.Value = lnsavenbuyvaluetr.ToArray();
                                                Oraclensellvalue.Value = lnsavensellvaluetr.ToArray();
                                                Oraclecexchangecode.Value = lcsavecexchangecodetr.ToArray();
                                                Oraclenvallan.Value = lnsavenvallantr.ToArray();
                                                Oraclecbooktypecode.Value = lcsavecbooktypecodetr.ToArray();
                                                Oracledsettlementdate.Value = ldsavedtrandatetr.ToArray();
                                                Oraclecmarginhead.Value = lcsavecmarginheadtr.ToArray();
                                                Oraclecclicode.Value = lcsaveclicodetr.ToArray();
                                                Oraclenmultiplier.Value = lnsavenmultipliertr.ToArray();
                                                Oracleccurrency.Value = lcsaveccurrencytr.ToArray();
                                                Oraclenmarginvalue.Value = lnsavenmarginvaluetr.ToArray();
                                                Oraclenoriginalvalue.Value = lnsavenoriginalvaluetr.ToArray();
                                                Oraclecmarginsource.Value = lcsavecmarginsourcetr.ToArray();
                                                Oraclecmargintype.Value = lcsavecmargintypetr.ToArray();
                                                Oraclecexchangememberid.Value = lcsavecexchangememberidtr.ToArray();
                                                Oraclensetnumber.Value = lnsavensetnumbertr.ToArray();
                                                loCmd.Parameters.Clear();
                                                loCmd.Parameters.Add(Oraclecfirmnumber);
                                                loCmd.Parameters.Add(Oraclenbuyvalue);
                                                loCmd.Parameters.Add(Oraclensellvalue);
                                                loCmd.Parameters.Add(Oraclecexchangecode);
                                                loCmd.Parameters.Add(Oraclenvallan);
                                                loCmd.Parameters.Add(Oraclecbooktypecode);
                                                loCmd.Parameters.Add(Oracledsettlementdate);
                                                loCmd.Parameters.Add(Oraclecmarginhead);
                                                loCmd.Parameters.Add(Oraclecclicode);
                                                loCmd.Parameters.Add(Oraclenmultiplier);
                                                loCmd.Parameters.Add(Oracleccurrency);
                                                loCmd.Parameters.Add(Oraclenmarginvalue);
                                                loCmd.Parameters.Add(Oraclenoriginalvalue);
                                                loCmd.Parameters.Add(Oraclecmarginsource);
                                                loCmd.Parameters.Add(Oraclecmargintype);
                                                loCmd.Parameters.Add(Oraclecexchangememberid);
                                                loCmd.Parameters.Add(Oraclensetnumber);
                                                loCmd.ExecuteNonQuery();
                                            }

                                            // Writes the settlement-dated entries. The statement
                                            // text differs from the previous insert only in its
                                            // first fragment.
                                            if (lcsaveclicodest.Count != 0)
                                            {
                                                lcSql = String.Empty;
                                                lcSql = ResourceStringTable.ReadString(2127105);
                                                lcSql += ResourceStringTable.ReadString(1948596);
                                                lcSql += ResourceStringTable.ReadString(2126646);
                                                lcSql += ResourceStringTable.ReadString(1948925);
                                                lcSql += ResourceStringTable.ReadString(2126755);
                                                lcSql += ResourceStringTable.ReadString(2126963);
                                                loCmd.CommandText = lcSql;
                                                loCmd.CommandType = CommandType.Text;
                                                loCmd.BindByName = true;
                                                loCmd.ArrayBindCount = Convert.ToInt16(lcsavecfirmnumberst.Count);
                                                Oraclecfirmnumber.Value = lcsavecfirmnumberst.ToArray();
                                                Oraclenbuyvalue.Value = lnsavenbuyvaluest.ToArray();
                                                Oraclensellvalue.Value = lnsavensellvaluest.ToArray();
                                                Oraclecexchangecode.Value = lcsavecexchangecodest.ToArray();
                                                Oraclenvallan.Value = lnsavenvallanst.ToArray();
                                                Oraclecbooktypecode.Value = lcsavecbooktypecodest.ToArray();
                                                Oracledsettlementdate.Value = ldsavedtrandatest.ToArray();
                                                Oraclecmarginhead.Value = lcsavecmarginheadst.ToArray();
                                                Oraclecclicode.Value = lcsaveclicodest.ToArray();
                                                Oraclenmultiplier.Value = lnsavenmultiplierst.ToArray();
                                                Oracleccurrency.Value = lcsaveccurrencyst.ToArray();
                                                Oraclenmarginvalue.Value = lnsavenmarginvaluest.ToArray();
                                                Oraclenoriginalvalue.Value = lnsavenoriginalvaluest.ToArray();
                                                Oraclecmarginsource.Value = lcsavecmarginsourcest.ToArray();
                                                Oraclecmargintype.Value = lcsavecmargintypest.ToArray();
                                                Oraclecexchangememberid.Value = lcsavecexchangememberidst.ToArray();
                                                Oraclensetnumber.Value = lnsavensetnumberst.ToArray();
                                                loCmd.Parameters.Clear();
                                                loCmd.Parameters.Add(Oraclecfirmnumber);
                                                loCmd.Parameters.Add(Oraclenbuyvalue);
                                                loCmd.Parameters.Add(Oraclensellvalue);
                                                loCmd.Parameters.Add(Oraclecexchangecode);
                                                loCmd.Parameters.Add(Oraclenvallan);
                                                loCmd.Parameters.Add(Oraclecbooktypecode);
                                                loCmd.Parameters.Add(Oracledsettlementdate);
                                                loCmd.Parameters.Add(Oraclecmarginhead);
                                                loCmd.Parameters.Add(Oraclecclicode);
                                                loCmd.Parameters.Add(Oraclenmultiplier);
                                                loCmd.Parameters.Add(Oracleccurrency);
                                                loCmd.Parameters.Add(Oraclenmarginvalue);
                                                loCmd.Parameters.Add(Oraclenoriginalvalue);
                                                loCmd.Parameters.Add(Oraclecmarginsource);
                                                loCmd.Parameters.Add(Oraclecmargintype);
                                                loCmd.Parameters.Add(Oraclecexchangememberid);
                                                loCmd.Parameters.Add(Oraclensetnumber);
                                                loCmd.ExecuteNonQuery();
                                            }
                                            // The commit comes after every insert, and only then
                                            // are the out tables assigned. On success the
                                            // connection is not closed here.
                                            loTransaction.Commit();
                                            tblSpantobelevied = ldtblspantobelevied;
                                            tblCollateralused = ldtblcollateral;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Int32 lnLinenumber = 0;
                    if (Regex.IsMatch(e.StackTrace, "(Line )([0-9]*?)"))
                    {
                        if (Regex.Match(e.StackTrace, "(Line )([0-9]*?)").Index > 0)
                            lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(e.StackTrace.Substring(e.StackTrace.IndexOf("Line", 0) + 5)));
                    }
                    // The message names the failing method and the parsed line code, and keeps the
                    // "Error:" prefix used by the other failure paths.
                    loVelmeRa.gcErrormessage = "Error:" + e.Message + Environment.NewLine + "...Function Name : " + MethodBase.GetCurrentMethod().Name + "...Error Code : " + lnLinenumber;
                    // The log entry carries the last SQL text built and the client code last
                    // processed, which together show where in the run the exception arose.
                    loVelmeRa.WriteToErrorLog("caltradingapprovsal", e.StackTrace, loVelmeRa.gcErrormessage, loVelmeRa.gcFirmnumber, loVelmeRa.gcUserid, lcSql + "  " + lcRowentryerrormessage);                       
                    if (lostreamreader != null)
                        lostreamreader.Close();
                    // The rollback runs only once the transaction has begun, so failures before
                    // the writes have nothing to roll back.
                    if (loTransaction != null)
                        loTransaction.Rollback();
                    // Failures inside the try block close the connection, as the validation paths
                    // do.
                    if (((System.Data.Common.DbConnection)loVelmeRa.gcConn).State == System.Data.ConnectionState.Open)
                    {
                        ((System.Data.Common.DbConnection)loVelmeRa.gcConn).Close();
                    }
                    return false;
                }
            }
        }
    }
}
