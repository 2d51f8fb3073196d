using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Brokerage detail (brokqry.getBrokeragedetail), sub-broker gross refund compare (brokqry.getSubbrokerGrossRefundcompare)
    // and stock across categories (stkacross.getStockacrosscategories). The first two's main SQL can't be written into a valid
    // statement (fixed texts break it, see the report), so a logged-in run builds it and ends in the job's own error path: they
    // read all their texts now; the statement stops at the fixed " select distinct " inside its first case expression.
    public class UntestedReportsTests
    {
        static readonly DateTime Start = new DateTime(2024, 6, 3), End = new DateTime(2024, 6, 28);

        static DataTable Brokeragedetail(Velmera.branomex loVelmera, int tnAngle, DateTime tdStart, DateTime tdEnd, string tcTransactiontype)
        {
            return new brokerage.brokqry().getBrokeragedetail(0, "NSE", 0, "RL", 101, 102, tdStart, tdEnd, 0, tnAngle, 1, "ORACLE", "", "", "", tcTransactiontype,
                1, "", 1, "", 0, "01~02", "", loVelmera, new AldeRia.branomex(), 0, "1~2");
        }

        static DataTable Grossrefund(Velmera.branomex loVelmera, int tnAngle, DateTime tdStart, DateTime tdEnd)
        {
            return new brokerage.brokqry().getSubbrokerGrossRefundcompare(0, "NSE", 0, "RL", 101, 101, tdStart, tdEnd, 0, tnAngle, 1, "ORACLE", "", "", "", "",
                1, "", 1, "", 1, "", "", loVelmera, new AldeRia.branomex(), 1, "", "A", "Z");
        }

        static DataTable Stockacross(Velmera.branomex loVelmera, string tcExchange, int tnLastvaluation = 0, int tnIlliquidpickup = 0)
        {
            return new Stockacrosscategories.stkacross().getStockacrosscategories(tcExchange, "", "", Start, End, End, End, "", "", "ORACLE", 1, 1, "", "", "",
                0, 1, 1, 1, 0, tnLastvaluation, tnIlliquidpickup, End, "", loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 1, "", "");
        }

        [Fact]
        public void getBrokeragedetail_EndsInItsErrorPathAndClosesTheConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Brokeragedetail(loVelmera, 4, Start, End, "Delivery"));
            Assert.StartsWith("Error is= ORA-00900: syntax error at or near \"select\"", loVelmera.gcErrormessage);
            Assert.Contains("Error in Method= getBrokeragedetail", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void getSubbrokerGrossRefundcompare_EndsInItsErrorPathAndClosesTheConnection()
        {
            // One trade date (the date filter of one day) and a gross-brokerage angle.
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Grossrefund(loVelmera, 1001, Start, Start));
            Assert.StartsWith("Error : ORA-00900: syntax error at or near \"select\"", loVelmera.gcErrormessage);
            Assert.Contains("Error in Function : getSubbrokerGrossRefundcompare @ Line : ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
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
        // the job waits for "OK" in gcErrormessage, which getIsinmaster never sets (StkAcrossCategories.cs:641), and after a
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
