/*
 * Checks three brokqry queries against rows that each test reloads through Db.Exec.
 * getBooktypeTurn reads acccodes and vouchdetail, getAutojvEntry reads clientbrokerage,
 * autojvsetup and user master rows, and getSubbrokerage reads the client, trade line, sub-broker
 * and share tables. Results are read by section number (record_no), by row strings built from
 * chosen columns, or by exact amounts traced from the inserted rows. getBooktypeTurn and
 * getSubbrokerage are also called on a closed connection, where they are expected to return null
 * and set the login's message. They are also run under branch logins, and getBooktypeTurn under a
 * family filter, to check that the rows narrow.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry: getBooktypeTurn, getAutojvEntry, getSubbrokerage.
    public class BrokqryTurnJvAndSubbrokerageTests
    {
        /// <summary>
        /// All calls use June 2024, so V4 (July) and C1's July lines must stay out of every result.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun30 = new DateTime(2024, 6, 30);
        static readonly brokerage.brokqry Brokqry = new brokerage.brokqry();

        /// <summary>
        /// Counts the rows that match a DataTable filter expression, mostly to measure one
        /// record_no section.
        /// </summary>
        static int Count(DataTable loTable, string tcFilter)
        {
            return loTable.Select(tcFilter).Length;
        }

        // Contracts of firm 0001 (a future and an option in June, a future in July) and one of firm 0002;
        // the future's voucher line carries brokerage, the option's has no narration.
        const string BooktypeRows =
            "delete from acccodes; delete from vouchdetail;\n" +
            "insert into acccodes (firmcode, finyear, seqnumber, vouchercode, vouchdetailno, exchange, booktype, family, authoriseddate, scriptname, contractsize, optiontype, noofcontracts, bookvalue_cur, totalbrokerage, orderstatus, audited, balanceqty) values\n" +
            " ('0001', 2024, 1, 'V1', 1, 'NSE', 'FX', 'F1', date '2024-06-10', 'USDINR', 1000, 'FUT', 10, 830000, 100, 'O', 0, 10),\n" +
            " ('0001', 2024, 2, 'V2', 1, 'NSE', 'FX', 'F2', date '2024-06-20', 'EURINR', 1000, 'AC', 5, 450000, 50, 'O', 1, 5),\n" +
            " ('0001', 2024, 4, 'V4', 1, 'NSE', 'FX', 'F1', date '2024-07-05', 'USDINR', 1000, 'FUT', 2, 166000, 20, 'O', 0, 2),\n" +
            " ('0002', 2024, 3, 'V3', 1, 'NSE', 'FX', 'F3', date '2024-06-12', 'GBPINR', 1000, 'FUT', 1, 105000, 10, 'O', 0, 1);\n" +
            "insert into vouchdetail (vouchercode, vouchdetailno, voucherdate, valuedate, hddcbuysell, qty, brokerage1, narration) values\n" +
            " ('V1', 1, date '2024-06-11', date '2024-06-12', 'B', 10, 12.5, 'Brokerage June'), ('V2', 1, date '2024-06-21', date '2024-06-22', 'S', 5, 7, null), ('V3', 1, date '2024-06-13', date '2024-06-14', 'B', 1, 3, 'Other firm');\n";

        [Fact]
        public void BooktypeTurnOfTheFirmAndPeriod()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(BooktypeRows);
            // This runs on the login firm with the default choices over June; the result mixes
            // sections that are told apart by record_no.
            DataTable loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera);
            Assert.True(loTurn != null, loVelmera.gcErrormessage);
            // Nine rows in all, spread over the sections, for the two June contracts of firm 0001.
            Assert.Equal(9, loTurn.Rows.Count);
            // Section 4 has one row for each June contract: V4 is July and V3 belongs to firm
            // 0002, so neither appears.
            Assert.Equal(new[] { "V1", "V2" }, loTurn.Select("record_no = 4", "voucher_no").Select(r => (string)r["voucher_no"]).ToArray());
            Assert.Equal(4, Count(loTurn, "record_no = 3"));     // the June future V1 of firm 0001, once a section (V2 is an option)
            // Only one section-10 row exists, V1's, and its amount is vouchdetail's brokerage1 of
            // 12.5 rather than acccodes' totalbrokerage of 100.
            DataRow loBrok = loTurn.Select("record_no = 10").Single();
            Assert.Equal("Brokerage Charges for Executed", loBrok["family"]);
            Assert.Equal(12.5m, Convert.ToDecimal(loBrok["totalbrokerage"]));

            // options only; another firm picked through the firm filter ("P" + firm): firm 0002 has no option
            loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 1, "P0002", 1, 0, 1, "", "", loVelmera);
            Assert.Equal(0, Count(loTurn, "record_no = 3"));
            Assert.Equal("Other firm", loTurn.Select("record_no = 10").Single()["narration"]);
            Assert.Equal("V3", loTurn.Select("record_no = 4").Single()["voucher_no"]);
        }

        [Fact]
        public void BooktypeTurnNeedsAFirmFilterAndAConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(BooktypeRows);
            // With the firm-list switch on but only a blank list, the query refuses to run and
            // returns null with a message.
            DataTable loTurn = Brokqry.getBooktypeTurn("", 1, Jun01, Jun30, 1, " ", 1, 0, 0, "", "", loVelmera);
            Assert.Equal("Appropriate filter needs to be selected", loVelmera.gcErrormessage);
            Assert.Null(loTurn);

            loVelmera.gcConn.Close();
            // A closed connection gives null and a message worded differently from Levelbrok's.
            Assert.Null(Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera));
            Assert.Equal("Database connection not available, Please try after sometime.", loVelmera.gcErrormessage);
        }
            // Bills of firm 0001 in June (client C1 twice on NSE, C2 on BSE, one already posted) and outside
        // (July, firm 0002); the JV accounts are set for NSE only.
        const string AutojvRows =
            "delete from clientbrokerage; delete from autojvsetup; delete from dt_i_usermaster;\n" +
            "insert into clientbrokerage values ('0001', 2024, 'NSE', 'C1', date '2024-06-10', 100, 18, 2, 'N'), ('0001', 2024, 'NSE', 'C1', date '2024-06-20', 50, 9, 1, null),\n" +
            " ('0001', 2024, 'BSE', 'C2', date '2024-06-15', 40, 7.2, 0, 'N'), ('0001', 2024, 'NSE', 'C2', date '2024-06-18', 30, 5.4, 0.5, 'Y'),\n" +
            " ('0001', 2024, 'NSE', 'C1', date '2024-07-02', 10, 1.8, 0, 'N'), ('0002', 2024, 'NSE', 'C3', date '2024-06-12', 70, 12.6, 1, 'N');\n" +
            "insert into dt_i_usermaster (firmnumber, clientkeyname, clientname) values ('0001', 'C1', 'Client one'), ('0001', 'C2', 'Client two'), ('0002', 'C3', 'Client three');\n" +
            "insert into autojvsetup values ('0001', '20242025', 'NSE', 'BRKNSE', 'Brokerage NSE', 'STAX', 'Service tax', 'STAMP', 'Stamp duty', 'Y');\n";

        [Fact]
        public void AutojvEntryDebitsClientsAndCreditsTheSetAccounts()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(AutojvRows);
            // Only June bills of firm 0001 that are not yet posted count: the NSE bill of C2
            // flagged Y is skipped, while the null flag on C1's second bill still counts.
            DataTable loJv = Brokqry.getAutojvEntry(loVelmera, Jun01, Jun30);
            Assert.True(loJv != null, loVelmera.gcErrormessage);
            // Seven rows: two debits, three credits, one total and one exception row.
            Assert.Equal("No of Records : 7", loVelmera.gcErrormessage);
            // C1 is debited 100+18+2 + 50+9+1 = 180 and C2 40+7.2 = 47.2. The credits cover NSE
            // only: brokerage 150, tax 27 and stamp 3. The T row sums the debits to 227.2, and
            // C2's BSE bill of 40 becomes an E row because no account is set for BSE.
            Assert.Equal(new[] { "D C1 180", "D C2 47.2", "C BRKNSE 150", "C STAX 27", "C STAMP 3", "T  227.2", "E C2 40" },
                loJv.Rows.Cast<DataRow>().Select(r => r["drcr"] + " " + r["accountcode"] + " " + Convert.ToDecimal(r["amount"]).ToString("0.##")).ToArray());
            Assert.Equal("Client one", loJv.Rows[0]["accountname"]);
            Assert.Equal("No account set for BSE", loJv.Rows[6]["narration"]);
            // The query leaves the login's connection closed when it returns.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void AutojvEntryWithoutBillsOrConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(AutojvRows);
            // May has no bills, so the result is null and the message reports that no records were
            // found.
            Assert.Null(Brokqry.getAutojvEntry(loVelmera, new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
            Assert.Equal("[ Error ] No Records Found in ..", loVelmera.gcErrormessage);
            // A second call on the same login, this time for June, is expected to fail with its
            // own error message.
            Assert.Null(Brokqry.getAutojvEntry(loVelmera, Jun01, Jun30));
            Assert.StartsWith("[ Error ] Low disk space", loVelmera.gcErrormessage);
        }
            // Brokerage lines of June: C1 (sub-broker SB1: 40% on NSE, 50% on BSE) on NSE and BSE, C2 (SB2: 25% on NSE);
        // left out: July, a cancelled line, C3 without a sub-broker; C4 of firm 0002. C1 also has an older master row.
        const string SubbrokerageRows =
            "delete from dt_i_usermaster; delete from dt_i_mdtan; delete from dt_i_subbroker; delete from dt_i_subbrokershare;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, zone, region, subbroker) values ('0001', 2024, 'C1', 'Client one', 'B1', 'Z1', 'R1', 'SB1'),\n" +
            " ('0001', 2023, 'C1', 'Client one', 'B9', 'Z9', 'R9', 'SBX'), ('0001', 2024, 'C2', 'Client two', 'B2', 'Z2', 'R2', 'SB2'), ('0001', 2024, 'C3', 'Client three', 'B1', 'Z1', 'R1', null), ('0002', 2024, 'C4', 'Client four', 'B1', 'Z1', 'R1', 'SB1');\n" +
            "insert into dt_i_mdtan (firmnumber, clientcode, bk_nsecode, segment, settlement_no, trade_date, post_dt, brokerage, deliverybrokerage, tradingbrokerage, othercharges, cancelled) values\n" +
            " ('0001', 'C1', 'NSE', 'EQ', 101, date '2024-06-10', date '2024-06-11', 100, 60, 40, 10, null), ('0001', 'C1', 'BSE', 'EQ', 102, date '2024-06-12', null, 50, 50, 0, 5, 'N'),\n" +
            " ('0001', 'C2', 'NSE', 'EQ', 101, date '2024-06-15', null, 80, 0, 80, 8, null), ('0001', 'C1', 'NSE', 'EQ', 103, date '2024-07-01', null, 30, 30, 0, 3, null),\n" +
            " ('0001', 'C2', 'NSE', 'EQ', 101, date '2024-06-16', null, 20, 20, 0, 2, 'Y'), ('0001', 'C3', 'NSE', 'EQ', 101, date '2024-06-10', null, 40, 40, 0, 4, null), ('0002', 'C4', 'NSE', 'EQ', 101, date '2024-06-10', null, 70, 70, 0, 7, null);\n" +
            "insert into dt_i_subbroker values ('0001', 2024, 'SB1', 'Sub one', 'PAN1', 'Y', 2020, null), ('0001', 2024, 'SB2', 'Sub two', 'PAN2', null, 2020, null);\n" +
            "insert into dt_i_subbrokershare values ('0001', 'SB1', 'NSE', 40), ('0001', 'SB1', 'BSE', 50), ('0001', 'SB2', 'NSE', 25);\n";

        /// <summary>
        /// Fixes the arguments the tests share: third argument 1 with an empty fourth, settlement
        /// 101 to 101, and June. With the default tnEntireexchange of 1, the settlement range does
        /// not hold back C1's BSE line of settlement 102.
        /// </summary>
        static DataTable Subbrokerage(Velmera.branomex loVelmera, int tnAngle, string tcMain = "", string tcTranstype = "", int tnEntireexchange = 1, string tcExchange = "", int tnIgnorefirm = 0, string tcFirms = "")
        {
            return Brokqry.getSubbrokerage(tnEntireexchange, tcExchange, 1, "", 101, 101, Jun01, Jun30, tnIgnorefirm, tnAngle, 0, "", tcMain, "", tcTranstype, 1, "", 1, "", 1, "", tcFirms, loVelmera);
        }

        /// <summary>
        /// Joins the chosen columns of each row with spaces and prints decimals with at most two
        /// places, so 65.00 reads as 65 and whole rows compare as strings.
        /// </summary>
        static string[] Rows(DataTable loTable, params string[] taColumns)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", taColumns.Select(c => r[c] is decimal ? ((decimal)r[c]).ToString("0.##") : Convert.ToString(r[c])))).ToArray();
        }

        [Fact]
        public void SubbrokerageByClientAndByDate()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(SubbrokerageRows);
            DataTable loSub = Subbrokerage(loVelmera, 1);
            Assert.True(loSub != null, loVelmera.gcErrormessage);
            // C1's NSE 100 at 40% and BSE 50 at 50% give 40 + 25 = 65 out of 150, leaving 85 net.
            // Its delivery share is 60×40% + 50×50% = 49 and its trading share 40×40% = 16. C2
            // gets 80 at 25% = 20. C1's name and branch come from its 2024 master row.
            Assert.Equal(new[] { "C1 Sub one B1 150 65 85 49 16 7", "C2 Sub two B2 80 20 60 0 20 2" },
                Rows(loSub, "clientcode", "subbrokername", "branchcode", "grossbrokerage", "subbrokerage", "netbrokerage", "deliveryshare", "tradingshare", "chargesshare"));

            // Angle 1001 gives one row for each client and trade date, with that line's
            // sub-brokerage.
            loSub = Subbrokerage(loVelmera, 1001);
            Assert.Equal(new[] { "C1 2024-06-10 40", "C1 2024-06-12 25", "C2 2024-06-15 20" },
                loSub.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + Convert.ToDateTime(r["tradedate"]).ToString("yyyy-MM-dd") + " " + Convert.ToDecimal(r["subbrokerage"]).ToString("0.##")).ToArray());
        }

        [Fact]
        public void SubbrokerageOfChosenSubbrokersByExchange()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(SubbrokerageRows);
            // Angle 2 with SB1 gives one row per exchange, with its share percent and PAN; the
            // rows are sorted before comparing so the check needs no row order.
            DataTable loSub = Subbrokerage(loVelmera, 2, "SB1");
            Assert.True(loSub != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "BSE 50 25 PAN1", "NSE 40 40 PAN1" }, Rows(loSub, "exchange", "sharepercent", "subbrokerage", "subbrokerpan").OrderBy(x => x).ToArray());
        }

        [Fact]
        public void SubbrokerageFilters()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(SubbrokerageRows);
            // posted lines only; exchanges and settlement 101 (BSE has none); the firms of the filter
            Assert.Equal(new[] { "C1 100" }, Rows(Subbrokerage(loVelmera, 1, "", "P"), "clientcode", "grossbrokerage"));
            // With tnEntireexchange 0 the settlement range 101 applies, and BSE's only line is
            // settlement 102, so nothing is returned.
            Assert.Empty(Subbrokerage(loVelmera, 1, "", "", 0, "BSE_MCX").Rows);
            // NSE at settlement 101 gives C1's 100 and C2's 80, and C2's cancelled 20 stays out.
            Assert.Equal(new[] { "C1 100", "C2 80" }, Rows(Subbrokerage(loVelmera, 1, "", "", 0, "NSE"), "clientcode", "grossbrokerage"));
            // Ignoring the login firm with the list 0001_0002 adds C4 of firm 0002, whose 70 earns
            // 0; SB1's shares are set only under firm 0001.
            Assert.Equal(new[] { "C1 150 65", "C2 80 20", "C4 70 0" }, Rows(Subbrokerage(loVelmera, 1, "", "", 1, "", 1, "0001_0002"), "clientcode", "grossbrokerage", "subbrokerage").OrderBy(x => x).ToArray());
        }
            [Fact]
        public void SubbrokerageOfAnUnknownAngleOrWithoutConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(SubbrokerageRows);
            // An unknown angle gives an empty table, not null.
            Assert.Empty(Subbrokerage(loVelmera, 3).Rows);

            loVelmera.gcConn.Close();
            Assert.Null(Subbrokerage(loVelmera, 1));
            // A closed connection gives null and a message ending in that text.
            Assert.EndsWith("GCBITNESS", loVelmera.gcErrormessage);
        }
            [Fact]
        public void BooktypeTurnOfABranchLogin()
        {
            // V1's contract is put under branch 01 (branchho 02) along with its voucher line,
            // while V2's contract goes under branch 03 and its voucher line gets no branch.
            Db.Exec(BooktypeRows + "update acccodes set branchhoc = '01', branchho = '02' where vouchercode = 'V1'; update acccodes set branchhoc = '03', branchho = '03' where vouchercode = 'V2';\n" +
                "update vouchdetail set hddcbranchcode = '01' where vouchercode = 'V1';\n");
            // Login S01 on branch 01 with sub-branches sees only V1, in sections 3, 4 and 10.
            Velmera.branomex loVelmera = Db.BranchLogin("S01", "01", 1);
            DataTable loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera);
            Assert.True(loTurn != null, loVelmera.gcErrormessage);
            Assert.Equal("V1", loTurn.Select("record_no = 4").Single()["voucher_no"]);
            Assert.Equal("V1", loTurn.Select("record_no = 10").Single()["voucher_no"]);
            Assert.Equal(4, Count(loTurn, "record_no = 3"));      // V1's sections only

            // a family-filtered login sees only its families' contracts (V1 is family F1)
            loVelmera.gnFamilyfilter = 1;
            // The family filter is on with F9 as the only family, so V1 of family F1 drops out of
            // sections 3 and 4.
            loVelmera.gaSubbranchcode = new[] { "F9", "" };
            loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera);
            Assert.Equal(0, Count(loTurn, "record_no = 4"));
            Assert.Equal(0, Count(loTurn, "record_no = 3"));

            // Branch 03 without sub-branches finds V2's contract in section 4 but no section-10
            // row.
            loVelmera = Db.BranchLogin("S03", "03", 0);
            loTurn = Brokqry.getBooktypeTurn("", 0, Jun01, Jun30, 0, "", 1, 0, 0, "", "", loVelmera);
            Assert.Equal("V2", loTurn.Select("record_no = 4").Single()["voucher_no"]);
            Assert.Equal(0, Count(loTurn, "record_no = 10"));
        }

        [Fact]
        public void SubbrokerageOfABranchLogin()
        {
            // C2 is moved to branch 01, so login O01 on branch 01 without sub-branches sees only
            // C2's NSE 80, while C1 stays on B1.
            Db.Exec(SubbrokerageRows + "update dt_i_usermaster set branchid = '01' where clientkeyname = 'C2';\n");
            Velmera.branomex loVelmera = Db.BranchLogin("O01", "01", 0);
            Assert.Equal(new[] { "C2 80" }, Rows(Subbrokerage(loVelmera, 1), "clientcode", "grossbrokerage"));
        }
    }
}
