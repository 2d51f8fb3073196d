/*
 * Builds an NSE book type 1, settlement 101 fixture of bills, client and address masters, cash
 * trades and bill transactions, then calls Olebilldisplay through Bill with various angles and
 * client codes. The angle chooses what is read: 1 and 7 distribute a client's transactions per
 * security, 2 and 3 return settlement totals, and the other angles read every transaction of the
 * firm. Results are checked table by table in the returned DataSet, flattened by Rows. A failure
 * returns null and sets gcErrormessage. Every call closes the login's connection, so each further
 * call takes a new Db.Login.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Billdetails.clientbill.Olebilldisplay: the bill of one client for a settlement, through the AldeRia bill jobs.
    public class OlebilldisplayTests
    {
        /// <summary>
        /// Logs in first and then clears and reseeds the tables. In settlement 101, C1 buys 10 of
        /// INFY at 100, sells 5 of TCS at 200 and sells 3 of INFY at 110.5, and C2 sells 5 of INFY.
        /// Only C1 and C2 have billaddress rows. The sequence row uses Db.Year so that its
        /// financial year matches the login's.
        /// </summary>
        static Velmera.branomex Setup()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from exchangebooktype;\ndelete from exchangemaster;\ndelete from bills;\ndelete from clientmst;\ndelete from exchtab;\ndelete from bookhdr;\n" +
                "delete from cashtrades;\ndelete from structureversionlookup where str_groupcode in ('0001', '0002');\ndelete from companymaster;\ndelete from ldjobtotal;\n" +
                "delete from sequence where firmnumber in ('0001', '0002');\ndelete from billaddress;\ndelete from billtransactions;\n" +
                "insert into exchangebooktype values (1, 'NSE', '1', 'Normal'), (1, 'BSE', '2', 'Rolling');\n" +
                "insert into exchangemaster values ('0001', 'USD', 83, date '2024-06-28', 'datum');\n" +
                "insert into bills (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billno, billdate, duedate, billamount, brokerage, servicetax, stt, stampduty, billdata, book_type) values " +
                "('0001', 2024, 'NSE', '1', 101, 'C1', 1, date '2024-06-28', date '2024-07-01', 1000, 10, 2, 1, 1, 'B1', 'C1'), ('0001', 2024, 'NSE', '1', 101, 'C2', 2, date '2024-06-28', date '2024-07-01', -500, 5, 1, 1, 0, 'B2', 'C2');\n" +
                "insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cststatus) values ('0001', 2024, 'C1', 'Alpha', 'A'), ('0001', 2024, 'C2', 'Beta', 'A');\n" +
                "insert into exchtab values ('NSE', 'National', 'C1'), ('BSE', 'Bombay', 'C2');\n" +
                "insert into bookhdr values ('0001', 'NSE', '1', 101, 'C1'), ('0001', 'NSE', '1', 101, 'C2'), ('0001', 'BSE', '1', 101, 'C1');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, clientcode, scripcode, buysell, tradetype, quantity, marketrate) values ('0001', 'NSE', '1', 101, 'C1', 'INFY', 'B', 'T', 10, 100), " +
                "('0001', 'NSE', '1', 101, 'C1', 'TCS', 'S', 'D', 5, 200), ('0001', 'NSE', '1', 101, 'C2', 'INFY', 'S', 'T', 5, 100);\n" +
                "insert into structureversionlookup values ('0001', 'e084', 'INFY', 'Infosys Ltd'), ('0001', 'e084', 'TCS', 'Tata Consultancy');\n" +
                "insert into companymaster (firmnumber, scripcode, companyname) values ('0001', 'INFY', 'Infosys Ltd');\n" +
                "insert into ldjobtotal values ('LDSEC', 'Securities', 2);\n" +
                "insert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "');\n" +
                "insert into billaddress values ('0001', 'C1', 'Alpha', 'Line 1', 'Line 2', 'Mumbai', 'Y', 'N', 'Y'), ('0001', 'C2', 'Beta', 'Line 1', 'Line 2', 'Pune', 'Y', 'Y', 'Y');\n" +
                "insert into billtransactions (firmnumber, exchange, exchange_cd, recordno, settlement_no, book_type, cl_code, security_cd, buy_sell, quantity, rate, trade_date) values " +
                "('0001', 'NSE', 'NSE', 1, 101, '1', 'C1', 'INFY', 'B', 10, 100, date '2024-06-24'), ('0001', 'NSE', 'NSE', 2, 101, '1', 'C1', 'TCS', 'S', 5, 200, date '2024-06-25'), " +
                "('0001', 'NSE', 'NSE', 3, 101, '1', 'C1', 'INFY', 'S', 3, 110.5, date '2024-06-26'), ('0001', 'NSE', 'NSE', 4, 101, '1', 'C2', 'INFY', 'S', 5, 100, date '2024-06-26')");
            return loVelmera;
        }

        /// <summary>
        /// Fixes exchange NSE, book type "1" and a settlement range of 101 to 101; only the angle
        /// and client code vary, and new AldeRia and Cytarel objects are passed on each call.
        /// </summary>
        static DataSet Bill(Velmera.branomex loVelmera, int tnAngle, string tcClientcode)
        {
            return new Billdetails.clientbill().Olebilldisplay(0, "NSE", 0, "1", 101, 101, 0, tnAngle, 1, "ORACLE", "", "", 0, false, false, tcClientcode, "CASH", loVelmera, new AldeRia.branomex(), new Cytarel.branomex());
        }

        static string[] Rows(DataTable loTable)
        {
            // Joins every column of a row, trimmed, with single spaces, so that one expected
            // string covers a whole row; DBNull becomes an empty string.
            return loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x).Trim()))).ToArray();
        }

        [Fact]
        public void AnglesOneAndSevenDistributeTheClientsTransactionsBySecurity()
        {
            Velmera.branomex loVelmera = Setup();
            // A C1 trade in settlement 102 lies outside the 101-to-101 range; the expected rows
            // below show that it is left out.
            Db.Exec("insert into billtransactions (firmnumber, exchange, exchange_cd, recordno, settlement_no, book_type, cl_code, security_cd, buy_sell, quantity, rate, trade_date) values " +
                "('0001', 'NSE', 'NSE', 5, 102, '1', 'C1', 'WIPRO', 'B', 2, 50, date '2024-06-27')");
            DataSet loBill = Bill(loVelmera, 1, "C1");
            Assert.Equal("No Errors", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // C1's INFY and TCS of settlement 101 (C2's sale and settlement 102 left out): net quantity bought - sold, net value sold - bought
            Assert.Equal(new[] { "C1 1 INFY 10 1000 3 331.5 7 -668.5", "C1 1 TCS 0 0 5 1000 -5 1000" }, Rows(loBill.Tables["Settdistribdetail"]));
            Assert.Equal(new[] { "C1" }, loBill.Tables["transactions"].Rows.Cast<DataRow>().Select(r => Convert.ToString(r["clientcode"])).ToArray());
            Assert.Equal(new[] { "2 331.5" }, Rows(loBill.Tables["Sttsettledetail"]));

            // 7 reads the processed bill data by security and settlement, and distributes the same transactions
            loVelmera = Db.Login();
            loBill = Bill(loVelmera, 7, "C1");
            Assert.Equal("No Errors", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "INFY", "TCS" }, loBill.Tables["Settdistribdetail"].Rows.Cast<DataRow>().Select(r => Convert.ToString(r["security_cd"])).ToArray());
            Assert.Equal(new[] { "2 331.5" }, Rows(loBill.Tables["Sttsettledetail"]));
        }

        [Fact]
        public void AnglesTwoAndThreeGiveTheSettlementTotalsWithoutDistribution()
        {
            Velmera.branomex loVelmera = Setup();
            DataSet loBill = Bill(loVelmera, 2, "C1");
            Assert.Equal("No Errors", loVelmera.gcErrormessage);
            // Angle 2 builds no distribution, so the first table comes back empty.
            Assert.Equal(0, loBill.Tables[0].Rows.Count);
            DataRow loTotal = loBill.Tables["transactions"].Rows.Cast<DataRow>().Single();
            // A single total row for C1's settlement: one client and the bill amount 1000
            // formatted with two decimals.
            Assert.Equal(new[] { "NSE", "1", "101", "1", "1000.00" }, new[] { "exchange", "booktype", "settlementno", "clients", "billamount" }.Select(c => Convert.ToString(loTotal[c])).ToArray());
            Assert.Equal(new[] { "0 0" }, Rows(loBill.Tables["Sttsettledetail"]));

            // 3 asks the totals of every book type with an empty book type (-7 always filters on it): no totals
            loVelmera = Db.Login();
            Assert.Equal(0, Bill(loVelmera, 3, "C1").Tables["transactions"].Rows.Count);
        }

        [Fact]
        public void MissingAddressMissingTransactionsAndTheExchangesOwnBill()
        {
            Velmera.branomex loVelmera = Setup();
            // C3 has no billaddress row, so the call returns null and names the client in the
            // message.
            Assert.Null(Bill(loVelmera, 1, "C3"));
            Assert.Equal("Address for client code C3 does not exist. Please update Address on Participants master and then generate bill. others", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // Settlement 102 has no transactions in this fixture (the extra row belongs to the
            // other test), so the method returns null and the message names the exchange, book
            // type and settlement.
            Assert.Null(new Billdetails.clientbill().Olebilldisplay(0, "NSE", 0, "1", 102, 102, 0, 1, 1, "ORACLE", "", "", 0, false, false, "C1", "CASH", loVelmera, new AldeRia.branomex(), new Cytarel.branomex()));
            Assert.Equal("Transaction details not found for NSE Book Type : 1 Settlement : 102", loVelmera.gcErrormessage);

            // the exchange's own party (the operation's stock exchange code) needs no address: an empty distribution
            loVelmera = Db.Login();
            // "others" has no billaddress row but does not fail, unlike C3; the distribution is
            // empty and the settle detail is zeroed.
            DataSet loBill = Bill(loVelmera, 1, "others");
            Assert.Equal("No Errors", loVelmera.gcErrormessage);
            Assert.Equal(0, loBill.Tables["Settdistribdetail"].Rows.Count);
            Assert.Equal(new[] { "0 0" }, Rows(loBill.Tables["Sttsettledetail"]));

            // the other angles read every transaction of the firm
            loVelmera = Db.Login();
            // All transactions are deleted after logging in; angle 4 reads firm-wide, so nothing
            // is found and the method returns null.
            Db.Exec("delete from billtransactions");
            Assert.Null(Bill(loVelmera, 4, "C1"));
            Assert.Equal("Transaction details not found for the firm", loVelmera.gcErrormessage);
        }
    }
}
