using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry.getCashTurnover (src/brokerage/brokqry.CashTurnover.cs): angle 5, the period's cash turnover total.
    public class CashTurnoverTests : IDisposable
    {
        /// <summary>
        /// Every login made through Login() is kept here so that Dispose can close it.
        /// </summary>
        readonly List<Velmera.branomex> maSessions = new List<Velmera.branomex>();

        Velmera.branomex Login()
        {
            Velmera.branomex loVelmera = Db.Login();
            maSessions.Add(loVelmera);
            return loVelmera;
        }

        /// <summary>
        /// xUnit creates the class for each fact and calls Dispose after it, so connections never
        /// outlive a fact.
        /// </summary>
        public void Dispose()
        {
            foreach (Velmera.branomex loVelmera in maSessions)
            {
                // The error path has already closed some connections; only open ones are closed
                // here.
                if (loVelmera.gcConn != null && loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
            }
        }

        static readonly DateTime Jun03 = new DateTime(2024, 6, 3), Jun04 = new DateTime(2024, 6, 4);

        // Firm 0001: C1 buys 10 @ 100 and sells 4 @ 110 on 3 June, C2 buys 5 @ 200 on 4 June, C3 (a PRO account)
        // buys 1 @ 1000, C4 (an ERR account) sells 1 @ 500; a zero-quantity line, a line of 5 June and one of firm 0002.
        const string Rows =
            "delete from cashtrades; delete from dt_i_usermaster;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clienttype) values ('0001', 20242025, 'C1', 'IND'), ('0001', 20242025, 'C2', null), ('0001', 20242025, 'C3', 'PRO'), ('0001', 20242025, 'C4', 'ERR'), ('0002', 20242025, 'C9', 'IND');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, branchcode, productcode, buysell, quantity, marketrate, brokerage) values\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'B', 10, 100, 5),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'S', 4, 110, 2),\n" +
            " ('0001', 'BSE', 'N', 102, date '2024-06-04', 'C2', '01', 'EQ', 'B', 5, 200, 3),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C2', '01', 'EQ', 'B', 0, 200, 0),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C3', '01', 'EQ', 'B', 1, 1000, 1),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C4', '01', 'EQ', 'S', 1, 500, 1),\n" +
            " ('0001', 'NSE', 'N', 103, date '2024-06-05', 'C1', '01', 'EQ', 'B', 7, 100, 4),\n" +
            " ('0002', 'NSE', 'N', 101, date '2024-06-03', 'C9', '01', 'EQ', 'B', 9, 100, 9);\n";

        static DataTable Run(Velmera.branomex loVelmera, brokerage.brokqry loBrokqry, string tcExchange, int tnStart, int tnEnd, DateTime tdStart, DateTime tdEnd, string tcFirms = "", string tcMainstring = "", int tnAngle = 5)
        {
            // tnIgnorefirmnumber is 1 only when a firm list is given.
            loBrokqry.getCashTurnover(0, tcExchange, 1, "", tnStart, tnEnd, tdStart, tdEnd, tcFirms == "" ? 0 : 1, tnAngle, 0, "", tcMainstring, "", 0, 0, 0, loVelmera, tcFirms, 1, "", 1, "", 1, "", 1, "");
            return (DataTable)typeof(brokerage.brokqry).GetField("table1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loBrokqry);
        }

        [Fact]
        public void Angle5_TotalsTheFirmsTradesOfThePeriodWithoutProAndErrorAccounts()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();

            DataTable loTable = Run(loVelmera, loBrokqry, "NSE?~BSE", 0, 0, Jun03, Jun04);
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            DataRow loRow = loTable.Rows[0];
            // Clients are C1 and C2. PRO C3, ERR C4, the 5 June line and firm 0002 are all out.
            // Buy value is 10×100 + 5×200 + 0×200 = 2000. Sell value is 4×110 = 440, brokerage is
            // 5+2+3 = 10, and turnover is 2440.
            Assert.Equal(2m, Convert.ToDecimal(loRow["clients"]));
            Assert.Equal(2000m, Convert.ToDecimal(loRow["buyvalue"]));
            Assert.Equal(440m, Convert.ToDecimal(loRow["sellvalue"]));
            Assert.Equal(10m, Convert.ToDecimal(loRow["brokerage"]));
            Assert.Equal(2440m, Convert.ToDecimal(loRow["turnover"]));

            // One exchange, one day and one settlement: only C1's NSE trades of 3 June.
            loTable = Run(loVelmera, loBrokqry, "NSE", 101, 101, Jun03, Jun03);
            Assert.Equal(1000m, Convert.ToDecimal(loTable.Rows[0]["buyvalue"]));
            // C1's NSE trades of 3 June: 1000 bought plus 440 sold.
            Assert.Equal(1440m, Convert.ToDecimal(loTable.Rows[0]["turnover"]));

            // Both firms (tnIgnorefirmnumber with a firm list): C9 of firm 0002 comes in.
            loTable = Run(loVelmera, loBrokqry, "NSE", 101, 101, Jun03, Jun03, "0001?~0002");
            // C9 adds 9×100, giving 1000+900 = 1900.
            Assert.Equal(2m, Convert.ToDecimal(loTable.Rows[0]["clients"]));
            Assert.Equal(1900m, Convert.ToDecimal(loTable.Rows[0]["buyvalue"]));

            // A harmless mistake: the dates the wrong way round give the empty total.
            loTable = Run(loVelmera, loBrokqry, "NSE", 0, 0, Jun04, Jun03);
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            // There is still one total row. Its count is 0 and its sum is null, as SQL sums over
            // no rows.
            Assert.Equal(0m, Convert.ToDecimal(loTable.Rows[0]["clients"]));
            Assert.Equal(DBNull.Value, loTable.Rows[0]["turnover"]);
        }

        [Fact]
        public void BadCallerFilterGivesTheErrorMessageAndClosesTheConnection()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Login();
            // tcMainstring is put into the statement as it stands, so a bad column fails on the
            // server.
            Run(loVelmera, new brokerage.brokqry(), "NSE", 0, 0, Jun03, Jun04, "", " and s.nosuchcolumn = 1");
            Assert.StartsWith("Error : ", loVelmera.gcErrormessage);
            Assert.Contains("getCashTurnover", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void ClosedConnectionGivesTheConnectionMessage()
        {
            Velmera.branomex loVelmera = Login();
            loVelmera.gcConn.Close();
            new brokerage.brokqry().getCashTurnover(0, "NSE", 1, "", 0, 0, Jun03, Jun04, 0, 5, 0, "", "", "", 0, 0, 0, loVelmera, "", 1, "", 1, "", 1, "", 1, "");
            // This message differs from getBooktypeTurn's connection message.
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Angle 5009 counts the settlements of the period's trade lines beside angle 5's totals. A sub-HO login over five
        // days or more first asks its archive switch (no row: no switch) and sees only its branches 01/02. The other angles
        // read before line 1200 end at fixed pieces: 27 orders by a.scripcode, which its trade subquery has not; 13 joins
        // scripmst after the where clause it shares with 12 and glues its date filter to "where 1 = 1"; 14 glues it to "<> 'ERR'".
        [Fact]
        public void Angle5009_CountsSettlements_SubHoLoginKeepsItsBranches_OtherAnglesEndAtTheirFixedPieces()
        {
            Db.Exec(Rows);
            DataRow loRow = Run(Login(), new brokerage.brokqry(), "NSE?~BSE", 0, 0, Jun03, Jun04, "", "", 5009).Rows[0];
            // Angle 5009 counts settlements 101 and 102 beside the same totals as angle 5.
            Assert.Equal(new object[] { 2m, 2000m, 440m, 10m, 2440m }, new[] { loRow["settlements"], loRow["buyvalue"], loRow["sellvalue"], loRow["brokerage"], loRow["turnover"] });

            // C2 trades at branch 03; 1-6 June brings in C1's trade of 5 June (settlement 103, 7 @ 100, brokerage 4).
            Db.Exec("update cashtrades set branchcode = '03' where clientcode = 'C2'");
            Velmera.branomex loVelmera = Db.BranchLogin("C01", "01", 1);
            // Kept in the list so that Dispose closes this connection too.
            maSessions.Add(loVelmera);
            loRow = Run(loVelmera, new brokerage.brokqry(), "NSE?~BSE", 0, 0, new DateTime(2024, 6, 1), new DateTime(2024, 6, 6), "", "", 5009).Rows[0];
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            // C2 at branch 03 drops out, and C1's 5 June line comes in. Buy value is 1000+7×100 =
            // 1700 and brokerage is 5+2+4 = 11. Turnover is 1700+440 = 2140, and the settlements
            // are 101 and 103.
            Assert.Equal(new object[] { 2m, 1700m, 440m, 11m, 2140m }, new[] { loRow["settlements"], loRow["buyvalue"], loRow["sellvalue"], loRow["brokerage"], loRow["turnover"] });

            foreach (int lnAngle in new[] { 27, 13, 14 })
            {
                // A fresh login for each angle, because each run ends with the connection closed.
                loVelmera = Login();
                Run(loVelmera, new brokerage.brokqry(), "NSE", 0, 0, Jun03, Jun04, "", "", lnAngle);
                Assert.StartsWith(lnAngle == 27 ? "Error : ORA-00904: column a.scripcode does not exist" : lnAngle == 13 ? "Error : ORA-00900: syntax error at or near \"left\""
                    : "Error : ORA-00900: syntax error at or near \"s\"", loVelmera.gcErrormessage);
            }
        }

        // Firm 0001: C1 trades EQ on NSE and BSE on 3 June (two contract memos, D1 for NSE and D4 for BSE) and BE on 4 June
        // (memo D3); C2's BSE trade of 4 June has memo D2 of the firm's own account (back OWN); C9 is firm 0002's. EQ bills
        // under "Equity", BE under none.
        const string MemoRows =
            "delete from cashtrades; delete from dt_i_usermaster; delete from contractmemo; delete from products; delete from exdocdate; delete from gl_updownmacmapping;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clienttype) values ('0001', 20242025, 'C1', 'IND'), ('0001', 20242025, 'C2', 'IND'), ('0002', 20242025, 'C9', 'IND');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, branchcode, productcode, buysell, quantity, marketrate, brokerage) values\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'B', 10, 100, 5), ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'S', 4, 110, 2),\n" +
            " ('0001', 'BSE', 'N', 102, date '2024-06-03', 'C1', '01', 'EQ', 'B', 1, 300, 1), ('0001', 'NSE', 'N', 101, date '2024-06-04', 'C1', '01', 'BE', 'B', 2, 50, 1),\n" +
            " ('0001', 'BSE', 'N', 102, date '2024-06-04', 'C2', '01', 'EQ', 'B', 5, 200, 3), ('0002', 'NSE', 'N', 101, date '2024-06-03', 'C9', '01', 'EQ', 'B', 9, 100, 9);\n" +
            "insert into products (productcode, frontofficetag, frontoffice_billinghead) values (1, 'EQ', 'Equity'), (2, 'BE', null);\n" +
            "insert into contractmemo (firmnumber, docno, doctype, transactiondate, party_code, exchange, sales_turnover, stt, st1amt, back) values\n" +
            " ('0001', 'D1', 'CN', date '2024-06-03', 'C1', 'NSE', 1440, 1.0, 1.5, null), ('0001', 'D4', 'CN', date '2024-06-03', 'C1', 'BSE', 300, 0.3, 0.2, null),\n" +
            " ('0001', 'D3', 'CN', date '2024-06-04', 'C1', 'NSE', 100, null, 0.5, null), ('0001', 'D2', 'CN', date '2024-06-04', 'C2', 'BSE', 1000, 2.0, 2, 'OWN');\n" +
            "insert into exdocdate (docno) values ('D1'), ('D2'), ('D3'), ('D4');\n" +
            "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, '01', 'J01', 'P01');\n";

        // The rows of one angle's table over MemoRows, sorted by their first column, as "a|b|c,a|b|c".
        static string MemoRun(int tnAngle, params string[] taColumns)
        {
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Run(loVelmera, new brokerage.brokqry(), "NSE?~BSE", 0, 0, Jun03, Jun04, "", "", tnAngle);
            Assert.StartsWith("No of Records : ", loVelmera.gcErrormessage);
            // Rows are sorted on the first column, and dates are written as yyyy-MM-dd so the
            // string is stable.
            return string.Join(",", Array.ConvertAll(loTable.Select("", taColumns[0]), loRow => string.Join("|",
                Array.ConvertAll(taColumns, lcColumn => loRow[lcColumn] is DateTime ? ((DateTime)loRow[lcColumn]).ToString("yyyy-MM-dd") : Db.Row(loRow, lcColumn)))));
        }

        // 12 / 16 / 32: each trade day's trades (each beside the memo of its exchange, once), their turnover and brokerage and
        // the memos' stamp duty (each memo once); 12 leaves out the OWN memos, 16 also keeps to NSE, 32 takes only the OWN memos.
        [Fact]
        public void Angles12_16_32_GiveEachTradeDaysMemoChargesAndTurnover()
        {
            Db.Exec(MemoRows);
            string[] laColumns = { "tradedays", "trades", "stampduty", "turnover", "brokerage" };
            // On 3 June there are C1's three EQ lines. Stamp duty is 1.5 from D1 plus 0.2 from D4.
            // Turnover is 1000+440+300 = 1740 and brokerage is 5+2+1 = 8. On 4 June there is BE
            // 2×50 = 100 with D3's 0.5. C2's OWN memo D2 is left out.
            Assert.Equal("2024-06-03|3|1.7|1740|8,2024-06-04|1|0.5|100|1", MemoRun(12, laColumns));
            // NSE alone drops the BSE trade and D4: 1440 turnover, 1.5 stamp and brokerage 7.
            Assert.Equal("2024-06-03|2|1.5|1440|7,2024-06-04|1|0.5|100|1", MemoRun(16, laColumns));
            // Only C2's trade beside OWN memo D2: 5×200, D2's stamp of 2 and brokerage 3.
            Assert.Equal("2024-06-04|1|2|1000|3", MemoRun(32, laColumns));
        }

        // 112 / 113: the period's clients, contracts, trade turnover and brokerage per billing head of the product (none:
        // "Brokerage") / per memo with or without STT, beside the memos' own turnover and STT (each memo once).
        [Fact]
        public void Angles112_113_GroupByBillingHeadAndBySttCharge()
        {
            Db.Exec(MemoRows);
            // BE has no billing head and falls under "Brokerage": one client, one memo, 100
            // turnover. Equity has C1 and C2 with memos D1, D4 and D2. Its turnover is
            // 1440+300+1000 = 2740 and its brokerage is 5+2+1+3 = 11.
            Assert.Equal("Brokerage|1|1|100|1,Equity|2|3|2740|11", MemoRun(112, "billinghead", "clients", "contracts", "turnover", "brokerage"));
            // D3 has no STT and goes to Impartial. The other three memos go to Partial: STT is
            // 1.0+0.3+2.0 = 3.3, and their memo turnover is 1440+300+1000 = 2740.
            Assert.Equal("STT (Impartial)|100|0|1|100|1,STT (Partial)|2740|3.3|3|2740|11", MemoRun(113, "sttcharge", "turnover", "stt", "contracts", "turnover1", "brokerage"));
        }
    }
}
