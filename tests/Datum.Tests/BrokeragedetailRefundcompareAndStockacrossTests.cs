using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Brokerage detail (brokqry.getBrokeragedetail), sub-broker gross refund compare (brokqry.getSubbrokerGrossRefundcompare)
    // and stock across categories (stkacross.getStockacrosscategories). The first two give one row per client and segment:
    // the cash trades, the csrmtrade trades (of clients in clientreg with a csrm taxable-exposure row), the F&O trades and the refunds.
    // Stock across categories runs its query but stops after it (see its test), so it ends in its error path.
    public class BrokeragedetailRefundcompareAndStockacrossTests
    {
        static readonly DateTime Start = new DateTime(2024, 6, 3), End = new DateTime(2024, 6, 28);

        static DataTable Brokeragedetail(Velmera.branomex loVelmera, int tnAngle, DateTime tdStart, DateTime tdEnd, string tcTransactiontype)
        {
            return new brokerage.brokqry().getBrokeragedetail(0, "NSE", 0, "N", 1, 9, tdStart, tdEnd, 0, tnAngle, 1, "ORACLE", "", "", "", tcTransactiontype,
                1, "", 1, "", 1, "", "", loVelmera, new AldeRia.branomex(), 1, "");
        }

        static DataTable Grossrefund(Velmera.branomex loVelmera, int tnAngle, DateTime tdStart, DateTime tdEnd, string tcTransactiontype = "")
        {
            return new brokerage.brokqry().getSubbrokerGrossRefundcompare(0, "NSE", 0, "N", 1, 9, tdStart, tdEnd, 0, tnAngle, 1, "ORACLE", "", "", "", tcTransactiontype,
                1, "", 1, "", 1, "", "", loVelmera, new AldeRia.branomex(), 1, "", "A", "Z");
        }

        static DataTable Stockacross(Velmera.branomex loVelmera, string tcExchange, int tnLastvaluation = 0, int tnIlliquidpickup = 0)
        {
            return new Stockacrosscategories.stkacross().getStockacrosscategories(tcExchange, "", "", Start, End, End, End, "", "", "ORACLE", 1, 1, "", "", "",
                0, 1, 1, 1, 0, tnLastvaluation, tnIlliquidpickup, End, "", loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 1, "", "");
        }

        // Clients C1 (family F1, sub-broker SB1) and C2 (in clientreg, with a csrm taxable-exposure row); cash trades (one in July),
        // csrmtrade trades (one cancelled), F&O trades and a refund, all of NSE book N in settlements 1-9. Delivery (D) and trading (N)
        // cash and csrm trades; F&O trades with delivery or trading brokerage (C2's on 29 June, after End; one of firm 0002).
        const string Trades =
            "delete from dt_i_usermaster; delete from familymaster; delete from dt_i_subbroker; delete from dt_i_subbrokershare;\n" +
            "delete from cashtrades; delete from csrmtrade; delete from clientreg; delete from fotrades; delete from refundadjust; delete from gttaxable_exposure_bm; delete from clientdelivery;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, subbroker, clienttype) values\n" +
            " ('0001', 2024, 'C1', 'Client one', '01', 'F1', 'SB1', 'CLI'), ('0001', 2024, 'C2', 'Able two', '02', 'F0', null, 'CLI');\n" +
            "insert into familymaster values ('0001', 'F1', 'Family one');\n" +
            "insert into dt_i_subbroker (firmnumber, finyear, subbrokercode, subbrokername, active, fromyear) values ('0001', 2024, 'SB1', 'Sub one', 'Y', 2020);\n" +
            "insert into dt_i_subbrokershare values ('0001', 'SB1', 'NSE', 40);\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage, tradetype) values\n" +
            " ('0001', 'NSE', 'N', 1, '2024-06-05', 'C1', 'B', 100, 10, 5, 'D'), ('0001', 'NSE', 'N', 2, '2024-06-10', 'C1', 'S', 50, 12, 3, 'N'),\n" +
            " ('0001', 'NSE', 'N', 3, '2024-06-15', 'C2', 'B', 10, 100, 2, 'D'), ('0001', 'NSE', 'N', 4, '2024-07-02', 'C1', 'B', 1000, 1, 50, 'D');\n" +
            "insert into clientreg (clientcode, firmnumber) values ('C2', '0001');\n" +
            "insert into gttaxable_exposure_bm (firmnumber, clientcode, csrmtrade) values ('0001', 'C2', 1);\n" +
            "insert into csrmtrade (firmnumber, exchange, booktype, settlementno, tradedate, clientcode, saudatype, turnover, brokerage, cancelled, tradetype) values\n" +
            " ('0001', 'NSE', 'N', 5, '2024-06-20', 'C2', 'S', 500, 1, 'N', 'N'), ('0001', 'NSE', 'N', 5, '2024-06-20', 'C2', 'B', 999, 9, 'Y', 'N');\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage, deliverybrokerage, tradingbrokerage) values\n" +
            " ('0001', 'NSE', 'N', 6, '2024-06-12', 'C1', 'B', 2, 200, 4, 4, 0), ('0001', 'NSE', 'N', 6, '2024-06-13', 'C1', 'S', 1, 50, 0, 0, 0),\n" +
            " ('0001', 'NSE', 'N', 7, '2024-06-29', 'C2', 'S', 3, 100, 2, 0, 2), ('0002', 'NSE', 'N', 6, '2024-06-12', 'C1', 'B', 1, 10, 1, 1, 1);\n" +
            "insert into refundadjust (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, refundamount) values ('0001', 'NSE', 'N', 2, '2024-06-25', 'C1', 2);\n" +
            "insert into clientdelivery (firmnumber, clientcode, settlement_type) values ('0001', 'C1', 'N');\n";

        // Client, name, family name, sub-broker, segment, buy value, sell value, brokerage of each row, sorted.
        static string[] Rows(DataTable loTable)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", r["clientcode"], r["clientname"], r["familyname"], r["subbrokercode"], r["segment"],
                Convert.ToDecimal(r["buyvalue"]).ToString("0.##"), Convert.ToDecimal(r["sellvalue"]).ToString("0.##"), Convert.ToDecimal(r["brokerage"]).ToString("0.##")))
                .OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }

        static readonly string[] Expected = {
            "C1 Client one Family one SB1 CASH 1000 600 8", "C1 Client one Family one SB1 FO 400 50 4", "C1 Client one Family one SB1 REFUND 0 0 2",
            "C2 Able two   CASH 0 500 1", "C2 Able two   CASH 1000 0 2" };

        [Fact]
        public void getBrokeragedetail_ClientSegmentRows()
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Brokeragedetail(loVelmera, 4, Start, End, "");
            Assert.Equal("Records fetched= 5", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C1", "C1", "C2", "C2" }, loTable.Rows.Cast<DataRow>().Select(r => (string)r["clientcode"]));
            Assert.Equal(Expected, Rows(loTable));
            // Transaction type Delivery / Trading up to 30 June: the cash and csrm trades of that trade type, the F&O trades with
            // delivery / trading brokerage (not firm 0002's), and the refund, which has no trade type.
            loTable = Brokeragedetail(Db.Login(), 4, Start, new DateTime(2024, 6, 30), "Delivery");
            Assert.Equal(new[] { "C1 Client one Family one SB1 CASH 1000 0 5", "C1 Client one Family one SB1 FO 400 0 4", Expected[2], Expected[4] }, Rows(loTable));
            loTable = Brokeragedetail(Db.Login(), 4, Start, new DateTime(2024, 6, 30), "Trading");
            Assert.Equal(new[] { "C1 Client one Family one SB1 CASH 0 600 3", Expected[2], Expected[3], "C2 Able two   FO 0 300 2" }, Rows(loTable));
        }

        [Fact]
        public void getBrokeragedetail_Angle1_SettlementRows()
        {
            // The detail angle: the client's settlement type (clientdelivery) and the cash trades apart by settlement.
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Brokeragedetail(loVelmera, 1, Start, End, "");
            Assert.Equal("Records fetched= 6", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "N", "N", "N", "N", "", "" }, loTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["settlement_type"])));
            Assert.Equal(new[] { "C1 Client one Family one SB1 CASH 0 600 3", "C1 Client one Family one SB1 CASH 1000 0 5", Expected[1], Expected[2], Expected[3], Expected[4] },
                Rows(loTable));
        }

        // Codes with an apostrophe in the exchange and book type lists (the code quotes each value): the query still runs.
        [Fact]
        public void getBrokeragedetail_CodesWithAnApostrophe()
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new brokerage.brokqry().getBrokeragedetail(0, "NSE~O'NEIL", 0, "N~D'SOUZA", 1, 9, Start, End, 0, 4, 1, "ORACLE", "", "", "", "",
                1, "", 1, "", 1, "", "", loVelmera, new AldeRia.branomex(), 1, "");
            Assert.Equal("Records fetched= 5", loVelmera.gcErrormessage);
            Assert.Equal(Expected, Rows(loTable));
        }

        [Fact]
        public void getSubbrokerGrossRefundcompare_ClientSegmentRows()
        {
            // Angles 1, 2 and 4 build the same statement: the rows of the sub-brokers' clients (C2 has none) named A-Z.
            Db.Exec(Trades);
            foreach (int lnAngle in new[] { 1, 2, 4 })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loTable = Grossrefund(loVelmera, lnAngle, Start, End);
                Assert.Equal("No of Records : 3", loVelmera.gcErrormessage);
                Assert.Equal(Expected.Take(3), Rows(loTable));
            }
            // Delivery: C1's delivery cash trade, its F&O trade with delivery brokerage and the refund.
            Assert.Equal(new[] { "C1 Client one Family one SB1 CASH 1000 0 5", "C1 Client one Family one SB1 FO 400 0 4", Expected[2] },
                Rows(Grossrefund(Db.Login(), 4, Start, End, "Delivery")));
        }

        // Trades of C1 (buy) and C2 (sell) and a POA holding of C1 in INFY, with the scrip, its rate and the clients.
        const string Stock_Sql = "delete from stocktrades; delete from poaholding; delete from scripmst; delete from clientmaster; delete from closingrates;\n" +
            "insert into clientmaster (firmnumber, financialyear, clientcode, clientname, activationdate) values ('0001', 2024, 'C1', 'RAM', date '2024-01-02'), ('0001', 2024, 'C2', 'SITA', date '2024-01-02');\n" +
            "insert into scripmst (exchangecode, scripcode, scripname, isin, lastvaluationrate, haircut) values ('NSE', 'INFY', 'INFOSYS', 'INE009A01021', 1500, 10);\n" +
            "insert into closingrates (exchangecode, scripcode, ratedate, closerate) values ('NSE', 'INFY', date '2024-06-28', 1500);\n" +
            "insert into stocktrades (firmnumber, financialyear, exchange, bendpcode, bendpid, accode, clientcode, familycode, branchid, hbranch, curdealercode, scripcode, series, transactiondate, buysell, quantity, rate) values " +
            "('0001', 2024, 'NSE', 'DP1', 'ID1', 'C1', 'C1', 'F1', '01', '01', 'D1', 'INFY', 'EQ', date '2024-06-10', 'B', 10, 1400), ('0001', 2024, 'NSE', 'DP1', 'ID2', 'C2', 'C2', 'F2', '02', '02', 'D2', 'INFY', 'EQ', date '2024-06-11', 'S', 4, 1450);\n" +
            "insert into poaholding (firmnumber, financialyear, exchange, bendpcode, bendpid, clientcode, clientname, familycode, branchid, hbranch, curdealercode, scripcode, isin, poadate, poastatus, buysell, quantity) values " +
            "('0001', 2024, 'NSE', 'DP1', 'ID1', 'C1', 'RAM', 'F1', '01', '01', 'D1', 'INFY', 'INE009A01021', date '2024-06-20', 'A', 'B', 5);\n";

        // Last valuation 0/1 with illiquid pickup 0/1 (exchanges as a ';' list). Without illiquid pickup the query runs; then
        // the job waits for "OK" in gcErrormessage, which getIsinmaster never sets (stkacross.cs:641), and after a
        // job that left "OK" it selects the query's rows on Unique_client, a column getIsinmaster's rows lack (653). With
        // illiquid pickup the POA part sums without a group by (last valuation 0) or reads "illiquidqty,," (last valuation 1).
        [Fact]
        public void getStockacrosscategories_EachVariantEndsInItsErrorPathAndClosesTheConnection()
        {
            Db.Exec(Stock_Sql);
            string[] laFaults = { "Cannot find column [Unique_client]", "column \"a.firmnumber\" must appear in the GROUP BY clause",
                "Cannot find column [Unique_client]", "syntax error at or near \",\"" };
            for (int lnVariant = 0; lnVariant < 4; lnVariant++)
            {
                Velmera.branomex loVelmera = Db.Login();
                if (lnVariant % 2 == 0)
                {
                    loVelmera.gcErrormessage = "No errors";
                    Assert.Null(Stockacross(loVelmera, "NSE;BSE", lnVariant / 2, 0));
                    Assert.Equal("No errors", loVelmera.gcErrormessage);
                    Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
                    loVelmera = Db.Login();
                    loVelmera.gcErrormessage = "OK: 1";
                }
                Assert.Null(Stockacross(loVelmera, "NSE;BSE", lnVariant / 2, lnVariant % 2));
                Assert.StartsWith("ERROR : ", loVelmera.gcErrormessage);
                Assert.Contains(laFaults[lnVariant], loVelmera.gcErrormessage);
                Assert.Contains("Error Trap On : getStockacrosscategories", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        [Fact]
        public void ClosedConnection_EachJobSaysSoAndReturnsNull()
        {
            Velmera.branomex loVelmera = Db.Closed();
            Assert.Null(Brokeragedetail(loVelmera, 4, Start, End, ""));
            Assert.Equal("Connection not open", loVelmera.gcErrormessage);
            Assert.Null(Grossrefund(loVelmera, 1001, Start, End));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
            loVelmera.gcErrormessage = "";
            Assert.Null(Stockacross(loVelmera, "NSE"));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
    }
}
