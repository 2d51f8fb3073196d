using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Issue 21, part 2: ClientDemat.getclientdemat (through Shortage.Shortdelivery.demattransaction).
    public class LiteralSqlPart2Tests
    {
        static string Row(DataRow loRow, params string[] taColumns)
        {
            string[] laValues = new string[taColumns.Length];
            for (int lnI = 0; lnI < taColumns.Length; lnI++)
            {
                object loValue = loRow[taColumns[lnI]];
                laValues[lnI] = loValue is decimal ? ((decimal)loValue).ToString("0.####") : Convert.ToString(loValue).Trim();
            }
            return string.Join("|", laValues);
        }

        // Two open settlements (NSE N 100, BSE B 200) and a closed one (NSE N 99), with demat vouchers in each.
        static void Settlements()
        {
            Db.Exec(@"delete from settlementmaster; delete from demattrans; delete from client1; delete from scrip2;
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'NSE', 'N', 100, 'CM', date '2024-06-24', date '2024-06-28', date '2024-07-01', 'O', 0);
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'BSE', 'B', 200, 'CM', date '2024-06-27', date '2024-06-28', date '2024-07-02', 'O', 0);
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate, payoutdate, status, closeflag) values ('0001', 2024, 'NSE', 'N', 99, 'CM', date '2024-06-17', date '2024-06-21', date '2024-06-25', 'C', 0);
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode) values ('0001', 2024, 'NSE', 'N', 100, 'C1', 'INFY', 10, 'F', 1);
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode) values ('0001', 2024, 'BSE', 'B', 200, 'C2', 'TCS', -5, 'F', 1);
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode) values ('0001', 2024, 'NSE', 'N', 99, 'C3', 'SBIN', 7, 'F', 1);
insert into demattrans (firmnumber, finyear, exchgseg_code, booktype, sett_no, party_code, scrip_cd, qty, trans_cat, tmcode) values ('0001', 2024, 'NSE', 'N', 100, 'C4', 'INFY', 4, 'T', 1)");
        }

        [Fact]
        public void Clientdemat_lists_the_vouchers_of_the_open_settlements()
        {
            Settlements();
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new ClientDemat.ClientDematdet().getclientdemat(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), null, 1, "", 1, "");
            Assert.Equal("Rec count. =2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|NSE|N|100|INFY|10", "C2|BSE|B|200|TCS|-5" }, new[] { Row(loTable.Rows[0], "party_code", "exchgseg_code", "booktype", "sett_no", "scrip_cd", "qty"), Row(loTable.Rows[1], "party_code", "exchgseg_code", "booktype", "sett_no", "scrip_cd", "qty") });
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A date after every settlement: the settlement master says so. One client: AldeRia's client list
        // (angle 17) gets " And Dpmdpcltcode.Accno = ..." after its closed subquery, which Oracle refuses too.
        [Fact]
        public void Clientdemat_stops_at_the_settlement_master_and_the_client_lookup()
        {
            Settlements();
            ClientDemat.ClientDematdet loDemat = new ClientDemat.ClientDematdet();
            Velmera.branomex loVelmera = Db.Login();
            Assert.Null(loDemat.getclientdemat(new DateTime(2024, 8, 30), loVelmera, new AldeRia.branomex(), null, 1, "", 1, ""));
            Assert.Equal("Settlement dates starting from and greater than 08/30/2024", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            Assert.Null(loDemat.getclientdemat(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), null, 0, "C1", 1, ""));
            Assert.StartsWith("Error : ORA-00900", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
