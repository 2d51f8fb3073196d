/*
 * Checks Turnover's client list and turnover queries against a small data set that Setup writes
 * into the database before each test. Setup logs in, keeps the login in moVelmera so Dispose can
 * close its connection, and then replaces the client, family, trade, exposure and refund rows.
 * Each part method leaves its result in a non-public DataTable field, which Part reads by
 * reflection; Row and Num then pick out one keyed row and one numeric column. Row counts are read
 * back from gcErrormessage, and failures are forced with an SQL condition naming an unknown column
 * or by closing the connection first.
 */
using System;
using System.Data;
using System.Reflection;
using Turnoverdetails;
using Xunit;

namespace Datum.Tests
{
    // Turnoverdetails.Turnover: the client list and the turnover report with its four parts
    // (cash, futures and options, brokerage-inclusive trades, refunds).
    public class TurnoverTests : IDisposable
    {
        /// <summary>
        /// The login from the latest Setup call; it stays null until a test calls Setup, which is
        /// why Dispose checks it.
        /// </summary>
        Velmera.branomex moVelmera;

        // Each test gives its connection back to the pool.
        public void Dispose()
        {
            // Close on an already closed connection does nothing, so tests that close the
            // connection themselves still pass through here.
            if (moVelmera != null && moVelmera.gcConn != null)
                moVelmera.gcConn.Close();
        }

        /// <summary>
        /// June 2024 window; the seeded July trades and exposures fall outside it and must not be
        /// counted.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun30 = new DateTime(2024, 6, 30);

        // Clients C1..C4 of firm 0001 (families F1: C1, C2, C4; F2: C3; C4 trades only F&O), their cash and F&O trades and refunds in June 2024.
        Velmera.branomex Setup(string tcBranchid = "")
        {
            // Written before Db.Login with every filter flag 0, so the login for firm 0001 runs
            // without family, dealer or other filters.
            Db.Exec("delete from dt_branchlogin;\ninsert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 0, 0, 0, 0, 0, 0, 0, 0, 0)");
            // A non-empty branch id also passes true as the second argument, which is how
            // ClientlistOfABranchLoginHasOnlyItsBranch gets a branch login.
            Velmera.branomex loVelmera = moVelmera = Db.Login(tcBranchid, tcBranchid != "");
            // The client rows need the login's financial year, so they can only be written after
            // Db.Login; finyear holds that year times 100.
            int lnYear = loVelmera.gnFinancialyear * 100;
            Db.Exec("delete from dt_i_usermaster;\ndelete from familymaster;\ndelete from cashtrades;\ndelete from gttaxable_exposure_bm;\ndelete from refundadjust;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, familycode, clienttype, branchid) values ('0001', " + lnYear + ", 'C1', 'Alpha', 'F1', 'IND', '01'), ('0001', " + lnYear + ", 'C2', 'Beta', 'F1', null, '02'), ('0001', " + lnYear + ", 'C3', 'Gamma', 'F2', 'IND', '01'), ('0001', " + lnYear + ", 'P1', 'Own account', 'F2', 'PRO', '01'), ('0001', " + lnYear + ", 'C4', 'Delta', 'F1', 'IND', '02'), ('0002', " + lnYear + ", 'C9', 'Other firm', 'F9', 'IND', '01');\n" +
                "insert into familymaster (firmnumber, familycode, familyname) values ('0001', 'F1', 'First family'), ('0001', 'F2', 'Second family'), ('0002', 'F9', 'Other family');\n" +
                "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, tradetype, quantity, marketrate, brokerage) values ('0001', 'NSE', 'N', 101, date '2024-06-10', 'C1', 'B', 'N', 100, 10, 5), ('0001', 'NSE', 'N', 102, date '2024-06-11', 'C1', 'S', 'N', 50, 12, 3), ('0001', 'NSE', 'N', 101, date '2024-06-10', 'C1', 'B', 'I', 10, 20, 2), " +
                "('0001', 'BSE', 'N', 101, date '2024-06-10', 'C2', 'B', 'N', 200, 5, 4), ('0001', 'NSE', 'N', 101, date '2024-06-12', 'C3', 'S', 'I', 30, 10, 1.5), ('0001', 'NSE', 'N', 101, date '2024-06-10', 'P1', 'B', 'N', 7, 7, 7), " +
                "('0002', 'NSE', 'N', 101, date '2024-06-10', 'C2', 'B', 'N', 999, 1, 1), ('0001', 'NSE', 'N', 103, date '2024-07-01', 'C1', 'B', 'N', 999, 1, 1);\n" +
                "insert into gttaxable_exposure_bm (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buyqty, buyvalue, sellqty, sellvalue, brokerage) values ('0001', 'NSE', 'F', 201, date '2024-06-14', 'C2', 10, 500, 5, 300, 6), ('0001', 'NSE', 'F', 201, date '2024-06-14', 'C3', 1, 100, 0, 0, 1), ('0001', 'NSE', 'F', 201, date '2024-06-15', 'C4', 2, 40, 0, 0, 0.4), ('0001', 'NSE', 'F', 202, date '2024-07-02', 'C3', 1, 100, 0, 0, 1);\n" +
                "insert into refundadjust (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, refundamount) values ('0001', 'NSE', 'N', 101, date '2024-06-20', 'C1', 2), ('0001', 'NSE', 'N', 102, date '2024-06-21', 'C1', 1), ('0001', 'BSE', 'N', 101, date '2024-06-20', 'C2', 1), ('0002', 'NSE', 'N', 101, date '2024-06-20', 'C2', 50)");
            return loVelmera;
        }

