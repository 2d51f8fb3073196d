/*
 * Runs xUnit checks against tranpluspos.tranposplus. Most tests fill database tables with SQL,
 * call one job, and compare the rows it returns or leaves behind. The jobs are delivery marking
 * from an XML file, copying expiring futures positions to cash trades, contract details, strike
 * adjustment from two position files, and client lists. Helpers write the input files to the temp
 * folder and wrap the long argument lists of Contractdetails and getClientlisttable, so a test
 * varies only the angle and a few filters. Messages come back through loVelmera.gcErrormessage.
 * Several tests reuse one loVelmera after a failed call and expect a connection error on the next
 * call.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs.
    public class TranposplusTests
    {
        /// <summary>
        /// Writes the text to a file of that name in the temp folder, prefixed "tranposplus_",
        /// replacing any earlier file of that name, and returns the full path. Both
        /// strike-adjustment tests rewrite the same two names with the same content.
        /// </summary>
        static string TempFile(string tcName, string tcText)
        {
            string lcFile = Path.Combine(Path.GetTempPath(), "tranposplus_" + tcName);
            File.WriteAllText(lcFile, tcText);
            return lcFile;
        }

        // A table of string columns written with its schema (as the jobs' XML files are read by DataTable.ReadXml).
        static string XmlFile(string tcName, string tcColumns, params string[] taRows)
        {
            // The table name "Row" becomes the element name of each row in the XML. Every column
            // is added without a type, so all values are strings.
            DataTable loTable = new DataTable("Row");
            foreach (string lcColumn in tcColumns.Split(','))
                loTable.Columns.Add(lcColumn);
            foreach (string lcRow in taRows)
                loTable.Rows.Add(lcRow.Split(','));
            string lcFile = Path.Combine(Path.GetTempPath(), "tranposplus_" + tcName);
            // WriteSchema puts the column definitions ahead of the data, so reading the file back
            // yields the same columns even where a column holds only empty values.
            loTable.WriteXml(lcFile, XmlWriteMode.WriteSchema);
            return lcFile;
        }

        // Three bar codes in the XML: a parent pack (alt 0, default pack 0), a single bar code (alt 0,
        // default pack 1) and an alternate code (prefix + the code padded to 15 behind the alternate digit, first and last character cut); a fourth row is of another sell price.
        [Fact]
        public void UpdatecommoditydeliverymarkingMarksTheRowsOfTheXml()
        {
            Velmera.branomex loVelmera = Db.Login();
            // barinvntry is emptied first, so the checks below see only these four rows. The
            // fourth repeats key B2 with sell price 99, a price that no XML row gives.
            Db.Exec("delete from barinvntry;\n" +
                "insert into barinvntry (firmnumber_str, keyfield_str, parent_str, sellind_num, ship_ind, delivery_rate) values " +
                "('0001', 'P1', 'P1', 10, 'N', 0), ('0001', 'B2', 'PX', 20, 'N', 0), ('0001', 'PF00000000000007', 'PY', 30, 'N', 0), ('0001', 'B2', 'PX', 99, 'N', 0)");
            string lcXml = XmlFile("delivery.xml", "Barcode_str,Firmnumber_str,Alt_Barcode_str,Prefix,DefaultPack_num,Sellprice_lon,Delivery_rate",
                "P1,0001,0,,0,10,1.5", "B2,0001,0,,1,20,2.5", "77,0001,9,PF,0,30,3.5");
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();

            // In RATE mode the rate 0 passed in is not the one written: each row takes the
            // Delivery_rate of its own XML line, as the next checks show.
            Assert.True(loPos.Updatecommoditydeliverymarking(loVelmera, lcXml, 0, "RATE"), loVelmera.gcErrormessage);
            // On success gcErrormessage carries the count of rows marked, with a leading space:
            // three of the four table rows.
            Assert.Equal(" 3", loVelmera.gcErrormessage);
            DataTable loRows = Db.Query("select keyfield_str, sellind_num, ship_ind, delivery_rate from barinvntry order by sellind_num");
            // Ordered by sell price 10, 20, 30, 99. The first three rows are expected with
            // ship_ind "1" and rates 1.5, 2.5 and 3.5. The B2 row priced 99 keeps N and 0 although
            // an XML line names B2, so the sell price takes part in the match.
            Assert.Equal(new[] { "Y1.5", "Y2.5", "Y3.5", "N0" }, loRows.Rows.Cast<DataRow>().Select(r => (Convert.ToString(r["ship_ind"]) == "1" ? "Y" : "N") + Convert.ToDecimal(r["delivery_rate"]).ToString("0.#")).ToArray());

            // BARCODE: one rate for all rows given by the caller
            loVelmera = Db.Login();
            // In barcode mode the caller's rate 4 replaces the per-line rates. Again three rows
            // take it, and the row priced 99 stays out.
            Assert.True(loPos.Updatecommoditydeliverymarking(loVelmera, lcXml, 4, "barcode"), loVelmera.gcErrormessage);
            Assert.Equal(3, Db.Query("select * from barinvntry where delivery_rate = 4").Rows.Count);
        }

        [Fact]
        public void UpdatecommoditydeliverymarkingChecksTheFileAndTheConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login();
            // An empty file name fails before any file is read.
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "", 0, "RATE"));
            Assert.Equal("No file name. Aborting process...", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // A name that does not exist fails, and the path is quoted in the message.
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "/tmp/tranposplus_none.xml", 0, "RATE"));
            Assert.Equal("The file /tmp/tranposplus_none.xml was not found. Aborting process...", loVelmera.gcErrormessage);
            // Reusing the same loVelmera after that failure gives the connection error instead of
            // the file error. Every earlier check here starts from a new loVelmera.
            Assert.False(loPos.Updatecommoditydeliverymarking(loVelmera, "/tmp/tranposplus_none.xml", 0, "RATE"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Futures of NIFTY expiring on the day: client C1 long 15 (two buys, one sell), C2 short 5, C3 flat;
        // an option and a future of another expiry stay out. Adjust factor 2 doubles the quantity, halves the rate.
        [Fact]
        public void CopyTradeFiletoServerCopiesTheExpiringPositionsAsDeliveryTrades()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Both trade tables are emptied. All eight fotrades rows share firm 0001 and
            // settlement 7, so only the scrip, the expiry and the option fields set rows apart.
            Db.Exec("delete from fotrades;\ndelete from cashtrades;\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, brokerage, bfflag) values " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-20', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 10, 100, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-21', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 10, 130, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 120, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C2', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 90, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C3', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 5, 90, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-23', 'C3', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 95, 0, 0), " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-06-27', 22000, 'CE', 'B', 50, 10, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-22', 'C1', 'NIFTY', date '2024-07-25', 0, 'XX', 'B', 50, 10, 0, 0)");
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();

            // The expected values follow from the net position. C1 buys 10 at 100 and 10 at 130
            // and sells 5 at 120: a net 15 worth 2300 - 600 = 1700, or 113.33 a unit. Factor 2
            // gives 30 units at 56.67. C2's short 5 at 90 becomes 10 at 45. C3, bought and sold 5,
            // leaves no row.
            Assert.True(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 2), loVelmera.gcErrormessage);
            Assert.Equal("File Copied successfully.", loVelmera.gcErrormessage);
            DataTable loRows = Db.Query("select clientcode, buysell, tradetype, quantity, marketrate, settlementno from cashtrades order by clientcode");
            // Each copied position is expected with trade type L, the side of the net position,
            // and the scaled quantity and rate.
            Assert.Equal(new[] { "C1 B L 30 56.67", "C2 S L 10 45" }, loRows.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["buysell"] + " " + r["tradetype"] + " " + Convert.ToDecimal(r["quantity"]).ToString("0.##") + " " + Convert.ToDecimal(r["marketrate"]).ToString("0.##")).ToArray());

            // a second run replaces the copied rows; a negative adjust factor is refused by the procedure and rolled back
            Assert.True(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 1), loVelmera.gcErrormessage);
            // With factor 1 the quantities are the plain net ones, 15 and 5. Only two rows exist,
            // so the earlier copy was replaced, not added to.
            Assert.Equal("15 5", string.Join(" ", Db.Query("select quantity from cashtrades order by clientcode").Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0]).ToString("0.##"))));
            Assert.False(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), -1));
            // The procedure's error text is expected verbatim, prefix included.
            Assert.Equal("ORA-ORA-20000: PR_TRANSLASTCALL: adjust factor -1 of NIFTY must not be negative", loVelmera.gcErrormessage);
            // Still the two rows of the factor 1 run: the refused call leaves cashtrades as it
            // was.
            Assert.Equal(2, Db.Query("select * from cashtrades").Rows.Count);
            // the connection is closed now
            Assert.False(loPos.CopyTradeFiletoServer("NIFTY", loVelmera, "NFO", "FO", 7, new DateTime(2024, 6, 27), 1));
            Assert.StartsWith("Error in TRANSPLUSPOS / ", loVelmera.gcErrormessage);
        }

        // Contracts of three clients under the firm's collateral ('CE') location: A1 (margin sell only), B1 (no buy
        // lock), B2 (settled for F&O: left out). The SQL does not link a contract to its security (view_security
        // sp): one security row at a time keeps the rows apart.
        Velmera.branomex ContractSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Every table the contract query reads is emptied and refilled, so each caller starts
            // from the same three contracts. The lov row and the security row take the session's
            // financial year.
            Db.Exec("delete from tranposplus.view_location_firm;\ndelete from tranposplus.view_contract;\ndelete from tranposplus.firm_location;\ndelete from tranposplus.view_client;\n" +
                "delete from tranposplus.view_client_location_contract;\ndelete from tranposplus.view_family;\ndelete from tranposplus.view_lov;\ndelete from tranposplus.view_security;\n" +
                "delete from tranposplus.client_location_contract__c;\ndelete from tranposplus.instrument_type__c;\ndelete from tranposplus.view_client_location_limits;\ndelete from lov;\ndelete from suspense;\n" +
                "insert into tranposplus.view_location_firm values (1, 'Firm one');\n" +
                "insert into tranposplus.view_client_location_contract values (1, 'MAIN', 'CE', date '2024-01-01', null);\n" +
                "insert into tranposplus.client_location_contract__c values (1, 'MAIN', 'CE');\n" +
                "insert into tranposplus.instrument_type__c values (1, 'EQ'), (1, 'FUT');\n" +
                "insert into tranposplus.firm_location (firm_id, fcbranchcode, fnquantity, fncompanycode, fnbranchho) values ('F1', 'BR1', 0, 'CO1', 'HO1'), ('F1', 'MAIN', 40, 'CO0', 'HO1');\n" +
                "insert into tranposplus.view_family values ('F01', 'Family one', 'PA1'), ('F02', 'Family two', 'PB1');\n" +
                "insert into tranposplus.view_lov values ('ORD1', 'NORMAL');\n" +
                "insert into lov values ('ORDERTYPE', 'ORD1', 1, " + loVelmera.gnFinancialyear + ", 'E');\n" +
                "insert into tranposplus.view_client values ('A1', 'Client A', 'FA1', 'CPMF01', 'N', '1', 'Y', 'Y'), ('B1', 'Client B', 'FB1', 'CPMF02', null, '0', 'N', 'N'), ('B2', 'Client C', 'FB2', 'CPMF02', 'Y', '1', 'N', 'N');\n" +
                "insert into tranposplus.view_client_location_limits values ('A1', 'M', 'Y'), ('B1', 'M', 'Y'), ('B2', 'M', 'Y');\n" +
                "insert into tranposplus.view_security (fcfirmnumber, fnyear, fcinstrcode, fcclasscode, fc_instrument_type__c, fcupdownpercent, fncircuitlower__c, fccircuitlower__c, fcindexvalue) values " +
                "(1, " + loVelmera.gnFinancialyear + ", 'INFY', 'C', 'EQ', 0, 0, 0, 0);\n" +
                "insert into suspense values ('NIFTYFUT', date '2024-06-01', date '2024-06-30');\n" +
                "insert into tranposplus.view_contract (fcfirmnumber, fcfirmcode, fcbranchcode, fcmainclient, fcfilenumber, fdcontractdate, fccontractno, fcshare, fcexchcode, fnquantity, fnquantityorg, fnrateperunit, frpremium, fddeliverydate, fcrus_leg_lock) values " +
                "(1, 'F1', 'BR1', 'MAIN', 'FA1', date '2024-06-10', 'CN00000001ORD1', 'INFY', 'NSE', 100, 100, 1500, 0, date '2024-06-12', 'N'), " +
                "(1, 'F1', 'BR1', 'MAIN', 'FB1', date '2024-06-11', 'CN00000002ORD1', 'NIFTYFUT', 'NSE', 50, 50, 120, 7.5, date '2024-06-27', 'N'), " +
                "(1, 'F1', 'BR1', 'MAIN', 'FB2', date '2024-06-11', 'CN00000003ORD1', 'NIFTYFUT', 'NSE', 70, 70, 120, 7.5, date '2024-06-27', 'N')");
            return loVelmera;
        }

        /// <summary>
        /// Fixes every argument of Contractdetails except the angle and the client range. It asks
        /// for contracts up to a cut-off contract date, on exchange NSE, with a lower bound on the
        /// delivery date, and passes the session fourth.
        /// </summary>
        static DataTable Contracts(Velmera.branomex loVelmera, int tnAngleselection, string tcStartclientcode = "", string tcEndclientcode = "")
        {
            return new tranpluspos.tranposplus().Contractdetails(tnAngleselection, "", " and lc.fdcontractdate <= date '2024-06-28'", loVelmera, tcStartclientcode, tcEndclientcode, "", "", "lc.fcexchcode = 'NSE'", "lc.fddeliverydate >= date '2024-06-01'");
        }

        [Fact]
        public void ContractdetailsOfTheCollateralLocation()
        {
            Velmera.branomex loVelmera = ContractSetup();
            DataTable loTable = Contracts(loVelmera, 1);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // A1 margin sell only: 100 less the main client's 40
            Assert.Equal(new[] { "A1 INFY 60 1500 Family one NORMAL", "B1 NIFTYFUT 50 120 Family two NORMAL" }, loTable.Rows.Cast<DataRow>().Select(r => r["fcclientcode"] + " " + r["fcshare"] + " " + Convert.ToDecimal(r["fnquantityavail"]).ToString("0.##") + " " + Convert.ToDecimal(r["fnrateperunit"]).ToString("0.##") + " " + r["fcfamilyname"] + " " + r["fcsettlementtype"]).OrderBy(x => x).ToArray());
            // The range B1 to B9 keeps B1 and drops A1. B2 stays out for its F&O settlement.
            loTable = Contracts(loVelmera, 1, "B1", "B9");
            Assert.Equal("B1", Convert.ToString(loTable.Rows.Cast<DataRow>().Single()["fcclientcode"]));
        }

        // Angles 5/6/7 take F&O securities and the clients with the buy lock of an order type of the list;
        // 6 leaves out suspended instruments, 7 takes only them. The future has a 5% band and a lower circuit of 95.5.
        [Fact]
        public void ContractdetailsOfFuturesBySuspension()
        {
            Velmera.branomex loVelmera = ContractSetup();
            // The one security row becomes the future: index value 100, a 5% band and a lower
            // circuit of 95.5.
            Db.Exec("update tranposplus.view_security set fcinstrcode = 'NIFTYFUT', fcclasscode = 'F', fc_instrument_type__c = 'FUT', fcupdownpercent = 5, fncircuitlower__c = 95.5, fccircuitlower__c = 95.5, fcindexvalue = 100");
            // Angle 6 drops suspended instruments. The only security is the suspended future, so
            // no row is left and the call returns null with that message.
            Assert.Null(Contracts(loVelmera, 6));
            Assert.Equal("No contract pending for delivery against cash settlement further!", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // Angle 7 takes only suspended instruments, and A1, the one client with the buy lock,
            // is the single row.
            DataTable loTable = Contracts(loVelmera, 7);
            DataRow loRow = loTable.Rows.Cast<DataRow>().Single();
            // Expected values: rate per unit 95.50 and lower circuit 95.5; upper circuit 105.00,
            // the index value 100 raised by the 5% band; order rate zero.
            Assert.Equal("A1 95.50 95.5 105.00 0.0000", loRow["fcclientcode"] + " " + loRow["fnrateperunit"] + " " + Convert.ToDecimal(loRow["lowcircuit"]).ToString("0.##") + " " + loRow["upcircuit"] + " " + loRow["fnorderrate"] + "");
            // Angle 5, without the suspension condition, also yields that single row.
            Assert.Single(Contracts(loVelmera, 5).Rows);
        }

        // A sub-HO login "F01" with families FAM1 and FAM2 (branches 01 and 02): the family conditions are joined by " or ".
        [Fact]
        public void ContractdetailsOfASubHoFamilyLogin()
        {
            ContractSetup();
            // BR1, the branch of all three contracts, is moved under HO 02 and family FAM2. The
            // login rows make user key datum on branch 01 a sub-HO login with the family filter on
            // and filter codes FAM1 and FAM2.
            Db.Exec("update tranposplus.firm_location set fnbranchho = '02', fnfamily = 'FAM2' where fcbranchcode = 'BR1';\ndelete from dt_branchlogin;\ndelete from dt_loginfilter;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1'), ('0001', 'datum', 'FAM2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'CL1', '01', 'FAM1'), ('0001', 202400, 'CL2', '02', 'FAM2');");
            Velmera.branomex loVelmera = Db.Login("F01", true);
            // The login rows and the user rows of year 202400 are deleted again before
            // Contractdetails runs, so the query runs without them.
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_i_usermaster where finyear = 202400;");
            DataTable loTable = Contracts(loVelmera, 1);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The same two contracts as in the collateral test come back under this login.
            Assert.Equal(new[] { "A1", "B1" }, Db.Col(loTable, "fcclientcode").OrderBy(x => x).ToArray());
        }

        [Fact]
        public void ContractdetailsNeedsTheContractFilterAndAConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Only the third argument differs from the Contracts helper; it is empty here. The
            // call returns null, and the message names tcContractsettlementfilter.
            Assert.Null(new tranpluspos.tranposplus().Contractdetails(1, "", "", loVelmera, "", "", "", "", "1=1", "1=1"));
            Assert.Equal("tcContractsettlementfilter is null!", loVelmera.gcErrormessage);
            // The message is cleared, so the next check sees only what the second call writes.
            loVelmera.gcErrormessage = "";
            // The same loVelmera, reused after the failed call, now fails for the connection.
            Assert.Null(Contracts(loVelmera, 1));
            Assert.Equal("Connection Failure!", loVelmera.gcErrormessage);
        }

        // Existing positions of NIFTY futures (C1 long 10, C2 short 5, closing rate 200) and the adjusted ones after a
        // 1:1 bonus (opening rate 100, same value): adjust factor 200 / 100 = 2, with which the expiring futures
        // positions are copied to the cash trades (CopyTradeFiletoServer). A third row (BANKNIFTY) is unchanged.
        static readonly string[] Existing = { "2024-06-27,C,C1,BR1,FO,FUTIDXNIFTY,0,XX,NIFTY,10,1,0,0,0,10,2000,200,2000,0,0,1900,190",
            "2024-06-27,C,C2,BR1,FO,FUTIDXNIFTY,0,XX,NIFTY,-5,1,0,0,0,-5,-1000,200,-1000,0,0,-950,190",
            "2024-06-27,C,C1,BR1,FO,FUTIDXBANK,0,XX,BANKNIFTY,2,1,0,0,0,2,800,400,800,0,0,800,400" };
        /// <summary>
        /// The adjusted lines carry 24 fields against the existing lines' 22. For NIFTY the
        /// quantity doubles (10 to 20, -5 to -10) and the rate halves (200 to 100). BANKNIFTY keeps
        /// 2 at 400.
        /// </summary>
        static readonly string[] Adjusted = { "2024-06-27,C,C1,BR1,FO,FUTIDXNIFTY,0,XX,NIFTY,10,1,0,0,0,20,2000,100,2000,5,1.5,2000,100,A,B",
            "2024-06-27,C,C2,BR1,FO,FUTIDXNIFTY,0,XX,NIFTY,-5,1,0,0,0,-10,-1000,100,-1000,0,0,-1000,100,A,B",
            "2024-06-27,C,C1,BR1,FO,FUTIDXBANK,0,XX,BANKNIFTY,2,1,0,0,0,2,800,400,800,0,0,800,400,A,B" };

        [Fact]
        public void AutoStrikemodificationFindsTheAdjustFactorAndCopiesThePositions()
        {
            Velmera.branomex loVelmera = Db.Login();
            // fotrades holds the futures that C1 bought (10) and C2 sold (5) at 200, expiring on
            // the file date. The copy step turns these into cash trades.
            Db.Exec("delete from commpsdata;\ndelete from fotrades;\ndelete from cashtrades;\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, expirydate, strikeprice, optiontype, buysell, quantity, marketrate, brokerage, bfflag) values " +
                "('0001', 'NFO', 'FO', 7, date '2024-06-20', 'C1', 'NIFTY', date '2024-06-27', 0, 'XX', 'B', 10, 200, 0, 0), ('0001', 'NFO', 'FO', 7, date '2024-06-20', 'C2', 'NIFTY', date '2024-06-27', 0, 'XX', 'S', 5, 200, 0, 0)");
            string lcExisting = TempFile("existpos.csv", string.Join("\n", Existing) + "\n"), lcAdjusted = TempFile("adjpos.csv", string.Join("\n", Adjusted) + "\n");
            DataTable loPositions;

            // A new AldeRia.branomex is passed. The positions read from the two files come back
            // through loPositions.
            Assert.True(new tranpluspos.tranposplus().AutoStrikemodification(loVelmera, new DateTime(2024, 6, 27), lcExisting, lcAdjusted, new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions), loVelmera.gcErrormessage);
            // The message gives the count of position rows handled, one for each line of either
            // file.
            Assert.Equal("3", loVelmera.gcErrormessage);
            // The NIFTY rows get factor 2 and opening rate 100. C1's development value 5 is the
            // nineteenth field of its adjusted line. BANKNIFTY, rated 400 in both files, is
            // expected with factor 0.
            Assert.Equal(new[] { "C1 NIFTY 2 100 5", "C2 NIFTY 2 100 0", "C1 BANKNIFTY 0 400 0" }, loPositions.Rows.Cast<DataRow>().Select(r => r["partycode"] + " " + r["symbol"] + " " + Convert.ToDecimal(r["adjustfactor"]).ToString("0.##") + " " + Convert.ToDecimal(r["openingrate"]).ToString("0.##") + " " + Convert.ToDecimal(r["developmentvalue"]).ToString("0.##")).ToArray());
            // Copied with factor 2: C1's 10 at 200 becomes 20 at 100, and C2's 5 at 200 becomes 10
            // at 100.
            Assert.Equal(new[] { "C1 B 20 100", "C2 S 10 100" }, Db.Query("select clientcode, buysell, quantity, marketrate from cashtrades order by clientcode").Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + Convert.ToDecimal(r[2]).ToString("0.##") + " " + Convert.ToDecimal(r[3]).ToString("0.##")).ToArray());
        }

        [Fact]
        public void AutoStrikemodificationChecksTheFiles()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            DataTable loPositions;
            string lcExisting = TempFile("existpos.csv", string.Join("\n", Existing) + "\n"), lcAdjusted = TempFile("adjpos.csv", string.Join("\n", Adjusted) + "\n");
            Velmera.branomex loVelmera = Db.Login();
            Assert.False(loPos.AutoStrikemodification(loVelmera, new DateTime(2024, 6, 27), "", lcAdjusted, new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions));
            // The empty name is placed in the message, hence the two spaces.
            Assert.Equal("Existing position file  not given. Aborting process...", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.False(loPos.AutoStrikemodification(loVelmera, new DateTime(2024, 6, 27), lcExisting, "/tmp/tranposplus_none.csv", new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions));
            Assert.Equal("Adjusted position file /tmp/tranposplus_none.csv was not found. Aborting process...", loVelmera.gcErrormessage);
            // a file of another day; an adjusted file of 22 fields
            loVelmera = Db.Login();
            // The run date is the next day while the files hold the earlier one, so the date check
            // fails.
            Assert.False(loPos.AutoStrikemodification(loVelmera, new DateTime(2024, 6, 28), lcExisting, lcAdjusted, new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions));
            Assert.StartsWith("Position file of exchange NFO has a different Date.", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // Passing the existing file as the adjusted one gives 22 fields where the adjusted
            // file has 24.
            Assert.False(loPos.AutoStrikemodification(loVelmera, new DateTime(2024, 6, 27), lcExisting, lcExisting, new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions));
            Assert.Equal("Position file of exchange NFO file structure not valid.", loVelmera.gcErrormessage);
            // Reusing the loVelmera of the failed call gives the closed-connection message even
            // with valid files.
            Assert.False(loPos.AutoStrikemodification(loVelmera, new DateTime(2024, 6, 27), lcExisting, lcAdjusted, new AldeRia.branomex(), "NIFTY", "NFO", "FO", 7, out loPositions));
            Assert.Equal("The connection is not open", loVelmera.gcErrormessage);
        }

        // Clients C1 (cash and F&O trades), C2 (cash), C3 (F&O, in a closed settlement), C4 (no trades) of the year.
        Velmera.branomex ClientlistSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Four active clients go into dt_i_usermaster, and C2 has no dealer. settlementmaster
            // opens cash settlement 101 and F&O 201, and closes F&O 200, which holds C3's only
            // trade. C4 has no trades.
            Db.Exec("delete from dt_i_usermaster;\ndelete from cashtrades;\ndelete from fotrades;\ndelete from settlementmaster;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, clienttype, familycode, dealercode, activeflag, subfamilycode) values " +
                "('0001', 202425, 'C1', 'Zeta', 'B1', 'I', 'F1', 'D1', 'Y', 'S1'), ('0001', 202425, 'C2', 'Alpha', 'B1', 'I', 'F1', null, 'Y', 'S1'), ('0001', 202425, 'C3', 'Beta', 'B2', 'I', 'F2', 'D2', 'Y', 'S2'), ('0001', 202425, 'C4', 'Gamma', 'B2', 'I', 'F2', 'D2', 'Y', 'S2');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, closeflag, status) values ('0001', " + loVelmera.gnFinancialyear + ", 'NSE', '1', 101, 0, 'O'), ('0001', " + loVelmera.gnFinancialyear + ", 'NFO', 'F', 201, 0, 'O'), ('0001', " + loVelmera.gnFinancialyear + ", 'NFO', 'F', 200, 1, 'C');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
                "('0001', 'NSE', '1', 101, date '2024-06-27', 'C1', 'INFY', 'B', 10, 1500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C1', 'TCS', 'B', 5, 3500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C2', 'INFY', 'S', 3, 1500);\n" +
                "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate, bfflag) values " +
                "('0001', 'NFO', 'F', 201, date '2024-06-27', 'C1', 'NIFTY', 'B', 50, 100, 0), ('0001', 'NFO', 'F', 200, date '2024-06-20', 'C3', 'NIFTY', 'S', 50, 100, 0)");
            return loVelmera;
        }

        /// <summary>
        /// Wraps getClientlisttable with a cash filter on settlement 101 and an F&amp;O filter on
        /// exchange NFO. A test passes an empty string to drop either one. The evaluation date is
        /// the trade day of the setup.
        /// </summary>
        static DataTable Clients(Velmera.branomex loVelmera, int tnAngleselection, string tcOrder = "CODE", string tcClientfilter = "", string tcCash = " and ct.settlementno = 101", string tcFo = " and ft.exchange = 'NFO'")
        {
            return new tranpluspos.tranposplus().getClientlisttable(tnAngleselection, 1, "", tcOrder, tcCash, tcFo, "", loVelmera, "", "", "", "", tcClientfilter, 0, 0, "", 0, new DateTime(2024, 6, 27));
        }

        /// <summary>
        /// Joins the named columns of each row, trimmed, with single spaces. A null column gives an
        /// empty string, which leaves a double space, as in "C2  CASH".
        /// </summary>
        static string[] Rows(DataTable loTable, params string[] taColumns)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", taColumns.Select(c => Convert.ToString(r[c]).Trim()))).ToArray();
        }

        [Fact]
        public void GetClientlisttableOfTheClientsWithTrades()
        {
            Velmera.branomex loVelmera = ClientlistSetup();
            DataTable loTable = Clients(loVelmera, 1);
            // On success gcErrormessage reports the row count: C1 once per segment, C2 cash, C3
            // F&O, and nothing for C4.
            Assert.Equal("No of Records : 4", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1 Zeta CASH", "C1 Zeta FO", "C2 Alpha CASH", "C3 Beta FO" }, Rows(loTable, "clientcode", "clientname", "segment").OrderBy(x => x).ToArray());
            // Unsorted, the rows come in code order, with C1's two segments together.
            Assert.Equal(new[] { "C1", "C1", "C2", "C3" }, Rows(loTable, "clientcode"));
            // by name, a client list ("?~" between the codes), angle 4 (family, subfamily and dealer needed), the clients only (3), F&O clients (6)
            Assert.Equal(new[] { "C2", "C3", "C1", "C1" }, Rows(Clients(loVelmera, 1, "NAME"), "clientcode"));
            // Only the two listed codes remain, each in its one segment.
            Assert.Equal(new[] { "C2 CASH", "C3 FO" }, Rows(Clients(loVelmera, 1, "CODE", "C2?~C3"), "clientcode", "segment"));
            // Angle 4 leaves out C2, whose dealer code is null.
            Assert.Equal(new[] { "C1 CASH", "C1 FO", "C3 FO" }, Rows(Clients(loVelmera, 4), "clientcode", "segment").OrderBy(x => x).ToArray());
            // Angle 3 gives one row per client with trades, so C1 appears once.
            Assert.Equal(new[] { "C1 Zeta", "C2 Alpha", "C3 Beta" }, Rows(Clients(loVelmera, 3), "clientcode", "clientname"));
            // Angle 6 keeps the clients with F&O trades. C3 is in, although its settlement is
            // closed.
            Assert.Equal(new[] { "C1", "C3" }, Rows(Clients(loVelmera, 6), "clientcode"));
            // angle 2: the client master by segment, the filters on the clients (no cash filter: all active clients)
            Assert.Equal(new[] { "C1 D1 CASH", "C2  CASH", "C3 D2 CASH", "C3 D2 FO", "C4 D2 CASH", "C4 D2 FO" }, Rows(Clients(loVelmera, 2, "CODE", "", "", " and a.branchid = 'B2'"), "clientcode", "dealercode", "segment").OrderBy(x => x).ToArray());
        }

        // Angles 7/8/9: trades of the open settlements of the year only (C3's F&O settlement is closed); 9 with a dealer,
        // 8 of active clients, here of codes C2 to C3 and names A to B.
        [Fact]
        public void GetClientlisttableOfTheOpenSettlements()
        {
            Velmera.branomex loVelmera = ClientlistSetup();
            // Angle 7 drops C3, whose F&O trade is in closed settlement 200, so only settlements
            // 101 and 201 appear.
            Assert.Equal(new[] { "C1 CASH 101", "C1 FO 201", "C2 CASH 101" }, Rows(Clients(loVelmera, 7), "clientcode", "segment", "settlementno").OrderBy(x => x).ToArray());
            // Angle 9 also needs a dealer, which drops C2.
            Assert.Equal(new[] { "C1 CASH 101", "C1 FO 201" }, Rows(Clients(loVelmera, 9), "clientcode", "segment", "settlementno").OrderBy(x => x).ToArray());
            // Angle 8 with codes C2 to C3 and names A to B keeps C2 (Alpha). C3 is out: its trade
            // is in the closed settlement and its name Beta sorts after B.
            Assert.Equal(new[] { "C2 CASH 101" }, Rows(new tranpluspos.tranposplus().getClientlisttable(8, 1, "", "NAME", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera, "C2", "C3", "A", "B", "", 0, 0, "", 0, new DateTime(2024, 6, 27)), "clientcode", "segment", "settlementno"));
            // a name range that ends at a name with an apostrophe
            Assert.Equal(new[] { "C2 CASH 101" }, Rows(new tranpluspos.tranposplus().getClientlisttable(8, 1, "", "NAME", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera, "C2", "C3", "A", "B'Souza", "", 0, 0, "", 0, new DateTime(2024, 6, 27)), "clientcode", "segment", "settlementno"));
        }

        [Fact]
        public void GetClientlisttableNeedsASettlementFilterAndAConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            // With both settlement filters empty, the call returns null and asks for settlements
            // to be chosen.
            Assert.Null(Clients(loVelmera, 1, "CODE", "", "", ""));
            Assert.Equal("Select the cash or F&O settlements first", loVelmera.gcErrormessage);
            // The same loVelmera, now with valid filters, reports the connection error.
            Assert.Null(Clients(loVelmera, 1));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Angle 2 for a sub-head-office login of more than 75 branches reads the user's branches from usersecurity;
        // the failed bills alone, the bounced contracts and their merged forms run (TurnoverrefundPrevyearClientlistTests,
        // ClientlisttableBouncedTests, TranposplusMergedClientlistTests).
        [Fact]
        public void GetClientlisttableOfTheUsersBranches()
        {
            Velmera.branomex loVelmera = ClientlistSetup();
            // The user has branch B2 under firm 0001 and B1 under firm 0002. Only B2's clients C3
            // and C4 are expected, so the other firm's row does not count.
            Db.Exec("delete from usersecurity;\ninsert into usersecurity (firmnumber, userid, branchcode) values ('0001', '" + loVelmera.gcUserid + "', 'B2'), ('0002', '" + loVelmera.gcUserid + "', 'B1')");
            // The session becomes a sub-HO login that is not an individual login, with branch id
            // C01.
            loVelmera.gcBranchid = "C01";
            loVelmera.gnSubho = 1;
            loVelmera.gnIndividuallogin = 0;
            // The list B1 to B80 includes both B1 and B2, yet only B2's clients come back. So the
            // branches come from usersecurity here, not from this list.
            loVelmera.gaSubbranchho = Enumerable.Range(1, 80).Select(n => "B" + n).ToArray();
            DataTable loTable = Clients(loVelmera, 2, "CODE", "", "", " and 1 = 1");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C3 CASH", "C3 FO", "C4 CASH", "C4 FO" }, Rows(loTable, "clientcode", "segment").OrderBy(x => x).ToArray());
        }
    }
}
