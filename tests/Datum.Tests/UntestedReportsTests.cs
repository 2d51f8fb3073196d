using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Brokerage detail (brokqry.getBrokeragedetail), sub-broker gross refund compare (brokqry.getSubbrokerGrossRefundcompare)
    // and stock across categories (stkacross.getStockacrosscategories). Their main SQL can't be written into a valid
    // statement (fixed texts break it, see the report), so a logged-in run builds it and ends in the job's own error path. The first
    // two read all their texts now; the statement stops at the fixed " select distinct " inside its first case expression.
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

        [Fact]
        public void getStockacrosscategories_EachVariantEndsInItsErrorPathAndClosesTheConnection()
        {
            // Last valuation 0/1 with illiquid pickup 0/1 (exchanges as a ';' list). Without illiquid pickup the group by reads
            // "... Clientname, a.exchangeClientname"; with it the trades part reads "... buyqty, " + " from " (last valuation 0)
            // or "... illiquidqty," + ", round(" (last valuation 1).
            string[] laFaults = { "column a.exchangeclientname does not exist", "syntax error at or near \"from\"",
                "column a.exchangeclientname does not exist", "syntax error at or near \",\"" };
            for (int lnVariant = 0; lnVariant < 4; lnVariant++)
            {
                Velmera.branomex loVelmera = Db.Login();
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
