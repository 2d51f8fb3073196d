using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus.getClientlisttable, merged contracts (tnMergeContract = 1): the bounced contracts and the
    // failures only read the subscribers' bills of the transaction date (bills joined to zsubscri).
    public class TranposplusMergedClientlistTests
    {
        // Clients C1 (cash and F&O trades), C2 (cash), C3 (F&O) with trades of 27 June 2024, all three subscribers of firm 0001;
        // bills of 27 June: C1's bounced (B) with its bill data, C2's bounced before any bill data, C3's not answered (N);
        // C3's bill of 26 June bounced, C2's of another firm delivered.
        const string Merged_Sql = ClientlisttableBouncedTests.Trades_Sql + "delete from zsubscri;\ndelete from bills;\n" +
            "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata, inbranch, curbranch, curch, cursmn, zbilltyp) values " +
            "('0001', 'C1', 'C1', 'ZETA', 'RB1', 'Y', 'bill 1', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0001', 'C2', 'C2', 'ALPHA', 'RB2', 'Y', 'bill 2', '01', 'B1', 'CH1', 'S1', 'EQ'), " +
            "('0001', 'C3', 'C3', 'BETA', 'RB3', 'Y', 'bill 3', '02', 'B2', 'CH2', 'S2', 'EQ');\n" +
            "insert into bills (firmnumber, exchange, clientcode, billno, billdate, billdata, zrawbill, response_received) values " +
            "('0001', 'NSE', 'C1', 1, date '2024-06-27', 'bill 1', 'RB1', 'B'), ('0001', 'NSE', 'C2', 2, date '2024-06-27', null, null, 'B'), ('0001', 'NFO', 'C3', 3, date '2024-06-27', 'bill 3', 'RB3', 'N'), " +
            "('0001', 'NFO', 'C3', 4, date '2024-06-26', 'bill 4', 'RB4', 'B'), ('0002', 'NSE', 'C2', 5, date '2024-06-27', 'bill 5', 'RB5', 'Y');\n";

        [Fact]
        public void Merged_bounced_contracts_and_failures_of_the_days_bills()
        {
            Db.Exec(Merged_Sql);
            // bounced (C1 with bill data, C2 without) or failures only (also C3's unanswered bill); angles 1 (clients with trades),
            // 4 and -4 (family, subfamily and dealer needed: not C2), 7 (trades of the open settlements)
            foreach (object[] laCase in new[] {
                new object[] { 1, 1, 0, "C1 CASH,C1 FO,C2 CASH" },
                new object[] { 4, 1, 0, "C1 CASH,C1 FO" },
                new object[] { -4, 1, 0, "C1 CASH,C1 FO" },
                new object[] { 7, 1, 0, "C1 CASH 101,C1 FO 201,C2 CASH 101" },
                new object[] { 1, 0, 1, "C1 CASH,C1 FO,C2 CASH,C3 FO" },
                new object[] { 7, 0, 1, "C1 CASH 101,C1 FO 201,C2 CASH 101,C3 FO 201" } })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loTable = new tranpluspos.tranposplus().getClientlisttable((int)laCase[0], 1, "", "CODE", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera,
                    "", "", "", "", "", (int)laCase[1], (int)laCase[2], "", 1, new DateTime(2024, 6, 27));
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
                string lcColumns = (int)laCase[0] == 7 ? "clientcode segment settlementno" : "clientcode segment";
                Assert.Equal((string)laCase[3], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", lcColumns.Split(' ').Select(c => Convert.ToString(r[c]).Trim()))).OrderBy(s => s, StringComparer.Ordinal)));
            }
        }
    }
}
