/*
 * Checks the service tax payable report of brokqry against a small fixed data set for one June, at
 * branch/exchange/segment level and at client level. Each test logs in, loads ExciseRows through
 * Db.Exec, and calls the report through Excise. Excise fixes the date range and passes only the
 * level, the excluded exchanges and the login. The static Brokqry instance and the database are
 * shared by all tests, so every test reloads ExciseRows before its first call. The error test
 * relies on the login's connection state carrying over from one call to the next.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // brokerage.brokqry: Excisetaxpayable (the service tax on brokerage: charged, due at the firm's rate,
    // billed, refunded, and the tax account's ledger), a row a branch/exchange/segment (angle 1) or a client (else).
    public class BrokqryExcisetaxpayableTests
    {
        // A branch login of user "datum" on branch tcBranch, no sub-HO login: branches 01 and 02, both under head office 00
        // (not Db.BranchLogin: there 02 is a sub-branch of 01).
        static Velmera.branomex BranchLogin(string tcBranchid, string tcBranch)
        {
            // The three login tables are emptied before the inserts, so a login row left by an
            // earlier test cannot add branches; with subhologin and every filter at 0 the login is
            // held to its own branch.
            Db.Exec("delete from dt_branchlogin; delete from dt_loginfilter; delete from dt_branchmaster;\n" +
                "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '" + tcBranch + "', 0, 0, 0, 0, 0, 0, 0, 0, 0);\n" +
                "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH'), ('0001', '02', '00', 'WEST');\n");
            // The branch id passed here is separate from the branch code written into
            // dt_branchlogin above.
            return Db.Login(tcBranchid, true);
        }

        /// <summary>
        /// The range covers all of June, so C1's NSE delivery row of July 1 (999 brokerage, 99 tax)
        /// falls outside and must reach no total.
        /// </summary>
        static readonly DateTime Jun01 = new DateTime(2024, 6, 1), Jun30 = new DateTime(2024, 6, 30);
        /// <summary>
        /// A single instance serves every test; each call passes its own login.
        /// </summary>
        static readonly brokerage.brokqry Brokqry = new brokerage.brokqry();

        // Clients C1 (branch 01) and C2 (02); equity brokerage of June (one row of July), F&O brokerage, the firm's 18% rates,
        // a contract note, a bill and a refund bill of C1, and the tax account of branch 01 (balance, ledger of March, May and June).
        const string ExciseRows =
            "delete from client_mst; delete from excise_brim; delete from excise_brfo; delete from excise_taxrate; delete from contract_mst; delete from contract_dtl;\n" +
            "delete from vw_contract_bill; delete from vw_rd_bill; delete from dt_i_usermaster; delete from acbalance; delete from acmaster; delete from ledger;\n" +
            "insert into client_mst (firmnumber, client_cd, branch_cd) values ('0001', 'C1', '01'), ('0001', 'C2', '02'), ('0002', 'C1', '09');\n" +
            "insert into excise_brim (firmnumber, exchange_cd, client_cd, trade_date, tradetype, deliverybrokerage, tradingbrokerage, turnovercharges, deliveryservicetax, tradingservicetax, turnoverservicetax) values\n" +
            " ('0001', 'NSE', 'C1', date '2024-06-10', 'D', 100, 0, 0, 18, 0, 0), ('0001', 'NSE', 'C1', date '2024-06-11', 'T', 0, 50, 10, 0, 9, 1.8),\n" +
            " ('0001', 'BSE', 'C2', date '2024-06-12', 'D', 200, 0, 0, 36, 0, 0), ('0001', 'NSE', 'C1', date '2024-07-01', 'D', 999, 0, 0, 99, 0, 0);\n" +
            "insert into excise_brfo (firmnumber, exchange_cd, client_cd, trade_date, brokerage, servicetax, educess) values ('0001', 'NSE', 'C1', date '2024-06-14', 40, 7.2, 0);\n" +
            "insert into excise_taxrate (firmnumber, financialyear, taxtype, effectivedate, servicetaxrate) values ('0001', 2024, 'EQ', date '2024-04-01', 18), ('0001', 2024, 'FO', date '2024-04-01', 18);\n" +
            "insert into contract_mst (firmnumber, contract_no, contract_date, branch_cd, client_cd) values ('0001', 'K1', date '2024-06-10', '01', 'C1');\n" +
            "insert into contract_dtl (contract_no, exchange_cd, segment, brokerage, turnovercharges, servicetax, educess) values ('K1', 'NSE', 'EQ', 100, 0, 18, 0);\n" +
            "insert into vw_contract_bill (firmnumber, bill_no, bill_date, billtype, branch_cd, client_cd, exchange_cd, segment, brokerage, turnovercharges, servicetax, educess, hecess) values\n" +
            " ('0001', 'B1', date '2024-06-15', 'C', '01', 'C1', 'NSE', 'EQ', 160, 0, 28.8, 0, 0), ('0001', 'B2', date '2024-06-20', 'R', '01', 'C1', 'NSE', 'EQ', 10, 0, 1.8, 0, 0);\n" +
            "insert into vw_rd_bill (firmnumber, financialyear, bill_no, bill_date, billtype, branch_cd, client_cd, exchange_cd, segment, brokerage, turnovercharges, refundamount, servicetax, educess, hecess) values\n" +
            " ('0001', 2024, 'R1', date '2024-06-20', 'R', '01', 'C1', 'NSE', 'EQ', 10, 0, 0, 1.8, 0, 0);\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, familycode, region, zone) values ('0001', 202401, 'C1', 'Client one', '01', 'F1', 'NORTH', 'Z1'), ('0001', 202401, 'C2', 'Client two', '02', 'F2', 'WEST', 'Z2');\n" +
            "insert into acmaster (firmnumber, accode, acname, actype, branchcode) values ('0001', 'STAX01', 'Service tax payable', 'T', '01');\n" +
            "insert into acbalance (firmnumber, finyear, branchid, accountcode, opening, debit, credit, closing) values ('0001', 2024, '01', 'STAX01', 500, 300, 50, 250);\n" +
            "insert into ledger (firmnumber, accode, voucherdate, debit, credit) values ('0001', 'STAX01', date '2024-05-10', 0, 70), ('0001', 'STAX01', date '2024-06-10', 20, 0), ('0001', 'STAX01', date '2024-03-10', 0, 900);\n";

        /// <summary>
        /// Convert.ToDecimal throws on a DBNull cell, so an asserted 0, such as branch 02's ledger
        /// opening, means the report wrote 0 rather than null.
        /// </summary>
        static decimal Dec(DataRow loRow, string tcColumn)
        {
            return Convert.ToDecimal(loRow[tcColumn]);
        }

        static DataTable Excise(int tnAngle, string tcExchangecode, Velmera.branomex loVelmera)
        {
            // Every argument but the level (1 for branch/exchange/segment rows, 0 for client
            // rows), the excluded exchange list and the login is a constant, so tests differ only
            // in those three.
            return Brokqry.Excisetaxpayable(1, tcExchangecode, Jun01, Jun30, tnAngle, "", "", 1, "", 1, "", 1, "", "", loVelmera);
        }

        [Fact]
        public void ExcisetaxpayableSummaryByBranchExchangeAndSegment()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(ExciseRows);
            DataTable loTax = Excise(1, "", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            // The order is asserted, not just membership: rows come sorted by branch, then
            // exchange, then segment, and C1's NSE equity and F&O trades stay in separate rows.
            Assert.Equal(new[] { "01 NSE EQ", "01 NSE FO", "02 BSE EQ" }, loTax.Rows.Cast<DataRow>().Select(r => r["branchcode"] + " " + r["exchange"] + " " + r["segment"]).ToArray());
            DataRow lo01 = loTax.Rows[0];
            Assert.Equal(160m, Dec(lo01, "taxable"));        // June only: 100 delivery + 50 trading + 10 turnover charges
            Assert.Equal(28.8m, Dec(lo01, "taxcharged"));
            Assert.Equal(28.8m, Dec(lo01, "taxdue"));         // 18% of 160
            Assert.Equal(46.8m, Dec(lo01, "taxbilled"));      // contract note 18 + bill 28.8
            // The refund bill's 1.8 appears negative at this level, while the client level reports
            // it as +1.8.
            Assert.Equal(-1.8m, Dec(lo01, "taxrefund"));
            Assert.Equal(570m, Dec(lo01, "ledgeropening"));   // balance 500 + ledger credit 70 from April to June (March's 900 is of the year before)
            // This equals the acbalance debit of STAX01; the June ledger debit of 20 is not added
            // to it.
            Assert.Equal(300m, Dec(lo01, "ledgerpaid"));
            // Branch 01's F&O row takes its tax from the excise_brfo row: 7.2 on brokerage of 40.
            Assert.Equal(7.2m, Dec(loTax.Rows[1], "taxcharged"));
            // Branch 02 holds only C2's BSE delivery brokerage of 200, and 18% of 200 gives 36.
            Assert.Equal(36m, Dec(loTax.Rows[2], "taxdue"));
            // Branch 02 has no tax account in acmaster or acbalance, so its opening is 0.
            Assert.Equal(0m, Dec(loTax.Rows[2], "ledgeropening"));
        }

        [Fact]
        public void ExcisetaxpayableDetailedByClientWithoutAnExchange()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(ExciseRows);
            DataTable loTax = Excise(0, "", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            // At client level there is one row per client and segment, with no exchange column in
            // the key.
            Assert.Equal(new[] { "C1 EQ", "C1 FO", "C2 EQ" }, loTax.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["segment"]).ToArray());
            DataRow loC1 = loTax.Rows[0];
            Assert.Equal("Client one", loC1["clientname"]);
            Assert.Equal(2024m, Dec(loC1, "finyear"));
            // The group code comes through as C1's family code F1 from dt_i_usermaster.
            Assert.Equal("F1", loC1["groupcode"]);
            Assert.Equal(160m, Dec(loC1, "taxable"));
            Assert.Equal(1.8m, Dec(loC1, "taxrefund"));      // the refund bill of the contract bills
            Assert.Equal(46.8m, Dec(loC1, "taxbilled"));

            // the exchange left out (a quoted code, as the callers pass it): C2's BSE trades go
            loTax = Excise(0, "'BSE'", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            // C2 traded only on BSE, so leaving BSE out removes every C2 row, while C1's NSE rows
            // stay.
            Assert.Equal(new[] { "C1 EQ", "C1 FO" }, loTax.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["segment"]).ToArray());
        }

        // Two exchanges left out ("|" between the quoted codes): neither exchange's trades.
        [Fact]
        public void ExcisetaxpayableWithoutTwoExchanges()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(ExciseRows);
            // Both codes sit inside one pair of quotes, joined by "|".
            DataTable loTax = Excise(1, "'BSE|NSE'", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            // This only checks that no row names either exchange; it also passes if the report
            // returns an empty table.
            Assert.DoesNotContain(loTax.Rows.Cast<DataRow>(), r => Convert.ToString(r["exchange"]) == "BSE" || Convert.ToString(r["exchange"]) == "NSE");
        }

        [Fact]
        public void ExcisetaxpayableOfABranchLogin()
        {
            // ExciseRows does not touch the login tables, so loading it before BranchLogin leaves
            // the branch setup in place.
            Db.Exec(ExciseRows);
            // Branch id "502" logs in on branch code "02", which sees only C2's trades.
            Velmera.branomex loVelmera = BranchLogin("502", "02");
            DataTable loTax = Excise(1, "", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "02 BSE EQ" }, loTax.Rows.Cast<DataRow>().Select(r => r["branchcode"] + " " + r["exchange"] + " " + r["segment"]).ToArray());

            // a sub-HO login (01 and its sub-branch 02) kept to current dealers D1 and D3: C1's trades (dealer D1), not C2's (D2)
            Db.Exec("update client_mst set spare_3 = case client_cd when 'C1' then 'D1' else 'D2' end;\n" +
                "insert into excise_brfo (firmnumber, exchange_cd, client_cd, trade_date, brokerage, servicetax, educess) values ('0001', 'BSE', 'C2', date '2024-06-14', 30, 5.4, 0);\n");
            loVelmera = Db.BranchLogin("501", "01", 1);
            // With the current-dealer filter on, the report matches the codes in gaSubbranchcode
            // against the spare_3 dealer values set above, rather than against branch codes.
            loVelmera.gnCurDealerfilter = 1;
            loVelmera.gaSubbranchcode = new[] { "D1", "D3", "" };
            // Without the dealer filter, C2's added BSE F&O row would show up as 02 BSE FO under
            // this sub-HO login.
            loTax = Excise(1, "", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "01 NSE EQ", "01 NSE FO" }, loTax.Rows.Cast<DataRow>().Select(r => r["branchcode"] + " " + r["exchange"] + " " + r["segment"]).ToArray());
            // The same dealer filter holds at client level, so only C1's two segments remain.
            loTax = Excise(0, "", loVelmera);
            Assert.True(loTax != null, loVelmera.gcErrormessage);
            Assert.Equal(new[] { "C1 EQ", "C1 FO" }, loTax.Rows.Cast<DataRow>().Select(r => r["clientcode"] + " " + r["segment"]).ToArray());
        }

        [Fact]
        public void ExcisetaxpayableErrorPaths()
        {
            Velmera.branomex loVelmera = Db.Login();
            Db.Exec(ExciseRows);
            // an unquoted exchange code makes the SQL fail: no table, the error message, the connection closed
            Assert.Null(Excise(1, "BSE", loVelmera));
            // On failure the report puts its error text, behind this prefix, in the login's
            // gcErrormessage.
            Assert.StartsWith("Error Message : ", loVelmera.gcErrormessage);
            // The failed call leaves the connection closed, and the next call depends on that.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // a closed connection: its message, no table
            loVelmera.gcErrormessage = "";
            // The message is cleared first so that the assertion below sees only this call's
            // message, which the report writes when it finds the connection closed.
            Assert.Null(Excise(1, "", loVelmera));
            Assert.Equal("No Connection..", loVelmera.gcErrormessage);
        }
    }
}
