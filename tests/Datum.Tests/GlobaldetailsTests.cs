/*
 * Tests three globaldetails reports. Each has a setup that logs in, then clears and reseeds its
 * tables: getClientlisttable picks a list by angle, getBillplusfinance gives bill, contract-note
 * and ledger lines with per-client totals, and Portfolioposition gives holdings per client and
 * scrip. The tests check the rows, the gcErrormessage text and the connection state.
 * getBillplusfinance and Portfolioposition leave the connection closed even after success, so
 * tests log in again before another call. getClientlisttable keeps it open across successful calls
 * and closes it on the error path shown. A call made on a closed connection returns null with a
 * connection message.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // globalreports.globaldetails: getClientlisttable, getBillplusfinance, Portfolioposition.
    public class GlobaldetailsTests
    {
        // Four clients of firm 0001 (CL2 inactive, CL3 without a year row in arremast), one of firm 0002,
        // their arremast rows of 2024 and three families (FAM3 without clients).
        static Velmera.branomex ClientSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // CL1 is active with a 2024 arremast row and the only holder. CL2 is inactive. CL3 has
            // only a 2023 row. CL4 has a 2024 row with no agent, and its opco is 0002. CL9 is a
            // user row of firm 0002, but its family is FAM1.
            Db.Exec("delete from dt_i_usermaster;\ndelete from arremast;\ndelete from familymaster;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, clienttype, activeflag, opco) values " +
                "('0001', 202400, 'CL1', 'ONE', '01', 'FAM1', 'IND', 'Y', '0001'), ('0001', 202400, 'CL2', 'TWO', '01', 'FAM1', 'IND', 'N', '0001'), " +
                "('0001', 202400, 'CL3', 'THREE', '02', 'FAM2', 'IND', 'Y', '0001'), ('0001', 202400, 'CL4', 'FOUR', '02', 'FAM2', 'IND', 'Y', '0002'), " +
                "('0002', 202400, 'CL9', 'NINE', '01', 'FAM1', 'IND', 'Y', '0002');\n" +
                "insert into arremast (firmnumber, financialyear, cclientcode, choldername, cagentcode, cagentname, cbranchcode, cfamilyincl, cstatus) values " +
                "('0001', 2024, 'CL1', 'HOLDER ONE', 'AG1', 'AGENT ONE', '01', 1, 'A'), ('0001', 2024, 'CL2', null, 'AG1', 'AGENT ONE', '01', 0, 'A'), " +
                "('0001', 2024, 'CL4', null, null, null, '02', 0, 'A'), ('0001', 2023, 'CL3', null, 'AG2', 'AGENT TWO', '02', 1, 'A');\n" +
                "insert into familymaster (firmnumber, familycode, familyname) values ('0001', 'FAM1', 'FAMILY ONE'), ('0001', 'FAM2', 'FAMILY TWO'), ('0001', 'FAM3', 'FAMILY THREE'), ('0002', 'FAM9', 'OTHER')");
            return loVelmera;
        }

        static DataTable Clientlist(Velmera.branomex loVelmera, int tnAngle, string tcMainstring = "", string tcFirmFilter = "")
        {
            // Fixes the second argument at 1 and the database kind at ORACLE. tcMainstring is SQL
            // appended to the query, and tcFirmFilter is a quoted "?~"-separated list of firms.
            return new globalreports.globaldetails().getClientlisttable(tnAngle, 1, "", "", tcMainstring, "", "ORACLE", loVelmera, tcFirmFilter);
        }

        [Fact]
        public void ClientlistActiveInactiveAndFamilyIncluded()
        {
            Velmera.branomex loVelmera = ClientSetup();
            DataTable loRows = Clientlist(loVelmera, 18);
            // On success the message reports the row count.
            Assert.Equal("Rows returned 1", loVelmera.gcErrormessage);
            // Angle 18 keeps CL1 alone: active and with a 2024 row. CL2 is inactive, CL3 has no
            // 2024 row, and CL4 is not listed.
            Assert.Equal(new[] { "CL1" }, Db.Column(loRows, "CLIENTCODE"));
            Assert.Equal("AG1", Convert.ToString(loRows.Rows[0]["CAGENTCODE"]));
            Assert.Equal(new[] { "CL4" }, Db.Column(Clientlist(loVelmera, 22), "CLIENTCODE"));
            // Angle 20 lists CL2, the only client whose activeflag is N.
            Assert.Equal(new[] { "CL2" }, Db.Column(Clientlist(loVelmera, 20), "CLIENTCODE"));
            // angle 5: active clients with a live year row, and every client with one
            Assert.Equal(new[] { "CL1", "CL2", "CL4" }, Db.Column(Clientlist(loVelmera, 5), "CLIENTCODE"));
            // the caller's filter and the firm filter of several firms (OPCO)
            Assert.Equal(new[] { "CL1", "CL2" }, Db.Column(Clientlist(loVelmera, 5, " and a.clientkeyname < 'CL3'"), "CLIENTCODE"));
            // With a firm list of 0002 and 0003, angle 22 still yields CL4, whose opco is 0002.
            Assert.Equal(new[] { "CL4" }, Db.Column(Clientlist(loVelmera, 22, "", "'0002?~0003'"), "CLIENTCODE"));
            // 5018: the firm's clients of any year, first column the family
            Assert.Equal(new[] { "FAM1", "FAM1", "FAM2", "FAM2" }, Db.Column(Clientlist(loVelmera, 5018), "FAMILYCODE"));
        }

        [Fact]
        public void ClientlistFamiliesAndListTypes()
        {
            Velmera.branomex loVelmera = ClientSetup();
            DataTable loRows = Clientlist(loVelmera, 19);
            // Angle 19 lists only families that have clients, so FAM3 is missing.
            Assert.Equal(new[] { "FAM1", "FAM2" }, Db.Column(loRows, "FAMILYCODE"));
            // FAM1's count of 3 holds only if CL9 is counted with CL1 and CL2, though CL9's user
            // row is of firm 0002.
            Assert.Equal(new[] { 3m, 2m }, loRows.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["NOOFCLIENTS"])).ToArray());
            // Angle 21 lists all families of firm 0001, so FAM9 of firm 0002 is absent.
            Assert.Equal(new[] { "FAM1", "FAM2", "FAM3" }, Db.Column(Clientlist(loVelmera, 21), "FAMILYCODE"));
            Assert.Equal(new[] { "FAM3" }, Db.Column(Clientlist(loVelmera, 23), "FAMILYCODE"));
            // angle 4: clients without a year row, with an agent, with a holder, of an included family
            loRows = Clientlist(loVelmera, 4);
            // Sorted ordinally, because only membership is asserted, not row order. CL3 is a
            // CLIENT entry for lacking a 2024 row. CL4 has no AGENT entry, its agent being null.
            // CL1 is the only one with a holder and, with cfamilyincl 1 in 2024, the only FAMILY
            // entry (CL3's flag is on a 2023 row).
            Assert.Equal(new[] { "AGENT CL1", "AGENT CL2", "CLIENT CL3", "FAMILY CL1", "HOLDER CL1" },
                loRows.Rows.Cast<DataRow>().Select(r => r["LISTTYPE"] + " " + r["CLIENTCODE"]).OrderBy(x => x, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void ClientlistOfASubHoLogin()
        {
            ClientSetup();
            // Moves CL4 to branch 03, out of the login's reach.
            Db.Exec("update dt_i_usermaster set branchid = '03' where clientkeyname = 'CL4'");
            // This branch login of 01 with flag 1 still sees CL3 of branch 02, but not CL4 once it
            // is in 03.
            Velmera.branomex loVelmera = Db.BranchLogin("H01", "01", 1);
            Assert.Equal(new[] { "FAM1", "FAM1", "FAM2" }, Db.Column(Clientlist(loVelmera, 5018), "FAMILYCODE"));
        }

        [Fact]
        public void ClientlistUnknownAngleBadFilterAndClosedConnection()
        {
            Velmera.branomex loVelmera = ClientSetup();
            // An unknown angle gives an empty table rather than null.
            Assert.Equal(0, Clientlist(loVelmera, 5019).Rows.Count);
            Assert.Equal("Rows returned 0", loVelmera.gcErrormessage);
            // SQL naming an unknown column makes the call return null, set an "Error Message: "
            // text and close the connection.
            Assert.Null(Clientlist(loVelmera, 18, " and a.nosuchcolumn = 1"));
            Assert.StartsWith("Error Message: ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // Reusing the login whose connection the error closed gets null and the connection
            // message.
            Assert.Null(Clientlist(loVelmera, 18));
            Assert.Equal("Please check DB Connection. Oracle DB Connection not established", loVelmera.gcErrormessage);
        }

        // Cash bills (settlement 101 paid in within the window, 102 after it), an FO bill, one contract note
        // of each segment, ledger entries before and within the window; clients C1 (two years) and C2.
        static Velmera.branomex BillSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // In the June window: bill 101 counts, bill 102 (700, pay-in after the window) does
            // not, and FO bill 201 counts. Contract notes of product 0 and 1 show as CASH and FO
            // lines. C1's debit before the window becomes the FINANCE opening of 100, and the
            // credit of 40 inside it a LEDGER line of -40. C2's phone numbers are stored coded.
            Db.Exec("delete from clientmaster;\ndelete from dt_i_usermaster;\ndelete from settlementmaster;\ndelete from bills;\ndelete from contractmemo;\ndelete from ledger;\n" +
                "insert into clientmaster (firmnumber, financialyear, clientcode, clientname, activationdate, phoneencrypted, phone1, phone2) values " +
                "('0001', 2024, 'C1', 'ALPHA', date '2024-01-01', 0, '111', '222'), ('0001', 2024, 'C2', 'BETA', date '2024-05-01', 1, '0BCD', '5AB'), ('0001', 2023, 'C1', 'ALPHA OLD', date '2023-01-01', 0, '999', null);\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname) values ('0001', 202400, 'C1', 'ALPHA'), ('0001', 202400, 'C2', 'BETA');\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, payindate, payoutdate) values " +
                "('0001', 20242025, 'NSE', 'N', 101, 'CASH', date '2024-06-10', date '2024-06-11'), ('0001', 20242025, 'NSE', 'N', 102, 'CASH', date '2024-07-10', date '2024-07-11'), ('0001', 20242025, 'NFO', 'F', 201, 'FO', date '2024-06-12', date '2024-06-13');\n" +
                "insert into bills (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billamount) values " +
                "('0001', 20242025, 'NSE', 'N', 101, 'C1', 1000), ('0001', 20242025, 'NSE', 'N', 101, 'C2', -500), ('0001', 20242025, 'NSE', 'N', 102, 'C1', 700), ('0001', 20242025, 'NFO', 'F', 201, 'C1', 300);\n" +
                "insert into contractmemo (firmnumber, party_code, exchange, settno, vdt, amt, deleted, productcode) values ('0001', 'C1', 'NSE', 101, date '2024-06-05', 50, 0, 0), ('0001', 'C1', 'NFO', 201, date '2024-06-06', 20, 0, 1);\n" +
                "insert into ledger (firmnumber, accode, voucherdate, debit, credit, exchange) values ('0001', 'C1', date '2024-05-01', 100, 0, 'NSE'), ('0001', 'C1', date '2024-06-15', 0, 40, 'NSE'), ('0001', 'C2', date '2024-06-20', 10, 0, 'NSE')");
            return loVelmera;
        }

        static DataTable Billplusfinance(Velmera.branomex loVelmera, int tnEntireexchange = 1, string tcExchangecode = "", string tcStartclientname = "", string tcEndclientname = "")
        {
            DateTime ldStart = new DateTime(2024, 6, 1), ldEnd = new DateTime(2024, 6, 30);
            // Both date pairs get the same window. tnEntireexchange 1 takes every exchange, 0
            // limits to tcExchangecode. The last two arguments bound the client name.
            return new globalreports.globaldetails().getBillplusfinance(ldStart, ldEnd, ldStart, ldEnd, tnEntireexchange, tcExchangecode, 1, "ORACLE", "", "", "", loVelmera, null, "", "", tcStartclientname, tcEndclientname);
        }

        static string[] Lines(DataTable loTable)
        {
            // An empty EXCHANGE leaves two spaces between client and amount.
            return loTable.Rows.Cast<DataRow>().Select(r => r["RECTYPE"] + " " + r["CLIENTCODE"] + " " + r["EXCHANGE"] + " " + Convert.ToDecimal(r["NETAMOUNT"]).ToString("0.00")).ToArray();
        }

        [Fact]
        public void BillplusfinanceBillsLedgerAndTotals()
        {
            Velmera.branomex loVelmera = BillSetup();
            DataTable loRows = Billplusfinance(loVelmera);
            // The count includes subtotal and total rows, 16 here.
            Assert.Equal("No of Records : 16", loVelmera.gcErrormessage);
            // C1's sums: NFO 20 + 300 = 320; NSE 50 + 1000 = 1050; ledger 100 - 40 = 60; total 320
            // + 1050 + 60 = 1430. C2's sums: -500 + 10 = -490. The grand total is 1430 - 490 =
            // 940.
            Assert.Equal(new[] { "CASH C1 NSE 50.00", "CASH C1 NSE 1000.00", "FO C1 NFO 20.00", "FO C1 NFO 300.00", "FINANCE C1  100.00", "LEDGER C1  -40.00",
                "EXCHANGE C1 NFO 320.00", "EXCHANGE C1 NSE 1050.00", "LEDGERTOTAL C1  60.00", "TOTAL C1  1430.00",
                "CASH C2 NSE -500.00", "LEDGER C2  10.00", "EXCHANGE C2 NSE -500.00", "LEDGERTOTAL C2  10.00", "TOTAL C2  -490.00", "GRANDTOTAL   940.00" }, Lines(loRows));
            // the phone numbers of the year's client row are joined into PHONE, the single columns dropped
            Assert.Equal("111 222   ", loRows.Rows[0]["PHONE"]);
            // The name comes from the 2024 row, not the 2023 one.
            Assert.Equal("ALPHA", loRows.Rows[0]["CLIENTNAME"]);
            // C2's numbers are kept coded: the first letter picks the start of the key, the others map letters to digits
            Assert.Equal("123 56   ", loRows.Rows[10]["PHONE"]);
            Assert.False(loRows.Columns.Contains("PHONE1"));
            // Closed even after a successful run.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void BillplusfinanceByClientNameAndExchange()
        {
            Velmera.branomex loVelmera = BillSetup();
            // The name range B to C keeps only BETA, since ALPHA sorts before B. The grand total
            // is then C2's total alone.
            Assert.Equal(new[] { "CASH C2 NSE -500.00", "LEDGER C2  10.00", "EXCHANGE C2 NSE -500.00", "LEDGERTOTAL C2  10.00", "TOTAL C2  -490.00", "GRANDTOTAL   -490.00" },
                Lines(Billplusfinance(loVelmera, 1, "", "B", "C")));
            // Logs in again, as the previous call closed the connection.
            loVelmera = Db.Login();
            // the exchanges: bills, contract notes and the ledger movements of the window (all NSE here); the opening balance is kept
            Assert.Equal(new[] { "FO C1 NFO 20.00", "FO C1 NFO 300.00", "FINANCE C1  100.00", "EXCHANGE C1 NFO 320.00", "LEDGERTOTAL C1  100.00", "TOTAL C1  420.00",
                "GRANDTOTAL   420.00" }, Lines(Billplusfinance(loVelmera, 0, "NFO?~BSE")));
        }

        [Fact]
        public void BillplusfinanceOfABranchLogin()
        {
            BillSetup();
            // C1's bills go to branch 01 and C2's to 02. Every contract note is set to 01 first.
            Db.Exec("update bills set branchcode = case clientcode when 'C1' then '01' else '02' end;\nupdate contractmemo set branchcode = '01'");
            // Runs after the line above, so the FO note alone ends in branch 02.
            Db.Exec("update contractmemo set branchcode = '02' where productcode = 1");
            // Branch 01 keeps C1's cash bill but loses C2's bill and the FO note of branch 02.
            string[] laLines = Lines(Billplusfinance(Db.BranchLogin("C01", "01", 0)));
            Assert.Contains("CASH C1 NSE 1000.00", laLines);
            Assert.DoesNotContain("CASH C2 NSE -500.00", laLines);
            Assert.DoesNotContain("FO C1 NFO 20.00", laLines);
        }

        [Fact]
        public void BillplusfinanceNeedsAConnection()
        {
            Velmera.branomex loVelmera = BillSetup();
            // Closing the connection first drives the call into its connection error.
            loVelmera.gcConn.Close();
            Assert.Null(Billplusfinance(loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Cash trades of C1 (one before the period, a same-day buy and sell) and C2 (one after the period),
        // one of firm 0002, trade-book rows of both segments, demat movements, closing rates of two dates.
        static Velmera.branomex PortfolioSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            // The sequence row ties firm 0001 to Db.Year. C1 buys 100 INFY before the period (the
            // opening). In the period C1 buys 50, then sells 30 and buys 10 on one day, and 20
            // INFY go out through demat. C2 buys 5 TCS in the period and 5 after it, with 3 in
            // through demat. Firm 0002's trade stays out.
            Db.Exec("delete from cashtrades;\ndelete from tradebook;\ndelete from demattrans;\ndelete from closingrates;\ndelete from scripmst;\ndelete from dt_i_usermaster;\ndelete from clientmaster;\n" +
                "delete from sequence where firmnumber = '0001';\ninsert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname) values ('0001', 202400, 'C1', 'ALPHA'), ('0001', 202400, 'C2', 'BETA');\n" +
                "insert into clientmaster (firmnumber, financialyear, clientcode, clientname) values ('0001', 2024, 'C1', 'ALPHA CM'), ('0001', 2024, 'C2', 'BETA CM');\n" +
                "insert into scripmst (exchangecode, scripcode, scripname) values ('NSE', 'INFY', 'INFOSYS'), ('NSE', 'TCS', 'TCS LTD');\n" +
                "insert into cashtrades (firmnumber, exchange, clientcode, scripcode, transactiondate, buysell, quantity, marketrate, brokerage) values " +
                "('0001', 'NSE', 'C1', 'INFY', date '2024-05-10', 'B', 100, 10, 1), ('0001', 'NSE', 'C1', 'INFY', date '2024-06-05', 'B', 50, 12, 1), " +
                "('0001', 'NSE', 'C1', 'INFY', date '2024-06-20', 'S', 30, 15, 1), ('0001', 'NSE', 'C1', 'INFY', date '2024-06-20', 'B', 10, 14, 1), " +
                "('0001', 'NSE', 'C2', 'TCS', date '2024-06-07', 'B', 5, 100, 2), ('0001', 'NSE', 'C2', 'TCS', date '2024-07-07', 'B', 5, 110, 2), ('0002', 'NSE', 'C9', 'TCS', date '2024-06-07', 'B', 7, 100, 2);\n" +
                "insert into tradebook (firmnumber, party_code, segment, scripcode, tradedate, buyqty, sellqty, turnover, brokerage, premium, deleted) values " +
                "('0001', 'C1', 'CASH', 'INFY', date '2024-06-05', 50, 0, 600, 1, 0, 0), ('0001', 'C1', 'FO', 'INFY', date '2024-06-12', 0, 200, 3000, 5, 40, 0);\n" +
                "insert into demattrans (firmnumber, party_code, scrip_cd, qty, trans_cat, billdate) values ('0001', 'C1', 'INFY', 20, 'D', date '2024-06-21'), ('0001', 'C2', 'TCS', 3, 'R', date '2024-06-08');\n" +
                "insert into closingrates (exchangecode, scripcode, ratedate, closerate) values ('NSE', 'INFY', date '2024-06-28', 16), ('NSE', 'INFY', date '2024-06-30', 17), ('NSE', 'TCS', date '2024-06-28', 105)");
            return loVelmera;
        }

        static DataTable Portfolio(Velmera.branomex loVelmera, int tnAngle, int tnMarkethistory = 0, string tcStartclientcode = "", string tcEndclientcode = "")
        {
            // The period runs through the month end. tnMarkethistory chooses between the latest
            // rate (0) and the rate of the market date passed (1); the client range comes last.
            return new globalreports.globaldetails().Portfolioposition(new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), 0, tnAngle, "ORACLE", "", "", "", tnMarkethistory,
                new DateTime(2024, 6, 28), "", loVelmera, null, "", tcStartclientcode, tcEndclientcode, "", "");
        }

        static decimal Value(DataRow loRow, string tcColumn)
        {
            return Convert.ToDecimal(loRow[tcColumn]);
        }

        [Fact]
        public void PortfoliopositionOpeningTradesDematAndMarketValue()
        {
            Velmera.branomex loVelmera = PortfolioSetup();
            DataTable loRows = Portfolio(loVelmera, 1);
            // One row per client and scrip, hence 2.
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "CLIENTCODE"));
            DataRow loInfy = loRows.Rows[0];
            Assert.Equal("ALPHA", loInfy["CLIENTNAME"]);
            // Closing is 100 opening + 60 bought - 30 sold - 20 out = 110.
            Assert.Equal(new[] { 100m, 60m, 30m, 20m, 110m }, new[] { "OPENQTY", "BUYQTY", "SELLQTY", "DEMATOUT", "CLOSINGQTY" }.Select(c => Value(loInfy, c)).ToArray());
            // the same-day buy and sell of 20 June is trading turnover, the rest delivery; valued at the latest rate
            Assert.Equal(new[] { 590m, 600m, 200m, 17m, 1870m }, new[] { "TRADINGTURNOVER", "DELIVERYTURNOVER", "FOSELLQTY", "MARKETRATE", "MARKETVALUE" }.Select(c => Value(loInfy, c)).ToArray());
            // C2's after-period buy is excluded: 5 bought + 3 in = 8.
            Assert.Equal(new[] { 5m, 3m, 8m }, new[] { "BUYQTY", "DEMATIN", "CLOSINGQTY" }.Select(c => Value(loRows.Rows[1], c)).ToArray());
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void PortfoliopositionMarketDateOtherAngleAndClientRange()
        {
            Velmera.branomex loVelmera = PortfolioSetup();
            // Angle 2 with tnMarkethistory 1 orders by scrip, takes the name from clientmaster and
            // prices at the rate of the market date passed.
            DataTable loRows = Portfolio(loVelmera, 2, 1);
            Assert.Equal(new[] { "INFY", "TCS" }, Db.Column(loRows, "SCRIPCODE"));
            Assert.Equal("ALPHA CM", loRows.Rows[0]["CLIENTNAME"]);
            Assert.Equal(16m, Value(loRows.Rows[0], "MARKETRATE"));
            loVelmera = Db.Login();
            Assert.Equal(new[] { "C2" }, Db.Column(Portfolio(loVelmera, 1, 0, "C2", "C2"), "CLIENTCODE"));
            loVelmera = Db.Login();
            // A start code holding a quote still runs, and both C1 and C2 sort after it.
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(Portfolio(loVelmera, 1, 0, "B'1", "C2"), "CLIENTCODE"));
        }

        [Fact]
        public void PortfoliopositionAngleThreeAndClosedConnection()
        {
            // angle 3 orders by ", , ": its SQL is refused and the error path answers
            Velmera.branomex loVelmera = PortfolioSetup();
            Assert.Null(Portfolio(loVelmera, 3));
            // The failed SQL yields null, an "Error : " message and a closed connection.
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // The connection left closed by the error makes the next call return null with the
            // connection message.
            Assert.Null(Portfolio(loVelmera, 1));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
    }
}
