/*
 * Checks what Velmera.branomex.Initconnection leaves in the session. A good head-office login
 * opens gcConn, fills the firm, year, branch, user and report-option fields, and records itself in
 * dt_loginprocess. Bad logins return an error code or null and put the reason in gcErrormessage.
 * The sub-branch test first writes branch-login, filter, client, branch and region rows, then
 * checks that the login turns them into parallel filter arrays.
 */
using System;
using System.Data;
using System.Diagnostics;
using Xunit;

namespace Datum.Tests
{
    public class InitconnectionTests
    {
        [Fact]
        public void HeadOfficeLogin_SetsSessionAndRecordsTheLogin()
        {
            // Emptying dt_loginprocess first is what lets Assert.Single show that this login wrote
            // exactly one row, tagged with the test process's own id.
            Db.Exec("delete from dt_loginprocess;\n");
            Velmera.branomex loVelmera = Db.Login();

            Assert.Equal(ConnectionState.Open, loVelmera.gcConn.State);
            Assert.Equal(new object[] { "0001", "20242025", 2024, "00", "00", "datum" },
                new object[] { loVelmera.gcFirmnumber, loVelmera.gcFinancialyear, loVelmera.gnFinancialyear, loVelmera.gcBranchid, loVelmera.gcBranchcode, loVelmera.gcUserid });
            Assert.Equal(new[] { "C", "N", "Y", "N", "N", "Y" },
                new[] { loVelmera.gcReportorder, loVelmera.gcIgnoredecimal, loVelmera.gcRunningbalance, loVelmera.gcGlobalonMarket, loVelmera.gcGlobalosonly, loVelmera.gcFinancialsorting });
            Assert.Equal("/var/tmp/datum/udump", loVelmera.gcOracledmpdir);
            Assert.Null(loVelmera.gaSubbranchho);
            DataTable loRows = Db.Query("select ospid, firmnumber, userkey from dt_loginprocess");
            Assert.Single(loRows.Rows);
            Assert.Equal(Process.GetCurrentProcess().Id, Convert.ToInt32(loRows.Rows[0]["ospid"]));
            Assert.Equal("0001datum", loRows.Rows[0]["firmnumber"] + "" + loRows.Rows[0]["userkey"]);
        }

        [Fact]
        public void LoginErrors_WrongPasswordLongFirmAndMissingBranchRow()
        {
            Db.Exec(Db.Login_Sql + "delete from dt_branchlogin;\n");

            // Each attempt gets a new branomex, so no state from a failed attempt reaches the next
            // one.
            Velmera.branomex loVelmera = new Velmera.branomex();
            // A wrong password and an over-long firm number both return LDERROR123, so only
            // gcErrormessage tells them apart.
            Assert.Equal("LDERROR123", loVelmera.Initconnection(Db.Source, Db.User, "wrong", Db.Firm, Db.Year, "", "", 1, new DateTime(2024, 6, 28), "", false, "127.0.0.1", 0));
            Assert.EndsWith("U004", loVelmera.gcErrormessage);

            loVelmera = new Velmera.branomex();
            // An eleven-character firm number is refused, while the four-character 0001 of the
            // first test is accepted.
            Assert.Equal("LDERROR123", loVelmera.Initconnection(Db.Source, Db.User, Db.Password, "00010000001", Db.Year, "", "", 1, new DateTime(2024, 6, 28), "", false, "127.0.0.1", 0));
            Assert.Equal("Invalid From Mumber 00010000001", loVelmera.gcErrormessage);

            loVelmera = new Velmera.branomex();
            // With dt_branchlogin emptied, this sub-branch login finds no setup row: it returns
            // null rather than the error code, and the connection it opened is closed again.
            Assert.Null(loVelmera.Initconnection(Db.Source, Db.User, Db.Password, Db.Firm, Db.Year, "", "", 1, new DateTime(2024, 6, 28), "C01", true, "127.0.0.1", 0));
            Assert.Equal("Login Error.Kindly check Branch Setup", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        [Fact]
        public void SubBranchFamilyLogin_FillsBranchClientRegionAndZoneFilters()
        {
            // Only datum's own filter codes FAM1 and FAM2 count. FAM3 belongs to another user, so
            // client CL3 drops out, and CL4's FAM1 row carries finyear 202300 instead of the
            // 202400 of the others.
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_i_usermaster;\ndelete from dt_branchmaster;\ndelete from dt_regionmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1'), ('0001', 'datum', 'FAM2'), ('0001', 'other', 'FAM3');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'CL1', '01', 'FAM1'), ('0001', 202400, 'CL2', '02', 'FAM2'), " +
                "('0001', 202400, 'CL3', '03', 'FAM3'), ('0001', 202300, 'CL4', '04', 'FAM1');\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST'), ('0001', '03', '01', 'SOUTH');\n" +
                "insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1'), ('0001', 'WEST', 'Z2'), ('0001', 'SOUTH', 'Z3');\n");

            Velmera.branomex loVelmera = Db.Login("C01", true);

            // gcBranchid keeps the C01 passed in, while gcBranchcode takes 01 from the
            // dt_branchlogin row, and the subhologin and familyfilter flags set there come back as
            // 1.
            Assert.Equal(new object[] { "C01", "01", 1, 1, 1, 1 },
                new object[] { loVelmera.gcBranchid, loVelmera.gcBranchcode, loVelmera.gnSubho, loVelmera.gnIndividuallogin, loVelmera.gnFamilyfilter, loVelmera.gnClientfilter });
            // The arrays run in parallel: FAM1 gives client CL1 in branch 01, region NORTH, zone
            // Z1, and FAM2 gives CL2 in branch 02, WEST, Z2. Each array ends with one empty
            // string, and branch 03 never appears because its only client was filtered out.
            Assert.Equal(new[] { "FAM1", "FAM2", "" }, loVelmera.gaSubbranchcode);
            Assert.Equal(new[] { "01", "02", "" }, loVelmera.gaSubbranchho);
            Assert.Equal(new[] { "CL1", "CL2", "" }, loVelmera.gaSubbranchclient);
            Assert.Equal(new[] { "NORTH", "WEST", "" }, loVelmera.gaRegionfilter);
            Assert.Equal(new[] { "Z1", "Z2", "" }, loVelmera.gaZonalfilter);
        }
    }
}
