/*
 * Runs the report methods of beneficiaryholding.benholding against rows seeded for each fact. Each
 * fact passes a delete-and-insert script to Db.Exec, takes a Velmera.branomex login, calls one
 * report and then checks the returned DataTable and the login's gcErrormessage. A fresh login is
 * taken before almost every call, because gcErrormessage carries each call's status text and some
 * facts change login fields such as gcBranchid, gnSubho, gaSubbranchho or gnFamilyfilter. The
 * expected numbers are traced from the seeded rows. Rows dated outside gdFrom..gdTo, rows of firm
 * 0002 and rows with excluding flags are seeded only to show that they are left out. Rowkeys
 * flattens two columns per row, so one assertion checks both the content and the order.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // beneficiaryholding.benholding: beneficiary holding, demat and pool reports of the login's firm 0001 (year 2024).
    public class BenholdingTests
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each fact, so this report object
        /// serves every call within one fact but is never shared between facts.
        /// </summary>
        private readonly beneficiaryholding.benholding goBen = new beneficiaryholding.benholding();
        /// <summary>
        /// This is the reporting window for the range-based reports. Seeded rows dated before
        /// gdFrom act as openings or are dropped, and rows dated after gdTo are added to show that
        /// they are ignored.
        /// </summary>
        private static readonly DateTime gdFrom = new DateTime(2024, 6, 1), gdTo = new DateTime(2024, 6, 30);

        [Fact]
        public void GetPersonalPoatransaction_lists_injection_vouchers_larger_than_their_other_line()
        {
            // Voucher 1202400001 pairs an injection of 100 with a transfer-out of 40. Voucher
            // 1202400002 pairs an injection of 10 with an out of 20. Voucher 1202400003 is dated
            // after gdTo. Only the first voucher's two lines are expected, so the second is
            // dropped for its smaller injection and the third for its date. The two ets_client
            // rows without a voucher supply the name and agent behind CLIENTNAME and
            // IDENTIFIERNAME.
            Db.Exec(@"delete from ets_client; delete from identifier; delete from dealer; delete from saudsecityterri; delete from poatransaction; delete from countrymaster;
insert into ets_client (firmnumber, cliacccode, name, agent, particularscode, hofamilymembercode) values ('0001', 'C1', 'Client one', 'NSE', 'CLIENT', 'F1'), ('0001', 'C2', 'Client two', 'BSE', 'CLIENT', 'F2');
insert into ets_client (firmnumber, date1, particularscode, vouchnumber, quantity, reserved7, statuscode, cliacccode, dealercode, groupcode_sett, userid) values
 ('0001', date '2024-06-10', 'TRFERINJ', '1202400001', 100, 100, 'A', 'C1', 'D1', 'Z1', 'R1'), ('0001', date '2024-06-10', 'TRFEROUT', '1202400001', 40, 40, 'A', 'C1', 'D1', 'Z1', 'R1'),
 ('0001', date '2024-06-11', 'TRFERINJ', '1202400002', 10, 10, 'A', 'C2', 'D1', 'Z1', 'R1'), ('0001', date '2024-06-11', 'TRFEROUT', '1202400002', 20, 20, 'A', 'C2', 'D1', 'Z1', 'R1'),
 ('0001', date '2024-07-10', 'TRFERINJ', '1202400003', 100, 100, 'A', 'C1', 'D1', 'Z1', 'R1'), ('0001', date '2024-07-10', 'TRFEROUT', '1202400003', 1, 1, 'A', 'C1', 'D1', 'Z1', 'R1');
insert into identifier values ('0001', 'NSE', 'National', '05'), ('0001', 'BSE', 'Bombay', '05');
insert into dealer values ('0001', 'D1', 'Dealer one');
insert into saudsecityterri values ('0001', 'Z1', 'Zone one');
insert into poatransaction values ('0001', 'TRFERINJ', 'Injection', '0', 2024), ('0001', 'TRFEROUT', 'Transfer out', '0', 2024);
insert into countrymaster values ('0001', 'R1', 'Region one', '0');");
            Velmera.branomex loVelmera = Db.Login();
            // Across the calls in this file, only the range dates and the login change; the
            // remaining arguments stay at 1 or at empty strings.
            DataTable loRows = goBen.getPersonalPoatransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", "", "", 1, "", 1, "", 1, "");
            // gcErrormessage serves as the failure text, so a null result shows the report's own
            // error instead of a bare assertion failure.
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // The status text ends with the row count: 2 here, the two lines of voucher
            // 1202400001.
            Assert.Equal("Trasaction Records returned 2", loVelmera.gcErrormessage);
            // The injection comes back before its paired line. The names are resolved from the
            // ets_client, identifier and poatransaction rows, and QUANTITY must hold a decimal,
            // because 40m is compared against the boxed cell value.
            Assert.Equal("TRFERINJ", loRows.Rows[0]["PARTICULARSCODE"]);
            Assert.Equal("TRFEROUT", loRows.Rows[1]["PARTICULARSCODE"]);
            Assert.Equal("Client one", loRows.Rows[0]["CLIENTNAME"]);
            Assert.Equal("National", loRows.Rows[1]["IDENTIFIERNAME"]);
            Assert.Equal("Injection", loRows.Rows[0]["SCRIPNAME"]);
            Assert.Equal(40m, loRows.Rows[1]["QUANTITY"]);

            loVelmera = Db.Login();
            // A login with gcBranchid starting with '#', gnSubho 1 and D1 in gaSubbranchho still
            // gets both lines, since both are dealt by D1.
            loVelmera.gcBranchid = "#01";
            loVelmera.gnSubho = 1;
            loVelmera.gaSubbranchho = new[] { "D1", "" };
            Assert.Equal(2, goBen.getPersonalPoatransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", "", "", 1, "", 1, "", 1, "").Rows.Count);

            // The same sub-HO login with a family filter gets only the lines of its families' clients (C1 is in F1).
            foreach (string lcFamily in new[] { "F1", "F2" })
            {
                // Each family gets its own login, so the previous pass's filter and status text do
                // not carry over.
                loVelmera = Db.Login();
                loVelmera.gcBranchid = "#01";
                loVelmera.gnSubho = 1;
                loVelmera.gaSubbranchho = new[] { "D1", "" };
                loVelmera.gnFamilyfilter = 1;
                loVelmera.gaSubbranchcode = new[] { lcFamily, "" };
                loRows = goBen.getPersonalPoatransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", "", "", 1, "", 1, "", 1, "");
                Assert.True(loRows != null, loVelmera.gcErrormessage);
                // F1 belongs to C1 and yields its two lines. F2 belongs to C2, whose only voucher
                // is already dropped for its smaller injection, so it yields none.
                Assert.Equal(lcFamily == "F1" ? 2 : 0, loRows.Rows.Count);
            }
        }

        [Fact]
        public void GetPooltransaction_lists_pending_settled_direct_payout_trades_and_receipts()
        {
            // T1 is a BB trade with no nsdldate, T2 is a BB trade with one, T3 is paid in DP mode,
            // and T4 falls after gdTo. T2 also has a payout through P1 to account type A9, and
            // ldmaster's H1 carries A9 as its ciacode. R1 is a receipt booked to the account code
            // A1.
            Db.Exec(@"delete from transactiondata; delete from securitymaster; delete from introducermaster; delete from accounttypemaster; delete from branchmaster; delete from ldmaster;
delete from transpayinpayout; delete from transactionpayout; delete from accountpayout; delete from transreceipts;
insert into transactiondata (firmnumber, transactiontype, buysell, tradedate, transactionnumber, scripcode, accounttype, clientname, tradequantity, relationshipfeesmodeofpayment, taxationclientcode, introducerid, exchangecode, branchcode, nsdldate) values
 ('0001', 2, 1, date '2024-06-05', 'T1', 'S1', 'A1', 'Client one', 10, 'BB', 'C1', 'I1', 'NSE', 'B1', null),
 ('0001', 2, 1, date '2024-06-06', 'T2', 'S1', 'A1', 'Client one', 20, 'BB', 'C1', 'I1', 'NSE', 'B1', date '2024-06-07'),
 ('0001', 2, 1, date '2024-06-08', 'T3', 'S1', 'A1', 'Client one', 30, 'DP', 'C1', 'I1', 'NSE', 'B1', null),
 ('0001', 2, 1, date '2024-07-08', 'T4', 'S1', 'A1', 'Client one', 40, 'BB', 'C1', 'I1', 'NSE', 'B1', null);
insert into securitymaster values ('0001', 'NSE', 'S1', 'Scrip one');
insert into introducermaster values ('0001', 'I1', 'Introducer one', 'i1@firm');
insert into accounttypemaster values ('0001', 'A1', 'Pool account'), ('0001', 'A9', 'Holding account');
insert into branchmaster (firmnumber, branchcode, branchname) values ('0001', 'B1', 'Branch one');
insert into ldmaster (firmnumber, clientcode, clientname, branchcode, subbranchcode, ciacode) values ('0001', 'C1', 'Client one', 5, 5, ''), ('0001', 'A1', 'Pool', 5, 5, ''), ('0001', 'H1', 'Holding client', 2, 2, 'A9');
insert into transpayinpayout values ('0001', 'T3', 2, null, date '2024-06-09', 7), ('0001', 'T2', 2, date '2024-06-07', date '2024-06-07', 8);
insert into transactionpayout values ('0001', 'T2', 2, 'P1');
insert into accountpayout values ('0001', 'P1', '18', 'A9');
insert into transreceipts (firmnumber, receipttype, receiptdate, receiptnumber, clientcode, introducercode, bankcode, chequenumber, branchcode) values ('0001', 5, date '2024-06-20', 'R1', 'A1', 'I1', 9, 'CQ1', 'B1');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.getPooltransaction(1, 1, "", "ALL", gdFrom, gdTo, loVelmera, "ALL", 1, "", "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // The six rows are T1 as pending, T2 twice as settled, T3 both as pending and as a
            // direct payout, and receipt R1 as settled. T4 is outside the window.
            Assert.Equal("ROWS Selected: 6", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "Pending Trades|T1", "Settled Trades|T2", "Settled Trades|T2", "Pending Trades|T3", "Direct Payout Trades|T3", "Settled Trades|R1" }, Rowkeys(loRows, "REPORTHEADER", "TRANSACTIONNUMBER"));
            // Exactly one row joins the A9 account type name, the ldmaster client whose ciacode is
            // A9, and bank code 8 from T2's transpayinpayout row.
            Assert.Single(loRows.Select("ACCOUNTTYPENAME = 'Holding account' and CLIENTNAME = 'Holding client' and BANKCODE = 8"));
            // The receipt row comes last and takes its account type name from its own code A1.
            Assert.Equal("Pool account", loRows.Rows[5]["ACCOUNTTYPENAME"]);

            loVelmera = Db.Login();
            // With 0 instead of 1 as the ninth argument, the same seed gives four rows instead of
            // six.
            Assert.Equal(4, goBen.getPooltransaction(1, 1, "", "ALL", gdFrom, gdTo, loVelmera, "ALL", 0, "", "", 1, "", 1, "", 1, "").Rows.Count);
            loVelmera = Db.Login();
            // The 'ST' and 'NSDL' arguments keep only the settled rows: T2's two rows and the
            // receipt, in that order.
            Assert.Equal(new[] { "Settled Trades|T2", "Settled Trades|T2", "Settled Trades|R1" }, Rowkeys(goBen.getPooltransaction(1, 1, "", "ST", gdFrom, gdTo, loVelmera, "NSDL", 1, "", "", 1, "", 1, "", 1, ""), "REPORTHEADER", "TRANSACTIONNUMBER"));
            loVelmera = Db.Login();
            // With 0 and '2' as the twelfth and thirteenth arguments, no row is expected.
            Assert.Empty(goBen.getPooltransaction(1, 1, "", "ALL", gdFrom, gdTo, loVelmera, "ALL", 1, "", "", 0, "2", 1, "", 1, "").Rows);
        }

        /// <summary>
        /// The two getDematbentransaction facts share this script, and the second appends updates
        /// to it. Of AC1's dptran rows, the 10 and the 5 share a date and the value 2 and are
        /// expected summed to 15. The 7 carries 3, one 9 carries 80 and the other 9 falls after
        /// gdTo. AC2 belongs to firm 0002. The fmsmsdetails rows back the SMS line.
        /// </summary>
        private const string Dematbenrows = @"delete from afacmst; delete from isinmst; delete from anxproducttype; delete from dptran; delete from branchmst; delete from regionmst; delete from zonemst;
delete from smstran; delete from anxmktgroup; delete from anxmktstruct; delete from anxrelationdetails; delete from aspuser; delete from fmsmsdetails;
insert into afacmst (firmnumber, acno, dpid, branchcode, regioncode, zonecode, marketerid, trantype) values ('0001', 'AC1', 'IN300', 'B1', 'R1', 'Z1', 'M1', 0), ('0002', 'AC2', 'IN300', 'B1', 'R1', 'Z1', 'M1', 0);
insert into isinmst values ('INE1', 'Isin one', 'NSE'); insert into anxproducttype values ('NSE', 'Equity');
insert into dptran values ('0001', 'AC1', 'INE1', 'IN300', 10, 2, '2024-06-05 10:00', date '2024-06-05'), ('0001', 'AC1', 'INE1', 'IN300', 5, 2, '2024-06-05 10:00', date '2024-06-05'),
 ('0001', 'AC1', 'INE1', 'IN300', 7, 3, '2024-06-07 10:00', date '2024-06-07'), ('0001', 'AC1', 'INE1', 'IN300', 9, 80, '2024-06-07 10:00', date '2024-06-07'), ('0001', 'AC1', 'INE1', 'IN300', 9, 2, '2024-07-07 10:00', date '2024-07-07');
insert into branchmst values ('B1', 'Branch one'); insert into regionmst values ('R1', 'Region one'); insert into zonemst values ('Z1', 'Zone one');
insert into smstran values ('P1', 'SMS one', 'N', '2024-06-06 09:00', 'Y', 1, 'Sent', 0);
insert into anxmktgroup values ('M1', 'G'); insert into anxmktstruct values ('M1', 'S'); insert into anxrelationdetails values ('M1', 'R'); insert into aspuser values ('M1', 'U');
insert into fmsmsdetails values ('0001', 'AC1', 15, date '2024-06-06'), ('0001', 'AC1', 3, date '2024-06-06');";

        [Fact]
        public void GetDematbentransaction_sums_dp_transactions_and_adds_the_sms_log()
        {
            Db.Exec(Dematbenrows);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 0, "RD", "", "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // There are three records: the SMS line, the summed 15 and the 7. The row carrying 80,
            // the row after gdTo and firm 0002's account are absent.
            Assert.Equal("Total No. of Records=3", loVelmera.gcErrormessage);
            // The SMS line sorts first with quantity 0. SH_NAME matches the smstran row, and the
            // demat rows' SCID_SEGMENT_DESC matches the anxproducttype row.
            Assert.Equal(new[] { "SMS|0", "DEMAT|15", "DEMAT|7" }, Rowkeys(loRows, "TYPEOFTRANASCTION", "QUANTITY"));
            Assert.Equal("Equity", loRows.Rows[1]["SCID_SEGMENT_DESC"]);
            Assert.Equal("SMS one", loRows.Rows[0]["SH_NAME"]);

            loVelmera = Db.Login();
            // Setting the eighth argument to 1 instead of 0 leaves two rows.
            Assert.Equal(2, goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 1, "RD", "", "", 1, "", 1, "", 1, "").Rows.Count);
            loVelmera = Db.Login();
            // With 'SMS' as the ninth argument, only the SMS line remains.
            Assert.Equal(new[] { "SMS|0" }, Rowkeys(goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 0, "SMS", "", "", 1, "", 1, "", 1, ""), "TYPEOFTRANASCTION", "QUANTITY"));
            loVelmera = Db.Login();
            // With 0 as the second argument, a quoted exchange list and a quoted ISIN list, only
            // the two DEMAT rows remain, still 15 then 7.
            Assert.Equal(new[] { "DEMAT|15", "DEMAT|7" }, Rowkeys(goBen.getDematbentransaction(1, 0, "'NSE'", gdFrom, gdTo, loVelmera, "", 1, "RD", "'INE1'", "", 1, "", 1, "", 1, ""), "TYPEOFTRANASCTION", "QUANTITY"));
        }

        // A "B" branch login sees the accounts (DEMAT and SMS rows) of its own branch, a sub-HO login those of its branches
        // and families; a beneficiary filter holding a quoted value is shown as it was given.
        [Fact]
        public void GetDematbentransaction_keeps_a_branch_login_to_its_branches_and_shows_a_quoted_filter()
        {
            // This moves AC1 to branch 01 and family F1, then adds AC3 in branch 03 with its own
            // DEMAT row of 4 and SMS row of 15.
            Db.Exec(Dematbenrows + @"
update afacmst set branchcode = '01', familyid = 'F1'; insert into branchmst values ('01', 'Branch 01'), ('03', 'Branch 03');
insert into afacmst (firmnumber, acno, dpid, branchcode, regioncode, zonecode, marketerid, trantype) values ('0001', 'AC3', 'IN300', '03', 'R1', 'Z1', 'M1', 0);
insert into dptran values ('0001', 'AC3', 'INE1', 'IN300', 4, 2, '2024-06-05 10:00', date '2024-06-05'); insert into fmsmsdetails values ('0001', 'AC3', 15, date '2024-06-06');");
            Velmera.branomex loVelmera = Db.BranchLogin("B01", "01", 1);
            // The 01 login gets AC1's SMS line and its two DEMAT rows, and nothing of AC3.
            Assert.Equal(new[] { "AC1|0", "AC1|15", "AC1|7" }, Rowkeys(goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 0, "RD", "", "", 1, "", 1, "", 1, ""), "ACNO", "QUANTITY"));
            loVelmera = Db.BranchLogin("B01", "01", 1);
            loVelmera.gnFamilyfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "F9", "" };
            // A family filter naming F9, which no account carries, empties the result.
            Assert.Empty(goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 0, "RD", "", "", 1, "", 1, "", 1, "").Rows);
            loVelmera = Db.BranchLogin("B03", "03", 0);
            // The 03 login gets only AC3: its SMS line and the DEMAT row of 4.
            Assert.Equal(new[] { "AC3|0", "AC3|4" }, Rowkeys(goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", 0, "RD", "", "", 1, "", 1, "", 1, ""), "ACNO", "QUANTITY"));

            loVelmera = Db.Login();
            // The seventh argument is SQL text starting with ' and'. With 1 as the eighth
            // argument, it leaves a single DEMAT row, and the same text is echoed in that row's
            // BENEFICIARYFILTER.
            DataTable loRows = goBen.getDematbentransaction(1, 1, "", gdFrom, gdTo, loVelmera, " and systemdate >= '2024-06-06'", 1, "RD", "", "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "DEMAT| and systemdate >= '2024-06-06'" }, Rowkeys(loRows, "TYPEOFTRANASCTION", "BENEFICIARYFILTER"));
        }

        [Fact]
        public void DematholdingReconciliation_sets_book_holdings_against_dp_movements_and_last_statement()
        {
            // C1/S1 has a book balance of 100 before gdFrom, movements of 50 and -30 inside the
            // window, 5 after gdTo and 999 flagged 'Y'. Its DP statements show 100 before gdFrom,
            // 115 inside the window and 999 after it. C3 has a branchwise closing date, and one
            // row belongs to firm 0002.
            Db.Exec(@"delete from udiacses; delete from branchwise; delete from dpmovement; delete from dpholding;
insert into branchwise values ('0001', 'C1', 'Client one', 'B1', 'Y', null), ('0001', 'C2', 'Client two', 'B1', 'Y', null), ('0001', 'C3', 'Closed', 'B1', 'Y', '20240101');
insert into udiacses values ('0001', 'C1', 'S1', '20240510', 100, 'N'), ('0001', 'C1', 'S1', '20240610', 50, 'N'), ('0001', 'C1', 'S1', '20240620', -30, 'N'), ('0001', 'C1', 'S1', '20240705', 5, 'N'),
 ('0001', 'C1', 'S1', '20240611', 999, 'Y'), ('0001', 'C2', 'S2', '20240615', 10, null), ('0001', 'C3', 'S1', '20240615', 7, 'N'), ('0002', 'C1', 'S1', '20240615', 7, 'N');
insert into dpmovement values ('0001', 'C1', 'S1', '20240610', 50, 'A'), ('0001', 'C1', 'S1', '20240620', -30, 'A'), ('0001', 'C1', 'S1', '20240505', 100, 'A'), ('0001', 'C2', 'S2', '20240615', 10, 'A');
insert into dpholding values ('0001', 'C1', 'S1', '20240531', 100, 'A'), ('0001', 'C1', 'S1', '20240628', 115, 'A'), ('0001', 'C1', 'S1', '20240701', 999, 'A'), ('0001', 'C2', 'S2', '20240630', 10, 'A');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.DematholdingReconciliation(1, gdFrom, gdTo, loVelmera, "", "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // The message reports two rows, because C3 and firm 0002's row are absent.
            Assert.Equal("The number of rows returned was 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|S1", "C2|S2" }, Rowkeys(loRows, "CLIENTCODE", "SCRIPCODE"));
            // For C1/S1 the opening is 100, the movement is 50 - 30 = 20 and the closing is 120.
            // The DP movement is also 20, and the DP closing is the last statement inside the
            // window, 115. The difference is 120 - 115 = 5. The 999 flagged 'Y' and the rows after
            // gdTo do not count.
            Assert.Equal(new object[] { "Client one", 100m, 20m, 120m, 20m, 115m, 5m }, new[] { "CLIENTNAME", "BOOKOPENING", "BOOKMOVEMENT", "BOOKCLOSING", "DPMOVEMENT", "DPCLOSING", "DIFFERENCE" }.Select(c => loRows.Rows[0][c]));
            // C2 has book and DP movements of 10 and a statement of 10, so it nets to 0.
            Assert.Equal(0m, loRows.Rows[1]["DIFFERENCE"]);

            loVelmera = Db.Login();
            // The fifth argument is SQL text on udiacses and the sixth is a quoted scrip list;
            // together they select only C2/S2.
            Assert.Equal(new[] { "C2|S2" }, Rowkeys(goBen.DematholdingReconciliation(1, gdFrom, gdTo, loVelmera, " and udiacses.clientcode = 'C2'", "'S2'"), "CLIENTCODE", "SCRIPCODE"));
        }

        // A sub-broker login (P03) sees only its own branch's clients' holdings (book and DP parts), a sub-HO login
        // (P01 over 02) its branches' clients, and with a family filter only that family's.
        [Fact]
        public void DematholdingReconciliation_of_a_sub_broker_login()
        {
            // C3's book row is on S3 but its DP movement is on S9, so C3 yields one row per scrip,
            // S3 and S9.
            Db.Exec(@"delete from udiacses; delete from branchwise; delete from dpmovement; delete from dpholding;
insert into branchwise (firmnumber, clientcode, clientname, branchcode, active, familycode) values ('0001', 'C1', 'Client one', '01', 'Y', 'F1'), ('0001', 'C2', 'Client two', '02', 'Y', 'F2'), ('0001', 'C3', 'Client three', '03', 'Y', 'F3');
insert into udiacses values ('0001', 'C1', 'S1', '20240610', 10, 'N'), ('0001', 'C2', 'S2', '20240610', 20, 'N'), ('0001', 'C3', 'S3', '20240610', 30, 'N');
insert into dpmovement values ('0001', 'C1', 'S1', '20240610', 10, 'A'), ('0001', 'C2', 'S2', '20240610', 20, 'A'), ('0001', 'C3', 'S9', '20240610', 5, 'A');");
            Velmera.branomex loVelmera = Db.BranchLogin("P03", "03", 0);
            Assert.Equal(new[] { "C3|S3", "C3|S9" }, Rowkeys(goBen.DematholdingReconciliation(1, gdFrom, gdTo, loVelmera, "", ""), "CLIENTCODE", "SCRIPCODE"));
            loVelmera = Db.BranchLogin("P01", "01", 1);
            // This login gets C1/S1 and C2/S2 but none of C3's rows.
            Assert.Equal(new[] { "C1|S1", "C2|S2" }, Rowkeys(goBen.DematholdingReconciliation(1, gdFrom, gdTo, loVelmera, "", ""), "CLIENTCODE", "SCRIPCODE"));
            loVelmera = Db.BranchLogin("P01", "01", 1);
            loVelmera.gnFamilyfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "F2", "" };
            // The family filter F2 narrows that result to C2/S2.
            Assert.Equal(new[] { "C2|S2" }, Rowkeys(goBen.DematholdingReconciliation(1, gdFrom, gdTo, loVelmera, "", ""), "CLIENTCODE", "SCRIPCODE"));
        }

        [Fact]
        public void GetStockAgeing_values_holdings_and_ages_them_by_this_years_dp_credits()
        {
            // C1 holds 100 of S1 on the as-of date, when S1 closes at 10.5. The 999 rows for the
            // previous day and for firm 0002 are not used. C1's DP entries for the year are a
            // credit of 30 ten days before the as-of date, a credit of 40 and a debit of 10 on one
            // day 69 days before it, a 'P' entry of 5 and a credit of 7 after it.
            Db.Exec(@"delete from stockholding; delete from beneficiarymst; delete from scripmst; delete from closingrates; delete from dptransactions;
insert into stockholding values ('0001', 'C1', 'S1', 'NSE', date '2024-06-28', 100, 'B1', 'R1', 'Z1'), ('0001', 'C2', 'S1', 'NSE', date '2024-06-28', 50, 'B1', 'R1', 'Z1'),
 ('0001', 'C1', 'S1', 'NSE', date '2024-06-27', 999, 'B1', 'R1', 'Z1'), ('0002', 'C1', 'S1', 'NSE', date '2024-06-28', 999, 'B1', 'R1', 'Z1');
insert into beneficiarymst values ('0001', 'C1', 'Client one', 'Y'), ('0001', 'C2', 'Client two', 'Y');
insert into scripmst values ('NSE', 'S1', 'Scrip one', 'Y');
insert into closingrates values ('NSE', 'S1', date '2024-06-28', 10.5), ('NSE', 'S1', date '2024-06-27', 9);
insert into dptransactions values ('0001', 2024, 'C1', 'S1', date '2024-06-18', 'C', 30, 10, 'SL1', 'A'), ('0001', 2024, 'C1', 'S1', date '2024-04-20', 'C', 40, 10, 'SL2', 'A'),
 ('0001', 2024, 'C1', 'S1', date '2024-04-20', 'D', 10, 10, 'SL3', 'A'), ('0001', 2024, 'C1', 'S1', date '2024-06-20', 'P', 5, 0, 'SL4', 'A'), ('0001', 2024, 'C1', 'S1', date '2024-07-01', 'C', 7, 10, 'SL5', 'A');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.getStockAgeing(1, 1, "", new DateTime(2024, 6, 28), loVelmera, "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|Client one", "C2|Client two" }, Rowkeys(loRows, "CLIENTCODE", "CLIENTNAME"));
            // For C1 the holding value is 100 × 10.5 = 1050. The credit of 30 fills AGE0TO30, and
            // the credit of 40 less its same-day debit of 10 puts 30 in AGE31TO90, so AGEDQTY is
            // 60. The 'P' entry shows as -5, and UNAGEDQTY is 100 - 60 - 5 = 35, valued at 35 ×
            // 10.5 = 367.5.
            Assert.Equal(new object[] { 100m, 1050m, 30m, 30m, 0m, 60m, -5m, 35m, 367.5m }, new[] { "HOLDINGQTY", "HOLDINGVALUE", "AGE0TO30", "AGE31TO90", "AGE91TO180", "AGEDQTY", "PLEDGEQTY", "UNAGEDQTY", "UNAGEDVALUE" }.Select(c => loRows.Rows[0][c]));
            // C2 has no credits, so all 50 of its holding is unaged.
            Assert.Equal(50m, loRows.Rows[1]["UNAGEDQTY"]);

            loVelmera = Db.Login();
            // A SQL fragment on clientcode leaves only C2's row.
            Assert.Single(goBen.getStockAgeing(1, 1, "", new DateTime(2024, 6, 28), loVelmera, " and clientcode = 'C2'", 1, "", 1, "", 1, "").Rows);
            loVelmera = Db.Login();
            // No stockholding row is dated on this as-of date, so the call returns null and sets
            // the message checked below.
            Assert.Null(goBen.getStockAgeing(1, 1, "", new DateTime(2024, 5, 31), loVelmera, "", 1, "", 1, "", 1, ""));
            Assert.Equal("There was no records exists", loVelmera.gcErrormessage);
        }

        [Fact]
        public void GetDematholding_adds_this_years_dp_transactions_to_the_carried_holding()
        {
            // C1/INE1 carries 100 and C2/INE1 carries 20 into the year. The C1/INE2 carry is dated
            // after the as-of date. dprates has 10 for the previous day and 12 for the as-of date
            // itself.
            Db.Exec(@"delete from dpmch; delete from isindetail; delete from dptrx; delete from dpbeneficiary; delete from dprates;
insert into dpmch values ('0001', 'C1', 'Client one', 'INE1', 'B1', 'R1', 'Z1', date '2024-03-31', 'IN30', 100), ('0001', 'C2', 'Client two', 'INE1', 'B1', 'R1', 'Z1', date '2024-03-31', 'IN30', 20),
 ('0001', 'C1', 'Client one', 'INE2', 'B1', 'R1', 'Z1', date '2024-07-05', 'IN30', 50);
insert into isindetail values ('0001', 'INE1', '500001', 'Isin one'), ('0001', 'INE2', '500002', 'Isin two');
insert into dpbeneficiary values ('0001', 'C1', 'Client one', 'B1', 'R1', 'Z1'), ('0001', 'C2', 'Client two', 'B1', 'R1', 'Z1');
insert into dptrx values ('0001', 2024, 'C1', 'INE1', 'IN30', '20240610', 'C', 30, 10, 'S1', 'A'), ('0001', 2024, 'C1', 'INE1', 'IN30', '20240612', 'D', 10, 10, 'S2', 'A'),
 ('0001', 2024, 'C1', 'INE1', 'IN30', '20240615', 'P', 5, 0, 'S3', 'A'), ('0001', 2024, 'C1', 'INE1', 'IN30', '20240616', 'L', 8, 0, 'S4', 'A'), ('0001', 2024, 'C1', 'INE1', 'IN30', '20240617', 'U', 3, 0, 'S5', 'A'),
 ('0001', 2024, 'C1', 'INE1', 'IN30', '20240701', 'C', 99, 10, 'S6', 'A'), ('0001', 2024, 'C2', 'INE1', 'IN30', '20240615', 'F', 4, 0, 'S7', 'A');
insert into dprates values ('0001', 'INE1', date '2024-06-27', 10), ('0001', 'INE1', date '2024-06-28', 12);");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.getDematholding(1, 1, "", new DateTime(2024, 6, 28), loVelmera, "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("Clarify - Total no of rows retrieved 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|INE1", "C2|INE1" }, Rowkeys(loRows, "CLIENTCODE", "ISIN"));
            // For C1/INE1, the credit of 30 less the debit of 10 gives a movement of 20 and a
            // holding of 120. The 'P' 5 is pledged, and 'L' 8 less 'U' 3 leaves a lock-in of 5.
            // The value is 120 × 12 = 1440, and the free quantity is 120 - 5 - 5 = 110, valued at
            // 1320. The credit of 99 after the as-of date and the INE2 carry are excluded.
            Assert.Equal(new object[] { "Isin one", 100m, 20m, 120m, 5m, 5m, 1440m, 110m, 1320m }, new[] { "ISINNAME", "OPENINGQTY", "MOVEMENTQTY", "HOLDINGQTY", "PLEDGEQTY", "LOCKINQTY", "HOLDINGVALUE", "FREEQTY", "FREEVALUE" }.Select(c => loRows.Rows[0][c]));
            // C2's 'F' entry of 4 leaves 20 - 4 = 16 free.
            Assert.Equal(16m, loRows.Rows[1]["FREEQTY"]);

            loVelmera = Db.Login();
            // On a date before every carried holding nothing qualifies, so the call returns null
            // with the message below.
            Assert.Null(goBen.getDematholding(1, 1, "", new DateTime(2024, 1, 1), loVelmera, "", 1, "", 1, "", 1, ""));
            Assert.Equal("Clarify - No data to display", loVelmera.gcErrormessage);
        }

        [Fact]
        public void DematStockvalue_values_stock_by_status_and_source_per_client_and_per_isin()
        {
            // demrate gives INE1 10 and then 12, and gives INE2 5. C1's INE1 stock is split by
            // status into free, pledged and locked-in rows, plus a free 7 dated after the as-of
            // date. C2 holds INE2 both from the BEN source and from the CM source. The pool
            // account's stock comes from poolstock rather than demstock.
            Db.Exec(@"delete from demstock; delete from demrate; delete from dpinstruction; delete from poolstock; delete from poolaccount;
insert into demrate values ('INE1', date '2024-06-27', 10), ('INE1', date '2024-06-28', 12), ('INE2', date '2024-06-28', 5);
insert into demstock (firmnumber, finyear, clientcode, clientname, isin, isinname, source, status, pledgetype, lockinupto, asondate, quantity, branchcode) values
 ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'DP', 'F', null, null, date '2024-06-01', 100, 'B1'), ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'DP', 'P', 'M', null, date '2024-06-02', 20, 'B1'),
 ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'DP', 'L', null, date '2024-12-31', date '2024-06-03', 10, 'B1'), ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'DP', 'F', null, null, date '2024-07-01', 7, 'B1'),
 ('0001', 2024, 'C2', 'Client two', 'INE2', 'Isin two', 'BEN', 'F', null, null, date '2024-06-05', 50, 'B1'), ('0001', 2024, 'C2', 'Client two', 'INE2', 'Isin two', 'CM', 'U', null, null, date '2024-06-05', 5, 'B1');
insert into dpinstruction (firmnumber, finyear, clientcode, clientname, isin, isinname, instructiontype, asondate, quantity, branchcode) values
 ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'U', date '2024-06-20', 3, 'B1'), ('0001', 2024, 'C1', 'Client one', 'INE1', 'Isin one', 'R', date '2024-06-21', 2, 'B1');
insert into poolstock values ('0001', 2024, 'POOL1', 'Pool account', 'INE1', 'Isin one', 'CM', 'M', date '2024-06-01', 40, 'N');
insert into poolaccount values ('0001', 'POOL1', 'POOL', 'Y');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.DematStockvalue(1, new DateTime(2024, 6, 28), loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // Mode 1 gives four rows: C1's holding, C1's instruction row, C2 and POOL1.
            Assert.Equal("No of Records : 4", loVelmera.gcErrormessage);
            DataRow loHolding = loRows.Select("CLIENTCODE = 'C1' and HOLDINGQTY > 0")[0];
            // C1 has 100 free and 20 pledged, and the pledge also counts as margin pledge through
            // pledgetype 'M'. With a lock-in of 10, the holding is 100 + 20 + 10 = 130. At the
            // latest rate on or before the as-of date, 12, that is worth 1560. The free 7 after
            // the as-of date is left out.
            Assert.Equal(new[] { 100m, 20m, 20m, 10m, 130m, 12m, 1560m }, new[] { "FREEQTY", "PLEDGEQTY", "MARGINPLEDGEQTY", "LOCKINQTY", "HOLDINGQTY", "CLOSERATE", "HOLDINGVALUE" }.Select(c => Convert.ToDecimal(loHolding[c])));
            DataRow loInstruction = loRows.Select("CLIENTCODE = 'C1' and HOLDINGQTY = 0")[0];
            // C1's dpinstruction rows form a separate row with zero holding. The 'U' 3 is pending,
            // valued at 3 × 12 = 36, and the 'R' 2 is remat.
            Assert.Equal(new[] { 3m, 36m, 2m }, new[] { "PENDINGQTY", "PENDINGVALUE", "REMATQTY" }.Select(c => Convert.ToDecimal(loInstruction[c])));
            // C2's free 50 from the BEN source appears as BENQTY. Its CM row with status 'U'
            // appears as pending 5, not as CMQTY.
            Assert.Equal(new[] { 50m, 5m, 0m }, new[] { "BENQTY", "PENDINGQTY", "CMQTY" }.Select(c => Convert.ToDecimal(loRows.Select("CLIENTCODE = 'C2'")[0][c])));
            // The pool account's 40 at rate 12 gives a CMMARGINVALUE of 480.
            Assert.Equal(480m, Convert.ToDecimal(loRows.Select("CLIENTCODE = 'POOL1'")[0]["CMMARGINVALUE"]));

            loVelmera = Db.Login();
            loRows = goBen.DematStockvalue(2, new DateTime(2024, 6, 28), loVelmera);
            // Mode 2 returns rows keyed by ISIN: three for INE1 and then one for INE2.
            Assert.Equal(new[] { "INE1", "INE1", "INE1", "INE2" }, loRows.Rows.Cast<DataRow>().Select(r => (string)r["ISIN"]).ToArray());
            // INE2's BEN quantity of 50 at rate 5 gives 250.
            Assert.Equal(250m, Convert.ToDecimal(loRows.Select("ISIN = 'INE2'")[0]["BENVALUE"]));

            // With the login's connection closed, the call returns null and sets the connection
            // message checked below.
            loVelmera.gcConn.Close();
            Assert.Null(goBen.DematStockvalue(1, new DateTime(2024, 6, 28), loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void PoolTransactionReconciliation_sets_pool_book_against_dp_statement_in_four_angles()
        {
            // For S1 the book shows a credit of 100, a debit of 30 and, after gdTo, 999 under ST3.
            // The DP statement shows 100 for S1 and 40 for S2 against S2's book credit of 50.
            // poolopening adds 5 for C1/S1 under settlement ST0.
            Db.Exec(@"delete from pooltran; delete from dppooltran; delete from poolopening; delete from poolscrip; delete from poolclient; delete from poolaccount;
insert into poolscrip values ('0001', 'S1', 'Scrip one', 'Y'), ('0001', 'S2', 'Scrip two', 'Y');
insert into poolclient values ('0001', 'C1', 'Client one', 'B1', 'Y'), ('0001', 'C2', 'Client two', 'B1', 'Y');
insert into poolaccount values ('0001', 'POOL1', 'POOL', 'Y');
insert into pooltran values ('0001', date '2024-06-05', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 100, 10, 'C', 'A'), ('0001', date '2024-06-06', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 30, 10, 'D', 'A'),
 ('0001', date '2024-06-10', 'ST2', 'S2', 'INE2', 'Scrip two', 'C2', 'Client two', 'B1', 50, 20, 'C', 'A'), ('0001', date '2024-07-05', 'ST3', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 999, 10, 'C', 'A');
insert into dppooltran values ('0001', '20242025', 2024, date '2024-06-05', 'ST1', 'S1', 'INE1', 'C1', 100, 10, 'C', 'A'), ('0001', '20242025', 2024, date '2024-06-11', 'ST2', 'S2', 'INE2', 'C2', 40, 20, 'C', 'A');
insert into poolopening values ('0001', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 'ST0', date '2024-04-01', 5, 'A', 'POOL', 'N');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.PoolTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            // For S1, the book's 100 - 30 = 70 against DP 100 gives -30. For S2, book 50 against
            // DP 40 gives +10. ST3 is outside the window.
            Assert.Equal(new[] { "S1|-30", "S2|10" }, Rowkeys(loRows, "SCRIPCODE", "DIFFERENCEQTY"));
            // S1's opening of 5 is added to both sides: the book closes at 70 + 5 = 75 and the DP
            // at 100 + 5 = 105.
            Assert.Equal(new[] { 70m, 100m, 5m, 75m, 105m }, new[] { "BOOKQTY", "DPQTY", "OPENQTY", "BOOKCLOSING", "DPCLOSING" }.Select(c => Convert.ToDecimal(loRows.Rows[0][c])));

            loVelmera = Db.Login();
            // Angle 2 works per client. C1 comes back twice, once with nothing unmatched and once
            // with -30; C2 has 10 unmatched.
            Assert.Equal(new[] { "C1|0", "C1|-30", "C2|10" }, Rowkeys(goBen.PoolTransactionReconciliation(2, gdFrom, gdTo, loVelmera, ""), "CLIENTCODE", "UNMATCHEDQTY"));
            loVelmera = Db.Login();
            // Angle 3 works per settlement, and ST0 comes from the opening row with nothing
            // unmatched.
            Assert.Equal(new[] { "ST0|0", "ST1|70", "ST2|50" }, Rowkeys(goBen.PoolTransactionReconciliation(3, gdFrom, gdTo, loVelmera, ""), "SETTLEMENTNO", "UNMATCHEDQTY"));
            loVelmera = Db.Login();
            loRows = goBen.PoolTransactionReconciliation(4, gdFrom, gdTo, loVelmera, "");
            // Angle 4's first row is left out of the comparison; ST1 and ST2 are both marked
            // unmatched.
            Assert.Equal(new[] { "ST1|N", "ST2|N" }, Rowkeys(loRows, "SETTLEMENTNO", "MATCHED").Skip(1).ToArray());
            // The second row prices ST1 at rate 10: book 70 × 10 = 700, DP 100 × 10 = 1000,
            // difference -300.
            Assert.Equal(new[] { 700m, 1000m, -300m, 10m }, new[] { "BOOKVALUE", "DPVALUE", "DIFFERENCEVALUE", "BOOKRATE" }.Select(c => Convert.ToDecimal(loRows.Rows[1][c])));

            loVelmera = Db.Login();
            // With 'S2' as the scrip argument, S1 still comes back but with book quantity 0, while
            // S2 keeps its 50.
            Assert.Equal(new[] { "S1|0", "S2|50" }, Rowkeys(goBen.PoolTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "S2"), "SCRIPCODE", "BOOKQTY"));
        }

        // A branch login sees the pool rows of its own branch's clients, a sub-HO login those of its branches' clients and families.
        [Fact]
        public void PoolTransactionReconciliation_keeps_a_branch_login_to_its_branches_clients()
        {
            Db.Exec(@"delete from pooltran; delete from dppooltran; delete from poolopening; delete from poolscrip; delete from poolclient; delete from poolaccount;
insert into poolscrip values ('0001', 'S1', 'Scrip one', 'Y'), ('0001', 'S2', 'Scrip two', 'Y');
insert into poolclient (firmnumber, clientcode, clientname, branchcode, active, familycode) values ('0001', 'C1', 'Client one', '01', 'Y', 'F1'), ('0001', 'C2', 'Client two', '03', 'Y', 'F2');
insert into poolaccount values ('0001', 'POOL1', 'POOL', 'Y');
insert into pooltran values ('0001', date '2024-06-05', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', '01', 100, 10, 'C', 'A'), ('0001', date '2024-06-10', 'ST2', 'S2', 'INE2', 'Scrip two', 'C2', 'Client two', '03', 50, 20, 'C', 'A');");
            Velmera.branomex loVelmera = Db.BranchLogin("C01", "01", 1);
            // The 01 login gets only C1's S1, with a book of 100.
            Assert.Equal(new[] { "S1|100" }, Rowkeys(goBen.PoolTransactionReconciliation(1, gdFrom, gdTo, loVelmera, ""), "SCRIPCODE", "BOOKQTY"));
            loVelmera = Db.BranchLogin("C01", "01", 1);
            loVelmera.gnFamilyfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "F2", "" };
            // F2 is C2's family and C2 is in branch 03; with that family filter the 01 login's
            // angle 2 comes back empty.
            Assert.Empty(goBen.PoolTransactionReconciliation(2, gdFrom, gdTo, loVelmera, "").Rows);
            loVelmera = Db.BranchLogin("C03", "03", 0);
            // The 03 login's angle 4 shows only C2, with a book of 50.
            Assert.Equal(new[] { "C2|50" }, Rowkeys(goBen.PoolTransactionReconciliation(4, gdFrom, gdTo, loVelmera, ""), "CLIENTCODE", "BOOKQTY"));
        }

        [Fact]
        public void DematTransactionReconciliation_sets_book_deliveries_against_dp_transactions_and_openings()
        {
            // For S1, openings carry 5 under the CLIENT source and 3 under TRANSFER. The book has
            // 100 in and 30 out inside the window and 999 after gdTo. S2's book delivery of 50 is
            // a TRANSFER, matched in dtrdp by 40.
            Db.Exec(@"delete from dtrclient; delete from dtrscrip; delete from dtrbook; delete from dtrdp; delete from demopening;
insert into dtrclient values ('0001', 'C1', 'Client one', 'B1', 'Y'), ('0001', 'C2', 'Client two', 'B1', 'Y');
insert into dtrscrip values ('0001', 'S1', 'Scrip one', 'Y'), ('0001', 'S2', 'Scrip two', 'Y');
insert into dtrbook (firmnumber, finyear, trandate, holdingdate, settlementno, scripcode, isin, scripname, clientcode, clientname, branchcode, quantity, rate, drcr, source) values
 ('0001', 2024, date '2024-06-05', date '2024-06-30', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 100, 10, 'C', 'CLIENT'),
 ('0001', 2024, date '2024-06-06', date '2024-06-30', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 30, 10, 'D', 'CLIENT'),
 ('0001', 2024, date '2024-06-10', date '2024-06-29', 'ST2', 'S2', 'INE2', 'Scrip two', 'C2', 'Client two', 'B1', 50, 20, 'C', 'TRANSFER'),
 ('0001', 2024, date '2024-07-05', date '2024-07-05', 'ST3', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 999, 10, 'C', 'CLIENT');
insert into dtrdp (firmnumber, finyear, trandate, settlementno, scripcode, isin, clientcode, quantity, rate, drcr, source) values
 ('0001', 2024, date '2024-06-05', 'ST1', 'S1', 'INE1', 'C1', 100, 10, 'C', 'CLIENT'), ('0001', 2024, date '2024-06-11', 'ST2', 'S2', 'INE2', 'C2', 40, 20, 'C', 'TRANSFER');
insert into demopening values ('0001', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 'ST0', date '2024-04-01', 5, 'A', 'CLIENT', 'N'),
 ('0001', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', 'B1', 'ST9', date '2024-04-01', 3, 'A', 'TRANSFER', 'N');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "", "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "S1|-30", "S2|10" }, Rowkeys(loRows, "SCRIPCODE", "DIFFERENCEQTY"));
            // The S1 opening is 5 + 3 = 8. The book's 100 - 30 = 70 stands against DP 100, and the
            // closings are 78 and 108. At rate 10 the values are 700 and 1000. S2's book 50
            // against DP 40 gives a difference of 10.
            Assert.Equal(new[] { 8m, 70m, 100m, 78m, 108m, 700m, 1000m }, new[] { "OPENQTY", "BOOKQTY", "DPQTY", "BOOKCLOSING", "DPCLOSING", "BOOKVALUE", "DPVALUE" }.Select(c => Convert.ToDecimal(loRows.Rows[0][c])));

            loVelmera = Db.Login();
            // Angle 2 keeps S1 at -30 but gives S2 -40.
            Assert.Equal(new[] { "S1|-30", "S2|-40" }, Rowkeys(goBen.DematTransactionReconciliation(2, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "DIFFERENCEQTY"));
            loVelmera = Db.Login();
            // With 'S2' as the sixth argument, S1 comes back with book 0 and S2 with 50.
            Assert.Equal(new[] { "S1|0", "S2|50" }, Rowkeys(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "S2", ""), "SCRIPCODE", "BOOKQTY"));
        }

        // The rows' values of two columns, "a|b" a row, in the order they came back.
        private static string[] Rowkeys(DataTable toRows, string tcFirst, string tcSecond)
        {
            string[] laKeys = new string[toRows.Rows.Count];
            for (int i = 0; i < laKeys.Length; i++)
                laKeys[i] = Convert.ToString(toRows.Rows[i][tcFirst]) + "|" + Convert.ToString(toRows.Rows[i][tcSecond]);
            return laKeys;
        }

        // getStockAgeing's branch, region and zone filters double the caller's quotes (as getDematholding's literal copy does),
        // so a quoted list ends in the job's error path; the exchange filter stops at its fixed "upper(" ... "')" (no opening
        // quote). DematTransactionReconciliation's error path (its error log named by 135837).
        [Fact]
        public void GetStockAgeing_filters_and_DematTransactionReconciliation_error()
        {
            DateTime ldDate = new DateTime(2024, 6, 28);
            Velmera.branomex loVelmera = Db.Login();
            // All three quoted lists are passed with flags 0; the expected error text points at
            // Z1, from the zone list.
            Assert.Null(goBen.getStockAgeing(1, 1, "", ldDate, loVelmera, "", 0, "'B2','B3'", 0, "'R1'", 0, "'Z1','Z2'"));
            Assert.StartsWith("Error : ORA-00900: syntax error at or near \"Z1\"", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // With 0 as the second argument and an unquoted exchange code, the call also returns
            // null with an 'Error : ' message.
            Assert.Null(goBen.getStockAgeing(1, 0, "NSE", ldDate, loVelmera, "", 1, "", 1, "", 1, ""));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            // The fragment names a column no table has, so the query fails and the method returns
            // null.
            Assert.Null(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, " and nosuchcolumn = 1", "", ""));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            // After that failure, the login's connection is expected to be closed.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A branch login (C03) sees only its own clients' rows in every part of DematTransactionReconciliation (book, DP,
        // opening), a sub-HO login (01 over 02) its branches' clients, and with a family filter only that family's.
        // Angle 2 counts a transfer delivery (S2) once, in its transfer part only.
        [Fact]
        public void DematTransactionReconciliation_of_a_branch_login()
        {
            // Each scrip's book exceeds its DP by 10: 100 against 90, 50 against 40 and 30 against
            // 20. Only C1/S1 has an opening, of 5.
            Db.Exec(@"delete from dtrclient; delete from dtrscrip; delete from dtrbook; delete from dtrdp; delete from demopening;
insert into dtrclient (firmcode, clientcode, clientname, branchcode, active, familycode) values ('0001', 'C1', 'Client one', '01', 'Y', 'F1'), ('0001', 'C2', 'Client two', '02', 'Y', 'F2'), ('0001', 'C3', 'Client three', '03', 'Y', 'F3');
insert into dtrscrip values ('0001', 'S1', 'Scrip one', 'Y'), ('0001', 'S2', 'Scrip two', 'Y'), ('0001', 'S3', 'Scrip three', 'Y');
insert into dtrbook (firmnumber, finyear, trandate, holdingdate, settlementno, scripcode, isin, scripname, clientcode, clientname, branchcode, quantity, rate, drcr, source) values
 ('0001', 2024, date '2024-06-05', date '2024-06-30', 'ST1', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', '01', 100, 10, 'C', 'CLIENT'),
 ('0001', 2024, date '2024-06-05', date '2024-06-30', 'ST2', 'S2', 'INE2', 'Scrip two', 'C2', 'Client two', '02', 50, 10, 'C', 'TRANSFER'),
 ('0001', 2024, date '2024-06-05', date '2024-06-30', 'ST3', 'S3', 'INE3', 'Scrip three', 'C3', 'Client three', '03', 30, 10, 'C', 'CLIENT');
insert into dtrdp (firmnumber, finyear, trandate, settlementno, scripcode, isin, clientcode, quantity, rate, drcr, source) values
 ('0001', 2024, date '2024-06-05', 'ST1', 'S1', 'INE1', 'C1', 90, 10, 'C', 'CLIENT'), ('0001', 2024, date '2024-06-05', 'ST2', 'S2', 'INE2', 'C2', 40, 10, 'C', 'TRANSFER'),
 ('0001', 2024, date '2024-06-05', 'ST3', 'S3', 'INE3', 'C3', 20, 10, 'C', 'CLIENT');
insert into demopening values ('0001', 'S1', 'INE1', 'Scrip one', 'C1', 'Client one', '01', 'ST0', date '2024-04-01', 5, 'A', 'CLIENT', 'N');");
            Velmera.branomex loVelmera = Db.Login();
            // Without a branch login, all three scrips come back with a difference of 10.
            Assert.Equal(new[] { "S1|10", "S2|10", "S3|10" }, Rowkeys(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "DIFFERENCEQTY"));
            loVelmera = Db.Login();
            // Angle 2 shows each scrip's full book credit.
            Assert.Equal(new[] { "S1|100", "S2|50", "S3|30" }, Rowkeys(goBen.DematTransactionReconciliation(2, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "BOOKQTY"));
            loVelmera = Db.BranchLogin("C03", "03", 0);
            // The 03 login sees only S3, in angle 1 and, below, in angle 2.
            Assert.Equal(new[] { "S3|10" }, Rowkeys(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "DIFFERENCEQTY"));
            loVelmera = Db.BranchLogin("C03", "03", 0);
            Assert.Equal(new[] { "S3|30" }, Rowkeys(goBen.DematTransactionReconciliation(2, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "BOOKQTY"));
            loVelmera = Db.BranchLogin("C01", "01", 1);
            // The 01 login with 1 sees S1 and S2 but not S3. S2 has no opening row, so its OPENQTY
            // is 0.
            Assert.Equal(new[] { "S1|5", "S2|0" }, Rowkeys(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "OPENQTY"));
            loVelmera = Db.BranchLogin("C01", "01", 1);
            loVelmera.gnFamilyfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "F2", "" };
            // The F2 family filter narrows that result to C2's S2, with a DP quantity of 40.
            Assert.Equal(new[] { "S2|40" }, Rowkeys(goBen.DematTransactionReconciliation(1, gdFrom, gdTo, loVelmera, "", "", ""), "SCRIPCODE", "DPQTY"));
        }

        // A branch login of getPersonalPoatransaction (# and its dealer, not a sub-HO) gets its own dealer's voucher lines.
        [Fact]
        public void GetPersonalPoatransaction_of_a_branch_login()
        {
            // Both lines belong to voucher 1202400001; the injection is dealt by D1 and the
            // transfer-out by D2.
            Db.Exec(@"delete from ets_client; delete from identifier; delete from poatransaction; delete from countrymaster;
insert into ets_client (firmnumber, cliacccode, name, agent, particularscode) values ('0001', 'C1', 'Client one', 'NSE', 'CLIENT');
insert into ets_client (firmnumber, date1, particularscode, vouchnumber, quantity, reserved7, statuscode, cliacccode, dealercode, groupcode_sett, userid) values
 ('0001', date '2024-06-10', 'TRFERINJ', '1202400001', 100, 100, 'A', 'C1', 'D1', 'Z1', 'R1'), ('0001', date '2024-06-10', 'TRFEROUT', '1202400001', 40, 40, 'A', 'C1', 'D2', 'Z1', 'R1');
insert into identifier values ('0001', 'NSE', 'National', '05');
insert into poatransaction values ('0001', 'TRFERINJ', 'Injection', '0', 2024), ('0001', 'TRFEROUT', 'Transfer out', '0', 2024);
insert into countrymaster values ('0001', 'R1', 'Region one', '0');");
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcBranchid = "#D2";
            loVelmera.gcBranchcode = "D2";
            DataTable loRows = goBen.getPersonalPoatransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", "", "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            // The login with '#D2' and branch code D2 gets only the D2 line, the transfer-out.
            Assert.Equal(new[] { "TRFEROUT|1202400001" }, Rowkeys(loRows, "PARTICULARSCODE", "VOUCHNUMBER"));
        }
    }
}
