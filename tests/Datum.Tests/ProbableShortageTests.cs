/*
 * Seeds two NSE N settlements, a client master, scrips, obligations and physical and demat
 * deliveries, with the company's mail template passed in, then runs ProbableShortagedeliveries for
 * settlement 101. The tests check each row's short, net-short and pending quantities, its status
 * and its mail text, under different filters and logins. Setup deletes before inserting, so it can
 * be called again within a test to change only the template. Every call takes a new login because
 * the connection is expected to be closed after it.
 */
using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.ProbableShortagedeliveries: obligations of settlement NSE/N/101 less what came in
    // against them, pending deliveries included.
    public class ProbableShortageTests
    {
        /// <summary>
        /// Passed as both date arguments of every call.
        /// </summary>
        static readonly DateTime Jun28 = new DateTime(2024, 6, 28);

        // C1 (branch 01, mail) owes 100 SCR1: 20 physical in, 10 physical pending, 30 demat in -> 40 short; C1's 30 SCR3
        // came in demat -> covered. C2 (branch 03, no mail) owes 50 SCR2, 10 delivered, 15 demat pending -> 25 short.
        static void Setup(string tcTemplate)
        {
            // tcTemplate is spliced into the SQL unquoted, so callers pass either the word null or
            // a quoted literal. Settlement 102 is seeded too, but the record filter in Run keeps
            // only 101. Only C1 has an e-mail address.
            Db.Exec("delete from settlementmaster where firmnumber = '0001';\ndelete from shortageaffixformat where firmnumber = '0001';\ndelete from companydetails where firmnumber = '0001';\n" +
                "delete from dt_i_usermaster where clientkeyname in ('C1', 'C2');\ndelete from clientdelivery;\ndelete from physicaldelivery;\ndelete from dematdelivery;\ndelete from scripmst where scripcode like 'SCR_';\ndelete from notionaldemat;\n" +
                "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag, payindate, payoutdate) values " +
                "('0001', 2024, 'NSE', 'N', 101, 'CM', 0, date '2024-06-26', date '2024-06-27'), ('0001', 2024, 'NSE', 'N', 102, 'CM', 0, date '2024-06-27', date '2024-06-28');\n" +
                "insert into shortageaffixformat (firmnumber, affixformat) values ('0001', 'AF1');\n" +
                "insert into companydetails (firmnumber, financialyear, companyname, mailformat, mailtemplate, bulktransferdefaultformat) values ('0001', '20242025', 'Firm One', 1, " + tcTemplate + ", 5);\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, clientname, email, activeflag) values ('0001', 2024, 'C1', '01', 'Client One', 'c1@firm.in', 'Y'), ('0001', 2024, 'C2', '03', 'Client Two', null, 'Y');\n" +
                "insert into scripmst (exchangecode, scripcode, scripname, active) values ('NSE', 'SCR1', 'Scrip One', 'Y'), ('NSE', 'SCR2', 'Scrip Two', 'Y'), ('NSE', 'SCR3', 'Scrip Three', 'Y');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, branchcode, obligationqty, deliveredqty) values " +
                "('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR1', 'INE001', '01', 100, 0), ('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR3', 'INE003', '01', 30, 0), ('0001', 2024, 'NSE', 'N', 101, 'C2', 'SCR2', 'INE002', '03', 50, 10);\n" +
                "insert into physicaldelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status) values " +
                "('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR1', 'INE001', 20, date '2024-06-25', 'A'), ('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR1', 'INE001', 10, null, 'P');\n" +
                "insert into dematdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status, dpid) values " +
                "('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR1', 'INE001', 30, date '2024-06-26', 'A', 'IN300001'), ('0001', 2024, 'NSE', 'N', 101, 'C1', 'SCR3', 'INE003', 30, date '2024-06-26', 'A', 'IN300001'), " +
                "('0001', 2024, 'NSE', 'N', 101, 'C2', 'SCR2', 'INE002', 15, null, 'P', null)");
        }

        static DataTable Run(Velmera.branomex loVelmera, string tcNodelfilter, string tcPhysicalfilter)
        {
            // Exchange NSE, book N, settlement 101 and the record filter are fixed; the
            // no-delivery filter (alias a) and the unaliased physical filter come from each test.
            return new Shortage.Shortdelivery().ProbableShortagedeliveries(1, 0, "", "", "", "NSE", "N", 101, tcNodelfilter, tcPhysicalfilter, " and exchange = 'NSE'",
                loVelmera, " and a.recordno in (101)", new AldeRia.branomex(), Jun28, Jun28);
        }

        [Fact]
        public void ProbableShortagedeliveriesListsWhatStaysShortWithItsMailText()
        {
            Setup("null");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = Run(loVelmera, " and a.exchange = 'NSE'", " and exchange = 'NSE'");
            // SCR3 is absent because its obligation of 30 was fully met by the accepted demat 30.
            Assert.Equal(new[] { "C1", "C2" }, Db.Column(loRows, "clientcode"));
            Assert.Equal(new[] { "SCR1", "SCR2" }, Db.Column(loRows, "scripcode"));
            // C1/SCR1: 100 - 20 physical - 30 demat = 50 net short, less 10 pending, gives -40.
            // C2/SCR2: 50 - 10 delivered = 40 net short, less 15 pending, gives -25; the short
            // quantity is stored negative.
            Assert.Equal(new[] { "-40", "-25" }, Db.Column(loRows, "shortqty"));
            Assert.Equal(new[] { "50", "40" }, Db.Column(loRows, "netshortqty"));
            Assert.Equal(new[] { "10", "15" }, Db.Column(loRows, "pendingqty"));
            Assert.Equal(new[] { "PROBABLE SHORT", "PROBABLE SHORT" }, Db.Column(loRows, "shortagestatus"));
            // Without a firm template, a default text is built from the row; only C1, which has an
            // e-mail address, gets it.
            Assert.Equal("Client Code : C1.csvShortage Criteria : Probable Shortage.csvExchange : NSE .csvBook Type : N .csvSettlement : 101.csvScrip : Scrip One.csvShort Quantity : 40.csv",
                loRows.Rows[0]["mailtemplate"]);
            // C2 has no e-mail address, so its mail template is DBNull.
            Assert.Equal(DBNull.Value, loRows.Rows[1]["mailtemplate"]);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // The firm's own template, filled from the row; a filter that leaves nothing; an empty physical filter.
            Setup("'#EXCHANGE#/#BOOKTYPE#/#SETTLEMENT# #OPENING# short #BILLDATE#'");
            loVelmera = Db.Login();
            // The firm's placeholders are replaced with values from the first row, as the expected
            // string shows.
            Assert.Equal("NSE/N/101 Scrip One short -40", Run(loVelmera, " and 1 = 1", " and 1 = 1").Rows[0]["mailtemplate"]);
            loVelmera = Db.Login();
            // A BSE no-delivery filter matches none of the NSE obligations, so the method returns
            // null with a no-records message.
            Assert.Null(Run(loVelmera, " and a.exchange = 'BSE'", " and 1 = 1"));
            Assert.Equal("OLD: No Records found", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // An empty physical filter is rejected with its own message before any rows are
            // returned.
            Assert.Null(Run(loVelmera, " and 1 = 1", ""));
            Assert.Equal("OLD: Select Atleast 1 member in Physical Filter", loVelmera.gcErrormessage);
        }

        // A branch login (branch 03) sees only its branch's clients: the client, physical and demat filters of the branch;
        // a sub-HO login of branch 01 (with its sub-branch 02) sees the clients of 01 and 02.
        [Fact]
        public void ProbableShortagedeliveriesOfABranchLogin()
        {
            Setup("null");
            // The branch login reports branch 03 as gcBranchcode, which is what limits the rows.
            Velmera.branomex loVelmera = Db.BranchLogin("103", "03", 0);
            Assert.Equal("03", loVelmera.gcBranchcode);
            DataTable loRows = Run(loVelmera, " and 1 = 1", " and 1 = 1");
            Assert.Equal(new[] { "C2" }, Db.Column(loRows, "clientcode"));
            // Only C2 is left, with the same -25 as in the firm-wide run.
            Assert.Equal(new[] { "-25" }, Db.Column(loRows, "shortqty"));
            loVelmera = Db.BranchLogin("101", "01", 1);
            // C1 in branch 01 is listed and C2 in branch 03 is not.
            Assert.Equal(new[] { "C1" }, Db.Column(Run(loVelmera, " and 1 = 1", " and 1 = 1"), "clientcode"));
        }
    }
}
