using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Brokerage detail (brokqry.getBrokeragedetail), sub-broker gross refund compare (brokqry.getSubbrokerGrossRefundcompare)
    // and stock across categories (stkacross.getStockacrosscategories). Their main SQL can't be written into a valid
    // statement (see the report), so a logged-in run builds its filters and ends in the job's own error path. The first two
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

        static DataTable Stockacross(Velmera.branomex loVelmera, string tcExchange)
        {
            return new Stockacrosscategories.stkacross().getStockacrosscategories(tcExchange, "", "", Start, End, End, End, "", "", "ORACLE", 1, 1, "", "", "",
                0, 1, 1, 1, 0, 0, 0, End, "", loVelmera, new AldeRia.branomex(), new Cytarel.branomex(), 1, "", "");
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
        public void getStockacrosscategories_EndsInItsErrorPathAndClosesTheConnection()
        {
            // Exchanges given as a ';' list: the list filter is built, then the query's texts are missing.
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Stockacross(loVelmera, "NSE;BSE"));
            Assert.StartsWith("ERROR : ", loVelmera.gcErrormessage);
            Assert.Contains("Error Trap On : getStockacrosscategories", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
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
