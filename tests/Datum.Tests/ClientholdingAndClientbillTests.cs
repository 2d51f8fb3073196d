/*
 * Tests the client holding, pledge and client bill reports against rows written straight into the
 * test database. Each test logs in with Db.Login, refills the tables with Db.Exec, calls the
 * report and compares trimmed key columns and amounts. The report methods return null on failure
 * and leave either a record count or the error text in the session's gcErrormessage, so each call
 * gets a fresh session and the message is asserted beside the table. HoldingSetup and BillSetup
 * both start from the Settlements rows, in which only settlements 101 and 201 are open on 28 June.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // The smaller report classes: Clientholding.Clientholding and Clientbill.Clientbill,
    // both on the settlements open on the day (getSettlementmaster angle 9) and the client list.
    public class ClientholdingAndClientbillTests
    {
        /// <summary>
        /// Jun28 is the report day: settlements 101 and 201 are open then, while 100 (status C) is
        /// not. Jun01 to Jun30 is the pledge date range, which leaves out the demat row of 7 July.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun28 = new DateTime(2024, 6, 28), Jun30 = new DateTime(2024, 6, 30);

        /// <summary>
        /// Renders each row as two trimmed column values joined by "|", in the table's row order;
        /// Convert.ToString gives "" for DBNull, so an empty column shows as nothing beside the
        /// bar.
        /// </summary>
        static string[] Keys(DataTable loTable, string tcFirst, string tcSecond)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcFirst]).Trim() + "|" + Convert.ToString(r[tcSecond]).Trim()).ToArray();
        }

        // Settlements of firm 0001 on 28 June 2024: NSE cash 101 and NSE F&O 201 open, NSE 100 paid out;
        // client C1 active, C2 inactive.
        const string Settlements = "delete from settlementmaster;\ndelete from clientmst;\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
            "('0001', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), ('0001', 2024, 'NSE', 'F', 201, 'FO', date '2024-06-01', date '2024-06-27', date '2024-06-30', 0, 'O'), " +
            "('0001', 2024, 'NSE', '1', 100, 'CSH', date '2024-06-17', date '2024-06-21', date '2024-06-25', 0, 'C');\n" +
            "insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cststatus) values ('0001', 2024, 'C1', 'Alpha', 'B1', 'A'), ('0001', 2024, 'C2', 'Beta', 'B1', 'I'), ('0001', 2024, 'C3', 'Gamma', 'B1', 'A');\n";

        // Carried holdings of C1 (INE1 in 101, INE2 in 201, INE3 in the paid-out 100) and C3 (INE1 in 101).
        static Velmera.branomex HoldingSetup()
        {
            // Logs in before the rows are written and hands this same session back, so the test's
            // first report call runs on it.
            Velmera.branomex loVelmera = Db.Login();
            // Rates of 28 June exist only for INE1 (12) and INE2 (5); INE3 has no rate, and its
            // holding lies in the paid-out settlement 100.
            Db.Exec(Settlements + "delete from dpmch;\ndelete from isindetail;\ndelete from dptrx;\ndelete from dpbeneficiary;\ndelete from dprates;\n" +
                "insert into dpmch (mch_firmnumber, mch_clientcode, clientcode, mch_clientname, mch_isin, mch_branch, mch_region, mch_zone, mch_trx_date, mch_dpid, mch_quantity, mch_exchange, mch_booktype, mch_settlementno) values " +
                "('0001', 'C1', 'C1', 'Alpha', 'INE1', 'B1', 'R1', 'Z1', date '2024-06-25', 'IN30', 100, 'NSE', '1', 101), ('0001', 'C1', 'C1', 'Alpha', 'INE2', 'B1', 'R1', 'Z1', date '2024-06-20', 'IN30', 40, 'NSE', 'F', 201), " +
                "('0001', 'C1', 'C1', 'Alpha', 'INE3', 'B1', 'R1', 'Z1', date '2024-06-18', 'IN30', 7, 'NSE', '1', 100), ('0001', 'C3', 'C3', 'Gamma', 'INE1', 'B1', 'R1', 'Z1', date '2024-06-25', 'IN30', 20, 'NSE', '1', 101);\n" +
                "insert into isindetail values ('0001', 'INE1', '500001', 'Isin one'), ('0001', 'INE2', '500002', 'Isin two'), ('0001', 'INE3', '500003', 'Isin three');\n" +
                "insert into dprates values ('0001', 'INE1', date '2024-06-28', 12), ('0001', 'INE2', date '2024-06-28', 5)");
            return loVelmera;
        }

        [Fact]
        public void ClientholdingInTheOpenSettlements()
        {
            Velmera.branomex loVelmera = HoldingSetup();
            Clientholding.Clientholding loHolding = new Clientholding.Clientholding();
            // Mode 0 with client C1 and 1 for all exchanges lists only C1's holdings in the open
            // settlements, so INE3 (settlement 100) and C3's INE1 are left out.
            DataTable loRows = loHolding.getclientholding(Jun28, loVelmera, new AldeRia.branomex(), 0, "C1", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // On success the message carries the row count after "Clarify - ".
            Assert.Equal("Clarify - Total no of rows retrieved 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|INE1", "C1|INE2" }, Keys(loRows, "clientcode", "isin"));
            // holdingvalue is quantity times the day's rate: 100 × 12 = 1200 for INE1 and 40 × 5 =
            // 200 for INE2.
            Assert.Equal(new[] { 1200m, 200m }, loRows.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["holdingvalue"])).ToArray());

            loVelmera = Db.Login();
            // Mode 1 takes every client, so C3's INE1 in 101 follows C1's two rows in this order.
            loRows = loHolding.getclientholding(Jun28, loVelmera, new AldeRia.branomex(), 1, "", 1, "");
            Assert.Equal(new[] { "C1|INE1", "C1|INE2", "C3|INE1" }, Keys(loRows, "clientcode", "isin"));

            // one exchange: getDematholding's own exchange filter ("((NVL(isd_icode,MCH_ISIN) in ( NSE')") is malformed SQL
            loVelmera = Db.Login();
            // With a single exchange (0, "NSE") the call is expected to return null, with the
            // database's error text after "Clarify - " in the message.
            Assert.Null(loHolding.getclientholding(Jun28, loVelmera, new AldeRia.branomex(), 1, "", 0, "NSE"));
            Assert.StartsWith("Clarify - ORA-00900: syntax error", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ClientholdingRejectsAnInactiveClientAndADayWithoutSettlements()
        {
            Velmera.branomex loVelmera = HoldingSetup();
            Clientholding.Clientholding loHolding = new Clientholding.Clientholding();
            // C2's clientmst status is I, so the call returns null and the message names the
            // client.
            Assert.Null(loHolding.getclientholding(Jun28, loVelmera, new AldeRia.branomex(), 0, "C2", 1, ""));
            Assert.Equal("Client : C2 not Active!.", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // On 2 May no settlement is open; the message shows that day as month/day/year,
            // 05/02/2024.
            Assert.Null(loHolding.getclientholding(new DateTime(2024, 5, 2), loVelmera, new AldeRia.branomex(), 1, "", 1, ""));
            Assert.Equal("Settlement dates starting from and greater than 05/02/2024", loVelmera.gcErrormessage);

            // With the session's connection closed beforehand, getclPledgedata returns null with
            // error 99 in the message.
            loVelmera.gcConn.Close();
            Assert.Null(loHolding.getclPledgedata(loVelmera, Jun01, Jun30, new AldeRia.branomex(), 1, "", 1, ""));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ClientPledgedataOfTheDematTransactions()
        {
            Velmera.branomex loVelmera = Db.Login();
            // C1 has INE1 demat rows of 10 and 5 on 5 June, 9 on 7 June with 2 in the sixth
            // column, and 4 on 7 July; C3 has 7 on 7 June; smstran and fmsmsdetails add C1's SMS
            // data.
            Db.Exec(Settlements + "delete from afacmst; delete from isinmst; delete from anxproducttype; delete from dptran; delete from branchmst; delete from regionmst; delete from zonemst;\n" +
                "delete from smstran; delete from anxmktgroup; delete from anxmktstruct; delete from anxrelationdetails; delete from aspuser; delete from fmsmsdetails;\n" +
                "insert into afacmst (firmnumber, acno, dpid, branchcode, regioncode, zonecode, marketerid, trantype) values ('0001', 'C1', 'IN300', 'B1', 'R1', 'Z1', 'M1', 0), ('0001', 'C3', 'IN300', 'B1', 'R1', 'Z1', 'M1', 0);\n" +
                "insert into isinmst values ('INE1', 'Isin one', 'NSE'); insert into anxproducttype values ('NSE', 'Equity');\n" +
                "insert into dptran values ('0001', 'C1', 'INE1', 'IN300', 10, 0, '2024-06-05 10:00', date '2024-06-05'), ('0001', 'C1', 'INE1', 'IN300', 5, 0, '2024-06-05 10:00', date '2024-06-05'), " +
                "('0001', 'C3', 'INE1', 'IN300', 7, 0, '2024-06-07 10:00', date '2024-06-07'), ('0001', 'C1', 'INE1', 'IN300', 9, 2, '2024-06-07 10:00', date '2024-06-07'), ('0001', 'C1', 'INE1', 'IN300', 4, 0, '2024-07-07 10:00', date '2024-07-07');\n" +
                "insert into branchmst values ('B1', 'Branch one'); insert into regionmst values ('R1', 'Region one'); insert into zonemst values ('Z1', 'Zone one');\n" +
                "insert into smstran values ('P1', 'SMS one', 'N', '2024-06-06 09:00', 'Y', 1, 'Sent', 0);\n" +
                "insert into anxmktgroup values ('M1', 'G'); insert into anxmktstruct values ('M1', 'S'); insert into anxrelationdetails values ('M1', 'R'); insert into aspuser values ('M1', 'U');\n" +
                "insert into fmsmsdetails values ('0001', 'C1', 15, date '2024-06-06')");
            DataTable loRows = new Clientholding.Clientholding().getclPledgedata(loVelmera, Jun01, Jun30, new AldeRia.branomex(), 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // The count covers the demat rows and the SMS row together.
            Assert.Equal("Total No. of Records=3", loVelmera.gcErrormessage);
            // DEMAT|15 is C1's 10 + 5 of 5 June; neither the 9 with 2 in the sixth column nor the
            // 4 of 7 July is in it. The SMS row shows quantity 0, and C3's demat row shows 7.
            Assert.Equal(new[] { "DEMAT|15", "SMS|0", "DEMAT|7" }, Keys(loRows, "typeoftranasction", "quantity"));
            Assert.Equal(new[] { "C1", "C1", "C3" }, loRows.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["acno"])).ToArray());

            loVelmera = Db.Login();
            // Mode 0 with C1 keeps C1's demat and SMS rows and drops C3's.
            loRows = new Clientholding.Clientholding().getclPledgedata(loVelmera, Jun01, Jun30, new AldeRia.branomex(), 0, "C1", 1, "");
            Assert.Equal(new[] { "DEMAT|C1", "SMS|C1" }, Keys(loRows, "typeoftranasction", "acno"));
        }

        // Bills of C1 and C2 in the open NSE settlement 101 (and C1's in the paid-out 100); their ledger up to 28 June.
        static Velmera.branomex BillSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Up to 28 June, C1's ledger holds 500 debit and 100 credit and C2's holds 200 credit;
            // these become the bills' opening balances.
            Db.Exec(Settlements + "delete from bills;\ndelete from acmaster;\ndelete from ledger;\ndelete from companydetails;\n" +
                "insert into bills (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billno, billdate, duedate, billamount) values " +
                "('0001', 2024, 'NSE', '1', 101, 'C1', 1, date '2024-06-28', date '2024-07-01', 1000), ('0001', 2024, 'NSE', '1', 101, 'C2', 2, date '2024-06-28', date '2024-07-01', -500), " +
                "('0001', 2024, 'NSE', '1', 100, 'C1', 3, date '2024-06-21', date '2024-06-25', 200);\n" +
                "insert into acmaster (firmnumber, accode, acname, email, active) values ('0001', 'C1', 'Alpha', 'a@x.in', 'Y'), ('0001', 'C2', 'Beta', 'b@x.in', 'Y');\n" +
                "insert into ledger (firmnumber, accode, voucherdate, debit, credit) values ('0001', 'C1', date '2024-06-20', 500, 0), ('0001', 'C1', date '2024-06-25', 0, 100), ('0001', 'C2', date '2024-06-20', 0, 200)");
            return loVelmera;
        }

        [Fact]
        public void ClientbillOfTheOpenSettlements()
        {
            Velmera.branomex loVelmera = BillSetup();
            Clientbill.Clientbill loBill = new Clientbill.Clientbill();
            // Only C1's bill of the open settlement 101 is listed, not bill 3 of the paid-out 100;
            // recordno shows 101, the settlement number.
            DataTable loRows = loBill.getclientbill(Jun28, loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 0, "C1", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|101" }, Keys(loRows, "clientcode", "recordno"));
            // openingdebit is the ledger net before the bill: 500 debit − 100 credit = 400.
            Assert.Equal(new[] { 400m }, loRows.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["openingdebit"])).ToArray());

            loVelmera = Db.Login();
            loRows = loBill.getclientbill(Jun28, loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 1, "", 1, "");
            Assert.Equal(new[] { "C1|101", "C2|101" }, Keys(loRows, "clientcode", "recordno"));
            // C2's ledger has only a 200 credit, so its opening balance shows as openingcredit
            // 200.
            Assert.Equal(200m, Convert.ToDecimal(loRows.Rows[1]["openingcredit"]));
            loVelmera = Db.Login();
            // Mode 0 with "NSE" keeps the NSE settlement 101; with "BSE" no open settlement
            // matches, so the next call returns null and asks for settlements.
            Assert.Equal(new[] { "C1|101" }, Keys(loBill.getclientbill(Jun28, loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 0, "C1", 0, "NSE"), "clientcode", "recordno"));
            loVelmera = Db.Login();
            Assert.Null(loBill.getclientbill(Jun28, loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 0, "C1", 0, "BSE"));
            Assert.Equal("Please select the settlements for the outstanding", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // The bill report rejects C2, whose status is I, with the same message as the holding
            // report.
            Assert.Null(loBill.getclientbill(Jun28, loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 0, "C2", 1, ""));
            Assert.Equal("Client : C2 not Active!.", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // On 2 May no settlement is open, so the bill report fails with the same date message
            // as the holding report.
            Assert.Null(loBill.getclientbill(new DateTime(2024, 5, 2), loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 1, "", 1, ""));
            Assert.Equal("Settlement dates starting from and greater than 05/02/2024", loVelmera.gcErrormessage);
        }
    }
}
