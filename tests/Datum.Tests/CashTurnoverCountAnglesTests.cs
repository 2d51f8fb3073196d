using System;
using System.Data;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry.getCashTurnover (src/brokerage/brokqry.CashTurnover.cs), the angles beside 5 that share its statement:
    // the statement has no group by, so each angle gives one total row with its own counts (8 sub-brokers, 9 settlements,
    // 10 trade days, 11 exchanges, 28 products; the 1xxx forms add the charge label).
    public class CashTurnoverCountAnglesTests
    {
        static readonly DateTime Jun03 = new DateTime(2024, 6, 3), Jun04 = new DateTime(2024, 6, 4);

        // Firm 0001: C1 (sub-broker SB1) buys 10 EQ @ 100 and sells 4 BE @ 110 on NSE 101, C2 (no sub-broker) buys 5 EQ
        // @ 200 on BSE 102, C3 (PRO) buys 1 @ 1000; C9 is firm 0002's.
        const string Rows =
            "delete from cashtrades; delete from dt_i_usermaster;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clienttype, subbroker) values ('0001', 20242025, 'C1', 'IND', 'SB1'), ('0001', 20242025, 'C2', 'IND', null), ('0001', 20242025, 'C3', 'PRO', 'SB1'), ('0002', 20242025, 'C9', 'IND', 'SB9');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, branchcode, productcode, buysell, quantity, marketrate, brokerage) values\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'EQ', 'B', 10, 100, 5),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C1', '01', 'BE', 'S', 4, 110, 2),\n" +
            " ('0001', 'BSE', 'N', 102, date '2024-06-04', 'C2', '01', 'EQ', 'B', 5, 200, 3),\n" +
            " ('0001', 'NSE', 'N', 101, date '2024-06-03', 'C3', '01', 'EQ', 'B', 1, 1000, 1),\n" +
            " ('0002', 'NSE', 'N', 101, date '2024-06-03', 'C9', '01', 'EQ', 'B', 9, 100, 9);\n";

        /// <summary>
        /// Every angle here must produce exactly one total row.
        /// </summary>
        static DataRow Run(Velmera.branomex loVelmera, int tnAngle, int tnSettlement = 0)
        {
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // tnSettlement is passed as both the first and the last settlement.
            loBrokqry.getCashTurnover(0, "NSE?~BSE", 1, "", tnSettlement, tnSettlement, Jun03, Jun04, 0, tnAngle, 0, "", "", "", 0, 0, 0, loVelmera, "", 1, "", 1, "", 1, "", 1, "");
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);
            return ((DataTable)typeof(brokerage.brokqry).GetField("table1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loBrokqry)).Rows[0];
        }

        [Fact]
        public void CashTurnover_OtherAngles_CountWhatTheirNameSays()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();
            // 9 ignores the settlement asked for (101): both settlements count.
            DataRow loRow = Run(loVelmera, 9, 101);
            // Settlements 101 and 102 both count. Buy value is 10×100 + 5×200 = 2000 and sell
            // value is 4×110 = 440. Brokerage is 5+2+3 = 10. The PRO account C3 and firm 0002's C9
            // are left out.
            Assert.Equal(new object[] { 2m, 2000m, 440m, 10m, 2440m }, new[] { loRow["settlements"], loRow["buyvalue"], loRow["sellvalue"], loRow["brokerage"], loRow["turnover"] });
            Assert.Equal(2m, Convert.ToDecimal(Run(loVelmera, 10)["tradedays"]));
            // Both exchanges count as well, even though settlement 101 is asked for.
            Assert.Equal(2m, Convert.ToDecimal(Run(loVelmera, 11, 101)["exchanges"]));
            loRow = Run(loVelmera, 1028);
            // Products are EQ and BE. The charge label ends in a space.
            Assert.Equal(new object[] { 2m, "1.BROKERAGE ", 2440m }, new[] { loRow["products"], loRow["charge"], loRow["turnover"] });
            // 8: only clients with a sub-broker (C1).
            loRow = Run(loVelmera, 1008);
            // C3 has SB1 but is PRO, so only C1 counts: 1000 bought and 440 sold.
            Assert.Equal(new object[] { 1m, 1m, 1000m, 440m, "1.BROKERAGE " }, new[] { loRow["subbrokers"], loRow["clients"], loRow["buyvalue"], loRow["sellvalue"], loRow["charge"] });
        }

        [Fact]
        public void CashTurnover_AnglesOnTurnoverrefundColumns_EndInTheErrorPath()
        {
            // 6 reads getTurnoverrefund's contract-memo columns (tm.) that this statement has no table for; 7, 17, 30 and 33
            // join gu. with (+) beside the statement's ANSI join, which no server takes. Each closes the connection.
            foreach (int lnAngle in new[] { 6, 7, 17, 30, 33 })
            {
                Velmera.branomex loVelmera = Db.Login();
                // A single exchange is enough to reach the failing statement.
                new brokerage.brokqry().getCashTurnover(0, "NSE", 1, "", 0, 0, Jun03, Jun04, 0, lnAngle, 0, "", "", "", 0, 0, 0, loVelmera, "", 1, "", 1, "", 1, "", 1, "");
                Assert.StartsWith(lnAngle == 6 ? "Error : ORA-00942: missing FROM-clause entry for table \"tm\"" : "Error : ORA-00900: syntax error at or near \")\"", loVelmera.gcErrormessage);
                Assert.Contains("Error in Function : getCashTurnover", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
