/*
 * Checks the brokerage.brokqry report jobs against SQL fixtures. Each test runs Db.Exec with a
 * fixture script that starts by deleting from the tables it then fills, logs in through Db.Login
 * or Db.BranchLogin, runs one job, and compares both the text the job leaves in gcErrormessage and
 * the rows of its result. getExtralevies and getClientBrokslabdtl return their table;
 * getTurninclbrok, the date-compare jobs and getTurnoverrefund are read back through Field from
 * private fields of the brokqry instance. Levy_Rows and the per-test update statements change rows
 * that Turnover_Rows or Cash_Rows insert, so they are appended after those scripts in the same
 * Db.Exec call.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry jobs: the date-compare and turnover reports of the brokerage module.
    public class BrokqryDatecompareAndTurnoverTests
    {
        /// <summary>
        /// The fixtures date current rows in June 2024 and previous-year rows in June 2023; rows
        /// dated July 2024 or June 2022 fall outside both windows.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 6, 1), End = new DateTime(2024, 6, 30);
        static readonly DateTime PrevStart = new DateTime(2023, 6, 1), PrevEnd = new DateTime(2023, 6, 30);

        // The reports the void jobs leave in the class's private tables.
        static DataTable Field(brokerage.brokqry toBrokqry, string tcName)
        {
            // Reads a private instance field by name. The cast yields null when the job left the
            // field unset, which the previous-year test relies on. A name with no such field makes
            // GetField return null, so GetValue throws.
            return (DataTable)typeof(brokerage.brokqry).GetField(tcName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(toBrokqry);
        }

        static string Values(DataTable toTable, string tcColumn)
        {
            // Joins one column of every row in table order, so the assertions also fix the order
            // the job sorts in. Convert.ToString turns DBNull into an empty string, and decimals
            // keep the scale the database returns, as in "1000.0000".
            return string.Join(",", toTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn])));
        }

        // Contract notes of June 2024 (and June 2023 in the previous-year tables) of firm 0001: two clients, a deleted note, another firm's note.
        const string Turnover_Rows =
            "delete from contractmemo; delete from contractexcdetail; delete from contractmemo_prevyear; delete from contractexcdetail_prevyear; delete from telraria.prodendorse_brokreport;\n" +
            "delete from client2 where party_code is not null; delete from products; delete from gl_updownmacmapping; delete from clients_sebidetail; delete from branch;\n" +
            "insert into contractmemo (firmnumber, docno, doctype, vdt, party_code, settno, sales_turnover, servicetax, stt, deleted) values ('0001', 'D1', 'C', date '2024-06-03', 'P1', 10, 1000, 18, 1, 0),\n" +
            " ('0001', 'D2', 'C', date '2024-06-04', 'P2', 10, 500, 9, null, null), ('0001', 'D3', 'C', date '2024-06-05', 'P1', 10, 700, 7, 1, 1), ('0002', 'D4', 'C', date '2024-06-05', 'P1', 10, 900, 9, 1, 0);\n" +
            "insert into contractexcdetail (docno, doctype, product, party_code) values ('D1', 'C', 1, 'P1'), ('D2', 'C', 1, 'P2'), ('D3', 'C', 1, 'P1'), ('D4', 'C', 1, 'P1');\n" +
            "insert into contractmemo_prevyear (firmnumber, docno, doctype, vdt, party_code, settno, sales_turnover, servicetax, stt, deleted) values ('0001', 'E1', 'C', date '2023-06-03', 'P2', 5, 300, 3, null, 0), ('0001', 'E2', 'C', date '2023-06-03', 'P1', 5, 200, 2, 1, 0);\n" +
            "insert into contractexcdetail_prevyear (docno, doctype, product, party_code) values ('E1', 'C', 1, 'P2'), ('E2', 'C', 1, 'P1');\n" +
            "insert into client2 (party_code, party_name, branch_code, partyfirmcode, invstment_priority) values ('P1', 'Party one', 'B1', 'F1', 'HNI'), ('P2', 'Party two', 'B1', 'F1', 'RET');\n" +
            "insert into products (productcode, productdescription, frontofficetag, frontoffice_billinghead, dispitem) values (1, 'Equity', 'BROK', 'Brokerage', 'EQ'), (2, 'Commodity', 'BROK', 'Brokerage', 'CO');\n" +
            "insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, 'B1', 'GL01', 'F1'), (2024, 'B2', 'GL02', 'F2');\n" +
            "insert into branch (branchcode, branchdesc, zonecode, regioncode, gstin) values ('B1', 'Branch one', 'Z1', 'R1', '27AAA');\n";

        /// <summary>
        /// Runs getTurninclbrok with the 1 and "" pairs that QuotedLists replaces with 0 and quoted
        /// lists, and takes the 2023 window when tnPreviousyear is 1. It returns the instance
        /// because the job's output can only be reached through its private tables.
        /// </summary>
        static brokerage.brokqry Turninclbrok(Velmera.branomex loVelmera, int tnAngle, int tnPreviousyear)
        {
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            loBrokqry.getTurninclbrok(1, "", 1, "", 0, 0, tnPreviousyear == 1 ? PrevStart : Start, tnPreviousyear == 1 ? PrevEnd : End, 0, tnAngle, 1, "", "", "", 0, 0, 0, tnPreviousyear, loVelmera, "", 1, "", 1, "", 1, "", 1, "");
            return loBrokqry;
        }

        [Fact]
        public void getTurninclbrok_ServiceTaxOfTheFirmsLiveNotes()
        {
            Db.Exec(Turnover_Rows);
            Velmera.branomex loVelmera = Db.Login();
            // Angle 17 over Turnover_Rows: D1 (deleted 0) and D2 (deleted null) count as live,
            // while D3 (deleted 1) and D4 of firm 0002 drop out, leaving two rows.
            // transaction_value is each note's sales_turnover, and investortype is
            // client2.invstment_priority.
            DataTable loTable = Field(Turninclbrok(loVelmera, 17, 0), "currentPeriodTable");
            // The job's message is used as the failure text, so a missing table reports what the
            // job said.
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The message counts the rows in the table, 2 here.
            Assert.Equal("No of records:2", loVelmera.gcErrormessage);
            Assert.Equal("P1,P2", Values(loTable, "party_code"));
            Assert.Equal("1000.0000,500.0000", Values(loTable, "transaction_value"));
            Assert.Equal("HNI,RET", Values(loTable, "investortype"));
            Assert.Equal("Branch one,Branch one", Values(loTable, "branchdesc"));
        }

        // Angle 1017 keeps its blank charge and adds the brokerage head it sorts by; angle 33 sorts by the turnover it now selects.
        [Fact]
        public void getTurninclbrok_BrokerageHeadAndServiceTaxAngles()
        {
            Db.Exec(Turnover_Rows);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Field(Turninclbrok(loVelmera, 1017, 0), "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // Each row prints as party:charge:head. The charge is a single space and the head ends
            // in a space, so the expected string carries both blanks.
            Assert.Equal("P1: :1.BROKERAGE ,P2: :1.BROKERAGE ", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["party_code"] + ":" + r["charge"] + ":" + r["brokerage_head"])));

            loVelmera = Db.Login();
            loTable = Field(Turninclbrok(loVelmera, 33, 0), "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The same two notes come back, 1000 before 500.
            Assert.Equal("1000.0000,500.0000", Values(loTable, "transaction_value"));
        }

        // Angle 21 (service tax, by branch and zone): the SEBI registration date comes through NVL(date, '') as in Oracle.
        [Fact]
        public void getTurninclbrok_ServiceTaxWithSebiDate()
        {
            // The extra script points every note at branch code F1 (the parentcode of the B1 row
            // in gl_updownmacmapping), adds zone Z1, the zone of branch B1, and gives only P1 a
            // SEBI registration date.
            Db.Exec(Turnover_Rows + "update contractmemo set branchcode = 'F1'; delete from zone; insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n" +
                "insert into clients_sebidetail (party_code, sebiregndate) values ('P1', date '2024-01-02');\n");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Field(Turninclbrok(loVelmera, 21, 0), "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // Each row prints as party:charge:sebidate:value; the date 2024-01-02 arrives as the
            // string 02-01-2024, day first.
            Assert.Equal("P1:Service Tax:02-01-2024:1000.0000,P2:Service Tax:02-01-2024:500.0000", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["party_code"] + ":" + r["charge"] + ":" + r["sebidate"] + ":" + r["transaction_value"])));
        }

        // Angle 21 for a login of branch B1: its branch's notes; for a sub-HO login kept to cross dealer S1: the notes of S1's client P1 (P2 is S2's).
        [Fact]
        public void getTurninclbrok_BranchLogin()
        {
            // Every note gets branch F1 and broker S2, while client2 gives P1 sub-broker S1 and P2
            // sub-broker S2. No note carries broker S1, so the S1 filter below can only reach P1
            // through client2.
            Db.Exec(Turnover_Rows + "update contractmemo set branchcode = 'F1', broker = 'S2'; update client2 set subbroker = case party_code when 'P1' then 'S1' else 'S2' end;\n" +
                "delete from zone; insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one'); insert into clients_sebidetail (party_code, sebiregndate) values ('P1', date '2024-01-02');\n");
            // With a third argument of 0, this is a plain login of branch B1, and it sees both
            // notes.
            Velmera.branomex loVelmera = Db.BranchLogin("BB1", "B1", 0);
            DataTable loTable = Field(Turninclbrok(loVelmera, 21, 0), "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("P1,P2", Values(loTable, "party_code"));

            // With a third argument of 1, this is the sub-HO login. The cross-dealer filter and
            // its sub-branch list are set directly on the login object before the job runs.
            loVelmera = Db.BranchLogin("BB1", "B1", 1);
            loVelmera.gnCrossdealerfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "S1", "" };
            loTable = Field(Turninclbrok(loVelmera, 21, 0), "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // P1 is the only client whose client2.subbroker is S1.
            Assert.Equal("P1", Values(loTable, "party_code"));
        }

        // Angle 1008 of the previous year reads the _PREVYEAR notes into the previous period and tags STT.
        [Fact]
        public void getTurninclbrok_PreviousYearSttTag()
        {
            Db.Exec(Turnover_Rows);
            Velmera.branomex loVelmera = Db.Login();
            // Previous-year angle 1008 reads contractmemo_prevyear. E2 of P1 has stt 1 and is
            // tagged STT (Partial); E1 of P2 has stt null and is tagged STT (Impartial). The
            // getTurnoverrefund cases for angle 1008 show the same split.
            brokerage.brokqry loBrokqry = Turninclbrok(loVelmera, 1008, 1);
            DataTable loTable = Field(loBrokqry, "previousPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // A previous-year run fills only previousPeriodTable, so on a fresh instance the
            // current field stays null.
            Assert.Null(Field(loBrokqry, "currentPeriodTable"));
            Assert.Equal("P1,P2", Values(loTable, "party_code"));
            Assert.Equal("STT (Partial),STT (Impartial)", Values(loTable, "charge"));

            // angle 17 of the previous year reads the _PREVYEAR notes too
            Assert.Equal("P1,P2", Values(Field(Turninclbrok(loVelmera, 17, 1), "previousPeriodTable"), "party_code"));
        }

        // Quoted exchange, book type, firm, zone, region and branch lists, as the callers pass them: the notes of those.
        [Fact]
        public void getTurninclbrok_QuotedLists()
        {
            // Sets exchange NSE and book type CM on every note so the quoted lists below match
            // them, and adds zone Z1, the zone of branch B1.
            Db.Exec(Turnover_Rows + "update contractmemo set excode = 'NSE', booktype = 'CM'; delete from zone; insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n");
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // The pairs now carry flag 0 with quoted lists, and settlements run from 10 to 10,
            // every note's settno. The flag after the dates is 1 next to the firm list '0001',
            // which leaves out D4 of firm 0002; D3 drops out as deleted.
            loBrokqry.getTurninclbrok(0, "'NSE','BSE'", 0, "'CM'", 10, 10, Start, End, 1, 17, 1, "", "", "", 0, 0, 0, 0, loVelmera, "'0001'", 0, "'Z1'", 0, "'R1'", 0, "'B1'", 0, "1");
            DataTable loTable = Field(loBrokqry, "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("P1,P2", Values(loTable, "party_code"));
        }

        // Brokerage of ledger-posted cash trades of June 2024 and June 2023, joined to the month's settlements.
        const string Cash_Rows =
            "delete from vw_brokeragetransaction; delete from vw_exchange_wise_summary_m; delete from vw_exchange_wise_summary; delete from vw_exchange_wise_summary_ms;\n" +
            "insert into vw_brokeragetransaction (firmnumber, exchange, setttype, booktype, settno, branch, brokercode, saudatype, deal_brok, aggr_deal_brok, tradingdate, mapled_status, script_name, scriptdesc) values\n" +
            " (1, 'NSE', 'N', 'CM', 101, 'B1', 'BR1', 'SOLE', 10, 4, date '2024-06-03', 'L', 'ABC', 'ABC LTD'), (1, 'NSE', 'N', 'CM', 101, 'B1', 'BR1', 'SOLE', 20, 6, date '2024-06-04', 'L', 'XYZ', 'XYZ LTD'),\n" +
            " (1, 'NSE', 'N', 'CM', 101, 'B1', 'BR1', 'NONSOLE', 5, 2, date '2023-06-04', 'L', 'ABC', 'ABC LTD'), (1, 'NSE', 'N', 'CM', 101, 'B1', 'BR1', 'SOLE', 50, 50, date '2024-06-05', 'U', 'ABC', 'ABC LTD'),\n" +
            " (2, 'NSE', 'N', 'CM', 101, 'B1', 'BR1', 'SOLE', 70, 70, date '2024-06-05', 'L', 'ABC', 'ABC LTD');\n" +
            "insert into vw_exchange_wise_summary_ms (settno, settype, script_name, scriptdesc, tradedate) values (101, 'N', 'ABC', 'ABC LTD', date '2023-06-10'), (101, 'N', 'XYZ', 'XYZ LTD', date '2022-06-10');\n" +
            "insert into vw_exchange_wise_summary_m (settno, settype, dealdate) values (101, 'N', date '2023-06-04'), (101, 'N', date '2022-06-04');\n" +
            "insert into vw_exchange_wise_summary (settno, settype, dealdate) values (101, 'N', date '2023-06-04'), (101, 'N', date '2023-06-05');\n";

        // Angle 1 joins the month's settlements by deal date (difference brokerage); angle 2 the script-wise summary by trade date (deal brokerage).
        [Theory]
        [InlineData(1, 0, "", "table8", "NONSOLE:2,SOLE:10")]
        [InlineData(1, 0, "SOLE", "table8", "SOLE:10")]
        [InlineData(1, 1, "", "table7", "NONSOLE:4,SOLE:20")]
        [InlineData(2, 0, "", "table8", "NONSOLE:5,SOLE:10")]
        public void getcashbrokdatecompare_BrokeragePerSaudatype(int tnAngle, int tnPreviousyear, string tcSaudatype, string tcField, string tcExpected)
        {
            // For angle 1, SOLE:10 is the aggr_deal_brok of the two posted firm-1 SOLE rows (4 +
            // 6), and NONSOLE:2 comes from the one NONSOLE row; the unposted 'U' row (50) and firm
            // 2's row (70) reach no total. Angle 1 of the previous year gives exactly twice these,
            // 20 and 4; vw_exchange_wise_summary holds two June 2023 rows for settlement 101 N,
            // where vw_exchange_wise_summary_m holds one. Angle 2 gives the deal_brok of the ABC
            // rows, 10 and 5, because XYZ's script-wise summary is dated June 2022.
            Db.Exec(Cash_Rows);
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Both windows are passed on every call; per the cases, tnPreviousyear selects the
            // field that is filled, table7 for the previous year and table8 otherwise.
            loBrokqry.getcashbrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, tnAngle, 1, "", "", "", "", tcSaudatype, "", 0, tnPreviousyear, loVelmera, "");
            DataTable loTable = Field(loBrokqry, tcField);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The message reports the row count of the filled table.
            Assert.Equal("RECORDS COUNT = " + loTable.Rows.Count, loVelmera.gcErrormessage);
            // The rows are sorted here before comparing, so the job's row order is not checked.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["saudatype"] + ":" + Convert.ToDecimal(r["brok"]).ToString("0")).OrderBy(s => s)));
        }
        // One exchange and one settlement: the code writes "and settno = 101" straight before "and firmnumber ...".
        [Fact]
        public void getcashbrokdatecompare_OneExchangeAndSettlement()
        {
            // Adds an NSE row in settlement 102 (30) and a BSE row in settlement 101 (40), plus a
            // June 2023 summary row for settlement 102. Each new row differs from the base SOLE
            // rows in settlement or in exchange.
            Db.Exec(Cash_Rows +
                "insert into vw_brokeragetransaction (firmnumber, exchange, setttype, booktype, settno, branch, brokercode, saudatype, deal_brok, aggr_deal_brok, tradingdate, mapled_status, script_name, scriptdesc) values\n" +
                " (1, 'NSE', 'N', 'CM', 102, 'B1', 'BR1', 'SOLE', 30, 30, date '2024-06-03', 'L', 'ABC', 'ABC LTD'), (1, 'BSE', 'N', 'CM', 101, 'B1', 'BR1', 'SOLE', 40, 40, date '2024-06-03', 'L', 'ABC', 'ABC LTD');\n" +
                "insert into vw_exchange_wise_summary_m (settno, settype, dealdate) values (102, 'N', date '2023-06-04');\n");
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Exchange NSE with flag 0 and settlements from 101 to 101. The totals equal the base
            // angle-1 case, so neither the 30 of settlement 102 nor the 40 of BSE is counted.
            loBrokqry.getcashbrokdatecompare(0, "NSE", 1, "", 101, 101, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, "");
            DataTable loTable = Field(loBrokqry, "table8");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("NONSOLE:2,SOLE:10", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["saudatype"] + ":" + Convert.ToDecimal(r["brok"]).ToString("0")).OrderBy(s => s)));
        }

        // A sub-HO login "H01" with a family filter (branches 01/02, families FAM1/FAM2): the families' conditions are joined by "or".
        [Fact]
        public void getcashbrokdatecompare_SubHoFamilyLogin()
        {
            // Puts every row in branch 01 and tags families: FAM1 on the deal_brok 20 row, FAM2 on
            // the NONSOLE row, and FAM9 on the rest. The login filter lists FAM1 and FAM2 for user
            // datum.
            Db.Exec(Cash_Rows + "update vw_brokeragetransaction set branch = '01', family_head_code = case when deal_brok = 20 then 'FAM1' when deal_brok = 5 then 'FAM2' else 'FAM9' end;\n" +
                "delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_i_usermaster; delete from dt_branchmaster; delete from dt_regionmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1'), ('0001', 'datum', 'FAM2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'CL1', '01', 'FAM1'), ('0001', 202400, 'CL2', '02', 'FAM2');\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST');\n" +
                "insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1'), ('0001', 'WEST', 'Z2');\n");
            // The dt_branchlogin row is removed once Db.Login has returned, before the job runs.
            Velmera.branomex loVelmera = Db.Login("H01", true);
            Db.Exec("delete from dt_branchlogin");
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            loBrokqry.getcashbrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, "");
            DataTable loTable = Field(loBrokqry, "table8");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // SOLE:6 is the aggr_deal_brok of the FAM1 row alone (its deal_brok is 20), so the
            // FAM9 SOLE row's 4 is gone; NONSOLE:2 is the FAM2 row.
            Assert.Equal("NONSOLE:2,SOLE:6", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["saudatype"] + ":" + Convert.ToDecimal(r["brok"]).ToString("0")).OrderBy(s => s)));
        }
            // Charges of June 2024 and June 2023 (branch 0 = the head office's own branch; branch 5, an adjustment, a cancelled charge and firm 0002 are left out).
        const string Charges_Rows =
            "delete from chargesdetail; delete from tradecalendar;\n" +
            "insert into chargesdetail (firmnumber, branchcode, exchangecode, booktype, settlementnumber, segment, transactiondate, chargecode, chargeamount, cancelled) values\n" +
            " ('0001', 0, 'NSE', 'CM', 10, 'EQ', date '2024-06-03', 'BRK', 100, 'N'), ('0001', 0, 'NSE', 'CM', 10, 'EQ', date '2024-06-03', 'STT', 20, null), ('0001', 0, 'NSE', 'CM', 10, 'EQ', date '2024-06-03', 'ADJ', 5, null),\n" +
            " ('0001', 0, 'NSE', 'CM', 8, 'EQ', date '2023-06-03', 'BRK', 50, null), ('0001', 5, 'NSE', 'CM', 11, 'EQ', date '2024-06-04', 'BRK', 30, null),\n" +
            " ('0001', 0, 'NSE', 'CM', 11, 'EQ', date '2024-06-04', 'BRK', 40, 'Y'), ('0002', 0, 'NSE', 'CM', 11, 'EQ', date '2024-06-04', 'BRK', 60, null);\n" +
            "insert into tradecalendar (tradedate, calexchange) values (date '2024-06-03', 'NSE'), (date '2024-06-02', 'NSE');\n";

        /// <summary>
        /// Each row prints as tradedate:totalcharges:brokerage:stt. In the current-period cases,
        /// the dated row holds settlement 10's 3 June charges: 120 = BRK 100 + STT 20, with ADJ 5
        /// not counted. The branch-5, cancelled 'Y' and firm-0002 charges appear in no figure, and
        /// angles 1 and 2 give the same rows.
        /// </summary>
        [Theory]
        [InlineData(1, 0, "currentPeriodTable", "2024-06-03:120:100:20,:50:50:0")]
        [InlineData(1, 1, "previousPeriodTable", "2024-06-02:50:50:0")]
        [InlineData(2, 0, "currentPeriodTable", "2024-06-03:120:100:20,:50:50:0")]
        public void getchargesdatecompare_ChargesPerTradeDate(int tnAngle, int tnPreviousyear, string tcField, string tcExpected)
        {
            Db.Exec(Charges_Rows);
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            loBrokqry.getchargesdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, tnAngle, 1, "", "", "", "", "", "", 0, tnPreviousyear, loVelmera, "");
            DataTable loTable = Field(loBrokqry, tcField);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The message counts the rows of the filled table.
            Assert.Equal("Total Number of Rows Affected=" + loTable.Rows.Count, loVelmera.gcErrormessage);
            // A tradedate that is not a DateTime, such as DBNull, prints as an empty field, as in
            // the second current-period row.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => (r["tradedate"] is DateTime ? ((DateTime)r["tradedate"]).ToString("yyyy-MM-dd") : "")
                + ":" + Convert.ToDecimal(r["totalcharges"]).ToString("0") + ":" + Convert.ToDecimal(r["brokerage"]).ToString("0") + ":" + Convert.ToDecimal(r["stt"]).ToString("0"))));
        }

        // One settlement (exchange not entire, no exchange codes: no exchange filter), and the book type ComRes, which the code
        // filters on its own firm placeholder (a.firmnumber='a.firmnumber') and so finds nothing.
        [Fact]
        public void getchargesdatecompare_SettlementAndComResFilters()
        {
            Db.Exec(Charges_Rows);
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Exchange flag 0 with no codes and settlements from 10 to 10: only settlement 10's
            // charges remain, one row totalling 120, and the settlement 8 charge of 50 drops out.
            loBrokqry.getchargesdatecompare(0, "", 1, "", 10, 10, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, "");
            Assert.Equal("Total Number of Rows Affected=1", loVelmera.gcErrormessage);
            Assert.Equal(120m, Convert.ToDecimal(Field(loBrokqry, "currentPeriodTable").Rows[0]["totalcharges"]));
            // The same instance and login are reused, and the message is overwritten with the
            // second call's count.
            loBrokqry.getchargesdatecompare(1, "", 0, "ComRes", 0, 0, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, "");
            Assert.Equal("Total Number of Rows Affected=0", loVelmera.gcErrormessage);
        }

        // Quoted exchange, book type and firm lists, as the callers pass them: the rows of those.
        [Fact]
        public void getchargesdatecompare_QuotedLists()
        {
            Db.Exec(Charges_Rows);
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Quoted exchange, book and firm lists with settlements from 10 to 11 and the firm
            // flag set. Settlement 11 holds only the branch-5, cancelled and firm-0002 charges and
            // settlement 8 is out of range, so 120 is the only total.
            loBrokqry.getchargesdatecompare(0, "'NSE','BSE'", 0, "'CM'", 10, 11, Start, End, PrevStart, PrevEnd, 1, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, "'0001'");
            DataTable loTable = Field(loBrokqry, "currentPeriodTable");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("120", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["totalcharges"]).ToString("0")).OrderBy(x => x, StringComparer.Ordinal)));
        }

            // F&O trades of June 2024 and June 2023: client C1 traded in both periods, C2 only now; a trade of market type F fails the market check.
        const string Fo_Rows =
            "delete from csrmtrade; delete from clientreg; delete from fotradingdays;\n" +
            "insert into csrmtrade (firmnumber, tradedate, clientcode, branchcode, saudatype, gtt, markettype, ordertype, brokerage) values\n" +
            " ('0001', date '2024-06-03', 'C1', 'B1', 'F', 'DAY', 'O', 'IOC', 100), ('0001', date '2024-06-03', 'C1', 'B1', 'F', 'DAY', 'O', 'DAY', 50), ('0001', date '2024-06-04', 'C2', 'B1', 'F', 'GTC', 'O', 'IOC', 30),\n" +
            " ('0001', date '2024-06-04', 'C1', 'B1', 'F', 'DAY', 'F', 'IOC', 70), ('0001', date '2023-06-05', 'C1', 'B1', 'F', 'DAY', 'O', 'IOC', 40);\n" +
            "insert into clientreg (clientcode, firmnumber, introducer, ldb_yesno) values ('C1', '0001', 'I1', 'Y'), ('C2', '0001', 'I2', 'Y');\n" +
            "insert into fotradingdays (tradedate, holiday) values (date '2024-06-03', 'N'), (date '2024-06-04', null);\n";

        [Fact]
        public void getfobrokdatecompare_PreviousYearBrokerageOfTheSameClients()
        {
            Db.Exec(Fo_Rows);
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Angle 2 with tnPreviousyear 1 fills table9.
            loBrokqry.getfobrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, 2, 1, "", "", "", "", "", "", 0, 1, loVelmera, "");
            DataTable loTable = Field(loBrokqry, "table9");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("No. of records: 2", loVelmera.gcErrormessage);
            // Each current trade of C1 is set against C1's previous-year brokerage of 40: 100 - 40
            // = 60 and 50 - 40 = 10, both under introducer I1. C2's 30 has no June 2023 trade and
            // is absent, and the market-type F trade of 70 fails the market check.
            Assert.Equal("I1:100:40:60,I1:50:40:10", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["introducer"] + ":" + Convert.ToDecimal(r["brokerage"]).ToString("0") + ":"
                + Convert.ToDecimal(r["prevbrokerage"]).ToString("0") + ":" + Convert.ToDecimal(r["difference"]).ToString("0")).OrderBy(s => s)));
        }

        // A firm list with the ignore-firm flag ("firmnumber in" the list) and the NRI book (the login's firm and the LDB flag) read the same two trades.
        [Fact]
        public void getfobrokdatecompare_FirmListAndNriBook()
        {
            // Every trade moves to book NRI with settlement 0, so both calls below read the same
            // two C1 trades as the previous test.
            Db.Exec(Fo_Rows + "update csrmtrade set booktype = 'NRI', settlementno = 0;");
            Velmera.branomex loVelmera = Db.Login();
            // A throwaway instance is enough because only the message left in loVelmera is
            // checked, and the second call overwrites it.
            new brokerage.brokqry().getfobrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 1, 2, 1, "", "", "", "", "", "", 0, 1, loVelmera, "0001,0002");
            Assert.Equal("No. of records: 2", loVelmera.gcErrormessage);
            // Book flag 0 with the single book type NRI.
            new brokerage.brokqry().getfobrokdatecompare(0, "", 0, "NRI", 0, 0, Start, End, PrevStart, PrevEnd, 0, 2, 1, "", "", "", "", "", "", 0, 1, loVelmera, "");
            Assert.Equal("No. of records: 2", loVelmera.gcErrormessage);
        }

            // Refund turnover: the contract notes above by transaction date, per client (angle 29) and per product (angle 28, previous year).
        [Theory]
        [InlineData(29, 0, "table4", "party_code", "P1:1000:18,P2:500:9")]
        [InlineData(28, 1, "table5", "contracttype", "Equity:500:5")]
        [InlineData(5, 0, "table4", "docno", "D1:1000:18,D2:500:9")]
        [InlineData(6, 0, "table4", "settlementno", "10:1500:27")]
        [InlineData(81, 0, "table4", "transactiondate", "03/06/2024:1000:18,04/06/2024:500:9")]
        [InlineData(82, 0, "table4", "exchange", "NSE:1500:27")]
        [InlineData(8, 0, "table4", "charge", "STT (Sub Broker):1500:1")]
        [InlineData(1008, 0, "table4", "charge", "STT (Impartial):500:0,STT (Partial):1000:1")]
        [InlineData(-1008, 0, "table4", "charge", "STT (Impartial):500:0,STT (Partial):1000:1")]
        [InlineData(79, 0, "table4", "branchcode", "B1:1500:27")]
        [InlineData(80, 0, "table4", "investortype", "HNI:1000:18,RET:500:9")]
        public void getTurnoverrefund_TurnoverAndTaxOfTheFirmsNotes(int tnAngle, int tnPreviousyear, string tcField, string tcKey, string tcExpected)
        {
            // Copies each note's vdt into transactiondate in both years' tables and sets exchange
            // NSE on the current notes. Settlement 10 gives 1500 = 1000 + 500 and 27 = 18 + 9 from
            // servicetax; previous-year Equity gives 500 = 300 + 200 and 5 = 3 + 2. In the STT
            // cases, service_charge holds stt: 1 for P1's note and 0 for P2's null. D3 (700,
            // deleted) and D4 (900, firm 0002) are in no total.
            Db.Exec(Turnover_Rows + "update contractmemo set transactiondate = vdt, exchange = 'NSE'; update contractmemo_prevyear set transactiondate = vdt;");
            Velmera.branomex loVelmera = Db.Login();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            // Takes the previous-year window when tnPreviousyear is 1, as Turninclbrok does.
            loBrokqry.getTurnoverrefund(1, "", 1, "", 0, 0, tnPreviousyear == 1 ? PrevStart : Start, tnPreviousyear == 1 ? PrevEnd : End, 0, tnAngle, 1, "", "", "", 0, 0, 0, tnPreviousyear,
                loVelmera, "", 1, "", 1, "", 1, "", 1, "");
            DataTable loTable = Field(loBrokqry, tcField);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
            // Key columns that come back as DateTime print day first, as in 03/06/2024, while
            // every other key prints through Convert.ToString. The rows are not sorted, so the
            // job's order is part of each expectation.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => (r[tcKey] is DateTime ? ((DateTime)r[tcKey]).ToString("dd/MM/yyyy") : Convert.ToString(r[tcKey])) + ":"
                + Convert.ToDecimal(r["transaction_value"]).ToString("0") + ":" + Convert.ToDecimal(r["service_charge"]).ToString("0"))));
        }

            // Extra levies of firm 0001's clients for 2024 (a cancelled note, a 2023 row and client P3 without contract notes in June are left out),
        // netted off the firm's adjustment (lv01 - 1, cs01 + 0.5); the contract notes above sit in branch B1 of zone Z1.
        const string Levy_Rows =
            "update contractmemo set branchcode = 'B1', exchange = 'NSE'; update gl_updownmacmapping set parentcode = 'B1' where jvmacname = 'B1'; delete from zone; insert into zone (zonecode, zonedesc) values ('Z1', 'Zone one');\n" +
            "delete from extralevy; delete from levyadjust;\n" +
            "insert into extralevy (firmnumber, financialyear, exchange, settlementno, party_code, party_name, levydate, cancelled, turnover, levytotal, lv01, cs01) values\n" +
            " ('0001', 2024, 'NSE', 10, 'P1', 'Party one', date '2024-06-03', null, 1000, 12, 10, 2), ('0001', 2024, 'NSE', 11, 'P1', 'Party one', date '2024-06-10', 'N', 500, 5, 5, null),\n" +
            " ('0001', 2024, 'NSE', 10, 'P2', 'Party two', date '2024-06-04', null, 300, 7, 7, null), ('0001', 2024, 'NSE', 10, 'P3', 'Party three', date '2024-06-04', null, 100, 3, 3, null),\n" +
            " ('0001', 2024, 'NSE', 10, 'P1', 'Party one', date '2024-06-05', 'Y', 900, 9, 9, null), ('0001', 2023, 'NSE', 10, 'P1', 'Party one', date '2023-06-05', null, 800, 8, 8, null);\n" +
            "insert into levyadjust (firmnumber, lv01, cs01) values ('0001', 1, 0.5), ('0002', 50, 50);\n" +
            "delete from levyaccount; insert into levyaccount (exchange, accode, accname) values ('NSE', 'L01', 'Levies NSE'), ('BSE', 'L02', 'Levies BSE');\n";

        // Angle 1 per client, angle 2 per client and settlement, angles 3/4 the same per ledger account of the exchange;
        // the zone filter works on the contract notes' branch.
        [Theory]
        [InlineData(1, 1, "", "P1:1500:17:14:2.5,P2:300:7:6:0.5")]
        [InlineData(2, 1, "", "P1:1000:12:9:2.5,P1:500:5:4:0.5,P2:300:7:6:0.5")]
        [InlineData(3, 1, "", "P1:1500:17:14:2.5,P2:300:7:6:0.5")]
        [InlineData(4, 1, "", "P1:1000:12:9:2.5,P1:500:5:4:0.5,P2:300:7:6:0.5")]
        [InlineData(1, 0, "Z1?~Z3", "P1:1500:17:14:2.5,P2:300:7:6:0.5")]
        [InlineData(1, 0, "Z2", "")]
        public void getExtralevies_LeviesOfClientsWithNotesInThePeriod(int tnAngle, int tnEntireZone, string tcZonefilter, string tcExpected)
        {
            // For angle 1, P1's live 2024 levies are settlement 10 (1000, 12, lv01 10, cs01 2) and
            // settlement 11 (500, 5, 5, null). They give 1500 and 17, lv01 15 - 1 = 14 and cs01 2
            // + 0.5 = 2.5, with the null cs01 counting as 0. Per settlement (angles 2 and 4), the
            // adjustment applies to each row: 10 - 1 = 9 and 5 - 1 = 4. P2 gives 7 - 1 = 6, and
            // P3, the cancelled 'Y' row and the 2023 row never appear.
            Db.Exec(Turnover_Rows + Levy_Rows);
            Velmera.branomex loVelmera = Db.Login();
            // tnEntireZone 0 with "Z1?~Z3", a list split on ?~. Z1 is the zone of branch B1, where
            // Levy_Rows puts every note, while Z2 matches no branch, so that case is empty.
            DataTable loTable = new brokerage.brokqry().getExtralevies(1, "", 1, "", 0, 0, Start, End, 0, tnAngle, 1, "", "", "", "", tnEntireZone, tcZonefilter, 1, "", 1, "", "", loVelmera, 1, 0);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
            // Rows are sorted ordinally before comparing. lv01 and cs01 print with one optional
            // decimal, so 2.5 and 0.5 keep their fraction.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["party_code"] + ":" + Convert.ToDecimal(r["turnover"]).ToString("0") + ":"
                + Convert.ToDecimal(r["levytotal"]).ToString("0") + ":" + Convert.ToDecimal(r["lv01"]).ToString("0.#") + ":" + Convert.ToDecimal(r["cs01"]).ToString("0.#")).OrderBy(x => x, StringComparer.Ordinal)));
        }

            // Trades of June 2024 (cash and F&O; a deleted trade, another firm's and a July trade are left out) against the clients' brokerage slabs of 2024-25.
        const string Slab_Rows =
            "delete from tradebook; delete from brokslab;\n" +
            "insert into tradebook (firmnumber, financialyear, party_code, exchange, segment, settno, tradedate, expirydate, instrument, scripcode, tradeno, orderno, buyqty, sellqty, turnover, brokerage, branchcode, deleted) values\n" +
            " ('0001', 2024, 'P1', 'NSE', 'CM', 1, date '2024-06-03', null, null, 'S1', 'T1', 'O1', 10, 0, 1000, 5, 'B1', 0), ('0001', 2024, 'P1', 'NSE', 'CM', 1, date '2024-06-04', null, null, 'S1', 'T2', 'O2', 5, 5, 2000, 2, 'B1', null),\n" +
            " ('0001', 2024, 'P2', 'NSE', 'CM', 1, date '2024-06-05', null, null, 'S2', 'T3', 'O3', 0, 3, 300, 1, 'B1', 0), ('0001', 2024, 'P1', 'NSE', 'CM', 1, date '2024-06-05', null, null, 'S1', 'T4', 'O4', 9, 0, 900, 9, 'B1', 1),\n" +
            " ('0002', 2024, 'P1', 'NSE', 'CM', 1, date '2024-06-05', null, null, 'S1', 'T5', 'O5', 9, 0, 900, 9, 'B1', 0), ('0001', 2024, 'P1', 'NSE', 'CM', 2, date '2024-07-01', null, null, 'S1', 'T6', 'O6', 9, 0, 900, 9, 'B1', 0),\n" +
            " ('0001', 2024, 'P1', 'NFO', 'FO', 1, date '2024-06-06', date '2024-06-27', 'FUTSTK', 'S3', 'T7', 'O7', 1, 1, 5000, 10, 'B1', 0);\n" +
            "insert into brokslab (firmnumber, party_code, segment, slabtype, slabcode, rate, minimum, effdate, todate, finyear, effyear) values\n" +
            " ('0001', 'P1', 'CASH', 'D', 'D50', 0.5, 0, date '2024-04-01', null, '20242025', 2024), ('0001', 'P1', 'CASH', 'T', 'T05', 0.05, 0, date '2024-04-01', null, '20242025', 2024),\n" +
            " ('0001', 'P1', 'CASH', 'D', 'D30', 0.3, 0, date '2023-04-01', date '2024-03-31', '20232024', 2023), ('0001', 'P1', 'FO', 'T', 'F02', 0.02, 0, date '2024-04-01', null, '20242025', 2024);\n";

        /// <summary>
        /// Each row prints as segment:party:turnover:deliveryslabbrok:tradingslabbrok:difference.
        /// For P1 in CASH, 3000 is T1's 1000 plus T2's 2000; 5 is 0.5 percent (D50) of 1000 and 1
        /// is 0.05 percent (T05) of 2000. The difference of 1 is the booked 5 + 2 = 7 less 5 + 1.
        /// P2 has no slab, so its difference is its whole brokerage of 1. The FO trade gives 0.02
        /// percent of 5000 = 1 and 10 - 1 = 9, and TOTAL sums the rows. With NSE?~BSE, the NFO
        /// trade drops out.
        /// </summary>
        [Theory]
        [InlineData(1, "", "CASH:P1:3000:5:1:1,CASH:P2:300:0:0:1,FO:P1:5000:0:1:9,TOTAL::8300:5:2:11")]
        [InlineData(0, "NSE?~BSE", "CASH:P1:3000:5:1:1,CASH:P2:300:0:0:1,TOTAL::3300:5:1:2")]
        public void getClientBrokslabdtl_BrokerageAgainstTheSlabs(int tnEntireexchange, string tcExchangecode, string tcExpected)
        {
            // T4 (deleted 1), T5 (firm 0002) and T6 (July) add nothing, while T2 with deleted null
            // counts. The expired 2023 slab D30 is not applied, since 0.3 percent of 1000 would
            // give 3, not 5.
            Db.Exec(Turnover_Rows + Slab_Rows);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new brokerage.brokqry().getClientBrokslabdtl(tnEntireexchange, tcExchangecode, 1, "", Start, End, "", 1, "", "", "", loVelmera, 1, "", 1, "", 1, "", "");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // The rows are compared unsorted, with the TOTAL row last.
            Assert.Equal(tcExpected, string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["segment"] + ":" + r["party_code"] + ":" + Convert.ToDecimal(r["turnover"]).ToString("0") + ":"
                + Convert.ToDecimal(r["deliveryslabbrok"]).ToString("0") + ":" + Convert.ToDecimal(r["tradingslabbrok"]).ToString("0") + ":" + Convert.ToDecimal(r["difference"]).ToString("0"))));
        }

        // A login of branch 01 (user "datum", no sub-branches): the levies and the contract notes of that branch only.
        [Fact]
        public void getExtralevies_BranchLogin()
        {
            // P1's notes and levies move to branch 01, which gets a branch row in zone Z1 and a
            // mapping row, while P2's stay in B1. User datum gets a plain login for branch 01 with
            // every filter off.
            Db.Exec(Turnover_Rows + Levy_Rows + "update contractmemo set branchcode = '01' where party_code = 'P1'; update extralevy set branchcode = case when party_code = 'P1' then '01' else 'B1' end;\n" +
                "insert into branch (branchcode, branchdesc, zonecode) values ('01', 'Branch 01', 'Z1'); insert into gl_updownmacmapping (financialyear, jvmacname, jvmaccode, parentcode) values (2024, '01', 'GL03', '01');\n" +
                "delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_branchmaster; delete from dt_regionmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 0, 0, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH');\n" +
                "insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1');\n");
            Velmera.branomex loVelmera = Db.Login("C01", true);
            DataTable loTable = new brokerage.brokqry().getExtralevies(1, "", 1, "", 0, 0, Start, End, 0, 1, 1, "", "", "", "", 1, "", 1, "", 1, "", "", loVelmera, 1, 0);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // Only P1 remains, with lv01 14 as in the angle-1 case: 10 + 5 - 1.
            Assert.Equal("P1:14", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["party_code"] + ":" + Convert.ToDecimal(r["lv01"]).ToString("0"))));
        }

        // Codes with an apostrophe in the exchange, book type and firm lists (the code quotes each value): the query still runs.
        [Fact]
        public void getExtralevies_CodesWithAnApostrophe()
        {
            // Sets book type CM on levies and notes so that the book list can match them.
            Db.Exec(Turnover_Rows + Levy_Rows + "update extralevy set booktype = 'CM'; update contractmemo set booktype = 'CM';");
            Velmera.branomex loVelmera = Db.Login();
            // Lists split on ?~ put an apostrophe code beside each real code, with settlements
            // from 10 to 11 and firm flag 1. Both clients still come back.
            DataTable loTable = new brokerage.brokqry().getExtralevies(0, "NSE?~O'NEIL", 0, "CM?~D'SOUZA", 10, 11, Start, End, 1, 1, 1, "", "", "", "", 1, "", 1, "", 1, "", "0001?~D'SOUZA", loVelmera, 1, 0);
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("P1,P2", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["party_code"]).OrderBy(x => x)));
        }

        // Every job on a closed connection: its own message and no query.
        [Theory]
        [InlineData("getTurninclbrok", "getTurninclbrok; Connection is not open; Please call ldConnect;")]
        [InlineData("getcashbrokdatecompare", "DBCONNECTION CLOSED")]
        [InlineData("getchargesdatecompare", "Error B")]
        [InlineData("getfobrokdatecompare", "Connection has not been opened.")]
        [InlineData("getTurnoverrefund", "Connection to the database is not open")]
        [InlineData("getExtralevies", "Connection to the database is not open")]
        [InlineData("getClientBrokslabdtl", "Connection to the Database could not be established - ERROR:99")]
        public void ClosedConnection_ReturnsTheJobsMessage(string tcJob, string tcMessage)
        {
            Velmera.branomex loVelmera = Db.Login();
            // Closing the login's connection makes each job meet a closed connection.
            loVelmera.gcConn.Close();
            brokerage.brokqry loBrokqry = new brokerage.brokqry();
            DataTable loTable = null;
            // The void jobs leave loTable null on their own, so the null check tests only
            // getExtralevies and getClientBrokslabdtl.
            switch (tcJob)
            {
                case "getTurninclbrok": Turninclbrok(loVelmera, 17, 0); break;
                case "getcashbrokdatecompare": loBrokqry.getcashbrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, ""); break;
                case "getchargesdatecompare": loBrokqry.getchargesdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, 1, 1, "", "", "", "", "", "", 0, 0, loVelmera, ""); break;
                case "getfobrokdatecompare": loBrokqry.getfobrokdatecompare(1, "", 1, "", 0, 0, Start, End, PrevStart, PrevEnd, 0, 2, 1, "", "", "", "", "", "", 0, 1, loVelmera, ""); break;
                case "getTurnoverrefund": loBrokqry.getTurnoverrefund(1, "", 1, "", 0, 0, Start, End, 0, 29, 1, "", "", "", 0, 0, 0, 0, loVelmera, "", 1, "", 1, "", 1, "", 1, ""); break;
                case "getExtralevies": loTable = loBrokqry.getExtralevies(1, "", 1, "", 0, 0, Start, End, 0, 1, 1, "", "", "", "", 1, "", 1, "", 1, "", "", loVelmera, 1, 0); break;
                case "getClientBrokslabdtl": loTable = loBrokqry.getClientBrokslabdtl(1, "", 1, "", Start, End, "", 1, "", "", "", loVelmera, 1, "", 1, "", 1, "", ""); break;
            }
            Assert.Null(loTable);
            // Each job words the closed connection in its own way, so the expected text differs
            // per case.
            Assert.Equal(tcMessage, loVelmera.gcErrormessage);
        }

        // Transaction type NEW, the trades of new clients only (P2's cash trade and P1's F&O trade).
        [Fact]
        public void getClientBrokslabdtl_NewClients()
        {
            // Marks P2's trades and the FO trade as new. The totals become P2's 300 with
            // difference 1 plus FO's 5000 with trading slab 1 and difference 9, while P1's CASH
            // trades drop out: 5300, 0, 1, 10.
            Db.Exec(Turnover_Rows + Slab_Rows + "update tradebook set newclient = 'Y' where party_code = 'P2' or segment = 'FO';\n");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new brokerage.brokqry().getClientBrokslabdtl(1, "", 1, "", Start, End, "NEW", 1, "", "", "", loVelmera, 1, "", 1, "", 1, "", "");
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            Assert.Equal("CASH:P2:300:0:0:1,FO:P1:5000:0:1:9,TOTAL::5300:0:1:10", string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => r["segment"] + ":" + r["party_code"] + ":" + Convert.ToDecimal(r["turnover"]).ToString("0") + ":"
                + Convert.ToDecimal(r["deliveryslabbrok"]).ToString("0") + ":" + Convert.ToDecimal(r["tradingslabbrok"]).ToString("0") + ":" + Convert.ToDecimal(r["difference"]).ToString("0"))));
        }
    }
}
