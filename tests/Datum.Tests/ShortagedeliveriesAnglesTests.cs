/*
 * Seeds settlement BSE RL 101 with obligations, delivered quantities and the client, scrip, branch
 * and company rows, then runs Shortagedeliveries through Deliveries for several angles. Each check
 * compares the client codes and quantities and, for the e-mail angles, the mail text. Deliveries
 * logs in for each call, asserts that the connection is closed, and passes the client and scrip
 * lists only to the client-specific angles.
 */
using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.Shortagedeliveries, the angles other than 31/32: the closing " order by " (290793) is
    // followed by 1050026 " " (its neighbours in cashplusfonetoutstandingposition and getClientspanmargin carry the comma).
    // Rows of settlement BSE RL 101: C1 (PRO, e-mail, branch B1) short 6 of S1; C2 (IND, no e-mail) short 8 of S2 (no
    // delivery date) and 3 over-delivered of S1; C3 (PRO, branch B1) 4 over-delivered of S2.
    public class ShortagedeliveriesAnglesTests
    {
        /// <summary>
        /// The no-delivery filter, the settlement record filter and the criteria label "Shortage"
        /// are fixed; the defaults of "" leave the client and scrip lists empty for the angles that
        /// ignore them.
        /// </summary>
        static DataTable Deliveries(int tnAngle, string tcClients = "", string tcScrips = "")
        {
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = new Shortage.Shortdelivery().Shortagedeliveries(tnAngle, 1, "ORACLE", "", "", 0, "Shortage", "BSE", "RL", 101, " and nvl(a.nodelivery,0) = 0", " ", " ",
                loVelmera, " and a.recordno = 101", tcClients, new AldeRia.branomex(), tcScrips, "", "", new DateTime(2024, 6, 28));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            return loTable;
        }

        [Fact]
        public void Shortagedeliveries_angles_list_the_short_and_the_over_delivered_rows()
        {
            // Short quantities: C1/S1 10 - 4 = 6 and C2/S2 8 - 0 = 8. Over-delivered: C2/S1 5 - 2
            // = 3 and C3/S2 9 - 5 = 4. C2 has no branch code, and only C1 and C3 have e-mail
            // addresses.
            Db.Exec(@"delete from clientdelivery; delete from physicaldelivery; delete from dematdelivery; delete from branch where branchnumber = 'B1';
delete from shortageaffixformat; delete from companydetails where firmnumber = '0001'; delete from settlementmaster where firmnumber = '0001';
delete from dt_i_usermaster where clientkeyname in ('C1', 'C2', 'C3'); delete from scripmst where scripcode in ('S1', 'S2');
insert into shortageaffixformat values ('0001', 'SHORT');
insert into companydetails (firmnumber, financialyear, companyname, mailformat) values ('0001', '20242025', 'DATUM BROKING', 6);
insert into branch (branchnumber, branchname) values ('B1', 'FORT');
insert into dt_i_usermaster (firmnumber, clientkeyname, clientname, email, emailflag, clienttype) values ('0001', 'C1', 'RAM', 'ram@example.com', 'Y', 'PRO'), ('0001', 'C2', 'SITA', null, 'N', 'IND'), ('0001', 'C3', 'GITA', 'gita@example.com', 'Y', 'PRO');
insert into scripmst (exchangecode, scripcode, scripname) values ('BSE', 'S1', 'ALPHA LTD'), ('BSE', 'S2', 'BETA LTD');
insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, startdate, enddate) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', '2024-06-17', '2024-06-21');
insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, branchcode, obligationqty, deliveredqty, marketrate, deliverydate) values
 ('0001', 2024, 'BSE', 'RL', 101, 'C1', 'S1', 'INE001', 'B1', 10, 4, 50, '2024-06-20'), ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S2', 'INE002', null, 8, 0, 20, null),
 ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S1', 'INE001', null, 2, 5, 50, '2024-06-20'), ('0001', 2024, 'BSE', 'RL', 101, 'C3', 'S2', 'INE002', 'B1', 5, 9, 20, '2024-06-20');");
            // short deliveries: all (1, 9), with an e-mail (2), with a delivery date (5), pro clients of a known branch (7), client C2 (21)
            foreach (int lnAngle in new[] { 1, 9 })
            {
                // Angles 1 and 9 return the same rows; the over-delivered C2/S1 and C3/S2 rows are
                // left out.
                DataTable loTable = Deliveries(lnAngle);
                Assert.Equal(new[] { "C1", "C2" }, Db.Col(loTable, "clientcode"));
                Assert.Equal(new[] { "6", "8" }, Db.Col(loTable, "shortqty"));
            }
            foreach (int lnAngle in new[] { 2, 5, 7 })
            {
                DataTable loTable = Deliveries(lnAngle);
                Assert.Equal(new[] { "C1" }, Db.Col(loTable, "clientcode"));
                Assert.Equal(new[] { "6" }, Db.Col(loTable, "shortqty"));
                // The text is joined with <br> and holds the client, the criteria label passed in,
                // exchange, book and settlement number, the scrip name from scripmst, the ISIN and
                // the short quantity.
                Assert.Equal("Client Code : C1<br>Shortage Criteria : Shortage<br>Settlement : BSE RL 101<br>Scrip : ALPHA LTD<br>ISIN : INE001<br>Short Quantity : 6<br>", loTable.Rows[0]["mailtemplate"]);
            }
            // Angle 21 with client list C2 keeps only its S2 shortage; its over-delivered S1 row
            // is not listed.
            DataTable loClient = Deliveries(21, "C2");
            Assert.Equal(new[] { "C2" }, Db.Col(loClient, "clientcode"));
            Assert.Equal(new[] { "8" }, Db.Col(loClient, "shortqty"));
            // over-delivered rows: all (3), client C3 in scrip S2 (23)
            DataTable loExcess = Deliveries(3);
            Assert.Equal(new[] { "C2", "C3" }, Db.Col(loExcess, "clientcode"));
            // For over-delivered rows the shortqty column holds delivered minus obligation: 5 - 2
            // = 3 and 9 - 5 = 4.
            Assert.Equal(new[] { "3", "4" }, Db.Col(loExcess, "shortqty"));
            Assert.Equal(new[] { "5", "9" }, Db.Col(loExcess, "deliveredqty"));
            // Filtering angle 23 by both client C3 and scrip S2 leaves C2's S1 excess out.
            loExcess = Deliveries(23, "C3", "S2");
            Assert.Equal(new[] { "C3" }, Db.Col(loExcess, "clientcode"));
            Assert.Equal(new[] { "4" }, Db.Col(loExcess, "shortqty"));
        }
    }
}
