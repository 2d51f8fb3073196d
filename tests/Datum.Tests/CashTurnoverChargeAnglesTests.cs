using System;
using System.Data;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry.getCashTurnover (src/brokerage/brokqry.CashTurnover.cs), the angles coded from line 1200 on:
    // 21/22 (totals grouped by the per-trade counts), 25/55/56/1035 (client-wise charges from the contract memos:
    // SB cess, STT and turnover tax refunded, Swachh cess), and the angles whose fixed pieces end in the error path.
    public class CashTurnoverChargeAnglesTests
    {
        /// <summary>
        /// The two trade days of the data. Ending at Jun04 takes in both of them.
        /// </summary>
        static readonly DateTime Jun03 = new DateTime(2024, 6, 3), Jun04 = new DateTime(2024, 6, 4);

        // Firm 0001: C1 buys 10 @ 100 on NSE on 3 June and sells 4 @ 250 on 4 June; C2 buys 5 @ 200 on BSE and 2 @ 50 in
        // book T on NSE on 4 June; C3 (PRO) and firm 0002's C9 also trade. Contract memos D1, D2 (C1) and D3 (C2, BSE);
        // D1 and D3 are tagged R in exdocdate; D1 and D2 are refunded in the endorsement report.
        const string Rows =
            "delete from cashtrades; delete from dt_i_usermaster; delete from contractmemo; delete from client2; delete from gl_updownmacmapping;\n" +
            "delete from exdocdate; delete from telraria.endorse_brokreport; delete from branch; delete from zone;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clienttype, clientname) values ('0001', 20242025, 'C1', 'IND', 'Client One'), ('0001', 20242025, 'C2', null, 'Client Two'), ('0001', 20242025, 'C3', 'PRO', 'Own Account'), ('0002', 20242025, 'C9', 'IND', 'Other Firm');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, branchcode, productcode, buysell, quantity, marketrate, brokerage) values\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'B', 10, 100, 5),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-04', 'C1', '01', 'EQ', 'S', 4, 250, 2),\n" +
            " ('0001', 'BSE', 'N', 102, date '2024-06-04', 'C2', '01', 'EQ', 'B', 5, 200, 3),\n" +
            " ('0001', 'NSE', 'T', 105, date '2024-06-04', 'C2', '01', 'EQ', 'B', 2, 50, 1),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C3', '01', 'EQ', 'B', 1, 1000, 1),\n" +
            " ('0002', 'NSE', 'N', 101, date '2024-06-03', 'C9', '01', 'EQ', 'B', 9, 100, 9);\n" +
            "insert into contractmemo (firmnumber, docno, doctype, transactiondate, party_code, exchange, sales_turnover, stt, turnovertax, sbcess, swachh) values\n" +
            " ('0001', 'D1', 'CN', date '2024-06-03', 'C1', 'NSE', 1000, 1.5, 0.5, 0.2, 0.1), ('0001', 'D2', 'CN', date '2024-06-04', 'C1', 'NSE', 1000, 1.0, 0, 0.2, 0.1),\n" +
            " ('0001', 'D3', 'CN', date '2024-06-04', 'C2', 'BSE', 1000, 2.0, 0.4, 0.3, 0.2);\n" +
            "insert into client2 (party_code, party_name) values ('C1', 'Client One'), ('C2', 'Client Two');\n" +
            "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, '01', 'J01', 'P01');\n" +
            "insert into exdocdate (docno, sbaceumn_tag) values ('D1', 'R'), ('D2', 'N'), ('D3', 'R');\n" +
            "insert into telraria.endorse_brokreport (endorsementnumber, doctype, refund) values ('D1', 'CN', 1), ('D2', 'CN', 1), ('D3', 'CN', 0);\n" +
            "insert into branch (branchcode, zonecode, regioncode) values ('01', 'Z1', 'R1');\n" +
            "insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n";

        // NSE and BSE, 3 to tdEnd (all books, settlements and zones unless tnEntireZone is 0), client rows sorted by party.
        static DataRow[] Run(Velmera.branomex loVelmera, int tnAngle, DateTime tdEnd, int tnEntireZone = 1)
        {
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Exchanges are joined by "?~" in one string.
            loBrokqry.getCashTurnover(0, "NSE?~BSE", 1, "", 0, 0, Jun03, tdEnd, 0, tnAngle, 0, "", "", "", 0, 0, 0, loVelmera, "", tnEntireZone, "Z1", 1, "", 1, "", 1, "");
            // getCashTurnover leaves its result in the private field table1, so reflection reads
            // it back.
            DataTable loTable = (DataTable)typeof(brokerage.brokqry).GetField("table1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loBrokqry);
            // A successful run's message starts with "No of Records". Any other message makes this
            // return null.
            return loVelmera.gcErrormessage.StartsWith("No") ? loTable.Select("", loTable.Columns.Contains("party_code") ? "party_code" : "") : null;
        }

        [Fact]
        public void CashTurnover_ChargeAnglesAndCountGroupedTotals()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();

            // 21: one total (grouped by the per-trade client count); PRO and the other firm left out.
            DataRow[] laRows = Run(loVelmera, 21, Jun04);
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            // Clients are C1 and C2. Buy value is 10×100 + 5×200 + 2×50 = 2100 and sell value is
            // 4×250 = 1000. Brokerage is 5+2+3+1 = 11, and turnover is 3100.
            Assert.Equal("2|2100|2|1000|1|11|3100", Db.Row(laRows[0], "clients", "buyvalue", "buyclients", "sellvalue", "sellclients", "brokerage", "turnover"));
            // 1022: the trades that have a contract memo (C2's book-T trade has none), their STT, the charge label.
            laRows = Run(loVelmera, 1022, Jun04);
            // Three trades have memos. STT is 1.5+1.0+2.0 = 4.5. Buy value is 2000 without the
            // book-T 100, and brokerage is 10 without its 1.
            Assert.Equal("3|1.BROKERAGE|4.5|2000|10", Db.Row(laRows[0], "trades", "charge", "stt", "buyvalue", "brokerage"));

            // 25: SB cess per client over the exdocdate memos; the trade values beside the memo values.
            laRows = Run(loVelmera, 25, Jun04);
            Assert.Equal(2, laRows.Length);
            // C1's cess is 0.2+0.2 from D1 and D2, and its transaction_value is their
            // sales_turnover of 1000 each. Its trade values are 10×100 bought and 4×250 sold.
            Assert.Equal("C1|Client One|0.4|2000|1000|1000|7|2000", Db.Row(laRows[0], "party_code", "party_name", "sbcess", "transaction_value", "buyvalue", "sellvalue", "brokerage", "turnover"));
            Assert.Equal("C2|Client Two|0.3|1000|1000|0|3|1000", Db.Row(laRows[1], "party_code", "party_name", "sbcess", "transaction_value", "buyvalue", "sellvalue", "brokerage", "turnover"));
            // 56 / 55: refunded memos with turnover tax (D1) / with STT (D1 and D2), both C1's.
            laRows = Run(loVelmera, 56, Jun04);
            // D2 is refunded but has no turnover tax, and D3 is not refunded, so only D1 remains.
            Assert.Equal("C1|0.5|1000", Db.Row(laRows[0], "party_code", "turnovertax", "transaction_value"));
            Assert.Single(laRows);
            laRows = Run(loVelmera, 1055, Jun04);
            // STT is 1.5 from D1 plus 1.0 from D2, and transaction_value is 1000+1000.
            Assert.Equal("C1|2.5|2000|1.BROKERAGE", Db.Row(laRows[0], "party_code", "stt", "transaction_value", "charge"));
            Assert.Single(laRows);
            // 1035: Swachh cess of the memos tagged R (D1, D3).
            laRows = Run(loVelmera, 1035, Jun04);
            Assert.Equal("C1|0.1|1000,C2|0.2|1000", Db.Row(laRows[0], "party_code", "swachh", "transaction_value") + "," + Db.Row(laRows[1], "party_code", "swachh", "transaction_value"));

            // A harmless mistake: the dates the wrong way round give no client rows.
            laRows = Run(loVelmera, 56, new DateTime(2024, 6, 2));
            Assert.Equal("No of Records : 0", loVelmera.gcErrormessage);
            Assert.Empty(laRows);

            // Fixed pieces that no text mends, each ending in the error path (the connection closes):
            // 20, 31, 34 and any zone filter: gu.jvmacname(+) (297307) beside the ANSI join; 15: ") and)" (404455, 398367,
            // 73403); 26, 29, 36, 37: " where 1 = 1" (413923 / 343292) run into the date filter's " s.transactiondate";
            // 35: getTurnoverrefund's 380038 ends its column list without the comma the fixed " sum(" needs.
            foreach (object[] laCase in new[] { new object[] { 20, 1, ")" }, new object[] { 21, 0, ")" }, new object[] { 15, 1, ")" }, new object[] { 29, 1, "s" }, new object[] { 26, 1, "s" }, new object[] { 35, 1, "sum" } })
            {
                // Every case needs a fresh login because the error path closes the connection.
                loVelmera = Db.Login();
                Assert.Null(Run(loVelmera, (int)laCase[0], Jun04, (int)laCase[1]));
                Assert.StartsWith("Error : ORA-00900: syntax error at or near \"" + laCase[2] + "\"", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
