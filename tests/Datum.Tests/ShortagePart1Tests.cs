using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery jobs, part 1 (issue 8): each job through a logged-in Velmera.branomex.
    public class ShortagePart1Tests
    {
        readonly Shortage.Shortdelivery loShortage = new Shortage.Shortdelivery();

        static string[] Col(DataTable toTable, string tcColumn) =>
            toTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn])).ToArray();

        static Velmera.branomex Closed()
        {
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            return loVelmera;
        }

        [Fact]
        public void Demattransaction_lists_the_vouchers_of_the_settlement_by_transaction_type()
        {
            Db.Exec(@"delete from demattrans; delete from client1; delete from scrip2;
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype, sub_broker) values ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 10, 'T', 1, 'NSDL', 'SB1');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype, sub_broker) values ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S2', -5, 'T', 1, 'CDSL', 'SB1');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 101, 'C3', 'S1', 7, 'F', 1, 'NSDL');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 101, 'C4', 'S1', 9, 'T', 7, 'NSDL');
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode, dptype) values ('0001', 2024, 'BSE', 'RL', 102, 'C1', 'S1', 3, 'T', 1, 'NSDL');
insert into client1 (cl_code, long_name, sub_broker) values ('C1', 'RAM', 'SB1'), ('C2', 'SITA', 'SB1'), ('C3', 'GITA', 'SB2');
insert into scrip2 (scrip_cd, long_name) values ('S1', 'ALPHA LTD'), ('S2', 'BETA LTD');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loShortage.demattransaction(" and dh.sett_no = 101", 7, "", "", loVelmera, "", "", "", "", "", "", "", "");
            Assert.Equal(new[] { "C1", "C2" }, Col(loTable, "party_code"));
            Assert.Equal("Record found for Shortage Delivery Voucher Sheet : 2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C3" }, Col(loShortage.demattransaction(" and dh.sett_no = 101", 5, "", "", loVelmera, "", "", "", "", "", "", "", ""), "party_code"));
            Assert.Equal(new[] { "C2" }, Col(loShortage.demattransaction(" and dh.sett_no = 101", 7, "('C2','C3')", "", loVelmera, "", "", "", "", "S2", "S9", "BETA", "BZ"), "party_code"));
        }
    }
}
