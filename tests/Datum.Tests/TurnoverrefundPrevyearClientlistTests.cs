using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry.getTurnoverrefund's previous-year angles and the angles it has no columns for;
    // tranpluspos.tranposplus.getClientlisttable for a sub-head-office login and with the failed-bills filter.
    public class TurnoverrefundPrevyearClientlistTests
    {
        // The contract notes of June 2023 in the previous year's tables (note D1 of P1 with a refund of 2, note D2 of P2; a deleted
        // note and another firm's note are left out), with the previous year's branch B1 and zone Z1 masters.
        const string Prevyear_Rows =
            "delete from contractmemo_prevyear; delete from contractexcdetail_prevyear; delete from client2 where party_code is not null; delete from products; delete from gl_updownmacmapping;\n" +
            "delete from branch_prevyear; delete from zone_prevyear;\n" +
            "insert into contractmemo_prevyear (firmnumber, docno, doctype, vdt, transactiondate, party_code, clientcode, branchcode, sales_turnover, amt, servicetax, stt, iir, st2amtsb, refundamount, deleted) values\n" +
            " ('0001', 'D1', 'C', date '2023-06-05', date '2023-06-05', 'P1', 'C1', 'B1', 1000, 10, 18, 1, 0.2, 0.1, 2, 0),\n" +
            " ('0001', 'D2', 'C', date '2023-06-06', date '2023-06-06', 'P2', 'C2', 'B1', 500, 5, 9, null, 0.1, 0, null, null),\n" +
            " ('0001', 'D3', 'C', date '2023-06-07', date '2023-06-07', 'P1', 'C1', 'B1', 700, 7, 7, 1, 0, 0, 9, 1),\n" +
            " ('0002', 'D4', 'C', date '2023-06-07', date '2023-06-07', 'P1', 'C1', 'B1', 900, 9, 9, 1, 0, 0, 9, 0);\n" +
            "insert into contractexcdetail_prevyear (docno, doctype, product, party_code) values ('D1', 'C', 1, 'P1'), ('D2', 'C', 1, 'P2'), ('D3', 'C', 1, 'P1'), ('D4', 'C', 1, 'P1');\n" +
            "insert into client2 (party_code, party_name, branch_code, invstment_priority, familycode) values ('P1', 'Party one', 'B1', 'HNI', 'FAM1'), ('P2', 'Party two', 'B1', 'RET', 'FAM2');\n" +
            "insert into products (productcode, productdescription, frontofficetag) values (1, 'Equity', 'BROK');\n" +
            "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, 'B1', 'GL01', 'B1');\n" +
            "insert into branch_prevyear (branchcode, branchdesc, zonecode, regioncode) values ('B1', 'Branch one 2023', 'Z1', 'R1'); insert into zone_prevyear (zonecode, zonedesc) values ('Z1', 'Zone one 2023');\n";

        // Family (17), zone (30, 31), region (33) and note-wise (78) forms of the previous year, into table5.
        [Fact]
        public void getTurnoverrefund_PreviousYearAngles()
        {
            // The rows are loaded once, and every case only reads them.
            Db.Exec(Prevyear_Rows);
            // FAM2's zeros come from D2's null stt and refund. D3 (deleted) and D4 (firm 0002)
            // would each add 9 to FAM1's refund if they were counted. R1's iir is 0.2 + 0.1.
            foreach (object[] laCase in new[] {
                new object[] { 17, "aeroflot oldadjust stt iir", "FAM1|2|1|0.2,FAM2|0|0|0.1" },
                new object[] { 30, "zonecode zonedesc regioncode clients", "Z1|Zone one 2023|R1|2" },
                new object[] { 31, "zonecode st2amtsb investortype", "Z1|0.1|HNI,Z1|0|RET" },
                new object[] { 33, "regioncode iir", "R1|0.3" },
                new object[] { 78, "zonedesc branchdesc party_code docno turnover refundamount", "Zone one 2023|Branch one 2023|P1|D1|1000|2,Zone one 2023|Branch one 2023|P2|D2|500|0" } })
            {
                // A fresh login and brokqry for each angle, so neither a closed connection nor a
                // filled table carries into the next case.
                Velmera.branomex loVelmera = Db.Login();
                brokerage.brokqry loBrokqry = new brokerage.brokqry();
                loBrokqry.getTurnoverrefund(1, "", 1, "", 0, 0, new DateTime(2023, 6, 1), new DateTime(2023, 6, 30), 0, (int)laCase[0], 1, "", "", "", 0, 0, 0, 1,
                    loVelmera, "", 1, "", 1, "", 1, "", 1, "");
                // Previous-year results are read from the private field table5, not table4.
                DataTable loTable = (DataTable)typeof(brokerage.brokqry).GetField("table5", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loBrokqry);
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                // A failed run sets an "Error" message instead, so this line tells success from
                // failure.
                Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
                // Sorted ordinally, so the order in which the statement returns rows does not
                // matter.
                Assert.Equal((string)laCase[2], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => Db.Row(r, ((string)laCase[1]).Split(' '))).OrderBy(s => s, StringComparer.Ordinal)));
            }
        }

        // The angles the code gives no columns or groups (1-4, 9-11, 27, 83-86) run the default statement as "select  , count(...)":
        // the error path (the connection closes).
        [Fact]
        public void getTurnoverrefund_AnglesWithoutColumnsEndInTheErrorPath()
        {
            // No rows are set up, because the statement fails on its syntax before any table
            // content matters.
            foreach (int lnAngle in new[] { 1, 2, 3, 4, 9, 10, 11, 27, 83, 84, 85, 86 })
            {
                // A new login for each angle, since every failed run closes the connection.
                Velmera.branomex loVelmera = Db.Login();
                new brokerage.brokqry().getTurnoverrefund(1, "", 1, "", 0, 0, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), 0, lnAngle, 1, "", "", "", 0, 0, 0, 0,
                    loVelmera, "", 1, "", 1, "", 1, "", 1, "");
                Assert.StartsWith("Error : ORA-00900: syntax error at or near \",\"", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        // Clients C1 (branch 01), C2 (02, sub-branch of 01), C3 (03); cash trades of all three in settlement 101, F&O trades of C1
        // (booked at branch 03) and C3 (booked at 01: a branch login keeps to the client's branch, not the trade's); bills of C1 answered (Y), C2 bounced (B), C3 not answered (N).
        const string Clientlist_Rows =
            "delete from dt_i_usermaster; delete from cashtrades; delete from fotrades; delete from settlementmaster; delete from branch; delete from zsubscri;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, clienttype, familycode, dealercode, activeflag, subfamilycode) values " +
            "('0001', 202425, 'C1', 'Zeta', '01', 'I', 'F1', 'D1', 'Y', 'S1'), ('0001', 202425, 'C2', 'Alpha', '02', 'I', 'F1', 'D1', 'Y', 'S1'), ('0001', 202425, 'C3', 'Beta', '03', 'I', 'F2', 'D2', 'Y', 'S2');\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, closeflag, status) values ('0001', 2024, 'NSE', '1', 101, 0, 'O'), ('0001', 2024, 'NFO', 'F', 201, 0, 'O');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
            "('0001', 'NSE', '1', 101, date '2024-06-27', 'C1', 'INFY', 'B', 10, 1500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C2', 'INFY', 'S', 3, 1500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C3', 'TCS', 'B', 5, 3500);\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate, bfflag, branchcode) values " +
            "('0001', 'NFO', 'F', 201, date '2024-06-27', 'C1', 'NIFTY', 'B', 50, 100, 0, '03'), ('0001', 'NFO', 'F', 201, date '2024-06-27', 'C3', 'NIFTY', 'S', 50, 100, 0, '01');\n" +
            "insert into branch (branchcode, branchdesc) values ('01', 'Branch 01'), ('02', 'Branch 02'), ('03', 'Branch 03');\n" +
            "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata) values " +
            "('0001', 'C1', 'C1', 'ZETA', 'RB1', 'Y', 'bill 1'), ('0001', 'C2', 'C2', 'ALPHA', 'RB2', 'B', 'bill 2'), ('0001', 'C3', 'C3', 'BETA', 'RB3', 'N', 'bill 3');\n";

        // C3 in branch 02 in the year before: the F&O half, like the cash half, takes the client's branch of the session year (03).
        const string Earlieryear_Row = "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, clienttype) values ('0001', 202324, 'C3', 'Beta', '02', 'I')";

        // Angles 1 and 3 for a sub-head-office login of branch 01 (its branches 01 and 02), and the failed bills only (angles 1 and 7,
        // head office, no client list); angle 1 of the sub-head office again with C3's row of the year before.
        [Fact]
        public void getClientlisttable_SubHeadOfficeLoginAndFailedBills()
        {
            // Loaded once for all cases; nothing is cleared between them.
            Db.Exec(Clientlist_Rows);
            // In case 1, C1's F&O trade booked at branch 03 counts, while C3's trade booked at 01
            // does not. In the failed-bills cases only C1, whose bill was answered Y, is left out;
            // both B and N count.
            foreach (object[] laCase in new[] {
                new object[] { 1, 1, 0, "clientcode clientname segment", "C1 Zeta CASH,C1 Zeta FO,C2 Alpha CASH" },
                new object[] { 3, 1, 0, "clientcode clientname", "C1 Zeta,C2 Alpha" },
                new object[] { 1, 0, 1, "clientcode segment", "C2 CASH,C3 CASH,C3 FO" },
                new object[] { 7, 0, 1, "clientcode segment settlementno", "C2 CASH 101,C3 CASH 101,C3 FO 201" },
                new object[] { 1, 1, 0, "clientcode clientname segment", "C1 Zeta CASH,C1 Zeta FO,C2 Alpha CASH", Earlieryear_Row } })
            {
                // The earlier-year row is inserted and never removed, so its case must stay last
                // in the list.
                if (laCase.Length > 5) Db.Exec((string)laCase[5]);
                // A sub-head-office login of branch 01 for the cases flagged 1, a head-office
                // login otherwise.
                Velmera.branomex loVelmera = (int)laCase[1] == 1 ? Db.BranchLogin("C01", "01", 1) : Db.Login();
                // The cash and F&O halves take their extra conditions under the aliases ct and ft.
                DataTable loTable = new tranpluspos.tranposplus().getClientlisttable((int)laCase[0], 1, "", "CODE", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera,
                    "", "", "", "", "", 0, (int)laCase[2], "", 0, new DateTime(2024, 6, 27));
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
                // Values are trimmed and sorted ordinally, so trailing blanks and row order do not
                // matter.
                Assert.Equal((string)laCase[4], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", ((string)laCase[3]).Split(' ').Select(c => Convert.ToString(r[c]).Trim()))).OrderBy(s => s, StringComparer.Ordinal)));
            }
        }
    }
}
