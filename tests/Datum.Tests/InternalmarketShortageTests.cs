using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.InternalmarketShortage (issue 8): per client and scrip of settlement BSE/RL/101 what is still
    // short (obligation less physical and demat received), beside the internal market's rows and the client's trades.
    public class InternalmarketShortageTests
    {
        // C1 owes 100 SCR1: 20 physical in, 10 physical pending, 30 demat in -> 50 short; C2 owes 50 SCR2, 15 demat pending
        // -> 50 short; C3's 10 SCR3 was settled internally -> left out.
        static void Setup(bool tlAffix)
        {
            Db.Exec("delete from settlementmaster where firmnumber = '0001';\ndelete from shortageaffixformat where firmnumber = '0001';\n" +
                "delete from dt_i_usermaster where clientkeyname in ('C1', 'C2', 'C3');\ndelete from client2 where party_code in ('C1', 'C2', 'C3');\ndelete from clientdelivery;\ndelete from physicaldelivery;\ndelete from dematdelivery;\n" +
                "delete from internalmktshortage;\ndelete from cashtrades;\ndelete from internalsettlement;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag, payindate, payoutdate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', 0, date '2024-06-26', date '2024-06-27');\n" +
                (tlAffix ? "insert into shortageaffixformat (firmnumber, affixformat) values ('0001', 'AF1');\n" : "") +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname, email, activeflag) values ('0001', 2024, 'C1', '01', 'Client One', 'c1@firm.in', 'Y'), ('0001', 2024, 'C2', '03', 'Client Two', null, 'Y'), ('0001', 2024, 'C3', '03', 'Client Three', null, 'Y');\n" +
                "insert into client2 (party_code, party_name, branch_code) values ('C1', 'Client One', '01'), ('C2', 'Client Two', '03'), ('C3', 'Client Three', '03');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, branchcode, obligationqty, deliveredqty) values " +
                "('0001', 2024, 'BSE', 'RL', 101, 'C1', 'SCR1', 'INE001', '01', 100, 0), ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'SCR2', 'INE002', '03', 50, 0), ('0001', 2024, 'BSE', 'RL', 101, 'C3', 'SCR3', 'INE003', '03', 10, 0);\n" +
                "insert into physicaldelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status) values " +
                "('0001', 2024, 'BSE', 'RL', 101, 'C1', 'SCR1', 'INE001', 20, date '2024-06-25', 'A'), ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'SCR1', 'INE001', 10, null, 'P');\n" +
                "insert into dematdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status, dpid) values " +
                "('0001', 2024, 'BSE', 'RL', 101, 'C1', 'SCR1', 'INE001', 30, date '2024-06-26', 'A', 'IN300001'), ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'SCR2', 'INE002', 15, null, 'P', null);\n" +
                "insert into internalmktshortage (firmnumber, exchange, booktypecode, settlementno, clientcode, scripcode, markettype, shortqty, deliveredqty, buyqty, sellqty) values ('0001', 'BSE', 'RL', 101, 'C1', 'SCR1', 'I', 40, 10, 0, 40);\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate, brokerage) values " +
                "('0001', 'BSE', 'RL', 101, date '2024-06-24', 'C1', 'SCR1', 'S', 100, 10, 5), ('0001', 'BSE', 'RL', 101, date '2024-06-24', 'C2', 'SCR2', 'S', 50, 20, 2);\n" +
                "insert into internalsettlement (firmnumber, financialyear, exchange, settlementno, settlement_type, clientcode, scripcode, quantity, status, trandate) values ('0001', 2024, 'BSE', 101, 'RL', 'C3', 'SCR3', 10, 'A', date '2024-06-27')");
        }

        static DataTable Run(Velmera.branomex loVelmera, string tcNodelfilter, string tcDematfilter = " and 1 = 1")
        {
            return new Shortage.Shortdelivery().InternalmarketShortage(5, 1, "ORACLE", "", "", 0, "BSE", "RL", 101, tcNodelfilter, " and 1 = 1", tcDematfilter,
                loVelmera, " and sm.settlementno = 101", new AldeRia.branomex());
        }

        [Fact]
        public void InternalmarketShortageListsWhatIsShortWithTheInternalMarketAndTrades()
        {
            Setup(true);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = Run(loVelmera, " and nvl(a.nodelivery, 0) = 0");
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "party_code"));
            Assert.Equal(new[] { "Client One", "Client Two" }, Db.Column(loRows, "party_name"));
            Assert.Equal(new[] { "50", "50" }, Db.Column(loRows, "shortqty"));
            Assert.Equal(new[] { "20", "0" }, Db.Column(loRows, "physicalqty"));
            Assert.Equal(new[] { "10", "0" }, Db.Column(loRows, "physicalpendingqty"));
            Assert.Equal(new[] { "30", "0" }, Db.Column(loRows, "dematqty"));
            Assert.Equal(new[] { "0", "15" }, Db.Column(loRows, "dematpendingqty"));
            Assert.Equal(new[] { "40", "0" }, Db.Column(loRows, "internalshortqty"));
            Assert.Equal(new[] { "100.0000", "50.0000" }, Db.Column(loRows, "tradedqty1"));
            Assert.Equal(new[] { "5.0000", "2.0000" }, Db.Column(loRows, "brokerage"));
            Assert.Equal(new[] { "AF1", "AF1" }, Db.Column(loRows, "affixformat"));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void InternalmarketShortageStopsOnMissingFiltersEmptyResultsAndBadSql()
        {
            Setup(false);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, ""));
            Assert.Equal("Nodelfilter Not Provided", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and 1 = 1"));
            Assert.Equal("No Data Found", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Setup(true);
            loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and a.clientcode = 'C9'"));
            Assert.Equal("No Records Found", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(Run(loVelmera, " and 1 = 1", " and s.nosuchcolumn = 1"));
            Assert.StartsWith("Error!!! while getting - ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
