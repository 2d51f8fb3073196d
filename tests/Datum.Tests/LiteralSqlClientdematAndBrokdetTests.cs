/*
 * Runs two report methods over rows their helpers write: getclientdemat over demat vouchers in the
 * open settlements of the settlement master, and getclientbrokdet over cash and F&O trades with
 * client, family and sub-broker data. Settlements and Trades clear and refill every table they
 * touch, so each test starts from the same rows. The all-clients tests check the returned rows,
 * the count message and that the method closes gcConn. The single-client tests pass an
 * AldeRia.branomex and expect the client lookup's ORA-00942 to come back as the message, again
 * with the connection closed.
 */
using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // ClientDemat.getclientdemat (through Shortage.Shortdelivery.demattransaction) and
    // getsubbrokerage.getclientbrokdet (through Turnover.getClientTurnplusbrok, getTurnplusbrok angle 501).
    public class LiteralSqlClientdematAndBrokdetTests
    {
        // Two open settlements (NSE N 100, BSE B 200) and a closed one (NSE N 99), with demat vouchers in each.
        static void Settlements()
        {
            // Only C1 and C2 should reach a report: C3's voucher lies in the closed settlement 99,
            // and C4's is trans_cat T rather than F.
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
            // Flag 1 with an empty code takes every exchange. Both open-settlement vouchers come
            // back in C1, C2 order, and the record count goes to gcErrormessage.
            DataTable loTable = new ClientDemat.ClientDematdet().getclientdemat(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), null, 1, "", 1, "");
            Assert.Equal("Rec count. =2", loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1|NSE|N|100|INFY|10", "C2|BSE|B|200|TCS|-5" }, new[] { Db.Row(loTable.Rows[0], "party_code", "exchgseg_code", "booktype", "sett_no", "scrip_cd", "qty"), Db.Row(loTable.Rows[1], "party_code", "exchgseg_code", "booktype", "sett_no", "scrip_cd", "qty") });
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // The first call closed the connection, so the second call needs a new session.
            loVelmera = Db.Login();
            // Flag 0 with BSE keeps only C2's voucher in settlement 200.
            loTable = new ClientDemat.ClientDematdet().getclientdemat(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), null, 1, "", 0, "BSE");
            Assert.Equal("Rec count. =1", loVelmera.gcErrormessage);
            Assert.Equal("C2|BSE", Db.Row(loTable.Rows[0], "party_code", "exchgseg_code"));
        }

        // A date after every settlement: the settlement master says so. One client: AldeRia's client list
        // (angle 17) gets " And Dpmdpcltcode.Accno = ..." after its client rows, a table not in the statement.
        [Fact]
        public void Clientdemat_stops_at_the_settlement_master_and_the_client_lookup()
        {
            Settlements();
            ClientDemat.ClientDematdet loDemat = new ClientDemat.ClientDematdet();
            Velmera.branomex loVelmera = Db.Login();
            // With no settlement on or after that date, the method returns null and names the date
            // in its message.
            Assert.Null(loDemat.getclientdemat(new DateTime(2024, 8, 30), loVelmera, new AldeRia.branomex(), null, 1, "", 1, ""));
            Assert.Equal("Settlement dates starting from and greater than 08/30/2024", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // Flag 0 with C1 asks for a single client, which goes through AldeRia's client lookup.
            Assert.Null(loDemat.getclientdemat(new DateTime(2024, 6, 28), loVelmera, new AldeRia.branomex(), null, 0, "C1", 1, ""));
            Assert.StartsWith("Error : ORA-00942", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
        // Clients C1 (sub-broker SB1, 40% share) and C2 with cash trades on NSE and BSE and an F&O trade in April,
        // one cash trade in May; the proprietary account PRO1 trades too.
        static void Trades()
        {
            // Clears the client, family, sub-broker and trade tables before writing; csrmtrade,
            // clientreg and refundadjust stay empty.
            Db.Exec(@"delete from dt_i_usermaster; delete from familymaster; delete from dt_i_subbroker; delete from dt_i_subbrokershare;
delete from cashtrades; delete from csrmtrade; delete from clientreg; delete from fotrades; delete from refundadjust;
insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, subbroker, clienttype) values ('0001', 2024, 'C1', 'Client one', '01', 'F1', 'SB1', 'CLI'),
 ('0001', 2024, 'C2', 'Able two', '02', null, null, 'CLI'), ('0001', 2024, 'PRO1', 'Own account', '01', null, null, 'PRO');
insert into familymaster values ('0001', 'F1', 'Family one');
insert into dt_i_subbroker (firmnumber, finyear, subbrokercode, subbrokername, active, fromyear) values ('0001', 2024, 'SB1', 'Sub one', 'Y', 2020);
insert into dt_i_subbrokershare values ('0001', 'SB1', 'NSE', 40);
insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage) values
 ('0001', 'NSE', 'N', 1, '2024-04-05', 'C1', 'B', 100, 10, 5), ('0001', 'BSE', 'N', 3, '2024-04-15', 'C2', 'B', 10, 100, 2),
 ('0001', 'NSE', 'N', 4, '2024-05-02', 'C1', 'B', 1000, 1, 50), ('0001', 'NSE', 'N', 1, '2024-04-05', 'PRO1', 'B', 100, 1, 1);
insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, buysell, quantity, marketrate, brokerage, bfflag) values
 ('0001', 'NSE', 'F', 6, '2024-04-12', 'C1', 'B', 2, 200, 4, 0)");
        }

        [Fact]
        public void Clientbrokdet_gives_each_clients_turnover_and_brokerage()
        {
            Trades();
            Velmera.branomex loVelmera = Db.Login();
            // The range covers April only, so C1's May trade falls out. Flag 1 with an empty
            // client code takes all clients, yet PRO1's row is not among the two returned.
            DataTable loTable = new getsubbrokerage.getbrokerage().getclientbrokdet(loVelmera, null, 1, "", new DateTime(2024, 4, 1), new DateTime(2024, 4, 30), 0, "", "", 1, "");
            Assert.Equal("Following rows are fetched - 2", loVelmera.gcErrormessage);
            string[] laColumns = { "clientcode", "clientname", "subbrokername", "cashturnover", "foturnover", "turnover", "brokerage", "netbrokerage", "subbrokerage" };
            // C1: cash 100 × 10 = 1000 plus F&O 2 × 200 = 400 gives 1400, brokerage 5 + 4 = 9, and
            // SB1's 40% share of 9 is 3.6. C2: 10 × 100 = 1000, brokerage 2, no sub-broker. Net
            // brokerage equals brokerage in both rows.
            Assert.Equal(new[] { "C1|Client one|Sub one|1000|400|1400|9|9|3.6", "C2|Able two||1000|0|1000|2|2|0" }, new[] { Db.Row(loTable.Rows[0], laColumns), Db.Row(loTable.Rows[1], laColumns) });
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
        // One client: AldeRia's client list (angle 17) gets " AND a.party_code='C1' " after its client rows (no
        // table a in the statement), so the lookup's error comes back.
        [Fact]
        public void Clientbrokdet_of_one_client_stops_at_the_client_lookup()
        {
            Trades();
            Velmera.branomex loVelmera = Db.Login();
            // Unlike the all-clients call, this one passes an AldeRia.branomex for the client
            // lookup.
            Assert.Null(new getsubbrokerage.getbrokerage().getclientbrokdet(loVelmera, new AldeRia.branomex(), 0, "C1", new DateTime(2024, 4, 1), new DateTime(2024, 4, 30), 0, "", "", 1, ""));
            Assert.StartsWith("Error : ORA-00942", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
