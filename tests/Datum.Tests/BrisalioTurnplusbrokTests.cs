using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal jobs: getTurnplusbrok (src/Velrevel/Brisalioexternal.Turnplusbrok.cs), as
    // getsubbrokerage.getbrokerage.getclientbrokdet calls it through Turnover.getClientTurnplusbrok (angle 501).
    public class BrisalioTurnplusbrokTests
    {
        static readonly DateTime Start = new DateTime(2024, 4, 1), End = new DateTime(2024, 4, 30);

        // Clients C1 (family F1, sub-broker SB1 with a 40% share) and C2, and the proprietary account PRO1;
        // cash trades (one in May, one of PRO1), csrmtrade trades (one cancelled), F&O trades (one brought forward), a refund.
        const string Trades =
            "delete from dt_i_usermaster; delete from familymaster; delete from dt_i_subbroker; delete from dt_i_subbrokershare;\n" +
            "delete from cashtrades; delete from csrmtrade; delete from clientreg; delete from fotrades; delete from refundadjust; delete from openingbalances;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, subbroker, clienttype) values ('0001', 2024, 'C1', 'Client one', '01', 'F1', 'SB1', 'CLI'),\n" +
            " ('0001', 2024, 'C2', 'Able two', '02', 'F0', null, 'CLI'), ('0001', 2024, 'PRO1', 'Own account', '01', null, null, 'PRO');\n" +
            "insert into familymaster values ('0001', 'F1', 'Family one');\n" +
            "insert into dt_i_subbroker (firmnumber, finyear, subbrokercode, subbrokername, active, fromyear) values ('0001', 2024, 'SB1', 'Sub one', 'Y', 2020);\n" +
            "insert into dt_i_subbrokershare values ('0001', 'SB1', 'NSE', 40);\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage, productcode) values\n" +
            " ('0001', 'NSE', 'N', 1, '2024-04-05', 'C1', 'B', 100, 10, 5, 'EQ'), ('0001', 'NSE', 'N', 2, '2024-04-10', 'C1', 'S', 50, 12, 3, 'MTF'),\n" +
            " ('0001', 'BSE', 'N', 3, '2024-04-15', 'C2', 'B', 10, 100, 2, 'MTF'), ('0001', 'NSE', 'N', 4, '2024-05-02', 'C1', 'B', 1000, 1, 50, 'EQ'), ('0001', 'NSE', 'N', 1, '2024-04-05', 'PRO1', 'B', 100, 1, 1, 'EQ');\n" +
            "insert into clientreg (clientcode, firmnumber) values ('C2', '0001');\n" +
            "insert into csrmtrade (firmnumber, exchange, booktype, settlementno, tradedate, clientcode, saudatype, turnover, brokerage, cancelled) values\n" +
            " ('0001', 'NSE', 'N', 5, '2024-04-20', 'C2', 'S', 500, 1, 'N'), ('0001', 'NSE', 'N', 5, '2024-04-20', 'C2', 'B', 999, 9, 'Y');\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage, bfflag) values\n" +
            " ('0001', 'NSE', 'F', 6, '2024-04-12', 'C1', 'B', 2, 200, 4, 0), ('0001', 'NSE', 'F', 6, '2024-04-01', 'C1', 'S', 1, 50, 0, 1);\n" +
            "insert into refundadjust (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, refundamount) values ('0001', 'NSE', 'N', 2, '2024-04-25', 'C1', 2);\n";

        static DataTable Turnplusbrok(Velmera.branomex loVelmera, int tnEntireexchange, string tcExchangecode, int tnAngleselection = 501, string tcProductfilter = "")
        {
            DataTable loData = new Velrevel.Brisalioexternal().getTurnplusbrok(tnEntireexchange, tcExchangecode, 1, "", 1, 9999999, Start, End, 0, tnAngleselection, 1, "Nmrgn", "", "", 1, 0, 0, loVelmera, "",
                1, "", 1, "", 1, "", tcProductfilter == "" ? 1 : 0, tcProductfilter, "", "", "", "", "", 0, "");
            loVelmera.gcConn.Close();
            return loData;
        }

        static string Row(DataRow r, params string[] taColumns)
        {
            return string.Join(" ", taColumns.Select(c => r[c] is decimal ? ((decimal)r[c]).ToString("0.##") : Convert.ToString(r[c])));
        }

        // Each client's cash (cashtrades + csrmtrade) and F&O turnover and brokerage in April, less its refund, and the
        // sub-broker's share; the May trade, the PRO account, the cancelled and the brought-forward trades are left out.
        [Fact]
        public void getTurnplusbrok_ClientTurnoverBrokerageAndShare()
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = Turnplusbrok(loVelmera, 1, "");
            Assert.Equal("Following rows are fetched - 2", loVelmera.gcErrormessage);
            string[] laColumns = { "clientcode", "clientname", "familyname", "subbrokername", "cashturnover", "foturnover", "turnover", "brokerage", "refundamount", "netbrokerage", "subbrokerage" };
            Assert.Equal("C1 Client one Family one Sub one 1600 400 2000 12 2 10 4", Row(loData.Rows[0], laColumns));
            Assert.Equal("C2 Able two   1500 0 1500 3 0 3 0", Row(loData.Rows[1], laColumns));

            // Settlements 0 to 0 (all settlements) of NSE/N keep C1's refund.
            loVelmera = Db.Login();
            loData = new Velrevel.Brisalioexternal().getTurnplusbrok(0, "NSE", 0, "N", 0, 0, Start, End, 0, 501, 1, "Nmrgn", "", "", 1, 0, 0, loVelmera, "",
                1, "", 1, "", 1, "", 1, "", "", "", "", "", "", 0, "");
            Assert.Equal("C1 1600 2", Row(loData.Rows[0], "clientcode", "cashturnover", "refundamount"));
        }

        // The angles: 17 by client name, 30 the F&O clients, 33 the cash clients by cash turnover, 35 the clients
        // of a family by family, 55 the clients of a sub-broker.
        [Theory]
        [InlineData(17, "C2,C1")]
        [InlineData(30, "C1")]
        [InlineData(33, "C1,C2")]
        [InlineData(35, "C2,C1")]
        [InlineData(55, "C1")]
        public void getTurnplusbrok_Angles(int tnAngleselection, string tcClients)
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = Turnplusbrok(loVelmera, 1, "", tnAngleselection);
            Assert.Equal(tcClients, string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["clientcode"]))));
        }

        // A product filter (quoted codes, "?~" between them) keeps the trades of those products: C1's EQ cash trade.
        [Fact]
        public void getTurnplusbrok_ProductFilter()
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = Turnplusbrok(loVelmera, 1, "", 501, "'EQ'?~'FUT'");
            Assert.Equal(new[] { "C1 1000 0 5" }, loData.Rows.Cast<DataRow>().Select(r => Row(r, "clientcode", "cashturnover", "foturnover", "brokerage")));
        }

        // The caller's path: getclientbrokdet (angle 501) on exchange NSE only drops C2's BSE cash trade; it closes the connection.
        [Fact]
        public void getclientbrokdet_ExchangeFilter()
        {
            Db.Exec(Trades);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = new getsubbrokerage.getbrokerage().getclientbrokdet(loVelmera, null, 1, "", Start, End, 0, "", "", 0, "NSE");
            Assert.Equal(new[] { "C1 1600 12", "C2 500 1" }, loData.Rows.Cast<DataRow>().Select(r => Row(r, "clientcode", "cashturnover", "brokerage")));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Ignoring the firm number, getclientbrokdet passes the firms of the year (Getfirm.Getfirmlist's subquery), which
        // each of the four parts (cash, csrmtrade, F&O, refund) takes as its firm list: the same rows as for firm 0001.
        [Fact]
        public void getclientbrokdet_IgnoreFirmnumber()
        {
            Db.Exec(Trades + "delete from sequence where firmnumber = '0001';\ninsert into sequence (firmid, firmnumber, financialyear) values (1, '0001', '" + Db.Year + "');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = new getsubbrokerage.getbrokerage().getclientbrokdet(loVelmera, null, 1, "", Start, End, 1, "", "", 0, "NSE");
            Assert.True(loData != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1 1600 12 2", "C2 500 1 0" }, loData.Rows.Cast<DataRow>().Select(r => Row(r, "clientcode", "cashturnover", "brokerage", "refundamount")));
        }

        // A closed connection is refused with the code's own message.
        [Fact]
        public void getTurnplusbrok_ClosedConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            Assert.Null(Turnplusbrok(loVelmera, 1, ""));
            Assert.Equal("The connection to the backend is lost ..Please logout from the application and login again...", loVelmera.gcErrormessage);
        }
    
        // cashplusfonetoutstandingposition stops at its checks: a closed connection (message appended); with no open
        // settlement AldeRia.getSettlementmaster (angle 509) gives null and "No data found", which passes the "No" check,
        // so reading the null table's rows ends in the code's error path, the connection closed.
        [Fact]
        public void cashplusfonetoutstandingposition_ClosedConnection_NoOpenSettlement()
        {
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            Assert.Null(CashplusFo(loVelmera));
            Assert.EndsWith("Connection is not open. Please login again.", loVelmera.gcErrormessage);

            Db.Exec("delete from settlementmaster;");
            loVelmera = Db.Login();
            Assert.Null(CashplusFo(loVelmera));
            Assert.StartsWith("Error : Object reference not set", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        static DataTable CashplusFo(Velmera.branomex loVelmera)
        {
            return new Velrevel.Brisalioexternal().cashplusfonetoutstandingposition(1, "", "", "", "", new DateTime(2024, 6, 28), 1, "", "", loVelmera, "", true,
                new AldeRia.branomex(), 1, "", 1, "", 1, "", "", 0, "", "");
        }

        // getCurrentandfuturedrcr checks the connection and the firm filter before its query.
        [Fact]
        public void getCurrentandfuturedrcr_ClosedConnection_NoFirm()
        {
            DateTime ldDate = new DateTime(2024, 6, 28);
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            Assert.Null(new Velrevel.Brisalioexternal().getCurrentandfuturedrcr(ldDate, ldDate, 0, 1, 1, "", "", "", "", ldDate, 1, "Settlement", "'0001'", "", 1, "", 1, "", 1, "", 1, "", loVelmera, ldDate, 0, ldDate, 0));
            Assert.Equal("Connection is closed.Please try again", loVelmera.gcErrormessage);

            Db.Exec("delete from tdclient;");
            loVelmera = Db.Login();
            Assert.Null(new Velrevel.Brisalioexternal().getCurrentandfuturedrcr(ldDate, ldDate, 0, 1, 1, "", "", "", "", ldDate, 1, "Settlement", "", "", 1, "", 1, "", 1, "", 1, "", loVelmera, ldDate, 0, ldDate, 0));
            Assert.Equal("Valid Firm/abbr. not selected.", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // The charge forms (angles above 1000) add the charge column; their csrmtrade and F&O turnover counts only
        // trades of a BROK product (C1's F&O trade here, not C2's csrmtrade one), and so does their refund: C1's refund
        // on FUT (BROK) counts, its 0.70 on FUTIDX (not BROK) does not. Each angle keeps its clients and order.
        [Theory]
        [InlineData(1007, "C1,C2")]
        [InlineData(1017, "C2,C1")]
        [InlineData(1030, "C1,C2")]
        [InlineData(1033, "C1,C2")]
        [InlineData(1035, "C2,C1")]
        [InlineData(1055, "C1")]
        public void getTurnplusbrok_ChargeAngles(int tnAngleselection, string tcClients)
        {
            Db.Exec(Trades + "delete from products; insert into products (dispitem, frontofficetag) values ('FUT', 'BROK'), ('FUTIDX', 'FO'); update fotrades set productcode = 'FUT' where brokerage = 4;\n" +
                "update refundadjust set productcode = 'FUT'; insert into refundadjust (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, productcode, refundamount) values ('0001', 'NSE', 'F', 6, '2024-04-26', 'C1', 'FUTIDX', 0.7);");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loData = Turnplusbrok(loVelmera, 1, "", tnAngleselection);
            Assert.Equal(tcClients, string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["clientcode"]))));
            string[] laColumns = { "clientcode", "cashturnover", "foturnover", "charge", "brokerage", "refundamount", "netbrokerage" };
            Assert.Equal("C1 1600 400 1.BROKERAGE  12 2 10", Row(loData.Select("clientcode = 'C1'")[0], laColumns));
            if (tnAngleselection != 1055)
                Assert.Equal("C2 1000 0 1.BROKERAGE  3 0 3", Row(loData.Select("clientcode = 'C2'")[0], laColumns));
        }
}
}
