/*
 * Runs getTurnoverrefund once per angle over freshly seeded June 2024 notes of firm 0001, then
 * reads the private field table4 by reflection and compares it with the expected text. The status
 * message must read "No of Records : " plus the table's row count, and every row is turned into a
 * key:values string, with the rows sorted so the query's own order does not matter. Cases whose
 * expected text starts with "Error" check only the message prefix and never read the table.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry.getTurnoverrefund (src/brokerage/brokqry.Turnoverrefund.cs): the client, family, branch, zone/region and charge-wise
    // angles over the contract notes of June 2024 (refund adjustments on the notes, refund tags in exdocdate and
    // telraria.endorse_brokreport).
    public class TurnoverrefundTests
    {
        // Firm 0001: note D1 of P1 (trading code C1, HNI, family FAM1) with a refund of 2, tagged 'R' and endorsed as refunded,
        // note D2 of P2 (C2, RET, FAM2); a deleted note and another firm's note are left out. All in branch B1, zone Z1, region R1.
        const string Rows =
            "delete from contractmemo; delete from contractexcdetail; delete from client2 where party_code is not null; delete from products; delete from gl_updownmacmapping;\n" +
            "delete from branch; delete from zone; delete from exdocdate; delete from telraria.endorse_brokreport;\n" +
            "insert into contractmemo (firmnumber, docno, doctype, vdt, transactiondate, party_code, clientcode, branchcode, sales_turnover, amt, servicetax, stt, turnovertax, sbcess, swachh, iir, st2amtsb, refundamount, deleted) values\n" +
            " ('0001', 'D1', 'C', date '2024-06-03', date '2024-06-03', 'P1', 'C1', 'B1', 1000, 10, 18, 1, 0.5, 1, 3, 0.2, 0.1, 2, 0),\n" +
            " ('0001', 'D2', 'C', date '2024-06-04', date '2024-06-04', 'P2', 'C2', 'B1', 500, 5, 9, null, 0.25, 0.5, 1, 0.1, 0, null, null),\n" +
            " ('0001', 'D3', 'C', date '2024-06-05', date '2024-06-05', 'P1', 'C1', 'B1', 700, 7, 7, 1, 0, 0, 0, 0, 0, 9, 1),\n" +
            " ('0002', 'D4', 'C', date '2024-06-05', date '2024-06-05', 'P1', 'C1', 'B1', 900, 9, 9, 1, 0, 0, 0, 0, 0, 9, 0);\n" +
            "insert into contractexcdetail (docno, doctype, product, party_code) values ('D1', 'C', 1, 'P1'), ('D2', 'C', 1, 'P2'), ('D3', 'C', 1, 'P1'), ('D4', 'C', 1, 'P1');\n" +
            "insert into client2 (party_code, party_name, branch_code, invstment_priority, familycode) values ('P1', 'Party one', 'B1', 'HNI', 'FAM1'), ('P2', 'Party two', 'B1', 'RET', 'FAM2');\n" +
            "insert into products (productcode, productdescription, frontofficetag) values (1, 'Equity', 'BROK');\n" +
            "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, 'B1', 'GL01', 'B1'), (2023, 'B1', 'GL00', 'B1');\n" +
            "insert into branch (branchcode, branchdesc, zonecode, regioncode) values ('B1', 'Branch one', 'Z1', 'R1'); insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n" +
            "insert into exdocdate (docno, sbaceumn_tag) values ('D1', 'R'), ('D2', 'N');\n" +
            "insert into telraria.endorse_brokreport (endorsementnumber, doctype, refund) values ('D1', 'C', 1);\n";

        // Each angle's rows as key:values (sorted); a zone with no notes gives none; angle 22 ends in its ORDER BY statement.
        [Theory]
        [InlineData(7, "", "tradercd", "oldadjust turnover brokerage", "C1:2:1000:10,C2:0:500:5")]
        [InlineData(12, "", "tradercd", "oldadjust retailturnover hniturnover", "C1:2:0:1000,C2:0:500:0")]
        [InlineData(13, "", "charge", "transaction_value service_charge noofcontracts", "STT (Sub Broker):1500:1:2")]
        [InlineData(17, "", "aeroflot", "oldadjust stt iir", "FAM1:2:1:0.2,FAM2:0:0:0.1")]
        [InlineData(20, "", "tradercd", "servicetax investortype", "C1:18:HNI,C2:9:RET")]
        [InlineData(21, "", "branchcode", "servicetax investortype", "B1:18:HNI,B1:9:RET")]
        [InlineData(25, "", "party_code", "sbcess transaction_value", "P1:1:1000,P2:0.5:500")]
        [InlineData(26, "", "party_code", "servicetax sbcess investortype", "P1:18:1:HNI,P2:9:0.5:RET")]
        [InlineData(30, "", "zonecode", "zonedesc regioncode clients", "Z1:Zone one:R1:2")]
        [InlineData(30, "Z9", "zonecode", "clients", "")]
        [InlineData(31, "", "zonecode", "st2amtsb investortype", "Z1:0.1:HNI,Z1:0:RET")]
        [InlineData(33, "", "regioncode", "iir", "R1:0.3")]
        [InlineData(35, "", "party_code", "swachh", "P1:3")]
        [InlineData(55, "", "party_code", "stt", "P1:1")]
        [InlineData(78, "", "docno", "zonedesc branchdesc party_code party_name turnover refundamount", "D1:Zone one:Branch one:P1:Party one:1000:2,D2:Zone one:Branch one:P2:Party two:500:0")]
        [InlineData(22, "", "", "", "Error : ORA-00604: column \"tm.clientcode\" must appear in the GROUP BY clause")]
        public void getTurnoverrefund_AnglesOfTheFirmsNotes(int tnAngle, string tcZonefilter, string tcKey, string tcValues, string tcExpected)
        {
            // Rows begins with its own deletes, so every case starts from the same data whichever
            // cases ran before it.
            Db.Exec(Rows);
            // A new login for each case, because its gcErrormessage holds either the record count
            // or the error text that the assertions read.
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // An empty tcZonefilter sends the flag 1 and an empty code; any other value sends 0
            // and that code. For example, case (30, "Z9") passes 0 and "Z9", and since no note
            // lies in zone Z9 it expects an empty string.
            loBrokqry.getTurnoverrefund(1, "", 1, "", 0, 0, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), 0, tnAngle, 1, "", "", "", 0, 0, 0, 0,
                loVelmera, "", tcZonefilter == "" ? 1 : 0, tcZonefilter, 1, "", 1, "", 1, "");
            // Error cases give no key or columns, so only the start of the message is compared.
            if (tcExpected.StartsWith("Error"))
            {
                Assert.StartsWith(tcExpected, loVelmera.gcErrormessage);
                // Returning here skips table4, which the error path may not have filled.
                return;
            }
            // The query leaves its result in the non-public instance field table4, while the
            // previous-year tests read table5. If the field is renamed, GetField returns null and
            // this line throws.
            DataTable loTable = (DataTable)typeof(brokerage.brokqry).GetField("table4", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loBrokqry);
            // The exact count also proves that no error text has replaced the success message.
            Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
            // Each row becomes its key column followed by the listed columns, joined by ':'.
            // Decimals are written with "0.##", so 1000.00 becomes "1000" and the summed iir of
            // 0.2 + 0.1 becomes "0.3" (angle 33 gives "R1:0.3"). Other values go through
            // Convert.ToString, and the rows are sorted ordinally before being joined with ','.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => string.Join(":", new[] { tcKey }.Concat(tcValues.Split(' '))
                .Select(c => r[c] is decimal ? ((decimal)r[c]).ToString("0.##") : Convert.ToString(r[c])))).OrderBy(s => s, StringComparer.Ordinal)));
        }
    }
}
