/*
 * Seeds the firm's cutoff and delivery parameter, a client master, DP holdings and one open
 * obligation, then calls both NetFinaldelivery implementations on those rows. Each test compares
 * chosen columns of the returned rows, joined by Db.Row, with expected strings. Every seed starts
 * with deletes, so a rerun starts from the same rows. Each call gets a fresh Db.Login, because the
 * connection on the login object is expected to be closed afterwards. The Brisalio tests either
 * set includeholding to 'N' after the shared seed or leave it at 'Y' to reach the failing branch.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // NetFinaldelivery of Shortage.Shortdelivery (src/Shortage/Shortdelivery.NetFinaldelivery.cs) and of
    // Velrevel.Brisalioexternal (src/Velrevel/Brisalioexternal.NetFinaldelivery.cs). The Shortage one nets each client's
    // DP holding against its open obligations. The Brisalio one runs without the DP branch (deliveryparameter.includeholding
    // not 'Y'); with it, its code reads the brokerage sums 298223 ... 2273205 (sum(nvl(l.turnover,0)) turnover, ...) where
    // its other branches hold the client's dealer columns, so it ends in its own error path.
    // Their input checks are tested in ShortdeliveryListsAndInternalShortageTests / BrisalioReportChecksTests.
    public class NetFinaldeliveryTests
    {
        /// <summary>
        /// The as-on date for every call; the seeded holdings, obligations and trades are dated one
        /// day before it.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 6, 28);
        /// <summary>
        /// Passed unchanged to both methods; the Brisalio result has rows of both firm 0001 and
        /// firm 0002, so both codes are read from this list.
        /// </summary>
        const string Firms = "'0001?~0002";
        /// <summary>
        /// Firm 0001's cutoff row and a deliveryparameter row with includeholding 'Y', which
        /// selects the DP-holding branch; the no-holdings test overrides it with an update.
        /// </summary>
        const string Data_Sql = "delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'N', null, null);\n" +
            "delete from deliveryparameter; insert into deliveryparameter values ('0001', 'Y');";

        /// <summary>
        /// Clears every table the methods read. C1 then holds 10 of S1 with no obligation, and C2
        /// holds 4 of S2 against an obligation of 6 with 0 delivered in settlement 101, which has
        /// closeflag 0.
        /// </summary>
        const string Rows_Sql = "delete from dpholding; delete from clientdelivery; delete from stockholding; delete from csrmtrade; delete from tradeconfirmation; delete from settlementmaster where firmnumber = '0001';\n" +
            "delete from dt_i_usermaster where clientkeyname in ('C1', 'C2');\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid) values ('0001', 2024, 'C1', 'RAM', 'B1'), ('0001', 2024, 'C2', 'SITA', 'B1');\n" +
            "insert into dpholding values ('0001', 'C1', 'S1', '20240627', 10, 'F'), ('0001', 'C2', 'S2', '20240627', 4, 'F');\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, segment, closeflag) values ('0001', 2024, 'BSE', 'RL', 101, 'CM', 0);\n" +
            "insert into clientdelivery (firmnumber, finyear, exchange, settlement_type, recordno, clientcode, scripcode, branchcode, obligationqty, deliveredqty, marketrate, deliverydate) values ('0001', 2024, 'BSE', 'RL', 101, 'C2', 'S2', 'B1', 6, 0, 20, '2024-06-27');";

        [Fact]
        public void Shortage_NetFinaldelivery_nets_holdings_against_obligations()
        {
            // Data_Sql has to run before Rows_Sql so that the parameter and cutoff rows exist for
            // the same firm.
            Db.Exec(Data_Sql + Rows_Sql);
            Velmera.branomex loVelmera = Db.Login();
            DataTable loRows = new Shortage.Shortdelivery().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", new AldeRia.branomex());
            // On success the message carries a record count rather than an error text, so only its
            // prefix is checked.
            Assert.StartsWith("No of Records", loVelmera.gcErrormessage);
            string[] laCols = { "clientcode", "scripcode", "openingqty", "pendingqty", "finalqty", "shortageqty", "surplusqty", "deliverystatus" };
            // C1/S1: opening 10, pending 0, final 10, so surplus is 10 and the status is CLEAR.
            // C2/S2: opening 4, pending 6 - 0 = 6, final 4 - 6 = -2, so shortage is 2 and the
            // status is SHORT.
            Assert.Equal(new[] { "C1|S1|10|0|10|0|10|CLEAR", "C2|S2|4|6|-2|2|0|SHORT" }, loRows.Rows.Cast<DataRow>().Select(r => Db.Row(r, laCols)).ToArray());
            // The method closes the connection itself, on the success path as well.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // The trade (CONFIRM), obligation (EXCHANGE), POA holding and entry branches, with each client's dealer and branch:
        // mode 1 orders by firm, client, scrip; mode 3 by client, scrip, firm.
        [Fact]
        public void Brisalio_NetFinaldelivery_without_holdings_lists_trades_obligations_and_holdings()
        {
            // Adds dealer codes D1/D2 (the client key with its first character dropped) and a firm
            // 0002 master row for C1 so its trade gets a dealer. It also maps branch B1 in
            // gl_updownmacmapping and seeds firm 0001 buying 5 of S1 at 100 and firm 0002 selling
            // 2 at 100. C1 gets a stock holding of 7 of S3, and C2 a trade buying 3 of S1 at 50.
            Db.Exec(Data_Sql + Rows_Sql + "update deliveryparameter set includeholding = 'N';\n" +
                "update dt_i_usermaster set dealercode = 'D' || substr(clientkeyname, 2) where clientkeyname in ('C1', 'C2');\n" +
                "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, dealercode) values ('0002', 2024, 'C1', 'RAM', 'B1', 'D1');\n" +
                "delete from gl_updownmacmapping; insert into gl_updownmacmapping values (2024, 'B1', 'GL01', 'F1');\n" +
                "insert into tradeconfirmation (firmnumber, clientcode, scripcode, exchange, settlementno, buysell, quantity, marketrate, branchcode, trandate) values ('0001', 'C1', 'S1', 'BSE', 101, 'B', 5, 100, 'B1', '2024-06-27'), ('0002', 'C1', 'S1', 'BSE', 101, 'S', 2, 100, 'B1', '2024-06-27');\n" +
                "insert into stockholding (firmnumber, clientcode, scripcode, exchangecode, holdingdate, quantity) values ('0001', 'C1', 'S3', 'BSE', '2024-06-27', 7);\n" +
                "insert into csrmtrade (firmnumber, exchange, clientcode, scripcode, buysell, quantity, marketrate, tradedate, cancelled) values ('0001', 'BSE', 'C2', 'S1', 'B', 3, 50, '2024-06-27', 'N');");
            string[] laCols = { "firmnumber", "clientcode", "scripcode", "openingqty", "netqty", "pendingqty", "netvalue", "finalqty", "dealercode", "branchcode", "deliverystatus" };
            // Net values: 5 x 100 = 500; the S3 holding has no rate, so 0; 3 x 50 = 150; C2/S2 has
            // 6 pending at rate 20, so 120 with final -6 (SHORT); the firm 0002 sale gives -2 and
            // -200.
            string[] laRows = { "0001|C1|S1|0|5|0|500|5|D1|B1|CLEAR", "0001|C1|S3|0|7|0|0|7|D1|B1|CLEAR", "0001|C2|S1|0|3|0|150|3|D2|B1|CLEAR",
                "0001|C2|S2|0|0|6|120|-6|D2|B1|SHORT", "0002|C1|S1|0|-2|0|-200|-2|D1|B1|CLEAR" };
            // Both modes run against the same seeded rows; each pass logs in again because the
            // previous call closed the connection.
            foreach (int lnMode in new[] { 1, 3 })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loRows = new Velrevel.Brisalioexternal().NetFinaldelivery(lnMode, Firms, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, "");
                Assert.Equal("Finished fetching folio details.", loVelmera.gcErrormessage);
                // Ordering by client, scrip and then firm moves the firm 0002 C1/S1 row up, right
                // after firm 0001's C1/S1 row.
                string[] laExpected = lnMode == 1 ? laRows : new[] { laRows[0], laRows[4], laRows[1], laRows[2], laRows[3] };
                Assert.Equal(laExpected, loRows.Rows.Cast<DataRow>().Select(r => Db.Row(r, laCols)).ToArray());
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            }
        }

        [Fact]
        public void Brisalio_NetFinaldelivery_ReportStatement_ErrorPath()
        {
            // Only Data_Sql is seeded, so includeholding stays 'Y' and the DP branch runs; the
            // failure comes from that branch's query, not from the data.
            Db.Exec(Data_Sql);
            Velmera.branomex loVelmera = Db.Login();
            // On failure the method returns null and leaves the database error, with a prefix, in
            // gcErrormessage.
            Assert.Null(new Velrevel.Brisalioexternal().NetFinaldelivery(1, Firms, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, ""));
            Assert.StartsWith("Procedue : ORA-00904: column l.turnover does not exist", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
