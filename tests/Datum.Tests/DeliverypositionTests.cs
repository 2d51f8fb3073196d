/*
 * Checks the delivery position report against a fixed settlement. Setup wipes and refills the
 * scrip, client, obligation, demat and physical delivery tables. Run calls Deliveryposition with
 * an angle, a login and an optional client range, and pins the exchange, trading type and
 * settlement filters. Each test then compares the returned rows. Every call needs a fresh login
 * from Db, because the report closes the session's connection when it finishes, as the closing
 * assertions check.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Shortage.Shortdelivery.Deliveryposition (src/Shortage/Shortdelivery.Deliveryposition.cs).
    public class DeliverypositionTests
    {
        // NSE settlement 301 of firm 0001: D1 (branch 01) owes 100 INFY (40 delivered: 30 by demat, 10 physical; 15 physical
        // and 20 demat still pending) and 30 TCS (delivered); D2 (branch 02) delivered its 10 INFY and is owed 50 TCS.
        // Settlement 302 is not selected.
        static void Setup()
        {
            // The deletes come first so that rows left by an earlier test cannot add to the sums.
            // clientdelivery holds each obligation, negative for a quantity owed to the client,
            // and the quantity already delivered. Status 'C' and 'P' in the demat and physical
            // tables separate completed lots from pending ones.
            Db.Exec("delete from clientdelivery;\ndelete from dematdelivery;\ndelete from physicaldelivery;\n" +
                "delete from dt_i_usermaster where clientkeyname in ('D1', 'D2');\ndelete from scripmst where exchangecode = 'NSE' and scripcode in ('INFY', 'TCS');\n" +
                "insert into scripmst (exchangecode, scripcode, scripname) values ('NSE', 'INFY', 'Infosys'), ('NSE', 'TCS', 'TCS');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, city, pincode) values ('0001', 202400, 'D1', 'Client D1', '01', 'Pune', '411001'), ('0001', 202400, 'D2', 'Client D2', '02', 'Mumbai', '400001');\n" +
                "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, obligationqty, deliveredqty) values " +
                "('0001', 2024, 'NSE', 'N', 301, 'D1', 'INFY', 'INE009A01021', 100, 40), ('0001', 2024, 'NSE', 'N', 301, 'D1', 'TCS', 'INE467B01029', 30, 30), " +
                "('0001', 2024, 'NSE', 'N', 301, 'D2', 'TCS', 'INE467B01029', -50, 0), ('0001', 2024, 'NSE', 'N', 301, 'D2', 'INFY', 'INE009A01021', 10, 10), ('0001', 2024, 'NSE', 'N', 302, 'D1', 'INFY', 'INE009A01021', 5, 0);\n" +
                "insert into dematdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status, dpid) values " +
                "('0001', 2024, 'NSE', 'N', 301, 'D1', 'INFY', 'INE009A01021', 30, date '2024-06-27', 'C', 'IN300001'), ('0001', 2024, 'NSE', 'N', 301, 'D1', 'INFY', 'INE009A01021', 20, null, 'P', 'IN300001'), " +
                "('0001', 2024, 'NSE', 'N', 301, 'D1', 'TCS', 'INE467B01029', 30, date '2024-06-27', 'C', 'IN300001');\n" +
                "insert into physicaldelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, isin, quantity, deliverydate, status) values " +
                "('0001', 2024, 'NSE', 'N', 301, 'D1', 'INFY', 'INE009A01021', 10, date '2024-06-28', 'C'), ('0001', 2024, 'NSE', 'N', 301, 'D1', 'INFY', 'INE009A01021', 15, null, 'P')");
        }

        static DataTable Run(int tnAngle, Velmera.branomex toVelmera, string tcStartclient = "", string tcEndclient = "")
        {
            // The sixth and seventh arguments are the exchange and trading type filters, which
            // must not be empty, as the last test shows. The settlement filter keeps record 301
            // only, so D1's row under 302 must never appear.
            return new Shortage.Shortdelivery().Deliveryposition(tnAngle, 0, "", "", "", " and a.exchange = 'NSE'", " and 1 = 1", " and 1 = 1", toVelmera,
                " and a.recordno in (301)", "", "", "", "", tcStartclient, tcEndclient, "", "", "", "");
        }

        [Fact]
        public void DeliverypositionGivesTheSettlementsPositionAClientAndScrip()
        {
            Setup();
            Velmera.branomex loVelmera = Db.Login();
            // Angle 1 lists client by client, and scrip within each client.
            DataTable loRows = Run(1, loVelmera);
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "D1 INFY", "D1 TCS", "D2 INFY", "D2 TCS" }, loRows.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["scripcode"]).ToArray());
            DataRow loInfy = loRows.Rows[0];
            // Worked row for D1 INFY: short 60 is 100 payin minus 40 received. Demat 30 and
            // physical 10 are the completed lots. Pending 35 is 15 physical plus 20 demat still
            // open.
            Assert.Equal(new[] { 100m, 40m, 60m, 30m, 10m, 15m, 20m, 2m, 35m }, new[] { "payinqty", "receivedqty", "shortqty", "dematqty", "physicalqty",
                "physicalpendingqty", "dematpendingqty", "certificates", "pendingqty" }.Select(c => Convert.ToDecimal(loInfy[c])).ToArray());
            // Status follows the numbers. D1 INFY received 40 of 100, so it is SHORT. D1 TCS and
            // D2 INFY delivered all, so they are DELIVERED. D2 TCS has a negative obligation of 50
            // with nothing moved, so it is PAYOUT PENDING.
            Assert.Equal(new[] { "SHORT", "DELIVERED", "DELIVERED", "PAYOUT PENDING" }, Db.Column(loRows, "positionstatus"));
            // Client name, branch and pin come from dt_i_usermaster, whose finyear is stored as
            // 202400.
            Assert.Equal(new[] { "Client D1", "01", "411001" }, new[] { "clientname", "branchcode", "pin" }.Select(c => loInfy[c].ToString()).ToArray());
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // Angle 2 lists the positions scrip by scrip; angle 3 by client with each client's branch.
        [Fact]
        public void DeliverypositionOrdersByScripOrGivesTheBranch()
        {
            Setup();
            // The same four positions, now grouped by scrip first.
            Assert.Equal(new[] { "D1 INFY", "D2 INFY", "D1 TCS", "D2 TCS" }, Run(2, Db.Login()).Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["scripcode"]).ToArray());
            Assert.Equal(new[] { "01", "01", "02", "02" }, Db.Column(Run(3, Db.Login()), "branchcode"));
        }

        // A client range and a branch login (branch 01) keep D2's and D1's positions only.
        [Fact]
        public void DeliverypositionKeepsTheClientRangeAndTheBranch()
        {
            Setup();
            // The range D2 to D9 leaves out D1, which keeps D2's two scrips.
            Assert.Equal(new[] { "D2", "D2" }, Db.Column(Run(1, Db.Login(), "D2", "D9"), "clientcode"));
            // BranchLogin gives a session tied to branch 01, and only D1 carries that branchid.
            Velmera.branomex loVelmera = Db.BranchLogin("H01", "01", 0);
            Assert.Equal(new[] { "D1", "D1" }, Db.Column(Run(1, loVelmera), "clientcode"));
        }

        [Fact]
        public void DeliverypositionChecksTheExchangeAndTradingTypeFilters()
        {
            Velmera.branomex loVelmera = Db.Login();
            // An empty exchange filter makes the report return null and leave its message on the
            // session, without querying.
            Assert.Null(new Shortage.Shortdelivery().Deliveryposition(3, 0, "", "", "", "", " and 1 = 1", " and 1 = 1", loVelmera, " and 1 = 1", "", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Please Select atleast one item from the NSE/BSE filter.", loVelmera.gcErrormessage);
            loVelmera = Db.Login();
            // With the exchange filter supplied, the empty trading type filter is the next check
            // to fail. The connection still ends closed on this early return.
            Assert.Null(new Shortage.Shortdelivery().Deliveryposition(3, 0, "", "", "", " and 1 = 1", "", " and 1 = 1", loVelmera, " and 1 = 1", "", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Please Select atleast one item from the Trading Type.", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
