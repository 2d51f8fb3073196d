/*
 * Integration tests run each AldeRia.branomex job against a live database and check the returned
 * DataTable or DataSet and the message left in the login's gcErrormessage. Each setup helper first
 * deletes the rows of the tables it uses and then inserts a small fixed data set through Db.Exec,
 * so every test starts from known rows. All state travels in the Velmera.branomex object from
 * Db.Login: the open connection gcConn, the user, the financial year and the result message.
 * Several jobs leave that connection unusable after a call, so tests take a new login before the
 * next call wherever the asserts need a working connection.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex jobs: branch security, client-scrip brokerage, family segment activation,
    // actual delivery and firm rights, slip books, settlement master.
    public class AldeRiaSettlementsAndBillsTests
    {
        /// <summary>
        /// Jun28 falls inside settlement 101 (24 to 28 June), so most jobs are asked about the last
        /// day of that settlement.
        /// </summary>
        static readonly DateTime Jun28 = new DateTime(2024, 6, 28), Jun30 = new DateTime(2024, 6, 30);
        /// <summary>
        /// A single job instance serves every test; only the login object passed to each call
        /// differs between calls.
        /// </summary>
        static readonly AldeRia.branomex Alderia = new AldeRia.branomex();

        [Fact]
        public void BranchsecurityOfAFirmAndClosedConnection()
        {
            // Branchsecurity reads the firm through the login's connection, so the login must come
            // before the table is reset.
            Velmera.branomex loVelmera = Db.Login();
            // Only firm 0001 is asked for, so the 0002 branch row must be left out of the result.
            Db.Exec("delete from cm_firm;\ninsert into cm_firm (firm_id, firm_typecode, phone, defaultcity, active) values ('0001', 'HO', '111', 'Mumbai', 1), ('0002', 'BR', '222', 'Pune', 1)");
            DataTable loFirm = Alderia.Branchsecurity("0001", "datum", loVelmera);
            // The message ends with the count of matched rows, 1 here for the single firm 0001.
            Assert.Equal("Successfully looked up1", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "Mumbai" }, Db.Column(loFirm, "DEFAULTCITY"));
            // the job closes the connection it used
            Assert.Null(Alderia.Branchsecurity("0001", "datum", loVelmera));
            // A second call on the same login fails, returns null and reports a database access
            // error instead of the row.
            Assert.Equal("Database access error", loVelmera.gcErrormessage);
        }

        // Brokerage rates of C1 (two scrips), C2 and of firm 0002; C1's cash trades in two scrips.
        Velmera.branomex BrokerageSetup()
        {
            // The caller gets the login that is already connected, so the test can call a job on
            // it at once.
            Velmera.branomex loVelmera = Db.Login();
            // Firm 0002 also has a rate for C1 INFY (0.09), so any row showing 0.05 proves the
            // firm filter chose firm 0001's rate.
            Db.Exec("delete from clientscripbrokerage;\ndelete from clientmst;\ndelete from cashtrades;\n" +
                "insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cststatus) values ('0001', 2024, 'C1', 'Alpha', 'A'), ('0001', 2024, 'C2', 'Beta', 'A');\n" +
                "insert into clientscripbrokerage (firmnumber, clientcode, exchange, booktype, scripcode, fromdate, tradebrokerage, deliverybrokerage, minimumbrokerage, active) values " +
                "('0001', 'C1', 'NSE', '1', 'INFY', date '2024-04-01', 0.05, 0.5, 0.01, 1), ('0001', 'C1', 'NSE', '1', 'TCS', date '2024-04-01', 0.03, 0.3, 0.01, 1), " +
                "('0001', 'C2', 'NSE', '1', 'INFY', date '2024-04-01', 0.02, 0.2, 0.01, 1), ('0002', 'C1', 'NSE', '1', 'INFY', date '2024-04-01', 0.09, 0.9, 0.01, 1);\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, tradetype, quantity, marketrate, brokerage) values " +
                "('0001', 'NSE', '1', 101, date '2024-06-24', 'C1', 'INFY', 'B', 'D', 10, 1000, 50), ('0001', 'NSE', '1', 101, date '2024-06-25', 'C1', 'INFY', 'S', 'T', 10, 1000, 5), " +
                "('0001', 'NSE', '1', 101, date '2024-06-25', 'C1', 'TCS', 'B', 'D', 5, 2000, 30), ('0001', 'NSE', '1', 101, date '2024-06-25', 'C2', 'TCS', 'B', 'D', 1, 2000, 3)");
            // Because firm 0002's rate and C2's trade are also present, the tests can check that
            // each job keeps only the rows its filter and firm allow.
            return loVelmera;
        }

        [Fact]
        public void ClientscripbrokerageRatesTradesAndBoth()
        {
            Velmera.branomex loVelmera = BrokerageSetup();
            // The fifth argument is a SQL fragment appended to the query with its own leading
            // "and"; angle 4 lists C1's rates of firm 0001 only, so two rows (INFY, TCS) and not
            // firm 0002's INFY.
            DataTable loRates = Alderia.Clientscripbrokerage(4, 1, "", "", " and clientcode = 'C1'", "", "", "ORACLE", Jun28, Jun28, loVelmera);
            Assert.Equal("Rows : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "INFY", "TCS" }, Db.Column(loRates, "scripcode"));
            Assert.Equal(0.05m, Convert.ToDecimal(loRates.Rows[0]["tradebrokerage"]));
            // The client name is joined in from clientmst by the client code.
            Assert.Equal("Alpha", Convert.ToString(loRates.Rows[0]["clientname"]));

            // A new login is taken before every further call, as the job is not called twice on
            // one login in these asserts.
            loVelmera = Db.Login();
            // Angle 5 groups C1's trades by scrip, which gives two rows, one for INFY and one for
            // TCS.
            DataTable loTrades = Alderia.Clientscripbrokerage(5, 1, "", "", " and clientcode = 'C1'", "", "", "ORACLE", Jun28, Jun28, loVelmera);
            Assert.Equal("Rows : 2", loVelmera.gcErrormessage);
            DataRow loInfy = loTrades.Select("scripcode = 'INFY'")[0];
            Assert.Equal(0.5m, Convert.ToDecimal(loInfy["deliverybrokerage"]));
            Assert.Equal(0.05m, Convert.ToDecimal(loInfy["tradebrokerage"]));
            // INFY's brokerage 55 is the sum of the delivery buy's 50 and the trade sell's 5, and
            // the rates beside it are firm 0001's 0.5 and 0.05.
            Assert.Equal(55m, Convert.ToDecimal(loInfy["brokerage"]));

            loVelmera = Db.Login();
            // Angle 6 with no filter combines both kinds: three rate rows of firm 0001 (C1 INFY,
            // C1 TCS, C2 INFY) and three trade groups (C1 INFY, C1 TCS, C2 TCS), so six rows.
            DataTable loBoth = Alderia.Clientscripbrokerage(6, 1, "", "", "", "", "", "ORACLE", Jun28, Jun28, loVelmera);
            Assert.Equal("Rows : 6", loVelmera.gcErrormessage);
            Assert.Equal(3, Db.Column(loBoth, "recordtype").Count(x => x == "S"));
            // The rows come back sorted by client: C1 has two rates plus two trade groups, C2 one
            // of each.
            Assert.Equal(new[] { "C1", "C1", "C1", "C1", "C2", "C2" }, Db.Column(loBoth, "clientcode"));
        }

        [Fact]
        public void ClientscripbrokerageWrongFilterAndClosedConnection()
        {
            Velmera.branomex loVelmera = BrokerageSetup();
            // An unknown column in the filter makes the query fail; the job returns null and a
            // message beginning with "1#".
            Assert.Null(Alderia.Clientscripbrokerage(4, 1, "", "", " and nosuchcolumn = 1", "", "", "ORACLE", Jun28, Jun28, loVelmera));
            Assert.StartsWith("1#", loVelmera.gcErrormessage);
            // After that failure the same login cannot run even a valid query, and the message
            // becomes "5#SQL connection error.".
            Assert.Null(Alderia.Clientscripbrokerage(4, 1, "", "", "", "", "", "ORACLE", Jun28, Jun28, loVelmera));
            Assert.Equal("5#SQL connection error.", loVelmera.gcErrormessage);
        }

        [Fact]
        public void FamilysegactivateOfTheFirmAndYear()
        {
            // The rows are stamped with the login's own gnFinancialyear so that the job's year
            // filter can match them.
            Velmera.branomex loVelmera = Db.Login();
            // Besides C1 and C2 (family F1), the data has an inactive row (F2, active 0), a row
            // whose last value is 'X' (F3) and a row of firm 0002; the first call shows all three
            // are left out.
            Db.Exec("delete from family_segactivate;\ninsert into family_segactivate values " +
                "('0001', '" + loVelmera.gnFinancialyear + "', 'F1', 'Family one', 'C1', 'CM', date '2024-04-01', 1, 'N'), ('0001', '" + loVelmera.gnFinancialyear + "', 'F1', 'Family one', 'C2', 'FO', date '2024-04-01', 1, 'N'), " +
                "('0001', '" + loVelmera.gnFinancialyear + "', 'F2', 'Family two', 'C3', 'CM', date '2024-04-01', 0, 'N'), ('0001', '" + loVelmera.gnFinancialyear + "', 'F3', 'Family three', 'C4', 'CM', date '2024-04-01', 1, 'X'), " +
                "('0002', '" + loVelmera.gnFinancialyear + "', 'F4', 'Family four', 'C5', 'CM', date '2024-04-01', 1, 'N')");
            // The fifth argument is the extra condition, left empty here.
            DataTable loFamily = Alderia.getfamilysegactivate(1, 1, "ORACLE", "", "", "", loVelmera);
            Assert.Equal("Rows : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loFamily, "COL_CLIENT_CODE").OrderBy(x => x).ToArray());

            loVelmera = Db.Login();
            // The extra condition must start with its own " AND" and narrows F1 to the FO segment,
            // leaving only C2.
            loFamily = Alderia.getfamilysegactivate(1, 1, "ORACLE", "", " AND COL_SEGMENT = 'FO'", "", loVelmera);
            Assert.Equal(new[] { "C2" }, Db.Column(loFamily, "COL_CLIENT_CODE"));
            // A job already run on this login leaves it unusable, so the third call returns null
            // with the connection message.
            Assert.Null(Alderia.getfamilysegactivate(1, 1, "ORACLE", "", "", "", loVelmera));
            Assert.Equal("5#SQL connection error.", loVelmera.gcErrormessage);
        }

        // Books NSE/1 101, 102 and BSE/1 101 of firm 0001, one of firm 0002; deliveries of two clients; rights of two users.
        Velmera.branomex BookSetup()
        {
            // The actrights rows below use this login's gcUserid, so rights looked up "for the
            // login" are exactly those two rows.
            Velmera.branomex loVelmera = Db.Login();
            // delhold holds A1's INFY in both NSE 101 (10) and BSE 101 (7), and A2's TCS in NSE
            // 102; OPER2 has a right of 1 on NSE 102 and of 0 on NSE 101.
            Db.Exec("delete from exchtab;\ndelete from bookhdr;\ndelete from delhold;\ndelete from actrights;\n" +
                "insert into exchtab values ('NSE', 'National', 'C1'), ('BSE', 'Bombay', 'C2');\n" +
                "insert into bookhdr values ('0001', 'NSE', '1', 101), ('0001', 'NSE', '1', 102), ('0001', 'BSE', '1', 101), ('0002', 'NSE', '1', 103);\n" +
                "insert into delhold values ('NSE', '1', 101, 'A1', 'INFY', 10), ('NSE', '1', 102, 'A2', 'TCS', 5), ('BSE', '1', 101, 'A1', 'INFY', 7);\n" +
                "insert into actrights values ('0001', '" + loVelmera.gcUserid + "', 'NSE', '1', 101, 1), ('0001', '" + loVelmera.gcUserid + "', 'BSE', '1', 101, 1), " +
                "('0001', 'OPER2', 'NSE', '1', 102, 1), ('0001', 'OPER2', 'NSE', '1', 101, 0)");
            // The login stays open for the caller; the delivery and rights tests run several calls
            // on it.
            return loVelmera;
        }

        [Fact]
        public void ActualdeliverydetailsByBookRangeAndDeliveries()
        {
            Velmera.branomex loVelmera = BookSetup();
            // The arguments are exchange flag and code, book type flag and code, settlement range,
            // angle and flag; one NSE book 101 matches, reported as "RESULTSET:1", with the
            // exchange name joined from exchtab.
            DataTable loBooks = Alderia.getActualdeliverydetails(0, "NSE", 0, "1", 101, 101, 1, 1, "", "", "", loVelmera);
            Assert.Equal("RESULTSET:1", loVelmera.gcErrormessage);
            Assert.Equal("National", Convert.ToString(loBooks.Rows[0]["EXCH_NAME"]));

            // Setting the book type flag to 1 with an empty code takes every book type, so both
            // NSE books 101 and 102 come back; BSE 101 is left out by the exchange.
            loBooks = Alderia.getActualdeliverydetails(0, "NSE", 1, "", 101, 102, 2, 1, "", "", "", loVelmera);
            Assert.Equal(new[] { "101", "102" }, Db.Column(loBooks, "BOOK_NO").OrderBy(x => x).ToArray());

            // With the exchange flag 1 and angle 1001 the job reads deliveries of all exchanges,
            // filtered to account A1 by the trailing condition.
            DataTable loDelivery = Alderia.getActualdeliverydetails(1, "", 0, "", 0, 0, 1001, 0, "0", "", " And Acctrno = 'A1'", loVelmera);
            Assert.Equal("RESULTSET:2", loVelmera.gcErrormessage);
            // A1's quantities add up as 10 from NSE 101 plus 7 from BSE 101, which makes 17; A2's
            // 5 is left out.
            Assert.Equal(17m, Db.Column(loDelivery, "QTY").Sum(x => Convert.ToDecimal(x)));
        }

        [Fact]
        public void FirmrightsOfTheLoginAnOperatorAndAll()
        {
            Velmera.branomex loVelmera = BookSetup();
            // Angle 1 takes the login's own rights, so the two rows cover BSE 101 and NSE 101 and
            // come back sorted by exchange code.
            DataTable loRights = Alderia.getFirmrights(1, "", loVelmera);
            Assert.Equal("RESULTSET:2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "BSE", "NSE" }, Db.Column(loRights, "EXCH_CODE"));

            // For OPER2 only book 102 comes back; the NSE 101 row with 0 does not appear.
            loRights = Alderia.getFirmrights(2, "OPER2", loVelmera);
            Assert.Equal(new[] { "102" }, Db.Column(loRights, "BOOK_NO"));

            // Angle 3 is passed no user; the message again reports the number of rows returned.
            loRights = Alderia.getFirmrights(3, "", loVelmera);
            Assert.Equal("RESULTSET:3", loVelmera.gcErrormessage);

            // Closing the connection by hand shows the job's reply when the connection is not
            // open.
            loVelmera.gcConn.Close();
            Assert.Null(Alderia.getFirmrights(1, "", loVelmera));
            // This job reports a closed connection with its own wording, unlike the "ERROR:99"
            // text of the slip book and bill jobs.
            Assert.Equal("Connection Error:Check The Connection String", loVelmera.gcErrormessage);
        }

        [Fact]
        public void SlipbookOfTheFirmAndAMissingCondition()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Row U2 is inserted before U1, so the later assert on the order shows that the job
            // sorts its result.
            Db.Exec("delete from slipbook0001;\ninsert into slipbook0001 (cunicodenumber, cpeillnumber, cdeductibleexplanation, crecordtype, cclientcode, nfromslipno, ntoslipno, cstatus) values " +
                "('U2', 'B1', 'Issued', 'DIS', 'C1', 11, 20, 'I'), ('U1', 'B1', 'Issued', 'DIS', 'C1', 1, 10, 'I'), ('U3', 'B2', 'Issued', 'DIS', 'C2', 21, 30, 'I')");
            // The condition here is a bare predicate with no leading "and", unlike the filters of
            // the other jobs.
            DataTable loSlips = Alderia.getslipbook(1, 1, "", "cclientcode = 'C1'", "", loVelmera);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "U1", "U2" }, Db.Column(loSlips, "CUNICODENUMBER"));
            // The job sets a four-column primary key on the returned table.
            Assert.Equal(4, loSlips.PrimaryKey.Length);

            // An empty condition makes the query fail: null is returned with a message starting
            // "Error : ".
            Assert.Null(Alderia.getslipbook(1, 1, "", "", "", loVelmera));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            // A connection closed before the call gives null and the fixed "ERROR:99" message; "1
            // = 1" only fills the required condition.
            Assert.Null(Alderia.getslipbook(1, 1, "", "1 = 1", "", loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Settlements of firm 0001: NSE/1 100 (closed), 101 and 102 (open), BSE/1 101, NSE/F 201 (FO); firm 0002 NSE/1 101.
        Velmera.branomex SettlementSetup()
        {
            // Every settlement is of financial year 2024, and 100 is the only closed one
            // (closeflag 1, status 'C').
            Velmera.branomex loVelmera = Db.Login();
            // NSE 101 of firm 0002 has the same exchange, book and number as firm 0001's, so any
            // count of 1 for NSE/1/101 shows the firm filter at work.
            Db.Exec("delete from settlementmaster;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, closeflag, status) values " +
                "('0001', 2024, 'NSE', '1', 100, 'CSH', date '2024-06-17', date '2024-06-21', date '2024-06-25', 1, 'C'), ('0001', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), " +
                "('0001', 2024, 'NSE', '1', 102, 'CSH', date '2024-07-01', date '2024-07-05', date '2024-07-08', 0, 'O'), ('0001', 2024, 'BSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O'), " +
                "('0001', 2024, 'NSE', 'F', 201, 'FO', date '2024-06-01', date '2024-06-27', date '2024-06-30', 0, 'O'), ('0002', 2024, 'NSE', '1', 101, 'CSH', date '2024-06-24', date '2024-06-28', date '2024-07-01', 0, 'O')");
            // The settlement tests call the job many times on this one login, including after it
            // returns null for a missing book.
            return loVelmera;
        }

        [Fact]
        public void SettlementmasterBySettlementDateAndList()
        {
            Velmera.branomex loVelmera = SettlementSetup();
            // Angle 5 needs exchange, book type and settlement; it finds firm 0001's NSE/1/101
            // only, with the settlement number in parameter3 and its payout date of 1 July.
            DataTable loSettlement = Alderia.getSettlementmaster(1, 5, "NSE", "1", 101, Jun28, loVelmera);
            Assert.Equal("No of records fetched - 1", loVelmera.gcErrormessage);
            Assert.Equal("101", Db.Column(loSettlement, "parameter3")[0]);
            Assert.Equal(new DateTime(2024, 7, 1), Convert.ToDateTime(loSettlement.Rows[0]["payoutdate"]));

            // angle 6: the open settlements of the book started by the day
            loSettlement = Alderia.getSettlementmaster(1, 6, "NSE", "1", -1, Jun28, loVelmera);
            // Angle 6 returns the settlement number in the gcdrcr column.
            Assert.Equal(new[] { "101" }, Db.Column(loSettlement, "gcdrcr"));

            // angle 1: the list of the year (every firm), open ones
            loSettlement = Alderia.getSettlementmaster(1, 1, "NSE", "", 0, Jun28, loVelmera);
            Assert.Equal("No of records fetched - 4", loVelmera.gcErrormessage);

            // angle 89: F&O settlements from the day on; 10: one settlement of a book
            loSettlement = Alderia.getSettlementmaster(1, 89, "", "", 0, Jun28, loVelmera);
            Assert.Equal(new[] { "201" }, Db.Column(loSettlement, "parameter3"));
            // Angle 10 returns the exchange code in gcexch.
            loSettlement = Alderia.getSettlementmaster(1, 10, "BSE", "1", 101, Jun28, loVelmera);
            Assert.Equal(new[] { "BSE" }, Db.Column(loSettlement, "gcexch"));
        }

        [Fact]
        public void SettlementmasterOfTheDayByFirmOfTheYearTradesAndEveryFirm()
        {
            Velmera.branomex loVelmera = SettlementSetup();
            // Only firm 0001 gets a sequence row for the current year, and the BSE trade belongs
            // to firm 0002.
            Db.Exec("delete from sequence where firmnumber in ('0001', '0002');\ndelete from cashtrades;\n" +
                "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, clientcode, scripcode, quantity) values ('0001', 'NSE', '1', 101, 'C1', 'INFY', 10), ('0002', 'BSE', '1', 101, 'C1', 'INFY', 10)");
            // 98: settlements running on the day of the firms of the year; 99: those with trades
            DataTable loSettlement = Alderia.getSettlementmaster(1, 98, "", "", 0, Jun28, loVelmera);
            // parameter1 holds the exchange and parameter3 the settlement; rows are sorted by
            // exchange then number, and firm 0002's NSE 101 is absent because that firm has no
            // sequence row.
            Assert.Equal(new[] { "BSE101", "NSE101", "NSE201" }, loSettlement.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["parameter1"]) + r["parameter3"]).ToArray());
            loSettlement = Alderia.getSettlementmaster(1, 99, "", "", 0, Jun28, loVelmera);
            // Only firm 0001's NSE 101 has a trade of that firm, so BSE 101 drops out of angle 99
            // even though a BSE 101 trade exists for firm 0002.
            Assert.Equal(new[] { "NSE" }, Db.Column(loSettlement, "gcexch"));

            // 509: every firm's settlements of the exchange on the day; 11: a book's, closed ones too
            loSettlement = Alderia.getSettlementmaster(1, 509, "NSE", "", 0, Jun28, loVelmera);
            // Angle 509 ignores the firm of the login and returns rows of both firms for NSE.
            Assert.Equal(new[] { "0001", "0001", "0002" }, Db.Column(loSettlement, "firmnumber").OrderBy(x => x).ToArray());
            loSettlement = Alderia.getSettlementmaster(1, 11, "NSE", "1", 0, Jun28, loVelmera);
            Assert.Equal(new[] { "101" }, Db.Column(loSettlement, "parameter3"));

            // 60 takes an empty result as it is
            loSettlement = Alderia.getSettlementmaster(1, 60, "NSE", "1", 0, new DateTime(2024, 4, 1), loVelmera);
            Assert.Equal("No of records fetched - 0", loVelmera.gcErrormessage);
            // The table is empty rather than null, unlike angle 7 in the next test.
            Assert.Empty(loSettlement.Rows);
        }

        [Fact]
        public void SettlementmasterNeedsABookAndReportsAnEmptyDay()
        {
            Velmera.branomex loVelmera = SettlementSetup();
            // An empty book type with angle 5 is refused before any query: null and "Please select
            // any BB".
            Assert.Null(Alderia.getSettlementmaster(1, 5, "NSE", "", 101, Jun28, loVelmera));
            Assert.Equal("Please select any BB", loVelmera.gcErrormessage);
            // Angle 10 needs the exchange as well; the refusal reuses the same message.
            Assert.Null(Alderia.getSettlementmaster(1, 10, "", "1", 101, Jun28, loVelmera));
            Assert.Equal("Please select any BB", loVelmera.gcErrormessage);

            loVelmera = Db.Login();
            Assert.Null(Alderia.getSettlementmaster(1, 88, "", "", 0, new DateTime(2024, 8, 1), loVelmera));
            // The date in the message is written month first (08/01/2024 for 1 August).
            Assert.Equal("Settlement dates starting from and greater than 08/01/2024", loVelmera.gcErrormessage);
            // Angle 7 turns an empty result into null with "No data found", where angle 60
            // returned an empty table.
            Assert.Null(Alderia.getSettlementmaster(1, 7, "", "", 0, new DateTime(2024, 4, 1), loVelmera));
            Assert.Equal("No data found", loVelmera.gcErrormessage);
        }

        // Demat transactions of firm 0001 in NSE/1 101 on 28 June: CDSL, NSDL suppressed, NSDL registered, tmcode 8, one tmcode 7
        // (left out); one of 27 June, one of firm 0002.
        Velmera.branomex DematSetup()
        {
            // C2's NSDL row has suppressdpid 1, C1's NSDL row has regn_type1 'R', and only C1's
            // CDSL INFY row carries trade_plus_filler3, so each row can be told apart in the
            // results.
            Velmera.branomex loVelmera = Db.Login();
            // Each row has its own incomfrom letter, A to G, so the order and membership of the
            // result can be read off that column.
            Db.Exec("delete from demattrans;\ninsert into demattrans (firmnumber, exchgseg_code, booktype, sett_no, billdate, orderdate, party_code, scrip_cd, qty, trans_cat, scheme_code, posted_branch, tmcode, dptype, regn_type1, suppressdpid, trade_plus_filler3, incomfrom) values " +
                "('0001', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C1', 'INFY', 10, 'F', 0, 0, 1, 'CDSL', null, 0, '99418', 'B'), ('0001', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C2', 'TCS', 5, 'T', 0, 0, 1, 'NSDL', null, 1, null, 'A'), " +
                "('0001', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C1', 'TCS', 3, 'F', 0, 0, 1, 'NSDL', 'R', 0, null, 'C'), ('0001', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C3', 'WIPRO', 2, 'F', 0, 0, 8, 'CDSL', null, 0, null, 'D'), " +
                "('0001', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C4', 'WIPRO', 2, 'F', 0, 0, 7, 'CDSL', null, 0, null, 'E'), ('0001', 'NSE', '1', 101, date '2024-06-27', date '2024-06-27', 'C1', 'INFY', 4, 'F', 0, 0, 1, 'CDSL', null, 0, null, 'F'), " +
                "('0002', 'NSE', '1', 101, date '2024-06-28', date '2024-06-28', 'C1', 'INFY', 9, 'F', 0, 0, 1, 'CDSL', null, 0, null, 'G')");
            return loVelmera;
        }

        /// <summary>
        /// Fixes exchange NSE, book type 1 and settlement 101 to 101 of the given day, leaving the
        /// angle and the data criteria to the caller.
        /// </summary>
        DataTable Demat(Velmera.branomex loVelmera, int tnAngle, string tcDatacriteria, DateTime tdDate)
        {
            // The date serves as both the from and the to date.
            return Alderia.demattransaction(0, "NSE", 0, "1", 101, 101, 0, tnAngle, 1, "ORACLE", "", "", "", tdDate, tdDate, tcDatacriteria, 0, loVelmera);
        }

        [Fact]
        public void DemattransactionStatusesByAngle()
        {
            Velmera.branomex loVelmera = DematSetup();
            // Angle 4 keeps the four rows of 28 June of firm 0001 other than tmcode 7; the 27 June
            // row and firm 0002's row also drop out.
            DataTable loDemat = Demat(loVelmera, 4, "", Jun28);
            Assert.Equal("Record Count 4", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "1", "2", "3", "6" }, Db.Column(loDemat, "TRANSSTATUS"));
            // C2, the suppressed NSDL row, gets status 1; C3, tmcode 8, gets status 6; the two C1
            // rows get 2 and 3. Rows come back in status order.
            Assert.Equal(new[] { "C2", "C1", "C1", "C3" }, Db.Column(loDemat, "party_code"));

            loVelmera = Db.Login();
            // Criteria "T" leaves only C2, whose row is the only one with trans_cat 'T'.
            Assert.Equal(new[] { "C2" }, Db.Column(Demat(loVelmera, 4, "T", Jun28), "party_code"));
            loVelmera = Db.Login();
            loDemat = Demat(loVelmera, 6, "", Jun28);
            // Angle 6 returns the same four rows sorted by incomfrom, each with status 0.
            Assert.Equal(new[] { "A", "B", "C", "D" }, Db.Column(loDemat, "incomfrom"));
            Assert.Equal(new[] { "0", "0", "0", "0" }, Db.Column(loDemat, "TRANSSTATUS"));
            loVelmera = Db.Login();
            // Angle 8 keeps only C1's INFY row, the one that has trade_plus_filler3 set.
            Assert.Equal(new[] { "INFY" }, Db.Column(Demat(loVelmera, 8, "", Jun28), "SCRIP_CD"));
        }

        [Fact]
        public void DemattransactionOfAnEmptyDayAndAWrongFilter()
        {
            Velmera.branomex loVelmera = DematSetup();
            // A day with no transactions gives null and "No Record found", not an empty table.
            Assert.Null(Demat(loVelmera, 4, "", new DateTime(2024, 6, 1)));
            Assert.Equal("No Record found", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // With both flags set to 1, the bad filter in the twelfth argument makes the query
            // fail, giving "Error : ".
            Assert.Null(Alderia.demattransaction(1, "", 1, "", 0, 0, 0, 5, 1, "ORACLE", "", " and nosuchcolumn = 1", "", Jun28, Jun28, "", 0, loVelmera));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
        }

        // Bills of NSE/1 101 (C1 debit 1000, C2 credit 500), NSE/1 100 (C1 200) and of firm 0002; C1's opening balances,
        // the clients' accounts and C1's two and C2's one trade in 101.
        Velmera.branomex BillSetup()
        {
            // The settlement rows are loaded first; the login from that setup is dropped and a
            // fresh one used.
            SettlementSetup();
            Velmera.branomex loVelmera = Db.Login();
            // The bills hold C1's debit of 1000 and C2's credit of -500 in NSE 101; C1 has opening
            // balances of 300 ('O') and 50 ('C') in firm 0001, while C2's 70 belongs to firm 0002.
            Db.Exec("delete from bills;\ndelete from openingbalances;\ndelete from clientmst;\ndelete from acmaster;\ndelete from billtransactions;\n" +
                "insert into bills (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billno, billdate, duedate, billamount, brokerage, servicetax, stt, stampduty, billdata) values " +
                "('0001', 2024, 'NSE', '1', 101, 'C1', 1, date '2024-06-28', date '2024-07-01', 1000, 10, 2, 1, 1, 'B1'), ('0001', 2024, 'NSE', '1', 101, 'C2', 2, date '2024-06-28', date '2024-07-01', -500, 5, 1, 1, 0, 'B2'), " +
                "('0001', 2024, 'NSE', '1', 100, 'C1', 3, date '2024-06-21', date '2024-06-25', 200, 2, 0, 0, 0, 'B3'), ('0002', 2024, 'NSE', '1', 101, 'C1', 4, date '2024-06-28', date '2024-07-01', 999, 0, 0, 0, 0, 'B4');\n" +
                "insert into openingbalances values ('0001', 'C1', 300, 'O'), ('0001', 'C1', 50, 'C'), ('0002', 'C2', 70, 'O');\n" +
                "insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cststatus) values ('0001', 2024, 'C1', 'Alpha', 'A'), ('0001', 2024, 'C2', 'Beta', 'A');\n" +
                "insert into acmaster (firmnumber, accode, acname, familycode, teamleadercode, subfamilycode, email, active) values ('0001', 'C1', 'Alpha', 'F1', 'T1', 'S1', 'a@x.in', 'Y'), ('0001', 'C2', 'Beta', 'F2', 'T2', 'S2', 'b@x.in', 'Y');\n" +
                "insert into billtransactions (firmnumber, exchange, book_type, settlement_no, cl_code, security_cd, buy_sell, quantity, rate, trade_date) values " +
                "('0001', 'NSE', '1', 101, 'C1', 'INFY', 'B', 10, 100, date '2024-06-24'), ('0001', 'NSE', '1', 101, 'C1', 'TCS', 'S', 5, 200, date '2024-06-25'), ('0001', 'NSE', '1', 101, 'C2', 'INFY', 'S', 5, 100, date '2024-06-26')");
            // The login stays open; the bill tests call several angles on it in a row.
            return loVelmera;
        }

        /// <summary>
        /// tnEntire goes to both the exchange flag and the book type flag, so 1 widens both at once
        /// while the settlement range stays 101 to 101.
        /// </summary>
        DataTable Billinformation(Velmera.branomex loVelmera, int tnEntire, int tnAngle)
        {
            return Alderia.getBillsummaryInformation(tnEntire, "NSE", tnEntire, "1", 101, 101, tnAngle, 1, "ORACLE", "", "", loVelmera);
        }

        [Fact]
        public void BillsummaryInformationBillsBalancesAndTrades()
        {
            Velmera.branomex loVelmera = BillSetup();
            // Angle 1 lists firm 0001's two bills of settlement 101 with client names; firm 0002's
            // bill and settlement 100 are left out.
            DataTable loBills = Billinformation(loVelmera, 0, 1);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "Alpha", "Beta" }, Db.Column(loBills, "clientname").OrderBy(x => x).ToArray());

            // 2: with every opening balance; 3: debit bills with the opening ones; 11: credit bills
            loBills = Billinformation(loVelmera, 0, 2);
            // C1's closing balance is 1000 + 300 + 50 = 1350, both opening rows counted.
            Assert.Equal(1350m, Convert.ToDecimal(loBills.Select("clientcode = 'C1'")[0]["closingbalance"]));
            // C2 has no opening balance in firm 0001, so its closing balance is the bill alone,
            // -500.
            Assert.Equal(-500m, Convert.ToDecimal(loBills.Select("clientcode = 'C2'")[0]["closingbalance"]));
            loBills = Billinformation(loVelmera, 0, 3);
            // Only C1's debit bill is returned, and its opening balance is 300, without the 50 of
            // the 'C' row.
            Assert.Equal(new[] { "300" }, Db.Column(loBills, "openingbalance").Select(x => Convert.ToDecimal(x).ToString("0")).ToArray());
            Assert.Equal(new[] { "C2" }, Db.Column(Billinformation(loVelmera, 0, 11), "clientcode"));

            // 5: totals by settlement of every exchange; 4: the bills' trades with the client's account
            loBills = Billinformation(loVelmera, 1, 5);
            Assert.Equal(new[] { "100", "101" }, Db.Column(loBills, "settlementno"));
            // The 101 row shows C2's -500 bill as a credit of 500.
            Assert.Equal(500m, Convert.ToDecimal(loBills.Rows[1]["creditamount"]));
            loBills = Billinformation(loVelmera, 0, 4);
            // One row per trade of settlement 101, in order: C1's INFY and TCS, then C2's INFY.
            Assert.Equal(new[] { "INFY", "TCS", "INFY" }, Db.Column(loBills, "security_cd"));
            Assert.Equal(new[] { "F1", "F1", "F2" }, Db.Column(loBills, "familycode"));
            // Each trade row carries its client's family from acmaster and its client's bill data,
            // B2 for C2.
            Assert.Equal("B2", Db.Column(loBills, "billdata")[2]);
        }

        [Fact]
        public void BillsummaryInformationBySettlementAndErrors()
        {
            Velmera.branomex loVelmera = BillSetup();
            // 7 always takes the book type and settlement range; 8 the bills with their charges
            DataTable loBills = Billinformation(loVelmera, 1, 7);
            // Settlement 101 of firm 0001 has two billed clients; firm 0002's bill for C1 is not
            // counted.
            Assert.Equal(new[] { "2" }, Db.Column(loBills, "clients"));
            loBills = Billinformation(loVelmera, 0, 8);
            // C1's charges are 10 + 2 + 1 + 1 = 14 and C2's 5 + 1 + 1 + 0 = 7; as strings "14"
            // sorts before "7".
            Assert.Equal(new[] { "14", "7" }, Db.Column(loBills, "charges").Select(x => Convert.ToDecimal(x).ToString("0")).OrderBy(x => x).ToArray());

            // A filter naming an unknown column makes the query fail, giving null and "Error : ".
            Assert.Null(Alderia.getBillsummaryInformation(0, "NSE", 0, "1", 101, 101, 1, 1, "ORACLE", "", " and nosuchcolumn = 1", loVelmera));
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            // After that failure the same login cannot be used again, so this call ends with
            // "ERROR:99".
            Assert.Null(Billinformation(loVelmera, 0, 1));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void BillsummaryInformationOfABooktypeCodeWithAnApostrophe()
        {
            Velmera.branomex loVelmera = BillSetup();
            // The doubled quote in the SQL literal stores the book type T'T in both of firm 0001's
            // bills of settlement 101.
            Db.Exec("update bills set booktype = 'T''T' where firmnumber = '0001' and settlementno = 101");
            // The job is passed the book type as typed, with a single apostrophe, and still finds
            // both bills for angle 1, C2's credit bill for angle 11 and the settlement totals for
            // angle 5.
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(Alderia.getBillsummaryInformation(0, "NSE", 0, "T'T", 101, 101, 1, 1, "ORACLE", "", "", loVelmera), "clientcode").OrderBy(x => x).ToArray());
            Assert.Equal(new[] { "C2" }, Db.Column(Alderia.getBillsummaryInformation(0, "NSE", 0, "T'T", 101, 101, 11, 1, "ORACLE", "", "", loVelmera), "clientcode"));
            Assert.Equal(new[] { "101" }, Db.Column(Alderia.getBillsummaryInformation(0, "NSE", 0, "T'T", 101, 101, 5, 1, "ORACLE", "", "", loVelmera), "settlementno"));
        }

        /// <summary>
        /// The filter Billsummary needs: one exchange, book and settlement condition on alias b,
        /// with its own leading " and".
        /// </summary>
        const string Settlement101 = " and ((b.exchange = 'NSE' and b.booktype = '1' and b.settlementno = 101))";

        // C1 owes 400 before 28 June (a later posting left out), C2 is owed 200.
        Velmera.branomex OutstandingSetup(string tcTemplate)
        {
            // Loads the settlements and bills as well; the ledger then supplies the opening
            // balances computed before the bill date.
            BillSetup();
            Velmera.branomex loVelmera = Db.Login();
            // C1's 500 debit and 100 credit fall before 28 June and its 1000 on 1 July after it;
            // firm 0002's 999 credit for C2 must be left out.
            Db.Exec("delete from ledger;\ndelete from companydetails;\n" +
                "insert into ledger (firmnumber, accode, voucherdate, debit, credit) values ('0001', 'C1', date '2024-06-20', 500, 0), ('0001', 'C1', date '2024-06-25', 0, 100), " +
                "('0001', 'C1', date '2024-07-01', 1000, 0), ('0001', 'C2', date '2024-06-20', 0, 200), ('0002', 'C2', date '2024-06-20', 0, 999)" +
                (tcTemplate == null ? "" : ";\ninsert into companydetails values ('0001', '" + Db.Year + "', 'Firm one', 5, '" + tcTemplate + "')"));
            return loVelmera;
        }

        [Fact]
        public void BillsummaryOutstandingWithOpeningBalancesAndMailText()
        {
            Velmera.branomex loVelmera = OutstandingSetup(null);
            // The date is the cut-off for the opening balance, and the sixth argument is the
            // settlement filter.
            DataTable loOutstanding = Alderia.Billsummary("", 0, "", 0, 1, Settlement101, "", Jun28, loVelmera);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loOutstanding, "clientcode"));
            // C1's opening debit is 500 - 100 = 400; the 1 July debit is after the date and is not
            // counted.
            Assert.Equal(400m, Convert.ToDecimal(loOutstanding.Rows[0]["openingdebit"]));
            // C2's opening credit is 200 from firm 0001 alone.
            Assert.Equal(200m, Convert.ToDecimal(loOutstanding.Rows[1]["openingcredit"]));
            string lcMail = Convert.ToString(loOutstanding.Rows[0]["mailtemplate"]);
            Assert.StartsWith("Client : C1 , Bill Date : ", lcMail);
            // The built-in text lists client, bill date, exchange, book type, settlement, opening
            // balance and bill amount, each value ending in " , "; debit amounts are marked "Dr".
            Assert.EndsWith("Exchange : NSE , Book Type : 1 , Settlement : 101 , Opening Balance : 400 Dr , Bill Amount : 1000 Dr , ", lcMail);

            // the firm's own mail text, its tokens filled in
            loVelmera = OutstandingSetup("#CLIENTCODE# #BILLDATE# #OPENING# #DEBIT##CREDIT#");
            loOutstanding = Alderia.Billsummary("", 0, "", 0, 1, Settlement101, "", Jun28, loVelmera);
            // For C2, #OPENING# becomes "200 Cr", #DEBIT# becomes empty and #CREDIT# becomes "500
            // Cr", and the bill date is written day/Mon/year.
            Assert.Equal("C2 28/Jun/2024 200 Cr 500 Cr", Convert.ToString(loOutstanding.Rows[1]["mailtemplate"]));
        }

        [Fact]
        public void BillsummaryWithJournalVouchersAddsTheirEntriesAndOpenings()
        {
            Velmera.branomex loVelmera = OutstandingSetup(null);
            // A journal voucher of 40 on 26 June, marked with voucherstatus 'J', is added for C1.
            Db.Exec("insert into ledger (firmnumber, accode, voucherdate, debit, credit, voucherstatus) values ('0001', 'C1', date '2024-06-26', 40, 0, 'J')");
            // The fourth argument set to 1 splits each client into BILL, JV and OPENING rows,
            // sorted by client and then entry type; C2 has no journal voucher, so five rows.
            DataTable loOutstanding = Alderia.Billsummary("", 0, "", 1, 1, Settlement101, "", Jun28, loVelmera);
            Assert.Equal("No of Records : 5", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1BILL", "C1JV", "C1OPENING", "C2BILL", "C2OPENING" }, loOutstanding.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["clientcode"]) + r["entrytype"]).ToArray());
            // The JV row carries the voucher's 40 as its debit; the opening rows show no bill
            // debit.
            Assert.Equal(new[] { "1000", "40", "0", "0", "0" }, Db.Column(loOutstanding, "billdebit").Select(x => Convert.ToDecimal(x).ToString("0")).ToArray());
            // Credits are summed across billcredit and openingcredit, so the assert does not
            // depend on which column holds them: C1's opening 100, C2's bill 500 and C2's opening
            // 200.
            Assert.Equal(new[] { "0", "0", "100", "500", "200" }, Db.Column(loOutstanding, "billcredit").Zip(Db.Column(loOutstanding, "openingcredit"), (b, o) => (Convert.ToDecimal(b) + Convert.ToDecimal(o)).ToString("0")).ToArray());
            // C1's opening debit in this mode is 1500, the 500 and the 1000 ledger debits; the 40
            // of the journal voucher is in its own row.
            Assert.Equal(1500m, Convert.ToDecimal(loOutstanding.Rows[2]["openingdebit"]));
            // C1's bill row carries the date of the journal voucher, 26 June, as its last voucher
            // date.
            Assert.Equal(new DateTime(2024, 6, 26), Convert.ToDateTime(loOutstanding.Rows[0]["lastvoucherdate"]));
        }

        [Fact]
        public void BillsummaryNeedsAFilterAndAConnection()
        {
            Velmera.branomex loVelmera = OutstandingSetup(null);
            // Without a settlement filter the job refuses before any query.
            Assert.Null(Alderia.Billsummary("", 0, "", 0, 1, "", "", Jun28, loVelmera));
            Assert.Equal("Please select the settlements for the outstanding", loVelmera.gcErrormessage);
            // That refusal still leaves the login unusable, so a valid call right after it gets
            // "ERROR:99".
            Assert.Null(Alderia.Billsummary("", 0, "", 0, 1, Settlement101, "", Jun28, loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Service tax account ST1 (two postings in June, one in July), the charges accounts TRX and SEBI, another firm's
        // service tax; brokerage of C1 in two trades, C2's trade without brokerage.
        Velmera.branomex ServicetaxSetup()
        {
            // The service tax job finds the firms of the year through the sequence row, so only
            // firm 0001 is set up that way.
            Velmera.branomex loVelmera = Db.Login();
            // ST1 has a credit of 180 and a debit of 30 in June and a credit of 99 on 5 July; C2's
            // exposure row has no brokerage.
            Db.Exec("delete from acmaster;\ndelete from ledger;\ndelete from gttaxable_exposure_bm;\ndelete from sequence where firmnumber in ('0001', '0002');\n" +
                "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "');\n" +
                "insert into acmaster (firmnumber, accode, acname, actype, active) values ('0001', 'ST1', 'Service tax', 'ST', 'Y'), ('0001', 'TRX', 'Transaction charges', 'TC', 'Y'), " +
                "('0001', 'SEBI', 'SEBI fees', 'SF', 'Y'), ('0002', 'ST2', 'Service tax', 'ST', 'Y');\n" +
                "insert into ledger (firmnumber, accode, voucherdate, debit, credit) values ('0001', 'ST1', date '2024-06-10', 0, 180), ('0001', 'ST1', date '2024-06-20', 30, 0), " +
                "('0001', 'ST1', date '2024-07-05', 0, 99), ('0001', 'TRX', date '2024-06-15', 50, 0), ('0001', 'SEBI', date '2024-06-15', 5, 0), ('0002', 'ST2', date '2024-06-15', 0, 77);\n" +
                "insert into gttaxable_exposure_bm (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buyvalue, sellvalue, brokerage) values " +
                "('0001', 'NSE', '1', 101, date '2024-06-10', 'C1', 1000, 0, 100), ('0001', 'NSE', '1', 101, date '2024-06-11', 'C1', 0, 500, 50), ('0001', 'NSE', '1', 101, date '2024-06-11', 'C2', 100, 0, 0)");
            // The login is used once; later calls in the test take their own.
            return loVelmera;
        }

        [Fact]
        public void ServicetaxPayableOfTaxBrokerageAndCharges()
        {
            Velmera.branomex loVelmera = ServicetaxSetup();
            DateTime ldFrom = new DateTime(2024, 6, 1);
            // The charges accounts and the firms are passed as comma lists, each ending with a
            // comma.
            DataTable loTax = Alderia.getServicetaxPayable(ldFrom, Jun30, "SERVICETAXAGE", "TRX,", "SEBI,", "0001,", Db.Year, loVelmera);
            // Three categories come back for the single firm, one row each, sorted by name.
            Assert.Equal("Total Fetched Records Count: 3", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "BROKERAGE", "CHARGES", "SERVICETAX" }, Db.Column(loTax, "category"));
            // The service tax payable is June's 180 credit less the 30 debit, 150; the July 99 is
            // outside the range.
            Assert.Equal(new[] { "27", "-95", "150" }, Db.Column(loTax, "payable").Select(x => Convert.ToDecimal(x).ToString("0")).ToArray());
            Assert.Equal(new[] { "0", "50", "30" }, Db.Column(loTax, "debit").Select(x => Convert.ToDecimal(x).ToString("0")).ToArray());
            // The SEBI account's 5 shows as the credit of the charges row, while TRX's 50 is its
            // debit.
            Assert.Equal(5m, Convert.ToDecimal(loTax.Rows[1]["credit"]));

            loVelmera = Db.Login();
            // With both firms listed, each firm's service tax account gives its own SERVICETAX
            // row.
            loTax = Alderia.getServicetaxPayable(ldFrom, Jun30, "", "TRX,", "SEBI,", "0001,0002,", Db.Year, loVelmera);
            Assert.Equal(new[] { "BROKERAGE", "CHARGES", "SERVICETAX", "SERVICETAX" }, Db.Column(loTax, "category"));
            // The first two rows are the brokerage and charges rows, so skipping them leaves ST1
            // and ST2.
            Assert.Equal(new[] { "ST1", "ST2" }, Db.Column(loTax, "accode").Skip(2).ToArray());

            // no firm given
            loVelmera = Db.Login();
            // An empty firm list makes the job fail with a message beginning "Error: ", with no
            // space before the colon.
            Assert.Null(Alderia.getServicetaxPayable(ldFrom, Jun30, "", "TRX,", "SEBI,", "", Db.Year, loVelmera));
            Assert.StartsWith("Error: ", loVelmera.gcErrormessage);
        }

        // Cash trades of NSE/1 101 (C1 buys and sells INFY, C2 takes delivery of TCS, C1 delivers WIPRO), one of firm 0002;
        // the scrips' names, the book type, the scrip master of the year and the job totals.
        Velmera.branomex ProcessedSetup(bool tlScripmaster)
        {
            // The flag decides whether firm 0001 gets a sequence row for the current year; without
            // it the job stops and reports that the scrip master is missing.
            Velmera.branomex loVelmera = Db.Login();
            // The five cash trades hold C1's INFY buy and sell, C2's TCS delivery, C1's WIPRO
            // delivery and one trade of firm 0002; scrip names come from structureversionlookup,
            // the book type's name from exchangebooktype.
            Db.Exec("delete from cashtrades;\ndelete from structureversionlookup where str_groupcode in ('0001', '0002');\ndelete from exchangebooktype;\ndelete from companymaster;\ndelete from ldjobtotal;\n" +
                "delete from sequence where firmnumber in ('0001', '0002');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, clientcode, scripcode, buysell, tradetype, quantity, marketrate) values ('0001', 'NSE', '1', 101, 'C1', 'INFY', 'B', 'T', 10, 100), " +
                "('0001', 'NSE', '1', 101, 'C1', 'INFY', 'S', 'T', 5, 110), ('0001', 'NSE', '1', 101, 'C2', 'TCS', 'B', 'D', 3, 300), ('0001', 'NSE', '1', 101, 'C1', 'WIPRO', 'S', 'D', 2, 50), ('0002', 'NSE', '1', 101, 'C9', 'INFY', 'B', 'T', 1, 100);\n" +
                "insert into structureversionlookup values ('0001', 'e084', 'INFY', 'Infosys Ltd'), ('0001', 'e084', 'TCS', 'Tata Consultancy'), ('0001', 'e084', 'WIPRO', 'Wipro Ltd');\n" +
                "insert into exchangebooktype values (1, 'NSE', '1', 'Normal');\ninsert into companymaster (firmnumber, scripcode, companyname) values ('0001', 'INFY', 'Infosys Ltd');\n" +
                "insert into ldjobtotal values ('LDSEC', 'Securities', 3)" + (tlScripmaster ? ";\ninsert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "')" : ""));
            // The connection is left open so that the second test can close it itself.
            return loVelmera;
        }

        /// <summary>
        /// Fixes NSE, book type 1 and settlement 101 and passes a new Cytarel.branomex each time;
        /// only the angle varies.
        /// </summary>
        DataSet Processed(Velmera.branomex loVelmera, int tnAngle)
        {
            return Alderia.getBillprocesseddata(0, "NSE", 0, "1", 101, 101, 0, tnAngle, 1, "ORACLE", "", 0, false, false, loVelmera, new Cytarel.branomex());
        }

        [Fact]
        public void BillprocesseddataTradesDeliveriesAndScripsByClient()
        {
            Velmera.branomex loVelmera = ProcessedSetup(true);
            // The message counts header rows, three here, while the DataSet also holds Billdetail
            // and Billdelivery tables.
            DataSet loData = Processed(loVelmera, 1);
            Assert.Equal("No of Records : 3", loVelmera.gcErrormessage);
            // The detail table keeps firm 0001's four trades one row each; firm 0002's trade is
            // left out.
            Assert.Equal(4, loData.Tables["Billdetail"].Rows.Count);
            // Only the tradetype 'D' trades, C2's TCS and C1's WIPRO, reach the delivery table.
            Assert.Equal(new[] { "TCS", "WIPRO" }, Db.Column(loData.Tables["Billdelivery"], "scripcode").OrderBy(x => x).ToArray());
            DataTable loHeader = loData.Tables["Billheader"];
            // Headers are one row per client and scrip, so C1's INFY buy and sell share a row;
            // rows are sorted by client and then scrip.
            Assert.Equal(new[] { "C1INFY", "C1WIPRO", "C2TCS" }, loHeader.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["clientcode"]) + r["scripcode"]).ToArray());
            // Scrip names come from the lookup rows, in the same order as the headers.
            Assert.Equal(new[] { "Infosys Ltd", "Wipro Ltd", "Tata Consultancy" }, Db.Column(loHeader, "scripname"));

            // 2: by settlement, with the book type's description
            loVelmera = Db.Login();
            // Angle 2 puts the book type's description "Normal" into settlement_type on every
            // header row.
            loHeader = Processed(loVelmera, 2).Tables["Billheader"];
            Assert.Equal(new[] { "Normal", "Normal", "Normal" }, Db.Column(loHeader, "settlement_type"));
            Assert.Equal(new[] { "101", "101", "101" }, Db.Column(loHeader, "settlementno"));
        }

        [Fact]
        public void BillprocesseddataNeedsTheScripmasterOfTheYear()
        {
            Velmera.branomex loVelmera = ProcessedSetup(false);
            // Without the sequence row for the current year the job returns null before reading
            // trades.
            Assert.Null(Processed(loVelmera, 1));
            Assert.Equal("Scrip master is not available for the current financial year", loVelmera.gcErrormessage);
            // The connection is closed by hand to check the job's reply when no connection is
            // open.
            loVelmera.gcConn.Close();
            Assert.Null(Processed(loVelmera, 1));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
    }
}
