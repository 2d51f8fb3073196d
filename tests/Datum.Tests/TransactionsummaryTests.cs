/*
 * Checks Transactionsummary of tranpluspos.tranposplus against one shared SQL script that empties
 * and refills the trade, bill and client tables. The first test traces the summed values of a cash
 * row, an F&O row and a bill row. The second covers branch and sub-HO family logins, a filter that
 * matches nothing, and a filter naming an unknown column. It checks the rows, gcErrormessage, and
 * whether the connection is left open or closed.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus.Transactionsummary: cash (csrmtrade), F&O (fotrades) and bill (billdetails)
    // rows of the firm's clients in one table, with the client's name and branch.
    public class TransactionsummaryTests
    {
        // Two clients: cash trades in settlements 101/102, futures and an option in 201, a bill of settlement 101.
        private const string Rows =
            "delete from client2; delete from dt_i_usermaster; delete from csrmtrade; delete from fotrades; delete from billdetails; delete from bills; delete from clientreg; delete from standardrates; delete from partycoverage; delete from shortpositions;\n" +
            "insert into client2 (party_code, party_name, branch_code) values ('C1', 'Client One', '01'), ('C2', 'Client Two', '02');\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, activeflag) values ('0001', 20242025, 'C1', '01', 'Y'), ('0001', 20242025, 'C2', '02', 'Y');\n" +
            "insert into clientreg (clientcode, firmnumber) values ('C1', '0001'), ('C2', '0001');\n" +
            "insert into csrmtrade (firmnumber, exchange, booktype, settlementno, tradedate, clientcode, saudatype, scripcode, buysell, quantity, marketrate, turnover, brokerage, cancelled) values\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-10', 'C1', 'D', 'INFY', 'B', 10, 100, 1000, 5, 'N'),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-11', 'C1', 'D', 'INFY', 'S', 4, 110, 440, 2, 'N'),\n" +
            " ('0001', 'NSE', 'N', 102, date '2024-06-12', 'C2', 'T', 'TCS', 'B', 5, 50, 250, 1, 'N');\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, instrument, buysell, quantity, marketrate, strikeprice, optiontype, brokerage) values\n" +
            " ('0001', 'NFO', 'F', 201, date '2024-07-01', 'C1', 'NIFTY', 'FUTIDX', 'B', 50, 20, 0, null, 10),\n" +
            " ('0001', 'NFO', 'F', 201, date '2024-07-02', 'C1', 'NIFTY', 'FUTIDX', 'S', 50, 22, 0, null, 10),\n" +
            " ('0001', 'NFO', 'F', 201, date '2024-07-02', 'C2', 'NIFTY', 'OPTIDX', 'B', 100, 5, 100, 'CE', 3);\n" +
            "insert into standardrates (exchangecode, scripcode, stdrate) values ('NFO', 'NIFTY', 21);\n" +
            "insert into billdetails (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billno, billdate, billtype, scripcode, buysell, quantity, amount, brokerage) values\n" +
            " ('0001', 2024, 'NSE', 'N', 101, 'C1', 1, date '2024-06-12', 'CASH', 'INFY', 'B', 10, 1000, 5),\n" +
            " ('0001', 2024, 'NSE', 'N', 101, 'C1', 1, date '2024-06-12', 'CASH', 'INFY', 'S', 4, 440, 2);\n" +
            "insert into bills (firmnumber, financialyear, exchange, booktype, settlementno, clientcode, billno, billdate, billamount) values ('0001', 2024, 'NSE', 'N', 101, 'C1', 1, date '2024-06-12', 567);\n";

        [Fact]
        public void TransactionsummaryGivesCashFoAndBillRowsOfEachClient()
        {
            // The script empties every table it fills, so each test starts from the same rows.
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();
            // An empty cash filter, settlement 201 for F&O and bill 1 give cash and F&O rows for
            // both clients plus C1's one bill.
            DataTable loTable = new tranpluspos.tranposplus().Transactionsummary(1, "", " and t.settlementno = 201", " and i.billno = 1", loVelmera);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The bill row comes first, then cash, then F&O, each segment ordered by client.
            Assert.Equal(new[] { "BILL", "CASH", "CASH", "FO", "FO" }, Db.Column(loTable, "segment"));
            Assert.Equal(new[] { "C1", "C1", "C2", "C1", "C2" }, Db.Column(loTable, "clientcode"));
            // Each name comes from client2 by the client code.
            Assert.Equal(new[] { "Client One", "Client One", "Client Two", "Client One", "Client Two" }, Db.Column(loTable, "party_name"));
            // cash C1: bought 10 at 100, sold 4 at 110, brokerage 5 + 2; F&O C1: 50 bought at 20 and sold at 22
            DataRow loCash = loTable.Rows[1], loFo = loTable.Rows[3];
            // C1's cash: net 1000 - 440 = 560, brokerage 5 + 2 = 7, net payable 560 + 7 = 567,
            // from 2 trades.
            Assert.Equal(new object[] { 1000m, 440m, 560m, 7m, 567m, 2m }, new object[] { Convert.ToDecimal(loCash["buyvalue"]), Convert.ToDecimal(loCash["sellvalue"]), Convert.ToDecimal(loCash["netvalue"]), Convert.ToDecimal(loCash["brokerage"]), Convert.ToDecimal(loCash["netpayable"]), Convert.ToDecimal(loCash["trades"]) });
            // C1's futures: buy 50 × 20 = 1000, sell 50 × 22 = 1100, net -100, brokerage 10 + 10 =
            // 20, net payable -100 + 20 = -80.
            Assert.Equal(new object[] { 1000m, 1100m, -100m, 20m, -80m }, new object[] { Convert.ToDecimal(loFo["buyvalue"]), Convert.ToDecimal(loFo["sellvalue"]), Convert.ToDecimal(loFo["netvalue"]), Convert.ToDecimal(loFo["brokerage"]), Convert.ToDecimal(loFo["netpayable"]) });
            // The bill row shows the bill amount 567, equal to the cash net payable above.
            Assert.Equal(567m, Convert.ToDecimal(loTable.Rows[0]["netpayable"]));
            // A successful run leaves the connection open, unlike the no-data and error cases
            // below.
            Assert.Equal(ConnectionState.Open, loVelmera.gcConn.State);
        }

        // A branch login ("P" id) adds its branch after each settlement filter: only the branch's client (C1) is left.
        // A filter that matches nothing: "No data Found", the session closed. A wrong filter: the error path.
        [Fact]
        public void TransactionsummaryKeepsToTheBranchAndReportsNoDataAndErrors()
        {
            Db.Exec(Rows);
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login("P01");
            // Each filter ends in "and" so the branch condition can follow it. The P01 login is
            // expected to keep only C1 of branch 01, in all three segments.
            DataTable loTable = loPos.Transactionsummary(1, " and 1 = 1 and ", " and 1 = 1 and ", " and 1 = 1 and ", loVelmera);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C1", "C1" }, Db.Column(loTable, "clientcode"));

            loVelmera = Db.Login();
            // Settlement 999 and bill 999 match nothing: the call returns null, sets the message
            // and closes the connection.
            Assert.Null(loPos.Transactionsummary(1, " and t.settlementno = 999", " and t.settlementno = 999", " and i.billno = 999", loVelmera));
            Assert.Equal("No data Found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // A sub-HO family login (branches 01 and 02, family F2): the family condition is joined to the bill part,
            // whose client C1 is covered by family F1 only, so C1's bill is left out.
            Db.Exec("insert into partycoverage (firmnumber, clientcode, coveragebranchcode) values ('0001', 'C1', 'F1'), ('0001', 'C2', 'F2')");
            // A P01 login is made sub-HO over branches 01 and 02, with the family filter on for
            // family F2. Each array ends in an empty entry.
            loVelmera = Db.Login("P01");
            loVelmera.gnSubho = 1;
            loVelmera.gaSubbranchho = new[] { "01", "02", "" };
            loVelmera.gnFamilyfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "F2", "" };
            loTable = loPos.Transactionsummary(1, " and 1 = 1 and ", " and 1 = 1 and ", " and 1 = 1 and ", loVelmera);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // Both clients keep their cash and F&O rows; only the bill row drops out.
            Assert.Equal(new[] { "CASH|C1", "CASH|C2", "FO|C1", "FO|C2" }, loTable.Rows.Cast<DataRow>().Select(r => Db.Row(r, "segment", "clientcode")).ToArray());

            loVelmera = Db.Login();
            // An unknown column in the cash filter makes the query fail. The call returns null,
            // the message starts with the method's name, and the connection is closed.
            Assert.Null(loPos.Transactionsummary(1, " and t.nosuchcolumn = 1", "", " and 1 = 1", loVelmera));
            Assert.StartsWith("Error during Transactionsummary", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
