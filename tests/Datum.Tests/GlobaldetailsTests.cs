using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // globalreports.globaldetails: getClientlisttable, getBillplusfinance, Portfolioposition.
    public class GlobaldetailsTests
    {
        static string[] Column(DataTable loTable, string tcColumn)
        {
            return loTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn]).Trim()).ToArray();
        }

        // Four clients of firm 0001 (CL2 inactive, CL3 without a year row in arremast), one of firm 0002,
        // their arremast rows of 2024 and three families (FAM3 without clients).
        static Velmera.branomex ClientSetup()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec("delete from dt_i_usermaster;\ndelete from arremast;\ndelete from familymaster;\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, clienttype, activeflag, opco) values " +
                "('0001', 202400, 'CL1', 'ONE', '01', 'FAM1', 'IND', 'Y', '0001'), ('0001', 202400, 'CL2', 'TWO', '01', 'FAM1', 'IND', 'N', '0001'), " +
                "('0001', 202400, 'CL3', 'THREE', '02', 'FAM2', 'IND', 'Y', '0001'), ('0001', 202400, 'CL4', 'FOUR', '02', 'FAM2', 'IND', 'Y', '0002'), " +
                "('0002', 202400, 'CL9', 'NINE', '01', 'FAM1', 'IND', 'Y', '0002');\n" +
                "insert into arremast (firmnumber, financialyear, cclientcode, choldername, cagentcode, cagentname, cbranchcode, cfamilyincl, cstatus) values " +
                "('0001', 2024, 'CL1', 'HOLDER ONE', 'AG1', 'AGENT ONE', '01', 1, 'A'), ('0001', 2024, 'CL2', null, 'AG1', 'AGENT ONE', '01', 0, 'A'), " +
                "('0001', 2024, 'CL4', null, null, null, '02', 0, 'A'), ('0001', 2023, 'CL3', null, 'AG2', 'AGENT TWO', '02', 1, 'A');\n" +
                "insert into familymaster (firmnumber, familycode, familyname) values ('0001', 'FAM1', 'FAMILY ONE'), ('0001', 'FAM2', 'FAMILY TWO'), ('0001', 'FAM3', 'FAMILY THREE'), ('0002', 'FAM9', 'OTHER')");
            return loVelmera;
        }

        static DataTable Clientlist(Velmera.branomex loVelmera, int tnAngle, string tcMainstring = "", string tcFirmFilter = "")
        {
            return new globalreports.globaldetails().getClientlisttable(tnAngle, 1, "", "", tcMainstring, "", "ORACLE", loVelmera, tcFirmFilter);
        }

        [Fact]
        public void ClientlistActiveInactiveAndFamilyIncluded()
        {
            Velmera.branomex loVelmera = ClientSetup();
            DataTable loRows = Clientlist(loVelmera, 18);
            Assert.Equal("Rows returned 1", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "CL1" }, Column(loRows, "CLIENTCODE"));
            Assert.Equal("AG1", Convert.ToString(loRows.Rows[0]["CAGENTCODE"]));
            Assert.Equal(new[] { "CL4" }, Column(Clientlist(loVelmera, 22), "CLIENTCODE"));
            Assert.Equal(new[] { "CL2" }, Column(Clientlist(loVelmera, 20), "CLIENTCODE"));
            // angle 5: active clients with a live year row, and every client with one
            Assert.Equal(new[] { "CL1", "CL2", "CL4" }, Column(Clientlist(loVelmera, 5), "CLIENTCODE"));
            // the caller's filter and the firm filter of several firms (OPCO)
            Assert.Equal(new[] { "CL1", "CL2" }, Column(Clientlist(loVelmera, 5, " and a.clientkeyname < 'CL3'"), "CLIENTCODE"));
            Assert.Equal(new[] { "CL4" }, Column(Clientlist(loVelmera, 22, "", "'0002?~0003'"), "CLIENTCODE"));
            // 5018: the firm's clients of any year, first column the family
            Assert.Equal(new[] { "FAM1", "FAM1", "FAM2", "FAM2" }, Column(Clientlist(loVelmera, 5018), "FAMILYCODE"));
        }

        [Fact]
        public void ClientlistFamiliesAndListTypes()
        {
            Velmera.branomex loVelmera = ClientSetup();
            DataTable loRows = Clientlist(loVelmera, 19);
            Assert.Equal(new[] { "FAM1", "FAM2" }, Column(loRows, "FAMILYCODE"));
            Assert.Equal(new[] { 3m, 2m }, loRows.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["NOOFCLIENTS"])).ToArray());
            Assert.Equal(new[] { "FAM1", "FAM2", "FAM3" }, Column(Clientlist(loVelmera, 21), "FAMILYCODE"));
            Assert.Equal(new[] { "FAM3" }, Column(Clientlist(loVelmera, 23), "FAMILYCODE"));
            // angle 4: clients without a year row, with an agent, with a holder, of an included family
            loRows = Clientlist(loVelmera, 4);
            Assert.Equal(new[] { "AGENT CL1", "AGENT CL2", "CLIENT CL3", "FAMILY CL1", "HOLDER CL1" },
                loRows.Rows.Cast<DataRow>().Select(r => r["LISTTYPE"] + " " + r["CLIENTCODE"]).OrderBy(x => x, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void ClientlistUnknownAngleBadFilterAndClosedConnection()
        {
            Velmera.branomex loVelmera = ClientSetup();
            Assert.Equal(0, Clientlist(loVelmera, 5019).Rows.Count);
            Assert.Equal("Rows returned 0", loVelmera.gcErrormessage);
            Assert.Null(Clientlist(loVelmera, 18, " and a.nosuchcolumn = 1"));
            Assert.StartsWith("Error Message: ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Null(Clientlist(loVelmera, 18));
            Assert.Equal("Please check DB Connection. Oracle DB Connection not established", loVelmera.gcErrormessage);
        }
    }
}
