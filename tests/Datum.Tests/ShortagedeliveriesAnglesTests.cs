using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.Shortagedeliveries, the angles other than 31/32 (issue h2): each angle's own part of the
    // statement (the branch join of 3/23 with its scrip filter, the union of 5, the pro-client branch test of 7, the
    // client filter of 21) now reads as SQL, and every one of them stops at the same place: the closing order by,
    // " order by " (290793) followed by the shared 1050026 ", ", which cashplusfonetoutstandingposition and
    // getClientspanmargin read as the comma between two group-by columns.
    public class ShortagedeliveriesAnglesTests
    {
        [Fact]
        public void Shortagedeliveries_angles_stop_at_the_shared_comma_after_the_order_by()
        {
            Db.Exec(@"delete from clientdelivery; delete from physicaldelivery; delete from dematdelivery;
delete from shortageaffixformat; delete from companydetails where firmnumber = '0001'; delete from settlementmaster where firmnumber = '0001';
delete from dt_i_usermaster where clientkeyname in ('C1', 'C2'); delete from scripmst where scripcode in ('S1', 'S2');
insert into shortageaffixformat values ('0001', 'SHORT');
insert into companydetails (firmnumber, financialyear, companyname, mailformat) values ('0001', '20242025', 'DATUM BROKING', 6);
insert into dt_i_usermaster (firmnumber, clientkeyname, clientname, email, emailflag, clienttype) values ('0001', 'C1', 'RAM', 'ram@example.com', 'Y', 'PRO'), ('0001', 'C2', 'SITA', null, 'N', 'PRO');
insert into scripmst (exchangecode, scripcode, scripname) values ('BSE', 'S1', 'ALPHA LTD'), ('BSE', 'S2', 'BETA LTD');
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', '2024-06-17', '2024-06-21');
insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, obligationqty, deliveredqty, marketrate, deliverydate) values
 ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 'INE001', 10, 4, 50, '2024-06-20'), ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S2', 'INE002', 8, 0, 20, '2024-06-20');");
            foreach (int lnAngle in new[] { 2, 3, 5, 7, 9, 21, 23 })
            {
                Velmera.branomex loVelmera = Db.Login();
                string lcClients = lnAngle == 21 || lnAngle == 23 ? "C1" : "";
                string lcScrips = lnAngle == 23 ? "S1" : "";
                Assert.Null(new Shortage.Shortdelivery().Shortagedeliveries(lnAngle, 1, "ORACLE", "", "", 0, "Shortage", "BSE", "RL", 101, " and nvl(a.nodelivery,0) = 0", " ", " ",
                    loVelmera, " and a.recordno = 101", lcClients, new AldeRia.branomex(), lcScrips, "", "", new DateTime(2024, 6, 28)));
                Assert.StartsWith("Error : ORA-00900: syntax error at or near \",\"", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }
    }
}
