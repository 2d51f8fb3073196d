using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // beneficiaryholding.benholding: beneficiary holding, demat and pool reports of the login's firm 0001 (year 2024).
    public class BenholdingTests
    {
        private readonly beneficiaryholding.benholding goBen = new beneficiaryholding.benholding();
        private static readonly DateTime gdFrom = new DateTime(2024, 6, 1), gdTo = new DateTime(2024, 6, 30);

        [Fact]
        public void GetPersonalPoatransaction_lists_injection_vouchers_larger_than_their_other_line()
        {
            Db.Exec(@"delete from ets_client; delete from identifier; delete from dealer; delete from saudsecityterri; delete from poatransaction; delete from countrymaster;
insert into ets_client (firmnumber, cliacccode, name, agent, particularscode) values ('0001', 'C1', 'Client one', 'NSE', 'CLIENT'), ('0001', 'C2', 'Client two', 'BSE', 'CLIENT');
insert into ets_client (firmnumber, date1, particularscode, vouchnumber, quantity, reserved7, statuscode, cliacccode, dealercode, groupcode_sett, userid) values
 ('0001', date '2024-06-10', 'TRFERINJ', '1202400001', 100, 100, 'A', 'C1', 'D1', 'Z1', 'R1'), ('0001', date '2024-06-10', 'TRFEROUT', '1202400001', 40, 40, 'A', 'C1', 'D1', 'Z1', 'R1'),
 ('0001', date '2024-06-11', 'TRFERINJ', '1202400002', 10, 10, 'A', 'C2', 'D1', 'Z1', 'R1'), ('0001', date '2024-06-11', 'TRFEROUT', '1202400002', 20, 20, 'A', 'C2', 'D1', 'Z1', 'R1'),
 ('0001', date '2024-07-10', 'TRFERINJ', '1202400003', 100, 100, 'A', 'C1', 'D1', 'Z1', 'R1'), ('0001', date '2024-07-10', 'TRFEROUT', '1202400003', 1, 1, 'A', 'C1', 'D1', 'Z1', 'R1');
insert into identifier values ('0001', 'NSE', 'National', '05'), ('0001', 'BSE', 'Bombay', '05');
insert into dealer values ('0001', 'D1', 'Dealer one');
insert into saudsecityterri values ('0001', 'Z1', 'Zone one');
insert into poatransaction values ('0001', 'TRFERINJ', 'Injection', '0', 2024), ('0001', 'TRFEROUT', 'Transfer out', '0', 2024);
insert into countrymaster values ('0001', 'R1', 'Region one', '0');");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = goBen.getPersonalPoatransaction(1, 1, "", gdFrom, gdTo, loVelmera, "", "", "", 1, "", 1, "", 1, "");
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal("Trasaction Records returned 2", loVelmera.gcErrormessage);
            Assert.Equal("TRFERINJ", loRows.Rows[0]["PARTICULARSCODE"]);
            Assert.Equal("TRFEROUT", loRows.Rows[1]["PARTICULARSCODE"]);
            Assert.Equal("Client one", loRows.Rows[0]["CLIENTNAME"]);
            Assert.Equal("National", loRows.Rows[1]["IDENTIFIERNAME"]);
            Assert.Equal("Injection", loRows.Rows[0]["SCRIPNAME"]);
            Assert.Equal(40m, loRows.Rows[1]["QUANTITY"]);
        }
    }
}
