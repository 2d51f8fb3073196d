using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex.getClientlisttable's angles 22, 53, 21, 41, 89 and 90. Stock across categories
    // (getStockacrosscategories) still ends in its error path in every mode (after its query without illiquid pickup):
    // BrokeragedetailRefundcompareAndStockacrossTests asserts it.
    public class ClientlisttableStockacrossTests
    {
        /// <summary>
        /// One instance serves every test in the class; each call gets its own login object, which
        /// carries the result message and the connection.
        /// </summary>
        readonly AldeRia.branomex loAldeRia = new AldeRia.branomex();

        /// <summary>
        /// Every test starts by clearing clientmst. The rows cover what each mode must drop: firm
        /// 0002's C9, the firm's own account (code '0001'), null mobiles, a null KYC status and a
        /// null scheme.
        /// </summary>
        const string Clients_Sql = @"delete from clientmst;
insert into clientmst (cstfirmnumber, cstfinyear, cstaccno, cstname1, cstbranchcode, cstfmcode, cststatus, cstmobile, cstkycst, cstscheme) values
('0001', 2024, 'C1', 'RAM', '01', 'F1', 'A', '900001', 'Y', 'S1'),
('0001', 2024, 'C2', 'SITA', '02', 'F1', 'I', '900002', null, 'S2'),
('0001', 2024, 'C3', 'GITA', '01', 'F2', 'C', null, 'N', 'S1'),
('0001', 2024, 'C4', 'HARI', '02', 'F2', 'I', '900004', 'N', null),
('0001', 2024, '0001', 'OWN ACCOUNT', '00', null, 'I', null, null, null),
('0002', 2024, 'C9', 'OTHER', '01', 'F9', 'I', '900009', 'Y', 'S1');";

        [Fact]
        public void Clientlisttable_inactive_clients_with_mobile_and_kyc_status_angles()
        {
            Db.Exec(Clients_Sql);
            // The record-count message lands on this login's gcErrormessage, so read it before the
            // login is reused.
            Velmera.branomex loVelmera = Db.Login();

            // 22: the firm's inactive clients but its own account, with branch and mobile.
            DataTable loInactive = loAldeRia.getClientlisttable(22, 1, "", "", "", "", "ORACLE", loVelmera);
            // C2 and C4 are the inactive ('I') clients. The own account is also 'I' but is left
            // out, and C9 belongs to the other firm.
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            // The order is sorted here, so the query's row order is not part of the check.
            Assert.Equal(new[] { "C2|SITA|F1|02|900002|0", "C4|HARI|F2|02|900004|0" },
                loInactive.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "PARTY_NAME", "FAMILYCODE", "BRANCHID", "MOBILE", "ACTIVE")).OrderBy(s => s).ToArray());

            // 53: KYC done ('Y') or one of the listed statuses (A, B, D / C, E, F / R, S); a filter of the caller after it.
            DataTable loKyc = loAldeRia.getClientlisttable(53, 1, "", "", "", "", "ORACLE", loVelmera);
            // C2 (null KYC, status I) and C4 (KYC 'N', status I) fail both tests. C3 passes on
            // status 'C' alone, even though its KYC is 'N'.
            Assert.Equal(new[] { "C1|S1|Y|A", "C3|S1|N|C" },
                loKyc.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "SCHEME", "KYCST", "STATUS")).OrderBy(s => s).ToArray());
            // The fifth argument is appended as it is, and it names the PARTY_CODE column of the
            // mode's select.
            Assert.Equal(new[] { "C3" }, Db.Column(loAldeRia.getClientlisttable(53, 1, "", "", " and party_code <> 'C1'", "", "ORACLE", loVelmera), "PARTY_CODE"));
        }

        // 41 ends in " order by " (290793) and 97215 " 1"; 21, 89 and 90 in " order by " (96987) and 1461547 " 1 " (their
        // neighbours in Buyreversal, getClientspanmargin, Excisetaxpayable, Portfolioposition and getServicetaxPayable end in a comma).
        [Fact]
        public void Clientlisttable_clients_with_a_mobile_with_an_agent_and_with_the_family_included()
        {
            // C1 has a 2023 arremast row as well as a 2024 one, and firm 0002 repeats some codes.
            // This shows that only the firm's row in the client's year counts.
            Db.Exec(Clients_Sql + @"
delete from dt_i_usermaster; delete from arremast;
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, subfamilycode, region, zone) values ('0001', 202425, 'C1', 'RAM', 'B1', 'S1', 'NORTH', 'Z1'), ('0001', 202425, 'C2', 'SITA', 'B2', null, 'WEST', 'Z2'), ('0001', 202425, 'C3', 'GITA', 'B1', null, 'NORTH', 'Z1'), ('0001', 202425, 'C4', 'HARI', 'B2', 'S4', 'WEST', 'Z2'), ('0001', 202425, 'C5', 'RAVI', 'B2', null, null, 'Z2'), ('0001', 202425, 'C6', 'USHA', 'B1', null, 'NORTH', 'Z1');
insert into arremast (firmnumber, financialyear, cclientcode, cagentcode, cfamilyincl, cstatus) values ('0001', 2024, 'C1', 'AG1', 1, 'A'), ('0001', 2023, 'C1', 'AG1', 0, 'A'), ('0001', 2024, 'C2', 'AG2', 0, 'C'), ('0001', 2024, 'C3', null, 1, 'A'), ('0001', 2024, 'C4', 'AG4', 0, 'A'), ('0001', 2024, 'C5', 'AG5', 0, 'A'),
('0002', 2024, 'C1', 'AG1', 0, 'A'), ('0002', 2024, 'C4', 'AG4', 1, 'A'), ('0002', 2024, 'C6', 'AG6', 1, 'A');");
            // 21: clients not closed with an agent in the client's year, a region and a zone, with the agent
            Assert.Equal(new[] { "C1|S1|AG1", "C4|S4|AG4" }, loAldeRia.getClientlisttable(21, 1, "", "", "", "", "ORACLE", Db.Login()).Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "SUBFAMILYCODE", "CAGENTCODE")).ToArray());
            // 21 on a login of branch B2 (766936 " and branchid = '") and a sub-HO login of B1 (766883 "branchid = '"): the branch's clients only
            Assert.Equal(new[] { "C4|S4|AG4" }, loAldeRia.getClientlisttable(21, 1, "", "", "", "", "ORACLE", Db.BranchLogin("CB2", "B2", 0)).Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "SUBFAMILYCODE", "CAGENTCODE")).ToArray());
            // The third argument of BranchLogin is the sub-HO flag. Both login kinds narrow the
            // result to the login's branch.
            Assert.Equal(new[] { "C1|S1|AG1" }, loAldeRia.getClientlisttable(21, 1, "", "", "", "", "ORACLE", Db.BranchLogin("CB1", "B1", 1)).Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "SUBFAMILYCODE", "CAGENTCODE")).ToArray());
            // 21 on a sub-HO login of B1 with family FAM1 (its user rows of 2024, dropped after the login: C1 of B1, C2 of B2): branches B1
            // and B2, clients C1 and C2 (1453283 "party_code = '" on 1460341's "a.clientkeyname party_code"), so C4 of B2 is left out
            Db.Exec("delete from dt_branchlogin; delete from dt_loginfilter;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', 'B1', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'FAM1');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, branchid, familycode) values ('0001', 202400, 'C1', 'B1', 'FAM1'), ('0001', 202400, 'C2', 'B2', 'FAM1');\n");
            // The login is taken before the filter rows are deleted, so the family filter must
            // come from what loFilter holds.
            Velmera.branomex loFilter = Db.Login("CB1", true);
            Db.Exec("delete from dt_branchlogin; delete from dt_i_usermaster where finyear = 202400;");
            // C2 is in the family but closed ('C'), and C4 is outside it. That leaves C1.
            Assert.Equal(new[] { "C1|S1|AG1" }, loAldeRia.getClientlisttable(21, 1, "", "", "", "", "ORACLE", loFilter).Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "SUBFAMILYCODE", "CAGENTCODE")).ToArray());
            // 41: the firm's clients with a mobile number
            DataTable loMobile = loAldeRia.getClientlisttable(41, 1, "", "", "", "", "ORACLE", Db.Login());
            // C3 and the own account have no mobile, and C9 is another firm's client.
            Assert.Equal(new[] { "C1|900001", "C2|900002", "C4|900004" }, loMobile.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "MOBILE")).OrderBy(s => s).ToArray());
            // 89: clients with an agent in the client's year, their accounts; 90: clients not closed, with their family-included flag
            // (firm 0002's arremast rows of C1, C4 and C6 count in neither)
            Velmera.branomex loVelmera = Db.Login();
            // A fresh login keeps the earlier calls' messages out of the count check.
            DataTable loAgents = loAldeRia.getClientlisttable(89, 1, "", "", "", "", "ORACLE", loVelmera);
            Assert.Equal("No of Records : 4", loVelmera.gcErrormessage);
            // C3 has a null agent and is dropped. C2 counts even though it is closed. C1 shows 1
            // account, because its 2023 row is not counted.
            Assert.Equal(new[] { "C1|RAM|B1|1", "C2|SITA|B2|1", "C4|HARI|B2|1", "C5|RAVI|B2|1" }, loAgents.Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "CLIENTNAME", "BRANCHID", "ACCOUNTS")).ToArray());
            DataTable loFamily = loAldeRia.getClientlisttable(90, 1, "", "", "", "", "ORACLE", Db.Login());
            // C2 is dropped as closed, while C3 stays despite its null agent. C1's flag comes from
            // its 2024 row (1), not its 2023 row (0).
            Assert.Equal(new[] { "C1|B1|1", "C3|B1|1", "C4|B2|0", "C5|B2|0" }, loFamily.Rows.Cast<DataRow>().Select(r => Db.Row(r, "CLIENTCODE", "BRANCHID", "FAMILYINCL")).ToArray());
        }

        [Fact]
        public void Clientlisttable_angles_whose_shared_texts_cannot_close_end_in_the_error_path()
        {
            // 75 ends in the shared select column "nvl(a.activeflag,'Y') activeflag" (768802:
            // branomex.Clientlisttable.cs:796 reads nothing after it but lcFilter, the literal "" of branomex.Clientlisttable.cs:792, and the caller's filter).
            var laCases = new[] {
                Tuple.Create(75, "ORA-00900: syntax error at or near \"activeflag\"") };
            // Each case gives the mode and the start of the database error it must report.
            foreach (var loCase in laCases)
            {
                // Each case needs its own login, because the error path closes the connection.
                Velmera.branomex loVelmera = Db.Login();
                // On error the mode returns null rather than an empty table.
                Assert.Null(loAldeRia.getClientlisttable(loCase.Item1, 1, "", "", "", "", "ORACLE", loVelmera));
                // The message starts with "Error : " followed by the database text.
                Assert.StartsWith("Error : " + loCase.Item2, loVelmera.gcErrormessage);
                Assert.Contains("Error in Function : getClientlisttable", loVelmera.gcErrormessage);
                // The error path must leave the connection closed.
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