        /// <summary>
        /// A field that was never filled comes back as null, as the failed-filter case checks; a
        /// renamed field makes GetField return null, and the call then throws.
        /// </summary>
        static DataTable Part(Turnover loTurnover, string tcField)
        {
            return (DataTable)typeof(Turnover).GetField(tcField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loTurnover);
        }

        /// <summary>
        /// Builds a DataTable.Select filter with the key in single quotes and no escaping, so keys
        /// must not contain a quote; indexing [0] throws when no row matches, which fails the test.
        /// </summary>
        static DataRow Row(DataTable loTable, string tcKeycolumn, string tcKey)
        {
            return loTable.Select(tcKeycolumn + " = '" + tcKey + "'")[0];
        }

        static double Num(DataRow loRow, string tcColumn)
        {
            return Convert.ToDouble(loRow[tcColumn]);
        }

        [Fact]
        public void ClientlistByCodeNameAndFamily()
        {
            Velmera.branomex loVelmera = Setup();
            Turnover loTurnover = new Turnover();
            DataTable loList = loTurnover.getClientlisttable(1, 1, "", "NAME", loVelmera, "", "", "", "", "");
            // The message is a resource string followed by the row count: the five firm-0001
            // clients, with firm 0002's C9 left out.
            Assert.Equal(Brokerage.ResourceStringTable.ReadString(16686) + "5", loVelmera.gcErrormessage);
            // Sorted by name; P1 is listed here even though the turnover parts leave it out.
            Assert.Equal(new[] { "Alpha", "Beta", "Delta", "Gamma", "Own account" }, new[] { loList.Rows[0]["clientname"], loList.Rows[1]["clientname"], loList.Rows[2]["clientname"], loList.Rows[3]["clientname"], loList.Rows[4]["clientname"] });

            // Of the firm-0001 clients only C2 lies in the code range C2 to C9 and is also named
            // in the last argument, so a single row comes back.
            loList = loTurnover.getClientlisttable(2, 1, "", "CODE", loVelmera, "C2", "C9", "", "", "C1?~C2");
            Assert.Single(loList.Rows);
            Assert.Equal("C2", loList.Rows[0]["clientcode"]);
            Assert.Equal("F1", loList.Rows[0]["familycode"]);
            // a name range that ends at a name with an apostrophe
            loList = loTurnover.getClientlisttable(1, 1, "", "NAME", loVelmera, "", "", "Alpha", "Beta's", "");
            // 'Beta' sorts before "Beta's", so Beta falls inside the range; the quote must survive
            // inside the query's string literal.
            Assert.Equal(new[] { "Alpha", "Beta" }, Db.Col(loList, "clientname"));

            // With 3 as the first argument the rows are families: F1 covers C1, C2 and C4, so
            // noofclients is 3, and F2 (C3 and P1) is the second row.
            loList = loTurnover.getClientlisttable(3, 1, "", "", loVelmera, "", "", "", "", "");
            Assert.Equal(2, loList.Rows.Count);
            Assert.Equal("First family", loList.Rows[0]["familyname"]);
            Assert.Equal(3m, Convert.ToDecimal(loList.Rows[0]["noofclients"]));

            loVelmera.gcConn.Close();
            // After Close the method returns null rather than throwing, and sets the connection
            // error message.
            Assert.Null(loTurnover.getClientlisttable(1, 1, "", "CODE", loVelmera, "", "", "", "", ""));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ClientlistOfABranchLoginHasOnlyItsBranch()
        {
            // The list then holds only the clients with branchid '01'.
            Velmera.branomex loVelmera = Setup("C01");
            DataTable loList = new Turnover().getClientlisttable(1, 1, "", "CODE", loVelmera, "", "", "", "", "");
            // Ordered by code; C2 and C4 belong to branch '02' and are absent.
            Assert.Equal(new[] { "C1", "C3", "P1" }, new[] { loList.Rows[0]["clientcode"], loList.Rows[1]["clientcode"], loList.Rows[2]["clientcode"] });
            Assert.Equal(3, loList.Rows.Count);
        }

        [Fact]
        public void CashturnoverClientAndFamilywise()
        {
            Velmera.branomex loVelmera = Setup();
            Turnover loTurnover = new Turnover();
            // With 7 as the tenth argument the rows are per client, keyed by tradercd; the calls
            // below with 17, 217 or -17 give family rows. The count 2 is C1 and C3: C2 traded only
            // on BSE and P1 is left out.
            loTurnover.getCashturnover(0, "NSE", 0, "N", 101, 102, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 0, "0001", loVelmera);
            DataTable loCash = Part(loTurnover, "cashTurnoverTable");
            Assert.Equal(Brokerage.ResourceStringTable.ReadString(16686) + "2", loVelmera.gcErrormessage);
            DataRow loC1 = Row(loCash, "tradercd", "C1");
            Assert.Equal("Alpha", loC1["bcornls"]);
            Assert.Equal(new double[] { 100, 1000, 1600, 50, 8 }, new[] { Num(loC1, "buytrade"), Num(loC1, "buyvalue"), Num(loC1, "salquantity"), Num(loC1, "saltrade"), Num(loC1, "salevalue") });
            Assert.Equal(0, Num(Row(loCash, "tradercd", "C3"), "salquantity"));

            // On 10 June, F1 sums C1's 1000 and C2's BSE 1000 to 2000; F2 has only P1's trade,
            // which is left out, so just one row.
            loTurnover.getCashturnover(1, "", 0, "", 0, 0, new DateTime(2024, 6, 10), new DateTime(2024, 6, 10), 0, -17, 1, "", "", "", 0, 0, 0, "0001", loVelmera);
            loCash = Part(loTurnover, "cashTurnoverTable");
            Assert.Single(loCash.Rows);
            Assert.Equal("First family", loCash.Rows[0]["family_name"]);
            Assert.Equal(2000, Num(loCash.Rows[0], "buyvalue"));

            loTurnover = new Turnover();
            // A fresh Turnover shows that the field stays null when the extra condition names an
            // unknown column; the message then starts with "Error".
            loTurnover.getCashturnover(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", " and s.nosuchcolumn = 1", "", 0, 0, 0, "0001", loVelmera);
            Assert.StartsWith("Error", loVelmera.gcErrormessage);
            Assert.Null(Part(loTurnover, "cashTurnoverTable"));
        }

        [Fact]
        public void TurnoverforfoAllAnglePaths()
        {
            Velmera.branomex loVelmera = Setup();
            Turnover loTurnover = new Turnover();
            loTurnover.getTurnoverforfo(0, "NSE", 0, "F", 201, 201, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 0, "0001", loVelmera);
            DataTable loFo = Part(loTurnover, "foTurnoverTable");
            // This part reports its count as "Rows Affected 3" (C2, C3 and C4) rather than the
            // resource string used by the cash part.
            Assert.Equal("Rows Affected 3", loVelmera.gcErrormessage);
            DataRow loC2 = Row(loFo, "tradercd", "C2");
            Assert.Equal("Beta", loC2["bcornls"]);
            // For C2: buytrade 10, buyvalue 500, salquantity 800 = buy value 500 + sell value 300,
            // saltrade 5 is the sell quantity, salevalue 6 the brokerage.
            Assert.Equal(new double[] { 10, 500, 800, 5, 6 }, new[] { Num(loC2, "buytrade"), Num(loC2, "buyvalue"), Num(loC2, "salquantity"), Num(loC2, "saltrade"), Num(loC2, "salevalue") });

            // Family rows are keyed by aeroflot; with an empty firm argument F1 holds C2 and C4,
            // and F2 only C3, whose June buy value 100 gives salquantity 100.
            loTurnover.getTurnoverforfo(1, "", 0, "", 0, 0, Jun01, Jun30, 1, 217, 1, "", "", "", 0, 0, 0, "", loVelmera);
            loFo = Part(loTurnover, "foTurnoverTable");
            Assert.Equal(2, loFo.Rows.Count);
            Assert.Equal(100, Num(Row(loFo, "aeroflot", "F2"), "salquantity"));
        }

        [Fact]
        public void TurnoverrefundClientAndFamilywise()
        {
            Velmera.branomex loVelmera = Setup();
            Turnover loTurnover = new Turnover();
            // Client rows over all exchanges for firm 0001: C1 and C2 (its BSE refund) give two
            // rows, and C1's oldadjust 3 = 2 + 1 across settlements 101 and 102.
            loTurnover.getTurnoverrefund(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 1, "0001", loVelmera);
            DataTable loRefund = Part(loTurnover, "refundTurnoverTable");
            Assert.Equal("Rows Affected 2", loVelmera.gcErrormessage);
            Assert.Equal(3, Num(Row(loRefund, "tradercd", "C1"), "oldadjust"));

            // With an empty firm argument the firm-0002 refund of 50 on C2 counts too: F1 gets
            // C1's 2 plus 50 = 52, while C2's BSE refund falls outside the NSE filter.
            loTurnover.getTurnoverrefund(0, "NSE", 0, "N", 101, 101, new DateTime(2024, 6, 20), new DateTime(2024, 6, 20), 1, 17, 1, "", "", "", 0, 0, 1, "", loVelmera);
            loRefund = Part(loTurnover, "refundTurnoverTable");
            Assert.Single(loRefund.Rows);
            Assert.Equal(52, Num(Row(loRefund, "aeroflot", "F1"), "oldadjust"));
        }

        [Fact]
        public void TurninclbrokAndClosedConnection()
        {
            Velmera.branomex loVelmera = Setup();
            Turnover loTurnover = new Turnover();
            loTurnover.getTurninclbrok(0, "NSE", 0, "N", 101, 101, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 0, "0001", loVelmera);
            DataTable loIncl = Part(loTurnover, "fourthTable");
            Assert.Equal(Brokerage.ResourceStringTable.ReadString(16686) + "2", loVelmera.gcErrormessage);
            Assert.Equal(2, Num(Row(loIncl, "tradercd", "C1"), "crossvalue"));
            Assert.Equal("Gamma", Row(loIncl, "tradercd", "C3")["bcornls"]);

            // The extra condition refers to the alias brim and keeps only C3, so its family F2
            // gives the single row.
            loTurnover.getTurninclbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 17, 1, "", " and brim.clientcode = 'C3'", "", 0, 0, 0, "0001", loVelmera);
            loIncl = Part(loTurnover, "fourthTable");
            Assert.Single(loIncl.Rows);
            Assert.Equal("Second family", loIncl.Rows[0]["family_name"]);
            Assert.Equal(1.5, Num(loIncl.Rows[0], "crossvalue"));

            loVelmera.gcConn.Close();
            // With the connection closed the part reports the connection error instead of
            // throwing.
            loTurnover.getTurninclbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 0, "0001", loVelmera);
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void TurnoverJoinsTheFourParts()
        {
            Velmera.branomex loVelmera = Setup();
            // No firm argument here; the count 4 is C1 to C4, C4 having only F&O rows, and the
            // connection is closed once getTurnover finishes.
            DataTable loResult = new Turnover().getTurnover(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 1, loVelmera);
            Assert.Equal(Brokerage.ResourceStringTable.ReadString(16686) + "4", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            DataRow loC1 = Row(loResult, "tradercd", "C1"), loC2 = Row(loResult, "tradercd", "C2"), loC3 = Row(loResult, "tradercd", "C3");
            // C2 adds its cash and F&O parts: buytrade 200 + 10, buyvalue 1000 + 500, salquantity
            // 1000 + 800, saltrade 0 + 5, salevalue brokerage 4 + 6.
            Assert.Equal(new double[] { 210, 1500, 1800, 5, 10 }, new[] { Num(loC2, "buytrade"), Num(loC2, "buyvalue"), Num(loC2, "salquantity"), Num(loC2, "saltrade"), Num(loC2, "salevalue") });
            // For C1: crossvalueside is the inclusive brokerage 2, notbasis 6 = salevalue 8 − 2,
            // lageadjust 5 = 8 − refund 3, and refundadjust is that refund 3.
            Assert.Equal(new double[] { 2, 6, 5, 3 }, new[] { Num(loC1, "crossvalueside"), Num(loC1, "notbasis"), Num(loC1, "lageadjust"), Num(loC1, "refundadjust") });
            // C3's notbasis = F&O brokerage 1 − inclusive brokerage 1.5 = −0.5, so this column may
            // go negative.
            Assert.Equal(-0.5, Num(loC3, "notbasis"), 6);
            // percentage is the client's salquantity over the total 1600 + 1800 + 100 + 40 = 3540.
            Assert.Equal(1600.0 / 3540 * 100, Num(loC1, "percentage"), 6);
            // perpnl is salevalue over the total brokerage 8 + 10 + 1 + 0.4 = 19.4.
            Assert.Equal(10.0 / 19.4 * 100, Num(loC2, "perpnl"), 6);
            // The divisor 15.9 equals the sum of notbasis, 6 + 10 − 0.5 + 0.4.
            Assert.Equal(9 / 15.9 * 100, Num(loC2, "lagepnl"), 6);
            Assert.Equal(0.5, Num(loC2, "adjustpercentage"), 6);
            Assert.Equal(1, Num(loC3, "indpnl"), 6);
            DataRow loC4 = Row(loResult, "tradercd", "C4");
            // C4 has F&O rows only: salquantity 40, brokerage 0.4 in salevalue and notbasis, but
            // lageadjust stays 0.
            Assert.Equal(new double[] { 40, 0.4, 0, 0.4 }, new[] { Num(loC4, "salquantity"), Num(loC4, "salevalue"), Num(loC4, "lageadjust"), Num(loC4, "notbasis") });
        }

        [Fact]
        public void TurnoverFailsWhenAPartFailsOrTheConnectionIsClosed()
        {
            Velmera.branomex loVelmera = Setup();
            // A failing part makes getTurnover return null with resource message 571035 in place
            // of the part's own message.
            Assert.Null(new Turnover().getTurnover(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", " and nosuchcolumn = 1", "", 0, 0, 1, loVelmera));
            Assert.Equal(Brokerage.ResourceStringTable.ReadString(571035), loVelmera.gcErrormessage);

            // The failed call above does not leave an open connection and nothing reopens it, so
            // this call on the same login returns null with the connection error.
            Assert.Null(new Turnover().getTurnover(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 7, 1, "", "", "", 0, 0, 1, loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }
    }
}
