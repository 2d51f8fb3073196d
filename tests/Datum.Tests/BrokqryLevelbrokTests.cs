/*
 * Checks brokqry.Levelbrok against fixed rows in levelclient, levelsubbroker and levelbrokerage,
 * which each test reloads through Db.Exec, so no test relies on an earlier one. Each call covers
 * June 2024 and varies the exchange, settlement range, grouping angle or login. The tests then
 * check the totals, the share of each sub-broker level and the net brokerage in the returned
 * table. A branch login and a closed connection are covered too, and getclientsubbrok is checked
 * to give the same client rows as Levelbrok's angle 1001.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry: Levelbrok (and getsubbrokerage's getclientsubbrok, which runs through it).
    public class BrokqryLevelbrokTests
    {
        /// <summary>
        /// Every call covers June 2024, so C1's July row of 1000 must never show up in a total.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun30 = new DateTime(2024, 6, 30);
        /// <summary>
        /// One instance serves all the tests, since each call gets its login and filters as
        /// arguments.
        /// </summary>
        static readonly brokerage.brokqry Brokqry = new brokerage.brokqry();

        // Clients of 2024 (C1 under sub-broker S1, C2 under S2, C3 without one; C4 of 2023), the sub-broker chain
        // S1 (10%) -> S2 (5%) -> S3 (2%), and brokerage in June (one row of C1 in July, one of firm 0002).
        const string LevelRows =
            "delete from levelclient; delete from levelsubbroker; delete from levelbrokerage;\n" +
            "insert into levelclient (firmnumber, financialyear, clientcode, clientname, branchid, subbrokercode) values ('0001', 2024, 'C1', 'Client one', '01', 'S1'), ('0001', 2024, 'C2', 'Client two', '01', 'S2'), ('0001', 2024, 'C3', 'Client three', '02', null), ('0001', 2023, 'C4', 'Old client', '01', 'S1');\n" +
            "insert into levelsubbroker (firmnumber, financialyear, branchid, subbrokercode, subbrokername, parentcode, sharepercent) values ('0001', 2024, '01', 'S1', 'Sub one', 'S2', 10), ('0001', 2024, '01', 'S2', 'Sub two', 'S3', 5), ('0001', 2024, '01', 'S3', 'Sub three', null, 2);\n" +
            "insert into levelbrokerage (firmnumber, exchange, booktype, settlementno, tradedate, clientcode, branchid, instrumenttype, deliverybrokerage, tradingbrokerage) values\n" +
            " ('0001', 'NSE', 'N', 100, date '2024-06-10', 'C1', '01', 'EQ', 100, 50), ('0001', 'BSE', 'N', 101, date '2024-06-11', 'C1', '01', 'EQ', 20, 0),\n" +
            " ('0001', 'NSE', 'N', 100, date '2024-06-12', 'C2', '01', 'EQ', 200, 0), ('0001', 'NSE', 'N', 100, date '2024-06-13', 'C3', '02', 'EQ', 300, 0),\n" +
            " ('0001', 'NSE', 'N', 100, date '2024-07-10', 'C1', '01', 'EQ', 1000, 0), ('0002', 'NSE', 'N', 100, date '2024-06-10', 'C1', '01', 'EQ', 7, 0);\n";

        /// <summary>
        /// Converts a numeric cell to decimal so the assertions compare exact values such as 141.1.
        /// </summary>
        static decimal Dec(DataRow loRow, string tcColumn)
        {
            return Convert.ToDecimal(loRow[tcColumn]);
        }

        [Fact]
        public void LevelbrokSharesOfEachSubbrokerLevelByClient()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(LevelRows);
            // the sub-broker clients' selection (1001): one row a client that has a sub-broker
            DataTable loLevels = Brokqry.Levelbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 1001, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera);
            // A null table means the call failed, and the login's error message becomes the
            // assertion text.
            Assert.True(loLevels != null, loVelmera.gcErrormessage);
            // C3 has no sub-broker and C4 belongs to 2023, so only C1 and C2 are listed, in that
            // order.
            Assert.Equal(new[] { "C1", "C2" }, loLevels.Rows.Cast<DataRow>().Select(r => (string)r["groupcode"]).ToArray());
            DataRow loC1 = loLevels.Rows[0];
            // C1's June rows of firm 0001 are 100 + 50 on NSE plus 20 on BSE, giving 170; firm
            // 0002's 7 and July's 1000 are left out.
            Assert.Equal(170m, Dec(loC1, "totalbrokerage"));
            // Shares climb the parentcode chain from the client's own sub-broker: S1 takes 10% of
            // 170 = 17, S2 takes 5% = 8.5 and S3 takes 2% = 3.4.
            Assert.Equal(17m, Dec(loC1, "level1share"));
            Assert.Equal(8.5m, Dec(loC1, "level2share"));
            Assert.Equal(3.4m, Dec(loC1, "level3share"));
            // Net is the total less every level: 170 - 17 - 8.5 - 3.4 = 141.1.
            Assert.Equal(141.1m, Dec(loC1, "netbrokerage"));
            // C2 starts at S2, so level 1 is S2's 5% of 200 and level 2 is S3's 2% = 4; the chain
            // ends at S3, so level 3 is 0.
            Assert.Equal(4m, Dec(loLevels.Rows[1], "level2share"));
            Assert.Equal(0m, Dec(loLevels.Rows[1], "level3share"));
        }

        [Fact]
        public void LevelbrokByBranchWithExchangeAndSettlementFilters()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(LevelRows);
            // angle 1: a row a branch, every client (C3 has no sub-broker: the firm keeps all of it)
            DataTable loLevels = Brokqry.Levelbrok(1, "NSE", 0, "", 0, 0, Jun01, Jun30, 0, 1, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera);
            Assert.True(loLevels != null, loVelmera.gcErrormessage);
            // Branches are found by filter rather than by row position, so the checks do not
            // depend on row order.
            DataRow lo01 = loLevels.Select("groupcode = '01'").Single(), lo02 = loLevels.Select("groupcode = '02'").Single();
            // With NSE only, branch 01 has C1's 100 + 50 plus C2's 200 = 350, and C1's BSE 20 is
            // excluded.
            Assert.Equal(350m, Dec(lo01, "totalbrokerage"));
            Assert.Equal(2, Convert.ToInt32(lo01["clients"]));
            // C3 has no sub-broker, so all of its 300 stays as net brokerage.
            Assert.Equal(300m, Dec(lo02, "netbrokerage"));

            // one exchange's settlement 101: only C1's BSE row
            loLevels = Brokqry.Levelbrok(0, "BSE", 1, "N", 101, 101, Jun01, Jun30, 0, 1, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera);
            // BSE settlement 101 to 101 matches only C1's 20, so exactly one row comes back.
            Assert.Equal(20m, Dec(loLevels.Rows.Cast<DataRow>().Single(), "totalbrokerage"));

            // a closed connection: the message, no table
            loVelmera.gcConn.Close();
            // The message is cleared first so that the check below sees only what this call sets.
            loVelmera.gcErrormessage = "";
            Assert.Null(Brokqry.Levelbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 1, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera));
            Assert.Equal("Connection is not open. Please login again.", loVelmera.gcErrormessage);
        }

        [Fact]
        public void LevelbrokOfABranchLogin()
        {
            Db.Exec(LevelRows);
            // branch 01 with its sub-branch 02, then branch 01 alone
            Velmera.branomex loVelmera = Db.BranchLogin("C01", "01", 1);
            DataTable loLevels = Brokqry.Levelbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 1, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera);
            Assert.True(loLevels != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "01", "02" }, loLevels.Rows.Cast<DataRow>().Select(r => (string)r["groupcode"]).ToArray());
            // With 0 only branch 01 is taken: C1's 170 plus C2's 200 = 370, and C3's branch 02
            // drops out.
            loVelmera = Db.BranchLogin("C01", "01", 0);
            loLevels = Brokqry.Levelbrok(1, "", 0, "", 0, 0, Jun01, Jun30, 0, 1, 0, "", "", "", "N", 1, "", 1, "", 1, "", "", loVelmera);
            Assert.Equal(370m, Dec(loLevels.Rows.Cast<DataRow>().Single(), "totalbrokerage"));
        }

        [Fact]
        public void GetclientsubbrokRunsThroughLevelbrok()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(LevelRows);
            // This is angle 1 over all clients for June; success is signalled by the message OK,
            // which is checked below.
            DataTable loBrok = new getsubbrokerage.getbrokerage().getclientsubbrok(loVelmera, new AldeRia.branomex(), 1, "", Jun01, Jun30, 0, "N", "", 1, "");
            Assert.True(loBrok != null, loVelmera.gcErrormessage);
            Assert.Equal("OK", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1", "C2" }, loBrok.Rows.Cast<DataRow>().Select(r => (string)r["groupcode"]).ToArray());

            // one client (C2, found in the client list): only its row
            Db.Exec("delete from clientmst; insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cststatus) values ('0001', 2024, 'C2', 'Client two', 'A')");
            // A new login is taken after clientmst is reloaded, and the call passes 0 with C2 to
            // pick that one client.
            loVelmera = Db.Login();
            loBrok = new getsubbrokerage.getbrokerage().getclientsubbrok(loVelmera, new AldeRia.branomex(), 0, "C2", Jun01, Jun30, 0, "N", "", 1, "");
            Assert.True(loBrok != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C2" }, loBrok.Rows.Cast<DataRow>().Select(r => (string)r["groupcode"]).ToArray());
        }
    }
}
