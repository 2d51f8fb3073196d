using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex.getClientlisttable's angles 22 and 53. Stock across categories
    // (getStockacrosscategories) still ends in its error path in every mode (after its query without illiquid pickup):
    // UntestedReportsTests asserts it.
    public class ClientlisttableStockacrossTests
    {
        readonly AldeRia.branomex loAldeRia = new AldeRia.branomex();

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
            Velmera.branomex loVelmera = Db.Login();

            // 22: the firm's inactive clients but its own account, with branch and mobile.
            DataTable loInactive = loAldeRia.getClientlisttable(22, 1, "", "", "", "", "ORACLE", loVelmera);
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C2|SITA|F1|02|900002|0", "C4|HARI|F2|02|900004|0" },
                loInactive.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "PARTY_NAME", "FAMILYCODE", "BRANCHID", "MOBILE", "ACTIVE")).OrderBy(s => s).ToArray());

            // 53: KYC done ('Y') or one of the listed statuses (A, B, D / C, E, F / R, S); a filter of the caller after it.
            DataTable loKyc = loAldeRia.getClientlisttable(53, 1, "", "", "", "", "ORACLE", loVelmera);
            Assert.Equal(new[] { "C1|S1|Y|A", "C3|S1|N|C" },
                loKyc.Rows.Cast<DataRow>().Select(r => Db.Row(r, "PARTY_CODE", "SCHEME", "KYCST", "STATUS")).OrderBy(s => s).ToArray());
            Assert.Equal(new[] { "C3" }, Db.Column(loAldeRia.getClientlisttable(53, 1, "", "", " and party_code <> 'C1'", "", "ORACLE", loVelmera), "PARTY_CODE"));
        }

        [Fact]
        public void Clientlisttable_angles_whose_shared_texts_cannot_close_end_in_the_error_path()
        {
            // 21 and 89 end in " order by " (96987) and the shared 1461547, 41 in " order by " (290793) and the shared
            // 97215; 31 reads the shared fin-year condition 768902 (tables a, arremast) right after the firm of the
            // client rows; 75 ends in the shared column "... activeflag" (768802).
            var laCases = new[] {
                Tuple.Create(21, "ORA-00900: syntax error at end of input"), Tuple.Create(89, "ORA-00900: syntax error at end of input"),
                Tuple.Create(41, "ORA-00900: syntax error at end of input"), Tuple.Create(31, "ORA-00942: missing FROM-clause entry for table \"a\""),
                Tuple.Create(75, "ORA-00900: syntax error at or near \"activeflag\"") };
            foreach (var loCase in laCases)
            {
                Velmera.branomex loVelmera = Db.Login();
                Assert.Null(loAldeRia.getClientlisttable(loCase.Item1, 1, "", "", "", "", "ORACLE", loVelmera));
                Assert.StartsWith("Error : " + loCase.Item2, loVelmera.gcErrormessage);
                Assert.Contains("Error in Function : getClientlisttable", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
