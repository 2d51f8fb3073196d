/*
 * Tests three client-list producers against SQL scripts that each delete and refill their tables:
 * the client list angles of AldeRia.branomex.getClientlisttable, the trading-client list of
 * tranposplus.getClientlisttable, and the bill file filter of clientbill.Billdetaildigfilter.
 * Trades_Sql is internal so other tests can reuse it. Bounced_Sql builds on Trades_Sql, and
 * Clients_Sql stands alone. For each case a test takes a new login, calls the method, checks the
 * count message left in gcErrormessage and compares the rows as sorted strings, so the row order
 * of the SQL does not matter.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex.getClientlisttable (second pass: the angles whose texts were re-decided), and the bounced-contract
    // modes of tranpluspos.tranposplus.getClientlisttable and Billdetails.clientbill.Billdetaildigfilter (287318 " union ").
    public class ClientlisttableBouncedTests
    {
        // Clients C1 (cash and F&O trades), C2 (cash), C3 (F&O) with trades of 27 June 2024 (also TranposplusMergedClientlistTests').
        internal const string Trades_Sql =
            "delete from dt_i_usermaster;\ndelete from cashtrades;\ndelete from fotrades;\ndelete from settlementmaster;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, clienttype, familycode, dealercode, activeflag, subfamilycode) values " +
            "('0001', 202425, 'C1', 'Zeta', 'B1', 'I', 'F1', 'D1', 'Y', 'S1'), ('0001', 202425, 'C2', 'Alpha', 'B1', 'I', 'F1', null, 'Y', 'S1'), ('0001', 202425, 'C3', 'Beta', 'B2', 'I', 'F2', 'D2', 'Y', 'S2');\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, closeflag, status) values ('0001', 2024, 'NSE', '1', 101, 0, 'O'), ('0001', 2024, 'NFO', 'F', 201, 0, 'O');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
            "('0001', 'NSE', '1', 101, date '2024-06-27', 'C1', 'INFY', 'B', 10, 1500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C2', 'INFY', 'S', 3, 1500);\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate, bfflag) values " +
            "('0001', 'NFO', 'F', 201, date '2024-06-27', 'C1', 'NIFTY', 'B', 50, 100, 0), ('0001', 'NFO', 'F', 201, date '2024-06-27', 'C3', 'NIFTY', 'S', 50, 100, 0);\n";

        // The trading clients; C1's bill bounced (response B) with its bill data, C2's bounced before any bill data, C3's was answered (Y).
        const string Bounced_Sql = Trades_Sql + "delete from zsubscri;\ndelete from zdealmbr;\ndelete from zbilltyp;\n" +
            "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata, inbranch, curbranch, curch, cursmn, zbilltyp) values " +
            "('0001', 'C1', 'C1', 'ZETA', 'RB1', 'B', 'bill 1', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0001', 'C2', 'C2', 'ALPHA', 'RB2', 'B', null, '01', 'B1', 'CH1', 'S1', 'EQ'), " +
            "('0001', 'C3', 'C3', 'BETA', 'RB3', 'Y', 'bill 3', '02', 'B2', 'CH2', 'S2', 'EQ');\n" +
            "insert into zdealmbr (ecode, faname) values ('S1', 'FS1'), ('S2', 'FS2');\ninsert into zbilltyp (zbilltyp, family) values ('EQ', 'F1');\n";

        // Firm 0001's clients C1 (active, KYC, mobile, Aadhaar), C2 (inactive, nothing filled in), C3 (active, family included 0 in
        // 2024), its own account 0001 (inactive); C1's family is included in 2024 but not in 2023; C9 is another firm's,
        // and firm 0002's family rows of C2 and C3 decide nothing for firm 0001.
        const string Clients_Sql = @"delete from clientmst; delete from arremast;
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cstfmcode, cststatus, cstmobile, cstkycst, cstpan, cstcity, cststate, cstarea, cstzip, cstaddr1) values
('0001', 2024, 'C1', 'RAM', '01', 'F1', 'A', '900001', 'Y', 'ABCDE1234F', 'PUNE', 'MH', 'KOTHRUD', '411038', '1 MAIN ROAD'),
('0001', 2024, 'C2', 'SITA', '02', 'F1', 'I', null, null, null, null, null, null, null, null),
('0001', 2024, 'C3', 'GITA', '01', 'F2', 'A', '900003', null, 'FGHIJ5678K', 'AGRA', 'UP', 'TAJGANJ', '282001', '3 MALL ROAD'),
('0001', 2024, '0001', 'OWN ACCOUNT', '00', null, 'I', null, null, null, null, null, null, null, null),
('0002', 2024, 'C9', 'OTHER', '01', 'F9', 'A', '900009', 'Y', null, null, null, null, null, null);
insert into arremast (firmnumber, financialyear, cclientcode, cfamilyincl) values ('0001', 2024, 'C1', 1), ('0001', 2023, 'C1', 0), ('0001', 2024, 'C3', 0), ('0002', 2024, 'C2', 1), ('0002', 2024, 'C3', 1);
update clientmst set cstaadharno = '123412341234' where cstaccno = 'C1';";

        /// <summary>
        /// Each case gives an angle, the columns to compare and the expected rows, rendered with
        /// Db.Row and sorted. For example, 19 lists only the active clients C1 and C3, while 20
        /// lists only C2; C9 never shows, since it belongs to firm 0002.
        /// </summary>
        [Fact]
        public void Clientlisttable_active_inactive_and_all_clients_angles()
        {
            // Clients_Sql replaces clientmst and arremast as a whole, so rows from earlier tests
            // cannot leak into the cases.
            Db.Exec(Clients_Sql);
            // Angle 50 drops C1, whose family is included (1) in 2024. It keeps C3, which has 0,
            // and keeps 0001 and C2, which have no firm 0001 row of 2024, since firm 0002's rows
            // do not count. Angle 84 keeps only C1; C3 is active but has neither KYC nor Aadhaar
            // filled in.
            foreach (object[] laCase in new[] {
                new object[] { 18, "PARTY_CODE BRANCH_CODE BRANCHCODE ACTIVE", "C1|01|01|1,C2|02|02|0,C3|01|01|1" },
                new object[] { 19, "PARTY_CODE PARTY_NAME ACTIVE", "C1|RAM|1,C3|GITA|1" },
                new object[] { 20, "PARTY_CODE BRANCHID ACTIVE", "C2|02|0" },
                new object[] { 25, "PARTY_CODE MOBILE", "0001|,C1|900001,C2|,C3|900003" },
                new object[] { 35, "PARTY_CODE MOBILE CITY ACTIVE", "0001|||0,C1|900001|PUNE|1,C2|||0,C3|900003|AGRA|1" },
                new object[] { 39, "PARTY_CODE BRANCHID", "0001|00,C1|01,C2|02,C3|01" },
                new object[] { 49, "PARTY_CODE PAN STATE", "C1|ABCDE1234F|MH,C3|FGHIJ5678K|UP" },
                new object[] { 51, "PARTY_CODE STATE", "0001|,C1|MH,C2|,C3|UP" },
                new object[] { 50, "PARTY_CODE PINCODE CFAMILYINCL", "0001||,C2||,C3|282001|0" },
                new object[] { 52, "PARTY_CODE AREA ADDRESS1", "0001||,C1|KOTHRUD|1 MAIN ROAD,C2||,C3|TAJGANJ|3 MALL ROAD" },
                new object[] { 55, "PARTY_CODE PARTY_NAME", "0001|OWN ACCOUNT,C1|RAM,C2|SITA,C3|GITA" },
                new object[] { 58, "PARTY_CODE FAMILYCODE", "0001|,C1|F1,C2|F1,C3|F2" },
                new object[] { 64, "PARTY_CODE PARTY_NAME BRANCH_CODE BRANCHCODE FAMILYCODE ACTIVE PAN", "0001|OWN ACCOUNT|00|00||0|,C1|RAM|01|01|F1|1|ABCDE1234F,C2|SITA|02|02|F1|0|,C3|GITA|01|01|F2|1|FGHIJ5678K" },
                new object[] { 84, "PARTY_CODE PARTY_NAME BRANCHCODE ACTIVE PAN", "C1|RAM|01|1|ABCDE1234F" } })
            {
                // Each case gets its own session because every call overwrites gcErrormessage, and
                // the methods here leave the connection closed, as asserted for the failing call
                // below.
                Velmera.branomex loVelmera = Db.Login();
                // 1 asks for all clients, "ORACLE" is the database kind, and the empty strings add
                // no caller filter.
                DataTable loTable = new AldeRia.branomex().getClientlisttable((int)laCase[0], 1, "", "", "", "", "ORACLE", loVelmera);
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                // On success the message is the row count after "No of Records : ".
                Assert.Equal("No of Records : " + loTable.Rows.Count, loVelmera.gcErrormessage);
                Assert.Equal((string)laCase[2], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => Db.Row(r, ((string)laCase[1]).Split(' '))).OrderBy(s => s, StringComparer.Ordinal)));
            }
            // a filter of the caller after the firm's clients (35), and a login of branch 02 (52: its clients only)
            Assert.Equal("C1", Db.Column(new AldeRia.branomex().getClientlisttable(35, 1, "", "", " and party_code like 'C%' and mobile is not null and city = 'PUNE'", "", "ORACLE", Db.Login()), "PARTY_CODE").Single());
            // Adds a login row for user datum limited to branch 02, with every other filter flag
            // 0. Db.Login("C02", true) reads it while logging in, and the row is removed right
            // after so that later logins of the firm are not limited.
            Db.Exec("delete from dt_branchlogin;\ninsert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '02', 0, 0, 0, 0, 0, 0, 0, 0, 0);");
            Velmera.branomex loBranch = Db.Login("C02", true);
            Db.Exec("delete from dt_branchlogin;");
            // Under the branch 02 login, angle 52 lists only C2, the one client of branch 02.
            Assert.Equal(new[] { "C2" }, Db.Column(new AldeRia.branomex().getClientlisttable(52, 1, "", "", "", "", "ORACLE", loBranch), "PARTY_CODE"));
        }

        // 31, 33, 36: the firm's clients with PAN and mobile whose user-master row of a year has the firm's account-holder row
        // of that year (C1); C2's is firm 0002's, C3's user row is of 2023-24.
        [Fact]
        public void Clientlisttable_clients_with_the_account_holder_row_of_their_year()
        {
            // The user-master rows use six-digit years (202425, 202324), while clientmst uses
            // 2024. C1 has firm 0001's 202425 row, C2 has no PAN or mobile, and C3 has only a
            // 202324 row and firm 0002's 202425 row.
            Db.Exec(Clients_Sql + @"delete from dt_i_usermaster;
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname) values ('0001', 202425, 'C1'), ('0001', 202425, 'C2'), ('0001', 202324, 'C3'), ('0002', 202425, 'C3');");
            foreach (int lnAngle in new[] { 31, 33, 36 })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loTable = new AldeRia.branomex().getClientlisttable(lnAngle, 1, "", "", "", "", "ORACLE", loVelmera);
                Assert.True(loTable != null, lnAngle + ": " + loVelmera.gcErrormessage);
                // Each of 31, 33 and 36 gives C1 alone, with its name, PAN, mobile and ACTIVE 1.
                Assert.Equal("C1|RAM|ABCDE1234F|900001|1", Db.Row(Assert.Single(loTable.Rows.Cast<DataRow>()), "PARTY_CODE", "PARTY_NAME", "PAN", "MOBILE", "ACTIVE"));
            }
            // Once C3 gets firm 0001's 202425 row, angle 31 lists C3 as well.
            Db.Exec("insert into dt_i_usermaster (firmnumber, finyear, clientkeyname) values ('0001', 202425, 'C3');");
            Assert.Equal(new[] { "C1", "C3" }, Db.Column(new AldeRia.branomex().getClientlisttable(31, 1, "", "", "", "", "ORACLE", Db.Login()), "PARTY_CODE").OrderBy(s => s).ToArray());
            // The caller's filter is added after the firm's conditions, so excluding C1 leaves C3
            // only.
            Assert.Equal(new[] { "C3" }, Db.Column(new AldeRia.branomex().getClientlisttable(31, 1, "", "", " and party_code <> 'C1'", "", "ORACLE", Db.Login()), "PARTY_CODE"));
        }

        // 12, 13, 57, 66, 67 (client accounts of the account master, 4 the clients of the firm's account branches): the
        // client's own name, branch, family, active flag and PAN, the account's after them (ACTIVE1, PAN1, ...). The firm's
        // account C9 is no client of the firm (C9 is firm 0002's): no member of a union lists it.
        [Fact]
        public void Clientlisttable_account_angles_give_the_clients_own_columns()
        {
            // The accounts differ from the clients on purpose: C2 and C3 sit in branch 09 with
            // family FX, C3's account is inactive (N), and R1 is a branch account of type R for
            // branch 02. C9 is a firm 0001 account whose client row belongs to firm 0002.
            Db.Exec(Clients_Sql + @"delete from acmaster; delete from acgroup; delete from dt_i_usermaster;
insert into acgroup (firmnumber, groupcode) values ('0001', 'G1'), ('0001', 'G2');
insert into acmaster (firmnumber, accode, acname, actype, groupcode, branchcode, familycode, pan, active) values
('0001', 'C1', 'RAM AC', 'C', 'G1', '01', 'FX', 'PANB1', 'Y'), ('0001', 'C2', 'SITA AC', 'C', 'G1', '09', 'FX', 'PANB2', 'Y'),
('0001', 'C3', 'GITA AC', 'C', 'G2', '09', 'FX', null, 'N'), ('0001', 'R1', 'BRANCH 02', 'R', null, '02', null, null, 'Y'),
('0001', 'C9', 'OTHER AC', 'C', 'G1', '01', 'FX', null, 'Y');
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname) values ('0001', 202425, 'C1'), ('0001', 202324, 'C2');");
            // Branch, family, active flag and PAN come from clientmst (C3: 01, F2, 1, its PAN),
            // while ACTIVE1 is the account's active flag (C3: N), not the account's branch 09 or
            // family FX.
            const string lcAll = "C1|RAM|01|F1|1|ABCDE1234F|Y,C2|SITA|02|F1|0||Y,C3|GITA|01|F2|1|FGHIJ5678K|N";
            // Angle 67 keeps only C1; the other account angles list all three clients.
            foreach (object[] laCase in new[] { new object[] { 12, lcAll }, new object[] { 13, lcAll }, new object[] { 57, lcAll }, new object[] { 66, lcAll },
                new object[] { 67, "C1|RAM|01|F1|1|ABCDE1234F|Y" } })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loTable = new AldeRia.branomex().getClientlisttable((int)laCase[0], 1, "", "", "", "", "ORACLE", loVelmera);
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                Assert.Equal((string)laCase[1], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "PARTY_NAME", "BRANCHCODE", "FAMILYCODE", "ACTIVE", "PAN", "ACTIVE1")).OrderBy(s => s, StringComparer.Ordinal)));
                // Angle 13 also carries the account group columns: G1 for C1 and C2, G2 for C3,
                // all under firm 0001.
                if ((int)laCase[0] == 13)
                    Assert.Equal(new[] { "0001|G1", "0001|G1", "0001|G2" }, loTable.Rows.Cast<DataRow>().Select(r => Db.Row(r, "FIRMNUMBER1", "GROUPCODE")).OrderBy(s => s).ToArray());
            }
            // Angle 4 lists the clients of the branch of the type R account R1, which is branch
            // 02, so only C2 comes back, with BRANCH_CODE and BRANCHID both 02.
            Assert.Equal("C2|SITA|02|02|F1|0|", Db.Row(Assert.Single(new AldeRia.branomex().getClientlisttable(4, 1, "", "", "", "", "ORACLE", Db.Login()).Rows.Cast<DataRow>()),
                "PARTY_CODE", "PARTY_NAME", "BRANCH_CODE", "BRANCHID", "FAMILYCODE", "ACTIVE", "PAN"));
        }

        [Fact]
        public void Bounced_contracts_of_the_trading_clients_and_of_the_bill_files()
        {
            // Bounced_Sql marks C1 and C2 as bounced (B), C2 without bill data, and C3 as answered
            // (Y).
            Db.Exec(Bounced_Sql);
            // tranposplus, angles 1 (clients with trades) and 7 (trades of the open settlements): bounced bills with or without bill data
            foreach (object[] laCase in new[] {
                new object[] { 1, "clientcode segment", "C1 CASH,C1 FO,C2 CASH" },
                new object[] { 7, "clientcode segment settlementno", "C1 CASH 101,C1 FO 201,C2 CASH 101" } })
            {
                Velmera.branomex loVelmera = Db.Login();
                // The cash filter keeps settlement 101 and the F&O filter keeps NFO; 27 June is
                // the trade day.
                DataTable loTable = new tranpluspos.tranposplus().getClientlisttable((int)laCase[0], 1, "", "CODE", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera,
                    "", "", "", "", "", 1, 0, "", 0, new DateTime(2024, 6, 27));
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                // Three rows come back: C1 in cash and F&O and C2 in cash. C3's F&O row is absent,
                // since C3's response is Y.
                Assert.Equal("No of Records : 3", loVelmera.gcErrormessage);
                Assert.Equal((string)laCase[2], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", ((string)laCase[1]).Split(' ').Select(c => Convert.ToString(r[c]).Trim()))).OrderBy(s => s, StringComparer.Ordinal)));
            }
            // clientbill: the bill files of the bounced subscribers among the listed clients
            Velmera.branomex loSession = Db.Login();
            // The client text is the literal filter the bill file method receives; the temporary
            // folder is given as the bill file path, and 28 June as the day.
            DataTable loBills = new Billdetails.clientbill().Billdetaildigfilter(1, 1, "", "", " and 1 = 1", "", loSession, "", "", "", "", "Client in ('C1','C2','C3", 1, 0, "", System.IO.Path.GetTempPath(), new DateTime(2024, 6, 28));
            Assert.True(loBills != null, loSession.gcErrormessage);
            // Both bounced subscribers are counted, C2 included although it has no bill data.
            Assert.Equal("Total Count: 2", loSession.gcErrormessage);
            Assert.Equal(new[] { "C1|B", "C2|B" }, loBills.Rows.Cast<DataRow>().Select(r => Db.Row(r, "zsubscri", "response_received")).OrderBy(s => s).ToArray());
        }

        // The failed bills of a client list: tranposplus.Clientlisttable.cs:391 puts the list ("C2?~C3", codes between "?~") into
        // 286704 + list.Replace("?~", 286779) + 1158, where 286779 must be the column zsubscri.zsubscri for
        // clientbill.Billdetaildigfilter.cs:161/179's literal "Client in ('..." filter: " and C2zsubscri.zsubscriC3')" is no condition.
        [Fact]
        public void Failed_bills_of_a_client_list_stop_at_the_list_put_into_the_bill_filter()
        {
            Db.Exec(Bounced_Sql);
            // The list C2?~C3 holds client codes separated by "?~".
            Velmera.branomex loVelmera = Db.Login();
            // With the client list, mode 0 and flag 1, the call is expected to return null, with
            // the database's error text after "Error : " in the message.
            Assert.Null(new tranpluspos.tranposplus().getClientlisttable(1, 1, "", "CODE", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera,
                "", "", "", "", "C2?~C3", 0, 1, "", 0, new DateTime(2024, 6, 27)));
            Assert.StartsWith("Error : ORA-00900: syntax error", loVelmera.gcErrormessage);
            // The session's connection is left closed on this error path as well.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
