/*
 * Exercises the Brisalio master lookups, getExchdetails and getActiveclientcode against seeded
 * tables, checking both the returned DataTable and the status text left in the login's
 * gcErrormessage. Each test first loads fixture rows from SQL text, then builds a login object
 * through SubBranchLogin or HeadOfficeLogin. The sub-branch login limits results to branches 01
 * and 02 and their regions and zones, while the head-office login starts from an emptied
 * dt_branchlogin. Values flattens one column into a sorted, comma-joined string so assertions
 * ignore row order. Failure paths are driven by closing the login's connection or by filters that
 * match nothing, and each expects a null table plus a message.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal jobs: the Brisalio masters (src/Velrevel/Brisalioexternal.Masters.cs),
    // getExchdetails and getActiveclientcode.
    public class BrisalioMastersTests
    {
        /// <summary>
        /// A single static instance is shared by every test; each call is handed the login object
        /// explicitly rather than reading it from the instance.
        /// </summary>
        static readonly Velrevel.Brisalioexternal Brisalio = new Velrevel.Brisalioexternal();

        /// <summary>
        /// Deletes and refills five master tables; Z3 is inserted inactive ('N') and branch B4 with
        /// dealer 04 belongs to year 2023, while the other branches are 2024, so tests can see
        /// which rows the year filter drops.
        /// </summary>
        const string Masters =
            "delete from zonalmaster; delete from regionmaster; delete from branchmaster; delete from branchdistmap; delete from distributormaster;\n" +
            "insert into zonalmaster (acode, aname, cactive) values ('Z2', 'Zone two', 'Y'), ('Z1', 'Zone one', 'Y'), ('Z3', 'Zone three', 'N');\n" +
            "insert into regionmaster (rcode, rname, cactive) values ('WEST', 'West', 'Y'), ('NORTH', 'North', 'Y'), ('SOUTH', 'South', 'Y');\n" +
            "insert into branchmaster (brnid, branch_code, branch_name, branch_acronym, region_code, fmcode, yearcode, cpbasic) values ('B1', '01', 'Branch one', 'BO', 'NORTH', '0001', 2024, 10),\n" +
            " ('B2', '02', 'Branch two', 'BT', 'WEST', '0001', 2024, 20), ('B3', '03', 'Branch three', 'BX', 'WEST', '0001', 2024, 30), ('B4', '04', 'Branch old', 'BY', 'WEST', '0001', 2023, 40);\n" +
            "insert into distributormaster values ('01', 'Dealer one', 'Y'), ('02', 'Dealer two', 'Y'), ('03', 'Dealer three', 'Y'), ('04', 'Dealer old', 'Y');\n" +
            "insert into branchdistmap values ('B1', '01', 'Dealer one', 'S1', 'D1', 'Y'), ('B2', '02', 'Dealer two', 'S2', 'D2', 'Y'), ('B3', '03', 'Dealer three', 'S3', 'D3', 'Y'), ('B4', '04', 'Dealer old', 'S4', 'D4', 'Y');\n";

        // A sub-branch login "O01": branches 01 and 02, regions NORTH and WEST, zones Z1 and Z2 (as in InitconnectionTests).
        static Velmera.branomex SubBranchLogin()
        {
            // Seeds one branch login for firm 0001 with subhologin set to 1, two family filter
            // codes, two clients on branches 01 and 02, and the branch-to-region and
            // region-to-zone rows that give NORTH to Z1 and WEST to Z2.
            Db.Exec("delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_i_usermaster;\ndelete from dt_branchmaster;\ndelete from dt_regionmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1'), ('0001', 'datum', 'FAM2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'CL1', '01', 'FAM1'), ('0001', 202400, 'CL2', '02', 'FAM2');\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '01', 'WEST');\n" +
                "insert into dt_regionmaster (firmnumber, region, zone) values ('0001', 'NORTH', 'Z1'), ('0001', 'WEST', 'Z2');\n");
            Velmera.branomex loVelmera = Db.Login("O01", true);
            // The sub-branch list ends with an empty entry, so it reads { "01", "02", "" }; later
            // tests rely on exactly these two branches.
            Assert.Equal(new[] { "01", "02", "" }, loVelmera.gaSubbranchho);
            return loVelmera;
        }

        static Velmera.branomex HeadOfficeLogin()
        {
            // With no dt_branchlogin rows left, the returned login carries no sub-branch
            // restriction.
            Db.Exec("delete from dt_branchlogin;");
            return Db.Login();
        }

        static string Values(DataTable loData, string tcColumn)
        {
            // Converts each cell with Convert.ToString and sorts before joining, so rows Z2 then
            // Z1 give "Z1,Z2" whatever order the query used.
            return string.Join(",", loData.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn])).OrderBy(s => s));
        }

        /// <summary>
        /// A failed lookup is expected to return null, leave a message starting with tcStart and
        /// leave the connection closed.
        /// </summary>
        static void AssertError(DataTable loData, Velmera.branomex loVelmera, string tcStart)
        {
            Assert.Null(loData);
            Assert.StartsWith(tcStart, loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A sub-branch login sees its own zones; a head-office login sees every zone.
        [Fact]
        public void getZonalmaster_SubBranchZones_HeadOfficeError()
        {
            Db.Exec(Masters);
            Velmera.branomex loVelmera = SubBranchLogin();
            DataTable loData = Brisalio.getZonalmaster(1, 1, "", "ACODE", "", loVelmera);
            Assert.Equal("Z1,Z2", Values(loData, "REF_CODE"));
            // Z2 was inserted before Z1, yet Z1 comes first, so passing "ACODE" orders the result
            // by zone code.
            Assert.Equal("Zone one", loData.Rows[0]["REF_DESC"]);
            Assert.Equal("Record count = 2", loVelmera.gcErrormessage);

            // Setting gnSubho to 0 makes the lookup use the single gcZonalcode instead of the
            // sub-branch zone list; Z3 is still returned although it was inserted with cactive
            // 'N'.
            loVelmera.gnSubho = 0;
            loVelmera.gcZonalcode = "Z3";
            Assert.Equal("Z3", Values(Brisalio.getZonalmaster(1, 1, "", "ACODE", "", loVelmera), "REF_CODE"));

            loVelmera.gnSubho = 1;
            // A zone list holding only Z9 and an empty entry matches no row, so the call fails
            // with "Data not found".
            loVelmera.gaZonalfilter = new[] { "Z9", "" };
            AssertError(Brisalio.getZonalmaster(1, 1, "", "ACODE", "", loVelmera), loVelmera, "Data not found");
            // The first failure closed the connection, so repeating the same call now fails
            // earlier, with the closed-connection message.
            AssertError(Brisalio.getZonalmaster(1, 1, "", "ACODE", "", loVelmera), loVelmera, "Connection state is close, pls try again");

            loVelmera = HeadOfficeLogin();
            // The head-office login sees all three zones, the inactive Z3 included.
            Assert.Equal("Z1,Z2,Z3", Values(Brisalio.getZonalmaster(1, 1, "", "ACODE", "", loVelmera), "REF_CODE"));
        }

        [Fact]
        public void getRegionmaster_SubBranchRegions_HeadOfficeError()
        {
            Db.Exec(Masters);
            Velmera.branomex loVelmera = SubBranchLogin();
            DataTable loData = Brisalio.getRegionmaster(1, 1, "", "RCODE", "", loVelmera);
            Assert.Equal("NORTH,WEST", Values(loData, "REF_CODE"));
            Assert.Equal("Record count = 2", loVelmera.gcErrormessage);
            loVelmera.gnSubho = 0;
            loVelmera.gcRegioncode = "SOUTH";
            // As with zones, gnSubho 0 narrows the result to gcRegioncode alone, here SOUTH, which
            // neither sub-branch maps to.
            Assert.Equal("SOUTH", Values(Brisalio.getRegionmaster(1, 1, "", "RCODE", "", loVelmera), "REF_CODE"));

            loVelmera = HeadOfficeLogin();
            Assert.Equal("NORTH,SOUTH,WEST", Values(Brisalio.getRegionmaster(1, 1, "", "RCODE", "", loVelmera), "REF_CODE"));
        }

        // Dealers of the login's firm and year; a sub-branch login only its own branches' dealers.
        [Fact]
        public void getDealermaster_FirmYearAndSubBranchDealers()
        {
            Db.Exec(Masters);
            Velmera.branomex loVelmera = HeadOfficeLogin();
            DataTable loData = Brisalio.getDealermaster(1, 1, "", "", "", loVelmera);
            // Dealer 04 is missing because its branch B4 has yearcode 2023, while the login's year
            // matches the 2024 branches.
            Assert.Equal("01,02,03", Values(loData, "DISTCODE"));
            Assert.Equal("S1", loData.Rows[0]["SAPCODE"]);
            Assert.Equal("Record count = 3", loVelmera.gcErrormessage);

            loVelmera = SubBranchLogin();
            // Only dealers mapped to branches B1 and B2, whose codes 01 and 02 are the login's
            // sub-branches, remain.
            Assert.Equal("01,02", Values(Brisalio.getDealermaster(1, 1, "", "", "", loVelmera), "DISTCODE"));
            Assert.Equal("Record count = 2", loVelmera.gcErrormessage);
        }

        // Every branch with its acronym as Branch_code, its region's name and its status.
        [Fact]
        public void getBranchmaster_MalformedSqlGivesItsErrorPath()
        {
            // Copies rcode and rname into region_code and region_name so those columns carry the
            // same values as the codes and names seeded by Masters.
            Db.Exec(Masters + "update regionmaster set region_code = rcode, region_name = rname;");
            Velmera.branomex loVelmera = HeadOfficeLogin();
            DataTable loData = Brisalio.getBranchmaster(1, 1, "", "", "", "", loVelmera);
            Assert.Equal("B1,B2,B3,B4", Values(loData, "REF_CODE"));
            // Pulls BRANCH_CODE, ACNAME and REGNAME for branch B1; its acronym BO comes back as
            // BRANCH_CODE.
            Assert.Equal("BO North JUNIOR_MANAGER", string.Join(" ", loData.Select("REF_CODE = 'B1'")[0]["BRANCH_CODE"], loData.Select("REF_CODE = 'B1'")[0]["ACNAME"], loData.Select("REF_CODE = 'B1'")[0]["REGNAME"]));
            Assert.Equal("Record count = 4", loVelmera.gcErrormessage);
        }

        [Fact]
        public void getExchdetails_AllExchangesInOrder()
        {
            // BSE CM has a null active flag and the rows are inserted out of order.
            Db.Exec("delete from awmexchange;\ninsert into awmexchange values ('NSE', 'National', 'FO', 'Y'), ('BSE', 'Bombay', 'CM', null), ('NSE', 'National', 'CM', 'Y');");
            Velmera.branomex loVelmera = HeadOfficeLogin();
            DataTable loData = Brisalio.getExchdetails(1, loVelmera);
            // Rows come back ordered by exchange then segment, and the null active flag from the
            // fixture is reported as "N".
            Assert.Equal(new[] { "BSE CM N", "NSE CM Y", "NSE FO Y" },
                loData.Rows.Cast<DataRow>().Select(r => r["EXCHANGECODE"] + " " + r["SEGMENT"] + " " + r["ACTIVE"]).ToArray());
            Assert.Equal("DataTable Row Count :3", loVelmera.gcErrormessage);

            // Closing the connection forces the not-available path, which returns null instead of
            // throwing.
            loVelmera.gcConn.Close();
            Assert.Null(Brisalio.getExchdetails(1, loVelmera));
            Assert.Equal("Database Connection is not available ", loVelmera.gcErrormessage);
        }

        // Active clients (status A, account opened, holding stock) with their active segments, filtered by branch, region and zone.
        [Fact]
        public void getActiveclientcode_ActiveHoldingClients_Filters()
        {
            // C3 has status C, C4 holds zero quantity and C5 has no open date, so only C1 and C2
            // qualify; C1's NSEFO segment is marked 'N'.
            Db.Exec("delete from awmclient; delete from awmbranch; delete from awmregioncode; delete from awmclientsegment; delete from client_others; delete from multiclisubsmapping;\n" +
                "insert into awmclient values ('C1', 'Client one', 'B1', 'A', date '2020-01-01'), ('C2', 'Client two', 'B2', 'A', date '2021-01-01'),\n" +
                " ('C3', 'Closed', 'B1', 'C', date '2020-01-01'), ('C4', 'No holding', 'B1', 'A', date '2020-01-01'), ('C5', 'Not opened', 'B1', 'A', null);\n" +
                "insert into awmbranch values ('B1', 'Branch one', 'R1'), ('B2', 'Branch two', 'R2');\n" +
                "insert into awmregioncode values ('R1', 'North', 'Z1'), ('R2', 'West', 'Z2');\n" +
                "insert into awmclientsegment values ('C1', 'NSECM', 'Y', date '2020-02-01'), ('C1', 'BSECM', 'Y', date '2020-03-01'), ('C1', 'NSEFO', 'N', date '2020-04-01'), ('C2', 'MCX', 'Y', date '2021-02-01');\n" +
                "insert into client_others values ('C1', 10), ('C1', 5), ('C3', 10), ('C5', 10), ('C4', 0);\n" +
                "insert into multiclisubsmapping values ('C2', 7);");
            Velmera.branomex loVelmera = HeadOfficeLogin();
            DataTable loData = Brisalio.getActiveclientcode(1, loVelmera, 1, "", 1, "", 1, "");
            Assert.True(loData != null, loVelmera.gcErrormessage);
            // C1 holds 10 + 5 = 15 across two client_others rows and has two active segments,
            // NSECM and BSECM, with the later date 2020-03-01 as its cash date; C2's 7 comes from
            // multiclisubsmapping and its single MCX segment supplies the commodity date
            // 2021-02-01.
            Assert.Equal(new[] { "C1 B1 Z1 2020-03-01 - 2 15", "C2 B2 Z2 - 2021-02-01 1 7" },
                loData.Rows.Cast<DataRow>().OrderBy(r => r["CLIENTCODE"]).Select(r => r["CLIENTCODE"] + " " + r["BRANCHCODE"] + " " + r["ZONECODE"] + " " +
                    (r["CASHACTIVEDATE"] is DBNull ? "-" : ((DateTime)r["CASHACTIVEDATE"]).ToString("yyyy-MM-dd")) + " " +
                    (r["COMMACTIVEDATE"] is DBNull ? "-" : ((DateTime)r["COMMACTIVEDATE"]).ToString("yyyy-MM-dd")) + " " +
                    Convert.ToInt32(r["ACTIVESEGMENTS"]) + " " + Convert.ToInt32(r["HOLDINGQTY"])).ToArray());
            Assert.Equal("Number of Active Clients : 2", loVelmera.gcErrormessage);

            // A flag of 1 ignores its code, while 0 applies it: here only region R2 is filtered,
            // leaving C2.
            Assert.Equal("C2", Values(Brisalio.getActiveclientcode(1, loVelmera, 1, "", 0, "R2", 1, ""), "CLIENTCODE"));
            Assert.Equal("C1", Values(Brisalio.getActiveclientcode(1, loVelmera, 0, "B1", 1, "", 0, "Z1"), "CLIENTCODE"));
            // An unknown branch gives an empty table, not null, and the count message reports 0.
            Assert.Empty(Brisalio.getActiveclientcode(1, loVelmera, 0, "B9", 1, "", 1, "").Rows);
            Assert.Equal("Number of Active Clients : 0", loVelmera.gcErrormessage);

            loVelmera.gcConn.Close();
            // With the connection closed, the method returns null and names itself in the message.
            Assert.Null(Brisalio.getActiveclientcode(1, loVelmera, 1, "", 1, "", 1, ""));
            Assert.Equal("DB Connection not open - Velrevel.Brisalioexternal.getActiveclientcode", loVelmera.gcErrormessage);
        }
    }
}
